/*
 * Wraps the shared RewardBasedVideoAd instance. Request stores the ad id and a copy of the test
 * devices, then loads a video, while _requested blocks a second load while one is pending or
 * ready. The flag clears when loading fails or the video closes, and closing loads the next video
 * at once. A reward calls AccessoryDataController.GrantReward, and opening and closing pause and
 * resume the game.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdsRewarded : MonoBehaviour
{
    private RewardBasedVideoAd _video;
    private Action _loadedCallback;

    private string _id;
    private List<string> _testDevices;

    private int _failedToLoad;

    private Action _onSuccess;
    private Action _onFailure;

    private bool _requested;

    public bool Available()
    {
        return _video != null && _video.IsLoaded();
    }

    public void Request(string id, List<string> testDevices, Action loadedCallback = null)
    {
        _loadedCallback = loadedCallback;

        _id = id;

        // The list is copied, so later changes to the caller's list do not affect the reloads
        // after a close.
        _testDevices = new List<string>();
        foreach (string s in testDevices)
        {
            _testDevices.Add(s);
        }

        Request();
    }

    void Request()
    {
        Debug.Log("--- REQUEST: " + _requested);

        if (_requested) return;

        // Handlers are attached only when the ad object is first fetched, so repeated requests do
        // not subscribe twice.
        if (_video == null) Init();

        _requested = true;

        var request = new AdRequest.Builder();
        foreach (var deviceId in _testDevices)
        {
            request.AddTestDevice(deviceId);
        }

        AdRequest adRequest = request.Build();

        _video.LoadAd(adRequest, _id);
    }

    public void Show(Action onSuccess, Action onFailure)
    {
        Debug.Log("Show: " + Available());

        if (Available())
        {
            // onSuccess runs before the video appears, so it reports that an ad is being shown,
            // not that a reward was earned.
            if (onSuccess != null) onSuccess();
            _video.Show();
        }
        else
        {
            if (onFailure != null) onFailure();
        }
    }

    void Init()
    {
        Debug.Log("--- Init rewarded");

        _video = RewardBasedVideoAd.Instance;

        _video.OnAdLoaded += HandleRewardBasedVideoLoaded;
        _video.OnAdOpening += HandleRewardBasedVideoOpened;
        _video.OnAdRewarded += HandleRewardBasedVideoRewarded;
        _video.OnAdClosed += HandleRewardBasedVideoClosed;

        _video.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("--- FAILED TO LOAD: " + args.Message);
        // Clearing the flag only lets the next Request call load again.
        _requested = false;
    }

    void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("--- LOADED");

        // The stored callback also runs on every later load, including the automatic reload after
        // a close.
        if (_loadedCallback != null) _loadedCallback();
    }

    void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        AdsController.Instance.Pause(true);
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        AdsController.Instance.Pause(false);

        _requested = false;
        Request();
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        AccessoryDataController.Instance.GrantReward();
    }
}
