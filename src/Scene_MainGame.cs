/*
 * Drives the main game scene as states built on StateBaseClass. Resume sets up the banner, music,
 * enemy data and the game managers. The main state then ticks those managers in a fixed order
 * until MainGameManager calls back to enter the end states, which load the result screen. Pause
 * and result screens are instantiated from Resources under uiAnchor. Buttons act only while
 * SceneManager's current close callback is this scene's, and a block of debug handlers edits
 * static tuning values and reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class Scene_MainGame : StateBaseClass {

	/// <summary>
	/// Created on the first pause click and reused after that; while its IsShow is true, StateMain
	/// skips every update.
	/// </summary>
	PauseManager pauseManager = null;

	[SerializeField]
	[Header("UIアンカー")]
	private Transform uiAnchor = null;

	/// <summary>
	/// Recorded when the app goes to the background in network mode and compared on return.
	/// </summary>
	private DateTime saveTime;
	/// <summary>
	/// It is never cleared here, so the disconnect dialog opens at most once per scene instance.
	/// </summary>
	private bool isShowCutNetworkDialog = false;

	public override void Resume() {
		base.Resume ();

		// Registers LayerEnd so that IsActive can tell whether this scene's layer is the current
		// one.
		OpenLayer ();

		// バナー表示
		if (GameSaveData.GetSelectMainGameMode () != GameSaveData.MainGameMode.MULTI) {
			// Every mode except MULTI passes true for the bottom banner; MULTI passes false.
			AdManager.Instance.ShowBanner (AdManager.BANNER_POS.BOTTOM, true);
		} else {
			AdManager.Instance.ShowBanner (AdManager.BANNER_POS.BOTTOM, false);
		}

		// BGM再生
		if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying (AudioManager.BGM_INDEX.MAIN_GAME)) {
			// Music restarts only if the main game track is not already playing, so a track that
			// is running is not cut.
			SingletonCustom<AudioManager>.Instance.BgmStop (AudioManager.BGM_INDEX.MAX_NUM, true);
			SingletonCustom<AudioManager>.Instance.BgmPlay (AudioManager.BGM_INDEX.MAIN_GAME, true, 0.0f, 0.75f);
		}

		if (GameSaveData.CheckSelectMainGameMode (GameSaveData.MainGameMode.SINGLE)) {
			SchoolData.CreateEnemyData (-1);
		}

		// 各初期化
		SingletonCustom<ControllerManager>.Instance.Init ();
		SingletonCustom<FieldManager>.Instance.Init ();
		SingletonCustom<BallManager>.Instance.Init ();
		SingletonCustom<CharacterNameManager>.Instance.Init ();
		SingletonCustom<MainCharacterManager>.Instance.Init ();
		// The callback switches to the game-end states, so the result screen opens when
		// MainGameManager invokes it.
		SingletonCustom<MainGameManager>.Instance.Init (delegate () { SetState (StateGameEndInit, StateGameEnd); });
		SingletonCustom<GameUiManager>.Instance.Init ();

		// Set last, so the start state runs only after every manager above has been initialised.
		SetState (StateStartInit, StateStart);
	}

	/// <summary>
	/// ステートのメソッド
	/// </summary>

	// 初期化ステート
	private void StateStartInit() {
	}

	// 通常ステート
	private void StateStart() {
		// The start states do no work of their own and move straight on to the main state.
		SetState (StateMainInit, StateMain);
	}

	// 初期化ステート
	private void StateMainInit() {
	}

	// 通常ステート
	private void StateMain() {
		// ポーズ中は処理停止
		if (pauseManager != null && pauseManager.IsShow ()) { return; }

		// 各処理アップデート

		SingletonCustom<ControllerManager>.Instance.UpdateMethod ();
		// These run after ControllerManager in the same call, so the characters, ball, game
		// manager and field act on this frame's controller update, in that order.
		SingletonCustom<MainCharacterManager>.Instance.UpdateMethod ();
		SingletonCustom<BallManager>.Instance.UpdateMethod ();
		SingletonCustom<MainGameManager>.Instance.UpdateMethod ();
		SingletonCustom<FieldManager>.Instance.UpdateMethod ();
	}

	// 終了初期化
	private void StateGameEndInit() {
		// Loads the ResultManager prefab and parents it under uiAnchor at this object's position;
		// the cast assumes the asset is a GameObject with a ResultManager component.
		ResultManager resultManager = (Instantiate (Resources.Load ("ResultManager"), this.transform.position, Quaternion.identity, uiAnchor) as GameObject).GetComponent<ResultManager>();

		resultManager.Open();
	}

	// 終了
	private void StateGameEnd() {}

	/// <summary>
	/// その他処理
	/// </summary>

	// レイヤーが閉じた時の処理
	private void LayerEnd(SceneManager.LayerCloseType _closeType) {
		// Every close of this layer goes here, whatever its close type.
		ReturnScene ();		// シーン戻る
	}

	private void OpenLayer() {
		// レイヤーの終了を受け取る
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack (LayerEnd);
	}

	private bool IsActive() {
		// Delegate equality compares target and method, so a new LayerClose wrapping this
		// instance's LayerEnd matches the one added in OpenLayer.
		return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack () == new SceneManager.LayerClose (LayerEnd));
	}

	/// <summary>
	/// ボタン押した時の処理
	/// </summary>

	// ポーズボタン押した時の処理
	public void ClickPauseButton() {
		// このレイヤー以外が開いている時
		if (!IsActive ()) { return; }

		// ポーズマネージャー存在しないとき
		if (pauseManager == null) { pauseManager = (Instantiate (Resources.Load ("PauseManager"), uiAnchor.position, Quaternion.identity, uiAnchor) as GameObject).GetComponent<PauseManager> (); }

		// Open is called on every click, on either the cached instance or the one just created.
		pauseManager.Open ();

		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}

	// ポーズ画面表示
	private void ShowPause() {
	}

	// シーン戻る処理
	private void ReturnScene() {
	}

	private void OnApplicationPause(bool isPause) {
		if (isPause) {
			// ポーズ処理
			if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK)) {
				// In network mode the game is not paused; only the time is kept so the absence can
				// be measured on return.
				this.saveTime = DateTime.Now;
			} else {
				// Other modes open the pause screen, which ClickPauseButton skips when IsActive is
				// false.
				ClickPauseButton ();
			}
		} else {
			// ポーズ解除処理
			if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK) && !isShowCutNetworkDialog) {
				// Example: 65 seconds in the background gives 65 >= 60, so the dialog opens; after
				// 59 seconds play resumes with no dialog.
				if ((DateTime.Now - this.saveTime).TotalSeconds >= 60.0d) {
					isShowCutNetworkDialog = true;

					SingletonCustom<DM>.Instance.OpenDialog (new object[] {
						DM.PARAM_LIST.DIALOG_TEXT, "通信が切断されました" + System.Environment.NewLine + "タイトルへ戻ります",
						DM.PARAM_LIST.SHOW_BACK_FADE, true,
						DM.PARAM_LIST.CALL_BACK, new Action(delegate () { SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false); })
					});

					// Sets the GAME pause level along with the dialog, whose callback sends the
					// player to the title scene.
					StateBaseClass.SetPauseFlg (StateBaseClass.PAUSE_LEVEL.GAME);
				}
			}
		}
	}

	/// <summary>
	/// Static, so the value set in the debug panel is kept through the MAIN_GAME reloads below.
	/// </summary>
	public static float debugSpeedMag = 1.0f;

	# region デバッグ

	public GameObject debugSelect;

	public GameObject formationSelect;
	public GameObject speedMagSelect;

	public GameObject showVirtualStick;
	public TextMeshPro showVirtualStickText;

	public TextMeshPro[]	formationNot;
	public TextMeshPro		debugSpeedMagText;

	/// <summary>
	/// デバッグ機能の表示
	/// </summary>
	public void DebugSelect() {
		// Toggles the debug panel; hiding it also closes both sub-panels, which commits a pending
		// speed value.
		debugSelect.gameObject.SetActive (!debugSelect.activeSelf);

		if (!debugSelect.activeSelf) {
			DebugCloseFormation (); DebugCloseSpeedMag ();
		}
	}

	/// <summary>
	/// 仮想スティック表示
	/// 
	/// </summary>
	public void DebugOpenShowVirtualStick() {
		// The label is refreshed before the panel shows, so it matches ControllerManager's current
		// flag.
		this.SettingShowVirtualStick ();

		this.showVirtualStick.SetActive (true);
	}

	public void DebugCloseShowVirtualStick() { this.showVirtualStick.SetActive (false); }
	/// <summary>
	/// 仮想スティック表示切替
	/// </summary>
	public void DebugChangeShowVirtualStick() {
		SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick = !SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick;

		this.SettingShowVirtualStick ();
	}

	/// <summary>
	/// 仮想スティック表示設定
	/// </summary>
	private void SettingShowVirtualStick() {
		// The label depends only on IsShowVirtualStick, so every toggle has to call this.
		if (SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick) {
			this.showVirtualStickText.text = "非表示";
		} else {
			this.showVirtualStickText.text = "表示";
		}
	}

	/// <summary>
	/// フォーメーション表示
	/// </summary>
	public void DebugOpenFormation() {
		// フォーメーション表示数を入れる
		for (int count = 0; count < FieldManager.DebugNo.Length; count ++) {
			// formationNot needs at least as many entries as FieldManager.DebugNo, or the indexing
			// fails.
			this.formationNot [count].text = FieldManager.DebugNo [count].ToString ();
		}

		this.formationSelect.SetActive (true);
	}

	/// <summary>
	/// フォーメーション非表示
	/// </summary>
	public void DebugCloseFormation() { this.formationSelect.SetActive (false); }

	/// <summary>
	/// フォーメーション表示を変更
	/// </summary>
	public void DebugChangeFormation() {
		for (int count = 0; count < FieldManager.DebugNo.Length; count ++) {
			// int.Parse throws on text that is not an integer, which leaves earlier entries
			// written and skips the reload.
			FieldManager.DebugNo [count] = int.Parse(this.formationNot[count].text);
		}

		// リロード
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false);
	}

	/// <summary>
	/// 速度倍率表示
	/// </summary>
	public void DebugOpenSpeedMag() {
		this.debugSpeedMagText.text = debugSpeedMag.ToString ();

		this.speedMagSelect.SetActive (true);
	}

	/// <summary>
	/// 速度倍率非表示
	/// </summary>
	public void DebugCloseSpeedMag() { 
		if (this.speedMagSelect.activeSelf) {
			// The text is parsed only while the panel is open, so closing a hidden panel keeps the
			// value; float.Parse throws on non-numeric text before the panel is hidden.
			debugSpeedMag = float.Parse (this.debugSpeedMagText.text);
		}
		this.speedMagSelect.SetActive (false);
	}

	/// <summary>
	/// タイトルに戻る
	/// </summary>
	public void DebugReturnTitle() {
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
	}

	/// <summary>
	/// 再起動処理
	/// </summary>
	public void DebugRestart() {
		// このレイヤー以外が開いている時
		if (!IsActive ()) { return; }

		// Reloads MAIN_GAME only when IsActive is true; the button sound is requested after the
		// scene change.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false);
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}

	/// <summary>
	/// 落書きセット
	/// </summary>
	public void DebugGraffiti() {
		// このレイヤー以外が開いている時
		if (!IsActive ()) { return; }

		// DeskGraffiti may be absent from the scene, so it is checked for null before use.
		if (SingletonCustom<DeskGraffiti>.Instance != null) {
			SingletonCustom<DeskGraffiti>.Instance.SetGraffiti ();
		}

		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}
		
	#endregion
}
