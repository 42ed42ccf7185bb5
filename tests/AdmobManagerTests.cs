using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class AdmobManagerTests : TestBase
{
    [Fact]
    public void startRequestsTheAdsAndDropsASecondManager()
    {
        ScreenHost.buildScreenFunction("IndexScene");
        Assert.Contains("AppLovin.InitializeSdk", logList);
        Assert.Contains("BannerView.LoadAd", logList);
        Assert.Contains("InterstitialAd.LoadAd", logList);
        Assert.Contains("RewardBasedVideoAd.LoadAd unexpected_platform", logList);

        GameObject second = new GameObject("AdmobManager");
        second.AddComponent<AdmobManager>();
        second.SendMessage("Awake");
        // Awake on a second manager strips its own AdmobManager, so the first one stays the only
        // instance.
        Assert.False(second.TryGetComponent(out AdmobManager _));
    }

    [Fact]
    public void theAdFreeFlagStopsTheBannerAndTheInterstitial()
    {
        // With "ad" at 1, no banner or interstitial is built or shown. The rewarded video still
        // loads.
        ObscuredPrefs.SetInt("ad", 1);
        ScreenHost.buildScreenFunction("UI_bottle");
        AdmobManager.Instance.BannerShow();
        AdmobManager.Instance.InterstitialShow();

        Assert.DoesNotContain(logList, line => line.StartsWith("BannerView") || line.StartsWith("InterstitialAd"));
        Assert.Contains("RewardBasedVideoAd.LoadAd unexpected_platform", logList);
    }

    [Fact]
    public void theBannerShowsOnTheListsAndHidesWhenTheScreenIsLeft()
    {
        ScreenHost.buildScreenFunction("UI_bottle");
        Assert.Contains("BannerView.Show", logList);
        ScreenHost.commandFunction("prevButtonCallback");
        Assert.Contains("BannerView.Destroy", logList);

        logList.Clear();
        ScreenHost.buildScreenFunction("UI_story");
        // Entering a list screen builds a new bottom banner, then loads it, then shows it, in that
        // order.
        Assert.Equal(new[] { "BannerView unexpected_platform Bottom", "BannerView.LoadAd", "BannerView.Show" }, logList.FindAll(line => line.StartsWith("BannerView")));

        // Moving it up replaces the bottom banner.
        logList.Clear();
        AdmobManager.Instance.RequestBanner(true);
        // The old banner is destroyed before the top one is built. The new banner is loaded but
        // not shown.
        Assert.Equal(new[] { "BannerView.Destroy", "BannerView unexpected_platform Top", "BannerView.LoadAd" }, logList);
    }

    [Fact]
    public void aShownInterstitialIsLoadedAgainWhenClosed()
    {
        ScreenHost.buildScreenFunction("IndexScene");
        logList.Clear();
        ScreenHost.commandFunction("AdmobManager.InterstitialShow");
        // The order is fixed: the interstitial shows, is destroyed twice, then a new one is built
        // and loaded.
        Assert.Equal(new[] { "InterstitialAd.Show", "InterstitialAd.Destroy", "InterstitialAd.Destroy", "InterstitialAd unexpected_platform", "InterstitialAd.LoadAd" }, logList);
    }

    [Fact]
    public void aWatchedVideoGivesTheRegisteredScreenItsFishOnceOnResume()
    {
        ScreenHost.buildScreenFunction("IndexScene");
        ScreenHost.commandFunction("movieButtonCallback");
        Assert.Contains("RewardBasedVideoAd.Show", logList);
        ScreenHost.commandFunction("pause");
        ScreenHost.commandFunction("resume");
        // The second resume must not pay again, so the total stays 10, not 20.
        ScreenHost.commandFunction("resume");
        Assert.Equal(10L, (long)Singleton.haveFishDictionary["fish"]);
        // Owned fish are saved as "name:count" pairs in haveFishString.
        Assert.Equal("fish:10", ObscuredPrefs.GetString("haveFishString"));
    }

    [Fact]
    public void theCatScreenGoesFirstAndAnUnloadedVideoIsRequested()
    {
        ScreenHost.buildScreenFunction("IndexScene");
        ScreenHost.commandFunction("movieButtonCallback");
        UI_cat uiCat = new GameObject("UI_cat").AddComponent<UI_cat>();
        // With both screens registered, the cat screen is paid and cleared first. The index screen
        // stays registered.
        uiCat.movieButtonCallback();
        ScreenHost.commandFunction("resume");
        Assert.Null(AdmobManager.Instance.uiCat);
        Assert.NotNull(AdmobManager.Instance.indexScene);
        Assert.Equal(10L, (long)Singleton.haveFishDictionary["fish"]);

        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, the request loads nothing. pushAds asks again once the network is back.
        AdmobManager.Instance.RequestRewardBasedVideo();
        Assert.False(AdmobManager.Instance.madiationIsLoaded());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        logList.Clear();
        AdmobManager.Instance.pushAds();
        Assert.Equal(new[] { "RewardBasedVideoAd.LoadAd unexpected_platform" }, logList);
        Assert.True(AdmobManager.Instance.madiationIsLoaded());
    }
}
