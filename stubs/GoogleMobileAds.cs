// Stand-in for Google Mobile Ads (GoogleMobileAds.Api) and AppLovin: no ad service is reached.
// Test ads load while the device is online; each call logs. An interstitial's Show closes it at
// once; a rewarded video's Show plays it to the end, so it rewards, then closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is ignored here, while the SDK registers it so that device gets test
            /// ads.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Debug.Log("BannerView " + adUnitId + " " + position); }
        public void LoadAd(AdRequest request) { Debug.Log("BannerView.LoadAd"); }
        public void Show() { Debug.Log("BannerView.Show"); }
        public void Destroy() { Debug.Log("BannerView.Destroy"); }
    }

    public class InterstitialAd
    {
        bool loadedBool;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { Debug.Log("InterstitialAd " + adUnitId); }
        /// <summary>
        /// This stub loads even when internetReachability is NotReachable, unlike the rewarded
        /// video below, while the SDK fetches the ad over the network.
        /// </summary>
        public void LoadAd(AdRequest request) { loadedBool = true; Debug.Log("InterstitialAd.LoadAd"); }
        public bool IsLoaded() { return loadedBool; }
        public void Destroy() { Debug.Log("InterstitialAd.Destroy"); }

        public void Show()
        {
            Debug.Log("InterstitialAd.Show");
            loadedBool = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        bool loadedBool;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loadedBool = Application.internetReachability != NetworkReachability.NotReachable;
            Debug.Log("RewardBasedVideoAd.LoadAd " + adUnitId + (loadedBool ? string.Empty : ": no network"));
            if (!loadedBool) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
        }

        public bool IsLoaded() { return loadedBool; }

        // Not loaded again until the next LoadAd.
        public void Show()
        {
            Debug.Log("RewardBasedVideoAd.Show");
            loadedBool = false;
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

public static class AppLovin
{
    public static void InitializeSdk() { Debug.Log("AppLovin.InitializeSdk"); }
    public static void LoadRewardedInterstitial() { Debug.Log("AppLovin.LoadRewardedInterstitial"); }
}
