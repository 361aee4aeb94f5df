/*
 * A persistent singleton that initializes Google Mobile Ads and forwards banner, interstitial and
 * rewarded calls to its wrapper components, resolving each ad id by platform and test flag. The
 * saved Ads flag gates banner and interstitial calls but not rewarded video. Pause is called by
 * the wrappers when an ad opens and closes; it mutes sound and freezes time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.UnityAds;
using System;

[System.Serializable]
public class InterstitialAdItem
{
    public InterstitialPlace place;
    public PlatformAdId id;
}

[System.Serializable]
public class PlatformAdId
{
    public AdId ios;
    public AdId android;

    public string Value
    {
        get
        {
            // Platform is fixed at 2, so the Android ids are used; any other index returns the
            // literal "unexpected_platform".
            var index = AdsController.Instance.Platform;

            if (index == 1) return ios.Value;
            if (index == 2) return android.Value;

            return "unexpected_platform";
        }
    }
}

[System.Serializable]
public class AdId
{
    public string prod;
    public string test;

    public string Value
    {
        get
        {
            // The test flag on the shared controller picks test or production ids, so
            // AdsController.Instance must exist before any id is read.
            return AdsController.Instance.test ? test : prod;
        }
    }
}

public class AdsController : MonoBehaviour
{
    public static AdsController Instance;

    public bool test;

    public PlatformAdId appId;
    public PlatformAdId bannerId;
    public List<InterstitialAdItem> interstitialIds;
    public PlatformAdId rewardedId;

    public List<string> testDevices;

    public AdsInterstitial interstitial;
    public AdsBanner banner;
    public AdsRewarded rewarded;

    private bool _tempSound;

    public bool PersonalizedAds
    {
        get
        {
            // An unset key reads as 0, so personalized ads default to off.
            return PlayerPrefsExt.GetInt("PersonalizedAds") == 1;
        }
        set
        {
            PlayerPrefsExt.SetInt("PersonalizedAds", value ? 1 : 0);
        }
    }

    public bool Ads
    {
        // Ads default to on; turning them off destroys the banner, but turning them on does not
        // create a new one.
        get { return (PlayerPrefsExt.GetInt("Ads", 1) == 1); }
        set { PlayerPrefsExt.SetInt("Ads", value ? 1 : 0); TurnAds(value); }
    }

    private void Awake()
    {
        // The first instance survives scene loads and sets up the SDK; any later copy hides the
        // kept instance's banner and destroys itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);

            UnityAds.SetGDPRConsentMetaData(true);
            MobileAds.SetiOSAppPauseOnBackground(true);
            MobileAds.Initialize(appId.Value);

            InitBanner();
        }
        else
        {
            Instance.HideBanner();
            Destroy(this.gameObject);
        }
    }

    // platform

    public int Platform
    {
        get
        {
            return 2;
        }
    }

    // common methods

    public void Pause(bool v)
    {
        if (v)
        {
            // Sound is saved before muting so that Pause(false) can restore it; calls must
            // alternate true then false, or the saved value is overwritten with the muted state.
            _tempSound = SoundController.Sound;
            SoundController.Sound = false;
        }
        else
        {
            SoundController.Sound = _tempSound;
        }

        SoundController.Instance.UpdateSound();

        // A time scale of 0 stops scaled time while the ad is up.
        Time.timeScale = (v ? 0 : 1);
    }

    public void TurnAds(bool v)
    {
        if (!v && banner != null) banner.Destroy();
    }


    // interstitial

    public void ShowInterstitial(Action finishCallback = null, Action startCallback = null)
    {
        if (Ads)
        {
            interstitial.Show(finishCallback, startCallback);
        }
        else
        {
            if (startCallback != null) startCallback();
            if (finishCallback != null) finishCallback();
        }
    }

    // request interstitial based on place

    public void RequestInterstitial(InterstitialPlace place)
    {
        if (Ads)
        {
            // First throws InvalidOperationException when no entry is configured for the place.
            interstitial.Request(interstitialIds.First(i => i.place == place).id.Value, testDevices);
        }
    }

    // banner

    public void DisableBanner()
    {
        if (Ads)
        {
            banner.Disable();
        }
    }

    public void EnableBanner()
    {
        if (Ads)
        {
            banner.Enable();
        }
    }
    
    public void ShowBanner()
    {
        if (Ads)
        {
            banner.Show();
        }
    }

    public void HideBanner()
    {
        if (Ads)
        {
            banner.Hide();
        }
    }

    public void InitBanner()
    {
        if (Ads)
        {
            banner.Init(bannerId.Value, testDevices);
        }
    }

    // rewarded video

    public void RequestRewarded(Action callback = null)
    {
        rewarded.Request(rewardedId.Value, testDevices, callback);
    }

    public void ShowRewarded(Action onSuccess, Action onFail)
    {
        rewarded.Show(onSuccess, onFail);
    }

    public bool RewardedAvailable()
    {
        return rewarded.Available();
    }

}

public enum InterstitialPlace { AfterPlay, AfterHeart, AfterAccessories, AfterSecret }
