/*
 * Runs the in-match pause screen. Open registers LayerEnd as the close callback of a new
 * SceneManager layer, sets the game-level pause flag, fills the two teams' names, score digits and
 * goal lists, and shows the pause object. Each button handler first calls IsActive, which is true
 * only while LayerEnd is the current layer's close callback, so clicks are ignored whenever
 * another callback is current. ClosePause hides the object, reports CloseComplete to SceneManager
 * and clears the pause flag. It is reached from the close button, from the layer closing and from
 * a confirmed return to title.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;
using static SchoolData;
using static GameSaveData;

public class PauseManager : SingletonCustom<PauseManager>
{
    /// <summary>
    /// Shown only when the selected main game mode is not MULTI; Open sets this each time.
    /// </summary>
    [SerializeField, Header ("ポジションボタン")]
    GameObject positionButton;

    [SerializeField, Header("サウンドマネージャー")]
    SoundManager soundManager;

    [SerializeField, Header("操作パッド表示変更ボタン")]
    tk2dButtonController showControlPadBtn;

    [SerializeField, Header ("ポーズオブジェクト")]
    GameObject pauseObj;

    [SerializeField, Header("学校名テキスト")]
    TextMeshPro[] schoolNameText = new TextMeshPro[2];

    [SerializeField, Header ("ポジション表示")]
    SchoolDetailsDialog schoolDetailsDialog;

    /// <summary>
    /// Index 0 is the ones digit and index 1 the tens digit, as the digit formula in
    /// SettingScoreData shows; scorePlayer1 follows the same layout.
    /// </summary>
    [SerializeField, Header("プレイヤー0スコア")]
    tk2dSpriteController[] scorePlayer0 = new tk2dSpriteController[2];

    [SerializeField, Header("プレイヤー1スコア")]
    tk2dSpriteController[] scorePlayer1 = new tk2dSpriteController[2];

    [SerializeField, Header("ハイフン")]
    tk2dSpriteController hyphen;

    /// <summary>
    /// Index 0 and 1 line up with the two team columns of goalTimeList and goalCharaTimeList.
    /// </summary>
    [SerializeField, Header("ゴールキャラリスト文字アンカー")]
    Transform[] goalCharaListTextAcnhor;

    [SerializeField, Header("ゴール時間リスト")]
    TextMeshPro[] goalTimeList;

    [SerializeField, Header("ゴールキャラ名リスト")]
    TextMeshPro[] goalCharaTimeList;

    [SerializeField, Header("シュートキャラリストスクロール")]
    ScrollManager shootCharaListScroll;

    [SerializeField, Header("シュートキャラリストスクロールバー")]
    ScrollBarManager shootCharaListScrollBar;

    [SerializeField, Header("シュートキャラリストフレーム")]
    tk2dSlicedController shootCharaListFrame;

    /// <summary>
    /// Passed to SceneManager in OpenLayer, so closing that layer also closes the pause.
    /// </summary>
    void LayerEnd(SceneManager.LayerCloseType _closeType) {
        ClosePause();
    }

    void OpenLayer() {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    bool IsActive() {
        // Delegate equality compares target and method, so the delegate made here from LayerEnd
        // equals the one registered in OpenLayer.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    public void Open()
    {
        // This must come before any button use, because every Click handler depends on IsActive
        // finding LayerEnd as the current callback.
        OpenLayer();

        positionButton.SetActive(!GameSaveData.CheckSelectMainGameMode(MainGameMode.MULTI));

        shootCharaListScroll.SetIsUnscaledDeltaTime(true);

        StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);

        SettingScoreData();

        SettingGoalData();

        if (SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick) {
            showControlPadBtn.TextureName = "pad_on";
        } else {
            showControlPadBtn.TextureName = "pad_off";
        }

        pauseObj.SetActive(true);
    
    }

    public void SettingScoreData() {
        schoolNameText[0].text = SchoolData.GetCommonSchoolName(0, false, GameSaveData.MainGameMode.NONE);
        schoolNameText[1].text = SchoolData.GetCommonSchoolName(1, false, GameSaveData.MainGameMode.NONE);
        // True when either team has 10 or more, so the hyphen and the digits of both teams shrink
        // together and the two sides stay the same size.
        var twoDigitScore = SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) >= 10 || SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) >= 10;

        if (twoDigitScore)
        {
            hyphen.SetScale(.6f);
        }
        else {
            hyphen.SetScale(1);
        }
        for (var i = 0; i < scorePlayer0.Length; i++) {
            // The threshold is 10^i, minus 1 when i is 0. That makes 0 for the ones digit, which
            // always shows, and 10 for the tens digit. For a score of 23 the ones digit is 23 % 10
            // / 1 = 3 and the tens digit is (int)(23 % 100 / 10) = 2, giving point_3 and point_2.
            scorePlayer0[i].gameObject.SetActive(SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) >= Mathf.Pow(10, i) -(i== 0? 1 : 0));
            if (scorePlayer0[i].gameObject.activeSelf) {
                scorePlayer0[i].TextureName = "point_" + ((int)(SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) % Mathf.Pow(10, i +1) / Mathf.Pow(10, i))).ToString();
            }

        
            // With two digits, the ones digit moves right and the tens digit left by 78.3. A
            // single-digit score sits centred at 0.
            if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) >= 10)
            {
                scorePlayer0[i].transform.SetLocalPositionX(i == 0 ? 78.3f : -78.3f);
            }
            else {
                scorePlayer0[i].transform.SetLocalPositionX(0);
            }

            if (twoDigitScore)
            {
                scorePlayer0[i].SetScale(.85f);
            }
            else
            {
                scorePlayer0[i].SetScale(1);
            }
        }

        for (var i = 0; i <scorePlayer1.Length; i++)
        {
            scorePlayer1[i].gameObject.SetActive(SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) >= Mathf.Pow(10, i) - (i== 0 ? 1 : 0));
            if (scorePlayer1[i].gameObject.activeSelf)
            {
                scorePlayer1[i].TextureName = "point_" + ((int)(SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) % Mathf.Pow(10, i + 1) / Mathf.Pow(10, i))).ToString();
            }

   

            if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) >= 10)
            {
                scorePlayer1[i].transform.SetLocalPositionX(i == 0 ? 78.3f : -78.3f);
            }
            else {
                scorePlayer1[i].transform.SetLocalPositionX(0);
            }

            if (twoDigitScore)
            {
                scorePlayer1[i].SetScale(.85f);
            }
            else
            {
                scorePlayer1[i].SetScale(1);
            }
        }
    }

    /// <summary>
    /// For each team, builds two parallel multiline texts with one line per goal: the time column
    /// and the scorer column. It then sizes the shared scroll to the team with more goals.
    /// </summary>
    void SettingGoalData() {
        for (var j = 0; j < 2; j++) {
            goalTimeList[j].text = string.Empty;
            goalCharaTimeList[j].text = string.Empty;
            for (var i = 0; i < SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j).Length; i++) {
                // The half label comes from isFirstHalf, and the minute is the truncated time. A
                // second-half goal at 67.8 becomes 後半 + 67 + 分.
                var timeText = (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j)[i].isFirstHalf ? "前半" : "後半") + (int) SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j)[i].time + "分";
                // An own goal gets the #E94173FF colour here, and its scorer column shows O.G
                // instead of a character name. Other goals use #F9E00FFF.
                if (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j)[i].isOwn)
                {
                    timeText = "<color=#E94173FF>" + timeText + "</color>";
                }
                else
                {
                    timeText = "<color=#F9E00FFF>" + timeText + "</color>";
                }
                goalTimeList[j].text += timeText;

                if (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j)[i].isOwn)
                {
                    goalCharaTimeList[j].text += "<color=#E94173FF>O.G</color>";
                }
                else
                {
                    goalCharaTimeList[j].text += SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j)[i].chara.GetName();
                }

                // A newline goes between entries but not after the last one, so both columns keep
                // the same line count and stay aligned.
                if (i != SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(j).Length - 1) {
                    goalTimeList[j].text += System.Environment.NewLine;
                    goalCharaTimeList[j].text += System.Environment.NewLine;
                }
            }
        }

        int total1 = SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(0).Length;
        int total2 = SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(1).Length;
        // On a tie, index 1 is chosen. The counts are equal then, so total is the same either way.
        var topindex = total1 > total2 ? 0 : 1;
        int total = SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(topindex).Length;

        float anchor = 0;
        
        // Up to 4 goals fit without scrolling. Beyond that, the scrollbar appears, the scroll
        // shifts left and the frame narrows from 710.8 to about 646.96 to make room.
        shootCharaListScrollBar.gameObject.SetActive(total> 4);

        if (total <= 4)
        {
            shootCharaListScroll.transform.SetLocalPositionX(0);
                    shootCharaListFrame.DimensionsX = 710.8f;
            //スクロールさせないのであれば一旦固定
            goalCharaListTextAcnhor[0].SetLocalPositionX(-17.5f);
            goalCharaListTextAcnhor[1].SetLocalPositionX(17.5f);
        }
        else {
            shootCharaListScroll.transform.SetLocalPositionX(-31.62015f);
                    shootCharaListFrame.DimensionsX = 646.9559f;
            //スクロールをさせる
            anchor = goalTimeList[topindex].preferredHeight;
            anchor -= 73f;
            for (int i = 0; i < goalCharaListTextAcnhor.Length; i++) {
                goalCharaListTextAcnhor[i].SetLocalPositionX(0);
            }
        }


        // When nothing scrolls, anchor stays 0, so the scroll has no travel.
        shootCharaListScroll.SetEndAnchorPos(0, anchor, 0);

    }

    public void ClickSoundButton()
    {
        if(!IsActive()) return;
        soundManager.ClickConfigBtn();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickHelpButton() {
        if (!IsActive()) return;
        SingletonCustom<Scene_Help>.Instance.ShowHelp(Scene_Help.HelpType.PLAY_DESC);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickChangeShowControlPad() {
        if (!IsActive()) return;
        // Flips the virtual stick setting, then updates the button texture to match, the same way
        // Open does.
        SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick = !SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick;
        if (SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick)
        {
            showControlPadBtn.TextureName = "pad_on";
        }
        else
        {
            showControlPadBtn.TextureName = "pad_off";
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }


    public void ClickCloseButton()
    {
        if(!IsActive()) return;
        ClosePause();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// The guard stops this from running unless the pause layer's callback is current. The steps
    /// hide the UI, tell SceneManager the close is done, and then lift the pause flag.
    /// </summary>
    public void ClosePause() {
        if(!IsActive()) return;
        pauseObj.SetActive(false);
        SingletonCustom<SceneManager>.Instance.CloseComplete();
        StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
    }

    public void ClickPositionButton() {
        if (!IsActive()) return;
        // Opens the details dialog for index 0. Its button is hidden in MULTI mode, as set in
        // Open.
        schoolDetailsDialog.OpenDialog(0);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    

    public void ClickTitleButton()
    {
        if(!IsActive()) return;
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        string text = "現在のゲームを終了して" + System.Environment.NewLine + "タイトルに戻ります";

        // In TOURNAMENT mode the message instead warns that leaving counts as withdrawing from the
        // match.
        if (CheckSelectMainGameMode(MainGameMode.TOURNAMENT)) {
            text = "このままタイトルへ戻ると" + System.Environment.NewLine + "試合を棄権することになり" + System.Environment.NewLine + "ます。よろしいでしょうか?";
        }

        // The two callbacks pair in order with はい and いいえ. Only the first one acts: it closes the
        // pause, calls TournamentRetire in tournament mode, and then loads the title scene with a
        // fade-out. The second callback is empty, so the pause stays open.
        SingletonCustom<DM>.Instance.OpenDialog(new object[]{
            DM.PARAM_LIST.DIALOG_TEXT, text,
            DM.PARAM_LIST.SHOW_BACK_FADE, true,
            DM.PARAM_LIST.DIALOG_SIZE_H, 380.0f,
            DM.PARAM_LIST.DIALOG_SIZE_W, 630.0f,
            DM.PARAM_LIST.CALL_BACK, DM.List(
                    new Action(() => {
                        ClosePause();
                        if (CheckSelectMainGameMode(MainGameMode.TOURNAMENT)) {
                            TournamentRetire();
                        }
                        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE , LoadingManager.FADE_TYPE.OUT);
                    }),
                    new Action(() => { })
                ),
            DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"),
        });
    }

    /// <summary>
    /// Reports only whether the pause object is visible, without the layer check that IsActive
    /// makes.
    /// </summary>
    public bool IsShow() {
        return pauseObj.activeSelf;
    }
}
