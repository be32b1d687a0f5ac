/*
 * Holds the house-ad catalogue and chooses which entries fill an app-icon slot and a native-ad
 * slot on a recommendation screen. ShowAppData and ShowNativeData are comma-delimited index lists
 * such as ",1,3,". Each setter keeps the given list only if some index in it passes the matching
 * CheckShow test; otherwise it builds a default from the released entries, leaving out myType.
 * UpdateRecommendApp draws random indices until those tests pass, fills NativeAdManager and sets
 * tk2d sprites. The LINE section counts calls in PlayerPrefs, shows the LORMERIO_LINE ad at set
 * counts and grants 1000 points once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseAdManager : SingletonCustom<HouseAdManager>
{
	public enum HouseAdType
	{
		DROP_ERASER,				// けしゴム落とし
		ERASER_PARTY,				// けしクイ
		GOLF_ON_DESK,				// ミニゴルフ
		RULER_BATTLE,				// 定規バトル
		TABLE_TENNIS_ON_DESK,		// 卓球
		BASEBALL_ON_DESK,			// ベースボール
		SOCCER_ON_DESK,				// ソッカー
		BOWLING_ON_DESK,			// ボーリング
		SHOGI_ON_DESK,				// 将棋
		BASKETBALL_ON_DESK,			// バスケットボール
		TENNIS_ON_DESK,				// テニス
		DROP_ERASER_BATTLE,			// けしゴム落としバトル
		DODGEBALL_ON_DESK,			// ドッジボール
		OMIKUJI,					// おみくじ
		SOCCER_ON_DESK_SWITCH,		// ソッカー(スイッチ専用)
		OUR_DROP_ERASER,			// 自作けしゴム
		TABLE_TENNIS_ON_DESK_SWITCH,// 卓球(スイッチ専用)
		BASEBALL_ON_DESK_SWITCH,	// ベースボール(スイッチ専用)
		BOWLING_ON_DESK_SWITCH,		// ボーリング(スイッチ専用)
		KYUDO_ON_DESK,				// 弓道
		VOLLEYBALL_ON_DESK,			// バレーボール
		SWIMMING_ON_DESK,			// 水泳
		LORMERIO_LINE,				// LINE友達登録

		ERASER_BATTLE_ROYAL,// けしゴムバトルロワイヤル
		RUGBY_ON_DESK,// ラグビー
		BADOMINTON_ON_DESK,// バドミントン
		SKIJUMP_ON_DESK,// スキージャンプ

		MAX,
	}

	public enum AdType
	{
		APP_ICON,				// アプリアイコンを表示するタイプ
		NATIVE_ONLY				// ネイティブ広告のみで完結するタイプ
	}

	/// <summary>
	/// Index 0, the web page, is used in the editor; index 1, the market scheme, is used on device
	/// builds.
	/// </summary>
	private static readonly string[] appUrlAndroidBase = { "https://play.google.com/store/apps/details?id=", "market://details?id=" };
	private static readonly string appUrlIosBase = "https://itunes.apple.com/jp/app/id";
	[System.Serializable]
	public struct AppData
	{
		[SerializeField]
		public string appName;          // アプリ名
		[SerializeField]
		public string appDesc;          // アプリ説明
		[SerializeField]
		public string packageId;        // android用
		[SerializeField]
		public string appleId;          // iOS用
		[SerializeField]
		public Texture2D iconTex;       // 広告ボタン用アイコンテクスチャ
		[SerializeField]
		public string otherURL;         // 他のURLにリンクする場合のURL
		[SerializeField]
		public Texture2D nativeAdTex;	// ネイティブ広告テクスチャ
		public bool isReleased;			// アプリがリリースされているか
		public AdType adType;

		public AppData(
				string _appName,
				string _appDesc,
				string _packageId,
				string _appleId,
				Texture2D _iconTexName = null,
				Texture2D _nativeAdTex = null,
				string _otherURL = "",
				bool _isReleased = false,
				AdType _adType = AdType.APP_ICON)
		{
			appName = _appName;
			appDesc = _appDesc;
			packageId = _packageId;
			appleId = _appleId;
			iconTex = _iconTexName;
			nativeAdTex = _nativeAdTex;
			otherURL = _otherURL;
			isReleased = _isReleased;
			adType = _adType;
		}

		/// <summary>
		/// プラットフォーム別URL取得
		/// </summary>
		/// <returns></returns>
		public string GetUrl()
		{
			// A non-empty otherURL wins on every platform. Otherwise iPhone builds append appleId
			// to the iOS base, and every other platform gets an Android link. For example, with
			// packageId "a.b" the editor gets the web base plus "a.b" and a device gets the market
			// base plus "a.b".
			if( otherURL != string.Empty )
			{
				return otherURL;
			}

			string url;
			if ( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				//URL for iOS
				url = appUrlIosBase + appleId;
			}
			else
			{
				//URL for Android
				if( Application.isEditor )
				{
					url = appUrlAndroidBase[0] + packageId;
				}
				else
				{
					url = appUrlAndroidBase[1] + packageId;
				}
			}

			return url;
		}

		/// <summary>
		/// プラットフォーム別URL取得	android
		/// </summary>
		/// <returns></returns>
		public string GetUrlAndroid()
		{
			if( otherURL != string.Empty )
			{
				return otherURL;
			}

			string url;
			//URL for Android
			if( Application.isEditor )
			{
				url = appUrlAndroidBase[0] + packageId;
			}
			else
			{
				url = appUrlAndroidBase[1] + packageId;
			}

			return url;
		}
		/// <summary>
		/// プラットフォーム別URL取得	ios
		/// </summary>
		/// <returns></returns>
		public string GetUrliOS()
		{
			if( otherURL != string.Empty )
			{
				return otherURL;
			}

			//URL for iOS
			string url = appUrlIosBase + appleId;

			return url;
		}
	}

	public HouseAdManager.HouseAdType	myType;				// 自アプリがどれか

	/// <summary>
	/// Indexed directly by HouseAdType value, so position i must hold type i. The list setters read
	/// isReleased for every index up to MAX-1.
	/// </summary>
	public AppData[] appDataList =
	{
			new AppData( "消しゴム落とし", "弾いて！ぶつけて！突き落とせ！ 懐かしの消しゴム落としが人気ゲームアプリで登場！ 敵の消しゴムを机の外へ弾き飛ばせ！", "jp.co.dravito.lormerio.droperaser", "948089675", null, null, string.Empty, false, AdType.APP_ICON ),
		};

	/// <summary>
	/// Candidate pool for the native slot, as HouseAdType integers. Draws pick uniformly by
	/// position, so a type listed twice is twice as likely to be drawn.
	/// </summary>
	[SerializeField]
	public int[] nativeAdList = { 
		(int)HouseAdType.DROP_ERASER,
		(int)HouseAdType.ERASER_PARTY,
		(int)HouseAdType.SHOGI_ON_DESK,
		(int)HouseAdType.BASKETBALL_ON_DESK,
		(int)HouseAdType.SOCCER_ON_DESK_SWITCH,
		(int)HouseAdType.OUR_DROP_ERASER,
		};

	public int recommendTextNum = 3;			// 訴求ホーム用テキスト数

	private string recommendTextNameBase = "text_recommend_";				// 訴求ホーム用テキスト名ベース

	private int imNativeHouseAdNo = 0;				// 乱数で選んだネイティブ広告番号
	/// <summary>
	/// -1 means no app has been picked. Values below -1 make UpdateRecommendApp copy the native
	/// pick into the app slot.
	/// </summary>
	[HideInInspector]
	public int showRecommendAppNo = -1;			// 表示しているアプリ
	public int showRecommendTextNo = 0;			// 表示しているテキスト
	[HideInInspector]
	public int showRecommendNativeNo = -1;			// 表示しているネイティブ広告

	public NativeAdManager adObj;				// ネイティブ広告表示用オブジェクト


	public tk2dSpriteCollectionData scHouseAd;	// 自社広告画像アトラス

	private string showAppData = string.Empty;		// 画像データを持っていてかつ連携しているアプリ

	public string ShowAppData
	{
		set
		{
			// The candidate string is passed explicitly, so CheckShowAppAd tests the new list
			// rather than reading the property again.
			showAppData = value;

			bool flg = false;

			if( showAppData != string.Empty )
			{
				for( int i = 0; i < (int)HouseAdType.MAX; i++ )
				{
					if( CheckShowAppAd( i, showAppData ) )
					{
						flg = true;
						break;
					}
				}
			}

			if( !flg )
			{
				// The default seed is ",0," unless this app is type 0, in which case it is ",1,".
				// Released indices from 1 up are then appended, skipping myType. Example: myType 2
				// with entries 1 and 3 released gives ",0,1,3,".
				if( CheckMyAd( 0 ) )         // 設定されていなかったら初期値を設定
				{
					showAppData = ",1,";
				}
				else
				{
					showAppData = ",0,";
				}

				for ( int i = 1; i < (int)HouseAdType.MAX; ++i )
				{
					// 自分は表示しない
					if (i == (int)myType)
					{
						continue;
					}

					// リリース済みのものだけ
					if (appDataList[i].isReleased != true)
					{
						continue;
					}

					showAppData += (i + ",");
				}
			}
		}

		get
		{
			// The list is filled lazily. Assigning an empty string always falls through to the
			// default build, so the getter never returns an empty string.
			if( showAppData == string.Empty )
			{
				ShowAppData = string.Empty;
			}
			return showAppData;
		}
	}

	private string showNativeData = string.Empty;	// 画像データを持っているアプリ

	public string ShowNativeData
	{
		set
		{
			showNativeData = value;

			bool flg = false;

			if( showNativeData != string.Empty )
			{
				for( int i = 0; i < (int)HouseAdType.MAX; i++ )
				{
					if( CheckShowNativeAd( i, showNativeData ) )
					{
						flg = true;
						break;
					}
				}
			}

			if( !flg )
			{
				// Here the seed is ",0," only when this app is not type 0, and just "," otherwise.
				// Example: myType 0 with entries 1 and 3 released gives ",1,3,".
				if( !CheckMyAd( 0 ) )         // 設定されていなかったら初期値を設定
				{
					showNativeData = ",0,";
				}
				else
				{
					showNativeData = ",";
				}

				for ( int i = 1; i < (int)HouseAdType.MAX; ++i )
				{
					// 自分は表示しない
					if (i == (int)myType)
					{
						continue;
					}

					// リリース済みのものだけ
					if (appDataList[i].isReleased != true)
					{
						continue;
					}

					showNativeData += (i + ",");
				}
			}
		}

		get
		{
			if( showNativeData == string.Empty )
			{
				ShowNativeData = string.Empty;
			}
			return showNativeData;
		}
	}

	// スタート
	void Awake()
	{
		// ここでリセット
		imNativeHouseAdNo = 0;
		// Clears both picks and the cached app list so that the next UpdateRecommendApp draws
		// fresh; showNativeData keeps its value.
		showRecommendAppNo = -1;
		showRecommendTextNo = 0;
		showRecommendNativeNo = -1;
		showAppData = string.Empty;
	}

	/// <summary>
	/// 訴求ホームアプリ表示アップデート
	/// </summary>
	/// <param name="_text"></param>
	/// <param name="_appBtn"></param>
	public void UpdateRecommendApp( tk2dSprite _text, tk2dSprite _appBtn )
	{
		// 既に選ばれている場合はそれで表示確認
		if( showRecommendNativeNo >= 0 && !CheckNativeAd( showRecommendNativeNo ) )
		{
			// A kept native pick that is no longer in nativeAdList is dropped and redrawn below.
			showRecommendNativeNo = -1;
		}

		if( showRecommendNativeNo < 0 )
		{
			// Draws until CheckShowNativeAd passes, so at least one listed entry must pass for the
			// loop to end. When the app slot will copy this pick (below -1), the outer loop also
			// redraws until the pick is APP_ICON.
			do
			{
				do
				{
					// ネイティブ広告番号決定
					showRecommendNativeNo = nativeAdList[ UnityEngine.Random.Range( 0, nativeAdList.Length ) ];

				} while( !CheckShowNativeAd( showRecommendNativeNo ) );	// 抽選しながら表示可能かチェック

				// アプリ側をネイティブ広告と揃える場合はアプリアイコンタイプになるまでリトライ
			} while( showRecommendAppNo < -1 && appDataList[showRecommendNativeNo].adType != AdType.APP_ICON );
		}

		// ネイティブ広告データ読み込み

		// BGのテクスチャ
		if ( adObj.adTex != null )
		{
			adObj.adTex.texture = GetNativeHouseAdData( showRecommendNativeNo ).nativeAdTex;
		}

		// クリックイベント設定
		adObj.SetHouseAdClickListener( GetNativeHouseAdData( showRecommendNativeNo ) );

		// タイトル
		if( adObj.adTitle != null )
		{
			adObj.adTitle.text = GetNativeHouseAdData( showRecommendNativeNo ).appName;
		}

		// 説明
		if( adObj.adDescription != null )
		{
			adObj.adDescription.text = GetNativeHouseAdData( showRecommendNativeNo ).appDesc;
		}

		// 訴求ホームテキスト
		if( showRecommendTextNo < 0 )
		{
			// A negative text number is redrawn in [0, recommendTextNum); with 2 the sprite
			// becomes "text_recommend_2".
			showRecommendTextNo = UnityEngine.Random.Range( 0, recommendTextNum );
		}

		// A value at or above recommendTextNum falls back to sprite 0 but keeps its stored number.
		if( showRecommendTextNo < recommendTextNum )
		{
			_text.SetSprite( recommendTextNameBase + showRecommendTextNo );
		}
		else
		{
			_text.SetSprite( recommendTextNameBase + 0 );
		}

		// 訴求ホームアプリ
		while( true )
		{
			// Repeats until the slot holds an APP_ICON entry that passes CheckShowAppAd. -1 draws
			// at random, below -1 copies the native pick, and a kept value is rechecked and reset
			// to -1 if it fails.
			if( showRecommendAppNo < 0 )
			{
				if( showRecommendAppNo < -1 )
				{
					showRecommendAppNo = showRecommendNativeNo;
				}
				else
				{
					do
					{
						// アプリ決定
						showRecommendAppNo = UnityEngine.Random.Range( 0, (int)HouseAdType.MAX );

					} while( !(CheckShowAppAd( showRecommendAppNo ) && appDataList[showRecommendAppNo].adType == AdType.APP_ICON) );	// 0~最大範囲で抽選しながら必要かチェック
				}
			}
			else
			{
				// 既に選ばれている場合はそれで表示確認
				if( !(CheckShowAppAd( showRecommendAppNo ) && appDataList[showRecommendAppNo].adType == AdType.APP_ICON) )
				{
					showRecommendAppNo = -1;
					continue;
				}
			}

			// 訴求ボタン
			if (appDataList[showRecommendAppNo].adType == AdType.APP_ICON)
			{
				// The icon texture's name is used as the sprite name, so it must match a sprite in
				// _appBtn's collection.
				_appBtn.SetSprite( appDataList[showRecommendAppNo].iconTex.name );
				break;
			}

			// Reached when a copied native pick is not APP_ICON; resetting to -1 makes the next
			// pass draw at random.
			showRecommendAppNo = -1;
		}
	}

	/// <summary>
	/// ネイティブ広告の表示
	/// </summary>
	/// <param name="_show"></param>
	public void ShowRecommendNative( bool _show = true )
	{
		adObj.Show( _show );
	}

	/// <summary>
	/// ネイティブ広告を表示しているか
	/// </summary>
	/// <returns></returns>
	public bool IsShowNative()
	{
		return adObj.IsShow();
	}

	/// <summary>
	/// 訴求ホーム用アプリのストアURLを開く
	/// </summary>
	public void OpenRecommendAppStore( HouseAdType _appType = HouseAdType.MAX )
	{
		int num;

		if( _appType != HouseAdType.MAX )
		{
			num = (int)_appType;
		}
		else
		{
			num = showRecommendAppNo;
		}

		// ストアへ
		Application.OpenURL( appDataList[num].GetUrl() );
	}

	/// <summary>
	/// ネイティブ広告番号を再抽選
	/// </summary>
	public void RandomSelectNativeHouseAdNo()
	{
		// Fills imNativeHouseAdNo, which GetNativeHouseAdData reads when called with -1. At least
		// one listed entry must pass for this loop to end.
		do
		{
			// ネイティブ広告番号決定
			imNativeHouseAdNo = nativeAdList[ UnityEngine.Random.Range( 0, nativeAdList.Length ) ];

		} while( !CheckShowNativeAd( imNativeHouseAdNo ) );	// 抽選しながら表示可能かチェック
	}

	/// <summary>
	/// 指定番号の自社広告データ取得
	/// </summary>
	/// <returns></returns>
	public AppData GetNativeHouseAdData( int _no = -1 )
	{
		if( _no == -1 )
		{
			_no = imNativeHouseAdNo;
		}

		return appDataList[_no];
	}

	/// <summary>
	/// 自分の広告であるかを調べる
	/// </summary>
	/// <param name="_adNo"></param>
	/// <returns></returns>
	public bool CheckMyAd( int _adNo )
	{
		if( (int)myType == _adNo )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// アプリアイコンタイプの広告が表示可能か
	/// </summary>
	/// <param name="_adNo"></param>
	/// <param name="_showData"></param>
	/// <returns></returns>
	public bool CheckShowAppAd( int _adNo, string _showData = null )
	{
		// A null list means the cached ShowAppData, which may build its default on first read.
		// Checks run in this order: range, not this app, icon present, listed.
		if( _showData == null )
		{
			_showData = ShowAppData;
		}

		// 管理内の番号か
		if( _adNo >= (int)HouseAdType.MAX )
		{
			return false;
		}

		// 自分以外か
		if( CheckMyAd( _adNo ) )
		{
			return false;
		}

		// テクスチャが入っているか
		if( appDataList[_adNo].iconTex == null )
		{
			return false;
		}

		// ShowAppData内に番号があるか
		if( _showData.IndexOf( "," + _adNo + "," ) < 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ネイティブ広告タイプの広告が表示可能か
	/// </summary>
	/// <param name="_adNo"></param>
	/// <param name="_showData"></param>
	/// <returns></returns>
	public bool CheckShowNativeAd( int _adNo, string _showData = null )
	{
		if( _showData == null )
		{
			_showData = ShowNativeData;
		}

		// 管理内の番号か
		if( _adNo >= (int)HouseAdType.MAX )
		{
			return false;
		}

		// 自分以外か
		if( CheckMyAd( _adNo ) )
		{
			return false;
		}

		// テクスチャが入っているか
		if( appDataList[_adNo].nativeAdTex == null )
		{
			return false;
		}

		// ShowNativeData内に番号があるか
		if( _showData.IndexOf( "," + _adNo + "," ) < 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 指定番号がネイティブ広告かを調べる
	/// </summary>
	/// <param name="_adNo"></param>
	/// <returns></returns>
	public bool CheckNativeAd( int _adNo )
	{
		for ( int i = 0; i < nativeAdList.Length; ++i )
		{
			if( _adNo == nativeAdList[i] )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 引数の広告アプリURLを取得
	/// </summary>
	/// <param name="_appType"></param>
	/// <returns></returns>
	public string GetAppUrl( HouseAdType _appType = HouseAdType.MAX )
	{
		return appDataList[(int)_appType].GetUrl();
	}

	/// <summary>
	/// 訴求ホームのアプリとネイティブ広告が決まっているか
	/// </summary>
	/// <returns></returns>
	public bool IsLoaded()
	{
		return ( showRecommendAppNo != -1 && showRecommendNativeNo != -1 );
	}

	#region Line友達登録
	/// <summary>
	/// LINE友達登録済みか
	/// </summary>
	public bool LineFriendRegister
	{
		// Stored as 1 or 0 in PlayerPrefs; a missing key reads as false.
		get{ return PlayerPrefs.GetInt( PREF_LINE_FRIEND_REGISTER, 0 ) == 1; }	//!< LINE友達登録済みか取得
		set{ PlayerPrefs.SetInt( PREF_LINE_FRIEND_REGISTER, value ? 1 : 0 ); }	//!< LINE友達登録済みか設定
	}

	/// <summary>
	/// Line友達登録特典付与
	/// </summary>
	public void PresentLineFriendRegister()
	{
		// The persisted flag is set before granting, so the 1000 points are given only once.
		if( !SingletonCustom<HouseAdManager>.Instance.LineFriendRegister )
		{
			SingletonCustom<HouseAdManager>.Instance.LineFriendRegister = true;
			GameSaveData.AddHavePoint(1000, true);
			StartCoroutine(_PlayPointGetProduction());
		}
	}
	/// <summary>
	/// ポイント獲得演出再生
	/// </summary>
	/// <returns></returns>
	private IEnumerator _PlayPointGetProduction()
	{
		// Records whether the native panel was open at the start, then waits at least one frame
		// and until it is hidden. It passes 260 rather than 0 if the panel had been open.
		bool isShow = IsShowNative();

		do
		{
			yield return null;
		} while (IsShowNative() == true);

		SingletonCustom<PointGetProduction>.Instance.Play(1000, false, null, isShow ? 260f : 0f, true);
	}

	// Line友達登録のチェックと特典付与
	public void CheckShowLineFriendRegister( string _url )
	{
		// LORMERIO_LINE's GetUrl result depends on platform, so callers must build the URL the
		// same way, as AppData.GetUrl does.
		if( _url == GetAppUrl( HouseAdType.LORMERIO_LINE ) )
		{
			PresentLineFriendRegister();
		}
	}
	/// <summary>
	/// ライン友達登録用の広告表示
	/// </summary>
	private void ShowLineFriendRegister()
	{
		// Forces the native slot without the CheckShowNativeAd or nativeAdList checks. If that
		// type is not in nativeAdList, the next UpdateRecommendApp drops it and redraws.
		showRecommendNativeNo = (int)HouseAdType.LORMERIO_LINE;

		// BGのテクスチャ
		if ( adObj.adTex != null )
		{
			adObj.adTex.texture = GetNativeHouseAdData( showRecommendNativeNo).nativeAdTex;
		}

		// クリックイベント設定
		adObj.SetHouseAdClickListener( GetNativeHouseAdData( showRecommendNativeNo ) );

		// タイトル
		if( adObj.adTitle != null )
		{
			adObj.adTitle.text = GetNativeHouseAdData( showRecommendNativeNo ).appName;
		}

		// 説明
		if( adObj.adDescription != null )
		{
			adObj.adDescription.text = GetNativeHouseAdData( showRecommendNativeNo ).appDesc;
		}

		ShowRecommendNative();
	}

	/// <summary>
	/// ライン友人登録の広告チェック
	/// </summary>
	/// <returns></returns>
	public bool CheckShowLineFriendRegister()
	{
		// Runs only while unregistered and while the flag key reads 0. Each call bumps a saved
		// counter and shows the ad when the count equals FIRST_INTERVAL or is a multiple of
		// SECOND_INTERVAL. With 3 and 10, calls 3, 10, 20 and 30 show it and return true.
		if( LineFriendRegister == false)
		{
			if( PlayerPrefs.GetInt( SAVE_LINE_FLG + LINE_SHOW_NO, 0 ) == 0 )
			{
				// Keys are the base name with LINE_SHOW_NO appended. Save writes the count
				// immediately.
				PlayerPrefs.SetInt( SAVE_LINE_COUNT + LINE_SHOW_NO, PlayerPrefs.GetInt( SAVE_LINE_COUNT + LINE_SHOW_NO ) + 1);
				PlayerPrefs.Save();
				if( PlayerPrefs.GetInt( SAVE_LINE_COUNT + LINE_SHOW_NO, 0 ) == FIRST_INTERVAL
				|| PlayerPrefs.GetInt( SAVE_LINE_COUNT + LINE_SHOW_NO, 0 ) % SECOND_INTERVAL == 0 )
				{
					ShowLineFriendRegister();
					return true;
				}
			}
		}
		return false;
	}

	private string SAVE_LINE_FLG = "SAVE_REVIEW_FLG";
	private string SAVE_LINE_COUNT = "SAVE_REVIEW_COUNT";

	private int LINE_SHOW_NO = 0;
	private int FIRST_INTERVAL = 3;
	private int SECOND_INTERVAL = 10;

	
	private string PREF_LINE_FRIEND_REGISTER = "PREF_LINE_FRIEND_REGISTER";

	#endregion Line友達登録
}
