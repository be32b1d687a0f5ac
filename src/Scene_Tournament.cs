/*
 * Runs the eight-school bracket screen. On each enable it checks which scene came before: after a
 * match or school selection it redraws from saved data, and otherwise it first asks the server for
 * rivals and the clock, then picks the day's tournament state. Resume fills the school boxes;
 * InitTournamentData draws the bracket once per tournament type; UpdateTouenamentData replays
 * saved results round by round, generates scores for other schools' matches and queues the line,
 * lose and victory effects with a growing delay. The day checks and CheckShowStartBtn set
 * startBtnType, and ClickStartBtn branches on it. Slot numbers 0–7, the per-round arrays and the
 * player's slot pass between these methods through fields and PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class Scene_Tournament : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the player's bracket slot; only the TournamentPtNo property reads and
    /// writes it.
    /// </summary>
    private const string PREF_TOURNAMENT_PT_NO = "PREF_TOURNAMENT_PT_NO";
    /// <summary>
    /// Slot (0–7) that the player's own school was placed in the last time InitTournamentData drew
    /// the bracket. It is stored in PlayerPrefs, so it outlives the scene, and it reads 0 when
    /// nothing has been saved.
    /// </summary>
    public static int TournamentPtNo
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_TOURNAMENT_PT_NO, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_TOURNAMENT_PT_NO, value);
        }
    }
    /// <summary>
    /// Mode of the start button. The day checks in FindRivalCompetition, UpdateTouenamentData and
    /// ForfeitBattle, plus CheckShowStartBtn, set it, and ClickStartBtn branches on it. MAX means
    /// no mode chosen yet; OnEnable resets to it on every activation.
    /// </summary>
    public enum StartBtnType
    {
        START_GAME,
        LOSE,
        VICTORY,
        RESUME_GAME,
        NEXT_TOURNAMENT,
        NEW_TOURNAMENT,
        MAX,
    }
    /// <summary>
    /// One drawn bracket entry: a copy of a school's team data plus rank. InitTournamentData sets
    /// rank to 1 when an earlier entry shares the school's prefecture, and saves it per slot under
    /// PREF_SCHOOL_RANK.
    /// </summary>
    public struct TournamentPtSchoolData
    {
        public SchoolData.SchoolTeamData schoolTeamData;
        public int rank;
    }
    /// <summary>
    /// Serializable so the inspector can hold one round's bracket lines; tournamentLineList keeps
    /// one of these per round, indexed by round number, and each line is one match of that round.
    /// </summary>
    [System.Serializable]
    public struct TournamentLineList
    {
        public TournamentLine[] line;
    }
    // --------------------------------------------------
    // ヘッダー情報
    // --------------------------------------------------
    [SerializeField, Header("背景")]
    tk2dTiledSprite	backGround;		// 背景画像
    [SerializeField, Header("見出し背景")]
    tk2dSlicedSprite	headlineBack;		// 見出し背景
    [SerializeField, Header("日本地図")]
    GameObject	japanMap;		// 日本地図
    [SerializeField, Header("トーナメント名背景")]
    tk2dSlicedController	headLineBack;	// ヘッドライン背景
    /// <summary>
    /// Headline plate width as laid out in the scene, captured once in Init. ShowTouenamentName
    /// widens from this base, not from the current width, so repeated calls do not stack extra
    /// width.
    /// </summary>
    float	headLineBackWidth;			// ヘッドライン背景幅
    [SerializeField, Header("トーナメント名ボール")]
    Transform	headLineBall;		// ヘッドライン敵ボール
    [SerializeField, Header("トーナメント名")]
    TextMeshPro headLineText;		// ヘッドラインテキスト
    /// <summary>
    /// Ball position as laid out in the scene, captured once in Init; ShowTouenamentName offsets
    /// from it, so repeated name changes do not drift the ball.
    /// </summary>
    Vector3	headLineBallDefPos;		// ヘッドライン敵ボール初期位置
    // --------------------------------------------------
    bool	init;						// 初期化済み？
    /// <summary>
    /// While true, _ShowDescOpenTournament fades in the navigator, shows a start line and waits for
    /// a touch before the roulette.
    /// </summary>
    bool	isShowStartNavigater = true;				// ナビゲーター表示中？
    /// <summary>
    /// Set to true just before openProduction plays, so the opening effect runs once per screen.
    /// FindRivalCompetition sets it back to false to let _ShowDescOpenTournament play the effect.
    /// </summary>
    bool	isPlayOpenProduction;		// 開催演出を実行した
    /// <summary>
    /// When false, _ShowDescOpenTournament leaves for the school edit select scene instead of
    /// starting the name roulette.
    /// </summary>
    bool	isStartRoulette = true;					// 学校名ルーレットを実行するか
    /// <summary>
    /// Player's slot from the last draw. It is forced to 8, outside slots 0–7, when the save
    /// already records a loss, so no box matches it.
    /// </summary>
    int	mySchoolPtNo;				// 自分の学校のトーナメント参加番号
    /// <summary>
    /// Scratch value: the side of a pairing that won, 0 for the even slot and 1 for the odd slot,
    /// as read from the saved result.
    /// </summary>
    int	winSchoolNo;				// 指定した試合の勝利した学校の識別番号
    /// <summary>
    /// Bracket by round. Entry 0 holds the eight starting slots and entry r+1 holds the slots that
    /// won round r, with -1 until known. UpdateTouenamentData rebuilds it and ClickStartBtn indexes
    /// it to find the opponent.
    /// </summary>
    List<int[]>	tournamentSchoolList = new List<int[]>();
    /// <summary>
    /// Queued by FindRivalCompetition when the save shows a loss; Resume shows the wait message
    /// once and clears it.
    /// </summary>
    bool	isShowMessageNewTournament;	// 新しい大会メッセージを表示予定
    /// <summary>
    /// Queued when the final already has a battled result; Resume shows the next-tournament message
    /// once and clears it.
    /// </summary>
    bool	isShowMessageNextTournament;	// 次の大会メッセージを表示予定
    /// <summary>
    /// True when the server day shows the following tournament has already passed. It turns the
    /// player's pending match into a forfeit, changes the message wording, and is cleared after a
    /// message shows.
    /// </summary>
    bool	isAlreadyFinishNextTournament;	// 既に次の大会が終了している
    /// <summary>
    /// Tournament type the screen draws. Resume and FindRivalCompetition copy it from the save, and
    /// it is the type argument of most save reads here.
    /// </summary>
    GameSaveData.TournamentType	showTounamentType;	// 表示中のトーナメントデータ
    /// <summary>
    /// Multiplier that turns a win rate (0–1) into a score ceiling for generated matches; a rate of
    /// 0.5 gives a ceiling of 3.5.
    /// </summary>
    int	MAX_SETTING_POINTS = 7;		// 仮のスコアの最大値加算数
    /// <summary>
    /// Per side of a generated match: MAX_SETTING_POINTS times that school's win rate, the upper
    /// bound of its random score.
    /// </summary>
    float[] settingPointSeed = new float[2];						// スコア設定の初期値
    /// <summary>
    /// Generated score pair for the match being filled; index 0 is the even slot and index 1 the
    /// odd slot.
    /// </summary>
    int[] settingPoints = new int[2];							// 生成したスコア
    // --------------------------------------------------
    [SerializeField, Header("学校名情報")]
    TournamentSchoolData[]	schoolData;			// 学校データ
    [SerializeField, Header("トーナメント線リスト")]
    List<TournamentLineList>	tournamentLineList;	// トーナメント線情報
    /// <summary>
    /// Seconds before the current round's line and lose animations start. UpdateTouenamentData adds
    /// to it after the last generated match of each round, so later rounds animate after earlier
    /// ones.
    /// </summary>
    float	tournamentLineAnimaDelay;	// トーナメント線アニメーションの開始待ち時間
    [SerializeField, Header("学校詳細ダイアログ")]
    SchoolDetailsDialog	schoolDetailsDialog;	// 学校情報ダイアログ
    /// <summary>
    /// Names still free in the roulette, index-parallel with schoolNoList; OnStopRouletteSchoolName
    /// removes one pair each time a box stops.
    /// </summary>
    List<string>	schoolNameList = new List<string>();		// 学校名候補リスト
    /// <summary>
    /// Slot numbers paired by index with schoolNameList; filled with 0–7 after a draw.
    /// </summary>
    List<int>	schoolNoList = new List<int>();			// 学校番号候補リスト
    /// <summary>
    /// Win rate of the opponent picked in ClickStartBtn; a negative saved rate is replaced with a
    /// random 0–0.8 before choosing CPU strength.
    /// </summary>
    float	winningPercentage;			// 選択中の学校の勝率
    [SerializeField, Header("報酬ダイアログ")]
    TournamentRewardDialog	tournamentRewardDialog;	// 大会報酬ダイアログ
    /// <summary>
    /// Current start button mode; see StartBtnType.
    /// </summary>
    StartBtnType	startBtnType;				// スタートボタンの表示状態
    [SerializeField, Header("はじめるボタン")]
    GameObject	startBtn;			// NPCに話しかけるボタン
    [SerializeField, Header("はじめるボタンテキスト")]
    tk2dSprite	startBtnText;		// NPCに話しかけるボタンのテキスト
    [SerializeField, Header("開催文字エフェクト")]
    OpenProduction	openProduction;		// 開催文字エフェクト
    [SerializeField, Header("優勝文字エフェクト")]
    ParticleSystem	victoryTextEffect;		// 優勝文字エフェクト
    [SerializeField, Header("優勝演出")]
    VictoryProduction	victoryProduction;	// 優勝演出
    [SerializeField, Header("対戦開始演出")]
    BattleStartProduction	battleStartProduction;	// 対戦開始演出
    [SerializeField, Header("敗退演出")]
    LoseProduction	loseProduction;		// 敗退演出
    [SerializeField, Header("ナビゲーターアンカー")]
    Transform	navigatorAnchor;			// ナビゲーターアンカー
    [SerializeField, Header("ナビゲーター背景")]
    tk2dSpriteController	navigatorBack;	// ナビゲーター背景
    // --------------------------------------------------
    bool	showDescOpenTournament;		// 開催説明を表示した
    [SerializeField, Header("ヘルプ")]
    SimpleDialogBase	helpDialog;		// ヘルプダイアログ
    /// <summary>
    /// Scratch colour that Fade writes before each tween.
    /// </summary>
    Color	colorTemp;					// 色一時保存用
    public GameObject[] debugBtnList;	// デバグボタンリスト

    /// <summary>
    /// Eight entries filled from TOURNAMENT school slots 0–7 by InitTournamentData. The index is
    /// the source slot, not the drawn position; source 0 is the player's own school.
    /// </summary>
    private TournamentPtSchoolData[] tournamentPtSchoolDataList = new TournamentPtSchoolData[8];						// トーナメント参加番号ごとの学校リスト

    /// <summary>
    /// Key prefix; the slot number is appended, e.g. PREF_SCHOOL_RANK3 for slot 3.
    /// </summary>
    private string PREF_SCHOOL_RANK = "PREF_SCHOOL_RANK";
    /// <summary>
    /// Key holding 0 or 1. ClickStartBtn picks one of two areas per tournament type by it and flips
    /// it on each game start, so consecutive matches alternate areas.
    /// </summary>
    private string PREF_TOURNAMENT_SELECT_STAGE = "PREF_TOURNAMENT_SELECT_STAGE";

    /// <summary>
    /// Runs on each activation. The layer callback is registered first so IsActive sees this
    /// screen, and Init caches the layout before any headline resize. Lines and boxes are then
    /// cleared before one of three entry paths fills them again.
    /// </summary>
    void OnEnable()
    {
        // Cleared so an earlier visit's forfeit state cannot carry into this one; only the day
        // checks below set it again.
        isAlreadyFinishNextTournament = false;
        OpenLayer();

        Init();

        // トーナメント結果線を初期化
        for (int i = 0; i < tournamentLineList.Count; i++)
        {
            for (int j = 0; j < tournamentLineList[i].line.Length; j++)
            {
                // Clears every line's result so UpdateTouenamentData can set them afresh.
                tournamentLineList[i].line[j].Reset();
            }
        }
        // 学校ボックスを初期化
        for (int i = 0; i < schoolData.Length; i++)
        {
            // Blank box: empty name, prefecture and rank 0, with the callbacks wired. Resume
            // replaces this with real data.
            schoolData[i].SetData(i, string.Empty, 0, 0, ClickSchoolBtn, OnStopRouletteSchoolName, false, true, GameSaveData.GetNowTournamentType());
        }
        // スタートボタンを初期化
        startBtnType = StartBtnType.MAX;

        // 試合から戻ってきた
        if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.MAIN_GAME))
        {
            // Back from a match: saved results already exist, so the bracket is redrawn from the
            // save without contacting the server.
            Resume();
            SingletonCustom<AudioManager>.Instance.BgmStop();
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0, 0.75f, 1, 0);
        }
        // 学校選択から戻ってきた
        else if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT))
        {
            // 全同一都道府県トーナメント校フラグをOFF
            for (int i = 0; i < 4; i++)
            {
                // Clears the tournament flag on own-school slots 0–3 first, so only the school
                // selected next stays flagged.
                SchoolData.SetIsUseTournament(i, false, SchoolData.DataType.OWN, true);
            }
            // 選択校を同一都道府県トーナメント校フラグをON
            SchoolData.SetIsUseTournament(SchoolData.GetSelectSchoolNo(2), true, SchoolData.DataType.OWN, true);

            // プレイヤー大会参加フラグをON
            GameSaveData.SetTournamentPt(true, true);
            // Copies the selected own school into TOURNAMENT_OWN slot 0. InitTournamentData later
            // copies that into TOURNAMENT slot 0, the source index that marks the player.
            SchoolData.SetSchoolData(SchoolData.GetSchoolData(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN), 0, SchoolData.DataType.TOURNAMENT_OWN, false);
            // The player's prefecture comes from the network profile, not from the selected
            // school; CheckTournamentName reads it back from TOURNAMENT_OWN slot 0.
            SchoolData.SetPrefectures(0, SchoolData.GetPrefectures(0, SchoolData.DataType.NETWORK_PROFILE), SchoolData.DataType.TOURNAMENT_OWN);
            Debug.Log("県 = " + SchoolData.GetPrefectures(0, SchoolData.DataType.NETWORK_PROFILE));

            SingletonCustom<AudioManager>.Instance.BgmStop();
            // Plays at half the 0.75 volume that the other entry paths use.
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0, 0.75f * 0.5f, 1, 0);
            Resume();
        }
        else
        {
            // すでにトーナメントBGMを再生中の場合はトラックを停止しない
            if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TOURNAMENT))
            {
                SingletonCustom<AudioManager>.Instance.BgmStop();
            }

            // Fresh entry: the bracket state depends on the server clock, so all remaining setup
            // waits for the FindRivalCompetition callback.
            FindRivalCompetition();
        }

        // Bottom banner requested on every entry path, after the path-specific setup.
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

    /// <summary>
    /// Requests rival data for the prefectural competition. The callback overwrites opponent slots,
    /// uses the server clock to decide whether a new tournament day has come, and then either plays
    /// the opening effect or calls Resume. On failure a two-button message offers the title scene
    /// or a retry, and retry calls this method again with a new cancelFlag.
    /// </summary>
    public void FindRivalCompetition()
    {
        // Captured by the callback. If the same callback runs again after a failure was handled,
        // it returns at once instead of starting the screen.
        bool cancelFlag = false;
        SingletonCustom<NiftyNetwork>.Instance.CallFindRivalCompetition(NiftyNetwork.COMPETITION.PREFECTURAL, (_data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE && !cancelFlag)
            {
                Debug.Log("通信失敗");
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT,
                "通信に失敗しました" + Environment.NewLine + "通信環境のよい場所" + Environment.NewLine + "でお試しください",
                DM.PARAM_LIST.BUTTON_TEXT,
                DM.List(new string[]{ "タイトル", "リトライ" }),
                DM.PARAM_LIST.CALL_BACK,
                DM.List(new Action[]{
                delegate() {
                    // First button: leave for the title scene.
                    SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
                },delegate() {
                    // Second button: a new request whose callback has its own cancelFlag.
                    FindRivalCompetition();
                }
                	})
                );
                // Set after the message so later runs of this callback stop at the check below.
                cancelFlag = true;
                return;
            }
            if (cancelFlag)
            {
                return;
            }

            Debug.Log("通信成功");
            // 対戦相手を上書きする
            if (GameSaveData.CheckNeedTournamentOpponent(SingletonCustom<NiftyNetwork>.Instance.GetClock()) != GameSaveData.TournamentType.MAX)
            {
                // Rival data is written only when CheckNeedTournamentOpponent returns a type other
                // than MAX.
                Debug.Log("対戦相手データを引っ張ってきた");
                // Opponents fill TOURNAMENT slots 1–7, and slot 0 stays for the player. A rival
                // entry is used when the list reaches that index and its name is non-null;
                // otherwise a dummy school is built for the slot. E.g. with 5 rivals, slots 6 and
                // 7 get dummies.
                for (int _teamNo = 0; _teamNo < 7; _teamNo++)
                {
                    if (_teamNo < SingletonCustom<NiftyNetwork>.Instance.rivalDataList.Length && SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].schoolName != null)
                    {
                        SchoolData.RestoreServerDatas(
                    _teamNo + 1,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].schoolName,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].uniformNo,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].formationNo,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].teamData,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].foundationDay,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].address,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].tactics,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].totalWin,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].totalLose,
                    SingletonCustom<NiftyNetwork>.Instance.rivalDataList[_teamNo].totalDraw,
                    SchoolData.DataType.TOURNAMENT
                    );
                    }
                    else
                    {
                        SchoolData.CreateTournamentDamySchoolData(_teamNo + 1);
                        SchoolData.SetSchoolData(SchoolData.GetTournamentDamySchoolData(), _teamNo + 1, SchoolData.DataType.TOURNAMENT, false);
                    }
                }
                // Re-applies the profile prefecture to TOURNAMENT_OWN slot 0 after the rivals are
                // written.
                SchoolData.SetPrefectures(0, SchoolData.GetPrefectures(0, SchoolData.DataType.NETWORK_PROFILE), SchoolData.DataType.TOURNAMENT_OWN);
            }

            // 新しい大会を始める日になった
            if (GameSaveData.CheckNextTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
            {
                // 大会の途中で次の日を迎えてしまったので敗退処理
                if (GameSaveData.IsTournamentPt() && !GameSaveData.IsTournamentLose() && !CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, 0), 0, 1))
                {
                    // Entered, not lost, and the final (round 2, match 0) has no result in 0..1:
                    // the day turned mid-run, so the player's next match becomes a forfeit.
                    Debug.Log("大会の途中で日をまたいだので敗退");
                    ForfeitBattle();
                }
                // 途中段階で次の日を迎え、対戦相手が決定した場合
                else if (GameSaveData.IsTournamentPt() && CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, 0), 0, 1) && !GameSaveData.IsTournamentBattled(2, 0))
                {
                    // Final has a result but is not yet marked battled: the button offers the next
                    // tournament.
                    if (GameSaveData.CheckNextTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
                    {
                        startBtnType = StartBtnType.NEXT_TOURNAMENT;
                    }
                    // Logs the current type index beside the days elapsed since the open day; the
                    // check below compares the two.
                    Debug.Log("参加日数 = " + (int)GameSaveData.GetNowTournamentType() + "日" + Environment.NewLine + "経過日数 = " + GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");
                    // 次の大会が終わっている場合
                    if (GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) - (int)GameSaveData.GetNowTournamentType() >= 2)
                    {
                        // Elapsed days minus the type index of 2 or more means the following
                        // tournament has also passed. E.g. type 1 with 3 elapsed days gives 2, so
                        // the button becomes LOSE.
                        Debug.Log("既に次の大会が終わっている");
                        isAlreadyFinishNextTournament = true;
                        startBtnType = StartBtnType.LOSE;
                    }
                }
                // 参加経験が無い場合
                else if (GameSaveData.CheckStartTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
                {
                    // 前の大会が残ってる場合、最高のトーナメントチャレンジ履歴になる様に調整
                    if (GameSaveData.IsTournamentPt() && !GameSaveData.IsTournamentLose())
                    {
                        // A run from before is still entered and unlost: the type moves up one,
                        // the screen counts as already finished, and the button offers
                        // NEW_TOURNAMENT.
                        Debug.Log("既に次の大会が終わっている");
                        GameSaveData.SetNowTournamentType(GameSaveData.GetNowTournamentType() + 1, true);
                        isAlreadyFinishNextTournament = true;
                        startBtnType = StartBtnType.NEW_TOURNAMENT;
                    }
                    // まっさらな状態から新規で始める
                    else
                    {
                        Debug.Log("新しい大会へ進める");
                        // Nothing to carry over: all types are reset and the current server clock
                        // becomes the new open day.
                        GameSaveData.ResetTournamentData(GameSaveData.TournamentType.MAX);
                        GameSaveData.SetTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock());
                        // 開催演出の再生を許可
                        isPlayOpenProduction = false;
                    }
                }
                // 前回の大会で敗退している場合
                else if (GameSaveData.IsTournamentLose())
                {
                    // Loss recorded in the save: only the wait message is queued.
                    Debug.Log("敗退している");
                    // 次の大会まで待ってくださいダイアログを表示フラグON
                    isShowMessageNewTournament = true;
                }
                else
                {
                    // Earlier type was won and a new day came: advance one type and allow the
                    // opening effect.
                    Debug.Log("次の大会へ進める");
                    // 開催演出の再生を許可
                    isPlayOpenProduction = false;
                    // The type advances here before the elapsed-day comparison below uses it.
                    GameSaveData.SetNowTournamentType(GameSaveData.GetNowTournamentType() + 1, true);
                    Debug.Log("参加日数 = " + (int)GameSaveData.GetNowTournamentType() + "日" + Environment.NewLine + "経過日数 = " + GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");
                    // 次の大会が終わっている場合
                    if (GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) - (int)GameSaveData.GetNowTournamentType() >= 1)
                    {
                        // The threshold is 1 here because the type has already advanced: type 2
                        // with 3 elapsed days gives 1.
                        Debug.Log("既に次の大会が終わっている");
                        isAlreadyFinishNextTournament = true;
                        startBtnType = StartBtnType.LOSE;
                    }
                }
            }
            // 前回の大会で敗退している場合
            else if (GameSaveData.IsTournamentLose())
            {
                // Same day, loss recorded: queue the wait message.
                Debug.Log("敗退している");
                // 次の大会まで待ってくださいダイアログを表示フラグON
                isShowMessageNewTournament = true;
            }
            // 大会参加中 / 試合終了済み / 決勝戦の場合
            else if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, 0), 0, 1) && GameSaveData.IsTournamentBattled(2, 0))
            {
                // Same day and the final is battled with a result: queue the next-tournament
                // message.
                Debug.Log("優勝している");
                // 次の大会まで待ってくださいダイアログを表示フラグON
                isShowMessageNextTournament = true;
            }
            // 大会参加中 / 試合終了済み / 決勝戦ではない場合
            else
            {
                // Same day, run still going: nothing extra is queued.
                Debug.Log("大会中");
            }
            // From here both the new-day and the same-day outcomes continue with the current type.
            Debug.Log("イベント開始時の場合");
            // 表示中の大会データ
            showTounamentType = GameSaveData.GetNowTournamentType();
            // イベント開始時の場合、地方大会以降からはじめられる
            if (GameSaveData.GetNowTournamentType() == GameSaveData.TournamentType.PREFECTURAL_COMPE && !GameSaveData.IsLoadTournamentOpponent(showTounamentType))
            {
                // Prefectural stage whose opponents are not drawn yet: only the headline and
                // opening effect run here. The flag is set first so _ShowDescOpenTournament does
                // not play the effect again.
                ShowTouenamentName();
                isPlayOpenProduction = true;
                openProduction.Play(0, headLineText.text, (int)showTounamentType, true);
            }
            else
            {
                // Every other case redraws the bracket now; if the tournament BGM is already
                // playing, only its volume is restored.
                Resume();
                // すでにトーナメントBGMを再生中の場合はトラックを停止しない
                if (SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TOURNAMENT))
                {
                    SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.75f);
                }
                else
                {
                    SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0, 0.75f, 1, 0);
                }
            }
        });
    }

    /// <summary>
    /// Registered as the layer close callback. It leaves for event select, except while an
    /// interstitial native ad is showing.
    /// </summary>
    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        if (AdManager.Instance.IsShowNativeAd(AdManager.NativeType.INTERSTITIAL))
        {
            return;
        }
        ReturnScene();
    }

    /// <summary>
    /// Pushes LayerEnd as the close callback of the current layer; IsActive compares against it.
    /// </summary>
    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// Delegate comparison: true only while LayerEnd is the current layer's close callback. When
    /// another callback is current, every button handler below returns at once.
    /// </summary>
    bool IsActive()
    {
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }
    /// <summary>
    /// Button gate; currently the same check as IsActive.
    /// </summary>
    bool IsButtonActive()
    {
        return IsActive();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        // Layout must be read once from the untouched scene; a second enable would otherwise
        // capture an already widened plate and a moved ball.
        if (init)
        {
            return;
        }
        init = true;

        // ヘッドライン背景幅を取得
        headLineBackWidth = headLineBack.DimensionsX;
        // ヘッドラインボール初期位置を保存
        headLineBallDefPos = headLineBall.localPosition;
    }

    /// <summary>
    /// トーナメントデータ初期化
    /// </summary>
    bool InitTournamentData()
    {
        // 既に対戦相手を読み込んだか？
        if (!GameSaveData.IsLoadTournamentOpponent(showTounamentType))
        {

            // Copies the player's school from TOURNAMENT_OWN slot 0 into TOURNAMENT slot 0, so
            // source index 0 in the draw below is the player.
            SchoolData.SetSchoolData(0, SchoolData.DataType.TOURNAMENT_OWN, 0, SchoolData.DataType.TOURNAMENT, true);

            // 重複校対策をする
            int[] _checkList = new int[8];
            // Source indexes that are placed first in each pairing.
            List<int> _otherPrefSchoolNo = new List<int>();
            // Source indexes flagged as sharing a prefecture with an earlier school.
            List<int> _samePrefSchoolNo = new List<int>();
            // Count of flagged schools; the regional pairing below runs only when it is above 0.
            int _samePrefNum = 0;
            // 参加番号リストを初期化
            for (int i = 0; i < tournamentPtSchoolDataList.Length; i++)
            {
                // Entries start null in the struct array, so team data is allocated on first use
                // and reused on later draws.
                if (tournamentPtSchoolDataList[i].schoolTeamData == null)
                {
                    tournamentPtSchoolDataList[i].schoolTeamData = new SchoolData.SchoolTeamData();
                }
                // Snapshot of slot i taken before slots are overwritten in their drawn order
                // below.
                tournamentPtSchoolDataList[i].schoolTeamData.Copy(SchoolData.GetSchoolData(i, SchoolData.DataType.TOURNAMENT), true);
                tournamentPtSchoolDataList[i].rank = 0;
            }

            // 重複校を探す
            for (int i = 0; i < tournamentPtSchoolDataList.Length; i++)
            {
                // Already flagged by an earlier school: it joins the same-prefecture list and is
                // not compared further.
                if (tournamentPtSchoolDataList[i].rank == 1)
                {
                    _samePrefSchoolNo.Add(i);
                    continue;
                }
                // 初期化
                tournamentPtSchoolDataList[i].rank = 0;
                _otherPrefSchoolNo.Add(i);
                // Scans later entries only and flags just the first match. E.g. prefectures
                // A,B,A,A: entry 0 flags entry 2 and stops, entry 2 is skipped as flagged, and
                // entry 3 finds no later match, so it lands in the other list.
                for (int j = i; j < tournamentPtSchoolDataList.Length; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    // 県が同じ学校
                    if (tournamentPtSchoolDataList[i].schoolTeamData.prefectures == tournamentPtSchoolDataList[j].schoolTeamData.prefectures)
                    {
                        tournamentPtSchoolDataList[j].rank = 1;
                        ++_samePrefNum;
                        break;
                    }
                }
            }
            // Special pairing applies only to the regional type when a shared prefecture exists.
            // Each first-round pair gets an other-prefecture school on the left and, where
            // CheckCanSelectedSchool allows, a flagged school on the right. All other cases use a
            // plain shuffle.
            if (_samePrefNum > 0 && GameSaveData.CheckNowTournamentType(GameSaveData.TournamentType.REGIONAL_COMPE))
            {
                // Both candidate lists are shuffled so the picks taken from their ends below vary
                // between draws.
                int[] _otherPrefSchoolNoArray = _otherPrefSchoolNo.ToArray();
                _otherPrefSchoolNoArray = Shuffle<int>(_otherPrefSchoolNoArray);
                _otherPrefSchoolNo.Clear();
                _otherPrefSchoolNo.AddRange(_otherPrefSchoolNoArray);

                int[] _samePrefSchoolNoArray = _samePrefSchoolNo.ToArray();
                _samePrefSchoolNoArray = Shuffle<int>(_samePrefSchoolNoArray);
                _samePrefSchoolNo.Clear();
                _samePrefSchoolNo.AddRange(_samePrefSchoolNoArray);
                // 一旦リセット
                for (int _index = 0; _index < _checkList.Length; _index++)
                {
                    // -1 marks a free slot; CheckCanSelectedSchool stops its scan at the first -1.
                    _checkList[_index] = -1;
                }
                // 組み合わせを決める
                for (int _battleNo = 0; _battleNo < 4; _battleNo++)
                {
                    // 他県の学校の対戦優先
                    for (int _otherSchoolListNum = _otherPrefSchoolNo.Count - 1; _otherSchoolListNum >= 0; _otherSchoolListNum--)
                    {
                        // 対戦校にすることが出来る学校か
                        if (!CheckCanSelectedSchool(_otherPrefSchoolNo[_otherSchoolListNum], _checkList, _battleNo))
                        {
                            // Rejected when a school already placed in the checked slots shares
                            // this school's prefecture.
                            continue;
                        }
                        // Left slot of pair _battleNo (slots 0, 2, 4, 6) takes the last eligible
                        // school from the list, which is then removed.
                        _checkList[_battleNo * 2] = _otherPrefSchoolNo[_otherSchoolListNum];
                        Debug.Log(_checkList[_battleNo * 2] + "が");
                        _otherPrefSchoolNo.RemoveAt(_otherSchoolListNum);
                        // 重複校が存在する場合
                        if (_samePrefSchoolNo.Count > 0)
                        {
                            // 重複校をスキャン
                            for (int _samePrefSchoolNum = _samePrefSchoolNo.Count - 1; _samePrefSchoolNum >= 0; _samePrefSchoolNum--)
                            {
                                // 対戦校にすることが出来る学校か
                                if (!CheckCanSelectedSchool(_samePrefSchoolNo[_samePrefSchoolNum], _checkList, _battleNo))
                                {
                                    continue;
                                }
                                // A flagged school fills the right slot, so same-prefecture
                                // schools meet different opponents.
                                _checkList[_battleNo * 2 + 1] = _samePrefSchoolNo[_samePrefSchoolNum];
                                Debug.Log(_checkList[_battleNo * 2 + 1] + "と戦う");
                                _samePrefSchoolNo.RemoveAt(_samePrefSchoolNum);
                                break;
                            }
                        }
                        // 対戦校が見つからない
                        if (_checkList[_battleNo * 2 + 1] == -1)
                        {
                            // 他県の学校
                            for (int i = (_otherSchoolListNum - 1); i >= 0; i--)
                            {
                                // 対戦校にすることが出来る学校か
                                if (!CheckCanSelectedSchool(_otherPrefSchoolNo[i], _checkList, _battleNo))
                                {
                                    continue;
                                }
                                // Fallback: an earlier other-prefecture school fills the right
                                // slot. Only indexes below the one just removed are scanned, so
                                // the removal shifts nothing still to be checked.
                                _checkList[_battleNo * 2 + 1] = _otherPrefSchoolNo[i];
                                Debug.Log(_checkList[_battleNo * 2 + 1] + "と戦う");
                                _otherPrefSchoolNo.RemoveAt(i);
                                break;
                            }
                        }
                        // One left school per pair: the outer scan stops after the first eligible
                        // one.
                        break;
                    }
                }
                // 対戦校同士の位置をランダムで入れ換える
                for (int _index = 0; _index < (_checkList.Length / 2); _index++)
                {
                    // A roll of 0–50 swaps the two sides of the pair, 51 of the 100 values
                    // Random.Range(0, 100) can return.
                    if (UnityEngine.Random.Range(0, 100) <= 50)
                    {
                        // CalcManager.mCalcInt holds the value during the swap.
                        CalcManager.mCalcInt = _checkList[_index * 2];
                        _checkList[_index * 2] = _checkList[_index * 2 + 1];
                        _checkList[_index * 2 + 1] = CalcManager.mCalcInt;
                    }
                }
                // 1/2を位置を入れ換える
                if (UnityEngine.Random.Range(0, 100) <= 50)
                {
                    // On a separate roll, slots 0–3 trade places with 4–7 as a block.
                    int[] tempList = new int[4];
                    tempList[0] = _checkList[0];
                    tempList[1] = _checkList[1];
                    tempList[2] = _checkList[2];
                    tempList[3] = _checkList[3];
                    _checkList[0] = _checkList[4];
                    _checkList[1] = _checkList[5];
                    _checkList[2] = _checkList[6];
                    _checkList[3] = _checkList[7];
                    _checkList[4] = tempList[0];
                    _checkList[5] = tempList[1];
                    _checkList[6] = tempList[2];
                    _checkList[7] = tempList[3];
                }
                // 1/4を位置を入れ換える
                for (int _index = 0; _index < 2; _index++)
                {
                    if (UnityEngine.Random.Range(0, 100) <= 50)
                    {
                        // Within each half, the two pairs trade places: e.g. _index 1 swaps slots
                        // 4,5 with 6,7.
                        int[] tempList = new int[2];
                        tempList[0] = _checkList[_index * 4];
                        tempList[1] = _checkList[(_index * 4) + 1];
                        _checkList[_index * 4] = _checkList[(_index * 4) + 2];
                        _checkList[(_index * 4) + 1] = _checkList[(_index * 4) + 3];
                        _checkList[(_index * 4) + 2] = tempList[0];
                        _checkList[(_index * 4) + 3] = tempList[1];
                    }
                }
            }
            else
            {
                for (int _index = 0; _index < _checkList.Length; _index++)
                {
                    // Identity order 0–7 that is then shuffled, so the player's school (source 0)
                    // can land in any slot.
                    _checkList[_index] = _index;
                }
                _checkList = Shuffle<int>(_checkList);
            }
            // Rebuilt below in slot order for the roulette.
            schoolNameList.Clear();
            // ランダムでトーナメント参加番号ごとの学校を決める
            for (int i = 0; i < tournamentPtSchoolDataList.Length; i++)
            {
                // 学校名などのデータを差し替え
                SchoolData.SetSchoolData(tournamentPtSchoolDataList[_checkList[i]].schoolTeamData, i, SchoolData.DataType.TOURNAMENT, true);
                // _checkList[i] is the source index placed at slot i; the slot that receives
                // source 0 is the player's.
                if (_checkList[i] == 0)
                {
                    TournamentPtNo = i;
                }
                // Rank goes with the school to its drawn slot and is read back in Resume.
                PlayerPrefs.SetInt(PREF_SCHOOL_RANK + i, tournamentPtSchoolDataList[_checkList[i]].rank);
                // Name is read after the overwrite, so list position equals slot number.
                schoolNameList.Add(SchoolData.GetSchoolData(i, SchoolData.DataType.TOURNAMENT).schoolName);
                if (_checkList[i] == 0)
                    mySchoolPtNo = i;
            }
            // Slot numbers 0–7 paired index-for-index with schoolNameList.
            schoolNoList.Clear();
            for (int i = 0; i < tournamentPtSchoolDataList.Length; i++)
            {
                schoolNoList.Add(i);
            }
            if (GameSaveData.IsTournamentLose())
            {
                // A recorded loss parks the player at 8, past the last slot.
                mySchoolPtNo = 8;
            }
            // The slot is saved per type; Resume compares each box index with it to highlight the
            // player.
            GameSaveData.SetTournamentPtNo(mySchoolPtNo, showTounamentType, true);
            // Marks this type as drawn, so later Resume calls skip the draw and this method
            // returns false.
            GameSaveData.SetLoadTournamentOpponent(true, showTounamentType);
            for (int i = 0; i < schoolData.Length; i++)
            {
                // Each box gets its own name and the full name and number lists; the third
                // argument rises 5, 7, … 19 by slot.
                schoolData[i].SetRouletteData(i, schoolNameList[i], 5 + i * 2, schoolNameList.ToArray(), schoolNoList.ToArray());
            }
            if (isAlreadyFinishNextTournament)
            {
                // Next tournament already over: the player's match is forfeited instead of running
                // the opening and roulette. LOSE is set only if no mode was chosen earlier.
                ForfeitBattle();
                if (startBtnType == StartBtnType.MAX)
                {
                    startBtnType = StartBtnType.LOSE;
                }
            }
            else
            {
                // Normal draw: the opening effect, navigator and roulette run as a coroutine.
                StartCoroutine(_ShowDescOpenTournament());
            }
            // true tells Resume a fresh draw just happened.
            return true;
        }
        return false;
    }

    /// <summary>
    /// 対戦校にすることが出来る学校か
    /// </summary>
    /// <param name="_no"></param>
    /// <param name="_list"></param>
    /// <param name="_nowIndex"></param>
    /// <returns>対戦校にできる場合TRUE,対戦校候補に既に都道府県が同じ学校が居る場合FALSE</returns>
    bool CheckCanSelectedSchool(int _no, int[] _list, int _nowIndex)
    {
        // Only pairs 0 and 1 are checked; for _nowIndex 2 or 3 any school is accepted.
        if (_nowIndex * 2 >= 4)
        {
            return true;
        }
        // Compares with slots 0 to (_nowIndex+1)*2-1, e.g. slots 0–3 for pair 1, stopping at the
        // first empty (-1) slot.
        for (int i = 0; i < ((_nowIndex + 1) * 2); i++)
        {
            // 空き次第終了
            if (_list[i] == -1)
            {
                return true;
            }
            // 都道府県が同じなら、対戦校にはしない
            if (tournamentPtSchoolDataList[_no].schoolTeamData.prefectures == tournamentPtSchoolDataList[_list[i]].schoolTeamData.prefectures)
            {
                // Logs both prefectures by name through OnlineUserData.AddressList.
                Debug.Log("都道府県が同じ : [" + _no + "] " + OnlineUserData.AddressList[tournamentPtSchoolDataList[_no].schoolTeamData.prefectures] + " : _list[" + i + "] = " + OnlineUserData.AddressList[tournamentPtSchoolDataList[_list[i]].schoolTeamData.prefectures]);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// トーナメント画面に戻ってきた
    /// </summary>
    void Resume()
    {
        // The navigator backdrop starts hidden; coroutines started from here show it again.
        navigatorBack.gameObject.SetActive(false);
        // 表示中の大会データ
        showTounamentType = GameSaveData.GetNowTournamentType();

        // トーナメントデータ初期化
        ShowTouenamentName();
        // Draws the bracket on the first visit for this type. The two loops below differ only in
        // the eighth SetData argument: true after a fresh draw unless the run is already finished,
        // false on later visits.
        if (InitTournamentData())
        {
            for (int i = 0; i < schoolData.Length; i++)
            {
                schoolData[i].SetData(i
                    , SchoolData.GetSchoolName(i, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT)
                    , SchoolData.GetPrefectures(i, SchoolData.DataType.TOURNAMENT)
                    , PlayerPrefs.GetInt(PREF_SCHOOL_RANK + i, 0)
                    , ClickSchoolBtn
                    , OnStopRouletteSchoolName
                    , (i == GameSaveData.GetTournamentPtNo(showTounamentType))
                    , (true && !isAlreadyFinishNextTournament), GameSaveData.GetNowTournamentType()
                );
            }
        }
        // 負荷軽減
        else
        {
            for (int i = 0; i < schoolData.Length; i++)
            {
                schoolData[i].SetData(i
                    , SchoolData.GetSchoolName(i, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT)
                    , SchoolData.GetPrefectures(i, SchoolData.DataType.TOURNAMENT)
                    , PlayerPrefs.GetInt(PREF_SCHOOL_RANK + i, 0)
                    , ClickSchoolBtn
                    , OnStopRouletteSchoolName
                    , (i == GameSaveData.GetTournamentPtNo(showTounamentType))
                    , (false), GameSaveData.GetNowTournamentType()
                );
            }
        }

        // Order matters: UpdateTouenamentData sets line data and may set startBtnType before
        // CheckShowStartBtn reads it.
        UpdateTouenamentData();
        // Line and lose animations start one second later, invoked by method name, so the string
        // must match the method name.
        Invoke("StartBattleResultAnimation", 1f);
        CheckShowStartBtn();
        // Messages queued by FindRivalCompetition are shown once and cleared.
        if (isShowMessageNewTournament)
        {
            isShowMessageNewTournament = false;
            ShowMessageNewTournament();
        }
        if (isShowMessageNextTournament)
        {
            isShowMessageNextTournament = false;
            ShowMessageNextTournament();
        }
    }

    /// <summary>
    /// 大会開催メッセージ
    /// </summary>
    IEnumerator _ShowDescOpenTournament(bool _showNavigator = false)
    {
        // 開催演出を再生している場合は待つ
        if (!isPlayOpenProduction)
        {
            // Marked as played before starting, so this effect runs at most once per screen.
            isPlayOpenProduction = true;
            openProduction.Play(0, headLineText.text, (int)showTounamentType);
            // Polled each frame until the opening effect ends.
            while (openProduction.IsPlay())
            {
                yield return null;
            }
        }
        // ナビゲーター表示が許可されている場合、表示中か
        if (isShowStartNavigater)
        {
            // The backdrop is made transparent before activation so the fade starts from
            // invisible.
            navigatorBack.ColorA = 0;
            navigatorBack.gameObject.SetActive(true);
            // 演出中のBGM音量を下げる
            SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.75f * 0.5f);
            // Fade returns its duration, so the wait matches the tween.
            yield return new WaitForSeconds(Fade(navigatorBack, 0.5f));
            // ナビゲーター表示
            SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1, 1, true, 0.5f, SchoolData.GetUniformNo(0, SchoolData.DataType.TOURNAMENT_OWN));
            // ランダムでトーナメント開始時の言葉を取得
            TournamentManagerWordList.GetRandomTournamentStart();
            // ナビゲーター：初期メッセージ
            SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);
            // Voice plays with the word bubble from the same randomly picked entry.
            SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice);
            yield return new WaitForSeconds(1.5f);
            // タッチ待ち
            while (!SingletonCustom<TouchManager>.Instance.CheckTouchDown(0))
            {
                // After a fixed 1.5 s, waits for a touch on finger 0.
                yield return null;
            }
        }
        // 学校名ルーレット開始を抑制する
        if (!isStartRoulette)
        {
            // Roulette suppressed: leaves for school selection; OnEnable's SCHOOL_EDIT_SELECT
            // branch picks up on return.
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT, LoadingManager.FADE_TYPE.OUT, false);
        }
        else
        {
            // ナビゲーター非表示
            SingletonCustom<CharacterManager>.Instance.Hide(0, true, 0.5f);
            // Navigator and its word are hidden and the BGM volume restored before the backdrop
            // fades out.
            SingletonCustom<CharacterManager>.Instance.HideWord();
            // 演出中のBGM音量を元に戻す
            SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.75f);
            // ナビゲーター背景を消す
            yield return new WaitForSeconds(Fade(navigatorBack, 0));
            // 学校名ルーレットを開始する
            StartCoroutine(_CheckStopSchoolNameRoulette());
        }
    }

    /// <summary>
    /// Same navigator sequence as the opening message, but with a win line and a caller-given
    /// delay. It also waits while the review dialog is open before accepting a touch, and finally
    /// deactivates the backdrop.
    /// </summary>
    IEnumerator _ShowNavigatorQuoteWin(float _delay)
    {
        // ナビゲーター背景を透明にして表示
        navigatorBack.ColorA = 0;
        navigatorBack.gameObject.SetActive(true);
        // Delay lets the round's result animations play before the backdrop fades in.
        yield return new WaitForSeconds(_delay);
        // 演出中のBGM音量を下げる
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.75f * 0.5f);
        yield return new WaitForSeconds(Fade(navigatorBack, 0.5f));
        // ナビゲーター表示
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1, 1, true, 0.5f, SchoolData.GetUniformNo(0, SchoolData.DataType.TOURNAMENT_OWN));
        // ランダムで勝利時の言葉を取得
        TournamentManagerWordList.GetRandomWin();
        // ナビゲーター：初期メッセージ
        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);
        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice);
        yield return new WaitForSeconds(1.5f);
        // レビューダイアログ表示中なら待つ
        if (ReviewDialog.IsOpen())
        {
            // A touch made while the review dialog is open is not counted, because the touch wait
            // starts after this loop.
            while (ReviewDialog.IsOpen())
            {
                yield return null;
            }
        }
        // タッチ待ち
        while (!SingletonCustom<TouchManager>.Instance.CheckTouchDown(0))
        {
            yield return null;
        }
        // ナビゲーター非表示
        SingletonCustom<CharacterManager>.Instance.Hide(0, true, 0.5f);
        SingletonCustom<CharacterManager>.Instance.HideWord();
        // 演出中のBGM音量を元に戻す
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.75f);
        // ナビゲーター背景を消す
        yield return new WaitForSeconds(Fade(navigatorBack, 0));
        // Deactivated only after the fade-out wait, so the fade is visible.
        navigatorBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// 学校名が確定したか監視する
    /// </summary>
    IEnumerator _CheckStopSchoolNameRoulette()
    {
        // Half-second pause before every box starts spinning.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < schoolData.Length; i++)
        {
            schoolData[i].StartRoulette();
        }
        // 確定したか監視
        bool stopRoulette = false;

        // Each pass checks boxes from slot 0. On the first box still animating it waits one frame
        // and rescans, so the loop ends on the first frame where no box is animating.
        do
        {
            stopRoulette = true;
            for (int i = 0; i < schoolData.Length; i++)
            {
                // 停止していない場合
                if (schoolData[i].IsRouletteAnimation())
                {
                    stopRoulette = false;
                    yield return null;
                    break;
                }
            }
        } while (!stopRoulette);
        // 準備ができた事をナビゲーターに伝える
        navigatorBack.gameObject.SetActive(false);
    }
    /// <summary>
    /// Plays the victory text particles and two sound effects after _delay seconds;
    /// UpdateTouenamentData starts it with 3 s.
    /// </summary>
    public IEnumerator _PlayVictoryTextEffect(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        victoryTextEffect.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_GET_1);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SLIDE_IN);
    }
    void ShowTouenamentName()
    {
        // ヘッドライン名を変更
        headLineText.text = CheckTournamentName(showTounamentType);
        // Names of four or more characters widen the plate by (length−4)×fontSize×0.1 and move the
        // ball left by half that. E.g. 7 characters at fontSize 10 widen it by 3 and shift the
        // ball by 1.5. Shorter names leave the plate at its last width.
        if (headLineText.text.Length >= 4)
        {
            CalcManager.mCalcFloat = (headLineText.text.Length - 4) * (headLineText.fontSize * 0.1f);
            headLineBack.DimensionsX = headLineBackWidth + CalcManager.mCalcFloat;
            headLineBall.SetLocalPositionX(headLineBallDefPos.x - (CalcManager.mCalcFloat * 0.5f));
        }

        // 背景画像を変更 「Online_background_」の後の数字を0から始まる連番で作る事で対応できる。同じ数字の場合は同じ背景になる。
        backGround.SetSprite("online_background_" + (int)showTounamentType);
        // 見出し背景画像を変更 見出し画像の数字を振ることで対応できる。
        string _num = "03";
        // Headline underlay sprite suffix by type index; any index outside 0–2 reuses the type-0
        // suffix.
        switch ((int)showTounamentType)
        {
            case 0:
                _num = "03";
                break;
            case 1:
                _num = "45";
                break;
            case 2:
                _num = "46";
                break;
            default:
                _num = "03";
                break;
        }
        // Background sprite name is the fixed prefix plus the type index; headline sprite is
        // "underlay" plus the chosen suffix.
        headlineBack.SetSprite("underlay" + _num);
    }

    /// <summary>
    /// Rebuilds tournamentSchoolList from saved results, round by round. A match already battled is
    /// shown without animation. A match with a result in 0..1 but not battled is the player's newly
    /// played game and triggers lose, final-win or win handling. A match with no result gets
    /// generated scores when the round's player result exists or the player has lost. Each newly
    /// shown result is then marked battled.
    /// </summary>
    void UpdateTouenamentData()
    {
        // 管理リストを更新
        tournamentSchoolList.Clear();
        // Round 0 array: slot numbers 0–7 in bracket order.
        tournamentSchoolList.Add(new int[8]);
        tournamentLineAnimaDelay = 0;
        //初期値の2回戦
        for (int i = 0; i < tournamentSchoolList[0].Length; i++)
        {
            tournamentSchoolList[0][i] = i;
        }
        // 勝者となる試合の結果を次参照リストに加える
        for (int i = 0; i < tournamentLineList.Count; i++)
        {
            // Round arrays shrink by integer division: 8/2=4, 8/4=2, 8/6=1 for rounds 0, 1 and 2.
            tournamentSchoolList.Add(new int[8 / ((i + 1) * 2)]);
            //サイズだけ確保してとりあえず-1を適当に入れる
            for (int j = 0; j < tournamentSchoolList[tournamentSchoolList.Count - 1].Length; j++)
            {
                tournamentSchoolList[tournamentSchoolList.Count - 1][j] = -1;
            }

            // Match j of round i is fed by slots j*2 and j*2+1 of the round's array.
            for (int j = 0; j < tournamentLineList[i].line.Length; j++)
            {
                // 対戦済み、勝敗は余裕で決まってる
                if (GameSaveData.IsTournamentBattled(i, j, showTounamentType))
                {
                    // winSchoolNo picks the even (0) or odd (1) side: round 0 match 1 with 1 gives
                    // winner slot 3 and loser slot 2.
                    winSchoolNo = GameSaveData.GetTournamentBattleResult(i, j);
                    tournamentSchoolList[i + 1][j] = tournamentSchoolList[i][j * 2 + winSchoolNo];
                    // The loser's box is marked without animation.
                    schoolData[tournamentSchoolList[i][(j * 2) + ((winSchoolNo + 1) % 2)]].Lose(false, 0);
                    // Lines of past matches are set without animation; the fourth argument marks a
                    // win by the player's slot.
                    tournamentLineList[i].line[j].SetData(GameSaveData.GetTournamentResultPoint(0, i, j, showTounamentType), GameSaveData.GetTournamentResultPoint(1, i, j, showTounamentType), false, (tournamentSchoolList[i + 1][j] == GameSaveData.GetTournamentPtNo()), 0);
                    // Replayed matches add no wait before the next animation.
                    tournamentLineAnimaDelay = 0;
                }
                // 勝敗はまだ決まっていない
                else
                {
                    // 勝敗が入力済みか
                    if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(i, j, showTounamentType), 0, 1))
                    {
                        // Read without the type argument, unlike the range check just above.
                        winSchoolNo = GameSaveData.GetTournamentBattleResult(i, j);
                        // 敗北したのはプレイヤーの学校
                        if (tournamentSchoolList[i][j * 2 + winSchoolNo] != GameSaveData.GetTournamentPtNo())
                        {
                            // Winner is not the player's slot: the player lost this match, so the
                            // run ends.
                            Debug.Log("敗退");
                            // Round and match numbers are passed 1-based.
                            loseProduction.SetData((i + 1), (j + 1), SchoolData.GetSchoolName(GameSaveData.GetTournamentPtNo(), SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT));
                            // The loss and the cleared entry flag are saved before the streak
                            // reset.
                            GameSaveData.SetTournamentLose(true);
                            GameSaveData.SetTournamentPt(false, true);
                            // 連勝数を更新
                            for (int index = 2; index >= 0; index--)
                            {
                                // Resets streaks from type 2 down to the shown type: shown type 1
                                // resets 2 and 1.
                                if (index < (int)showTounamentType)
                                {
                                    break;
                                }
                                Debug.Log(index + " : 連勝データ初期化");
                                GameSaveData.ResetTournamentContinuityVictoryNum((GameSaveData.TournamentType)index);
                            }
                            // Clears the tournament flag on own-school slots 0–3.
                            for (int index = 0; index < 4; index++)
                            {
                                SchoolData.SetIsUseTournament(index, false, SchoolData.DataType.OWN, true);
                            }
                        }
                        // 勝者となったプレイヤーの学校が優勝
                        else if (GameSaveData.GetTournamentBattleNum() == 2)
                        {
                            // Player won while the saved battle count is 2, the final round index.
                            Debug.Log("優勝");

                            // Victory text 3 s in, before the victory effect at 4.5 s; the
                            // next-tournament message follows when that effect finishes.
                            StartCoroutine(_PlayVictoryTextEffect(3));
                            // 大会で優勝数を加算
                            GameSaveData.AddTournamentVictoryNum(1, showTounamentType, false);
                            // 連勝数を加算
                            GameSaveData.AddTournamentContinuityVictoryNum(1, showTounamentType, true);

                            // headLineText already holds this tournament's name from
                            // ShowTouenamentName.
                            victoryProduction.Play(4.5f, headLineText.text, delegate ()
                            {
                                ShowMessageNextTournament();
                            });

                            // 全国大会制覇すると報酬、同一都道府県トーナメント参加可能
                            if (showTounamentType == GameSaveData.TournamentType.NATIONAL_COMPE)
                            {
                                // 解放リストに応じた報酬を加算
                                int[] _rewordIDList = new int[GameDataParams.ITEM_REWORD_UNLOCK_DESC.Count];
                                // The first key copied from ITEM_REWORD_UNLOCK_DESC gets one item.
                                GameDataParams.ITEM_REWORD_UNLOCK_DESC.Keys.CopyTo(_rewordIDList, 0);
                                GameSaveData.AddItemHaveNum(_rewordIDList[0], 1);
                                // 同一都道府県トーナメント参加するフラグを折る
                                GameSaveData.SetTournamentPt(false, true);

                                // Uniform ids and the national wins each one needs.
                                int[] _unlockIDList = new int[GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM.Count];
                                GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM.Keys.CopyTo(_unlockIDList, 0);
                                // Each uniform whose needed national win count is met is granted
                                // once, and only when none is held yet.
                                for (int k = 0; k < _unlockIDList.Length; k++)
                                {
                                    // 優勝数を確認
                                    if (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM[_unlockIDList[k]])
                                    {
                                        // すでにユニフォームを取得済みか確認
                                        if (GameSaveData.GetUniformHaveNum(_unlockIDList[k]) == 0)
                                        {
                                            GameSaveData.AddUniformHaveNum(_unlockIDList[k], 1);
                                        }
                                    }
                                }
                            }
                            // 報酬を加算
                            GameSaveData.AddHavePoint(TournamentRewardDialog.REWARD_POINT[(int)showTounamentType], true);
                            // 地方大会の場合
                            if (showTounamentType == GameSaveData.TournamentType.PREFECTURAL_COMPE)
                            {
                                // 決勝戦の相手を保存する
                                SchoolData.SetSchoolData(tournamentSchoolList[i][(j * 2) + (1 - GameSaveData.ConvertPtNoToBenchNo())], SchoolData.DataType.TOURNAMENT, 8, SchoolData.DataType.TOURNAMENT, true);
                                // The final opponent is pair j's other side, 1 minus the player's
                                // bench number, and is copied into TOURNAMENT slot 8, past the
                                // bracket's 0–7.
                                Debug.Log("決勝戦の相手を保存 : " + SchoolData.GetPrefectures(8, SchoolData.DataType.TOURNAMENT) + "県の" + SchoolData.GetSchoolName(8, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT));
                            }
                            // 決勝戦を含む大会をクリアすると大会一覧ページへ
                            if (isAlreadyFinishNextTournament)
                            {
                                // Won, but the next tournament has already passed: the run ends.
                                // This loop uses <=, so only types above the shown one are reset;
                                // e.g. shown type 1 resets type 2 only.
                                Debug.Log("既に次の大会が終わっている");
                                GameSaveData.SetTournamentLose(true);
                                GameSaveData.SetTournamentPt(false, true);
                                // 連勝数を更新
                                for (int index = 2; index >= 0; index--)
                                {
                                    if (index <= (int)showTounamentType)
                                    {
                                        break;
                                    }
                                    GameSaveData.ResetTournamentContinuityVictoryNum((GameSaveData.TournamentType)index);
                                }
                                for (int index = 0; index < 4; index++)
                                {
                                    SchoolData.SetIsUseTournament(index, false, SchoolData.DataType.OWN, true);
                                }

                                // Zero or fewer days to the next open day offers NEW_TOURNAMENT;
                                // otherwise the button shows LOSE.
                                if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
                                {
                                    startBtnType = StartBtnType.NEW_TOURNAMENT;
                                }
                                else
                                {
                                    startBtnType = StartBtnType.LOSE;
                                }
                            }
                        }
                        // 勝ち進んだ場合、ナビゲーターで勝利メッセージを表示
                        else if (!GameSaveData.IsTournamentLose())
                        {
                            // Win below the final: the navigator message waits 4.2 s in round 0
                            // and 3.2 s in later rounds, and the battle count moves up one.
                            StartCoroutine(_ShowNavigatorQuoteWin((i == 0) ? 4.2f : 3.2f));
                            GameSaveData.AddTournamentBattleNum(GameSaveData.TournamentType.MAX, 1, true);
                        }
                        Debug.Log(GameSaveData.GetTournamentResultPoint(0, i, j, showTounamentType) + " - " + GameSaveData.GetTournamentResultPoint(1, i, j, showTounamentType));
                        // Animated line using the saved points; the delay orders it after earlier
                        // rounds.
                        tournamentLineList[i].line[j].SetData(GameSaveData.GetTournamentResultPoint(0, i, j, showTounamentType), GameSaveData.GetTournamentResultPoint(1, i, j, showTounamentType), true, (tournamentSchoolList[i][j * 2 + winSchoolNo] == GameSaveData.GetTournamentPtNo()), tournamentLineAnimaDelay);
                    }
                    // 勝敗が決まっておらず、次がない場合、予約数値を生成し入力する
                    else if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(i, -1, showTounamentType), 0, 1) || GameSaveData.IsTournamentLose())
                    {
                        // Generated score: seed = 7 × the school's win rate, or 7 × a random 0–0.8
                        // when the rate is negative. E.g. a rate of 0.5 gives 3.5, so each score
                        // is the ceiling of a random 0–3.5, i.e. 0–4.
                        settingPointSeed[0] = MAX_SETTING_POINTS * (SchoolData.GetWinningPercentage(tournamentSchoolList[i][j * 2], SchoolData.DataType.TOURNAMENT) < 0 ? UnityEngine.Random.Range(0f, 0.8f) : SchoolData.GetWinningPercentage(tournamentSchoolList[i][j * 2], SchoolData.DataType.TOURNAMENT));
                        settingPointSeed[1] = MAX_SETTING_POINTS * (SchoolData.GetWinningPercentage(tournamentSchoolList[i][j * 2 + 1], SchoolData.DataType.TOURNAMENT) < 0 ? UnityEngine.Random.Range(0f, 0.8f) : SchoolData.GetWinningPercentage(tournamentSchoolList[i][j * 2 + 1], SchoolData.DataType.TOURNAMENT));
                        // Counts redraws for the tie break below.
                        int _loopNum = 0;
                        do
                        {
                            // Redraws until the two scores differ. From the tenth try, a tie gets
                            // one point added to a random side, so the loop always ends.
                            settingPoints[0] = (int)Mathf.Ceil((Mathf.Pow(Mathf.Pow(UnityEngine.Random.Range(0f, settingPointSeed[0]), 3), 1 / 3.0f)));
                            settingPoints[1] = (int)Mathf.Ceil((Mathf.Pow(Mathf.Pow(UnityEngine.Random.Range(0f, settingPointSeed[1]), 3), 1 / 3.0f)));
                            ++_loopNum;
                            // ループしすぎで同点になる場合、ランダムに加算調整
                            if (_loopNum >= 10 && settingPoints[0] == settingPoints[1])
                            {
                                if (UnityEngine.Random.Range(0, 100) <= 50)
                                {
                                    settingPoints[0] += 1;
                                }
                                else
                                {
                                    settingPoints[1] += 1;
                                }
                            }
                        }
                        while (settingPoints[0] == settingPoints[1]);
                        // Stored without the final flag used by the debug writes; the line below
                        // reads it back.
                        GameSaveData.SetTournamentBattleResult(settingPoints[0], settingPoints[1], i, j, showTounamentType, false);
                        // Animated line; the fourth argument is false, so the match is not shown
                        // as a player win.
                        tournamentLineList[i].line[j].SetData(GameSaveData.GetTournamentResultPoint(0, i, j, showTounamentType), GameSaveData.GetTournamentResultPoint(1, i, j, showTounamentType), true, false, tournamentLineAnimaDelay);
                    }
                    // 意図しない処理を実行した場合
                    else
                    {
                        // Nothing to show for this match: skipped without marking it battled or
                        // adding delay.
                        continue;
                    }
                    // 対戦結果を保存
                    GameSaveData.SetTournamentBattled(true, i, j, showTounamentType);
                    // Reads the winner side back from the save for both the player's and the
                    // generated matches.
                    winSchoolNo = GameSaveData.GetTournamentBattleResult(i, j);
                    tournamentSchoolList[i + 1][j] = tournamentSchoolList[i][j * 2 + winSchoolNo];
                    // The loser's box is marked with the current delay, so it darkens with its
                    // round.
                    schoolData[tournamentSchoolList[i][(j * 2) + ((winSchoolNo + 1) % 2)]].Lose(true, tournamentLineAnimaDelay);
                    // After the last match of a round, the next round waits 3.2 s more after round
                    // 0 and 2.2 s after later rounds.
                    if (j == tournamentLineList[i].line.Length - 1)
                    {
                        if (i == 0)
                        {
                            tournamentLineAnimaDelay += 1.5f + 1.7f;
                        }
                        else
                        {
                            tournamentLineAnimaDelay += 1.5f + 0.7f;
                        }
                    }
                }
            }
        }
        // 敗退演出を再生
        loseProduction.Play(tournamentLineAnimaDelay + 1, delegate ()
        {
            ShowMessageNewTournament();
        });
    }

    /// <summary>
    /// Removes the stopped name and the number at the same index, keeping the two lists parallel,
    /// and hands the shorter lists to every box. The name must be in schoolNameList; IndexOf and
    /// Remove both act on its first occurrence.
    /// </summary>
    void OnStopRouletteSchoolName(string _stopSchoolName)
    {
        // The number is removed first, while IndexOf can still find the name.
        schoolNoList.RemoveAt(schoolNameList.IndexOf(_stopSchoolName));
        schoolNameList.Remove(_stopSchoolName);
        // Every box gets the updated lists, including the one that just stopped.
        for (int i = 0; i < schoolData.Length; i++)
        {
            schoolData[i].SetRouletteNameList(schoolNoList.ToArray(), schoolNameList.ToArray());
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH, false, 0, 1, 0.75f);
    }

    /// <summary>
    /// Sets the button label and mode; the first matching case wins. A next or new tournament mode
    /// already set is kept, then a recorded loss, then a result for the final, then a result of 2
    /// from GetTournamentBattleResult(-1, -1); otherwise START_GAME.
    /// </summary>
    void CheckShowStartBtn()
    {
        // Only the label changes here; the mode was set by the day checks.
        if (startBtnType == StartBtnType.NEW_TOURNAMENT || startBtnType == StartBtnType.NEXT_TOURNAMENT)
        {
            startBtnText.SetSprite("font_next_tournament");
        }
        // 敗退処理を済んでいるかどうか
        else if (GameSaveData.IsTournamentLose())
        {
            // Loss outranks any final result in the save.
            startBtnText.SetSprite("font_notice");
            startBtnType = StartBtnType.LOSE;
            Debug.Log("敗退");
        }
        else if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, -1, showTounamentType), 0, 1))
        {
            startBtnText.SetSprite("font_notice");
            startBtnType = StartBtnType.VICTORY;
            Debug.Log("決勝戦を戦った場合");
        }
        else if (GameSaveData.GetTournamentBattleResult(-1, -1, showTounamentType) == 2)
        {
            // Result 2 on the current match shows the rematch label and resumes the game.
            startBtnText.SetSprite("font_rematch");
            startBtnType = StartBtnType.RESUME_GAME;
        }
        else
        {
            startBtnText.SetSprite("font_start");
            startBtnType = StartBtnType.START_GAME;
        }
    }

    /// <summary>
    /// Starts every line's animation, then every box's lose animation; Resume invokes it one second
    /// after the data is set.
    /// </summary>
    void StartBattleResultAnimation()
    {
        for (int i = 0; i < tournamentLineList.Count; i++)
        {
            for (int j = 0; j < tournamentLineList[i].line.Length; j++)
            {
                tournamentLineList[i].line[j].StartLineAnimation();
            }
        }
        // Boxes animate after the lines are started.
        for (int i = 0; i < schoolData.Length; i++)
        {
            schoolData[i].StartLoseAnimation();
        }
    }
    /// <summary>
    /// 詳細を確認ダイアログ
    /// </summary>
    /// <param name="_no"></param>
    public void ClickSchoolBtn(int _no)
    {
        // Opens the details dialog for the clicked slot, read from TOURNAMENT data.
        if (!IsButtonActive()) return;
        // 詳細情報ダイアログを開く
        schoolDetailsDialog.OpenDialog(_no, SchoolData.DataType.TOURNAMENT);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// Leaves for the event select scene; LayerEnd and the return button both call it.
    /// </summary>
    void ReturnScene()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT, LoadingManager.FADE_TYPE.OUT, false);
    }

    /// <summary>
    /// さあ、はじめよう
    /// </summary>
    public void ClickStartBtn()
    {
        // Ignored unless this screen's layer is current.
        if (!IsButtonActive()) return;
        // 次の大会へ進める / 新しい大会を迎える
        if (startBtnType == StartBtnType.NEXT_TOURNAMENT || startBtnType == StartBtnType.NEW_TOURNAMENT)
        {
            // Reloads this scene so FindRivalCompetition runs the day checks again.
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        }
        // 敗退か
        else if (startBtnType == StartBtnType.LOSE)
        {
            // LOSE and VICTORY only show the matching wait message.
            ShowMessageNewTournament();
        }
        // 優勝済み
        else if (startBtnType == StartBtnType.VICTORY)
        {
            ShowMessageNextTournament();
        }
        // ゲーム開始
        else if (startBtnType == StartBtnType.START_GAME || startBtnType == StartBtnType.RESUME_GAME)
        {
            // Match setup: tournament mode, match time index 1, and the player's bench number.
            GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
            GameSaveData.SetSelectMatchTimeIndex(1);
            // ConvertPtNoToBenchNo is also used below to pick the opponent and name order.
            GameSaveData.SetTournamentBenchNo(GameSaveData.ConvertPtNoToBenchNo());
            Debug.Log("第" + (int)(GameSaveData.GetTournamentPtNo(GameSaveData.GetNowTournamentType()) / (Mathf.Pow(2, GameSaveData.GetTournamentBattleNum() + 1))) + "試合");

            Debug.Log("バトル回数 = " + GameSaveData.GetTournamentBattleNum());
            Debug.Log("参加番号 = " + GameSaveData.GetTournamentPtNo());
            Debug.Log("学校番号 = " + ((int)(GameSaveData.GetTournamentPtNo() / Mathf.Pow(2, GameSaveData.GetTournamentBattleNum())) + 1 - (GameSaveData.ConvertPtNoToBenchNo() * 2)));
            // Opponent slot = tournamentSchoolList[battleNum][ptNo / 2^battleNum + 1 − 2×bench].
            // E.g. round 0 with ptNo 4 and bench 0 gives index 5; with ptNo 5 and bench 1 it gives
            // 4.
            CalcManager.mCalcInt = tournamentSchoolList[GameSaveData.GetTournamentBattleNum()][(int)(GameSaveData.GetTournamentPtNo() / Mathf.Pow(2, GameSaveData.GetTournamentBattleNum())) + 1 - (GameSaveData.ConvertPtNoToBenchNo() * 2)];
            // The opponent is copied into BATTLE_OPPONENT slot 0, which the win rate and tactics
            // reads below use.
            SchoolData.SetSchoolData(CalcManager.mCalcInt, SchoolData.DataType.TOURNAMENT, 0, SchoolData.DataType.BATTLE_OPPONENT, false);

            // 戦う相手の勝率を取得
            winningPercentage = SchoolData.GetWinningPercentage(0, SchoolData.DataType.BATTLE_OPPONENT);
            // 勝率計算がまだの場合
            if (winningPercentage < 0)
            {
                // A negative rate is replaced with a random 0–0.8 before the strength thresholds.
                winningPercentage = UnityEngine.Random.Range(0f, 0.8f);
            }

            // Per type, one of two areas is chosen by the alternating stage key, and CPU strength
            // follows the opponent's win rate. Thresholds are 0.8/0.5 for prefectural and 0.7/0.3
            // for the others, so 0.65 gives COMMON, COMMON and STRONG for types 0, 1 and 2. Other
            // types set neither.
            switch (showTounamentType)
            {
                case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                    // 勝ったほうのステージで試合をする
                    if (PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0) == 0)
                    {
                        GameSaveData.SetSelectArea(3);
                    }
                    else
                    {
                        GameSaveData.SetSelectArea(5);
                    }

                    if (winningPercentage >= 0.8f)
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.STRONG);
                    }
                    else if (winningPercentage >= 0.5f)
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.COMMON);
                    }
                    else
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.WEAK);
                    }
                    break;
                case GameSaveData.TournamentType.REGIONAL_COMPE:
                    // 勝ったほうのステージで試合をする
                    if (PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0) == 0)
                    {
                        GameSaveData.SetSelectArea(0);
                    }
                    else
                    {
                        GameSaveData.SetSelectArea(2);
                    }
                    if (winningPercentage >= 0.7f)
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.STRONG);
                    }
                    else if (winningPercentage >= 0.3f)
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.COMMON);
                    }
                    else
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.WEAK);
                    }
                    break;
                case GameSaveData.TournamentType.NATIONAL_COMPE:
                    // 勝ったほうのステージで試合をする
                    if (PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0) == 0)
                    {
                        GameSaveData.SetSelectArea(6);
                    }
                    else
                    {
                        GameSaveData.SetSelectArea(9);
                    }

                    if (winningPercentage >= 0.7f)
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.VERY_STRONG);
                    }
                    else if (winningPercentage >= 0.3f)
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.STRONG);
                    }
                    else
                    {
                        GameSaveData.SetCpuStrength(GameDataParams.AiStrength.COMMON);
                    }
                    break;
                default:
                    break;
            }
            // 試合したほうの場所を更新
            PlayerPrefs.SetInt(PREF_TOURNAMENT_SELECT_STAGE, PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0) == 0 ? 1 : 0);
            // The stage key flips just before this; the opponent's tactics type becomes the CPU's.
            GameSaveData.SetCpuTacticsType((GameDataParams.AiTacticsType)SchoolData.GetTacticsType(0, SchoolData.DataType.BATTLE_OPPONENT));

            // Name order follows the bench: bench 0 puts the player's school first. Round and
            // match are shown 1-based, and FinishBattleStartProduction runs when the effect ends.
            battleStartProduction.Play(GameSaveData.GetTournamentBattleNum(showTounamentType) + 1, GameSaveData.ConvertPtNoToBattleNo(-1, -1, showTounamentType) + 1, (GameSaveData.ConvertPtNoToBenchNo() == 0) ? SchoolData.GetSchoolName(GameSaveData.GetTournamentPtNo(), SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT) : SchoolData.GetSchoolName(CalcManager.mCalcInt, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT), (GameSaveData.ConvertPtNoToBenchNo() == 0) ? SchoolData.GetSchoolName(CalcManager.mCalcInt, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT) : SchoolData.GetSchoolName(GameSaveData.GetTournamentPtNo(), SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT), GameSaveData.ConvertPtNoToBenchNo(), 0, FinishBattleStartProduction);
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// Builds the wait message from days until the next open day: zero or fewer says one is
    /// running, more than 1 gives the count, and anything else says tomorrow. With
    /// isAlreadyFinishNextTournament set, the text first names the tournament that ended.
    /// </summary>
    void ShowMessageNewTournament()
    {
        Debug.Log("次の大会まで" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");
        // Each branch recomputes the day count from the server clock.
        if (isAlreadyFinishNextTournament)
        {
            if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType) + "は" + Environment.NewLine + "終了しました" + Environment.NewLine + "次の大会が開催中です"
                );
            }
            else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 1)
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType) + "は" + Environment.NewLine + "終了しました" + Environment.NewLine + "次の大会は" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日後に" + Environment.NewLine + "開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                );
            }
            else
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType) + "は" + Environment.NewLine + "終了しました" + Environment.NewLine + "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                );
            }
            // Cleared so the ended-tournament wording shows only once.
            isAlreadyFinishNextTournament = false;
        }
        else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
        {
            SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "次の大会が開催中です"
            );
        }
        else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 1)
        {
            SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "次の大会は" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日後に" + Environment.NewLine + "開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            );
        }
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            );
        }
    }

    /// <summary>
    /// Same layout for a won tournament. The flagged case names the type after the shown one.
    /// Otherwise an elapsed-day lead of 1 or more says the next is running, the national type says
    /// tomorrow, and other types name the next type.
    /// </summary>
    void ShowMessageNextTournament()
    {
        Debug.Log("大会まで" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");
        if (isAlreadyFinishNextTournament)
        {
            if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType + 1) + "は" + Environment.NewLine + "既に終了しています" + Environment.NewLine + "新しい大会が開催中です"
                );
            }
            else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 1)
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType + 1) + "は" + Environment.NewLine + "既に終了しています" + Environment.NewLine + "次の大会は" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日後に" + Environment.NewLine + "開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                );
            }
            else
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType + 1) + "は" + Environment.NewLine + "既に終了しています" + Environment.NewLine + "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                );
            }
            isAlreadyFinishNextTournament = false;
        }
        else if (GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) - (int)showTounamentType >= 1)
        {
            // Elapsed days past the shown type index mean the next tournament is already running.
            SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "次の大会が開催中です"
            );
        }
        else if (showTounamentType == GameSaveData.TournamentType.NATIONAL_COMPE)
        {
            SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            );
        }
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType + 1) + "は" + Environment.NewLine + "明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            );
        }
    }

    /// <summary>
    /// Runs when the battle start effect ends: shows an interstitial, then loads the native ad with
    /// StartCallBack.
    /// </summary>
    void FinishBattleStartProduction()
    {
        // The ad is requested before loading starts.
        AdManager.Instance.ShowNativeAd(AdManager.NativeType.INTERSTITIAL, true);
        // StartCallBack hides the loading text and loads MAIN_GAME.
        AdManager.Instance.NativeLoadStart(StartCallBack);
    }

    /// <summary>
    /// Tweens the sprite's alpha with iTween and returns the duration for the caller's
    /// WaitForSeconds; a negative time means 0.5 s.
    /// </summary>
    float Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1)
    {
        if (_time < 0)
        {
            _time = 0.5f;
        }
        // Only alpha changes; RGB is kept from the sprite's current colour.
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;
        // Any running tween on the object is stopped first, so a fade-in and a fade-out never run
        // together.
        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(_sprite.gameObject,iTween.Hash (iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
        return _time;
    }

    /// <summary>
    /// Tournament title from the player's prefecture in TOURNAMENT_OWN slot 0. Prefectural and
    /// regional names depend on it, and national and unknown types return the same fixed name.
    /// </summary>
    string CheckTournamentName(GameSaveData.TournamentType _typ)
    {
        switch (_typ)
        {
            case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                return GameDataParams.GetPrefecturalFullName(SchoolData.GetPrefectures(0, SchoolData.DataType.TOURNAMENT_OWN)) + "大会";
            case GameSaveData.TournamentType.REGIONAL_COMPE:
                // Prefecture index 0 gets a fixed regional name instead of GetRegionalName.
                if (SchoolData.GetPrefectures(0, SchoolData.DataType.TOURNAMENT_OWN) == 0)
                {
                    return "北海道東北大会";
                }
                return GameDataParams.GetRegionalName(SchoolData.GetPrefectures(0, SchoolData.DataType.TOURNAMENT_OWN)) + "大会";
            case GameSaveData.TournamentType.NATIONAL_COMPE:
                return "全国大会";
        }
        return "全国大会";
    }

    /// <summary>
    /// Records the player's next unplayed match as a forfeit and ends the run. Starting at the
    /// saved battle count, it steps past rounds whose player match already has a 0..1 result, then
    /// writes -2/-1 to the first without one. E.g. count 0 with round 0 decided gives the forfeit
    /// in round 1.
    /// </summary>
    void ForfeitBattle()
    {
        // Starts from the saved count, which may lag behind results not yet shown.
        int i = GameSaveData.GetTournamentBattleNum();
        // 連勝分対戦数をすすめる
        while (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(i, GameSaveData.ConvertPtNoToBattleNo(-1, i)), 0, 1))
        {
            Debug.Log("未反映の試合結果があったので、試合回数を加算");
            // Each skipped round counts as a win that has not been shown yet.
            ++i;
        }
        Debug.Log((i + 1) + "回戦不戦敗");
        // Written with MAX as the type and the final flag set, unlike generated scores.
        GameSaveData.SetTournamentBattleResult(-2, -1, i, GameSaveData.ConvertPtNoToBattleNo(-1, i), GameSaveData.TournamentType.MAX, true);
        for (int index = 0; index < 4; index++)
        {
            SchoolData.SetIsUseTournament(index, false, SchoolData.DataType.OWN, true);
        }
        GameSaveData.SetTournamentLose(true);
        GameSaveData.SetTournamentPt(false, true);
        // 連勝数を更新
        for (int index = 2; index >= 0; index--)
        {
            // Resets streaks from type 2 down to the current type, stopping below it.
            if (index < (int)GameSaveData.GetNowTournamentType())
            {
                break;
            }
            GameSaveData.ResetTournamentContinuityVictoryNum((GameSaveData.TournamentType)index);
        }
        // On a start open day the button offers NEW_TOURNAMENT.
        if (GameSaveData.CheckStartTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
        {
            startBtnType = StartBtnType.NEW_TOURNAMENT;
        }
    }

    /// <summary>
    /// Leaves for event select, the same exit as LayerEnd.
    /// </summary>
    public void ClickReturnBtn()
    {
        if (!IsButtonActive()) return;
        ReturnScene();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    /// <summary>
    /// Final step of the game start chain: hide the loading text and fade to MAIN_GAME.
    /// </summary>
    void StartCallBack()
    {
        SingletonCustom<SceneManager>.Instance.HideLoadingText();
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false);
    }

    /// <summary>
    /// 大会報酬ダイアログ
    /// </summary>
    public void ClickRewardBtn()
    {
        if (!IsButtonActive()) return;
        // Opens the reward list for the shown type.
        tournamentRewardDialog.Open(showTounamentType, true);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    /// <summary>
    /// ヘルプボタン
    /// </summary>
    public void ClickHelpBtn()
    {
        if (!IsButtonActive()) return;
        // Opens the help dialog assigned in the inspector.
        helpDialog.Open();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : デバグボタン
    /// </summary>
    public void ClickDebugBtn()
    {
        if (!IsButtonActive()) return;
        // Flips each debug button's visibility.
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(!debugBtnList[i].activeSelf);
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : クリア
    /// </summary>
    public void ClickDebugNowDataClearBtn()
    {
        if (!IsButtonActive()) return;
        // デバグボタンリストを非表示
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }
        // Resets only the shown type, then reloads the scene.
        GameSaveData.ResetTournamentData(showTounamentType);
        // トーナメント画面を読み込み直す
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : 全クリア
    /// </summary>
    public void ClickDebugAllDataClearBtn()
    {
        if (!IsButtonActive()) return;
        // デバグボタンリストを非表示
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }
        // MAX resets every type.
        GameSaveData.ResetTournamentData(GameSaveData.TournamentType.MAX);
        // トーナメント画面を読み込み直す
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : 日付戻す
    /// </summary>
    public void ClickDebugNextDayBtn(int num)
    {
        if (!IsButtonActive()) return;
        // デバグボタンリストを非表示
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }
        // 昔の日付と比較
        DateTime startDay = GameSaveData.GetTournamentOpenDay();
        // Logs the open day before and after the shift.
        Debug.Log("" + startDay.Year + "/" + startDay.Month + "/" + startDay.Day + "から");

        // Moves the open day back num days, so after the reload the day checks see num more
        // elapsed days.
        startDay = startDay.AddDays(-num);
        Debug.Log("" + startDay.Year + "/" + startDay.Month + "/" + startDay.Day + "に変更");
        GameSaveData.SetTournamentOpenDay(startDay);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : 全部勝つ
    /// </summary>
    public void ClickDebugWinBtn()
    {
        if (!IsButtonActive()) return;
        // デバグボタンリストを非表示
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }
        // Writes 1–0 for the player's current match, then reloads the scene so
        // UpdateTouenamentData picks it up.
        GameSaveData.SetTournamentBattleResult(1, 0, -1, -1, GameSaveData.TournamentType.MAX, true);
        // トーナメント画面を読み込み直す
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : 優勝する
    /// </summary>
    public void ClickDebugVictoryBtn()
    {
        if (!IsButtonActive()) return;
        // デバグボタンリストを非表示
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }
        // 全部決勝まで勝つ
        for (int i = 0; i < 3; i++)
        {
            // Writes 1–0 for each round from the saved battle count up to round 2.
            if (i >= GameSaveData.GetTournamentBattleNum())
            {
                GameSaveData.SetTournamentBattleResult(1, 0, i, -1, GameSaveData.TournamentType.MAX, true);
            }
        }
        // トーナメント画面を読み込み直す
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// DEBUG : 負ける
    /// </summary>
    public void ClickDebugLoseBtn()
    {
        // Writes 0–1 for the player's current match and reloads the scene.
        if (!IsButtonActive()) return;
        // デバグボタンリストを非表示
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }
        // 負ける
        GameSaveData.SetTournamentBattleResult(0, 1, -1, -1, GameSaveData.TournamentType.MAX, true);
        // トーナメント画面を読み込み直す
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    /// <summary>
    /// Fisher–Yates shuffle on a copy, so the input array is left unchanged.
    /// </summary>
    public static T[] Shuffle<T>(T[] array)
    {
        int n = array.Length;
        T[] newArray = new T[n];
        Array.Copy(array, newArray, n);
        // Random.Range(0, i) excludes i, so j is 0..i−1; position i−1 swaps with itself or an
        // earlier slot, and a length of 0 or 1 returns an unchanged copy.
        for (int i = n; i > 1; i--)
        {
            int j = UnityEngine.Random.Range(0, i);
            T tmp = newArray[j];
            newArray[j] = newArray[i - 1];
            newArray[i - 1] = tmp;
        }
        return newArray;
    }
}
