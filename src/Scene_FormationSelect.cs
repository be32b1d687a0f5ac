/*
 * Runs the formation picking screen. It lays out one button per formation from
 * FormationListManager, moves a frame onto the picked one, and hands the pick to
 * FormationSelectManager for the field preview and counts. Each pick is written to GameSaveData
 * straight away, in a slot chosen by mode: school edit, single play or per player. The value read
 * on enable is kept in formationNoBuf and written back when the player returns instead of
 * deciding. Input is accepted only while LayerEnd is the current layer close callback, and Update
 * uses the same test to lock scrolling.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene_FormationSelect : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 変数
	////////////////////////////////////////////////////////////////////////////////////////////////////	
	private int formationNoTemp = 0;

	[SerializeField]
	[Header("フォーメーションボタン生成アンカー")]
	private Transform formationBtnCreateAnchor = null;

	[SerializeField]
	[Header("選択ボタンプレハブ")]
	private FormationSelectBtn selectFormationBtnPref = null;

	/// <summary>
	/// One button per formation, in GetSelectFormationOrder order. It stays null until Start, which
	/// is why ResetData checks it.
	/// </summary>
	private FormationSelectBtn[] selectFormationBtn = null;

	[SerializeField]
	[Header("カミングスーンプレハブ")]
	private GameObject comingSoonPref;

	[SerializeField]
	[Header("フォーメーションボタン横隙間")]
	private float BUTTON_HORIZONTAL_GAP = 48.0f;

	[SerializeField]
	[Header("フォーメーションボタン縦隙間")]
	private float BUTTON_VERTICAL_GAP = 48.0f;

	[SerializeField]
	[Header("フォーメーション選択マネージャー")]
	private FormationSelectManager formationSelectManager = null;

	[SerializeField]
	[Header("フォーメーション選択フレーム")]
	private Transform selectFormationFrame = null;

	/// <summary>
	/// The selection read on enable. It counts as the user's own formation in the preview and is
	/// restored by ReturnScene.
	/// </summary>
	private int formationNoBuf = 0;


	[SerializeField]
	[Header("決定ボタン")]
	private tk2dButtonController decisionBtn = null;

	[SerializeField]
	[Header("エリアセレクトボタン")]
	private tk2dButtonController areaSelectBtn = null;

	[SerializeField]
	[Header("スクロール")]
	private ScrollManager scrollManager = null;

	[SerializeField]
	[Header("スクロールバー")]
	private GameObject scrollBar = null;

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 関数
	////////////////////////////////////////////////////////////////////////////////////////////////////
	void OnDisable()
	{
		// Drops the pending PlayTutorial call if the screen is disabled within 0.1 s of being
		// enabled.
		CancelInvoke();
	}

	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		// Closing the layer behaves like the return button and restores the earlier selection.
		ReturnScene();
	}

	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	private bool IsActive()
	{
		// Delegate equality: false whenever a different callback is the current layer's.
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
	}

	private void OnEnable()
	{
		// The check skips the restart when TEAM_EDIT is already playing, so the track does not
		// begin again on every enable.
		if(!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TEAM_EDIT))
		{
			// 全てのBGMを止める
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TEAM_EDIT, true, 0, 0.75f, 1.0f, 0);

		}
		OpenLayer();

		// On the first enable this runs before Start, when no buttons exist yet, so only the
		// preview, counts and scroll bar are set. Start places the frame.
		ResetData();

		AdManager.Instance.ShowFullScreen(0);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

		Invoke(nameof(PlayTutorial), 0.1f);
	}

	void Start()
	{
		// Buttons go in two rows and are filled column by column.
		selectFormationBtn = new FormationSelectBtn[SingletonCustom<FormationListManager>.Instance.GetNum()];

		bool oddNum = false;
		if(selectFormationBtn.Length % 2 != 0)
		{
			oddNum = true;
		}

		// 使用可能なフォーメーションを作成する
		CalcManager.mCalcVector3.z = 0;
		for(int i = 0;i < selectFormationBtn.Length;i++)
		{
			// Column is i / 2 and row is i % 2. For example, i = 5 gives x = 2 * 48 = 96 and y =
			// -48 with the default gaps.
			CalcManager.mCalcVector3.x = (i / 2) * BUTTON_HORIZONTAL_GAP;
			CalcManager.mCalcVector3.y = (i % 2) * -BUTTON_VERTICAL_GAP;

			selectFormationBtn[i] = Instantiate(selectFormationBtnPref, formationBtnCreateAnchor.position + CalcManager.mCalcVector3, Quaternion.identity);
			selectFormationBtn[i].transform.parent = formationBtnCreateAnchor;
			// Button i shows the formation at order position i, so the button index and the
			// formation number can differ. Both go to SetData and come back to
			// ClickFormationSelectBtn.
			formationNoTemp = SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder()[i];

			selectFormationBtn[i].SetData(i, formationNoTemp, ClickFormationSelectBtn, GameSaveData.IsUnlockFormation(formationNoTemp));
		}

		// 奇数時は絵がないので作る
		if(oddNum)
		{
			// With an odd count the last column has only a top button. Length / 2 is that column
			// and Length % 2 is 1, so the placeholder fills the bottom slot; 7 buttons put it at
			// column 3.
			CalcManager.mCalcVector3.x = (selectFormationBtn.Length / 2) * BUTTON_HORIZONTAL_GAP;
			CalcManager.mCalcVector3.y = (selectFormationBtn.Length % 2) * -BUTTON_VERTICAL_GAP;
			GameObject obj = Instantiate(comingSoonPref, formationBtnCreateAnchor.position + CalcManager.mCalcVector3, Quaternion.identity);
			obj.transform.parent = formationBtnCreateAnchor;
		}

		// フォームの分だけ一致する番号探す
		for(int i = 0;i < SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder().Length;i++)
		{
			// Stops at the first match. With no match the frame keeps its parent and only its
			// local pose is reset.
			if(SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder()[i] == GetSelectFormationNo())
			{
				selectFormationFrame.parent = selectFormationBtn[i].Button().transform;
				break;
			}
		}

		selectFormationFrame.SetLocalPosition(0, 0, 0);
		selectFormationFrame.SetLocalScale(1, 1, 1);

		// Scrolling ends once the last column is in reach: take (Length + 1) / 2 columns, subtract
		// three, and multiply by the gap. For example, 9 buttons give 5 columns and an end of -96,
		// and six or fewer give 0.
		scrollManager.SetEndAnchorPos(-Mathf.Max(0,((selectFormationBtn.Length + 1) / 2) - 3) * BUTTON_HORIZONTAL_GAP, 0, 0);
	}

	////////////////////////////////////
	// データをリセットする
	////////////////////////////////////
	private void ResetData()
	{
		// Passing the same number twice makes the preview subtract the user's own use.
		formationNoBuf = GetSelectFormationNo();

		formationSelectManager.SetFormationNo(GetSelectFormationNo(), formationNoBuf);
		if(selectFormationBtn != null)
		{
			// フォームの分だけ一致する番号探す
			for(int i = 0;i < SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder().Length;i++)
			{
				if(SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder()[i] == GetSelectFormationNo())
				{
					selectFormationFrame.parent = selectFormationBtn[i].Button().transform;
					break;
				}
			}

			selectFormationFrame.SetLocalPosition(0, 0, 0);
			selectFormationFrame.SetLocalScale(1, 1, 1);

			// ロック設定するボタンを解除する
			for(int i = 0;i < selectFormationBtn.Length;i++)
			{
				formationNoTemp = SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder()[i];
				// Lock state is refreshed from save data on each enable, because the buttons are
				// created only once, in Start.
				selectFormationBtn[i].SetUnlockData(GameSaveData.IsUnlockFormation(formationNoTemp));
			}
		}

		// The scroll bar is shown only in single play or school edit.
		scrollBar.gameObject.SetActive(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE) || GameSaveData.IsEditSchoolData());
	}

	////////////////////////////////////
	// チュートリアルを再生する
	////////////////////////////////////
	private void PlayTutorial()
	{
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 更新
	////////////////////////////////////////////////////////////////////////////////////////////////////
	void Update()
	{
		// Runs every frame, so scrolling stops while another callback is current and resumes when
		// this one is current again.
		scrollManager.SetDisableFlg(!IsActive());
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 処理
	////////////////////////////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////
	// フォーメーションを選択する
	////////////////////////////////////
	public void ClickFormationSelectBtn(int _no, int _formationNo)
	{
		// Taps are ignored while the scroll is moving or its scroll flag is set, so a scroll
		// gesture does not also pick a formation.
		if(!IsActive() || scrollManager.IsScrollMove())
		{
			return;
		}

		if(scrollManager.IsScrollFlg())
		{
			return;
		}

		// アンロックか
		if(!selectFormationBtn[_no].IsUnlock() && _formationNo == formationSelectManager.GetSelectFormationNo())
		{
			// A locked formation is picked and previewed on the first tap. Only a tap on the
			// locked one already shown opens a dialog about unlocking it, whose second button
			// leads to the matching scene.
			if(GameDataParams.FORMATION_UNLOCK_DESC.ContainsKey(_formationNo))
			{
				SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.FORMATION_UNLOCK_DESC[_formationNo]
				                                                     , DM.PARAM_LIST.BUTTON_CHAR_SIZE, 6.5f
				                                                     , DM.PARAM_LIST.BUTTON_TEXT, DM.List("閉じる", "全国遠征へ")
				                                                     , DM.PARAM_LIST.CALL_BACK, DM.List<System.Action>(null, MoveSceneOnlineBattleCheck) });
			}
			else if(GameDataParams.FORMATION_TOURNAMENT_UNLOCK_DESC.ContainsKey(_formationNo))
			{
				SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.FORMATION_TOURNAMENT_UNLOCK_DESC[_formationNo]
				                                                     , DM.PARAM_LIST.BUTTON_CHAR_SIZE, 5.75f
				                                                     , DM.PARAM_LIST.BUTTON_TEXT, DM.List("閉じる", "トーナメント")
				                                                     , DM.PARAM_LIST.CALL_BACK, DM.List<System.Action>(null, MoveSceneTournamentCheck) });
			}
			else
			{
				// Formations found in neither table get the gacha message.
				SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "ガチャで獲得することで" + System.Environment.NewLine + "解放されます"
	                                                                 , DM.PARAM_LIST.BUTTON_TEXT, DM.List("閉じる", "ガチャへ")
				                                                     , DM.PARAM_LIST.CALL_BACK, DM.List<System.Action>(null, MoveSceneGachaCheck) });
			}
		}
		else
		{
			// Reached for unlocked buttons and for a locked one not yet shown, so the saved pick
			// can be a locked formation; ClickDecisionBtn checks for that.
			SelectFormation(_no, _formationNo, selectFormationBtn[_no].IsUnlock());
		}

		if(SingletonCustom<AudioManager>.Instance != null)
		{
			// The button sound plays on both the dialog path and the pick path.
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		}
	}

	private void MoveSceneGachaCheck()
	{
		// While school edits are pending, the player confirms first. The first button proceeds and
		// the second only closes.
		if(GameSaveData.IsEditSchoolData())
		{
			SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？"
			                                                     , DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ")
			                                                     , DM.PARAM_LIST.CALL_BACK, DM.List<System.Action>(MoveSceneGacha, null) });
		}
		else
		{
			MoveSceneGacha();
		}
	}

	private void MoveSceneGacha()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.GACHA, LoadingManager.FADE_TYPE.OUT);

		// The edit flag is cleared after the scene change is requested, so pending school edits
		// are dropped.
		GameSaveData.SetEditSchoolData(false);
	}

	private void MoveSceneOnlineBattleCheck()
	{
		// Same confirmation as for the gacha, leading to the online battle instead.
		if(GameSaveData.IsEditSchoolData())
		{
			SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？"
			                                                     , DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ")
			                                                     , DM.PARAM_LIST.CALL_BACK, DM.List<System.Action>(MoveSceneOnlineBattle, null) });
		}
		else
		{
			MoveSceneOnlineBattle();
		}
	}

	public void MoveSceneOnlineBattle()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT);

		GameSaveData.SetEditSchoolData(false);
	}

	private void MoveSceneTournamentCheck()
	{
		// Same confirmation again, leading to the tournament.
		if(GameSaveData.IsEditSchoolData())
		{
			SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？"
			                                                     , DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ")
			                                                     , DM.PARAM_LIST.CALL_BACK, DM.List<System.Action>(MoveSceneTournament, null) });
		}
		else
		{
			MoveSceneTournament();
		}

	}

	public void MoveSceneTournament()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT);

		GameSaveData.SetEditSchoolData(false);
	}

	////////////////////////////////////
	// フォーメーションを選択する
	////////////////////////////////////
	void SelectFormation(int _no, int _formationNo, bool _unlock = false)
	{
		// formationNoBuf, not the new number, tells the preview which formation the user already
		// holds. The use count therefore drops by one only for that formation.
		formationSelectManager.SetFormationNo(_formationNo, formationNoBuf);

		SetSelectFormationNo(_formationNo);

		// 選択中のボタンの位置に変更
		selectFormationFrame.parent = selectFormationBtn[_no].Button().transform;

		selectFormationFrame.SetLocalPosition(0, 0, 0);
		selectFormationFrame.SetLocalScale(1, 1, 1);
		selectFormationFrame.gameObject.SetActive(true);
	}

	////////////////////////////////////
	// フォーメーションのロックを確認する
	////////////////////////////////////
	private bool CheckUnlockFormation(int _formationNo)
	{
		// 解放しているか
		for(int i = 0;i < selectFormationBtn.Length;i++)
		{
			// Finds a formation's button by its order position. A number not in the order gives
			// false.
			if(SingletonCustom<FormationListManager>.Instance.GetSelectFormationOrder()[i] == _formationNo)
			{
				return selectFormationBtn[i].IsUnlock();
			}
		}
		return false;
	}

	////////////////////////////////////
	// 選択できないフォーメーションを開くとき
	////////////////////////////////////
	private void OpenDialogSeleCanNotUseFormation()
	{
		SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "解放されていないフォーメーションが" + System.Environment.NewLine + "選択されています" });
	}

	////////////////////////////////////
	// 選択できないフォーメーションを開くとき
	////////////////////////////////////
	private void OpenDialogSeleNotRestOfNumFormation()
	{
		SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "他のチームがすべて使用してい" + System.Environment.NewLine + "るため使用できません" });
	}

	private void SetSelectFormationNo(int _no)
	{
		// Uses the same three-way choice of slot as GetSelectFormationNo, so a value written here
		// is read back there.
		if(GameSaveData.IsEditSchoolData())
		{
			GameSaveData.SetSchoolEditSelectFormationNo(_no);
		}

		else if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			GameSaveData.SetSelectFormationNo(_no);
		}
		else
		{
			// Outside single play the pick is stored per player, indexed by PlayerNo.
			GameSaveData.SetSelectFormationNo(_no, PlayerNo());
		}
	}

	private int GetSelectFormationNo()
	{
		if(GameSaveData.IsEditSchoolData())
		{
			return GameSaveData.GetSchoolEditSelectFormationNo();
		}
		else if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			return GameSaveData.GetSelectFormationNo();
		}
		return GameSaveData.GetSelectFormationNo(PlayerNo());
	}

	private int PlayerNo()
	{
		return (GameSaveData.GetFormationSelectPlayrNo());
	}

	////////////////////////////////////
	// 終了
	////////////////////////////////////
	public void ClickReturnBtn()
	{
		if(!IsActive())
		{
			return;
		}

		ReturnScene();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	private void ReturnScene()
	{
		// Writes back the selection from enable time, undoing any picks made on this screen.
		SetSelectFormationNo(formationNoBuf);

		if(GameSaveData.IsEditSchoolData())
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT, LoadingManager.FADE_TYPE.OUT);
		}
		else
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ITEM_SELECT, LoadingManager.FADE_TYPE.OUT);
		}
	}

	////////////////////////////////////
	// 決定押したとき
	////////////////////////////////////
	public void ClickDecisionBtn()
	{
		if(!IsActive())
		{
			return;
		}

		// 解放されていないフォーメーションが選ばれているとき
		if(!CheckUnlockFormation(GetSelectFormationNo()))
		{
			// A locked formation can be the saved pick (see ClickFormationSelectBtn), so deciding
			// is refused here.
			OpenDialogSeleCanNotUseFormation(); return;
		}

		// 残り使用できないものを選んでいるか
		if(formationSelectManager.NotRestOfNum() && GameSaveData.IsEditSchoolData())
		{
			// The free-count check applies only in school edit; other modes go ahead even when no
			// copy is free.
			OpenDialogSeleNotRestOfNumFormation(); return;
		}

		// 学校編集なら
		if(GameSaveData.IsEditSchoolData())
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT, LoadingManager.FADE_TYPE.OUT);
		}
		// バトルなら
		else if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			// バトル開始シーンへ
			AdManager.Instance.ShowNativeAd(0, true);
			// Single play shows a native ad and moves to the main game only from the StartCallBack
			// callback.
			AdManager.Instance.NativeLoadStart(StartCallBack);
		}
		else
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ITEM_SELECT, LoadingManager.FADE_TYPE.OUT);
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	private void StartCallBack()
	{
		// Hides the loading text before the main game scene is requested.
		SingletonCustom<SceneManager>.Instance.HideLoadingText();
		// バトル開始シーンへ
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
	}

	////////////////////////////////////
	// 全てのフォーメーションを解放する
	////////////////////////////////////	
	public void ClickAllUnlockFormationBtn()
	{
		for(int i = 0;i < SingletonCustom<FormationListManager>.Instance.GetNum();i++)
		{
			// Adds one held copy for every index from 0 to GetNum() - 1, then saves PlayerPrefs so
			// the change persists.
			GameSaveData.AddFormationHaveNum(i, 1, false);
		}
		PlayerPrefs.Save();

		// Reloading the current scene rebuilds the buttons so they show the new lock state.
		SingletonCustom<SceneManager>.Instance.NextScene(SingletonCustom<SceneManager>.Instance.GetNowScene(), LoadingManager.FADE_TYPE.OUT);
	}
}
