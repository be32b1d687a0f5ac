// Helper of the ad SDK stand-ins (no vendor counterpart): runs an SDK callback on the next frame, as the SDKs report after the call returns.
using System;
using System.Collections;
using UnityEngine;

internal class AdSdkFrame : MonoBehaviour
{
	static AdSdkFrame sRunner;

	internal static void Next(Action action)
	{
		if (sRunner == null)
		{
			GameObject go = new GameObject("AdSdkFrame");
			DontDestroyOnLoad(go);
			sRunner = go.AddComponent<AdSdkFrame>();
		}
		sRunner.StartCoroutine(Run(action));
	}

	static IEnumerator Run(Action action)
	{
		yield return null;
		action();
	}
}
