/*
 * Lets any number of components listen to the shared RewardBasedVideoAd singleton. Each forwards
 * the ad events to its own UnityEvents on the main thread and requests a new load after a failure,
 * open, close, reward or leaving the app. Start either subscribes and loads, or only subscribes.
 * With controlButton set, Start also runs a polling coroutine that keeps targetButton interactable
 * only while an ad is loaded, and requests loads while none is and the internet is reachable. The
 * ad unit id is read from GoogleAds.Instance, so a GoogleAds must have woken first. OnDestroy
 * removes exactly the handlers that RegisterListner adds.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

public class GoolgeRewardedVideo : MonoBehaviour
{
	/// <summary>
	/// Every callback returns early unless this is true and, on the main thread, the object is
	/// active in the hierarchy, so inactive instances raise no events and request no reloads.
	/// </summary>
	public bool active;
	/// <summary>
	/// Read only when controlButton is true, and must be assigned in that case.
	/// </summary>
	public Button targetButton;
	public bool controlButton;
	public UnityEvent onAdLoaded, onAdFailedToLoad, onAdOpening, onAdStarted;
	/// <summary>
	/// A serializable UnityEvent&lt;Reward&gt; subclass, so the inspector can wire it; it receives
	/// the Reward the SDK passes in.
	/// </summary>
	public OnAdRewarded onAdRewarded;
	public UnityEvent onAdClosed, onAdLeavingApplication, onShowRewardedVideoFailed;
	/// <summary>
	/// The shared singleton; InitializeRewardedVideo also loads it, else the first Check or
	/// ShowRewardedVideo does.
	/// </summary>
	RewardBasedVideoAd mRewardBasedVideo = RewardBasedVideoAd.Instance;
	public bool loadRewardedVideoOnStart = true;

	void Start()
	{
		if (loadRewardedVideoOnStart)
			InitializeRewardedVideo();
		else
			RegisterListner();
		if (controlButton)
			StartCoroutine(Check());
	}

	void InitializeRewardedVideo()
	{
		// Reassigns the same singleton that the field initializer already holds.
		mRewardBasedVideo = RewardBasedVideoAd.Instance;
		RegisterListner();
		RequestNewAd();
	}

	public void RequestNewAd()
	{
		AdRequest request = new AdRequest.Builder().Build();
		// Needs GoogleAds.Instance to be set; called from Start, Check, ShowRewardedVideo and most
		// of the callbacks.
		mRewardBasedVideo.LoadAd(request, GoogleAds.Instance.adRewardedVideoID);
	}

	public void SetActive(bool active)
	{
		this.active = active;
	}

	/// <summary>
	/// Loops every half second for the component's lifetime; while nothing is loaded and the
	/// connection check passes, each tick issues another LoadAd, so a load taking 3 seconds means
	/// about 3 / 0.5 = 6 requests.
	/// </summary>
	IEnumerator Check()
	{
		while (true)
		{
			targetButton.interactable = mRewardBasedVideo.IsLoaded();
			if (!targetButton.interactable)
			{
				if (CommonFunction.InternetAvaliable())
				{
					RequestNewAd();
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void OnRewardedVideoLoaded(object sender, EventArgs args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			// Checked inside the dispatched action because Unity objects should only be read on
			// the main thread.
			if (!gameObject.activeInHierarchy)
				return;
			onAdLoaded.Invoke();
		});
	}

	public void OnRewardedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			if (!gameObject.activeInHierarchy)
				return;
			onAdFailedToLoad.Invoke();
			RequestNewAd();
		});
	}

	public void OnRewardedVideoOpened(object sender, EventArgs args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			if (!gameObject.activeInHierarchy)
				return;
			onAdOpening.Invoke();
			// A new load starts as soon as the video opens, while it is still playing.
			RequestNewAd();
		});
	}

	public void OnRewardedVideoStarted(object sender, EventArgs args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			if (!gameObject.activeInHierarchy)
				return;
			onAdStarted.Invoke();
		});
	}

	public void OnRewardedVideoClosed(object sender, EventArgs args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			if (!gameObject.activeInHierarchy)
				return;
			// The shown video is used up, so the button is disabled at once; Check enables it
			// again after the next load.
			if (controlButton)
			targetButton.interactable = false;
			onAdClosed.Invoke();
			RequestNewAd();
		});
	}

	public void OnRewardedVideoRewarded(object sender, Reward args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			if (!gameObject.activeInHierarchy)
				return;
			if (controlButton)
			targetButton.interactable = false;
			// Both the reward and the close handlers request a load, so a watched video that is
			// rewarded and then closed issues two load requests.
			onAdRewarded.Invoke(args);
			RequestNewAd();
		});
	}

	public void OnRewardedVideoLeftApplication(object sender, EventArgs args)
	{
		if(!active)
			return;
		Dispatcher.RunOnMainThread(() =>
		{
			if (!gameObject.activeInHierarchy)
				return;
			onAdLeavingApplication.Invoke();
			RequestNewAd();
		});
	}

	/// <summary>
	/// Subscribes to the shared singleton; each instance adds its own handlers, so several
	/// components all receive the same events. OnDestroy takes them off again.
	/// </summary>
	public void RegisterListner()
	{
		mRewardBasedVideo.OnAdLoaded += OnRewardedVideoLoaded;
		mRewardBasedVideo.OnAdFailedToLoad += OnRewardedVideoFailedToLoad;
		mRewardBasedVideo.OnAdOpening += OnRewardedVideoOpened;
		mRewardBasedVideo.OnAdStarted += OnRewardedVideoStarted;
		mRewardBasedVideo.OnAdRewarded += OnRewardedVideoRewarded;
		mRewardBasedVideo.OnAdClosed += OnRewardedVideoClosed;
		mRewardBasedVideo.OnAdLeavingApplication += OnRewardedVideoLeftApplication;
	}

	void OnDestroy()
	{
		mRewardBasedVideo.OnAdLoaded -= OnRewardedVideoLoaded;
		mRewardBasedVideo.OnAdFailedToLoad -= OnRewardedVideoFailedToLoad;
		mRewardBasedVideo.OnAdOpening -= OnRewardedVideoOpened;
		mRewardBasedVideo.OnAdStarted -= OnRewardedVideoStarted;
		mRewardBasedVideo.OnAdRewarded -= OnRewardedVideoRewarded;
		mRewardBasedVideo.OnAdClosed -= OnRewardedVideoClosed;
		mRewardBasedVideo.OnAdLeavingApplication -= OnRewardedVideoLeftApplication;
	}

	public void ShowRewardedVideo()
	{
		// Same pattern as the interstitial: if nothing is loaded, the failure event is raised and
		// a load is requested instead of showing.
		if (mRewardBasedVideo.IsLoaded())
		{
			mRewardBasedVideo.Show();
		}
		else
		{
			Dispatcher.RunOnMainThread(() =>
			{
				onShowRewardedVideoFailed.Invoke();
			});
			RequestNewAd();
		}
	}

	[Serializable]
	public class OnAdRewarded : UnityEvent<Reward>
	{
	}
}
