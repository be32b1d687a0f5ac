/*
 * Runs a quit-confirmation dialog. Show(true/false) toggles the anchor object and, only when the
 * state actually changes, copies the texture and URL stored by SetHouseAdData into the visible
 * image and into the URL that ClickAdBtn opens. A 0.1-second cooldown counts down in Update and
 * restarts on each change, which throttles toggling. Escape, Hide, the cancel button and OnDisable
 * all close the dialog through Show(false).
 */
using UnityEngine;
using UnityEngine.Events;//UnityAction
using UnityEngine.UI;

//ゲーム終了時ダイアログの処理
public class AppQuitDialog : MonoBehaviour
{
	[SerializeField]
	[Header("ダイアログアンカー")]
	private GameObject dialogAnchor = null;		// ダイアログをかぶせるアンカー

	[SerializeField]
	[Header("広告画像")]
	private RawImage adImage = null;		// 画像

	private string	showAdUrl;			// ストアURL

	private	bool	isShow;				// 表示中か

	private	Texture	adTex;				// 画像データ
	private string	adUrl;				// URLデータ

	[SerializeField]
	[Header("ボタン")]
	private Button[] btnTex;			// ボタンデータ

	[SerializeField]
	[Header("ボタンテキスト")]
	private Text[] btnText;				// ボタンテキスト

	private float pushInterval = 0.1f;

	private void Update()
	{
		pushInterval -= Time.deltaTime;

		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Show( false );
		}
	}

	public void Show( bool _show )
	{
		// Show is ignored while the cooldown is positive, including the first 0.1 s after the
		// component loads, because pushInterval starts at 0.1.
		if( pushInterval > 0.0f )
		{
			return;
		}

		if( isShow == !_show )
		{
			dialogAnchor.SetActive( _show );		// アンカーをアクティブに
			isShow = _show;

			adImage.texture = adTex;
			showAdUrl = adUrl;

			pushInterval = 0.1f;
		}
	}

	private void OnDisable()
	{
		Show( false );
	}

	public void Hide()
	{
		Show( false );
	}

	/// <summary>
	/// 広告データ設定
	/// </summary>
	/// <param name="_tex"></param>
	/// <param name="_url"></param>
	public void  SetHouseAdData( Texture _tex, string _url )
	{
		adTex = _tex;
		adUrl = _url;
	}

	//広告ボタンを押したときの処理
	public void ClickAdBtn()
	{
		Debug.Log("ClickAdBtn");
		Application.OpenURL( showAdUrl );
		SingletonCustom<HouseAdManager>.Instance.CheckShowLineFriendRegister( showAdUrl );
	}

	//キャンセルボタンを押したときの処理
	public void ClickCancelBtn()
	{
		Debug.Log("ClickCancelBtn");
		Hide();
	}

	//アプリ終了ボタンを押したときの処理
	public void ClickAppQuitBtn()
	{
		Debug.Log("ClickAppQuitBtn");
		Application.Quit();
	}
}
