// Stand-in for the Tapjoy SDK: connects at once, keeps the currency balance in memory (no offers here, so it only goes down), and caches and shows placements; results come on the next frame.
#pragma warning disable CS0067 // events of the SDK that the stand-in never has cause to raise
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		const string CURRENCY = "Points";
		static bool sConnected;
		static int sBalance;

		public static event Action OnConnectSuccess, OnConnectFailure, OnVideoStart, OnVideoComplete;
		public static event Action<string, int> OnAwardCurrencyResponse, OnSpendCurrencyResponse, OnGetCurrencyBalanceResponse, OnEarnedCurrency;
		public static event Action<string> OnAwardCurrencyResponseFailure, OnSpendCurrencyResponseFailure, OnGetCurrencyBalanceResponseFailure, OnVideoError;

		public static void Connect()
		{
			sConnected = true;
			// Connecting always succeeds here; the real SDK can report OnConnectFailure.
			AdSdkFrame.Next(() => OnConnectSuccess?.Invoke());
		}

		public static void GetCurrencyBalance()
		{
			AdSdkFrame.Next(() =>
			{
				if (sConnected) OnGetCurrencyBalanceResponse?.Invoke(CURRENCY, sBalance);
				else OnGetCurrencyBalanceResponseFailure?.Invoke("not connected");
			});
		}

		public static void SpendCurrency(int amount)
		{
			AdSdkFrame.Next(() =>
			{
				if (!sConnected || amount > sBalance) { OnSpendCurrencyResponseFailure?.Invoke(sConnected ? "balance too low" : "not connected"); return; }
				sBalance -= amount;
				OnSpendCurrencyResponse?.Invoke(CURRENCY, sBalance);
			});
		}
	}

	public class TJActionRequest
	{
		/// <summary>
		/// Does nothing here; in the SDK it tells Tapjoy that the action request was handled.
		/// </summary>
		public void Completed() { }
	}

	public class TJPlacement
	{
		readonly string mName;
		bool mReady;

		public static event Action<TJPlacement> OnRequestSuccess, OnContentReady, OnContentShow, OnContentDismiss;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		TJPlacement(string name) { mName = name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public string GetName() { return mName; }
		public bool IsContentReady() { return mReady; }
		public bool IsContentAvailable() { return mReady; }

		public void RequestContent()
		{
			// Content is always found here, so OnRequestFailure never comes.
			mReady = true;
			AdSdkFrame.Next(() => { OnRequestSuccess?.Invoke(this); OnContentReady?.Invoke(this); });
		}

		public void ShowContent()
		{
			if (!mReady) return;
			mReady = false;
			Debug.Log("Tapjoy: placement " + mName + " shown");
			AdSdkFrame.Next(() => { OnContentShow?.Invoke(this); OnContentDismiss?.Invoke(this); });
		}
	}
}
