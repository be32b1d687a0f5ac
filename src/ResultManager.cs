/*
 * Shows the end-of-match result screen from team 0's side. Open compares the two teams' total
 * scores to pick WIN, LOSE or DRAW, lays out the score digits and the goal list, then branches on
 * the selected game mode. Depending on the mode it records a tournament result, reports a network
 * result, or plays the multiplayer or single-player effect and sound. Open first registers
 * LayerEnd as the current layer's close callback, and each button handler checks that registration
 * through IsActive, so clicks do nothing once another layer is on top. Buttons also stay inert
 * until Update has counted btnClickInterval down, and leaving goes through ReturnScene, which
 * picks the next scene from the game mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultManager : MonoBehaviour
{
    private void OnDisable()
    {
        // Cancels any Invoke calls scheduled on this component so none fire after it is disabled.
        CancelInvoke();
    }

    /// <summary>
    /// レイヤー閉じれた際のコールバック
    /// </summary>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // シーン遷移
        ReturnScene();
    }

    // 有効化
    private void OpenLayer()
    {
        // Registers LayerEnd with the scene manager's current layer; IsActive later compares
        // against this same delegate.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    // 自分が有効なレイヤーか
    private bool IsActive()
    {
        // Delegate equality holds only while the current layer's callback is LayerEnd on this same
        // instance, so it turns false as soon as another layer registers its own callback.
        return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd) ? true : false;
    }

    // オープン演出
    public void Open()
    {
        // Must run first, because every click handler returns early until LayerEnd is registered
        // as the current close callback.
        OpenLayer();

        // どっちが勝ちかのフラグ
        if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) == SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false))
        {
            // The result is always from team 0's viewpoint: equal totals give DRAW, team 0 ahead
            // gives WIN, anything else LOSE; for example 2–2 is DRAW and 1–3 is LOSE.
            resultData = ResultData.DRAW;
            if (!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
            {
                // Outside multiplayer, a draw raises the result anchor to local Y 20.
                resultDataAnchor.SetLocalPositionY(20f);
            }
        }
        else if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) > SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false))
        {
            resultData = ResultData.WIN;
        }
        else
        {
            resultData = ResultData.LOSE;
        }
        // Both helpers read resultData, so they must run after it is set above.
        SettingScore();
        SettingGoalData();
        
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            // Records the two totals as the tournament battle result; the remaining arguments are
            // passed exactly as written.
            GameSaveData.SetTournamentBattleResult(SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false), SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false),-1,-1,GameSaveData.TournamentType.MAX, true, true);
            // In tournament mode the title button is hidden. A draw adds the rematch button, while
            // a decided match hides retry and moves the button group to local X 113.
            titleButton.SetActive(false);
            if (resultData == ResultData.DRAW)
            {
                reMatchButton.SetActive(true);
            }
            else
            {
                retryButton.SetActive(false);
                btnAnchor.SetLocalPositionX(113f);
            }
            rtnButton.SetActive(true);
        }
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            // Stores the enum's integer value (WIN 0, LOSE 1, DRAW 2) under this key, so the enum
            // order is part of the saved data.
            PlayerPrefs.SetInt("DEFINE_BATTLE_RESULT", (int)resultData);
            retryButton.SetActive(false);
            btnAnchor.SetLocalPositionX(113f);
            rtnButton.SetActive(true);
            // Network mode plays no effect here; StartOnlineResultNetwork shows it only after the
            // server call succeeds, which is why the NETWORK case below is empty.
            StartOnlineResultNetwork();
        }

        switch (GameSaveData.GetSelectMainGameMode())
        {
            case GameSaveData.MainGameMode.NETWORK:

                break;

            // Multiplayer shows both player marks and a crown instead of calling
            // ShowResultProduction; a draw uses only the draw effect and skips the crown layout.
            case GameSaveData.MainGameMode.MULTI:
                // 演出
                if(resultData == ResultData.DRAW)
                {
                    // エフェクト表示
                    Instantiate(Resources.Load(resultEffectName[2]), effectAnchor.position, Quaternion.identity, effectAnchor);
                }
                else
                {
                    // Replace swaps every "0" in the big mark's texture name for the result index,
                    // so WIN keeps the 0 texture and LOSE switches to the 1 texture.
                    playerMarkBig.gameObject.SetActive(true);

                    // テクスチャ変更
                    playerMarkBig.TextureName = playerMarkBig.TextureName.Replace("0", ((int)resultData).ToString());
                    effectAnchor.AddLocalPositionX(111f);

                    // The enum value doubles as a player index: WIN puts the crown on
                    // playerMark[0] and LOSE on playerMark[1]. The crown then moves right by
                    // PLAYER_MARK_OFFSET and the winning mark moves left by the same amount.
                    crown.transform.position = playerMark[(int)resultData].position;
                    crown.transform.AddLocalPositionX(PLAYER_MARK_OFFSET);

                    if (resultData == ResultData.WIN)
                    {
                        playerMark[0].AddLocalPositionX(-PLAYER_MARK_OFFSET);
                    }
                    else
                    {
                        playerMark[1].AddLocalPositionX(-PLAYER_MARK_OFFSET);
                    }
                    // エフェクト表示
                    Instantiate(Resources.Load(resultEffectName[0]), effectAnchor.position, Quaternion.identity, effectAnchor);
                }
                // プレイヤーマークを表示する。
                for (int i = 0; i < playerMark.Length; i++)
                {
                    playerMark[i].gameObject.SetActive(true);
                }
                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.MULTI_RESULT);
                break;

            default:
                // A single-player win also opens the review dialog before the result effect plays.
                if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
                {
                    if(resultData == ResultData.WIN)
                    {
                        ReviewDialog.Show();
                    }
                }
                ShowResultProduction();
                break;
        }
        // Runs for every mode, including network mode, where the result effect may appear only
        // later.
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAIN_GAME, true);
    }

    // 更新
    private void Update()
    {
        // Counts the click lock-out down each frame; the Click handlers act only once it reaches
        // zero or below, about 0.5 s after this component starts updating.
        btnClickInterval -= Time.deltaTime;
    }


    /// <summary>
    /// リザルトの演出
    /// </summary>
    public void ShowResultProduction()
    {
        // 演出
        if (resultData == ResultData.DRAW)
        {
            // Effect names are indexed 0 win, 1 lose, 2 draw, 3 rematch. A tournament draw uses
            // the rematch effect, matching the rematch button that Open shows in that case.
            if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
            {
                Instantiate(Resources.Load(resultEffectName[3]), effectAnchor.position, Quaternion.identity, effectAnchor);
            }
            else
            {
                // エフェクト表示
                Instantiate(Resources.Load(resultEffectName[2]), effectAnchor.position, Quaternion.identity, effectAnchor);
            }
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.DRAW);
        }
        else if (resultData == ResultData.WIN)
        {
            // サウンド再生
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.WIN);

            // エフェクト表示
            Instantiate(Resources.Load(resultEffectName[0]), effectAnchor.position, Quaternion.identity, effectAnchor);
        }
        else
        {
            // サウンド再生
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.LOSE);

            // エフェクト表示
            Instantiate(Resources.Load(resultEffectName[1]), effectAnchor.position, Quaternion.identity, effectAnchor);
        }
    }

    /// <summary>
    /// Reports the result and both totals to the network singleton. On failure it opens a dialog
    /// offering the title scene or a retry, and retry calls this method again with a fresh isFalse
    /// flag.
    /// </summary>
    void StartOnlineResultNetwork()
    {
        bool isFalse = false;
        SingletonCustom<NiftyNetwork>.Instance.CallBattleResult((ResultData.DRAW == resultData)
            ? NiftyNetwork.BATTLE_RESULT.DRAW
            : (ResultData.WIN == resultData)
                ? NiftyNetwork.BATTLE_RESULT.WIN
                : NiftyNetwork.BATTLE_RESULT.LOSE,
            SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false),
            SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false),
            (_data) =>
            {
                // isFalse is captured per call, so after the first failure dialog any later
                // callback for the same request is ignored; it neither reopens the dialog nor
                // shows the result.
                if (_data.result == NiftyNetwork.RESULT.FALSE && !isFalse)
                {
                    SingletonCustom<DM>.Instance.OpenDialog(new object[] {
                                                        DM.PARAM_LIST.DIALOG_TEXT, "通信に失敗しました" + Environment.NewLine
                                                                                    + "通信環境のよい場所" + Environment.NewLine
                                                                                    + "でお試しください",
                                                        DM.PARAM_LIST.BUTTON_TEXT, DM.List("タイトル", "リトライ"),
                                                        DM.PARAM_LIST.CALL_BACK, DM.List(new Action(() =>
                                                        {
                                                            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
                                                            return;
                                                        }), new Action(() =>
                                                        {
                                                            StartOnlineResultNetwork();
                                                            return;
                                                        })),
                                                        DM.PARAM_LIST.SHOW_BACK_FADE, true,
                    });
                    isFalse = true;
                }
                else if (isFalse == false)
                {
                    // Success path, the only place network mode plays the result effect and sound.
                    ShowResultProduction();
                }
                return;
            });
    }
    // スコアの表示設定
    public void SettingScore()
    {
        // 王冠を表示させるか
        if (resultData == ResultData.DRAW)
        {
            // A draw shows no crown. On LOSE the crown's local X is negated, so it moves to the
            // mirror-image side, for example x becomes -x.
            crown.gameObject.SetActive(false);
        }
        else if (resultData == ResultData.LOSE)
        {
            // X軸でプレイヤーを中心にマーク類を反転させる
            crown.transform.SetLocalPositionX(crown.transform.localPosition.x * -1f);
        }

        // 名前
        schoolNameText[0].text = SchoolData.GetCommonSchoolName(0, false, GameSaveData.MainGameMode.NONE);
        schoolNameText[1].text = SchoolData.GetCommonSchoolName(1, false, GameSaveData.MainGameMode.NONE);

        // スコアの表示数と、ハイフン表示かどうか
        bool fTwoFigUseFlg = (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) >= 10) ? true : (SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) >= 10) ? true : false;
        // If either total reaches two digits, both score displays shrink to 0.85 and the hyphen to
        // 0.6, so a 10–3 score shrinks both sides alike.
        if (fTwoFigUseFlg)
        {
            hyphen.SetScale(0.6f); // 10点以上の場合、X軸の表示幅が増えるのでスケールでずらす
        }
        else
        {
            hyphen.SetScale(1f);
        }

        // どっちが勝ちかのフラグ
        int fWinFlg = 0;
        // fWinFlg is 0 or 1 for the leading team and -1 on a draw; only the leader's digits get
        // the gold texture suffix.
        if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) == SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false))
        {
            fWinFlg = -1;
        }
        else if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) > SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false))
        {
            fWinFlg = 0;
        }
        else
        {
            fWinFlg = 1;
        }
        
        // Each sprite shows one decimal digit, k=0 for ones and k=1 for tens. The ones sprite's
        // threshold is 10^0-1 = 0, so a score of 0 still prints, while the tens sprite appears
        // only from 10. For a score of 12, k=0 gives (int)(12 % 10 / 1) = 2 and k=1 gives (int)(12
        // % 100 / 10) = 1.
        for (int k = 0; k < scorePlayer0.Length; k++)
        {
            scorePlayer0[k].gameObject.SetActive((SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) >= Mathf.Pow(10, k) - ((k == 0) ? 1 : 0)));
            if (scorePlayer0[k].gameObject.activeSelf)
            {
                scorePlayer0[k].TextureName = "point_" + (((int)(SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) % Mathf.Pow(10, k + 1) / Mathf.Pow(10, k))).ToString()) + ((fWinFlg == 0) ? "_gold" : string.Empty);
            }
            if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(0, false) >= 10)
            {
                // With two digits the ones sprite moves right to +78.3 and the tens sprite left to
                // -78.3; a single digit stays centred at 0.
                scorePlayer0[k].transform.SetLocalPositionX((k == 0) ? 78.3f : -78.3f);
            }
            else
            {
                scorePlayer0[k].transform.SetLocalPositionX(0f);
            }
            
            if (fTwoFigUseFlg)
            {
                scorePlayer0[k].SetScale(0.85f);
            }
            else
            {
                scorePlayer0[k].SetScale(1);
            }
        }
        // Same digit layout for team 1, gold only when fWinFlg is 1.
        for (int k = 0; k < scorePlayer1.Length; k++)
        {
            scorePlayer1[k].gameObject.SetActive((SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) >= Mathf.Pow(10, k) - ((k == 0) ? 1 : 0)));
            if (scorePlayer1[k].gameObject.activeSelf)
            {
                scorePlayer1[k].TextureName = "point_" + (((int)(SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) % Mathf.Pow(10, k + 1) / Mathf.Pow(10, k))).ToString()) + ((fWinFlg == 1) ? "_gold" : string.Empty);
            }
            if (SingletonCustom<GameUiManager>.Instance.GetTotalScore(1, false) >= 10)
            {
                scorePlayer1[k].transform.SetLocalPositionX((k == 0) ? 78.3f : -78.3f);
            }
            else
            {
                scorePlayer1[k].transform.SetLocalPositionX(0f);
            }
            
            if (fTwoFigUseFlg)
            {
                scorePlayer1[k].SetScale(0.85f);
            }
            else
            {
                scorePlayer1[k].SetScale(1);
            }
        }
    }

    // ゴール時間データの設定
    private void SettingGoalData()
    {
        // Builds two parallel text columns per team, times in goalTimeList and scorer names in
        // goalCharaTimeList, one line per goal; both arrays need at least two entries.
        for (int i = 0; i < 2; i++)
        {
            goalTimeList[i].text = string.Empty;
            goalCharaTimeList[i].text = string.Empty;

            for (int i2 = 0; i2 < SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i).Length; i2++)
            {
                // Each entry is a half label, then whole minutes truncated by the int cast, then
                // the minute suffix; for example 23.8 becomes 23.
                string timeText = (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i)[i2].isFirstHalf ? "前半" : "後半") + ((int)SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i)[i2].time) + "分";
                // Own goals get one rich-text color tag, and the name column shows O.G instead of
                // a character name; other goals get a second color and the scorer's name.
                if (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i)[i2].isOwn)
                {
                    timeText = "<color=#E94173FF>" + timeText + "</color>";
                }
                else
                {
                    timeText = "<color=#F9E00FFF>" + timeText + "</color>";
                }
                goalTimeList[i].text += timeText;

                if (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i)[i2].isOwn)
                {
                    goalCharaTimeList[i].text += "<color=#E94173FF>O.G</color>";
                }
                else
                {
                    goalCharaTimeList[i].text += SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i)[i2].chara.GetName();
                }
                // 最後の名前、時間は改行しない
                if (i2 != SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(i).Length - 1)
                {
                    // Newlines go only between entries, so the two columns keep matching line
                    // counts and end without a blank line.
                    goalTimeList[i].text += Environment.NewLine;
                    goalCharaTimeList[i].text += Environment.NewLine;
                }
            }
        }
        // Sizes the scroll range from the team with more goals; on equal counts team 1 is used,
        // which has the same number of lines.
        int fLine = (SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(0).Length > SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(1).Length) ? 0 : 1;
        int fCount = SingletonCustom<MainGameManager>.Instance.GetGoalDataListTeam(fLine).Length;
        // Stays 0 for four goals or fewer, so the scroll end anchor does not move.
        float scrollBarMoveLength = 0;
        // 4行以内であればスクロールバーを表示させない。
        if (fCount <= 4)
        {
            shootCharaListScrollBar.gameObject.SetActive(false);
            shootCharaListScroll.transform.SetLocalPositionX(0f);
        }
        else // 5行以上であれば
        {
            // テキストの高さ-表示領域分下げる
            scrollBarMoveLength = goalTimeList[fLine].preferredHeight;
            // The scroll distance is the text's preferred height minus 73, the amount treated as
            // the visible area.
            scrollBarMoveLength -= 73;
        }
        // Applied in both branches, so a short list resets any earlier scroll range to 0.
        shootCharaListScroll.SetEndAnchorPos(0f, scrollBarMoveLength);
    }

    #region ボタン
    /// <summary>
    /// Like every click handler below, returns early unless this layer is current and the click
    /// lock-out has run down.
    /// </summary>
    public void ClickTitleButton()
    {
        // 自分が表示中か
        if (!IsActive())
        {
            return;
        }

        if (btnClickInterval > 0)
        {
            return;
        }

        // シーン遷移
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);

        // サウンド再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.SCHOOL_CHIME, true);
    }

    /// <summary>
    /// Reloads the main game scene for another match.
    /// </summary>
    public void ClickRetryButton()
    {
        // 自分が表示中か
        if (!IsActive())
        {
            return;
        }

        if (btnClickInterval > 0)
        {
            return;
        }

        // シーン遷移
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME);

        // サウンド再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.SCHOOL_CHIME, true);
    }

    /// <summary>
    /// Unlike the title button, the destination depends on the game mode through ReturnScene.
    /// </summary>
    public void ClickRtnButton()
    {
        // 自分が表示中か
        if (!IsActive())
        {
            return;
        }

        if (btnClickInterval > 0)
        {
            return;
        }

        ReturnScene();

        // サウンド再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// Shared by the return button and LayerEnd. Network mode goes back to the online battle scene,
    /// tournament mode to the tournament scene, and every other mode to the title.
    /// </summary>
    void ReturnScene()
    {
        // シーン遷移
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
            
        }
        // トーナメント再開へ戻る場合は
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT);
        }
        else
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
        }

        // BGMストップ
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.SCHOOL_CHIME, true);
    }

    /// <summary>
    /// The share handlers post through PostShare after the same guards and leave the scene
    /// unchanged.
    /// </summary>
    public void ClickLineButton()
    {
        // 自分が表示中か
        if (!IsActive())
        {
            return;
        }

        if (btnClickInterval > 0)
        {
            return;
        }

        // LINEで共有
        PostShare.ToLINE();

        // サウンド再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickTwitterButton()
    {
        // 自分が表示中か
        if (!IsActive())
        {
            return;
        }

        if (btnClickInterval > 0)
        {
            return;
        }

        // Twitterで共有
        PostShare.ToTwitter();

        // サウンド再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    #endregion


    [SerializeField]
    [Header("ボタンアンカー")]
    Transform btnAnchor;
    [SerializeField]
    [Header("戻るボタン")]
    GameObject rtnButton;
    [SerializeField]
    [Header("再試合")]
    GameObject reMatchButton;
    [SerializeField]
    [Header("タイトル")]
    GameObject titleButton;
    [SerializeField]
    [Header("リトライ")]
    GameObject retryButton;
    [SerializeField]
    [Header("試合結果アンカー")]
    Transform resultDataAnchor;
    [SerializeField]
    [Header("ハイフン")]
    tk2dSpriteController hyphen;
    [SerializeField]
    [Header("学校名テキスト")]
    TMPro.TextMeshPro[] schoolNameText = new TMPro.TextMeshPro[2];
    [SerializeField]
    [Header("王冠")]
    GameObject crown;
    [SerializeField]
    [Header("エフェクトアンカー")]
    Transform effectAnchor;
    [SerializeField]
    [Header("プレイヤーマーク大")]
    tk2dSpriteController playerMarkBig;
    /// <summary>
    /// Open indexes these with the ResultData value, so entry 0 gets the crown on WIN and entry 1
    /// on LOSE.
    /// </summary>
    [SerializeField]
    [Header("プレイヤーマーク")]
    Transform[] playerMark;
    /// <summary>
    /// Two digit sprites per team, ones first and tens second, as SettingScore expects.
    /// </summary>
    [SerializeField]
    [Header("プレイヤー0スコア")]
    tk2dSpriteController[] scorePlayer0 = new tk2dSpriteController[2];
    [SerializeField]
    [Header("プレイヤー1スコア")]
    tk2dSpriteController[] scorePlayer1 = new tk2dSpriteController[2];
    
    /// <summary>
    /// Resource names loaded by index: 0 win, 1 lose, 2 draw, 3 rematch.
    /// </summary>
    string[] resultEffectName = new string[] { "WinEffect", "LoseEffect" ,"DrawEffect", "ReMatchEffect" };
    [SerializeField]
    [Header("ゴール時間リスト")]
    TMPro.TextMeshPro[] goalTimeList;
    [SerializeField]
    [Header("ゴールキャラ名リスト")]
    TMPro.TextMeshPro[] goalCharaTimeList;
    [SerializeField]
    [Header("シュートキャラリストスクロール")]
    ScrollManager shootCharaListScroll;
    [SerializeField]
    [Header("シュートキャラリストスクロールバー")]
    ScrollBarManager shootCharaListScrollBar;
    
    /// <summary>
    /// Horizontal shift applied to the crown and the winning player mark in multiplayer.
    /// </summary>
    float PLAYER_MARK_OFFSET = 45.7f;
        
    /// <summary>
    /// Seconds before any button responds; Update reduces it, and nothing here resets it.
    /// </summary>
    float btnClickInterval = 0.5f;

    /// <summary>
    /// Int casts of this enum serve as array indices, texture digits and a saved value, so the
    /// order WIN, LOSE, DRAW must stay fixed.
    /// </summary>
    public enum ResultData
    {
        WIN,
        LOSE,
        DRAW,
    }

    // 試合結果
    ResultData resultData = ResultData.DRAW;
}
