/*
 * Runs the team selection screen, with behavior chosen by the saved main game mode. In SINGLE and
 * MULTI, two player slots each pick a team button or the leave-it button (number 4) and confirm
 * with the decision button. Once both slots are confirmed, the area select button saves both picks
 * and loads area select. In the other modes, tapping a usable team saves it for slot 0 and loads
 * that mode's next scene right away. Every public click handler first checks IsActive, which is
 * true only while this instance's LayerEnd is the current layer close callback registered in
 * OnEnable. The handlers share nowPlayerNo, the per-slot decided, selected and school-number
 * arrays, and currentChooseNo, which places the selection frame.
 */
using System;
using UnityEngine;

/// <summary>
/// 学校編成選択シーンクラス
/// </summary>
public class Scene_SchoolEditSelect : MonoBehaviour
{
    /// <summary>
    /// ResetData sets its local y to 0 in SINGLE and MULTI and to -25 in every other mode.
    /// </summary>
    [Header("レイアウトアンカー")]
    /// <summary>レイアウトアンカー</summary>
    [SerializeField]
    private Transform layoutAnchor;

    /// <summary>
    /// Drawn at half alpha, together with its child sprite named Text, while the current slot has
    /// no pick. It goes to full alpha once the slot has one.
    /// </summary>
    [Header("決定ボタン")]
    /// <summary>決定ボタン</summary>
    [SerializeField]
    private tk2dButtonController decisionBtn;

    /// <summary>
    /// Hidden by ResetData and ChangePlayer. It appears only after ClickDecisionBtn finds both
    /// slots decided in SINGLE or MULTI.
    /// </summary>
    [Header("エリアセレクトボタン")]
    /// <summary>エリアセレクトボタン</summary>
    [SerializeField]
    private tk2dButtonController areaSelectBtn;

    /// <summary>
    /// Shown only in SINGLE mode. The balloon sprite below fades to transparent through iTween
    /// colour tweens.
    /// </summary>
    [Header("観戦ボタンアンカー")]
    /// <summary>観戦ボタンアンカー</summary>
    [SerializeField]
    private GameObject gameWatchingAnchor;

    [Header("観戦ボタン")]
    /// <summary>観戦ボタン</summary>
    [SerializeField]
    private tk2dButtonController gameWatchingBtn;

    [Header("観戦ボタン吹き出し")]
    /// <summary>観戦ボタン吹き出し</summary>
    [SerializeField]
    private tk2dSprite gameWatchingBtnBaloon;

    /// <summary>
    /// Indices are school numbers. ResetData indexes the four-element isUseNationalExpedition and
    /// isUseTournament arrays with the same index, so each button's index must be below 4.
    /// </summary>
    [Header("セレクトボタンリスト")]
    /// <summary>セレクトボタンリスト</summary>
    [SerializeField]
    private SchoolSelectBtn[] selectBtnList;

    /// <summary>
    /// Button number 4 maps to this transform rather than to selectBtnList. Player marks and the
    /// selection frame are reparented here when 4 is chosen.
    /// </summary>
    [Header("おまかせボタン")]
    /// <summary>おまかせボタン</summary>
    [SerializeField]
    private Transform leaveBtn;

    /// <summary>現在のプレイヤー番号</summary>
    private int nowPlayerNo = 0;
    
    /// <summary>プレイヤー番号テンプ</summary>
    private int playerNoTemp = 0;

    /// <summary>
    /// Indexed by player slot. Outside MULTI, ChangePlayerTextureType writes indices 0 and 1
    /// directly, so at least two marks are expected.
    /// </summary>
    [Header("プレイヤーマーク")]
    /// <summary>プレイヤーマーク</summary>
    [SerializeField]
    private tk2dSpriteController[] playerMark;

    /// <summary>
    /// Shown only in the confirmed state set at the end of ClickDecisionBtn. ChangePlayer hides it
    /// again once a slot is reopened.
    /// </summary>
    [Header("プレイヤーボタンアンカー")]
    /// <summary>プレイヤーボタンアンカー</summary>
    [SerializeField]
    private GameObject playerBtnAnchor;

    [Header("プレイヤーボタン")]
    /// <summary>プレイヤーボタン</summary>
    [SerializeField]
    private tk2dButtonController[] playerBtn;

    /// <summary>
    /// Its texture name encodes whose turn it is. ChangePlayerTextureType reads that name back to
    /// decide which variant to switch to.
    /// </summary>
    [Header("選択してください文字")]
    /// <summary>選択してください文字</summary>
    [SerializeField]
    private tk2dSpriteController pleaseChoiceSchool;

