// Stand-in for AppLovin MAX: ads load at once, events come on the next frame, a shown ad prints a line; a rewarded video plays to its end.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaxSdkBase
{
	public class SdkConfiguration { }
	/// <summary>
	/// The SDK's Reward carries a label and an amount; this one carries neither.
	/// </summary>
	public struct Reward { }
	public enum BannerPosition { BottomCenter }
}

public class MaxSdkAndroid : MaxSdkBase
{
	static HashSet<string> sInterstitials = new HashSet<string>(), sRewardeds = new HashSet<string>(), sBannersShown = new HashSet<string>();

	/// <summary>
	/// The key is dropped here, though the real SDK needs it before InitializeSdk.
	/// </summary>
	public static void SetSdkKey(string sdkKey) { }
	public static void InitializeSdk() { AdSdkFrame.Next(() => MaxSdkCallbacks.OnSdkInitializedEvent?.Invoke(new SdkConfiguration())); }

	public static void LoadInterstitial(string adUnitId)
	{
		sInterstitials.Add(adUnitId);
		// Every load succeeds on the next frame, so the load-failed events are never raised here;
		// the real SDK's loads can fail.
		AdSdkFrame.Next(() => MaxSdkCallbacks.OnInterstitialLoadedEvent?.Invoke(adUnitId));
	}
	public static bool IsInterstitialReady(string adUnitId) { return sInterstitials.Contains(adUnitId); }
	public static void ShowInterstitial(string adUnitId)
	{
		if (!sInterstitials.Remove(adUnitId)) return;
		Debug.Log("MAX: interstitial " + adUnitId + " shown");
		AdSdkFrame.Next(() => MaxSdkCallbacks.OnInterstitialHiddenEvent?.Invoke(adUnitId));
	}

	public static void LoadRewardedAd(string adUnitId)
	{
		sRewardeds.Add(adUnitId);
		AdSdkFrame.Next(() => MaxSdkCallbacks.OnRewardedAdLoadedEvent?.Invoke(adUnitId));
	}
	public static bool IsRewardedAdReady(string adUnitId) { return sRewardeds.Contains(adUnitId); }
	public static void ShowRewardedAd(string adUnitId)
	{
		if (!sRewardeds.Remove(adUnitId)) return;
		Debug.Log("MAX: rewarded video " + adUnitId + " played to its end");
		AdSdkFrame.Next(() =>
		{
			MaxSdkCallbacks.OnRewardedAdDisplayedEvent?.Invoke(adUnitId);
			MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent?.Invoke(adUnitId, new Reward());
			MaxSdkCallbacks.OnRewardedAdHiddenEvent?.Invoke(adUnitId);
		});
	}

	/// <summary>
	/// Nothing is created or loaded here, unlike the SDK; ShowBanner only logs.
	/// </summary>
	public static void CreateBanner(string adUnitId, BannerPosition bannerPosition) { }
	public static void SetBannerBackgroundColor(string adUnitId, Color color) { }
	public static void ShowBanner(string adUnitId) { if (sBannersShown.Add(adUnitId)) Debug.Log("MAX: banner " + adUnitId + " shown"); }
	public static void HideBanner(string adUnitId) { if (sBannersShown.Remove(adUnitId)) Debug.Log("MAX: banner " + adUnitId + " hidden"); }
}

/// <summary>The SDK's events (plain delegate fields, so the stand-in SDK can raise them).</summary>
public static class MaxSdkCallbacks
{
	public static Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;
	public static Action<string> OnInterstitialLoadedEvent, OnInterstitialHiddenEvent;
	public static Action<string, int> OnInterstitialLoadFailedEvent, OnInterstitialAdFailedToDisplayEvent;
	public static Action<string> OnRewardedAdLoadedEvent, OnRewardedAdDisplayedEvent, OnRewardedAdClickedEvent, OnRewardedAdHiddenEvent;
	public static Action<string, int> OnRewardedAdLoadFailedEvent, OnRewardedAdFailedToDisplayEvent;
	public static Action<string, MaxSdkBase.Reward> OnRewardedAdReceivedRewardEvent;
}
