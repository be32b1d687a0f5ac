// Stand-in for Google Mobile Ads (AdMob, pre-v6 API): ads load at once, report it on the next frame, and print a line when shown.
#pragma warning disable CS0067 // events of the SDK that the stand-in never has cause to raise
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("Banner");
		public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");
		readonly string mName;
		AdSize(string name) { mName = name; }
		public override string ToString() { return mName; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class BannerView
	{
		readonly string mUnitId;
		readonly AdSize mSize;
		readonly AdPosition mPosition;
		bool mShown;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { mUnitId = adUnitId; mSize = adSize; mPosition = position; }

		/// <summary>
		/// Always succeeds, next frame; the real SDK loads over the network and can raise
		/// OnAdFailedToLoad.
		/// </summary>
		public void LoadAd(AdRequest request) { AdSdkFrame.Next(() => OnAdLoaded?.Invoke(this, EventArgs.Empty)); }
		public void Show() { SetShown(true); }
		public void Hide() { SetShown(false); }
		public void Destroy() { SetShown(false); }

		void SetShown(bool shown)
		{
			if (shown != mShown) Debug.Log("AdMob: " + mSize + " banner " + mUnitId + (shown ? " shown at " + mPosition : " hidden"));
			mShown = shown;
		}
	}

	public class InterstitialAd
	{
		readonly string mUnitId;
		bool mLoaded;

		public InterstitialAd(string adUnitId) { mUnitId = adUnitId; }

		/// <summary>
		/// Loaded at once here; the real SDK's IsLoaded turns true only after an asynchronous load.
		/// </summary>
		public void LoadAd(AdRequest request) { mLoaded = true; }
		public bool IsLoaded() { return mLoaded; }
		public void Show()
		{
			if (!mLoaded) return;
			mLoaded = false;
			Debug.Log("AdMob: interstitial " + mUnitId + " shown");
		}
		public void Destroy() { mLoaded = false; }
	}
}
