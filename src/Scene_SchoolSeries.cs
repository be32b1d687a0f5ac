/*
 * Drives a promotional screen that shows a bottom banner ad, animates a speech-bubble object and a
 * row of app panels in when enabled, and then shakes one random panel at random intervals. Each
 * panel button opens a store page half a second after the click and swaps the language parameter
 * when English is selected. OnEnable registers LayerEnd as the current layer's close callback.
 * IsActive compares against that callback, so most handlers react only while this screen's
 * callback is the current one. Closing the layer or pressing return loads the title scene with a
 * fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_SchoolSeries : MonoBehaviour
{
	/// <summary>
	/// The numeric values index appUrl, so the order here must match the order of that array, and a
	/// new member needs a URL at the same position.
	/// </summary>
	public enum APP_TYPE
	{
		DROP_ERASER = 0,					//スクイッチゴム飛ばし
		ERASER_PARTY,						//けしゴムパーティ
		TABLETENNIS_ON_DESK,				//机の上で卓球
		BASEBALL_ON_DESK,					//机の上で野球
		GOLF_ON_DESK,						//机の上でゴルフ
		RULER_BATTLE,						//2人で交互に定規を使ってとばしてからのバトルゲーム
		CHALK_DASH_DX,						//玄関でチョークダッシュ
		BOWLING_ON_DESK,
	}

	//========================================
	// 定数
	//========================================

	//========================================
	// シリアライズ変数
	//========================================
	[SerializeField][Header("広告パネル")]				private tk2dButtonController[]		appPanel = null;

	//========================================
	// メンバ変数
	//========================================
	private float	vibrationInterval	=	default;
	/// <summary>
	/// Index of the panel chosen for the latest shake; it is overwritten on every shake.
	/// </summary>
	private int		vibrationNo			=	default;
	/// <summary>
	/// Stays false for the first four seconds after each enable, which keeps Update from shaking
	/// panels while the entry tweens run.
	/// </summary>
	private bool	isApperPanel		=	default;
	/// <summary>
	/// Lower bound of the pause between shakes; Update picks each pause between this and 1.5 times
	/// it, so 5 to 7.5 seconds.
	/// </summary>
	private float	VIBRATION_INTERVAL	=	5f;
	[SerializeField][Header("吹き出し")]	private GameObject	linesObj		=	default;

	//住所
	private string			urlString			= default;

	//リンク
	private string[]	appUrl			=	new string[]	{	"market://details?id=jp.co.dravito.lormerio.droperaser&hl=ja",
																"market://details?id=jp.co.dravito.lormerio.eraserparty&hl=ja",
																"market://details?id=jp.co.dravito.lormerio.tabletennisondesk&hl=jp",
																"market://details?id=jp.co.dravito.lormerio.baseballondesk&hl=jp",
																"market://details?id=jp.co.dravito.lormerio.golfondesk&hl=jp",
																"market://details?id=jp.co.dravito.lormerio.rulerbattle&hl=jp",
																"market://details?id=com.lormerio.chalkdashdx&hl=jp",
																"market://details?id=jp.co.dravito.lormerio.bowlingondesk&hl=jp",
															};

	//========================================
	// プロパティ
	//========================================
	
	//========================================
	// デリゲート
	//========================================

	//========================================
	// パブリック関数
	//========================================

	//========================================
	// プライベート関数
	//========================================
	/// <summary>
	/// レイヤー終了時コールバック
	/// </summary>
	/// <param name="_closeType"></param>
	void LayerEnd( SceneManager.LayerCloseType _closeType )
	{
		// Closing the layer reuses the return-button path, so it passes through the same IsActive
		// guard and plays the same sound.
		ClickReturnBtn();
	}

	/// <summary>
	/// ダイアログレイヤー展開
	/// </summary>
	void OpenLayer()
	{
		// After this call IsActive returns true until another callback replaces this one as the
		// current layer's close callback.
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
	}

	/// <summary>
	/// アクティブの判定をする
	/// </summary>
	/// <returns></returns>
	bool IsActive()
	{
		// Delegate equality compares both target and method, so this matches only this instance's
		// LayerEnd.
		return ( SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd );
	}

	//========================================
	// コルーチン
	//========================================

	//========================================
	// イベント関数
	//========================================
	void OnEnable()
	{
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, true );

		// Stopping the tweens first lets a re-enable restart from zero scale instead of from the
		// middle of the pulsing loop.
		iTween.Stop( linesObj );
		linesObj.transform.SetLocalScale( 0f, 0f, 1f );

		iTween.ScaleTo( linesObj, iTween.Hash 
		(		
			iTween.PARAM_LIST.IS_LOCAL, true,
			iTween.PARAM_LIST.X, 1f,
			iTween.PARAM_LIST.Y, 1f,
			iTween.PARAM_LIST.TIME, 1f,
			iTween.PARAM_LIST.DELAY, 0.25f
		) );

		// 0.25 s delay plus 1 s grow time, so the pulsing loop starts just as the grow-in ends.
		StartCoroutine( _LinesObjScaling( 0.25f + 1f ) );

		// Each panel starts 0.1 s after the previous one: panel 0 at 0.25 s, panel 3 at 0.55 s.
		for( int i=0; i < appPanel.Length; i ++ )
		{
            iTween.Stop( appPanel[i].gameObject );
			// Alpha is set to zero so the ColorTo below fades the panel in to opaque white.
			appPanel[i].ColorA = 0f;
			appPanel[i].transform.SetEulerAnglesY( 0f );
			appPanel[i].transform.SetEulerAnglesZ( 0f );
			appPanel[i].transform.SetLocalScale( 1f, 1f, 1f );

            iTween.ColorTo( appPanel[i].gameObject, iTween.Hash
			(
				iTween.PARAM_LIST.COLOR , new Color( 1f, 1f, 1f, 1f ),
				iTween.PARAM_LIST.TIME , 1.0f,
				iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack ,
				iTween.PARAM_LIST.DELAY, 0.25f + ( 0.1f * i )
			) );

			// RotateFrom jumps to the offset Y angle and tweens back to the current rotation, so
			// each panel turns into place.
			iTween.RotateFrom( appPanel[i].gameObject, iTween.Hash
			(
				iTween.PARAM_LIST.IS_LOCAL, true, 
				iTween.PARAM_LIST.Y , appPanel[i].transform.localRotation.y + 180f,
				iTween.PARAM_LIST.TIME , 1.0f,
				iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack ,
				iTween.PARAM_LIST.DELAY, 0.25f + ( 0.1f * i )
			) );
        }

		OpenLayer();

		isApperPanel = false;
		// With n panels the entry tweens end at 1.25 + 0.1 × (n − 1) seconds, and shaking starts
		// only after four seconds.
		StartCoroutine( _OnApperPanel( 4f ) );
	}

	IEnumerator _LinesObjScaling( float _delay )
	{
		yield return new WaitForSeconds( _delay );

		// Ping-pong loops between the current scale of 1 and 1.1 without end; the loop stops only
		// at the iTween.Stop in OnEnable.
		iTween.ScaleTo( linesObj, iTween.Hash 
		(		
			iTween.PARAM_LIST.IS_LOCAL, true,
			iTween.PARAM_LIST.X, 1.1f,
			iTween.PARAM_LIST.Y, 1.1f,
			iTween.PARAM_LIST.TIME, 1f,
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInOutSine,
			iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.pingPong
		) );
	}

	IEnumerator _OnApperPanel( float _delay )
	{
		yield return new WaitForSeconds( _delay );

		isApperPanel = true;
	}

	void Update()
	{
		if( isApperPanel )
		{
			if( vibrationInterval <= 0 )
			{
				// The integer overload excludes the upper bound, so the index stays within the
				// array; with no panels it returns 0 and the indexing below throws.
				vibrationNo = Random.Range( 0, appPanel.Length );
				// Any running shake is stopped and Z is reset to zero so that repeated shakes
				// don't leave a growing tilt.
				iTween.Stop( appPanel[vibrationNo].gameObject );

				appPanel[vibrationNo].transform.SetLocalEulerAnglesZ( 0f );

				//バイブぅレーションエフェクトを加える
				iTween.ShakeRotation( appPanel[vibrationNo].gameObject, iTween.Hash
				(
					iTween.PARAM_LIST.IS_LOCAL, true,	
					iTween.PARAM_LIST.Z, 5f,
					iTween.PARAM_LIST.TIME, 1f
				) );

				// The float overload includes both ends, so the next pause is any value from 5 to
				// 7.5 seconds.
				vibrationInterval = Random.Range( VIBRATION_INTERVAL, VIBRATION_INTERVAL * 1.5f );
			}
			else
			{
				// The countdown runs only while isApperPanel is true, so time before the panels
				// settle doesn't count.
				vibrationInterval -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// けしゴムパーティボタンが押された
	/// </summary>
	public void ClickEraserPartyBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		// The sound plays now; the URL opens 0.5 s later inside _OpenURL.
		StartCoroutine( _OpenURL( APP_TYPE.ERASER_PARTY ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 	2人で交互に定規を使ってとばしてからのバトルゲームボタンが押された	
	/// </summary>
	public void ClickRulerBattleBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.RULER_BATTLE ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 机の上でゴルフボタンが押された
	/// </summary>
	public void ClickGolfOnDeskBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.GOLF_ON_DESK ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	///玄関でチョークダッシュボタンが押された
	/// </summary>
	public void ClickChalkDashDxBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.CHALK_DASH_DX ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	///スクイッチゴム飛ばしボタンが押された
	/// </summary>
	public void ClickDropEraserBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.DROP_ERASER ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 机の上で卓球ボタンが押された
	/// </summary>
	public void ClickTableTennisOnDeskBtn()
	{
		// This handler and the baseball one check the scene fade flag instead of IsActive, so they
		// ignore clicks only during a fade, not when another layer is on top.
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.TABLETENNIS_ON_DESK ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}
	
	/// <summary>
	/// 机の上で野球ボタンが押された
	/// </summary>
	public void ClickBaseBallOnDeskBtn()
	{
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.BASEBALL_ON_DESK ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 机の上でボウリングボタンが押された
	/// </summary>
	public void ClickBowlingOnDeskBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		StartCoroutine( _OpenURL( APP_TYPE.BOWLING_ON_DESK ) );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// URLを開く
	/// </summary>
	/// <param name="_app"></param>
	IEnumerator _OpenURL( APP_TYPE _app )
	{
		yield return new WaitForSeconds( 0.5f);
		// The enum value casts straight to the array index, for example RULER_BATTLE gives 5.
		urlString = appUrl[(int)_app];
		if( Define.IsEnglishLanguage() )
		{
			// Only entries containing "hl=jp" change; the first two entries use "hl=ja" and are
			// left as they are.
			urlString = urlString.Replace( "hl=jp", "hl=en" );
		}
		Application.OpenURL( urlString );
	}

	/// <summary>
	/// 学校シリーズ画面終了ボタンが押された
	/// </summary>
	public void ClickReturnBtn()
	{
		if( !IsActive() )
		{
			return;
		}

		// Loads the title scene with a fade-out; the sound is requested after the scene change
		// starts.
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}
}
