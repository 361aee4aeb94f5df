// Stands in for the Google Mobile Ads SDK and its Unity Ads mediation: no ad service is rebuilt.
// Loads succeed at once; Show raises OnAdOpening, and the ad closes after 1 s of unscaled time.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize { SmartBanner }
    public enum AdPosition { Bottom }

    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("Ads: initialized " + appId);
        public static void SetiOSAppPauseOnBackground(bool pause) => Debug.Log("Ads: iOS pause on background " + pause);
    }

    public class AdRequest
    {
        // Test devices only matter to the real service.
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        private readonly string _id;

        public BannerView(string id, AdSize size, AdPosition position)
        {
            _id = id;
            Debug.Log($"Ads: banner {id} ({size}, {position})");
        }

        public void LoadAd(AdRequest request) => Debug.Log($"Ads: banner {_id} loaded");

        public void Show() => Set(true);
        public void Hide() => Set(false);

        public void Destroy()
        {
            Debug.Log($"Ads: banner {_id} destroyed");
        }

        /// <summary>
        /// Only logs, so no banner is drawn or removed, unlike the SDK, which shows or hides a real
        /// banner view.
        /// </summary>
        private void Set(bool visible)
        {
            Debug.Log("Ads: banner " + (visible ? "shown" : "hidden"));
        }
    }

    public class InterstitialAd
    {
        private readonly string _id;
        private bool _loaded;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string id)
        {
            _id = id;
        }

        public void LoadAd(AdRequest request)
        {
            // Loading succeeds at once and sends no request, so IsLoaded is true as soon as LoadAd
            // returns, unlike the SDK, whose load finishes later or can fail.
            _loaded = true;
            Debug.Log($"Ads: interstitial {_id} loaded");
        }

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            if (!_loaded)
                return;
            _loaded = false;
            Debug.Log($"Ads: interstitial {_id} shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Engine.After(1f, () =>
            {
                Debug.Log($"Ads: interstitial {_id} closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy() => Debug.Log($"Ads: interstitial {_id} destroyed");
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        private string _id;
        private bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        // Loads never fail here.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }

        public void LoadAd(AdRequest request, string id)
        {
            _id = id;
            _loaded = true;
            Debug.Log($"Ads: rewarded {id} loaded");
            // Handlers of OnAdLoaded run inside LoadAd, before it returns, whereas the SDK raises
            // the event later, when the network load ends.
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => _loaded;

        // The video is always watched to the end: OnAdRewarded, then OnAdClosed.
        public void Show()
        {
            if (!_loaded)
                return;
            _loaded = false;
            Debug.Log($"Ads: rewarded {_id} shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Engine.After(1f, () =>
            {
                Debug.Log($"Ads: rewarded {_id} watched and closed");
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        public static void SetGDPRConsentMetaData(bool consent) => Debug.Log("Ads: Unity Ads GDPR consent " + consent);
    }
}
