// Stand-in for the maio SDK: ready once started; a shown video plays to its end on the next frame and fires start, finish and close.
#pragma warning disable CS0067 // events of the SDK that the stand-in never has cause to raise
using System;
using UnityEngine;

public static class Maio
{
	public enum FailReason { Unknown }

	static bool sStarted;

	public static event Action OnInitialized;
	public static event Action<string, bool> OnChangedCanShow;
	public static event Action<string> OnStartAd;
	public static event Action<string, int, bool, string> OnFinishedAd;
	public static event Action<string> OnClickedAd;
	public static event Action<string> OnClosedAd;
	public static event Action<string, FailReason> OnFailed;

	public static void Start(string mediaId)
	{
		sStarted = true;
		AdSdkFrame.Next(() => OnInitialized?.Invoke());
	}

	public static bool CanShow(string zoneId) { return sStarted; }

	public static void Show(string zoneId)
	{
		if (!sStarted) return;
		Debug.Log("maio: video in zone " + zoneId + " played to its end");
		AdSdkFrame.Next(() =>
		{
			OnStartAd?.Invoke(zoneId);
			OnFinishedAd?.Invoke(zoneId, 0, false, "");
			OnClosedAd?.Invoke(zoneId);
		});
	}
}
