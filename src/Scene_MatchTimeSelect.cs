/*
 * Runs the match-time menu scene and, in single mode, the CPU-strength choice. OnEnable makes sure
 * the menu BGM is playing, registers LayerEnd as the current layer's close callback, shows ads,
 * sets up the strength button and hides the strength dialog. Every click handler first checks
 * IsActive, which passes only while the current layer's close callback is still LayerEnd, so
 * clicks are ignored while another layer owns it. The strength is saved under a PlayerPrefs key
 * and copied into GameSaveData, and the label, the selection frame and the button sprites are all
 * updated from that value.
 */
using UnityEngine;
using System;

public class Scene_MatchTimeSelect : MonoBehaviour 
{

	////////////////////////////////////////////////////////

	#region 変数

	[SerializeField]
	[Header("敵の強さボタン")]
	private GameObject enemyPowerButton;			// 敵の強さボタン
	[SerializeField]
	[Header("敵の強さダイアログ")]
	private GameObject enemyPowerDialog;			// 敵の強さダイアログ
	[SerializeField]
	[Header("現在設定テキスト")]
	private TMPro.TextMeshPro settingText;			// 現在設定テキスト
	[SerializeField]
	[Header("強さボタンスプライト")]
	private tk2dSlicedSprite enemyPowerBtnSprite;	// 強さボタンスプライト
	[SerializeField]
	[Header("強さボタンテキスト")]
	private tk2dSprite enemyPowerBtnText;			// 強さボタンテキスト
	[SerializeField]
	[Header("強さセレクト枠")]
	private GameObject powerSelectFrame;			// 強さセレクト枠
	[SerializeField]
	[Header("強さボタン")]
	private GameObject[] powerButton;				// 強さボタン

	/// <summary>
	/// PlayerPrefs key for the saved strength; when it is absent, WEAK is used.
	/// </summary>
	private const string PREF_SINGLE_ENEMY_STRENGTH = "PREF_SINGLE_ENEMY_STRENGTH";	// シングル時の敵の強さ

	#endregion

	////////////////////////////////////////////////////////

	#region 関数





