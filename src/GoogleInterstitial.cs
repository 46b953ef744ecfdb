/*
 * Wraps the interstitial owned by GoogleAds.Instance and forwards each of its ad events to an
 * inspector UnityEvent on the main thread. It asks GoogleAds to load again after a failure, a
 * close or leaving the app. ShowInterstitial shows the ad if it is loaded; otherwise it raises
 * onShowinterstitialFailed and requests a load. ShowInterstitialRoutine does the same, but as a
 * coroutine it waits until the close callback sets interstitialClosed. GoogleAds swaps in a new
 * InterstitialAd on close, so the close handler calls Start again to subscribe to the new object.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

public class GoogleInterstitial : MonoBehaviour
{

	public UnityEvent onAdLoaded, onAdFailedToLoad, onAdOpening, onAdClosed, onAdLeavingApplication, onShowinterstitialFailed;

	/// <summary>
	/// Cleared by ResetState just before showing and set by OnInterstitialClosed;
	/// ShowInterstitialRoutine polls it every frame.
	/// </summary>
	bool interstitialClosed = false;

	/// <summary>
	/// Start runs after every Awake, so GoogleAds.Instance exists; its interstitial is created on
	/// first use if loading on start was off. Also subscribes to each new interstitial.
	/// </summary>
	void Start()
	{
		InterstitialAd interstitial = GoogleAds.Instance.Interstitial;
		interstitial.OnAdLoaded += OnInterstitialLoaded;
		interstitial.OnAdFailedToLoad += OnInterstitialFailedToLoad;
		interstitial.OnAdOpening += OnInterstitialOpened;
		interstitial.OnAdClosed += OnInterstitialClosed;
		interstitial.OnAdLeavingApplication += OnInterstitialLeavingApplication;
	}

	public void RequestNewAd()
	{
		Debug.Log("RequestNewAd".Colored(Colors.lime));
		GoogleAds.Instance.RequestNewInterstitialAd();
	}

	void ResetState()
	{
		interstitialClosed = false;
	}

	public void ShowInterstitial()
	{
		if (GoogleAds.Instance.Interstitial.IsLoaded())
		{
			GoogleAds.Instance.Interstitial.Show();
		}
		else
		{
			Dispatcher.RunOnMainThread(() =>
			{
				onShowinterstitialFailed.Invoke();
			});
			RequestNewAd();
		}
	}

	/// <summary>
	/// A caller can yield on this coroutine to resume only after the ad is dismissed; if the close
	/// event never arrives, it keeps waiting.
	/// </summary>
	public IEnumerator ShowInterstitialRoutine()
	{
		if (GoogleAds.Instance.Interstitial.IsLoaded())
		{
			ResetState();
			GoogleAds.Instance.Interstitial.Show();
			while(!interstitialClosed)
			{
				yield return null;
			}
		}
		else
		{
			Dispatcher.RunOnMainThread(() =>
				{
					onShowinterstitialFailed.Invoke();
				});
			RequestNewAd();
		}
	}

	public void OnInterstitialLoaded(object sender, EventArgs args)
	{
		Dispatcher.RunOnMainThread(() =>
		{
			onAdLoaded.Invoke();
		});
		print("HandleAdLoaded event received");
	}

	public void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Dispatcher.RunOnMainThread(() =>
		{
			onAdFailedToLoad.Invoke();
		});
		// This request comes on top of the reload that GoogleAds.OnInterstitialFailedToLoad
		// already starts on the same object.
		RequestNewAd();
		print("HandleFailedToReceiveAd event received with message: "+args.Message);
	}

	public void OnInterstitialOpened(object sender, EventArgs args)
	{
		Dispatcher.RunOnMainThread(() =>
		{
			onAdOpening.Invoke();
		});
		print("HandleAdOpened event received");
	}

	public void OnInterstitialClosed(object sender, EventArgs args)
	{
		interstitialClosed = true;
		Dispatcher.RunOnMainThread(() =>
		{
			onAdClosed.Invoke();
		});
		// GoogleAds, which subscribed first, has replaced the shown interstitial with a new one.
		Start();
		// Loads the replacement ad, which GoogleAds.RequestInterstitial has already started
		// loading.
		RequestNewAd();
		print("HandleAdClosed event received");
	}

	public void OnInterstitialLeavingApplication(object sender, EventArgs args)
	{
		Dispatcher.RunOnMainThread(() =>
		{
			onAdLeavingApplication.Invoke();
		});
		RequestNewAd();
		print("HandleAdLeftApplication event received");
	}
}
