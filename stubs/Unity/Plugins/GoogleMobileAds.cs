// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): no ad ever loads; every LoadAd ends in
// OnAdFailedToLoad and IsLoaded stays false.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the real call starts the Mobile Ads SDK before ads can load.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    internal static class NoAds
    {
        internal static void Fail(object sender, EventHandler<AdFailedToLoadEventArgs> handler)
        {
            // Raised at once inside LoadAd, so only handlers added before the call see it; the
            // real plug-in loads over the network and raises its events later.
            handler?.Invoke(sender, new AdFailedToLoadEventArgs { Message = "No fill: no ads on this player" });
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { NoAds.Fail(this, OnAdFailedToLoad); }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
        public void SetPosition(AdPosition adPosition) { }
        public void SetPosition(int x, int y) { }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { NoAds.Fail(this, OnAdFailedToLoad); }
        public bool IsLoaded() { return false; }
        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { NoAds.Fail(this, OnAdFailedToLoad); }
        public bool IsLoaded() { return false; }
        public void Show() { }
    }
}
