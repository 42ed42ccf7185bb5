using UnityEngine;
using System;
using GoogleMobileAds.Api;
using CodeStage.AntiCheat.ObscuredTypes;
// AdMobManager
public class AdmobManager : SingletonMonoBehaviour<AdmobManager>
{
	bool nowUpBool = false;
	public IndexScene indexScene;
	public UI_cat uiCat;
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	private AdRequest request;
	private BannerView bannerView;
	private bool is_close_interstitial = false;
	private bool getFishBool;
	private RewardBasedVideoAd rewardBasedVideo;
	public void Awake() {
		if (this != SingletonMonoBehaviour<AdmobManager>.Instance) {
			Destroy (this);
			return;
		}
		// AppLovin
		DontDestroyOnLoad(this.gameObject);
		AppLovin.InitializeSdk();
		AppLovin.LoadRewardedInterstitial();
		if(ObscuredPrefs.GetInt ("ad") != 1){
			// AdMob
			RequestBanner();
			RequestInterstitial();
		}
		RequestRewardBasedVideo();
	}

	public void RequestBanner(bool up = false){
		if (this.bannerView == null || up != nowUpBool) {
			BannerHide();
			#if UNITY_ANDROID
			string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
			#elif UNITY_IPHONE
			string adUnitId = "YOUR_BANNER_AD_UNIT_ID";	
			#else
			string adUnitId = "unexpected_platform";
			#endif
				this.bannerView = new BannerView (adUnitId, AdSize.Banner, up ? AdPosition.Top : AdPosition.Bottom);
				AdRequest request = new AdRequest.Builder()
					.AddTestDevice("SIMULATOR")
					.Build();
				this.bannerView.LoadAd(request);
				nowUpBool = up;
		}
	}
	public void BannerHide(){
		if (this.bannerView != null) {
			this.bannerView.Destroy ();
			this.bannerView = null;
		}
	}
	public void BannerShow(bool up = false){
		if(ObscuredPrefs.GetInt ("ad") == 1){
			return;
		}
		if (this.bannerView != null) {
			this.bannerView.Show ();
		} else {
			RequestBanner();
			this.bannerView.Show ();
		}
	}
	public void RequestInterstitial(){
		#if UNITY_ANDROID
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";	
		#else
		string adUnitId = "unexpected_platform";
		#endif
		if (this.is_close_interstitial) {
			this.interstitial.Destroy ();
		}
		this.interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice("SIMULATOR")
			.Build();
		this.interstitial.LoadAd(request);
		this.interstitial.OnAdClosed += HandleAdClosed;
		this.is_close_interstitial = false;
	}
	private void HandleAdClosed(object sender, EventArgs e) {
		this.is_close_interstitial = true;
		this.interstitial.Destroy ();
		RequestInterstitial ();
	}
	public void InterstitialDestroy(){
		// A closed interstitial is destroyed by RequestInterstitial; one still open is destroyed here.
		if (!this.is_close_interstitial && this.interstitial != null) {
			this.interstitial.Destroy ();
		}
		RequestInterstitial ();
	}
	public void InterstitialShow(){
		if(ObscuredPrefs.GetInt ("ad") == 1){
			return;
		}
		if (this.interstitial != null) {
			if (interstitial.IsLoaded ()) {
				this.interstitial.Show ();
			}
		}
	}
	public void RequestRewardBasedVideo(){
		#if UNITY_ANDROID
		string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";	
		#else
		string adUnitId = "unexpected_platform";
		#endif
			this.rewardBasedVideo = RewardBasedVideoAd.Instance;
			AdRequest request = new AdRequest.Builder()
				.AddTestDevice("SIMULATOR")
				.Build();
			this.rewardBasedVideo.LoadAd(request, adUnitId);
			this.rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			this.rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoRewardedClosed;
			this.rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoRewardedFailed;
			this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoRewardedClosed;
			this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoRewardedFailed;
	}
	public void pushAds(){
		if (this.rewardBasedVideo != null) {
			if (rewardBasedVideo.IsLoaded ()) {
				this.rewardBasedVideo.Show ();
			} else {
				this.RequestRewardBasedVideo();
			}
		}
	}

	public bool madiationIsLoaded(){
		return this.rewardBasedVideo.IsLoaded ();
	}
	private void HandleRewardBasedVideoRewarded(object sender, Reward args) {
		Debug.Log ("動画おしまい１");
		getFishBool = true;
	}
	private void HandleRewardBasedVideoRewardedClosed(object sender, EventArgs args) {
		this.RequestRewardBasedVideo();
		Debug.Log ("動画おしまい２");
	}
	private void HandleRewardBasedVideoRewardedFailed(object sender, AdFailedToLoadEventArgs args) {
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			this.RequestRewardBasedVideo();
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
		} else {
			if (getFishBool) {
				if (uiCat != null) {
					uiCat.movieEndFunction ();
					uiCat = null;
				} else if (indexScene != null) {
					indexScene.movieEndFunction ();
					indexScene = null;
				}
				getFishBool = false;
			}
		}
	}
}
