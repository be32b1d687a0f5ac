// Stand-in for the i-mobile SDK plug-in: spots load at once; shows print a line; the SDK's callbacks are sent (next frame) to the observer GameObject by SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A native ad's data. The stand-in has no ads to give, so none is ever made.</summary>
public class IMobileNativeAdObject { }

public class IMobileSdkAdsUnityPlugin
{
	public enum AdAlignPosition { Left, Center, Right }
	public enum AdValignPosition { Top, Bottom }
	public enum AdType { MediumRectangle }

	static string sObserver;
	static int sLastViewId;
	static Dictionary<int, bool> sViews = new Dictionary<int, bool>();

	public static void registerFullScreen(string publisherId, string mediaId, string spotId) { }
	public static void registerInline(string publisherId, string mediaId, string spotId) { }
	public static void addObserver(string gameObjectName) { sObserver = gameObjectName; }
	public static void start(string spotId) { Notify("imobileSdkAdsSpotDidReady", spotId); }

	public static void show(string spotId)
	{
		Debug.Log("i-mobile: full-screen ad " + spotId + " shown");
		Notify("imobileSdkAdsSpotDidShow", spotId);
		Notify("imobileSdkAdsSpotDidClose", spotId);
	}

	public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition)
	{
		sViews[++sLastViewId] = true;
		Debug.Log("i-mobile: " + adType + " " + spotId + " shown at " + alignPosition + "/" + valignPosition + " (view " + sLastViewId + ")");
		Notify("imobileSdkAdsSpotDidShow", spotId);
		return sLastViewId;
	}

	public static void setVisibility(int viewId, bool visible)
	{
		bool shown;
		if (!sViews.TryGetValue(viewId, out shown) || shown == visible) return;
		sViews[viewId] = visible;
		Debug.Log("i-mobile: view " + viewId + (visible ? " shown" : " hidden"));
	}

	public static void getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> onComplete, bool autoRefresh)
	{
		AdSdkFrame.Next(() => onComplete?.Invoke(new IMobileNativeAdObject[0]));
	}

	static void Notify(string method, string spotId)
	{
		AdSdkFrame.Next(() =>
		{
			GameObject observer = sObserver != null ? GameObject.Find(sObserver) : null;
			if (observer != null) observer.SendMessage(method, spotId, SendMessageOptions.DontRequireReceiver);
		});
	}
}