	/**
	* 開始
	* @param  : 
	* @return : 
	*/
	private void OnEnable()
	{
		if(!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU))
		{
			// BGMが鳴っていないなら
			
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM,true);
			// Runs only when the menu BGM is not already playing, so coming back from another menu
			// does not restart it.
			SingletonCustom<AudioManager>.Instance.BgmPlay (AudioManager.BGM_INDEX.MENU,true,0.0f,0.75f,1.0f,0.0f);
			// メニューのBGM(フェードで鳴らす場合は「fadeFlag」にtrueを設定、フェード時間は「fadeTime」)
		}

		// レイヤーのクローズで戻る場所を設定
		OpenLayer ();

		// フルスクリーン広告表示
		AdManager.Instance.ShowFullScreen (0);

		// バナー広告の表示
		AdManager.Instance.ShowBanner (AdManager.BANNER_POS.BOTTOM,true);

		// 敵の強さボタン初期化
		InitEnemyPowerButton ();

		// 敵の強さダイアログの非表示
		enemyPowerDialog.SetActive (false);
	}



	/**
	 * レイヤー閉じた時のタイトルへの戻り
	 * @param  : バックキーでの戻りか
	 * @return : 
	 */
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		// シーン戻りの処理
		ReturnScene ();
	}





	/**
	 * シーン戻りの処理
	 * @param  : 
	 * @return : 
	 */
	private void ReturnScene()
	{
		// シーンの切り替えを開始
		SingletonCustom<SceneManager> .Instance.NextScene (SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
	}





	/**
	 * レイヤーオープン
	 * @param  : 
	 * @return : 
	 */
	private void OpenLayer()
	{
		// レイヤーのクローズで戻る場所を設定
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack (LayerEnd);
	}





	/**
	 * アクティブか
	 * @param  : 
	 * @return : 
	 */
	private bool IsActive()
	{
		// レイヤ毎のクローズ処理が「LayerEnd」のものと違うなら
		if (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack () != LayerEnd)
		{
			// Delegate equality compares the target and the method, so this is true only while
			// this instance's LayerEnd is the registered callback.
			return false;
		}

		return true;
	}





	/**
	 * 選択試合時間 1P,2Pボタン
	 * @param  : 
	 * @return : 
	 */
	public void ClickMatchTimeBtn (int _no)
	{
		// アクティブでないなら
		if (!IsActive ())
		{
			// The selected index is saved before the scene change and is not range-checked here.
			return;
		}

		// 選択している試合時間の設定
		GameSaveData.SetSelectMatchTimeIndex (_no);

		// シーンを変更
		SingletonCustom<SceneManager> .Instance.NextScene (SceneManager.SceneType.SCHOOL_EDIT_SELECT, LoadingManager.FADE_TYPE.OUT, false);

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}





	/**
	 * 決定ボタン
	 * @param  : 
	 * @return : 
	 */
	public void ClickDecisionBtn()
	{
		// アクティブでないなら
		if (!IsActive ())
		{
			return;
		}

		// シーンを変更
		SingletonCustom<SceneManager> .Instance.NextScene (SceneManager.SceneType.ITEM_SELECT, LoadingManager.FADE_TYPE.OUT, false);

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}





	/**
	 * タイトルボタン
	 * @param  : 
	 * @return : 
	 */
	public void ClickTitleBtn()
	{

		// アクティブでないなら
		if (!IsActive ())
		{
			// Title returns share ReturnScene with the layer-close path, so both lead to the same
			// scene change.
			return;
		}

		// シーン戻りの処理
		ReturnScene ();

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}










	/**
	 * 敵の強さボタン初期化
	 * @param  : 
	 * @return : 
	 */
	private void InitEnemyPowerButton()
	{
		// The button is shown only in single mode; in other modes the early return leaves its
		// sprites as they were.
		enemyPowerButton.SetActive(GameSaveData.CheckSelectMainGameMode (GameSaveData.MainGameMode.SINGLE));

		if (!GameSaveData.CheckSelectMainGameMode (GameSaveData.MainGameMode.SINGLE)) 
		{
			// シングルじゃない
			return;
		}

		// Reads the saved strength, with WEAK as the default, and pushes it into GameSaveData
		// before the sprites are chosen.
		int enemyStrength = PlayerPrefs.GetInt (PREF_SINGLE_ENEMY_STRENGTH, (int)GameSaveData.CpuStrenght.WEAK);
		GameSaveData.SetCpuStrength(enemyStrength, true);
		// 敵の強さボタン

		switch (enemyStrength)
		{
		// とても弱い
		case (int)GameSaveData.CpuStrenght.POOR:
			// Each strength level sets a matching text sprite and background sprite; a value that
			// matches no case leaves both unchanged.
			enemyPowerBtnText.SetSprite ("font_enemy_noob");
			enemyPowerBtnSprite.SetSprite("underlay59");
			break;

		// 弱い
		case (int)GameSaveData.CpuStrenght.WEAK:
			enemyPowerBtnText.SetSprite ("font_enemy_weak");
			enemyPowerBtnSprite.SetSprite("underlay60");
			break;

		// 普通
		case (int)GameSaveData.CpuStrenght.NORMAL:
			enemyPowerBtnText.SetSprite ("font_enemy_normal");
			enemyPowerBtnSprite.SetSprite("underlay61");
			break;

		// 強い
		case (int)GameSaveData.CpuStrenght.STRONG:
			enemyPowerBtnText.SetSprite ("font_enemy_strong");
			enemyPowerBtnSprite.SetSprite("underlay62");
			break;

		// とても強い
		case (int)GameSaveData.CpuStrenght.VERY_STRONG:
			enemyPowerBtnText.SetSprite ("font_enemy_very_strong");
			enemyPowerBtnSprite.SetSprite("underlay63");
			break;
		}
	}





	/**
	 * 敵の強さボタン押した時
	 * @param  : 
	 * @return : 
	 */
	public void ClickEnemyPowerBtn()
	{
		// アクティブでないなら
		if (!IsActive ())
		{
			return;
		}

		// Stays empty if the strength matches no case, and in that case the confirmation message
		// below is built with an empty name.
		string powerStr = string.Empty;

		// 現在設定テキスト
		switch (GameSaveData.GetCpuStrength ())
		{
		// とても弱い
		case (int)GameSaveData.CpuStrenght.POOR:
			settingText.text = "現在は「<color=#FFFF00>とても弱い</color>」に" + System.Environment.NewLine + "設定されています";
			powerStr = "とても弱い";
			break;

		// 弱い
		case (int)GameSaveData.CpuStrenght.WEAK:
			settingText.text = "現在は「<color=#FFFF00>弱い</color>」に" + System.Environment.NewLine + "設定されています";
			powerStr = "弱い";
			break;
		// 普通
		case (int)GameSaveData.CpuStrenght.NORMAL:
			settingText.text = "現在は「<color=#FFFF00>普通</color>」に" + System.Environment.NewLine + "設定されています";
			powerStr = "普通";
			break;

		// 強い
		case (int)GameSaveData.CpuStrenght.STRONG:
			settingText.text = "現在は「<color=#FFFF00>強い</color>」に" + System.Environment.NewLine + "設定されています";
			powerStr = "強い";
			break;

		// とても強い
		case (int)GameSaveData.CpuStrenght.VERY_STRONG:
			settingText.text = "現在は「<color=#FFFF00>とても強い</color>」に" + System.Environment.NewLine + "設定されています";
			powerStr = "とても強い";
			break;
		}

		// 枠を移動する
		powerSelectFrame.transform.parent = powerButton [GameSaveData.GetCpuStrength ()].transform;
		powerSelectFrame.transform.SetLocalPositionY (8.1f);

		// 敵の強さダイアログがアクティブなら
		if (enemyPowerDialog.activeSelf)
		{
			// 敵の強さボタン初期化
			InitEnemyPowerButton();
			// A press while the dialog is open acts as a confirm: the button is refreshed from
			// PlayerPrefs, a message dialog opens, and its callback hides enemyPowerDialog. A
			// press while the dialog is closed only opens it.
			SingletonCustom<DM>.Instance.OpenDialog (new object[]{ DM.PARAM_LIST.DIALOG_TEXT, "「" + powerStr + "」に" + System.Environment.NewLine + "設定されました", DM.PARAM_LIST.CALL_BACK, (System.Action)CallBackCloseEnemyPowerDialog });
		}
		else
		{
			// 敵の強さダイアログの表示
			enemyPowerDialog.SetActive(true);
		}

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}




	/**
	 * ダイアログ側でのコールバック登録を閉じる
	 * @param  : 
	 * @return : 
	 */
	private void CallBackCloseEnemyPowerDialog()
	{
		// Called by the message dialog when it closes, so enemyPowerDialog stays open until then.
		enemyPowerDialog.SetActive(false);
	}





	/**
	 * 敵の強さ設定ボタン押した時
	 * @param  : 
	 * @return : 
	 */
	public void ClickEnemyPowerSettingBtn(int _no)
	{
		// アクティブでないなら
		if (!IsActive ())
		{
			return;
		}

		// Sets the in-game strength and saves it, so InitEnemyPowerButton later reads the same
		// value back.
		GameSaveData.SetCpuStrength(_no, true);

		PlayerPrefs.SetInt(PREF_SINGLE_ENEMY_STRENGTH, _no);

		// 現在設定テキスト
		switch (GameSaveData.GetCpuStrength ())
		{
		// とても弱い
		case (int)GameSaveData.CpuStrenght.POOR:
			settingText.text = "現在は「<color=#FFFF00>とても弱い</color>」に" + System.Environment.NewLine + "設定されています";
			break;

		// 弱い
		case (int)GameSaveData.CpuStrenght.WEAK:
			settingText.text = "現在は「<color=#FFFF00>弱い</color>」に" + System.Environment.NewLine + "設定されています";
			break;
		// 普通
		case (int)GameSaveData.CpuStrenght.NORMAL:
			settingText.text = "現在は「<color=#FFFF00>普通</color>」に" + System.Environment.NewLine + "設定されています";
			break;

		// 強い
		case (int)GameSaveData.CpuStrenght.STRONG:
			settingText.text = "現在は「<color=#FFFF00>強い</color>」に" + System.Environment.NewLine + "設定されています";
			break;

		// とても強い
		case (int)GameSaveData.CpuStrenght.VERY_STRONG:
			settingText.text = "現在は「<color=#FFFF00>とても強い</color>」に" + System.Environment.NewLine + "設定されています";
			break;
		}

		// 枠を移動する
		powerSelectFrame.transform.parent = powerButton [_no].transform;
		// Same frame placement as in ClickEnemyPowerBtn, but indexed by _no directly.
		powerSelectFrame.transform.SetLocalPositionY (8.1f);

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}





	#endregion

}
