/*
 * Wraps one bottom smart banner that loads on Init and starts hidden. _visible records what Show
 * and Hide asked for, so Disable can hide the banner for a while and Enable brings it back only if
 * it was meant to be shown. Show, Hide, Disable and Enable need Init to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsBanner : MonoBehaviour
{
    private BannerView _bannerView;
    private bool _visible;

    public void Init(string id, List<string> testDevices)
    {
        _bannerView = new BannerView(id, AdSize.SmartBanner, AdPosition.Bottom);

        var request = new AdRequest.Builder();
        foreach(var deviceId in testDevices)
        {
            request.AddTestDevice(deviceId);
        }

        AdRequest adRequest = request.Build();

        _bannerView.LoadAd(adRequest);
        Hide();
    }

    public void Destroy()
    {
        if (_bannerView != null)
        {
            _bannerView.Destroy();
        }
    }

    public void Show()
    {
        _visible = true;
        _bannerView.Show();
    }

    public void Hide()
    {
        _visible = false;
        _bannerView.Hide();
    }

    public void Disable()
    {
        _bannerView.Hide();
    }
    public void Enable()
    {
        if (_visible)
        {
            Show();
        }
    }
}
