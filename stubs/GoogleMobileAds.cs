// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): an ad loads at once
// and every step is written to the log. An interstitial shown is closed at once, as no screen
// holds it open.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) => this;
            public Builder AddExtra(string key, string value) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public abstract class Ad
    {
        protected readonly string adUnitId;
        protected bool loaded;
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        protected Ad(string adUnitId) { this.adUnitId = adUnitId; }

        protected void Log(string what) => Debug.Log("ads: " + GetType().Name + " " + adUnitId + " " + what);

        public void LoadAd(AdRequest request)
        {
            Log("loaded");
            loaded = true;
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            Log("destroyed");
            loaded = false;
        }

        protected void OpenAndClose()
        {
            AdOpened?.Invoke(this, EventArgs.Empty);
            Log("closed");
            AdClosing?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId) { }
        public void Show() => Log("shown");
        public void Hide() => Log("hidden");
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
        public bool IsLoaded() => loaded;

        public void Show()
        {
            Log("shown");
            loaded = false;
            OpenAndClose();
        }
    }
}
