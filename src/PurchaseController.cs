using System;
using UnityEngine;

public enum IAP { Fairy, Rainbow, Sports, All, Xmas, RemoveAds, Null }

/// <summary>
/// A product counts as bought once its purchase date is saved under "Collection" + key + "Date".
/// </summary>
public class PurchaseController : MonoBehaviour {
    public static PurchaseController Instance;

    void Awake() {
        Instance = this;
    }

    public bool Bought(IAP key) {
        return PlayerPrefsExt.HasKey("Collection" + key + "Date");
    }

    public bool AnyCollectionBought {
        get { return Bought(IAP.Fairy) || Bought(IAP.Rainbow) || Bought(IAP.Sports); }
    }

    /// <summary>
    /// Asks the store; only a paid answer records the purchase and unlocks it. callback runs after
    /// either answer.
    /// </summary>
    public void Buy(IAP key, Action callback) {
        Billing.Store.Purchase(key.ToString(), paid => {
            Debug.Log("Purchase: " + key + (paid ? " paid" : " not paid"));
            if (paid) {
                PlayerPrefsExt.SetString("Collection" + key + "Date", DateTime.Now.ToString("O"));
                if (key == IAP.RemoveAds) {
                    AdsController.Instance.Ads = false;
                } else if (AccessoryDataController.Instance != null) {
                    // Shows the new collection and refreshes the accessory buttons.
                    AccessoryDataController.Instance.UpdateAfterIAP(key);
                }
            }
            callback();
        });
    }
}