    /// <summary>
    /// Shown only outside SINGLE and MULTI. ResetData fills the text below with a prompt for the
    /// current mode.
    /// </summary>
    [Header("学校選択催促表示")]
    /// <summary>学校選択催促</summary>
    [SerializeField]
    private GameObject pleaseChoiceEditSchool;

    [Header("学校選択催促文字")]
    /// <summary>学校選択催促文字</summary>
    [SerializeField]
    private TMPro.TextMeshPro pleaseChoiceEditSchoolText;


    /// <summary>全プレイヤー決定</summary>
    private bool[] isDecisionPlayer = new bool[2]{ false, false };
    
    /// <summary>学校選択済み</summary>
    private bool[] isSelectSchool = new bool[2] { false, false };
    
    /// <summary>学校番号</summary>
    private int[] selectSchoolNo = new int[2] { 0, 0 };

    /// <summary>
    /// Reparented onto the chosen button by UpdateSelectFramePos. It is hidden whenever the current
    /// slot has no pick.
    /// </summary>
    [Header("選択フレーム")]
    /// <summary>選択フレームアンカー</summary>
    [SerializeField]
    private Transform selectFrameAnchor;

    /// <summary>現在選択中の学校番号</summary>
    private int currentChooseNo = -1;

    /// <summary>
    /// 全国遠征利用中
    /// </summary>
    private bool[] isUseNationalExpedition = new bool[4];

    /// <summary>
    /// トーナメント利用中
    /// </summary>
    private bool[] isUseTournament = new bool[4];

    /// <summary>
    /// Opened by ClickDetailsBtn with the own-school data type, whatever the selection state.
    /// </summary>
    [Header("学校情報ダイアログ")]
    /// <summary>学校情報ダイアログ</summary>
    [SerializeField]
    private SchoolDetailsDialog schoolDetailsDialog;

