/*
 * Drives a native-ad panel with a timed loading phase. LoadStart makes the panel the top scene
 * layer, picks a random 5–7 s duration (0.1 s under the debug check) and a random gauge curve,
 * greys the start button and, if set, spins the roulette for the same time. Update moves the gauge
 * along the curve; at the end it switches the start button to its active sprites with a pulsing
 * scale and swaps the loading headlines for the finished ones. ClickStart then runs the stored
 * callback. HouseAdManager fills the text, image and click handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NativeAdManager : MonoBehaviour
{
	[HeaderAttribute("タイトル")]
	public Text adTitle;                    //!< 広告のタイトル

	[HeaderAttribute("説明")]
	public Text adDescription;              //!< 広告の説明

	[HeaderAttribute("画像")]
	public RawImage adTex;              //!< IconImage

	
	[SerializeField]
	[Header("ゲージ画像")]
	public Image gaugeTex;                      // ロード用ゲージ
	private float LOAD_TIME = 0.0f;                 // ロード時間

	private float loadTime = 0.0f;              // ロード中
	private bool isLoad = false;                // ロード中か
	private System.Action callBack;             // スタートボタン用のコールバック
	private int animetionCarveNo = 0;

	[SerializeField]
	[HeaderAttribute("ネイティブオブジェクト")]
	private GameObject nativeObj;

	[SerializeField]
	[Header("先行後攻ルーレット")]
	private TurnOrderRouletteManager rouletteManager;

	[SerializeField]
	private List<AnimationCurve> animetionCarve = new List<AnimationCurve>();

	[HeaderAttribute("広告ボタン")]
	public Image    adButton;                       //!< 広告ボタン

	void OnDisable()
	{
		 CancelInvoke();
	}

	/// <summary>
	/// Does nothing itself; it is registered as the layer close callback and is the marker that
	/// IsActive compares against.
	/// </summary>
	private void LayerEnd( SceneManager.LayerCloseType _closeType )
	{
	}

	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
	}

	private bool IsActive()
	{
		if( SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd )
		{
			return true;
		}

		return false;
	}

	void Update()
	{
		if( isLoad == true )
		{
			loadTime += Time.deltaTime;

			// LoadStart sets LOAD_TIME in the same call that raises isLoad, so the elapsed time is
			// always measured against that load's duration, and it is clamped on finishing.
			if( loadTime >= LOAD_TIME )
			{
				loadTime = LOAD_TIME;
				isLoad = false;
				
				if ( startButton != null )
				{
					colorTemp = ColorPalet.white;

					startButton.color = colorTemp;
					startButtonText.color = colorTemp;
					startButton.sprite = startTex[1];
					startButtonText.sprite = startText[1];
					// Pulses between scale 1 and 1.1 every 0.5 s until the next LoadStart stops
					// the "scale" tween.
					iTween.ScaleTo( startButton.gameObject, iTween.Hash( "x", 1.1, "y", 1.1, "time", 0.5f, "islocal", true, "EaseType", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong ));
				}

				if ( loadingTextNow != null )
				{
					loadingTextNow.gameObject.SetActive(false);                    // ローディングが終わったら非表示
					headLineNow.gameObject.SetActive(false);                       // ローディングが終わったら非表示
				}
				if ( loadingTextEnd != null )
				{
                    loadingTextEnd.gameObject.SetActive(true);                     // ローディングが終わったら表示
                    headLineEnd.gameObject.SetActive(true);                        // ローディングが終わったら表示
                }

                if ( gaugeTex != null )
                {
                    gaugeTex.fillAmount = 1.0f;
                }
			}
			else
            {
                if ( gaugeTex != null )
                {
                    // The gauge follows the chosen curve at the elapsed fraction: 3 s into a 6 s
                    // load evaluates the curve at 0.5.
                    gaugeTex.fillAmount = animetionCarve[animetionCarveNo].Evaluate( loadTime / LOAD_TIME );
                }
            }
		}
	}

	[SerializeField]
	[Header("スタートボタン")]
	private Image startButton;                      //!< 自社広告を見たら開始するボタン

	[SerializeField]
	[Header("差し替え用スタートボタン画像")]
	private Sprite[] startTex;						// スタートボタンの差し替え用の画像

	[SerializeField]
	[Header("スタートボタンテキスト画像")]
	private Image startButtonText;                    // スタートボタン上の文字
	[SerializeField]
	[Header("差し替え用スタートボタンテキスト")]
	private Sprite[] startText;						// スタートボタンテキストの差し替え用の画像

	[SerializeField]
	[Header("ロードテキスト(読込中)")]
    private Image loadingTextNow;                 // ローディング中の表示(見出し文と画像)

	[SerializeField]
	[Header("ロードテキスト(読込完了)")]
    private Image loadingTextEnd;                 // ローディングが終わった時の表示(見出し文と画像)

	[SerializeField]
	[Header("見出し背景(読込中)")]
    private Image headLineNow;                      // ローディング中の背景

	[SerializeField]
	[Header("見出し背景(読込完了)")]
    private Image headLineEnd;                      // ローディングが終わった時の背景

	private int houseAdNo;                          // 読み込んだデータの番号
	private System.Action adClickEvent;
	private Color colorTemp;

	#region 閉じる

	//閉じる
	public void ClickClose()
	{
		Show( false, false );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );  // SE再生
	}
	#endregion	// 閉じる

	#region 開始ボタン

	/// <summary>
	/// ロード開始
	/// </summary>
	/// <param name="_callBack"></param>
	public void LoadStart( System.Action _callBack = null )
	{
		callBack = _callBack;
		// Registers the layer only when not already on top, so repeated loads don't stack the same
		// callback.
		if( !IsActive() )
		{
			OpenLayer();                // ロード中～開始ボタンはこのパネルが最前面
		}
		loadTime = 0.0f;                // ロードタイムをリセット
		isLoad = true;                  // ロード中のフラグを立てる
		if( DebugManager.Instance.IsDebug( DebugManager.DEBUG_TYPE.MAX ) )
		{
			LOAD_TIME = 0.1f;
		}
		else
		{
			LOAD_TIME = UnityEngine.Random.Range( 5.0f, 7.0f );  // ロード時間をランダムで設定
		}

		animetionCarveNo = Random.Range( 0, animetionCarve.Count );


		// 開始ボタン(ローディング中はグレー&ロード完了後は点滅)
		iTween.Stop( startButton.gameObject, "scale" );
		colorTemp = ColorPalet.gray;
		
		startButton.color = colorTemp;
		startButtonText.color = colorTemp;
		startButton.sprite = startTex[0];
		startButtonText.sprite = startText[0];
		startButton.transform.localScale = Vector3.one;

		loadingTextEnd.gameObject.SetActive(false);                    // ローディング中は非表示
		headLineEnd.gameObject.SetActive(false);                       // ローディング中は非表示
		loadingTextNow.gameObject.SetActive(true);                     // ローディング中は表示
		headLineNow.gameObject.SetActive(true);                        // ローディング中は表示

		if( rouletteManager != null )
		{
			rouletteManager.StartRoulette( LOAD_TIME );         // ルーレット回す
		}
	}
	#endregion // 開始ボタン

	/// <summary>
	/// 表示/非表示
	/// </summary>
	/// <param name="_flg"></param>
	public void Show( bool _flg = true, bool _openLayer = false )
	{
		// Whatever _flg is, the gauge and headlines go back to their loading state.
		if( gaugeTex != null )
		{
			gaugeTex.fillAmount = 0.0f;                  // ゲージをリセット
		}

		if (loadingTextNow != null)
		{
			loadingTextNow.gameObject.SetActive(true);                     // ローディング中は表示
			headLineNow.gameObject.SetActive(true);                        // ローディング中は表示
		}

		if (loadingTextEnd != null)
		{
			loadingTextEnd.gameObject.SetActive(false);                    // ローディング中は非表示
			headLineEnd.gameObject.SetActive(false);                       // ローディング中は非表示
		}

		gameObject.SetActive( _flg );

		// Hiding while this panel is topmost calls CloseComplete to return to the layer below.
		// Hiding while another layer is on top leaves the layers untouched.
		if( _openLayer )
		{
		 	OpenLayer();
		}
		else if( !_flg && IsActive() )
		{
			SingletonCustom<SceneManager>.Instance.CloseComplete();	// 閉じたら下のレイヤーに戻す
		}

		// nativeObj is reactivated on both show and hide.
		SetNativeObjActive( true );

		// The bottom banner is shown while the panel is hidden and hidden while it is shown.
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, !_flg );
	}

	/// <summary>
	/// ネイティブ広告を生存させるオブジェクトの表示/非表示
	/// </summary>
	/// <param name="_isActive"></param>
	public void SetNativeObjActive( bool _isActive )
	{
		if ( nativeObj != null )
		{
			nativeObj.SetActive( _isActive );
		}
	}

	public bool IsShow()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// スタートボタン押した時の処理
	/// </summary>
	public void ClickStart()
	{
		// Accepted only when the panel owns the top layer and loading has finished, which is when
		// loadingTextEnd is active.
		if( IsActive() == false )
		{
			return;
		}

		if( loadingTextEnd.gameObject.activeSelf == false )
		{
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );  // SE再生

		StartCoroutine( _CallBack() );
	}
	public IEnumerator _CallBack()
	{
		// If the panel is deactivated during this wait, Unity stops the coroutine and callBack
		// does not run.
		yield return new WaitForSeconds( 0.15f );
		if( callBack != null )
		{
			callBack();
		}
	}

	/// <summary>
	/// ネイティブ広告クリックイベント設定
	/// </summary>
	public void SetHouseAdClickListener( HouseAdManager.AppData _data )
	{
		// クリックイベント設定
		Debug.Log( "自社広告用クリックイベント設定" );

		if ( adTex != null )
		{
			// Removing earlier listeners means a click opens only the latest app. AppData is a
			// struct, so each lambda keeps this call's copy.
			adTex.GetComponent<Button>().onClick.RemoveAllListeners();
			adTex.GetComponent<Button>().onClick.AddListener(() =>
			{
				Debug.Log( "クリック" );

				// The image opens the URL at once, without the top-layer gate, sound or delay used
				// for adButton.
				Application.OpenURL( _data.GetUrl() );					// アプリストアへ飛ばす
				SingletonCustom<HouseAdManager>.Instance.CheckShowLineFriendRegister( _data.GetUrl() );
			});
		}
        if (adButton != null)
        {
            adButton.GetComponent<Button>().onClick.RemoveAllListeners();
            adButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log("クリック");

                ClickCheck( _data.GetUrl() );
            });
        }

    }

    /// <summary>
    /// 広告ボタン処理
    /// </summary>
    /// <param name="_url"></param>
    public void ClickCheck(string _url)
    {
        if (IsActive() == false)
        {
            return;
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);  // SE再生

        StartCoroutine(_ClickCheck(_url));
    }
    private IEnumerator _ClickCheck(string _url)
    {
        // Opens the URL 0.4 s after the click sound, then checks it for the LINE reward.
        yield return new WaitForSeconds(0.4f);
        Application.OpenURL(_url);
        SingletonCustom<HouseAdManager>.Instance.CheckShowLineFriendRegister(_url);
    }
}
