/*
 * Wraps several ad SDKs (i-mobile, maio, Tapjoy, Google Mobile Ads, AppLovin MAX) and an in-house
 * ad source behind one set of show, hide and reward calls on a singleton that persists across
 * scenes. Awake copies the platform's IDs into working fields, samples network reachability once
 * and decides which instance survives. Start then registers slots, subscribes SDK events and sets
 * isAdInit, and most public calls return early through IsAdActive until both steps have succeeded.
 * Rewarded video goes through PlayVideoAds, which picks the first ready provider; maio and MAX
 * completion events feed CompleteVideoAd, which stores a cooldown time in PlayerPrefs and fires
 * the single registered callback. Interstitial pacing and the Tapjoy point grant also keep
 * counters or flags in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;
using GoogleMobileAds.Api;

/// <summary>
/// 広告管理クラス
/// </summary>
public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for the singleton. The first Awake sets it, and every Awake after that
	/// compares against it to decide whether its object survives.
	/// </summary>
	private static AdManager instance = null;
	/// <summary>
	/// There is no lazy creation, so this returns null until some AdManager component has run
	/// Awake.
	/// </summary>
	public static AdManager Instance {
		get { 
			return instance;
		}
	}

	//-----------------------------------------------------------
	//
	// Common
	//
	//-----------------------------------------------------------
	/** AD用メソッドが有効かフラグ */
	private bool isAdInit;

	//-----------------------------------------------------------
	//
	// iMobile
	//
	//-----------------------------------------------------------
	/** 広告枠で使用するメディアID */
	private string IM_MEDIA_ID;

	/** 広告枠で使用する管理画面で作成した広告枠の広告枠ID(広告枠A) */
	private string IM_INTERSTITIAL_ID_0;

	/** 広告枠で使用する管理画面で作成した広告枠の広告枠ID(広告枠B) */
	private string IM_INTERSTITIAL_ID_1;

	/** 広告枠で使用する管理画面で作成した広告枠の全画面広告枠ID(広告枠A) */
	private string IM_FULLSCREEN_ID_0;

	/** 広告枠で使用する管理画面で作成した広告枠の全画面広告枠ID(広告枠B) */
	private string IM_FULLSCREEN_ID_1;

	/** 広告枠で使用する管理画面で作成した広告枠のバナー画面広告枠ID(広告枠A) */
	private string IM_BANNER_TOP_ID;

	/** 広告枠で使用する管理画面で作成した広告枠のバナー画面広告枠ID(広告枠B) */
	private string IM_BANNER_BOTTOM_ID;

	/** バナー位置 */
	private int IM_BANNER_POS_H_TOP;
	private int IM_BANNER_POS_H_BOTTOM;

	/** 広告枠で使用する管理画面で作成した広告枠の四角形広告枠ID(広告枠A) */
	private string IM_RECTANGLE_ID;

	/** 広告枠で使用する管理画面で作成した広告枠のテキストポップアップ用広告枠ID(広告枠A) */
	private string IM_TEXTPOPUP_ID;

	/** 広告枠で使用する管理画面で作成した広告枠のネイティブ広告枠ID(広告枠A) */
	private string IM_NATIVE_ID_0;

	/** 広告枠で使用する管理画面で作成した広告枠のネイティブ広告枠ID(広告枠B) */
	private string IM_NATIVE_ID_1;

	/** 広告枠で使用する管理画面で作成した広告枠のネイティブ広告枠ID(広告枠C) */
	private string IM_NATIVE_ID_2;

	/** メディアID(Android) */
	public string IM_MEDIA_ID_ANDROID;

	/** 広告枠ID(広告枠A)(Android) */
	public string IM_INTERSTITIAL_ID_0_ANDROID;

	/** 広告枠ID(広告枠B)(Android) */
	public string IM_INTERSTITIAL_ID_1_ANDROID;

	/** 広告枠ID(広告枠A)(Android) */
	public string IM_FULLSCREEN_ID_0_ANDROID;

	/** 広告枠ID(広告枠B)(Android) */
	public string IM_FULLSCREEN_ID_1_ANDROID;

	/** 広告枠ID(広告枠A)(Android) */
	public string IM_BANNER_TOP_ID_ANDROID;

	/** 広告枠ID(広告枠B)(Android) */
	public string IM_BANNER_BOTTOM_ID_ANDROID;

	/** バナー位置 */
	public int IM_BANNER_POS_H_TOP_ANDROID;
	public int IM_BANNER_POS_H_BOTTOM_ANDROID;

	/** 広告枠ID(広告枠A)(Android) */
	public string IM_RECTANGLE_ID_ANDROID;

	/** 広告枠ID(広告枠A)(Android) */
	public string IM_TEXTPOPUP_ID_ANDROID;

	/** ネイティブ広告枠ID(広告枠A)(Android) */
	public string IM_NATIVE_ID_0_ANDROID;

	/** ネイティブ広告枠ID(広告枠B)(Android) */
	public string IM_NATIVE_ID_1_ANDROID;

	/** ネイティブ広告枠ID(広告枠C)(Android) */
	public string IM_NATIVE_ID_2_ANDROID;

	/** メディアID(iOS) */
	public string IM_MEDIA_ID_iOS;

	/** 広告枠ID(広告枠A)(iOS) */
	public string IM_INTERSTITIAL_ID_0_iOS;

	/** 広告枠ID(広告枠B)(iOS) */
	public string IM_INTERSTITIAL_ID_1_iOS;

	/** 広告枠ID(広告枠A)(iOS) */
	public string IM_FULLSCREEN_ID_0_iOS;

	/** 広告枠ID(広告枠B)(iOS) */
	public string IM_FULLSCREEN_ID_1_iOS;
	
	/** 広告枠ID(広告枠A)(iOS) */
	public string IM_BANNER_TOP_ID_iOS;

	/** 広告枠ID(広告枠B)(iOS) */
	public string IM_BANNER_BOTTOM_ID_iOS;

	/** バナー位置 */
	public int IM_BANNER_POS_H_TOP_iOS;
	public int IM_BANNER_POS_H_BOTTOM_iOS;
	
	/** 広告枠ID(広告枠A)(iOS) */
	public string IM_RECTANGLE_ID_iOS;

	/** 広告枠ID(広告枠A)(iOS) */
	public string IM_TEXTPOPUP_ID_iOS;

	/** ネイティブ広告枠ID(広告枠A)(iOS) */
	public string IM_NATIVE_ID_0_iOS;

	/** ネイティブ広告枠ID(広告枠B)(iOS) */
	public string IM_NATIVE_ID_1_iOS;

	/** ネイティブ広告枠ID(広告枠C)(iOS) */
	public string IM_NATIVE_ID_2_iOS;
	
	/** 広告管理画面に作成した広告枠のパブリッシャーID */
	public string IM_PUBLISHER_ID = "YOUR_IMOBILE_PUBLISHER_ID";

	/** 広告表示の位置を取得するために使用するID(垂直バナー位置) */
	private int imBannerViewIdTop = 1;

	/** 広告表示の位置を取得するために使用するID(垂直バナー位置) */
	private int imBannerViewIdBottom = 1;
	
	/** バナー広告を表示しているかフラグ */
	private bool imShowBanner;

	/** テキストポップアップ広告を表示しているかフラグ */
	private bool isShowTextPopUp;

	/** 垂直バナーの位置 */
	private IMobileSdkAdsUnityPlugin.AdAlignPosition[] IM_VIEW_POS_H = {
		IMobileSdkAdsUnityPlugin.AdAlignPosition.Left,
		IMobileSdkAdsUnityPlugin.AdAlignPosition.Center,
		IMobileSdkAdsUnityPlugin.AdAlignPosition.Right,
	};

	/** バナー位置 */
	public enum BANNER_POS
	{
		/// <summary>
		/// ShowBanner sends only BOTTOM to the AppLovin MAX banner and routes MIDDLE and TOP to
		/// ShowImBanner. ShowRectangle treats MIDDLE through its default branch, so it shows at the
		/// top.
		/// </summary>
		BOTTOM,
		MIDDLE,
		TOP
	}

	/** フルスクリーン広告を出すシーン */
	public enum REPEAT_SCENE
	{
		/// <summary>
		/// The only value. ShowFullScreen(REPEAT_SCENE) does not read it and behaves exactly like
		/// ShowFullScreen() with slot 0.
		/// </summary>
		SCHOOL_EDIT_SELECT
	}

	/** ネイティブ広告のサイズ(枠0) */
	public enum NATIVE_SIZE
	{
		/// <summary>
		/// ShowNativeAd(NATIVE_SIZE) ignores the size and always works on native slot 0.
		/// </summary>
		SMALL
	}

	/** ネイティブ広告の種類(枠0) */
	public enum NativeType
	{
		/// <summary>
		/// Both ShowNativeAd(NativeType) and IsShowNativeAd(NativeType) ignore the type and use
		/// slot 0.
		/// </summary>
		INTERSTITIAL
	}

	/** 連続でのネイティブ広告の表示を区別するための変数 */
	public NATIVE_AD_PARAM imNativeAdParam_0;
	/// <summary>
	/// Slots 1 and 2 are reached by number through ShowNativeAd, IsShowNativeAd and IsLoadNativeAd,
	/// and through NativeLoadStart2 and NativeLoadStart3. Nothing in this class assigns adObj, so
	/// it must already be set on the component before any of those calls dereference it.
	/// </summary>
	public NATIVE_AD_PARAM imNativeAdParam_1;
	public NATIVE_AD_PARAM imNativeAdParam_2;

	/// <summary>
	/// A value type, read and written in place through the imNativeAdParam fields. Copying one into
	/// a local and changing the copy would leave the field itself unchanged.
	/// </summary>
	[Serializable]
	public struct NATIVE_AD_PARAM
	{
		public NativeAdManager adObj;									//広告
		/// <summary>
		/// Read by IsLoadNativeAd. While it is false, imobileSdkAdsSpotDidFail re-requests native
		/// data for this slot when the slot's ID appears in the failure value.
		/// </summary>
		public bool isAdInit;											//広告を表示可能かフラグ
		
		public IMobileNativeAdObject adData;							//広告データ
		/// <summary>
		/// Passed to getNativeAdData when a failed native spot is retried, so it receives that
		/// slot's ad objects.
		/// </summary>
		public Action<IMobileNativeAdObject[]> imAdCallBack;			//コールバック
		public bool isAdRequest;										//リクエストフラグ

	}

	private IMobileNativeAdObject mCurrentResultNativeAdDataForGameObject;		/** 現在の表示結果のネイティブ広告データ */

	//
	// Rectangle
	//
	/** 垂直バナー広告表示中フラグ */
	private bool isBannerTopInit;
	private bool isBannerBottomInit;

	/** 広告表示の位置を取得するために使用するID(垂直バナー位置) */
	private int imRectangleViewId;

	/** 垂直バナー広告初期化フラグ */
	private bool isInitImRectangle;

	/** ポイント獲得広告視聴ポイント */
	public const int POINT_VIDEO_AD = 100;

	/** 動画視聴時のCallback(delegate) */
	private CompleteVideoAdCallBack completeVideoAdCallBack;

	/** 動画視聴時のCallback(delegate) */
	public delegate void CompleteVideoAdCallBack (bool _success);

	//-----------------------------------------------------------
	//
	// Maio
	//
	//-----------------------------------------------------------
	/** maio */
	private string MAIO_ID;
	/** AndroidのmaioのゲームID */
	public string MAIO_ID_ANDROID;
	/** iOSのmaioのゲームID */
	public string MAIO_ID_iOS;

	/** maio */
	private string MAIO_ZONE_ID;
	/** AndroidのmaioのゾーンID */
	public string MAIO_ZONE_ID_ANDROID;
	/** iOSのmaioのゾーンID */
	public string MAIO_ZONE_ID_iOS;

	public bool MAIO_TEST_MODE = false;

	//-----------------------------------------------------------
	//
	// UnityAds
	//
	//-----------------------------------------------------------
	/** AndroidのUnityAdsのゲームID */
	public string UNITYADS_ID_ANDROID; 
	/** iOSのUnityAdsのゲームID */
	public string UNITYADS_ID_IOS;

	//-----------------------------------------------------------
	//
	// TapJoy
	//
	//-----------------------------------------------------------
	public delegate void TapjoyCallMethod(int _point);
	/// <summary>
	/// GetRewardPoint sets this and the balance handler clears it after a positive balance, so each
	/// request delivers points at most once.
	/// </summary>
	private TapjoyCallMethod tapjoyCallMethod;
	/// <summary>
	/// Only HandleConnectSuccess sets this to true. GetRewardPoint and
	/// HandleGetCurrencyBalanceResponse both return early while it is false.
	/// </summary>
	private bool tapjoyConnected;
	/// <summary>
	/// The offer-wall placement is created once, on the first successful connect. It is requested
	/// again after a dismiss or after a failed request that still reports content.
	/// </summary>
	private TJPlacement tapjoyOfferWall;

	/** オファーウォールのプレースメント名 */
	private string TAPJOY_OFFERWALL_PLACEMENT_NAME = "OfferWall";

	/** 広告停止中フラグ */
	private bool taojoyRewardPointRequestWait;

	//-----------------------------------------------------------
	//
	// Privacy Policy
	//
	//-----------------------------------------------------------
	public AppQuitDialog appQuitDialog;

	//-----------------------------------------------------------
	//
	// AdmobBumber
	//
	//-----------------------------------------------------------
	private GoogleMobileAds.Api.BannerView adMobBannerView;
	
	/// <summary>
	/// AdMobRequestBanner builds its banner from the Android unit ID field.
	/// </summary>
	public string FDP_UNIT_ID_ANDROID;  //AndroidのAdmobのユニットID
	public string FDP_UNIT_ID_IOS;      //iOSのAdmobのユニットID

	/// <summary>
	/// AdMobRequestInterstitial creates this, and so does ShowAdMobInterstitial when nothing is
	/// loaded yet. OnDestroy destroys it if it exists.
	/// </summary>
	private GoogleMobileAds.Api.InterstitialAd adMobInterstitialAd;//AdmobのInterstitial広告

	public string FDP_UNIT_INST_ID_ANDROID;  //AndroidのAdmobのユニットID
	public string FDP_UNIT_INST_ID_IOS;      //iOSのAdmobのユニットID

	private GoogleMobileAds.Api.BannerView adMobRectangleViewTop;			//Admobの正方形バナー広告
	/// <summary>
	/// The first OnAdLoaded event sets this. Until then ShowAdMobRectangle and HideAdMobRectangle
	/// return without doing anything for the top position.
	/// </summary>
	private bool isLoadedAdMobRectangleViewTop;								//表示できるかフラグ
	/// <summary>
	/// Records whether ShowAdMobRectangle last made the view visible, so a repeated Show or Hide
	/// call for the same position returns early.
	/// </summary>
	private bool isShowAdMobRectangleViewTop;								//scopeフラグ

	public string FDP_UNIT_REC_TOP_ID_ANDROID;  //AndroidのAdmobのユニットID
	public string FDP_UNIT_REC_TOP_ID_IOS;      //iOSのAdmobのユニットID

	private GoogleMobileAds.Api.BannerView adMobRectangleViewBottom;			//Admobの正方形バナー広告
	/// <summary>
	/// Same role as the top flag, set by the bottom view's first OnAdLoaded event.
	/// </summary>
	private bool isLoadedAdMobRectangleViewBottom;								//表示できるかフラグ
	/// <summary>
	/// Same show-state guard as the top flag, for the bottom view.
	/// </summary>
	private bool isShowAdMobRectangleViewBottom;								//scopeフラグ

	public string FDP_UNIT_REC_BOTTOM_ID_ANDROID;  //AndroidのAdmobのユニットID
	public string FDP_UNIT_REC_BOTTOM_ID_IOS;      //iOSのAdmobのユニットID

	//ロード用
	private GoogleMobileAds.Api.BannerView adMobRectangleViewLoad;			//Admobの正方形バナー広告

	public string FDP_UNIT_REC_LOAD_ID_ANDROID;  //AndroidのAdmobのユニットID
	public string FDP_UNIT_REC_LOAD_ID_IOS;      //iOSのAdmobのユニットID

	//-----------------------------------------------------------
	//
	// AppLovin Max
	//
	//-----------------------------------------------------------
	/** インステ広告のユニットID */
	
	public string MAX_INTERSTITIAL_UNIT_ID;

	/** インステ広告のユニットID(Android) */
	public string MAX_INTERSTITIAL_UNIT_ID_ANDROID;

	/** インステ広告のユニットID(iOS) */
	public string MAX_INTERSTITIAL_UNIT_ID_IOS;

	
	/** リワード広告のユニットID */
	public string MAX_REWARDED_UNIT_ID;

	/** リワード広告のユニットID(Android) */
	public string MAX_REWARDED_UNIT_ID_ANDROID;

	/** リワード広告のユニットID(iOS) */
	public string MAX_REWARDED_UNIT_ID_IOS;

	
	/** バナー広告のユニットID */
	public string MAX_BANNER_UNIT_ID;

	/** バナー広告のユニットID(Android) */
	public string MAX_BANNER_UNIT_ID_ANDROID;

	/** バナー広告のユニットID(iOS) */
	public string MAX_BANNER_UNIT_ID_IOS;

	/** スキップフラグ */
	private bool isSkip;
	
	/** ネットワークフラグ */
	private bool IsCanNetwork = true;	//インターネットに接続している前提

	//-------------------インターネット接続チェック-------------
	void Awake()
	{
		// The IDs are copied first so that Start, which runs after Awake, registers and loads
		// slots with this platform's values.
		SetID();

		//ネットワーク接続確認
		switch (Application.internetReachability)
		{
			// Reachability is sampled only here. Once IsCanNetwork is false it stays false for
			// this object's lifetime, so Start skips all SDK setup and IsAdActive returns false
			// even if the connection returns later.
			case NetworkReachability.NotReachable: //ネットワークには到達不可
				Debug.Log("ネットワークには到達不可"); 
				IsCanNetwork = false;
				break;
			// Both reachable cases keep the default true for IsCanNetwork; they differ only in the
			// log line.
			case NetworkReachability.ReachableViaCarrierDataNetwork: //キャリアデータネットワーク経由で到達可能
				Debug.Log("キャリアデータネットワーク経由で到達可能");
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork: //Wifiまたはケーブル経由で到達可能
				Debug.Log("Wifiまたはケーブル経由で到達可能");
				break;
		}

		// オブジェクトを参照するstatic変数に代入する
		if (instance == null) {
			// The first instance survives scene loads. Any later copy destroys its own GameObject,
			// and its OnDestroy skips cleanup because instance does not refer to it.
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else if (instance != this) {
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// 広告のIDをセットする
	/// </summary>
	private void SetID ()
	{
		// Every platform other than Android, the Editor included, takes the iOS branch below.
		if (Application.platform == RuntimePlatform.Android) {
			//iMobile
			IM_MEDIA_ID = IM_MEDIA_ID_ANDROID;
			IM_INTERSTITIAL_ID_0 = IM_INTERSTITIAL_ID_0_ANDROID;
			IM_INTERSTITIAL_ID_1 = IM_INTERSTITIAL_ID_1_ANDROID;
			IM_FULLSCREEN_ID_0 = IM_FULLSCREEN_ID_0_ANDROID;
			IM_FULLSCREEN_ID_1 = IM_FULLSCREEN_ID_1_ANDROID;
			IM_BANNER_TOP_ID = IM_BANNER_TOP_ID_ANDROID;
			IM_BANNER_BOTTOM_ID = IM_BANNER_BOTTOM_ID_ANDROID;
			IM_BANNER_POS_H_TOP = IM_BANNER_POS_H_TOP_ANDROID;
			IM_BANNER_POS_H_BOTTOM = IM_BANNER_POS_H_BOTTOM_ANDROID;
			IM_RECTANGLE_ID = IM_RECTANGLE_ID_ANDROID;
			IM_TEXTPOPUP_ID = IM_TEXTPOPUP_ID_ANDROID;
			IM_NATIVE_ID_0 = IM_NATIVE_ID_0_ANDROID;
			IM_NATIVE_ID_1 = IM_NATIVE_ID_1_ANDROID;
			IM_NATIVE_ID_2 = IM_NATIVE_ID_2_ANDROID;

			//Maio
			MAIO_ID = MAIO_ID_ANDROID;
			MAIO_ZONE_ID = MAIO_ZONE_ID_ANDROID;
			
			//AppLovin Max
			MAX_INTERSTITIAL_UNIT_ID = MAX_INTERSTITIAL_UNIT_ID_ANDROID;
			MAX_REWARDED_UNIT_ID = MAX_REWARDED_UNIT_ID_ANDROID;
			MAX_BANNER_UNIT_ID = MAX_BANNER_UNIT_ID_ANDROID;
		} else {
			//iMobile
			IM_MEDIA_ID = IM_MEDIA_ID_iOS;
			IM_INTERSTITIAL_ID_0 = IM_INTERSTITIAL_ID_0_iOS;
			IM_INTERSTITIAL_ID_1 = IM_INTERSTITIAL_ID_1_iOS;
			IM_FULLSCREEN_ID_0 = IM_FULLSCREEN_ID_0_iOS;
			IM_FULLSCREEN_ID_1 = IM_FULLSCREEN_ID_1_iOS;
			IM_BANNER_TOP_ID = IM_BANNER_TOP_ID_iOS;
			IM_BANNER_BOTTOM_ID = IM_BANNER_BOTTOM_ID_iOS;
			IM_BANNER_POS_H_TOP = IM_BANNER_POS_H_TOP_iOS;
			IM_BANNER_POS_H_BOTTOM = IM_BANNER_POS_H_BOTTOM_iOS;
			IM_RECTANGLE_ID = IM_RECTANGLE_ID_iOS;
			IM_TEXTPOPUP_ID = IM_TEXTPOPUP_ID_iOS;
			IM_NATIVE_ID_0 = IM_NATIVE_ID_0_iOS;
			IM_NATIVE_ID_1 = IM_NATIVE_ID_1_iOS;
			IM_NATIVE_ID_2 = IM_NATIVE_ID_2_iOS;

			//Maio
			MAIO_ID = MAIO_ID_iOS;
			MAIO_ZONE_ID = MAIO_ZONE_ID_iOS;

			//AppLovin Max
			MAX_INTERSTITIAL_UNIT_ID = MAX_INTERSTITIAL_UNIT_ID_IOS;
			MAX_REWARDED_UNIT_ID = MAX_REWARDED_UNIT_ID_IOS;
			MAX_BANNER_UNIT_ID = MAX_BANNER_UNIT_ID_IOS;
		}
	}

	//-------------------------------------------------------
	//　初期化
	//-------------------------------------------------------
	void Start()
	{
		
		// All setup below, including isAdInit, depends on the reachability sample from Awake. When
		// it failed, IsAdActive stays false and almost every show method returns early for the
		// session.
		if (IsCanNetwork == true)
		{
			//-------------------------------------------------------
			//　iMobile
			//-------------------------------------------------------
			//iMobile広告枠の登録
			IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_FULLSCREEN_ID_0);
			// The interstitial and text-popup spots are registered as full-screen spots, and only
			// the rectangle is registered with registerInline. FULLSCREEN_ID_1 and the native IDs
			// are not registered in this method.
			IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_INTERSTITIAL_ID_0);
			IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_INTERSTITIAL_ID_1);
			IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_TEXTPOPUP_ID);
			IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_RECTANGLE_ID);

			//コールバッククラス登録
			IMobileSdkAdsUnityPlugin.addObserver(this.gameObject.name);
			//追加した広告枠の広告取得
			IMobileSdkAdsUnityPlugin.start(IM_INTERSTITIAL_ID_0);
			// The start calls follow addObserver, which hands the plugin this GameObject's name as
			// the callback target. FULLSCREEN_ID_0 is registered above but not started here.
			IMobileSdkAdsUnityPlugin.start(IM_INTERSTITIAL_ID_1);
			IMobileSdkAdsUnityPlugin.start(IM_TEXTPOPUP_ID);
			IMobileSdkAdsUnityPlugin.start(IM_RECTANGLE_ID);

			//-------------------------------------------------------
			//　maio
			//-------------------------------------------------------
			//コールバックを登録
			Maio.OnInitialized += OnMaioInitialized;
			// All seven maio handlers are subscribed before Maio.Start runs, and OnDestroy removes
			// the same seven.
			Maio.OnChangedCanShow += OnMaioChangedCanShow;
			Maio.OnStartAd += OnMaioStartAd;
			Maio.OnFinishedAd += OnMaioFinishedAd;
			Maio.OnClickedAd += OnMaioClickedAd;
			Maio.OnClosedAd += OnMaioClosedAd;
			Maio.OnFailed += OnMaioFailedAd;
			// Maio の SDKを初期化
			Maio.Start(MAIO_ID);

			//-------------------------------------------------------
			//　Tapjoy
			//-------------------------------------------------------
			//コールバックを登録
			Tapjoy.OnConnectSuccess += HandleConnectSuccess;
			// Start subscribes the Tapjoy handlers but never calls Tapjoy.Connect itself. The only
			// Connect call in this class is the retry in HandleConnectFailure, and OnDestroy
			// removes the same handlers.
			Tapjoy.OnConnectFailure += HandleConnectFailure;
			TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
			TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
			TJPlacement.OnContentReady += HandlePlacementContentReady;
			TJPlacement.OnContentShow += HandlePlacementContentShow;
			TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
			TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
			TJPlacement.OnRewardRequest += HandleOnRewardRequest;
			Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
			Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
			Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
			Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
			Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
			Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
			Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
			Tapjoy.OnVideoStart += HandleVideoStart;
			Tapjoy.OnVideoError += HandleVideoError;
			Tapjoy.OnVideoComplete += HandleVideoComplete;

			//-------------------------------------------------------
			//　AdmobRectangle
			//-------------------------------------------------------
			AdMobRequestRectangle(AdPosition.Top);
			// Both rectangles are created and loaded here. Their first OnAdLoaded event hides
			// them, so they stay invisible until ShowAdMobRectangle is called.
			AdMobRequestRectangle(AdPosition.Bottom);

			//-------------------------------------------------------
			//　AppLovin
			//-------------------------------------------------------        
			MaxSdkCallbacks.OnSdkInitializedEvent += (MaxSdkBase.SdkConfiguration sdkConfiguration) =>
			{
			// AppLovin SDK is initialized, configure and start loading ads.
			Debug.Log("OnMaxSdkInitializedEvent");
			};

			// The MAX SDK is configured through the MaxSdkAndroid class, and every MAX call
			// further down uses that same class.
			MaxSdkAndroid.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
			MaxSdkAndroid.InitializeSdk();

			// Loads are requested right after InitializeSdk, without waiting for
			// OnSdkInitializedEvent. If a load fails, the failure handlers retry it three seconds
			// later.
			InitializeMaxInterstitialAds(); //インステ広告ロード
			InitializeMaxRewardedAds();     //リワード広告ロード
			InitializeMaxBannerAds();       //バナー広告作成

			// Set last, and nowhere else. Every IsAdActive check depends on it, and OnDestroy uses
			// it to decide whether there are handlers to remove.
			isAdInit = true;
		}
		
	}

	/// <summary>
	/// オブジェクト破棄時
	/// </summary>
	void OnDestroy ()
	{
		// シングルトンが管理しているオブジェクトの場合にコールバックを削除する
		if (instance == this) {
			// Cleanup runs only for the object held in instance, and only in a session where Start
			// completed its SDK setup.
			if (isAdInit == true) {              
				
				//------------------------------------------------------
				// TapJoy
				//------------------------------------------------------
				Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
				Tapjoy.OnConnectFailure -= HandleConnectFailure;
				TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
				TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
				TJPlacement.OnContentReady -= HandlePlacementContentReady;
				TJPlacement.OnContentShow -= HandlePlacementContentShow;
				TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
				TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
				TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
				Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
				Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
				Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
				Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
				Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
				Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
				Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
				Tapjoy.OnVideoStart -= HandleVideoStart;
				Tapjoy.OnVideoError -= HandleVideoError;
				Tapjoy.OnVideoComplete -= HandleVideoComplete;

				//------------------------------------------------------
				// Admob
				//------------------------------------------------------
				if(adMobBannerView != null) {
					// Each AdMob view is destroyed only if it was created. Start never calls
					// AdMobRequestBanner or AdMobRequestInterstitial, so those two fields can
					// still be null here.
					adMobBannerView.Destroy();
				}
				
				if(adMobInterstitialAd != null) {
					adMobInterstitialAd.Destroy();
				}
				
				if(adMobRectangleViewTop != null) {
					adMobRectangleViewTop.Destroy();
				}

				if(adMobRectangleViewBottom != null) {
					adMobRectangleViewBottom.Destroy();
				}

				if(adMobRectangleViewLoad != null) {
					adMobRectangleViewLoad.Destroy();
				}

				//------------------------------------------------------
				// maio
				//------------------------------------------------------
				//コールバックを解除
				Maio.OnInitialized -= OnMaioInitialized;
				Maio.OnChangedCanShow -= OnMaioChangedCanShow;
				Maio.OnStartAd -= OnMaioStartAd;
				Maio.OnFinishedAd -= OnMaioFinishedAd;
				Maio.OnClickedAd -= OnMaioClickedAd;
				Maio.OnClosedAd -= OnMaioClosedAd;
				Maio.OnFailed -= OnMaioFailedAd;
			}
		}
	}

	//-------------------------------------------------------
	// バナー
	//-------------------------------------------------------
	public void ShowBanner (BANNER_POS _pos, bool _show = true)
	{
		// Any position other than BOTTOM is handed to ShowImBanner and the method returns, so only
		// BOTTOM shows or hides the MAX banner according to _show.
		if(IsAdActive() == false) {
			return;
		}
		
		if (_pos != BANNER_POS.BOTTOM) {
			//iMobile
			ShowImBanner (_pos, _show);
			return;
		}

		if(_show) {
			ShowMaxBanner();
			Debug.Log("バナー表示 ==============");
		} else {
			HideMaxBanner();
			Debug.Log("============== バナー非表示");
		}
	}
	
	/// <summary>
	/// Passes the slot number through unchanged; ShowImInterstitial decides how numbers outside 0
	/// and 1 fall back.
	/// </summary>
	public void ShowInterstitial (int _no)
	{
		if(IsAdActive() == false) {
			return;
		}
		ShowImInterstitial (_no);
	}
	
	/// <summary>
	/// The _no argument is not read. Every call goes to ShowMaxInterstitial, which shows an ad only
	/// on every sixth counted call.
	/// </summary>
	public void ShowFullScreen (int _no = 0)
	{
		if(IsAdActive() == false) {
			return;
		}		

		ShowMaxInterstitial();
	}

	/// <summary>
	/// The scene is not used, so this is the same as calling ShowFullScreen() with slot 0.
	/// </summary>
	public void ShowFullScreen (REPEAT_SCENE _scene)
	{
		ShowFullScreen();
	}

	//-------------------------------------------------------
	// iMobile 広告表示
	//-------------------------------------------------------
	public void ShowImInterstitial (int _no = 0)
	{
		if(IsAdActive() == false) {
			return;
		}

		// 0 and 1 select spot A or spot B. Any other number, such as 2 or -1, falls back to spot
		// A.
		switch (_no) {
		case 0:
			IMobileSdkAdsUnityPlugin.show (IM_INTERSTITIAL_ID_0);
			break;
		case 1:
			IMobileSdkAdsUnityPlugin.show (IM_INTERSTITIAL_ID_1);
			break;
		default:
			IMobileSdkAdsUnityPlugin.show (IM_INTERSTITIAL_ID_0);
			break;
		}
	}
	
	public void ShowImFullScreen (int _no = 0)
	{
		if(IsAdActive() == false) {
			return;
		}

		// Uses the same mapping as ShowImInterstitial: 0 is A, 1 is B, and anything else is A.
		// ShowFullScreen does not come here; it goes to MAX.
		switch (_no) {
		case 0:
				IMobileSdkAdsUnityPlugin.show(IM_FULLSCREEN_ID_0);
			break;
		case 1:
				IMobileSdkAdsUnityPlugin.show(IM_FULLSCREEN_ID_1);
			break;
		default:
				IMobileSdkAdsUnityPlugin.show(IM_FULLSCREEN_ID_0);
			break;
		}
	}

	/// <summary>
	/// The body is empty, so ShowBanner with TOP or MIDDLE, the coroutine below and the rectangle
	/// show and hide paths change nothing on screen through this call.
	/// </summary>
	public void ShowImBanner (BANNER_POS _pos, bool _show = true)
	{
	}

	/// <summary>
	/// Waits one second of scaled game time, then calls ShowImBanner. It runs only when started
	/// with StartCoroutine.
	/// </summary>
	public IEnumerator _ShowImBanner (BANNER_POS _pos, bool _show = true)
	{
		yield return new WaitForSeconds(1f);
		ShowImBanner(_pos, _show);
	}
	
	//TextPopUp表示
	public void ShowiMobileTextPopUp ()
	{
		if(IsAdActive() == false) {
			return;
		}
		
		// The flag records that a show was requested, not that the SDK actually displayed an ad.
		IMobileSdkAdsUnityPlugin.show (IM_TEXTPOPUP_ID);
		isShowTextPopUp = true;
	}

	//Rectangle表示
	public void ShowRectangle (bool _show, BANNER_POS _pos = BANNER_POS.TOP)
	{
		if(IsAdActive() == false) {
			return;
		}
		
		// MIDDLE takes the default branch and shows at the top. When hiding, _pos is ignored
		// because only one rectangle view id is tracked.
		if (_show) {
			switch (_pos) {
			case BANNER_POS.TOP:
				ShowImRectangle(IMobileSdkAdsUnityPlugin.AdValignPosition.Top);
				break;
			case BANNER_POS.BOTTOM:
				ShowImRectangle(IMobileSdkAdsUnityPlugin.AdValignPosition.Bottom);
				break;
			default:
				ShowImRectangle(IMobileSdkAdsUnityPlugin.AdValignPosition.Top);
				break;
			}
		} else {
			HideImRectangle();
		}
	}
	
	/// <summary>
	/// シューイムレクタングル
	/// </summary>
	/// <param name="_pos">Position.</param>
	private void ShowImRectangle (IMobileSdkAdsUnityPlugin.AdValignPosition _pos)
	{
		if(IsAdActive() == false) {
			return;
		}
		
		//バナーが表示中の場合は非表示にする
		ShowBanner (BANNER_POS.BOTTOM, false);
		
		// The bottom MAX banner is hidden first. show returns a view id that is kept so
		// HideImRectangle can hide the same view.
		imRectangleViewId = IMobileSdkAdsUnityPlugin.show (IM_RECTANGLE_ID, IMobileSdkAdsUnityPlugin.AdType.MediumRectangle, IMobileSdkAdsUnityPlugin.AdAlignPosition.Center, _pos);
		IMobileSdkAdsUnityPlugin.setVisibility(imRectangleViewId, true);
	}
	
	/// <summary>
	/// Himレクタングル
	/// </summary>
	private void HideImRectangle ()
	{
		//バナーを再度表示する
		ShowBanner (BANNER_POS.BOTTOM, true);
		// The bottom banner is shown again before the rectangle is hidden. If ShowImRectangle
		// never ran, imRectangleViewId still holds its default 0, and that value is passed to
		// setVisibility.
		IMobileSdkAdsUnityPlugin.setVisibility (imRectangleViewId, false);
	}
	
	//-------------------------------------------------------
	// Native広告表示
	//-------------------------------------------------------
	public void ShowNativeAd (NATIVE_SIZE _size, bool _show = true)
	{
		// The size is ignored; this delegates to slot 0 with the same _show.
		ShowNativeAd(0, _show);
	}

	public void ShowNativeAd (NativeType _type, bool _show = true)
	{
		// The type is ignored; this delegates to slot 0 with the same _show.
		ShowNativeAd(0, _show);
	}

	/// <summary>
	/// For each slot: when the native object reports IsShow, a random house ad is picked, its
	/// texture, title and description are copied into whichever UI fields are assigned, and then
	/// Show runs. Otherwise the i-mobile rectangle is used instead, at the top for slots 0 and 1
	/// and at the bottom for slot 2. Numbers outside 0 to 2 do nothing. There is no IsAdActive
	/// guard here, although ShowRectangle has one.
	/// </summary>
	public void ShowNativeAd (int _no = 0, bool _show = true)
	{
		//セパレート用
		HouseAdManager houseAdMng = SingletonCustom<HouseAdManager>.Instance;

		switch(_no) {
		case 0:
			// Slot 0 is set to _show once before the IsShow check and once again after it.
			imNativeAdParam_0.adObj.Show(_show);
			if(imNativeAdParam_0.adObj.IsShow()) {
				if(_show) {
					//-----------セパレート用　リストにランダム情報
					houseAdMng.RandomSelectNativeHouseAdNo();

					// Each UI field is written only when its reference is assigned, so a layout
					// without a texture, title or description still works. The click listener is
					// set unconditionally.
					if(imNativeAdParam_0.adObj.adTex != null) {
						imNativeAdParam_0.adObj.adTex.texture = houseAdMng.GetNativeHouseAdData().nativeAdTex;
					}
					imNativeAdParam_0.adObj.SetHouseAdClickListener(houseAdMng.GetNativeHouseAdData());

					if(imNativeAdParam_0.adObj.adTitle != null) {
						imNativeAdParam_0.adObj.adTitle.text = houseAdMng.GetNativeHouseAdData().appName;
					}
					if(imNativeAdParam_0.adObj.adDescription != null) {
						imNativeAdParam_0.adObj.adDescription.text = houseAdMng.GetNativeHouseAdData().appDesc;
					}
				}
				// Slot 0 calls Show with one argument, while slots 1 and 2 pass false as a second
				// argument.
				imNativeAdParam_0.adObj.Show(_show); //画像とテキスト表示
			}
			else {
				// With no native content, showing switches to the i-mobile top rectangle and
				// deactivates the native object. Hiding only hides the rectangle.
				if(_show) {
					ShowRectangle(true, AdManager.BANNER_POS.TOP);
					imNativeAdParam_0.adObj.SetNativeObjActive(false);
				}
				else {
					HideImRectangle();
				}
			}
			break;
		case 1:
			if(imNativeAdParam_1.adObj.IsShow()) {
				if(_show) {
					//--------セパレート用
					houseAdMng.RandomSelectNativeHouseAdNo();

					if(imNativeAdParam_1.adObj.adTex != null) {
						imNativeAdParam_1.adObj.adTex.texture = houseAdMng.GetNativeHouseAdData().nativeAdTex;
					}
					imNativeAdParam_1.adObj.SetHouseAdClickListener(houseAdMng.GetNativeHouseAdData());

					if(imNativeAdParam_1.adObj.adTitle != null) {
						imNativeAdParam_1.adObj.adTitle.text = houseAdMng.GetNativeHouseAdData().appName;
					}
					if(imNativeAdParam_1.adObj.adDescription != null) {
						imNativeAdParam_1.adObj.adDescription.text = houseAdMng.GetNativeHouseAdData().appDesc;
					}
				}
				imNativeAdParam_1.adObj.Show(_show, false);
			}
			else {
				if(_show) {
					ShowRectangle(true, AdManager.BANNER_POS.TOP);
					imNativeAdParam_1.adObj.SetNativeObjActive(false);
				}
				else {
					HideImRectangle();
				}
			}
			
			break;
		case 2:
	
			if(imNativeAdParam_2.adObj.IsShow()) {
				if(_show) {
					houseAdMng.RandomSelectNativeHouseAdNo();

					if(imNativeAdParam_2.adObj.adTex != null) {
						imNativeAdParam_2.adObj.adTex.texture = houseAdMng.GetNativeHouseAdData().nativeAdTex;
					}
					imNativeAdParam_2.adObj.SetHouseAdClickListener(houseAdMng.GetNativeHouseAdData());

					if(imNativeAdParam_2.adObj.adTitle != null) {
						// Slot 2 clears the title and folds the app name into the description. For
						// example, name X and text Y become 【X】Y.
						imNativeAdParam_2.adObj.adTitle.text = string.Empty;
					}
					if(imNativeAdParam_2.adObj.adDescription != null) {
						imNativeAdParam_2.adObj.adDescription.text = "【"+ houseAdMng.GetNativeHouseAdData().appName+"】" +houseAdMng.GetNativeHouseAdData().appDesc;
					}
				}

				imNativeAdParam_2.adObj.Show(_show, false);
			}
			else {
				if(_show) {
					// Slot 2 falls back to the bottom rectangle rather than the top one.
					ShowRectangle(true, AdManager.BANNER_POS.BOTTOM);
					imNativeAdParam_2.adObj.SetNativeObjActive(false);
				}
				else {
					HideImRectangle();
				}
			}
			break;
		}
	}
	
	public void RequestNativeAd (int _no)
	{
		if(IsAdActive() == false) {
			return;
		}
	}
	
	/// <summary>
	/// The type is ignored; this reports slot 0.
	/// </summary>
	public bool IsShowNativeAd (NativeType _type)
	{
		return IsShowNativeAd(0);
	}

	/// <summary>
	/// Reads the native GameObject's own activeSelf flag, so a slot whose parent is inactive still
	/// counts as shown. Unknown numbers return false.
	/// </summary>
	public bool IsShowNativeAd (int _no)
	{
		switch(_no) {
		case 0:
			return imNativeAdParam_0.adObj.gameObject.activeSelf;
		case 1:
			return imNativeAdParam_1.adObj.gameObject.activeSelf;
		case 2:
			return imNativeAdParam_2.adObj.gameObject.activeSelf;
		default:
			return false;
		}
	}

	//広告の読み込み状態取得用
	public bool IsLoadNativeAd (int _no)
	{
		// Returns the slot's isAdInit flag. Numbers outside 0 to 2 return false.
		switch(_no) {
		case 0:
			return imNativeAdParam_0.isAdInit;
		case 1:
			return imNativeAdParam_1.isAdInit;
		case 2:
			return imNativeAdParam_2.isAdInit;
		default:
			return false;
		}
	}

	/// <summary>
	/// Natives the load start.
	/// </summary>
	/// <param name="_callBack">Callback.</param>
	public void NativeLoadStart (Action _callBack)
	{
		// Each NativeLoadStart variant hands the callback to one slot's native object. The plain
		// name uses slot 0, the 2 suffix uses slot 1 and the 3 suffix uses slot 2.
		imNativeAdParam_0.adObj.LoadStart(_callBack);
	}
	public void NativeLoadStart2 (Action _callBack)
	{
		imNativeAdParam_1.adObj.LoadStart(_callBack);
	}
	public void NativeLoadStart3 (Action _callBack)
	{
		imNativeAdParam_2.adObj.LoadStart(_callBack);
	}



