/*
 * Drives the accessory menu buttons. On enable it refreshes their state and slides them in one
 * after another, and its buy handlers either show a bought collection through
 * AccessoryDataController or open the shop. UpdateState sets button 0's sprite, shows button 4
 * only when any collection is bought, and lights the arrow of the button whose name matches the
 * current show type. Button names must be IAP member names, and the list needs at least five
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryController : MonoBehaviour {
    public static AccessoryController Instance;

    public List<AccessoryButton> buttons;

   public Sprite xmas;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        UpdateState();
        StartCoroutine(ShowButtons());
    }

	IEnumerator ShowButtons()
    {
        yield return new WaitForSeconds(1f);
        buttons[0].MoveOut();

        // Button 0 gets its own delay only when it is active, so a hidden first button adds no
        // pause before buttons 1 to 4 follow at 0.45 s intervals.
        if(buttons[0].gameObject.activeSelf) yield return new WaitForSeconds(0.45f);

        for (int i = 1; i < 5; i++)
        {
            buttons[i].MoveOut();
            yield return new WaitForSeconds(0.45f);
        }
        
    }

    bool FreeItemsAvailable()
    {
        return AccessoryDataController.Instance.FreeItemsAvailable();
    }

    public void BuyFairy()
    {
        AnalyticsController.Instance.Send(AnalyticsEventType.FairyAccButton);
        Buy(IAP.Fairy);
    }
    public void BuyRainbow()
    {
        AnalyticsController.Instance.Send(AnalyticsEventType.RainbowAccButton);
        Buy(IAP.Rainbow);
    }
    public void BuySports()
    {
        AnalyticsController.Instance.Send(AnalyticsEventType.SportsAccButton);
        Buy(IAP.Sports);
    }

    void Buy(IAP type)
    {
        if (PurchaseController.Instance.Bought(type))
        {
            AccessoryDataController.Instance.Show(type);
        }
        else
        {
            GameController.Instance.OpenShopFromAccessories();
        }
    }
    public void ShowAll()
    {
        AnalyticsController.Instance.Send(AnalyticsEventType.ShowAllAccButton);
        AccessoryDataController.Instance.Show(IAP.All);
    }
    public void RewardedVideo()
    {
        // While rewarded unlocks remain (fewer than ten earned), the video popup is offered; once
        // all ten are earned, the button instead switches the display to the Xmas collection.
        if (FreeItemsAvailable())
        {
            AnalyticsController.Instance.Send(AnalyticsEventType.VideoButton);
            GameController.Instance.ShowRewardedPopup();
        }
        else
        {
             AnalyticsController.Instance.Send(AnalyticsEventType.FreeAccButton);
            AccessoryDataController.Instance.Show(IAP.Xmas);
        }
    }
	
    public void UpdateState()
    {
        if (!FreeItemsAvailable())
        {
            buttons[0].GetComponent<Image>().sprite = xmas;
        }

        buttons[4].gameObject.SetActive(PurchaseController.Instance.AnyCollectionBought);

        if (!FreeItemsAvailable() || PurchaseController.Instance.AnyCollectionBought)
        {
            IAP type = AccessoryDataController.Instance.ShowType;

            // Xmas is mapped to RemoveAds, so when the free collection is shown the arrow lands on
            // the button named RemoveAds.
            if (type == IAP.Xmas)
            {
                type = IAP.RemoveAds;
            }

            List<AccessoryButton> b1 = buttons.Where(b => GetIAP(b.name) == type).ToList();
            List<AccessoryButton> b2 = buttons.Where(b => GetIAP(b.name) != type).ToList();
        
            foreach (var b in b1)
                {
                    b.arrow.SetActive(true);
                }
                foreach (var b in b2)
                {
                    if (b.arrow != null) b.arrow.SetActive(false);
                }
        }
    }

    IAP GetIAP(string s)
    {
        // Enum.Parse throws ArgumentException for any name that is not an IAP member.
        return (IAP)System.Enum.Parse(typeof(IAP), s);
    }
}
