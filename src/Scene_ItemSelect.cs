/*
 * Drives the item selection screen. Start lays out one button per item in a two-row grid, in the
 * item list's order. OnEnable registers this screen's layer close callback, may reset the
 * per-player state and shows ads. A click on an item either opens a dialog on how to unlock it or
 * goes to SelectItem, which saves the choice and moves the highlight frame and player mark onto
 * that button. In multiplayer, isDecisionPlayer and isSelectItem track each slot: ClickDecisionBtn
 * confirms the current player, moves on to the next undecided one and fills the CPU slots with
 * random items once the human slots are done.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_ItemSelect : MonoBehaviour {
	[SerializeField][Header("アイテムボタン横隙間")]
	float					BUTTON_HORIZONTAL_GAP	= 48.0f;							//アイテムボタン横隙間
	[SerializeField][Header("アイテムボタン縦隙間")]
	float					BUTTON_VERTICAL_GAP		= 48.0f;							//アイテムボタン縦隙間

	/// <summary>
	/// Scratch item number reused by the loops in Start and ResetData.
	/// </summary>
	int						itemNoTemp;
	[SerializeField][Header("アイテムボタン生成アンカー")]
	Transform				itemBtnCreateAnchor;
	[SerializeField][Header("選択ボタンプレハブ")]
	ItemSelectBtn			selectItemBtnPref;
	/// <summary>
	/// One button per item, indexed in display order. It stays null until Start runs, which is
	/// after the first OnEnable, so ResetData checks it for null.
	/// </summary>
	ItemSelectBtn[]			selectItemBtn;
	[SerializeField][Header("カミングスーンプレハブ")]
	GameObject				comingSoonPref;
	[SerializeField][Header("選択アイテムマネージャー")]
	ItemSelectManager		itemSelectManager;

	int						nowPlayerNo;
	int						playerNoTemp;
	[SerializeField][Header("プレイヤーマーク")]
	Transform[]				playerMark;
	[SerializeField][Header("プレイヤーボタンアンカー")]
	GameObject				playerBtnAnchor;
	[SerializeField][Header("アイテム選択フレーム")]
	Transform				selectItemFrame;
	[SerializeField][Header("選択してください文字")]
	tk2dSpriteController 	pleaseChoiceItem;
	/// <summary>
	/// Per-slot flag set once that player has confirmed a choice with the decision button.
	/// </summary>
	bool[]					isDecisionPlayer	= new bool[ GlobalDefine.synchroMax ];		//プレイヤー決定フラグ
	bool[]					isSelectItem		= new bool[ GlobalDefine.synchroMax ];		//アイテム選択フラグ
	/// <summary>
	/// Item number taken in ResetData for single or school edit mode. It is passed as the second
	/// argument of every CreateItem call and written back by ReturnScene.
	/// </summary>
	int						itemNoBuf;

	[SerializeField][Header("決定ボタン")]
	tk2dButtonController	decisionBtn;
	[SerializeField][Header("エリアセレクトボタン")]
	tk2dButtonController	areaSelectBtn;
	/// <summary>
	/// Item number of the latest SelectItem, set back to -1 after each press of the decision
	/// button.
	/// </summary>
	int						currentChooseNo		= -1;

	[SerializeField][Header("ヘルプ")]
	SimpleDialogBase		batSelectHelpDialog;

	[SerializeField][Header("スクロール")]
	ScrollManager			scrollManager;
	[SerializeField][Header("スクロールバー")]
	GameObject				scrollBar;

	[SerializeField][Header("開放エフェクト")]
	ParticleSystem unlockEffect;

	string PREF_START_OPEN_HELP = "PREF_START_OPEN_HELP";

	void OnDisable() {
		// Stops a pending PlayTutorial call so it cannot fire after the screen is hidden.
		CancelInvoke();
	}

	/// <summary>
	/// Registered as the layer close callback, so closing the layer takes the same path as the
	/// return button.
	/// </summary>
	void LayerEnd( SceneManager.LayerCloseType _closeType ) {
		ReturnScene();
	}
	void OpenLayer() {
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
	}

	bool IsActive() {
		// True only while LayerEnd is the callback of the topmost layer, so every click handler
		// ignores input while another layer sits on top.
		return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd);
	}

	void OnEnable() {
		//出場選手選択BGMに切替
		if( !SingletonCustom<AudioManager>.Instance.IsBgmPlaying( AudioManager.BGM_INDEX.TEAM_EDIT ) ) {
			SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.TEAM_EDIT, true, 0.0f, 0.75f, 1f, 0f );
		}

		OpenLayer();
		// State is kept only in multiplayer when the previous scene was not MATCH_TIME_SELECT, so
		// per-player choices survive a round trip to another scene.
		if( !GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) || SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SceneType.MATCH_TIME_SELECT ) ) {
			ResetData();
		}

		AdManager.Instance.ShowFullScreen();
		AdManager.Instance.ShowBanner (AdManager.BANNER_POS.BOTTOM, true);

		// Calls PlayTutorial after a 0.1 second delay. OnDisable cancels it.
		Invoke( "PlayTutorial", 0.1f );
	}

	void Start() {
		selectItemBtn = new ItemSelectBtn[ SingletonCustom<ItemListManager>.Instance.GetNum() ];

		bool haveComingsoon = false;
		// With an odd item count the bottom row of the last column is empty, and a coming soon
		// placeholder fills it.
		if( ( selectItemBtn.Length % 2 ) != 0 ) {
			haveComingsoon = true;
		}

		CalcManager.mCalcVector3.z = 0f;
		for( int i = 0; i < selectItemBtn.Length; ++i ) {
			// Items fill the top and then the bottom of each column. For example i = 5 gives
			// column 2, x = 2 * 48 = 96, and row 1, y = -48.
			CalcManager.mCalcVector3.x = (float)( i / 2 ) * BUTTON_HORIZONTAL_GAP;
			CalcManager.mCalcVector3.y = (float)( i % 2 ) * -BUTTON_VERTICAL_GAP;
			selectItemBtn[ i ] = Instantiate( selectItemBtnPref, ( itemBtnCreateAnchor.position + CalcManager.mCalcVector3 ), Quaternion.identity );
			selectItemBtn[ i ].transform.parent	= itemBtnCreateAnchor;
			itemNoTemp = SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder()[ i ];
			selectItemBtn[ i ].SetData( i, itemNoTemp, ClickItemSelectBtn, GameSaveData.IsUnlockItem( itemNoTemp ) );
		}

		if( haveComingsoon ) {
			// With 7 items the placeholder lands at column 7 / 2 = 3 and row 7 % 2 = 1, so x = 144
			// and y = -48.
			CalcManager.mCalcVector3.x = (float)( selectItemBtn.Length / 2 ) * BUTTON_HORIZONTAL_GAP;
			CalcManager.mCalcVector3.y = (float)( selectItemBtn.Length % 2 ) * -BUTTON_VERTICAL_GAP;
			GameObject temp = Instantiate( comingSoonPref, ( itemBtnCreateAnchor.position + CalcManager.mCalcVector3 ), Quaternion.identity );
			temp.transform.parent	= itemBtnCreateAnchor;
		}

		// Puts the frame on the button of player 0's saved item. If no entry in the order matches,
		// the frame keeps its parent.
		for( int i = 0; i < SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder().Length; ++i ) {
			if( SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder()[ i ] == GetSelectItemNo( 0 ) ) {
				selectItemFrame.parent = selectItemBtn[ i ].Button().transform;
				break;
			}
		}
		selectItemFrame.SetLocalPosition( 0, 0, 0 );
		selectItemFrame.SetLocalScale( 1, 1, 1 );
		// (count + 1) / 2 is the number of columns, and 3 is taken off before scaling. For example
		// 9 items give 5 columns, so the end anchor is -(5 - 3) * 48 = -96. Counts up to 6 give 0.
		scrollManager.SetEndAnchorPos( -1 * Mathf.Max( 0,((SingletonCustom<ItemListManager>.Instance.GetNum() +1) /2) - 3 )* BUTTON_HORIZONTAL_GAP, 0, 0 );
	}

	/// <summary>
	/// In single or school edit mode every slot is marked decided and selected, so the decision
	/// button works at once. In multiplayer every slot's saved item is set to 0, all flags are
	/// cleared, the frame is hidden and the decision button is dimmed.
	/// </summary>
	void ResetData() {
		nowPlayerNo				= 0;
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) || GameSaveData.IsEditSchoolData() ) {
			for( int i = 0; i < GlobalDefine.synchroMax; ++i ) {
				isDecisionPlayer[ i ]	= true;
				isSelectItem[ i ]		= true;
			}
			decisionBtn.ColorA		= 1f;
			itemNoBuf				= GetSelectItemNo( 0 );
		}
		else {
			for( int i = 0; i < GlobalDefine.synchroMax; ++i ) {
				GameSaveData.SetSelectItemNo( 0, i );
			}
			for( int i = 0; i < GlobalDefine.synchroMax; ++i ) {
				isDecisionPlayer[ i ]	= false;
				isSelectItem[ i ]		= false;
			}
			selectItemFrame.gameObject.SetActive( false );
			decisionBtn.ColorA		= 0.5f;
		}

		for( int i = 0; i < playerMark.Length; ++i ) {
			playerMark[ i ].gameObject.SetActive( false );
		}
		itemSelectManager.CreateItem( GetSelectItemNo( nowPlayerNo ), itemNoBuf, true );

		pleaseChoiceItem.gameObject.SetActive( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) );
		if( pleaseChoiceItem.gameObject.activeSelf ) {
			// Drops the last character of the sprite name and appends nowPlayerNo, which is 0
			// here. This holds only while player numbers are a single digit.
			pleaseChoiceItem.TextureName = pleaseChoiceItem.TextureName.Remove( pleaseChoiceItem.TextureName.Length - 1, 1 ) + nowPlayerNo;
		}

		playerBtnAnchor.SetActive( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) );

		// On the first OnEnable the buttons do not exist yet. Start places the frame itself
		// afterwards.
		if( selectItemBtn != null ) {
			for( int i = 0; i < SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder().Length; ++i ) {
				if( SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder()[ i ] == GetSelectItemNo( nowPlayerNo ) ) {
					selectItemFrame.parent = selectItemBtn[ i ].Button().transform;
					break;
				}
			}
			selectItemFrame.SetLocalPosition( 0, 0, 0 );
			selectItemFrame.SetLocalScale( 1, 1, 1 );
		}

		if( selectItemBtn != null ) {
			for( int i = 0; i < selectItemBtn.Length; ++i ) {
				itemNoTemp = SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder()[ i ];
				// Refreshes each button's lock state, since items may have been unlocked while the
				// screen was hidden.
				selectItemBtn[ i ].SetUnlockData( GameSaveData.IsUnlockItem( itemNoTemp ) );
			}
		}

		scrollBar.gameObject.SetActive( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) || GameSaveData.IsEditSchoolData() );

		areaSelectBtn.gameObject.SetActive( false );
	}

	void PlayTutorial() {
	}

	void Update() {
		// Blocks scrolling whenever another layer is on top.
		scrollManager.SetDisableFlg( !IsActive() );
	}

	/// <summary>
	/// _no is the button's index in display order and _itemNo the item number it shows.
	/// </summary>
	public void ClickItemSelectBtn( int _no, int _itemNo ) {
		if( !IsActive() ) {
			return;
		}

		// Ignores clicks while the list is moving or being dragged, so a swipe does not select an
		// item.
		if( scrollManager.IsScrollMove() ) {
			return;
		}

		if( scrollManager.IsScrollFlg() ) {
			return;
		}

		// In multiplayer, once every slot is decided, an item click only plays the sound. A player
		// button must be chosen first.
		if( !IsAllPlayerDecision() || GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) || GameSaveData.IsEditSchoolData() ) {
			// The unlock dialog opens only for a locked item equal to itemSelectManager's current
			// item. A different locked item still goes to SelectItem.
			if( !selectItemBtn[ _no ].IsUnlock() && _itemNo == itemSelectManager.GetSelectItemNo() ) {
				if( GameDataParams.ITEM_REWORD_UNLOCK_DESC.ContainsKey( _itemNo ) ) {
					// An unlock description holding the tournament keyword offers the tournament
					// scene. Any other description offers online battle.
					if( GameDataParams.ITEM_REWORD_UNLOCK_DESC[ _itemNo ].IndexOf("トーナメント") >= 0 ) {
						SingletonCustom<DM>.Instance.OpenDialog(
							DM.PARAM_LIST.DIALOG_TEXT,	GameDataParams.ITEM_REWORD_UNLOCK_DESC[ _itemNo ],
							DM.PARAM_LIST.BUTTON_CHAR_SIZE, 6.5f,
							DM.PARAM_LIST.BUTTON_TEXT,	DM.List( "閉じる", "大会へ" ),
							DM.PARAM_LIST.CALL_BACK,	DM.List( null, MoveSceneTournamentCheck )
						);
					}
					else {
						SingletonCustom<DM>.Instance.OpenDialog(
							DM.PARAM_LIST.DIALOG_TEXT,	GameDataParams.ITEM_REWORD_UNLOCK_DESC[ _itemNo ],
							DM.PARAM_LIST.BUTTON_CHAR_SIZE, 6.5f,
							DM.PARAM_LIST.BUTTON_TEXT,	DM.List( "閉じる", "全国遠征へ" ),
							DM.PARAM_LIST.CALL_BACK,	DM.List( null, MoveSceneOnlineBattleCheck )
						);
					}
				}
				else {
					// Items with no unlock description get the gacha dialog.
					SingletonCustom<DM>.Instance.OpenDialog(
						DM.PARAM_LIST.DIALOG_TEXT,	"ガチャで獲得することで" + System.Environment.NewLine + "解放されます",
						DM.PARAM_LIST.BUTTON_TEXT,	DM.List( "閉じる", "ガチャへ" ),
						DM.PARAM_LIST.CALL_BACK,	DM.List( null, MoveSceneGachaCheck )
					);
				}
			}
			else {
				SelectItem( _no, _itemNo, selectItemBtn[ _no ].IsUnlock() );
			}
		}

		//SEの再生
		if( SingletonCustom<AudioManager>.Instance != null ) {
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		}
	}

	/// <summary>
	/// In school edit mode the move waits for a yes in a confirmation dialog, since leaving drops
	/// the edits. Otherwise it moves at once.
	/// </summary>
	void MoveSceneGachaCheck() {
		if( GameSaveData.IsEditSchoolData() ) {
			SingletonCustom<DM>.Instance.OpenDialog(
				DM.PARAM_LIST.DIALOG_TEXT,	"編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
				DM.PARAM_LIST.BUTTON_TEXT,	DM.List( "はい", "いいえ" ),
				DM.PARAM_LIST.CALL_BACK,	DM.List( MoveSceneGacha, null )
			);
		}
		else {
			MoveSceneGacha();
		}
	}

	void MoveSceneGacha() {
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.GACHA );
		// Clears the edit flag so the next screen runs in normal mode.
		GameSaveData.SetEditSchoolData( false );
	}

	void MoveSceneOnlineBattleCheck() {
		if( GameSaveData.IsEditSchoolData() ) {
			SingletonCustom<DM>.Instance.OpenDialog(
				DM.PARAM_LIST.DIALOG_TEXT,	"編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
				DM.PARAM_LIST.BUTTON_TEXT,	DM.List( "はい", "いいえ" ),
				DM.PARAM_LIST.CALL_BACK,	DM.List( MoveSceneOnlineBattle, null )
			);
		}
		else {
			MoveSceneOnlineBattle();
		}
	}

	public void MoveSceneOnlineBattle() {
		// Sets the ranking preference to 0 and switches to NETWORK mode before loading the scene.
		PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 0);
		GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.NETWORK );
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.ONLINE_BATTLE );
		GameSaveData.SetEditSchoolData( false );
	}

	void MoveSceneTournamentCheck() {
		if( GameSaveData.IsEditSchoolData() ) {
			SingletonCustom<DM>.Instance.OpenDialog(
				DM.PARAM_LIST.DIALOG_TEXT,	"編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
				DM.PARAM_LIST.BUTTON_TEXT,	DM.List( "はい", "いいえ" ),
				DM.PARAM_LIST.CALL_BACK,	DM.List( MoveSceneTournament, null )
			);
		}
		else {
			MoveSceneTournament();
		}
	}

	public void MoveSceneTournament() {
		// When the sign-up preference is still 0 the player goes to event select, not to the
		// tournament.
		if( PlayerPrefs.GetInt( "DEFINE_SIGN_UP", 0 ) == 0 ) {
			SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.EVENT_SELECT );
		}
		else {
			GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.TOURNAMENT );
			SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.TOURNAMENT );
		}
		GameSaveData.SetEditSchoolData( false );
	}

	void SelectItem( int _no, int _itemNo, bool _unlock = false ) {
		if( !_unlock ) {
			// CreateItem is called with the same arguments whatever _unlock is.
			itemSelectManager.CreateItem( _itemNo, itemNoBuf );
		}
		else {
			itemSelectManager.CreateItem( _itemNo, itemNoBuf );
		}

		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) ) {
			// Saves the mark's local offset and restores it after reparenting, so it sits at the
			// same spot on the new button.
			CalcManager.mCalcVector3 = playerMark[ nowPlayerNo ].transform.localPosition;
			playerMark[ nowPlayerNo ].transform.parent = selectItemBtn[ _no ].Button().transform;
			playerMark[ nowPlayerNo ].transform.localPosition = CalcManager.mCalcVector3;
			playerMark[ nowPlayerNo ].transform.SetLocalScale( 1, 1, 1 );
			playerMark[ nowPlayerNo ].gameObject.SetActive( true );
			decisionBtn.ColorA = 1f;
		}

		// The choice is saved through SetSelectItemData at once, which is why ReturnScene writes
		// itemNoBuf back.
		SetSelectItemData( nowPlayerNo, _itemNo );
		isSelectItem[ nowPlayerNo ] = true;

		selectItemFrame.parent = selectItemBtn[ _no ].Button().transform;
		selectItemFrame.SetLocalPosition( 0, 0, 0 );
		selectItemFrame.SetLocalScale( 1, 1, 1 );
		selectItemFrame.gameObject.SetActive( true );
		currentChooseNo = _itemNo;
	}

	/// <summary>
	/// nowPlayerNo is assigned last because the sprite name update needs the previous number.
	/// </summary>
	void ChangePlayer( int _no ) {
		// Shows the item already saved for slot _no.
		itemSelectManager.CreateItem( GetSelectItemNo( _no ), itemNoBuf );

		if( isSelectItem[ _no ] ) {
			for( int i = 0; i < SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder().Length; ++i ) {
				if( SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder()[ i ] == GetSelectItemNo( _no ) ) {
					selectItemFrame.parent = selectItemBtn[ i ].Button().transform;
					break;
				}
			}
			selectItemFrame.SetLocalPosition( 0, 0, 0 );
			selectItemFrame.SetLocalScale( 1, 1, 1 );
			selectItemFrame.gameObject.SetActive( true );
		}
		else {
			selectItemFrame.gameObject.SetActive( false );
		}

		if( isSelectItem[ _no ] ) {
			decisionBtn.ColorA = 1f;
		}
		else {
			decisionBtn.ColorA = 0.5f;
		}


		playerMark[ _no ].gameObject.SetActive( isSelectItem[ _no ] );

		pleaseChoiceItem.gameObject.SetActive( true );
		if( pleaseChoiceItem.gameObject.activeSelf ) {
			// Swaps the previous player's number in the sprite name for _no.
			pleaseChoiceItem.TextureName = pleaseChoiceItem.TextureName.Replace( nowPlayerNo.ToString(), _no.ToString() );
		}

		areaSelectBtn.gameObject.SetActive( false );

		nowPlayerNo = _no;
	}

	/// <summary>
	/// Returns false for an item number that appears nowhere in the display order.
	/// </summary>
	bool CheckUnlockItem( int _itemNo ) {
		for( int i = 0; i < selectItemBtn.Length; ++i ) {
			if( SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder()[ i ] == _itemNo ) {
				return selectItemBtn[ i ].IsUnlock();
			}
		}
		return false;
	}

	/// <summary>
	/// Returns 0 when every slot is decided. The only caller runs after IsAllPlayerDecision has
	/// returned false.
	/// </summary>
	int GetNoDecisionPlayerNo() {
		for( int i = 0; i < GlobalDefine.synchroMax; ++i ) {
			if( !isDecisionPlayer[ i ] ) {
				return i;
			}
		}
		return 0;
	}

	bool IsAllPlayerDecision() {
		for( int i = 0; i < GlobalDefine.synchroMax; ++i ) {
			if( !isDecisionPlayer[ i ] ) {
				return false;
			}
		}
		return true;
	}

	void OpenDialogSeleLocuItem() {
		SingletonCustom<DM>.Instance.OpenDialog(
			DM.PARAM_LIST.DIALOG_TEXT,	"解放されていないアイテムのため" + System.Environment.NewLine + "選択できません"
		);
	}

	void OpenDialogSeleNotRestOfNumItem() {
		SingletonCustom<DM>.Instance.OpenDialog(
			DM.PARAM_LIST.DIALOG_TEXT,	"他の選手がすべて使用してい" + System.Environment.NewLine + "るため使用できません"
		);
	}

	/// <summary>
	/// School edit mode has its own storage. Single mode uses the call without a player number, and
	/// multiplayer stores per player.
	/// </summary>
	void SetSelectItemData( int _playerNo, int _itemNo ) {
		if( GameSaveData.IsEditSchoolData() ) {
			GameSaveData.SetSchoolEditSelectItemData( _itemNo );
			return;
		}
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) ) {
			GameSaveData.SetSelectItemNo( _itemNo );
		}
		else {
			GameSaveData.SetSelectItemNo( _itemNo, _playerNo );
		}
	}

	/// <summary>
	/// Reads from the same three places, in the same order, as SetSelectItemData writes.
	/// </summary>
	int GetSelectItemNo( int _playerNo ) {
		if( GameSaveData.IsEditSchoolData() ) {
			return GameSaveData.GetSchoolEditSelectItemNo();
		}
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) ) {
			return GameSaveData.GetSelectItemNo();
		}
		return GameSaveData.GetSelectItemNo( _playerNo );
	}

	public void ClickPlayerBtn( int _no ) {
		if( !IsActive() ) {
			return;
		}
		// Switching player works only after every slot is decided. The chosen slot is then
		// undecided again and the decision button is dimmed.
		if( !IsAllPlayerDecision() ) {
			return;
		}
		isDecisionPlayer[ _no ] = false;
		decisionBtn.ColorA = 0.5f;
		ChangePlayer( _no );

		//SEの再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public void ClickReturnBtn() {
		if( !IsActive() ) {
			return;
		}
		ReturnScene();

		//SEの再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ReturnScene() {
		// Writes itemNoBuf back into slot 0, so an item chosen on this screen is not kept after
		// leaving.
		SetSelectItemData( 0, itemNoBuf );
		if( GameSaveData.IsEditSchoolData() ) {
			SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.SCHOOL_EDIT );
		}
		else {
			SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.MATCH_TIME_SELECT );
		}
	}

	public void ClickDecisionBtn() {
		if( !IsActive() ) {
			return;
		}
		if( !isSelectItem[ nowPlayerNo ] ) {
			return;
		}
		if( !CheckUnlockItem( GetSelectItemNo( nowPlayerNo ) ) ) {
			OpenDialogSeleLocuItem();
			return;
		}
		// The NotRestOfNum check applies only in school edit mode.
		if( itemSelectManager.NotRestOfNum() && GameSaveData.IsEditSchoolData() ) {
			OpenDialogSeleNotRestOfNumItem();
			return;
		}

		isDecisionPlayer[ nowPlayerNo ] = true;
		if( !IsAllPlayerDecision() ) {
			playerNoTemp = GetNoDecisionPlayerNo();
			// When the first undecided slot equals the human player count, the remaining slots
			// belong to the CPU. If synchroMax were 4 with 2 CPUs, randomValues[0] goes to slot 2
			// and randomValues[1] to slot 3.
			if( playerNoTemp == GameSaveData.GetPlayerNum() ) {
				int[] randomValues	= GameDataParams.GetRandomCpuItem( GameSaveData.GetCpuNum(), GameSaveData.GetCpuStrength() );
				for( int i = 0; i < GlobalDefine.synchroMax; ++i ) {
					if( i >= ( GlobalDefine.synchroMax - GameSaveData.GetCpuNum() ) ) {
						GameSaveData.SetSelectItemNo( randomValues[ i - ( GlobalDefine.synchroMax - GameSaveData.GetCpuNum() ) ], i );
					}
				}
				for( int i = GameSaveData.GetPlayerNum(); i < GlobalDefine.synchroMax; ++i ) {
					isDecisionPlayer[ i ]	= true;
					isSelectItem[ i ]		= true;
					CalcManager.mCalcVector3 = playerMark[ i ].transform.localPosition;
					// Each CPU mark goes onto the button whose entry in the display order equals
					// that slot's random item.
					playerMark[ i ].transform.parent = selectItemBtn[ System.Array.IndexOf( SingletonCustom<ItemListManager>.Instance.GetSelectItemOrder(), GetSelectItemNo( i ) ) ].Button().transform;
					playerMark[ i ].transform.localPosition = CalcManager.mCalcVector3;
					playerMark[ i ].transform.SetLocalScale( 1, 1, 1 );
					playerMark[ i ].gameObject.SetActive( true );
				}
				pleaseChoiceItem.gameObject.SetActive( false );
			}
			else {
				ChangePlayer( playerNoTemp );
			}
		}
		else {
			// With every slot decided, school edit returns to the editor and single mode starts a
			// native ad, and the game begins in StartCallBack. Multiplayer shows the area select
			// button.
			if( GameSaveData.IsEditSchoolData() ) {
				SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.SCHOOL_EDIT );
			}
			else if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) ) {
				AdManager.Instance.ShowNativeAd();
				AdManager.Instance.NativeLoadStart( StartCallBack );
			}
			else {
				areaSelectBtn.gameObject.SetActive( true );
				pleaseChoiceItem.gameObject.SetActive( false );
				playerBtnAnchor.SetActive( true );
			}
		}
		currentChooseNo = -1;

		//SEの再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public void ClickAreaSelectBtn() {
		if( !IsActive() ) {
			return;
		}
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.AREA_SELECT );

		//SEの再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public void ClickHelpBtn() {
		if( !IsActive() ) {
			return;
		}

		//SEの再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	/// <summary>
	/// Runs once the native ad load finishes. It hides the loading text and opens the main game.
	/// </summary>
	void StartCallBack() {
		SingletonCustom<SceneManager>.Instance.HideLoadingText();
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.MAIN_GAME );
	}

	/// <summary>
	/// Adds one of every item, saves the preferences and reloads this scene so the buttons rebuild
	/// unlocked.
	/// </summary>
	public void ClickDebugAllItemUnlock() {
		for( int i = 0; i < SingletonCustom<ItemListManager>.Instance.GetNum(); ++i ) {
			GameSaveData.AddItemHaveNum( i );
		}
		PlayerPrefs.Save();

		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.ITEM_SELECT );
	}

	public void ClickDLEraserParty() {
		if( !IsActive() ) {	
			return;
		}
        // Opens a store page whose language parameter depends on Define.IsEnglishLanguage.
        if(Define.IsEnglishLanguage())
        {
            Application.OpenURL( "market://details?id=com.example.eraserparty&hl=en" );
        }
        else
        {
            Application.OpenURL( "market://details?id=com.example.eraserparty&hl=jp" );
        }
	}
}