/*==============================================
	iMobile コールバック
================================================*/
	private void imobileSdkAdsSpotDidReady (string value)
	{
	}

	/// <summary>
	/// A slot's ID is matched by substring search in the failure value. Only the first slot that
	/// both matches and still has isAdInit false is retried with getNativeAdData, using that slot's
	/// stored callback.
	/// </summary>
	private void imobileSdkAdsSpotDidFail (string value)
	{
		if(!imNativeAdParam_0.isAdInit && value.IndexOf (IM_NATIVE_ID_0) >= 0) {
			IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_0, imNativeAdParam_0.imAdCallBack, false);
		}
		else if (!imNativeAdParam_1.isAdInit && value.IndexOf (IM_NATIVE_ID_1) >= 0) {
			IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_1, imNativeAdParam_1.imAdCallBack, false);
		}
		else if (!imNativeAdParam_2.isAdInit && value.IndexOf (IM_NATIVE_ID_2) >= 0) {
			IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_2, imNativeAdParam_2.imAdCallBack, false);
		}
	}
	
	private void imobileSdkAdsSpotDidShow (string value)
	{
	}
	
	private void imobileSdkAdsSpotDidClick (string value)
	{
	}
	
	private void imobileSdkAdsSpotDidClose (string value)
	{
	}

	



	//------------------------------------------------
	//リワードOn
	//------------------------------------------------

	//動画視聴可能フラグ(経過時間)
	private string VIDEO_AD_FLG = "MOVIE_AD_FLG";

	//動画視聴後の時間
	private string VIDEO_AD_SAVE_TIME = "MOVIE_AD_SAVE_TIME";

	//動画視聴可能の間隔(秒)
	private double VIDEO_TIME_SPAN = 60;

	/// <summary>
	/// 広告再生可能状態か（経過時間）
	/// この値がFalseの場合は動画広告は再生しない
	/// </summary>
	/// <returns></returns>
	private bool IsCanPlayElapsedTime()
	{

		// Returns true when no cooldown is pending, or when at least VIDEO_TIME_SPAN seconds have
		// passed since the stored time; in the second case it also clears the flag, so calling it
		// has side effects. Example: with a stored time T, a check at T+45 s gives false, while a
		// check at T+60 s gives true and resets the flag to 0.
		if(IsAdActive() == false) {
			return false;
		}
		
		//フラグがオンなら
		if (PlayerPrefs.GetInt(VIDEO_AD_FLG,0) == 1)
		{
			//保存した時間をパース
			DateTime savedTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(VIDEO_AD_SAVE_TIME)));
			
			//現在時刻を取得
			var dt = DateTime.Now;
			
			// Both times are local DateTime.Now values, and ToBinary/FromBinary keep their Kind.
			// If the device clock is set back, the difference is negative and stays below the span
			// until the clock passes the stored time again.
			var ts = dt - savedTime;
			
			//最後に見てから指定の時間が経過したかどうか
			if (ts.TotalSeconds >= VIDEO_TIME_SPAN)
			{
				//フラグをオフにする
				PlayerPrefs.SetInt(VIDEO_AD_FLG,0);
				PlayerPrefs.Save();

				return true;
			}
			
			return false;
		}
		
		// When the flag is absent, as on a first run where GetInt returns the default 0, playback
		// is allowed.
		return true;
	}

	
	/// <summary>
	/// 動画広告が再生可能の状態か
	/// </summary>
	/// <returns>The can play video ads.</returns>
	/// <param name="_limitless">If set to <c>true</c> _limitless.</param>
	public bool IsCanPlayVideoAds(bool _limitless = false)
	{
		if(IsAdActive() == false) {
			return false;
		}

		// _limitless skips only the cooldown; a provider must still have an ad ready.
		// IsCanPlayElapsedTime is the left operand, so it always runs and can clear the stored
		// cooldown flag even when _limitless is true.
		return (IsCanPlayElapsedTime() || _limitless)
			&& (IsCanPlayMaxRewarded() || IsCanPlayMaioVideoAd() || IsCanPlayTapjoyVideoAd());
	}

	/// <summary>
	/// 動画広告の再生
	/// 経過時間が経過していない場合は何も起こらない
	/// </summary>
	/// <param name="_callBack">Callback.</param>
	/// <param name="_limitless">If set to <c>true</c> _limitless.</param>
	public void PlayVideoAds(CompleteVideoAdCallBack _callBack, bool _limitless = false)
	{
		if(IsAdActive() == false) {
			return;
		}

		//callBackを登録
		completeVideoAdCallBack = _callBack;
		
		// The callback is stored before any checks. If nothing plays, it stays stored until the
		// next CompleteVideoAd or SetCompleteVideoAdCallBack replaces or consumes it.
		if (IsCanPlayElapsedTime() || _limitless)
		{
			// Providers are tried in a fixed order: MAX rewarded, then maio, then Tapjoy. Only the
			// maio and Tapjoy branches lower the BGM volume to 0 here, and CompleteVideoAd later
			// sets it back to 0.75.
			if(IsCanPlayMaxRewarded()) {
				ShowMaxRewarded();
			} else
			if (IsCanPlayMaioVideoAd() == true) {
				PlayMaioVideoAd();
				SingletonCustom<AudioManager>.Instance.BgmVolumeChange (0);
			}
			else if (IsCanPlayTapjoyVideoAd() == true) {
				PlayTapjoyVideoAd();
				SingletonCustom<AudioManager>.Instance.BgmVolumeChange (0);
			}
			else {
				// On this path, and whenever the cooldown check fails, the stored callback is not
				// invoked.
				Debug.Log("視聴できる動画がない");
			}
		}
	}
	
	// <summary>
	// 動画広告の視聴完了時
	// </summary>
	// <param name="_success">If set to <c>true</c> _success.</param>
	private void CompleteVideoAd(bool _success)
	{
		Debug.Log("動画視聴 : " + _success);

		// Only a success starts the cooldown. The flag is set, and DateTime.Now is saved as its
		// 64-bit ToBinary value in decimal text, which IsCanPlayElapsedTime parses back with
		// Convert.ToInt64.
		if(_success) {
			//視聴可能時間をチェックするフラグを立てる
			PlayerPrefs.SetInt(VIDEO_AD_FLG,1);
			
			//今の時間を保存する
			var d = DateTime.Now;
			
			//DateTimeの状態をstringに変換して保存
			PlayerPrefs.SetString(VIDEO_AD_SAVE_TIME,d.ToBinary().ToString());
			
			PlayerPrefs.Save();
		}
		
		//登録されていたら
		if (completeVideoAdCallBack != null) {
			// The callback is cleared after it runs, so each registration fires at most once. A
			// later completion event finds null and only resets the volume.
			Debug.Log ("CallBack___________1");
			completeVideoAdCallBack(_success);
			Debug.Log ("CallBack___________2");
			completeVideoAdCallBack = null;
			Debug.Log ("CallBack___________3");

		}
		// Volume is set to 0.75 on every completion, success or not, including after a MAX reward
		// even though the MAX path never lowered it.
		SingletonCustom<AudioManager>.Instance.BgmVolumeChange (0.75f);
	}

	/// <summary>
	/// Sets the complete video ad call back.
	/// </summary>
	/// <param name="_callBack">Callback.</param>
	public void SetCompleteVideoAdCallBack (CompleteVideoAdCallBack _callBack)
	{
		// Replaces any pending callback without invoking the old one.
		completeVideoAdCallBack = _callBack;
	}

	public bool IsCanPlayMaioVideoAd()
	{
		if(IsAdActive() == false) {
			return false;
		}
		
		// Availability is whatever maio reports for the zone ID chosen in SetID.
		return Maio.CanShow(MAIO_ZONE_ID);
	}
	
	public void PlayMaioVideoAd()
	{
		if(IsAdActive() == false) {
			return;
		}

		if (IsCanPlayMaioVideoAd())
		{
			Maio.Show(MAIO_ZONE_ID);
		}
	}

	public void OnMaioInitialized()
	{
		Debug.LogFormat("Maio : OnInitialized");
	}
	
	public void OnMaioChangedCanShow (string _zoneId, bool _newValue)
	{
		Debug.LogFormat(string.Format("Maio : OnChangedCanShow('{0}', {1})", _zoneId, _newValue));
	}
	
	public void OnMaioStartAd (string _zoneId)
	{
		Debug.LogFormat(string.Format("Maio : OnStartAd('{0}')", _zoneId));
		// Reset when an ad starts, so a skip recorded for an earlier ad does not carry over to
		// this ad's close.
		isSkip = false;
	}
	
	public void OnMaioFinishedAd (string _zoneId, int _playtime, bool _skipped, string _rewardParam)
	{
		Debug.LogFormat(string.Format("Maio : OnFinishedAd('{0}', {1}, {2}, '{3}')", _zoneId, _playtime, _skipped, _rewardParam));
		// Only stored here; the reward decision waits for OnMaioClosedAd.
		isSkip = _skipped;
	}
	
	public void OnMaioClickedAd (string _zoneId)
	{
		Debug.LogFormat(string.Format("Maio : OnClickedAd('{0}')", _zoneId));
	}
	
	public void OnMaioClosedAd (string _zoneId)
	{
		// The close event decides the reward: an ad watched to the end reports success and a
		// skipped ad reports failure, using the flag saved by OnMaioFinishedAd.
		Debug.LogFormat(string.Format("Maio : OnClosedAd('{0}')", _zoneId));

		//リワード
		CompleteVideoAd(!isSkip);
	}
	
	public void OnMaioFailedAd (string _zoneId, Maio.FailReason _reason)
	{
		// A failure reports false through CompleteVideoAd, so the stored callback runs and the
		// volume is restored even though no ad finished.
		Debug.LogFormat(string.Format("Maio : OnFailed('{0}', {1}", _zoneId, _reason));
		
		//リワード
		CompleteVideoAd(false);
	}
	
	//------------------------------
	// Tapjoy動画再生
	//------------------------------
	
	// <summary>
	// 動画が再生できるか（在庫があるか）
	// </summary>
	// <returns>The can play tapjoy video.</returns>
	public bool IsCanPlayTapjoyVideoAd()
	{
		if(IsAdActive() == false) {
			return false;
		}
		
		// After the guard this returns false in every case, so PlayVideoAds and IsCanPlayVideoAds
		// never pick Tapjoy.
		return false;
	}
	
	public void PlayTapjoyVideoAd()
	{
	}

	
	/// <summary>
	/// Tapjoyオファーウォル
	/// </summary>
	public void ShowTapjoyOfferWall ()
	{
		// The wall is shown only when a placement exists and its content has been fetched;
		// otherwise the call only writes a log line.
		if (tapjoyOfferWall != null && tapjoyOfferWall.IsContentReady()) {
			Debug.Log("offerwall_redy");
			tapjoyOfferWall.ShowContent();
		} else {
			Debug.Log("offerwall_not_redy");
		}
	}

	/// <summary>
	/// ポイント取得
	/// </summary>
	/// <param name="_method">Method.</param>
	public void GetRewardPoint (TapjoyCallMethod _method)
	{	
		// A request is dropped while Tapjoy is not connected, or while a previous grant is still
		// waiting for its SpendCurrency response. A dropped request does not replace the stored
		// method.
		if (!tapjoyConnected) {
			return;
		}
		
		if (!taojoyRewardPointRequestWait) {
			this.tapjoyCallMethod = _method;
			// The result arrives later in HandleGetCurrencyBalanceResponse, and that is where the
			// stored method is called.
			Tapjoy.GetCurrencyBalance();
		}
	}

	// 以下は、Callback関連
	#region Callbacks
	/// <summary>
	/// 成功
	/// </summary>
	public void HandleConnectSuccess()
	{
		//Tapjoyのコネクト接続を記録
		UnityEngine.Debug.Log("C#: Handle Connect Success");
		// The placement is created and requested only while the field is null, so a later
		// successful connect does not create a second one.
		tapjoyConnected = true;
		
		//オファーウォールをキャッシュ
		if (tapjoyOfferWall == null) {
			tapjoyOfferWall = TJPlacement.CreatePlacement(TAPJOY_OFFERWALL_PLACEMENT_NAME);
			if (tapjoyOfferWall != null) {
				tapjoyOfferWall.RequestContent();
			}
		}		
	}

	/// <summary>
	/// 失敗
	/// </summary>
	public void HandleConnectFailure()
	{
		// Every failure starts another Connect immediately.
		UnityEngine.Debug.Log("C#: Handle Connect Failure");
		
		//再接続を試みる
		Tapjoy.Connect ();
	}
	
	public void HandleViewWillOpen(int viewType)
	{
		UnityEngine.Debug.Log("C#: HandleViewWillOpen, viewType: " + viewType);
	}
	
	public void HandleViewDidOpen(int viewType)
	{
		UnityEngine.Debug.Log("C#: HandleViewDidOpen, viewType: " + viewType);
	}
	
	public void HandleViewWillClose(int viewType)
	{
	}
	
	public void HandleViewDidClose(int viewType)
	{
		UnityEngine.Debug.Log("C#: HandleViewDidClose, viewType: " + viewType);
	}
	
	
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{
	}
	
	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		
		// オファーウォールはキャッシュされているか？
		if(placement.IsContentAvailable() && placement.GetName() == TAPJOY_OFFERWALL_PLACEMENT_NAME)
		{
			// A failed offer-wall request is retried only when the placement still reports content
			// available.
			tapjoyOfferWall.RequestContent();
		}
	}
	
	public void HandlePlacementContentReady(TJPlacement placement)
	{
	}
	
	public void HandlePlacementContentShow(TJPlacement placement)
	{
		UnityEngine.Debug.Log("C#: HandlePlacementContentShow");
	}
	
	//内容が、非表示
	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		// オファーウォールの場合は、キャッシュを再取得させる
		if (placement.GetName() == TAPJOY_OFFERWALL_PLACEMENT_NAME)
		{
			// The content is requested again after the wall closes, so the next
			// ShowTapjoyOfferWall can find it ready.
			tapjoyOfferWall.RequestContent();
		}
	}

	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
	{
		UnityEngine.Debug.Log("C#: HandleOnPurchaseRequest");
		
		// Purchase requests and reward requests are both marked completed at once; nothing is
		// granted in these handlers.
		request.Completed();
	}
	
	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
	{
		UnityEngine.Debug.Log("C#: HandleOnRewardRequest");
		
		request.Completed();
	}
	
	/// <summary>
	/// The point flow works like this: GetRewardPoint stores a method and asks for the balance. A
	/// positive balance here sets the wait flag, then grants or skips, and then spends the whole
	/// balance. HandleSpendCurrencyResponse clears the wait flag afterwards.
	/// </summary>
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		// The PREF_TAPJOY_POINT_IGNORE pref gates the grant. While it is 0, the first positive
		// balance only sets it to 1 and is still spent, so those points are never granted.
		// Example: a first balance of 300 is spent without a grant; a later balance of 100 calls
		// the method with 100, plays the production and then spends 100.
		UnityEngine.Debug.Log("C#: HandleGetCurrencyBalanceResponse: " + "currencyName: " + currencyName + ", balance: " + balance);
		
		//登録されているかチェック
		if (!tapjoyConnected)
		{
			return;
		}
		
		//値があれば
		if (balance > 0 && tapjoyCallMethod != null) {
			//リクエスト中にする。（他でリクエストがあると値が取れなかった部分置いてかれるので）
			taojoyRewardPointRequestWait = true;

			//(ゲームスタートorバックグラウンンド解除)で１回呼ばれるので、配布フラグ設定、配布フラグがFalseなら何もしない
			//--------
			if (PlayerPrefs.GetInt("PREF_TAPJOY_POINT_IGNORE", 0) == 1)
			{
				//デリゲート登録してるので、そこで呼べる。
				this.tapjoyCallMethod(balance);
				Debug.Log("balance = "+balance +", HavePoint = "+GameSaveData.GetHavePoint());

				//------------------
				SingletonCustom<PointGetProduction>.Instance.Play(balance, false, null, 0, true);
			}
			else
			{
				//一度起動してからリクエストだけ配布状態にする（リビュー状態なら配られないポイント防止）
				PlayerPrefs.SetInt("PREF_TAPJOY_POINT_IGNORE", 1);
			}
			
			//リスナーを破棄
			tapjoyCallMethod = null;
			
			//リクエストした分のポイントを消費
			Tapjoy.SpendCurrency(balance); 
		}
	}
	
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		UnityEngine.Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
	}
	
	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		// Clearing the wait flag here is what lets GetRewardPoint make another request. If
		// spending fails, HandleSpendCurrencyResponseFailure only logs, so the flag stays set.
		UnityEngine.Debug.Log("C#: HandleSpendCurrencyResponse: " + "currencyName: " + currencyName + ", balance: " + balance);
		
		//リクエスト終わり
		taojoyRewardPointRequestWait = false;
	}
	
	public void HandleSpendCurrencyResponseFailure(string error)
	{
		UnityEngine.Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
	}
	
	public void HandleAwardCurrencyResponse(string currencyName, int balance)
	{
	}
	
	public void HandleAwardCurrencyResponseFailure(string error)
	{
	}
	
	public void HandleEarnedCurrency(string currencyName, int amount)
	{
	}
	
	public void HandleVideoStart()
	{
		UnityEngine.Debug.Log("C#: HandleVideoStarted");
	}
	
	public void HandleVideoError(string status)
	{
		UnityEngine.Debug.Log("C#: HandleVideoError, status: " + status);
	}
	
	public void HandleVideoComplete()
	{
	}
	#endregion

	//***************************************************************
	// プライバシーポリシー表示
	//***************************************************************

	/// <summary>
	/// プライバシーポリシー・アプリ終了ダイアログを表示する
	/// </summary>
	/// <returns><c>true</c>, if app quit dialog was shown, <c>false</c> otherwise.</returns>
	public bool ShowAppQuitDialog()
	{
		//セパレート用
		HouseAdManager houseAdMng = SingletonCustom<HouseAdManager>.Instance;

		//-----ランダムでネイティブ広告情報（リスト）を格納する番号を決める
		houseAdMng.RandomSelectNativeHouseAdNo();

		// The texture and URL are read after a new random pick and handed to the dialog before it
		// is shown. The method returns true in every case.
		appQuitDialog.SetHouseAdData(houseAdMng.GetNativeHouseAdData().nativeAdTex, houseAdMng.GetNativeHouseAdData().GetUrl());
		
		appQuitDialog.Show(true);
		return true;
	}

	//--------------------------------------------------------
	//
	// Admob
	//
	//--------------------------------------------------------
	private void AdMobRequestBanner()
	{
		// The banner view is built only once, from the Android unit ID field, and is reloaded on
		// every call.
		if(adMobBannerView == null) {
			string unitId = FDP_UNIT_ID_ANDROID;
			adMobBannerView = new GoogleMobileAds.Api.BannerView(unitId, GoogleMobileAds.Api.AdSize.Banner, AdPosition.Bottom);
		}
		AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		adMobBannerView.LoadAd(request);
	}
	
	public void ShowAdMobBanner()
	{
		if(adMobBannerView != null) {
			adMobBannerView.Show();
		}
	}

	public void HideAdMobBanner()
	{
		if(adMobBannerView != null) {
			adMobBannerView.Hide();
		}
	}

	/// <summary>
	/// AdMobのインタースティシャルリクエストメソッド
	/// </summary>
	private void AdMobRequestInterstitial()
	{
		// Each call builds a new InterstitialAd from the Android unit ID field and starts loading
		// it.
		string unitId = FDP_UNIT_INST_ID_ANDROID;
		adMobInterstitialAd = new InterstitialAd(unitId);
		AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		
		adMobInterstitialAd.LoadAd(request);
		
	}

	/// <summary>
	/// AdMobのインタースティシャルを表示
	/// </summary>
	public void ShowAdMobInterstitial()
	{
		// The first call makes the interstitial, and one that exists but has not loaded is
		// replaced with a new load.
		if (adMobInterstitialAd == null || !adMobInterstitialAd.IsLoaded()) {
			string unitId = FDP_UNIT_INST_ID_ANDROID;
			adMobInterstitialAd = new InterstitialAd(unitId);
			AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
			adMobInterstitialAd.LoadAd(request);
		}

		int DISPLAY_RATE = 5;
		// Uses the same DEFINE_SKIP_AD counter as ShowMaxInterstitial, so calls to either method
		// advance the same count.
		string INTER_AD_DISPLAY_SAVE_KEY = "DEFINE_SKIP_AD";
		
		int display_count = PlayerPrefs.GetInt(INTER_AD_DISPLAY_SAVE_KEY, 0);
		if( display_count >= DISPLAY_RATE ) {
			if( adMobInterstitialAd != null && adMobInterstitialAd.IsLoaded() ) {
				adMobInterstitialAd.Show();
				display_count = 0;
				PlayerPrefs.SetInt(INTER_AD_DISPLAY_SAVE_KEY, display_count);
			}
		} else {
			display_count++;
			PlayerPrefs.SetInt(INTER_AD_DISPLAY_SAVE_KEY, display_count);
		}
	}
	
	/// <summary>
	/// AdMobの正方形バナーメソッド
	/// </summary>
	/// <param name="_pos"></param>
	private void AdMobRequestRectangle(AdPosition _pos)
	{
		switch(_pos) {
		case AdPosition.Top:
			if(adMobRectangleViewTop == null) {
				string unitId = FDP_UNIT_REC_TOP_ID_ANDROID;
				adMobRectangleViewTop = new GoogleMobileAds.Api.BannerView(unitId, GoogleMobileAds.Api.AdSize.MediumRectangle, AdPosition.Top);
				isLoadedAdMobRectangleViewTop = false;
				isShowAdMobRectangleViewTop = false;
				// The first OnAdLoaded event hides the view and marks it loaded, so the rectangle
				// stays hidden until ShowAdMobRectangle runs. Later loads do not hide it again.
				adMobRectangleViewTop.OnAdLoaded += (object sender, EventArgs args) => {
					if(!isLoadedAdMobRectangleViewTop) {
						adMobRectangleViewTop.Hide();
					}
					isLoadedAdMobRectangleViewTop = true;
					Debug.Log("isLoadedAdMobRectangleViewTop = " + isLoadedAdMobRectangleViewTop);
				};
				adMobRectangleViewTop.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
					Debug.Log("adMobRectangleViewTop.OnAdFailedToLoad");
				};
			}
			
			AdRequest requestTop = new GoogleMobileAds.Api.AdRequest.Builder().Build();
			// A new load request is sent on every call, even when the view already exists.
			adMobRectangleViewTop.LoadAd(requestTop);
			break;
		case AdPosition.Bottom:
			if(adMobRectangleViewBottom == null) {
				string unitId = FDP_UNIT_REC_BOTTOM_ID_ANDROID;
				adMobRectangleViewBottom = new GoogleMobileAds.Api.BannerView(unitId, GoogleMobileAds.Api.AdSize.MediumRectangle, AdPosition.Bottom);
				isLoadedAdMobRectangleViewBottom = false;
				isShowAdMobRectangleViewBottom = false;
				adMobRectangleViewBottom.OnAdLoaded += (object sender, EventArgs args) => {
					if(!isLoadedAdMobRectangleViewBottom) {
						adMobRectangleViewBottom.Hide();
					}
					isLoadedAdMobRectangleViewBottom = true;
					Debug.Log("isLoadedAdMobRectangleViewBottom = " + isLoadedAdMobRectangleViewBottom);
				};
				adMobRectangleViewBottom.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
					Debug.Log("adMobRectangleViewBottom.OnAdFailedToLoad");
				};
			}
			
			AdRequest requestBottom = new GoogleMobileAds.Api.AdRequest.Builder().Build();
			adMobRectangleViewBottom.LoadAd(requestBottom);
			break;
		}
	}
	
	public void ShowAdMobRectangle(AdPosition _pos)
	{
		if(IsAdActive() == false) {
			return;
		}

		// An unloaded rectangle, or one already marked shown, returns early. That way the banner
		// calls below run only on a real change from hidden to shown.
		if(!IsLoadedAdMobRectangle(_pos)) {
			return;
		}
		if(IsShowAdMobRectangle(_pos)) {
			return;
		}

		switch(_pos) {
		case AdPosition.Top:
			if(adMobRectangleViewTop != null) {
				isShowAdMobRectangleViewTop = true;
				adMobRectangleViewTop.Show();
				// The bottom call hides the MAX banner; the TOP call goes to ShowImBanner.
				ShowBanner(BANNER_POS.BOTTOM, false);
				ShowBanner(AdManager.BANNER_POS.TOP, false);
			}
			break;
		case AdPosition.Bottom:
			if(adMobRectangleViewBottom != null) {
				isShowAdMobRectangleViewBottom = true;
				adMobRectangleViewBottom.Show();
				ShowBanner(BANNER_POS.BOTTOM, false);
				ShowBanner(AdManager.BANNER_POS.TOP, false);
			}
			break;
		}	
	}

	public void HideAdMobRectangle(AdPosition _pos)
	{
		if(IsAdActive() == false) {
			return;
		}

		// Hiding mirrors showing: a rectangle that is not loaded, or not marked shown, returns
		// early, so the bottom banner is shown again only after a real hide.
		if(!IsLoadedAdMobRectangle(_pos)) {
			return;
		}
		
		if(!IsShowAdMobRectangle(_pos)) {
			return;
		}
		
		switch(_pos) {
		case AdPosition.Top:
			if(adMobRectangleViewTop != null) {
				isShowAdMobRectangleViewTop = false;
				adMobRectangleViewTop.Hide();
				ShowBanner(BANNER_POS.BOTTOM, true); //バナー広告をBottomに表示
			}
			break;
		case AdPosition.Bottom:
			if(adMobRectangleViewBottom != null) {
				isShowAdMobRectangleViewBottom = false;
				adMobRectangleViewBottom.Hide();
				ShowBanner(BANNER_POS.BOTTOM, true); //バナー広告をBottomに表示
			}
			break;
		}
	}
	
	
	public bool IsLoadedAdMobRectangle(AdPosition _pos)
	{
		// Only Top and Bottom have views; every other AdPosition returns false.
		switch(_pos) {
		case AdPosition.Top:
			return isLoadedAdMobRectangleViewTop;
		case AdPosition.Bottom:
			return isLoadedAdMobRectangleViewBottom;
		default:
			return false;
		}
	}
	
	public bool IsShowAdMobRectangle(AdPosition _pos)
	{
		switch(_pos) {
		case AdPosition.Top:
			return isShowAdMobRectangleViewTop;
		case AdPosition.Bottom:
			return isShowAdMobRectangleViewBottom;
		default:
			return false;
		}
	}

	//--------------------------------------------------------
	//
	// Applovin インステ広告
	//
	//--------------------------------------------------------

	public void InitializeMaxInterstitialAds()
	{
		//登録されているとき
		MaxSdkCallbacks.OnInterstitialLoadedEvent += OnMaxInterstitialLoadedEvent;  //インステのローディングイベント
		// Handlers are added each time this method runs, so a second call would subscribe every
		// handler twice.
		MaxSdkCallbacks.OnInterstitialLoadFailedEvent += OnMaxInterstitialFailedEvent; //ローディングに失敗したことを取得
		MaxSdkCallbacks.OnInterstitialAdFailedToDisplayEvent += MaxInterstitialFailedToDisplayEvent; //広告の表示に失敗したことを取得
		MaxSdkCallbacks.OnInterstitialHiddenEvent += OnMaxInterstitialDismissedEvent; //非表示になった（動画終わりの非表示するコールバック）
		LoadMaxInterstitial();  //インステ広告ロード
	}

	//読み込み
	private void LoadMaxInterstitial() {
		// In the Editor no native MAX call is made, so no interstitial ever loads while running
		// there.
		if (Application.isEditor) return;
		MaxSdkAndroid.LoadInterstitial(MAX_INTERSTITIAL_UNIT_ID);
	}

	//読み込んだら
	private void OnMaxInterstitialLoadedEvent(string adUnitId)
	{
		Debug.Log("OnMaxInterstitialLoadedEvent " + adUnitId);
	}

	//読み込みに失敗したら
	private void OnMaxInterstitialFailedEvent(string adUnitId, int errorCode)
	{
		// Invoke finds the method by name on this MonoBehaviour after three seconds, so renaming
		// LoadMaxInterstitial would stop the retry.
		Invoke("LoadMaxInterstitial", 3f);
		Debug.Log("OnMaxInterstitialFailedEvent " + adUnitId + " errorCode: "+errorCode);
	}

	//広告の表示に失敗したとき
	private void MaxInterstitialFailedToDisplayEvent(string adUnitId, int errorCode)
	{
		// Interstitial ad failed to display. We recommend loading the next ad
		LoadMaxInterstitial();
		Debug.Log("MaxInterstitialFailedToDisplayEvent " + adUnitId + " errorCode: "+errorCode);
	}

	//表示が終了した時
	private void OnMaxInterstitialDismissedEvent(string adUnitId)
	{
		// Interstitial ad is hidden. Pre-load the next ad
		LoadMaxInterstitial();
		Debug.Log("OnMaxInterstitialDismissedEvent " + adUnitId);
	}

	public void ShowMaxInterstitial() {
		if (Application.isEditor) return;

		// The count persists in PlayerPrefs under DEFINE_SKIP_AD. Calls 1 to 5 raise it from 0 to
		// 5 and show nothing. The 6th call finds 5 and, if an ad is ready, shows it and resets the
		// count to 0. If no ad is ready, the count stays at 5 and each following call tries again.
		// The Editor returns before the counter is touched.
		int DISPLAY_RATE = 5;
		string INTER_AD_DISPLAY_SAVE_KEY = "DEFINE_SKIP_AD";
		
		int display_count = PlayerPrefs.GetInt(INTER_AD_DISPLAY_SAVE_KEY, 0);
		if( display_count >= DISPLAY_RATE ) {	//広告表示条件を満たしていれば
			if( MaxSdkAndroid.IsInterstitialReady(MAX_INTERSTITIAL_UNIT_ID) ) {
				MaxSdkAndroid.ShowInterstitial(MAX_INTERSTITIAL_UNIT_ID);
				display_count = 0;
				PlayerPrefs.SetInt(INTER_AD_DISPLAY_SAVE_KEY, display_count);

			}
		} else {
			display_count++;
			PlayerPrefs.SetInt(INTER_AD_DISPLAY_SAVE_KEY, display_count);
		}
	}

	//--------------------------------------------------------
	//
	// Applovin リワード広告
	//
	//--------------------------------------------------------

	/// <summary>
	/// Max用リワード広告イニシャライズ
	/// </summary>
	public void InitializeMaxRewardedAds() {
		//登録されているとき
		MaxSdkCallbacks.OnRewardedAdLoadedEvent += OnMaxRewardedAdLoadedEvent; //ロード成功のリスナー
		MaxSdkCallbacks.OnRewardedAdLoadFailedEvent += OnMaxRewardedAdFailedEvent; //ロードに失敗したことを取得するリスナー
		MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += OnMaxRewardedAdFailedToDisplayEvent; //ロードに成功したが、表示に失敗した場合のリスナー
		MaxSdkCallbacks.OnRewardedAdDisplayedEvent += OnMaxRewardedAdDisplayedEvent; //広告表示成功
		MaxSdkCallbacks.OnRewardedAdClickedEvent += OnMaxRewardedAdClickedEvent; //広告がクリックされた
		MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnMaxRewardedAdDismissedEvent; //広告が閉じられた
		// Only the received-reward event reports success to CompleteVideoAd. A rewarded ad closed
		// without a reward only triggers a reload, so the stored callback stays pending.
		MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnMaxRewardedAdReceivedRewardEvent; //ユーザがリワードを受け取った

		LoadMaxRewardedAd();  //リワード広告ロード
	}

	//読み込み
	private void LoadMaxRewardedAd()
	{
		if (Application.isEditor) return;
		MaxSdkAndroid.LoadRewardedAd(MAX_REWARDED_UNIT_ID);
	}

	//---------------------------- リワードイベント
	//読み込んだら
	private void OnMaxRewardedAdLoadedEvent(string adUnitId)
	{
		Debug.Log("OnMaxRewardedAdLoadedEvent " + adUnitId);
	}

	//読み込みに失敗したら
	private void OnMaxRewardedAdFailedEvent(string adUnitId, int errorCode)
	{
		// Same by-name three-second retry as the interstitial, here for the rewarded slot.
		Invoke("LoadMaxRewardedAd", 3f);
		Debug.Log("OnMaxRewardedAdFailedEvent " + adUnitId + " errorCode: "+errorCode);
	}

	//表示に失敗したら
	private void OnMaxRewardedAdFailedToDisplayEvent(string adUnitId, int errorCode)
	{
		// Rewarded ad failed to display. We recommend loading the next ad
		LoadMaxRewardedAd();
		Debug.Log("OnMaxRewardedAdFailedToDisplayEvent " + adUnitId + " errorCode: "+errorCode);
	}

	//表示された
	private void OnMaxRewardedAdDisplayedEvent(string adUnitId)
	{
		Debug.Log("OnMaxRewardedAdDisplayedEvent " + adUnitId);
	}

	//クリックされたら
	private void OnMaxRewardedAdClickedEvent(string adUnitId)
	{
		Debug.Log("OnMaxRewardedAdClickedEvent " + adUnitId);
	}

	//非表示になったら
	private void OnMaxRewardedAdDismissedEvent(string adUnitId)
	{
		// Rewarded ad is hidden. Pre-load the next ad
		LoadMaxRewardedAd();
		Debug.Log("OnMaxRewardedAdDismissedEvent " + adUnitId);
	}

	//リワード受け取り
	private void OnMaxRewardedAdReceivedRewardEvent(string adUnitId, MaxSdkBase.Reward reward)
	{
		//視聴完了コールバック
		CompleteVideoAd(true);
		
		Debug.Log("OnMaxRewardedAdReceivedRewardEvent " + adUnitId + " reward: "+reward);
	}

	/// <summary>
	/// リワード広告表示
	/// </summary>
	public void ShowMaxRewarded() {
		// This has no Editor guard, but PlayVideoAds calls it only after IsCanPlayMaxRewarded,
		// which returns false in the Editor.
		if ( MaxSdkAndroid.IsRewardedAdReady(MAX_REWARDED_UNIT_ID) ) {
			MaxSdkAndroid.ShowRewardedAd(MAX_REWARDED_UNIT_ID);
		}
	}

	/// <summary>
	/// リワード広告可能か
	/// </summary>
	/// <returns><c>true</c>, if can play max rewarded was ised, <c>false</c> otherwise.</returns>
	public bool IsCanPlayMaxRewarded(){
		if (Application.isEditor) return false;

		return MaxSdkAndroid.IsRewardedAdReady(MAX_REWARDED_UNIT_ID);
	}

	//--------------------------------------------------------
	//
	// Applovin バナー広告
	//
	//--------------------------------------------------------
	public void InitializeMaxBannerAds() {
		if (Application.isEditor) return;

		// The banner is created at bottom center with a fully transparent background (alpha 0).
		// ShowBanner(BOTTOM) shows and hides this one banner.
		MaxSdkAndroid.CreateBanner(MAX_BANNER_UNIT_ID, MaxSdkBase.BannerPosition.BottomCenter); 
		MaxSdkAndroid.SetBannerBackgroundColor(MAX_BANNER_UNIT_ID, new Color32(0, 0, 0, 0)); //背景色
	}

	// バナー広告表示
	public void ShowMaxBanner() {
		if (Application.isEditor) return;
		MaxSdkAndroid.ShowBanner(MAX_BANNER_UNIT_ID);
	}

	// バナー広告非表示
	public void HideMaxBanner() {
		if (Application.isEditor) return;
		MaxSdkAndroid.HideBanner(MAX_BANNER_UNIT_ID);
	}

	/// <summary>
	/// 縦長な端末アスペクト比かどうか
	/// </summary>
	/// <returns><c>true</c>, if vertically long aspect ratio was ised, <c>false</c> otherwise.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	private bool IsVerticallyLongAspectRatio(float width=4f, float height=3f) {
		// Both sides are converted to density-independent units, and the screen ratio is then
		// divided by width/height; a result at or below 1 means the screen is at least as narrow
		// as the reference shape. Example: 1080x1920 at density 3 gives 360/640 = 0.5625, and
		// dividing by 4/3 gives about 0.42, so the result is true. Dividing both sides by the same
		// density changes the ratio only through rounding.
		float screenWidth = 0;
		float screenHeight = 0;
		screenWidth = getDensitySize (Screen.width); 
		screenHeight = getDensitySize (Screen.height);
		
		float defaultAspectRatio = width / height;
		float aspectRatio = screenWidth * 1.0f / screenHeight;
		float diffRatio = aspectRatio / defaultAspectRatio;
		
		if (diffRatio <= 1) {
			return true;
		}else {
			return false;
		}
	}
	
	/// <summary>
	/// DensitySizeを取得
	/// </summary>
	/// <returns>The size in density-independent pixels.</returns>
	private static int getDensitySize(int size) {
		// Reads the density of the current activity's default display through JNI, building fresh
		// Java objects on each call, so it works only on Android.
		var dm = new AndroidJavaObject ("android.util.DisplayMetrics");
		var jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		var activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		var wm = activity.Call<AndroidJavaObject> ("getWindowManager");
		var disp = wm.Call<AndroidJavaObject> ("getDefaultDisplay");
		disp.Call ("getMetrics", dm);
		float density = dm.Get<float> ("density");
		
		// Rounds half up. Example: 1080 at density 2.75 gives 392.73, plus 0.5 makes 393.23, which
		// truncates to 393.
		return (int)(size / density + 0.5f);
	}

	//--------------------------------------------------------
	//
	// Flags
	//
	//--------------------------------------------------------
	public bool IsAdActive()
	{
		// Both flags are required. isAdInit comes from Start and IsCanNetwork from Awake, so this
		// is false before Start runs, and for the whole session if Awake found no network.
		return isAdInit && IsCanNetwork;
	}
	
	//--------------------------------------------------------
	//
	// Language
	//
	//--------------------------------------------------------
	public bool IsEnglishLanguage()
	{
		return false;
	}

	//--------------------------------------------------------
	//
	// OperatingSystem
	//
	//--------------------------------------------------------
	public bool IsAndroid()
	{
		// Unlike SetID's else branch, which groups the Editor with iOS, this returns false for
		// both the Editor and iOS.
		if (Application.platform == RuntimePlatform.Android) {
			return true;
		} else {
			return false;
		}
	}
}