    /// <summary>
    /// アクティブ時の関数
    /// </summary>
    private void OnEnable()
    {
        // SINGLE and MULTI use the MENU track and all other modes use TEAM_EDIT. The stop and play
        // calls run only when the wanted track is not already playing, so it is not restarted on
        // re-entry.
        if (GameSaveData.GetSelectMainGameMode() == GameSaveData.MainGameMode.SINGLE ||
            GameSaveData.GetSelectMainGameMode() == GameSaveData.MainGameMode.MULTI)
        {
            // BGMを再生
            if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU))
            {
                SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
                SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true);
            }
        }
        else
        {
            // BGMを再生
            if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TEAM_EDIT))
            {
                SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
                SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TEAM_EDIT, true);
            }
        }

        // 入力可能に
        OpenLayer();

        // データリセット
        ResetData();
        // バナーを表示
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

    /// <summary>
    /// レイヤー終了時のコールバック
    /// </summary>
    /// <param name="_closeType"></param>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // When native ad 0 is showing, closing the layer does nothing. Otherwise it takes the same
        // back route as the return button.
        if (AdManager.Instance.IsShowNativeAd(0))
        {
            return;
        }

        ReturnScene();
    }

    /// <summary>
    /// レイヤー開く
    /// </summary>
    private void OpenLayer()
    {
        // The delegate registered here is the one IsActive compares against, so this registration
        // enables every click handler.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// レイヤーが選ばれているか
    /// </summary>
    /// <returns></returns>
    private bool IsActive()
    {
        // C# delegate equality compares both method and target. This is true only when the
        // registered callback is LayerEnd on this same instance.
        if (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// データのリセット
    /// </summary>
    private void ResetData()
    {
        // Slot 0 always takes the first turn after a reset.
        nowPlayerNo = 0;

        // 全国遠征利用中かのリセット
        for (int i = 0; i < isUseNationalExpedition.Length; i++)
        {
            isUseNationalExpedition[i] = false;
        }
        // トーナメント利用中かのリセット
        for (int i = 0; i < isUseTournament.Length; i++)
        {
            isUseTournament[i] = false;
        }

        // In SINGLE and MULTI, both slots start undecided and without a pick. The decision button
        // stays dimmed until SelectSchool brightens it.
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            // 決定しているかのリセット
            for (int i = 0; i < isDecisionPlayer.Length; i++)
            {
                isDecisionPlayer[i] = false;
                isSelectSchool[i] = false;
            }
            // 選択中のスクール番号
            selectFrameAnchor.gameObject.SetActive(false);

            // 決定ボタンをアクティブ
            decisionBtn.gameObject.SetActive(true);
            decisionBtn.ColorA = 0.5f;

            // Find requires a child named Text that carries a tk2dSprite; without one this throws.
            decisionBtn.transform.Find("Text").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
            // この値がないと選択フレーム更新時にIndexOutOf～がでる
            currentChooseNo = 0;

            // In SINGLE, slot 1 defaults to school 4, the leave-it button. When slot 0 confirms,
            // ClickDecisionBtn selects this stored value for slot 1, so the computer's pick shows
            // up pre-placed.
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
            {
                // 自分以外のチーム
                selectSchoolNo[1] = 4;

                // The watching button texture mirrors the stored watching mode.
                if (MainCharacterManager.IsGameWatchingMode())
                {
                    gameWatchingBtn.TextureName = "btn_game_watching_on";
                }
                else
                {
                    gameWatchingBtn.TextureName = "btn_game_watching_off";
                }
                // The balloon is reset to opaque white, then fades to transparent over 2 seconds
                // after a 4 second delay.
                gameWatchingBtnBaloon.color = Color.white;
                iTween.ColorTo(gameWatchingBtnBaloon.gameObject,
                    iTween.Hash(
                        iTween.PARAM_LIST.COLOR, new Color(1f, 1f, 1f, 0f),
                        iTween.PARAM_LIST.TIME, 2f,
                        iTween.PARAM_LIST.DELAY, 4f
                        )
                    );
            }
        }
        else
        {
            // 決定済みにする
            for (int i = 0; i < isDecisionPlayer.Length; i++)
            {
                // In the other modes, both slots are marked decided and selected at once and the
                // decision button is hidden. A single team tap then finishes the screen.
                isDecisionPlayer[i] = true;
                isSelectSchool[i] = true;
            }

            decisionBtn.gameObject.SetActive(false);
            selectFrameAnchor.gameObject.SetActive(false);

            // 保存済みのスクール番号
            currentChooseNo = SchoolData.GetSelectSchoolNo(2);
            // Slot 0 starts at the school saved under index 2, which SaveSelectSchoolNo writes in
            // every mode.
            selectSchoolNo[0] = currentChooseNo;

            // A team is flagged busy when it is in use by the other event. Expedition use is
            // ignored in NETWORK and tournament use is ignored in TOURNAMENT, so a team is never
            // blocked in the event it is already entered in. In SINGLE and MULTI, both flag arrays
            // stay false.
            for (int i = 0; i < 4; i++)
            {
                // 全国遠征利用中のフラグ
                if (SchoolData.IsUseNationalExpedition(i, SchoolData.DataType.OWN) &&
                    !GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
                {
                    isUseNationalExpedition[i] = true;
                }

                // トーナメント利用中のフラグ
                if (SchoolData.IsUseTournament(i, SchoolData.DataType.OWN) &&
                    !GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
                {
                    isUseTournament[i] = true;
                }
            }
        }

        // テクスチャをリセットする
        ChangePlayerTextureType(MainCharacterManager.IsGameWatchingMode());

        // チーム選択ボタン
        for (int i = 0; i < selectBtnList.Length; i++)
        {
            // Each button receives its index, the select and details callbacks, and its two busy
            // flags.
            selectBtnList[i].SetData(i, ClickSelectBtn, ClickDetailsBtn, true, isUseNationalExpedition[i], isUseTournament[i]);
        }

        // プレイヤーマークの非アクティブ化
        for (int i = 0; i < playerMark.Length; i++)
        {
            playerMark[i].gameObject.SetActive(false);
        }

        // 決定ボタン
        pleaseChoiceSchool.gameObject.SetActive(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
                                                GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE));
        if (pleaseChoiceSchool.gameObject.activeSelf)
        {
            // nowPlayerNo is 0 here. In MULTI this gives please_team_select_0. In SINGLE with
            // watching on, the +2 offset gives please_team_select_2; with it off, the human slot
            // gives please_team_select_0.
            switch (GameSaveData.GetSelectMainGameMode())
            {
                // マルチ
                case GameSaveData.MainGameMode.MULTI:
                    pleaseChoiceSchool.TextureName = "please_team_select_" + nowPlayerNo;
                    break;
                case GameSaveData.MainGameMode.SINGLE:
                    if (MainCharacterManager.IsGameWatchingMode())
                    {
                        pleaseChoiceSchool.TextureName = "please_team_select_" + (nowPlayerNo + 2);
                    }
                    else
                    {
                        if (nowPlayerNo == 0)
                        {
                            pleaseChoiceSchool.TextureName = "please_team_select_0";
                        }
                        else
                        {
                            pleaseChoiceSchool.TextureName = "please_team_select_com";
                        }
                    }
                    break;
            }
        }
        // The editing prompt is shown exactly when the player prompt above is hidden.
        pleaseChoiceEditSchool.SetActive(!(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
                                           GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE)));

        gameWatchingAnchor.SetActive(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE));

        if (pleaseChoiceEditSchool.activeSelf)
        {
            pleaseChoiceEditSchoolText.text = " ";
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
            {
                pleaseChoiceEditSchoolText.text = "全国遠征に行くチームを" + System.Environment.NewLine + "選択してください";
            }
            else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
            {
                pleaseChoiceEditSchoolText.text = "トーナメントに挑戦するチームを" + System.Environment.NewLine + "選択してください";
            }
            else if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT))
            {
                pleaseChoiceEditSchoolText.text = "編成するチームを選択してください";
            }
            else
            {
                pleaseChoiceEditSchoolText.text = "使用するチームを選択してください";
            }

            // The text must be set first because preferredWidth measures the current text. This
            // centres it with a small offset: a width of 10 gives x = -5 + 1.9 = -3.1.
            pleaseChoiceEditSchoolText.transform.SetLocalPositionX(-pleaseChoiceEditSchoolText.preferredWidth * 0.5f + 1.9f);
        }

        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            layoutAnchor.SetLocalPositionY(0f);
        }
        else
        {
            layoutAnchor.SetLocalPositionY(-25f);
        }

        // プレイヤー選択ボタンの非アクティブ化
        playerBtnAnchor.SetActive(false);

        // 選択フレームの座標を更新する
        UpdateSelectFramePos(currentChooseNo);

        // Kept hidden until both slots are decided.
        areaSelectBtn.gameObject.SetActive(false);

        // The leave-it button exists only in SINGLE and MULTI. Number 4 can therefore only be
        // chosen there.
        leaveBtn.gameObject.SetActive(
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE)
            );
    }

    /// <summary>
    /// スクール選択ボタンが押されたとき
    /// </summary>
    public void ClickSelectBtn(int _btnNo)
    {
        if (!IsActive())
        {
            return;
        }

        // Number 4 always passes this check. For a locked team, SCHOOL_EDIT opens the dialog
        // UnlockEditLimit shows and other modes show the not-unlocked dialog. In both cases
        // nothing is selected and no sound plays.
        if (_btnNo != 4 && !CheckUnlockEditLimit(_btnNo))
        {
            if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT))
            {
                UnlockEditLimit();
            }
            else
            {
                CanNotEdit();
            }
            return;
        }

        // オンライン対戦モードの場合
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            // すでにトーナメントで使われていたら
            if (isUseTournament[_btnNo])
            {
                // In NETWORK, a team already entered in a tournament is refused.
                UseTournament();
                return;
            }
        }

        // トーナメントモードの場合
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            // すでにオンラインで使われていたら
            if (isUseNationalExpedition[_btnNo])
            {
                // In TOURNAMENT, a team already on the expedition is refused.
                UseNationalExpedition();
                return;
            }
        }

        // マルチ以外
        if (!IsAllPlayerDecision() || (!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) && !GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE)))
        {
            // 編成枠がかかっていたら
            if (_btnNo != 4 &&
                !selectBtnList[_btnNo].IsUnlock() &&
                _btnNo == currentChooseNo)
            {
                // The enclosing check lets a tap select only while some slot is undecided in
                // SINGLE or MULTI, and always in the other modes. After both players decide, a
                // team tap only plays the sound until a player button reopens a slot. Choosing yes
                // here calls UnlockEditLimit; no has a null callback.
                SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "Pで編成枠を開放しますか？", 
                                                                                                                DM.PARAM_LIST.BUTTON_CHAR_SIZE, 6.5f, 
                                                                                                                DM.PARAM_LIST.BUTTON_TEXT, DM.List(new string[] { "はい", "いいえ" }), 
                                                                                                                DM.PARAM_LIST.CALL_BACK, DM.List(new System.Action[] { UnlockEditLimit, null }));
            }
            else 
            {
                // スクールの選択
                SelectSchool(_btnNo, _btnNo == 4 || selectBtnList[_btnNo].IsUnlock());
            }
        }

        // Outside SINGLE and MULTI, the tap both selects and finishes. For example, tapping button
        // 2 in TOURNAMENT stores 2 for slot 0, saves it under index 2, and requests the TOURNAMENT
        // scene.
        if ((!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) && !GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE)))
        {
            // 選択したスクール番号を保存
            SaveSelectSchoolNo();

            // オンライン対戦シーンへ
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
            {
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
            }
            // トーナメントシーンへ
            else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
            {
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT);
            }
            // 学校編成
            else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT))
            {
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT);
            }
            // エリア選択
            else
            {
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.AREA_SELECT);
            }
        }

		// Reached on every accepted tap, including after a scene request, so the button sound
		// plays in all these cases.
		Debug.Log("AudioManager.SE_INDEX.BUTTON_COMMON");
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// スクール選択ボタンが押されたとき
    /// </summary>
    public void ClickSchoolBtnOther()
    {
        if (!IsActive())
        {
            return;
        }

        // Routes the leave-it button through ClickSelectBtn as number 4, which skips the lock
        // check there.
        ClickSelectBtn(4);
    }

    /// <summary>
    /// 観戦ボタンが押されたとき
    /// </summary>
    public void ClickGameWatchingBtn()
    {
        if (!IsActive())
        {
            return;
        }

        // Unlike the reset fade, this one starts immediately with no delay.
        iTween.ColorTo(gameWatchingBtnBaloon.gameObject,
            iTween.Hash(
                iTween.PARAM_LIST.COLOR, new Color(1f, 1f, 1f, 0f),
                iTween.PARAM_LIST.TIME, 2f
                )
            );

        // Toggles the mode. Each branch shows a dialog, swaps the button texture, and retextures
        // marks and prompt before storing the new value. ChangePlayerTextureType takes the new
        // value as an argument, so it does not depend on that store.
        if (MainCharacterManager.IsGameWatchingMode())
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "観戦モードをOFFに" + System.Environment.NewLine + "設定しました");
            gameWatchingBtn.TextureName = "btn_game_watching_off";
            ChangePlayerTextureType(false);
            MainCharacterManager.SetGameWatchingMode(false);
        }
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "観戦モードをONに" + System.Environment.NewLine + "設定しました");
            gameWatchingBtn.TextureName = "btn_game_watching_on";
            ChangePlayerTextureType(true);
            MainCharacterManager.SetGameWatchingMode(true);
        }

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// プレイヤーのテクスチャタイプを変える
    /// </summary>
    /// <param name="_gameWatching"></param>
    private void ChangePlayerTextureType(bool _gameWatching)
    {
        // MULTI ignores the watching flag and names every mark and button by its index.
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            for (int i = 0; i < playerMark.Length; i++)
            {
                playerMark[i].TextureName = "mark_player_" + i;
            }
            for (int i = 0; i < playerBtn.Length; i++)
            {
                playerBtn[i].TextureName = "btn_player_" + i;
            }
            pleaseChoiceSchool.TextureName = "please_team_select_" + nowPlayerNo;
        }
        else
        {
            // With watching on, both slots become computer marks. The prompt is mapped by its
            // current name: one containing com (the computer's turn) becomes _3, anything else
            // becomes _2, matching the +2 offset used in ResetData and ChangePlayer.
            if (_gameWatching)
            {
                for (int i = 0; i < playerMark.Length; i++)
                {
                    playerMark[i].TextureName = "mark_com_" + i;
                }
                for (int i = 0; i < playerBtn.Length; i++)
                {
                    playerBtn[i].TextureName = "btn_com_" + i;
                }

                if (pleaseChoiceSchool.TextureName.IndexOf("com") >= 0)
                {
                    pleaseChoiceSchool.TextureName = "please_team_select_3";
                }
                else
                {
                    pleaseChoiceSchool.TextureName = "please_team_select_2";
                }
            }
            else
            {
                // With watching off, slot 0 is the player and slot 1 the computer. The prompt
                // reverses the mapping above: a name containing 3 becomes please_team_select_com,
                // anything else becomes please_team_select_0.
                playerMark[0].TextureName = "mark_player_" + 0;
                playerMark[1].TextureName = "mark_com";
                playerBtn[0].TextureName = "btn_player_" + 0;
                playerBtn[1].TextureName = "btn_com";

                if (pleaseChoiceSchool.TextureName.IndexOf("3") >= 0)
                {
                    pleaseChoiceSchool.TextureName = "please_team_select_com";
                }
                else
                {
                    pleaseChoiceSchool.TextureName = "please_team_select_0";
                }
            }
        }
    }

    /// <summary>
    /// 編成枠の開放
    /// </summary>
    private void UnlockEditLimit()
    {
        // Only opens a message dialog. It changes no selection state in this class.
        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "編成枠を開放しました");
    }

    /// <summary>
    /// 編集可能ではない
    /// </summary>
    private void CanNotEdit()
    {
        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "解放されていないチームのため" + System.Environment.NewLine + "選択できません");
    }

    /// <summary>
    /// 全国遠征利用中
    /// </summary>
    private void UseNationalExpedition()
    {
        // Shows the same message as UseTournament. The two differ only in which busy case calls
        // them.
        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "イベントに参加中のため" + System.Environment.NewLine + "選択できません");
    }

    /// <summary>
    /// トーナメント利用中
    /// </summary>
    private void UseTournament()
    {
        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "イベントに参加中のため" + System.Environment.NewLine + "選択できません");
    }

    /// <summary>
    /// スクールの選択
    /// </summary>
    /// <param name="_no"></param>
    /// <param name="_unlock"></param>
    private void SelectSchool(int _no, bool _unlock = false)
    {
        // currentChooseNo must be set before UpdateSelectFramePos below, which reads it.
        currentChooseNo = _no;

        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            // Only SINGLE and MULTI show per-slot marks, the decision button and the frame. The
            // other modes only store the pick.
            UpdatePlayerMarkPos(nowPlayerNo, _no);
            playerMark[nowPlayerNo].gameObject.SetActive(true);

            decisionBtn.ColorA = 1f;

            decisionBtn.transform.Find("Text").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

            // 選択フレームの座標を更新する
            UpdateSelectFramePos(currentChooseNo);
            selectFrameAnchor.gameObject.SetActive(true);
        }

        // In every mode this stores the pick for the current slot and sets the selected flag that
        // ClickDecisionBtn requires.
        SetSelectSchoolNo(nowPlayerNo, currentChooseNo);
        isSelectSchool[nowPlayerNo] = true;
    }

    /// <summary>
    /// 詳細ボタンが押されたとき
    /// </summary>
    public void ClickDetailsBtn(int _no)
    {
        if (!IsActive())
        {
            return;
        }

        // Only plays the sound and opens details. Selection and decision state are left untouched.
        schoolDetailsDialog.OpenDialog(_no, SchoolData.DataType.OWN);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// プレイヤーボタンが押されたとき
    /// </summary>
    public void ClickPlayerBtn(int _no)
    {
        if (!IsActive())
        {
            return;
        }

        // Player buttons act only once every slot is decided, the state in which ClickDecisionBtn
        // shows them.
        if (!IsAllPlayerDecision())
        {
            return;
        }

        ChangePlayer(_no);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// プレイヤーの変更
    /// </summary>
    /// <param name="_no"></param>
    private void ChangePlayer(int _no)
    {
        // 決定状態を変更
        isDecisionPlayer[_no] = false;

        // 選択中のスクール番号
        if (isSelectSchool[_no])
        { 
            // 選択フレームの座標を更新する
            UpdateSelectFramePos(GetSelectSchoolNo(_no));
            // The frame returns to the slot's stored school, or is hidden if the slot never picked
            // one.
            selectFrameAnchor.gameObject.SetActive(true);
        }
        else
        {
            selectFrameAnchor.gameObject.SetActive(false);
        }

        if (isSelectSchool[_no])
        {
            // Decision button brightness follows whether the slot has a pick, the same alpha rule
            // used by ResetData and SelectSchool.
            decisionBtn.ColorA = 1f;

            decisionBtn.transform.Find("Text").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            decisionBtn.ColorA = 0.5f;

            decisionBtn.transform.Find("Text").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
        }

        // A slot's mark is visible only while that slot has a pick.
        playerMark[_no].gameObject.SetActive(isSelectSchool[_no]);

        pleaseChoiceSchool.gameObject.SetActive(true);
        gameWatchingAnchor.SetActive(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE));
        // The prompt is keyed on _no, not nowPlayerNo, because nowPlayerNo is updated only further
        // down. For example, SINGLE with watching on and _no = 1 gives please_team_select_3.
        if (pleaseChoiceSchool.gameObject.activeSelf)
        {
            switch (GameSaveData.GetSelectMainGameMode())
            {
                // マルチ
                case GameSaveData.MainGameMode.MULTI:
                    pleaseChoiceSchool.TextureName = "please_team_select_" + _no;
                    break;
                case GameSaveData.MainGameMode.SINGLE:
                    if (MainCharacterManager.IsGameWatchingMode())
                    {
                        pleaseChoiceSchool.TextureName = "please_team_select_" + (_no + 2);
                    }
                    else
                    {
                        if (_no == 0)
                        {
                            pleaseChoiceSchool.TextureName = "please_team_select_0";
                        }
                        else
                        {
                            pleaseChoiceSchool.TextureName = "please_team_select_com";
                        }
                    }
                    break;
            }
        }

        areaSelectBtn.gameObject.SetActive(false);
        decisionBtn.gameObject.SetActive(true);

        // Later SelectSchool calls, such as the one ClickDecisionBtn makes right after this, act
        // on the new slot.
        nowPlayerNo = _no;

        // Player buttons are hidden while a slot is being edited.
        playerBtnAnchor.SetActive(false);
    }

    /// <summary>
    /// プレイヤーマークの座標の更新
    /// </summary>
    /// <param name="_playerNo"></param>
    /// <param name="_btnNo"></param>
    private void UpdatePlayerMarkPos(int _playerNo, int _btnNo)
    {
        // プレイヤーマークの座標を保存しておく
        CalcManager.mCalcVector3 = playerMark[_playerNo].transform.localPosition;

        // 親を変える
        playerMark[_playerNo].transform.parent = _btnNo == 4 ? leaveBtn : selectBtnList[_btnNo].transform;

        // プレイヤーマークの座標を元に戻す
        playerMark[_playerNo].transform.localPosition = CalcManager.mCalcVector3;
        // The mark's local position is saved, the mark is reparented, and the position is
        // restored, so it keeps the same offset on its new button. CalcManager.mCalcVector3 is
        // shared scratch storage used only between the save and the restore.
        playerMark[_playerNo].transform.SetLocalScale(1, 1, 1);
    }

    /// <summary>
    /// 選択フレームの座標を更新する
    /// </summary>
    /// <param name="_btnNo"></param>
    private void UpdateSelectFramePos(int _btnNo)
    {
        // 親を変える
        selectFrameAnchor.parent = _btnNo == 4 ? leaveBtn : selectBtnList[_btnNo].transform;
        // Unlike the player mark, the frame snaps to the button's origin at unit scale.
        selectFrameAnchor.SetLocalPosition(0, 0, 0);
        selectFrameAnchor.SetLocalScale(1, 1, 1);
    }

    /// <summary>
    /// 編成枠が開放されていた場合
    /// </summary>
    /// <param name="_schoolNo"></param>
    /// <returns></returns>
    private bool CheckUnlockEditLimit(int _schoolNo)
    {
        // Returns the matching button's IsUnlock. Any number with no matching index, including a
        // negative one, returns false instead of throwing.
        for (int i = 0; i < selectBtnList.Length; i++)
        {
            if (i == _schoolNo)
            {
                return selectBtnList[i].IsUnlock();
            }
        }

        return false;
    }

    /// <summary>
    /// 決定していないプレイヤー
    /// </summary>
    /// <returns></returns>
    private int GetNoDecisionPlayerNo()
    {
        // Returns the first undecided slot. The fallback of 0 applies only when all slots are
        // decided, and ClickDecisionBtn calls this only after IsAllPlayerDecision returns false.
        for (int i = 0; i < isDecisionPlayer.Length; i++)
        {
            if (!isDecisionPlayer[i])
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// 全プレイヤー決定済みか
    /// </summary>
    /// <returns></returns>
    private bool IsAllPlayerDecision()
    {
        // True only when both slots are decided. The other modes set both flags up front in
        // ResetData.
        for (int i = 0; i < isDecisionPlayer.Length; i++)
        {
            if (!isDecisionPlayer[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// スクール番号の保存
    /// </summary>
    /// <param name="_playerNo"></param>
    /// <param name="_schoolNo"></param>
    private void SetSelectSchoolNo(int _playerNo, int _schoolNo)
    {
        selectSchoolNo[_playerNo] = _schoolNo;
    }

    /// <summary>
    /// スクール番号の取得
    /// </summary>
    /// <param name="_playerNo"></param>
    /// <returns></returns>
    private int GetSelectSchoolNo(int _playerNo)
    {
        return selectSchoolNo[_playerNo];
    }

    /// <summary>
    /// スクール番号の保存
    /// </summary>
    private void SaveSelectSchoolNo()
    {
        // In SINGLE and MULTI, each slot's pick is saved under its own index and slot 0's pick is
        // saved again under index 2. For example, picks 1 and 4 save 1 at 0, 4 at 1 and 1 at 2.
        // Other modes write only index 2, which ResetData reads back.
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ||
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            for (int i = 0; i < selectSchoolNo.Length; i++)
            {
                SchoolData.SetSelectSchoolNo(selectSchoolNo[i], i, true);
            }

            SchoolData.SetSelectSchoolNo(selectSchoolNo[0], 2, true);
        }
        else
        {
            SchoolData.SetSelectSchoolNo(selectSchoolNo[0], 2, true);
        }
    }

    /// <summary>
    /// ロックボタンが押されたとき
    /// </summary>
    public void ClickLockBtn(int _no)
    {
        if (!IsActive())
        {
            return;
        }

        // Only plays the button sound; no state changes.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// シーンを戻す
    /// </summary>
    private void ReturnScene()
    {
        // SINGLE and MULTI go back to match time select and NETWORK to the online battle scene.
        // TOURNAMENT clears tournament selection data before going to event select, and any other
        // mode goes to the title.
        switch (GameSaveData.GetSelectMainGameMode())
        {
            // シングルかマルチなら人数選択へ
            case GameSaveData.MainGameMode.SINGLE:
            case GameSaveData.MainGameMode.MULTI:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MATCH_TIME_SELECT);
                break;

            // オンライン対戦モードなら
            case GameSaveData.MainGameMode.NETWORK:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
                break;

            // トーナメントモードなら
            case GameSaveData.MainGameMode.TOURNAMENT:

                // 大会の選択データを初期化する
                GameSaveData.ResetTournamentData(GameSaveData.TournamentType.MAX);
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT);
                break;

            // どちらでもないならタイトルへ
            default:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
                break;
        }
    }

    /// <summary>
    /// 決定ボタンが押されたとき
    /// </summary>
    public void ClickDecisionBtn()
    {
        if (!IsActive())
        {
            return;
        }

        // Ignored, with no sound, until the current slot has a pick.
        if (!isSelectSchool[nowPlayerNo])
        {
            return;
        }

        isDecisionPlayer[nowPlayerNo] = true;

        // マルチ かつ まだ決定していないプレイヤーがいる場合
        if (!IsAllPlayerDecision())
        {
            // Moves to the next undecided slot. In SINGLE, that slot is also selected with its
            // stored school: when player 0 confirms school 2, slot 1 is reselected with 4 by
            // default, putting its mark and the frame on the leave-it button.
            playerNoTemp = GetNoDecisionPlayerNo();
            ChangePlayer(playerNoTemp);

            // 対CPUの場合
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
            {
                SelectSchool(selectSchoolNo[playerNoTemp]);
            }
        }
        // オンライン対戦シーンへ
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
        }
        // トーナメントシーンへ
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT);
        }
        // 学校編成
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT);
        }
        else
        {
            // Once both slots are decided in SINGLE or MULTI, CreateLeaveData(2) runs at most
            // once, even if both slots chose 4. The screen then switches to its confirmed layout,
            // and saving waits for ClickAreaSelectBtn.
            for (int i = 0; i < selectSchoolNo.Length; i++)
            {
                if (GetSelectSchoolNo(i) == 4)
                {
                    SchoolData.CreateLeaveData(2);
                    break;
                }
            }
            areaSelectBtn.gameObject.SetActive(true);
            decisionBtn.gameObject.SetActive(false);
            pleaseChoiceSchool.gameObject.SetActive(false);
            gameWatchingAnchor.SetActive(false);
            gameWatchingBtnBaloon.color = new Color(1f, 1f, 1f, 0f);
            playerBtnAnchor.SetActive(true);
            selectFrameAnchor.gameObject.SetActive(false);
        }

        // スクール選択
        currentChooseNo = -1;

		// currentChooseNo has just been cleared to -1. SelectSchool and ResetData set it again
		// before UpdateSelectFramePos reads it.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// エリアセレクトへ
    /// </summary>
    public void ClickAreaSelectBtn()
    {
        // The button is visible only in the confirmed layout, so both slots are decided here.
        // Their picks are saved before area select is requested.
        if (!IsActive())
        {
            return;
        }

        // 保存に変更
        SaveSelectSchoolNo();

        // エリア選択へ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.AREA_SELECT);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 戻るボタンが押されたとき
    /// </summary>
    public void ClickReturnBtn()
    {
        if (!IsActive())
        {
            return;
        }

        // Takes the same route as closing the layer, but skips the native ad check that LayerEnd
        // makes.
        ReturnScene();

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// スタートコールバック
    /// </summary>
    private void StartCallBack()
    {
        // ゲーム開始の表示を消す
        SingletonCustom<SceneManager>.Instance.HideLoadingText();

        // 試合シーンに飛ぶ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME);
    }
}
