/*
 * Keeps one scene-wide instance in a static field set in Awake, starts the Mobile Ads SDK with
 * appId, and, depending on the three start flags, creates and loads a banner, an interstitial and
 * a rewarded video. The banner's load state is kept in bannerLoaded, so ShowBanner only shows it
 * after the load callback has fired. After an interstitial closes, a new one is built to replace
 * it. After a failed load or leaving the app, the same object loads again. Load callbacks raise
 * their UnityEvents through Dispatcher.RunOnMainThread. The other ad components read Instance, so
 * this Awake must run before they use it.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Events;
using UnityEngine.UI;


public class GoogleAds : MonoBehaviour
{

	/// <summary>
	/// Set in Awake to the most recently woken GoogleAds; null before any has woken.
	/// </summary>
	static GoogleAds kInstance;
	public static GoogleAds Instance
	{
		get { return kInstance; }
	}

	private BannerView mBannerView;
	private InterstitialAd mInterstitial;
	/// <summary>
	/// Set true by OnBannerLoaded and false by OnBannerFailedToLoad; ShowBanner shows the banner
	/// only while it is true.
	/// </summary>
	private bool bannerLoaded = false;

	public bool loadBannerOnStart = true;
	public bool loadInInterstitialOnStart = true;
	public bool loadRewardedVideoOnStart = true;

	public AdPosition bannerPosition;
	public AdSize bannerSize = AdSize.Banner;
	/// <summary>
	/// Passed to MobileAds.Initialize in Awake; the unit ids below are read when each ad is created
	/// or loaded.
	/// </summary>
	public string appId = "YOUR_ADMOB_APP_ID";
	public string adBannerId = "YOUR_ADMOB_BANNER_UNIT_ID";
	public string adInterstitialId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	public string adRewardedVideoID = "YOUR_ADMOB_REWARDED_UNIT_ID";


	public UnityEvent onBannerLoaded, onInterstitialLoaded, onRewardedVideoLoaded;

	public BannerView BannerView
	{
		get{ return mBannerView; }
	}

	/// <summary>
	/// Created and loaded on first use when loadInInterstitialOnStart is off.
	/// </summary>
	public InterstitialAd Interstitial
	{
		get
		{
			if (mInterstitial == null)
				RequestInterstitial();
			return mInterstitial;
		}
	}

	void Awake()
	{
		kInstance = this;
		// Initialization comes first so every ad object below is created after the SDK has
		// started.
		MobileAds.Initialize(appId);

		if (loadBannerOnStart)
		{
			RequestBanner();
		}

		if (loadInInterstitialOnStart)
		{
			RequestInterstitial();	
		}

		if (loadRewardedVideoOnStart)
		{
			RequestRewardedVideo();	
		}
	}

	/// <summary>
	/// Each call replaces mBannerView with a new banner; handlers are attached before LoadAd so the
	/// load callbacks reach them.
	/// </summary>
	void RequestBanner()
	{
		// Create a banner ad.
		mBannerView = new BannerView(adBannerId, bannerSize, bannerPosition);

		// Register for ad events.
		mBannerView.OnAdLoaded += OnBannerLoaded;
		mBannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
		mBannerView.OnAdOpening += OnBannerOpened;
		mBannerView.OnAdClosed += OnBannerClosed;
		mBannerView.OnAdLeavingApplication += OnBannerLeavingApplication;

		// Load a banner ad.
		AdRequest request = new AdRequest.Builder()
			.Build();
		mBannerView.LoadAd(request);
	}

	public void OnBannerLoaded(object sender, EventArgs args)
	{
		bannerLoaded = true;
		// SDK callbacks can arrive off Unity's main thread, so the UnityEvent is raised through
		// the dispatcher.
		Dispatcher.RunOnMainThread(() =>
		{
			onBannerLoaded.Invoke();
		});
	}

	public void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		bannerLoaded = false;
	}

	public void OnBannerOpened(object sender, EventArgs args)
	{

	}

	public void OnBannerClosed(object sender, EventArgs args)
	{

	}

	public void OnBannerLeavingApplication(object sender, EventArgs args)
	{

	}

	/// <summary>
	/// If no banner exists, one is requested here, but it loads later, so this call shows nothing;
	/// a later call after OnBannerLoaded shows it.
	/// </summary>
	public void ShowBanner()
	{
		if (mBannerView == null)
		{
			RequestBanner();
		}
		if (bannerLoaded)
			mBannerView.Show();
	}

	public void HideBanner()
	{
		if(mBannerView != null)
		mBannerView.Hide();
	}

	/// <summary>
	/// Builds a fresh InterstitialAd with this class's handlers; handlers that other components
	/// attached stay on the previous object.
	/// </summary>
	void RequestInterstitial()
	{
		mInterstitial = new InterstitialAd(adInterstitialId);

		// Register for ad events.
		mInterstitial.OnAdLoaded += OnInterstitialLoaded;
		mInterstitial.OnAdFailedToLoad += OnInterstitialFailedToLoad;
		mInterstitial.OnAdOpening += OnInterstitialOpened;
		mInterstitial.OnAdClosed += OnInterstitialClosed;
		mInterstitial.OnAdLeavingApplication += OnInterstitialLeavingApplication;

		// Load an interstitial ad.
		RequestNewInterstitialAd();
	}

	public void RequestNewInterstitialAd()
	{
		AdRequest request = new AdRequest.Builder()
			.Build();
		// Reloads the current mInterstitial without replacing it.
		mInterstitial.LoadAd(request);
	}

	public void ShowInterstitial()
	{
		// Goes through the Interstitial property, so when none exists one is created and starts
		// loading, and nothing is shown on this call.
		if (Interstitial.IsLoaded())
		{
			mInterstitial.Show();
		}
	}

	public void OnInterstitialLoaded(object sender, EventArgs args)
	{
		Dispatcher.RunOnMainThread(() =>
		{
			onInterstitialLoaded.Invoke();
		});
	}

	public void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// Retries immediately, with no delay or retry limit.
		RequestNewInterstitialAd();
	}

	public void OnInterstitialOpened(object sender, EventArgs args)
	{
	}

	/// <summary>
	/// An interstitial is shown only once, so a new one replaces it and loads.
	/// </summary>
	public void OnInterstitialClosed(object sender, EventArgs args)
	{
		// Because this handler was attached first, the replacement exists before
		// GoogleInterstitial's close handler runs and re-subscribes.
		mInterstitial.Destroy();
		RequestInterstitial();
	}

	public void OnInterstitialLeavingApplication(object sender, EventArgs args)
	{
		RequestNewInterstitialAd();
	}

	void RequestRewardedVideo()
	{
		AdRequest request = new AdRequest.Builder().Build();
		// Loads the shared RewardBasedVideoAd singleton, which GoolgeRewardedVideo also listens
		// to.
		RewardBasedVideoAd.Instance.LoadAd(request, adRewardedVideoID);
	}

}
