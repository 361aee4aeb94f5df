/*
 * Scene-level hub exposing a static Instance, the virtual screen size, and button handlers that
 * open popups, load scenes or toggle UI. ScreenHeight is fixed at 1920 and ScreenWidth follows the
 * camera aspect, so layout code elsewhere works in these units. Start tells scenes apart by
 * whether cardsButton is assigned. With it, Start preloads an after-play interstitial and plays
 * the opening. Without it, Start shows the banner and the interstitial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    public static GameController Instance;
    
    public static bool Restart = false;

    [Header("Objects")]
    public GameObject builder;
    public GameObject sideBar;
    public GameObject main;
    public SharePopup sharePopup;
    public GameObject blocker;
    public GameObject uiBlocker;
    public GameObject bgMenu;
    public GameObject bg;
    public GameObject opening;
    public GameObject openingBear;
    public GameObject cardsButton;
    
    public ShotCamera shotCamera;

    public GameObject loadingLocker;
    
    public static float ScreenWidth {
        // For example, an aspect of 0.5625 gives a width of 1080.
        get { return Camera.main.aspect * ScreenHeight; }
    }

    public static float ScreenHeight {
        get { return 1920; }
    }

    /// <summary>
    /// Shows or hides the loading locker overlay.
    /// </summary>
    public void Lock(bool v) {
        loadingLocker.SetActive(v);
    }

    void Awake() {
        // Instance is set in Awake so that other objects' Start methods can already use it.
        Instance = this;
        Application.targetFrameRate = 60;

        TurnBlocker(false);
    }

    public int SessionId {
        get { return PlayerPrefsExt.GetInt("SessionId"); }
        set { PlayerPrefsExt.SetInt("SessionId", value); }
    }

    void Start() {
        if (cardsButton != null) {
            // The cards button is hidden while no screenshots are stored.
            if (ImageManager.Instance.ScreenshotCount == 0) {
                cardsButton.SetActive(false);
            }
            AdsController.Instance.RequestInterstitial(InterstitialPlace.AfterPlay);
            
            PlayOpening();
        }

        if (cardsButton == null) {
            AdsController.Instance.ShowBanner();
            AdsController.Instance.ShowInterstitial();
        }
    }

    private void PlayOpening() {
        AnalyticsController.Instance.PageOpened(GamePage.Opening);

        SoundController.Instance.Play("OpeningRoll");
        opening.GetComponent<OpeningScreen>().Play();
        
        // notification request
        
        SessionId++;

        // The counter is incremented first, so the notification request happens only when it
        // reaches 2.
        if (SessionId == 2) {
            NotificationController.Instance.Ask();
        }
    }
    
    public void ToggleSideBar() {
        // The event sent reflects the panel's state before it is toggled.
        if (!sideBar.transform.GetChild(0).gameObject.activeSelf) {
            AnalyticsController.Instance.Send(AnalyticsEventType.PawOpen);
        } else {
            AnalyticsController.Instance.Send(AnalyticsEventType.PawClose);
        }
        sideBar.transform.GetChild(0).gameObject.SetActive(!sideBar.transform.GetChild(0).gameObject.activeSelf);
    }

    public void ButtonSound() {
        SoundController.Instance.Play("Button");
    }

    public void ShowRewardedPopup() {
        PopupController.Instance.Open(Popup.Reward);
    }

    public void OpenShop() {
        PopupController.Instance.Open(Popup.Shop).GetComponent<ShopScreen>().Open(false);
    }

    public void OpenShopFromAccessories() {
        PopupController.Instance.Open(Popup.Shop).GetComponent<ShopScreen>().Open(true);
    }
    
    public void HomeClick() {
        // Loads the scene at build index 0; the play and restart handlers load index 1.
        SceneManager.LoadScene(0);
    }

    public void PlayClick() {
        SceneManager.LoadScene(1);        
    }

    public void OpenShareScreen(string id) {
        PopupController.Instance.Open(Popup.Share).GetComponent<ShareCardScreen>().Load(id);
    }

    public void ShareClick() {
        sharePopup.Open();
    }

    public void SettingsClick() {
        PopupController.Instance.Open(Popup.Settings);
    }

    public void GalleryClick() {
        PopupController.Instance.Open(Popup.Gallery).GetComponent<Gallery>().Load();
    }

    public void RestartClick() {
        SceneManager.LoadScene(1);
    }

    public void PoweredByClick() {
        // The link is opened only through the callback handed to the age popup.
        PopupController.Instance.Open(Popup.Age).GetComponent<AgePopup>().Open(OpenPoweredBy);
    }

    private void OpenPoweredBy() {
        Application.OpenURL("http://poweredby.example");
    }

    public void TurnBlocker(bool v) {
        uiBlocker.SetActive(v);
        blocker.SetActive(v);
    }

    public void PrivacyPolicy() {
        PopupController.Instance.Open(Popup.Age).GetComponent<AgePopup>().Open(OpenPrivacyPopup);
    }

    public void OpenPrivacyPopup() {
        PopupController.Instance.Open(Popup.Privacy);
    }

    public void TermsOfUse() {
        PopupController.Instance.Open(Popup.Age).GetComponent<AgePopup>().Open(OpenTerms);
    }

    private void OpenTerms() {
        PopupController.Instance.Open(Popup.Terms);
    }
}
