/*
 * Keeps one interstitial ad at a time. Request destroys the previous ad, creates a new one with
 * open and close handlers, and starts loading it. Show stores the callbacks and shows the ad only
 * if it is loaded; otherwise it calls start and then finish at once. Opening runs the start
 * callback and pauses the game, and closing unpauses before the finish callback. Each Show
 * replaces the callbacks of the one before.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdsInterstitial : MonoBehaviour
{
    private InterstitialAd _interstitial;
    private Action _onFinished;
    private Action _onStarted;

    public void Request(string id, List<string> testDevices)
    {
        if(_interstitial != null)
        {
            _interstitial.Destroy();
        }

        _interstitial = new InterstitialAd(id);

        _interstitial.OnAdOpening += HandleOnAdOpened;
        _interstitial.OnAdClosed += HandleOnAdClosed;

        var request = new AdRequest.Builder();
        foreach (var deviceId in testDevices)
        {
            request.AddTestDevice(deviceId);
        }

        AdRequest adRequest = request.Build();
        _interstitial.LoadAd(adRequest);
    }

    public void Show(Action onFinished = null, Action onStarted = null)
    {
        _onFinished = onFinished;
        _onStarted = onStarted;

        if (_interstitial != null && _interstitial.IsLoaded())
        {
            _interstitial.Show();
        }
        else
        {
            if(_onStarted != null)  _onStarted();
            if(_onFinished != null) _onFinished();
        }
    }

    void HandleOnAdOpened(object sender, EventArgs args)
    {
        if(_onStarted != null) _onStarted();
        AdsController.Instance.Pause(true);
    }

    void HandleOnAdClosed(object sender, EventArgs args)
    {
        AdsController.Instance.Pause(false);
        if (_onFinished != null) _onFinished();
    }
}
