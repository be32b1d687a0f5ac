/*
 * Runs the title screen, which is the game's main menu. OnEnable runs before Start: it picks the
 * menu music, shows a full-screen ad only when the screen comes back into view, shows the banner,
 * plays the title animation and resets flags. Start spawns the login bonus dialog. Closing that
 * dialog runs CallBackLoginBonusClose, which opens help, schedules the ski dialog and then sets
 * isfinishLoginBonusDialog. The _PlayTitleCall coroutine waits for that flag before it plays the
 * voice. Every menu handler except the tutorial and recommended-app ones first checks IsActive, so
 * taps are ignored while another layer or a native ad is in front.
 */
using UnityEngine;
using System.Collections;

public class Scene_Title : MonoBehaviour
{
    public static readonly string PREF_SELECT_CHARA_NO = "PREF_SELECT_CHARA_NO";

    [SerializeField, Header("サウンドマネージャー")]
    private SoundManager soundManager;

    private float delayTime = 0f;
    private bool init = false;

    [SerializeField, Header("アニメーションさせるボタン")]
    private GameObject[] animBtn;
    [SerializeField, Header("キャラ座標アンカー")]
    private Transform[] charaAnchor;

    /// <summary>
    /// Flag for the one-time point present. A missing key reads as 0, so Start adds the points only
    /// until the flag is written.
    /// </summary>
    private const string PREF_YOYAKU_POINT_PRESENT = "PREF_YOYAKU_POINT_PRESENT";
    /// <summary>
    /// Start adds this amount whatever the platform, because it uses this constant.
    /// </summary>
    private const int YOYAKU_POINT_ANDROID = 1000;
    private const int YOYAKU_POINT_IOS = 1000;

    [SerializeField, Header("学校シリーズボタン")]
    private GameObject schoolSeriesBtn;
    [SerializeField, Header("学校シリーズチェック")]
    private tk2dSpriteController schoolSeriesCheck;
    /// <summary>
    /// Counter that cycles 0..4 across OnEnable calls. The check mark shows only when it reads 0,
    /// so on every fifth visit. Trace: 0 shows the mark and stores 1; 1..3 hide it; 4 stores
    /// (4+1)%5 = 0, so the next visit shows it again.
    /// </summary>
    private string SCHOOL_SERIES_CHECK_CNT = "SCHOOL_SERIES_CHECK_CNT";
    
    [SerializeField, Header("お楽しみ可能アイコン")]
    private tk2dSprite miniGameIcon;
    
    [SerializeField, Header("ガチャ可能アイコン")]
    private tk2dSprite gachaIcon;

    private string PREF_2020_NEW_YEAR = "PREF_2020_NEW_YEAR";
    private string PREF_SKI_RELEASE = "PREF_SKI_RELEASE";

    private const string PREF_ERASER_PARTY_COLLABO = "PREF_ERASER_PARTY_COLLABO"; 

    /// <summary>
    /// Set at the end of CallBackLoginBonusClose and polled by _PlayTitleCall. It is never cleared,
    /// so on later visits the coroutine waits only for help to close.
    /// </summary>
    private bool isfinishLoginBonusDialog;

    /// <summary>
    /// Base key only. IsApology and SetApology append "_" and a number, so number 3 uses
    /// "PREF_APOLOGY_3".
    /// </summary>
    private string PREF_APOLOGY = "PREF_APOLOGY";

    [SerializeField, Header("おすすめアプリアイコン")]
    private tk2dButtonController recommendAppIcon;
    [SerializeField, Header("おすすめアプリテキスト")]
    private tk2dSpriteController recommendAppText;

    /// <summary>
    /// True only until the first OnEnable. That first call skips ShowAd, so only returns to the
    /// title show the full-screen ad.
    /// </summary>
    private bool isImmediatelyStartup = true;

    /// <summary>
    /// Registered as the current layer's close callback, so closing the title layer offers the
    /// app-quit dialog. The close type is ignored. IsActive compares against this method, so its
    /// identity matters.
    /// </summary>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        AdManager.Instance.ShowAppQuitDialog();
    }

    /// <summary>
    /// メインレイヤー起動処理
    /// </summary>
    private void OpenLayer()
    {
        // Called from both OnEnable and CallBackLoginBonusClose. This reclaims the close callback
        // after the login bonus dialog or other layers have taken it.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// レイヤーが有効か
    /// </summary>
    private bool IsActive()
    {
        // Two delegates are equal when they target the same method on the same instance. So this
        // is true only while the title's LayerEnd is the top callback and no native house ad is
        // open.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd && !SingletonCustom<HouseAdManager>.Instance.IsShowNative();
    }

    /// <summary>
    /// ゲーム終了
    /// </summary>
    private void QuitGame()
    {
        // Application.Quit has no effect in the editor, so the log line is the only visible sign
        // there.
        Application.Quit();
        Debug.Log("ゲーム終了");
    }

    private bool IsApology(int _no)
    {
        // A missing key returns 0, so numbers that were never set read as false.
        return PlayerPrefs.GetInt(PREF_APOLOGY + "_" + _no, 0) == 1;
    }

    private void SetApology(int _no)
    {
        PlayerPrefs.SetInt(PREF_APOLOGY + "_" + _no, 1);
        PlayerPrefs.Save();
    }

    void Start()
    {
        // Runs on every Start. Reaching the title marks the tutorial as played and clears the
        // in-progress tutorial and battle-success flags.
        PlayerPrefs.SetInt("ALREADY_PLAYED_TUTORIAL", 1);
        PlayerPrefs.SetInt("PLAYING_TUTORIAL", 0);
        PlayerPrefs.SetInt("DEFINE_BATTLE_SUCCESS_END", 0);
        
        PlayerPrefs.Save();

        // The one-time grant is keyed on a missing or 0 flag. The flag is written before the
        // points are added.
        if (PlayerPrefs.GetInt(PREF_YOYAKU_POINT_PRESENT, 0) == 0)
        {
            PlayerPrefs.SetInt(PREF_YOYAKU_POINT_PRESENT, 1);
            GameSaveData.AddHavePoint(YOYAKU_POINT_ANDROID, true);
        }

        // Alpha 0 keeps the recommended-app widgets invisible until UpdateRecommendApp fades them
        // in after the login bonus closes.
        recommendAppIcon.ColorA = 0.0f;
        recommendAppText.ColorA = 0.0f;

        // Loads the LoginBonusDialog prefab from Resources and creates it at this object's
        // position.
        LoginBonus _loginBonus = (Instantiate(Resources.Load("LoginBonusDialog"), transform.position, Quaternion.identity) as GameObject).GetComponent<LoginBonus>();
        _loginBonus.gameObject.transform.parent = gameObject.transform;
        // Parenting makes the dialog move with the title. The z offset of -300 sets it apart from
        // the title sprites in depth.
        _loginBonus.gameObject.transform.SetLocalPosition(0f, 0f, -300f);
        // The rest of the startup flow (help, ads, ski dialog, title voice) depends on this
        // callback firing.
        _loginBonus.SetCallBackEndProcess(CallBackLoginBonusClose);
     }

    private void UpdateRecommendApp()
    {
        // Both widgets start at alpha 0 (set in Start) and tween to opaque white over 0.5 s.
        iTween.ColorTo(recommendAppIcon.gameObject, iTween.Hash(
            iTween.PARAM_LIST.COLOR, Color.white,
            iTween.PARAM_LIST.TIME, 0.5f
        ));
        iTween.ColorTo(recommendAppText.gameObject, iTween.Hash(
            iTween.PARAM_LIST.COLOR, Color.white,
            iTween.PARAM_LIST.TIME, 0.5f
        ));

        // HouseAdManager fills the text and icon sprites with the recommended app's content.
        SingletonCustom<HouseAdManager>.Instance.UpdateRecommendApp(recommendAppText.Sprite, recommendAppIcon.Sprite.Sprite);
    }

    /// <summary>
    /// ログインボーナスダイアログが閉じる時のコールバック
    /// </summary>
    private void CallBackLoginBonusClose()
    {
        UpdateRecommendApp();
        OpenLayer();
        // _PlayTitleCall waits until this help window closes before it plays the title voice.
        SingletonCustom<Scene_Help>.Instance.ShowHelp(Scene_Help.HelpType.PLAY_DESC, FirstHelpCallBack, true);
        // Invoke finds the method by string name, so renaming ShowSkiReleaseDialog would stop the
        // 0.4 s delayed call without a compile error.
        Invoke("ShowSkiReleaseDialog", 0.4f);

        // The support grant and the start ad exclude each other: the ad is tried only when nothing
        // was granted.
        if (!CustomerSupport())
        {
            ShowStartAd();
        }
        // Set last. _PlayTitleCall, which polls it each frame, continues only after every step
        // above has run.
        isfinishLoginBonusDialog = true;
    }

    private void ShowStartAd()
    {
        // The integer Random.Range excludes its maximum, so it yields 0..99. 40% of launches
        // return here; the other 60% split evenly, so about 30% show the text pop-up and 30% show
        // the native ad.
        if(Random.Range(0, 100) < 40)
        {
            return;
        }

        if(Random.Range(0, 100) < 50)
        {
            AdManager.Instance.ShowiMobileTextPopUp();
        }
        else
        {
            SingletonCustom<HouseAdManager>.Instance.ShowRecommendNative(true);
        }
    }

    private bool CustomerSupport()
    {
        bool _granted = false;

        // Logs the stored school ID, or the default when none is stored.
        Debug.Log(PlayerPrefs.GetString("DEFINE_SCHOOL_ID", "00000000000") + string.Empty);

        // Grants only when the stored school ID equals this exact string and the PREF_KITAUJI flag
        // is still 0. A missing ID falls back to the default string and never matches.
        if (PlayerPrefs.GetString("DEFINE_SCHOOL_ID", "00000000000") == ("CbShVbpsbf9gNApKHA2b") && PlayerPrefs.GetInt("PREF_KITAUJI", 0) == 0)
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "ご迷惑おかけし" + System.Environment.NewLine + "申し訳ございません。" + System.Environment.NewLine + "ランキング不具合の補填です。" + System.Environment.NewLine + "報酬を配布しました。");
            // Unlocks two online achievements with the given arguments, then saves the achievement
            // data.
            OnlineUserData.OpenAchieveType(OnlineUserData.ACHIEVE_TYPE.ONLINE_WEEKLY_WIN, 1);
            OnlineUserData.OpenAchieveType(OnlineUserData.ACHIEVE_TYPE.ONLINE_WEEKLY_SCORE, 2);
            OnlineUserData.SaveNewAchieve();

            GameSaveData.AddItemHaveNum(19, 1, true);
            GameSaveData.AddItemHaveNum(18, 1, true);

            GameSaveData.AddHavePoint(2500, true);

            // Setting the flag to 1 stops the grant from running on a later launch.
            PlayerPrefs.SetInt("PREF_KITAUJI", 1);
            _granted = true;
        }
        return _granted;
    }

    private void FirstHelpCallBack()
    {
    }

    /// <summary>
    /// Unity calls OnEnable every time the object is activated, including the first time, before
    /// Start.
    /// </summary>
    private void OnEnable()
    {
        OpenLayer();

        // With sound on, the menu track restarts only if it is not already playing, so returning
        // from a scene that kept it does not restart it.
        if (SingletonCustom<AudioManager>.Instance.IsSound())
        {
            if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU))
            {
                SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
                SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0f, 0.75f, 1f, 0f);
            }
        }
        else
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            // Silent while BGM is off, but recorded, so switching BGM on plays the title music.
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0f, 0.75f, 1f, 0f);
        }

        // The first activation only clears the flag. Later activations show the full-screen ad.
        if (isImmediatelyStartup)
        {
            isImmediatelyStartup = false;
        }
        else
        {
            ShowAd();
        }

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

        // Resets and replays the character and button entrance animations on every activation.
        TitleAnimation();

        //クリア時に設定変更してない場合のガード
        PlayerPrefs.SetInt("DEFINE_BATTLE", 0);
        PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 0);

        // Restarts the shake on the school-series button and advances its check-mark counter.
        SettingsSchoolSeries();

        // The mini-game icon shows once the time span since the last saved mini-game time has
        // passed.
        miniGameIcon.gameObject.SetActive(MiniGameCheckTime());
        // The gacha icon shows when the player has at least 500 points.
        gachaIcon.gameObject.SetActive(GameSaveData.GetHavePoint() >= 500);

        MainCharacterManager.SetGameWatchingMode(false);

        init = true;
    }

    private bool MiniGameCheckTime()
    {
        // Subtracts the saved time from the local clock and compares the seconds against the
        // mini-game time span. The fallback time is far in the past, so a player with no saved
        // time sees the icon.
        if ((System.DateTime.Now - MiniGameGetSaveTime()).TotalSeconds >= Scene_MiniGame.PREF_MINIGAME_TIME_SPAN)
        {
            return true;
        }
        return false;
    }

    private System.DateTime MiniGameGetSaveTime()
    {
        // The fallback uses the same format as stored values: DateTime.ToBinary written as a
        // decimal string. Convert.ToInt64 throws on a stored string that is not a valid integer.
        string prefString = new System.DateTime(2000, 1, 1, 16, 32, 0, System.DateTimeKind.Local).ToBinary().ToString();
        return System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME, prefString)));
    }

    private void Show2020NewYear()
    {
        // The grant and the dialog happen only while the server clock is before the cutoff. The
        // flag is written either way.
        if (CheckShowPeriod(new System.DateTime(2020, 1, 14)))
        {
            GameSaveData.AddHavePoint(5000, true);
            PlayerPrefs.Save();
            GameObject _obj = Instantiate(Resources.Load("2020NewYearDialog"), transform.position, Quaternion.identity, transform) as GameObject;
            // Local z of 100 sets the dialog's depth relative to its parent, the title.
            _obj.transform.SetLocalPositionZ(100f);
        }
        PlayerPrefs.SetInt(PREF_2020_NEW_YEAR, 1);
    }

    private void ShowEraserPartyCollaboDialog()
    {
    }

    private void ShowSkiReleaseDialog()
    {
        // One-time check. Inside the period it adds 2000 and then 5000 points, 7000 in total, and
        // shows the dialog. The flag is set even after the period has ended, so the check never
        // repeats.
        if (PlayerPrefs.GetInt(PREF_SKI_RELEASE, 0) == 0)
        {
            if (CheckShowPeriod(new System.DateTime(2020, 1, 14)))
            {
                GameSaveData.AddHavePoint(2000, true);
                GameSaveData.AddHavePoint(5000, true);

                PlayerPrefs.Save();
                GameObject _obj = Instantiate(Resources.Load("SkiReleaseDialog"), transform.position, Quaternion.identity, transform) as GameObject;
                _obj.transform.SetLocalPositionZ(100f);
            }
            PlayerPrefs.SetInt(PREF_SKI_RELEASE, 1);
        }
    }

    private bool CheckShowPeriod(System.DateTime _checkTime)
    {
        // CompareTo is positive when the cutoff is later than the clock, meaning the period is
        // still open. It uses the network singleton's clock, not DateTime.Now.
        return _checkTime.CompareTo(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 0;
    }

    private void SettingsSchoolSeries()
    {
        // Stops any earlier shake and zeroes the angle, so repeated OnEnable calls do not stack
        // tweens or leave the button tilted.
        iTween.Stop(schoolSeriesBtn);
        schoolSeriesBtn.transform.SetLocalEulerAnglesZ(0.0f);

        // Shakes ±5 degrees around local z for 1 s after a 3 s delay, looping. Each end calls
        // SchoolSeriesBtnShakeEnd to return the angle to 0.
        iTween.ShakeRotation(schoolSeriesBtn, iTween.Hash(
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.Z, 5f,
            iTween.PARAM_LIST.TIME, 1f,
            iTween.PARAM_LIST.DELAY, 3f,
            iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.loop,
            iTween.PARAM_LIST.CALL_END_METHOD, "SchoolSeriesBtnShakeEnd",
            iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject
        ));

        // Reads the counter before it is advanced on the next line, so the mark shows only on
        // visits where the counter was 0.
        schoolSeriesCheck.gameObject.SetActive(PlayerPrefs.GetInt(SCHOOL_SERIES_CHECK_CNT, 0) == 0);

        PlayerPrefs.SetInt(SCHOOL_SERIES_CHECK_CNT, (PlayerPrefs.GetInt(SCHOOL_SERIES_CHECK_CNT, 0) + 1) % 5);

        if (schoolSeriesCheck.gameObject.activeSelf)
        {
            iTween.Stop(schoolSeriesCheck.gameObject);
            // Starts from zero scale and full alpha, then pops to scale 1 over 1 s. The coroutine
            // begins its looping pulse 1.25 s later, 0.25 s after the pop ends.
            schoolSeriesCheck.transform.SetLocalScale(0f, 0f, 1f);
            schoolSeriesCheck.ColorA = 1f;
            iTween.ScaleTo(schoolSeriesCheck.gameObject, iTween.Hash(
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.X, 1f,
                iTween.PARAM_LIST.Y, 1f,
                iTween.PARAM_LIST.TIME, 1f,
                iTween.PARAM_LIST.DELAY, 0f
            ));

            StartCoroutine(_LinesObjScaling(1.25f));
        }
    }

    private void SchoolSeriesBtnShakeEnd()
    {
        schoolSeriesBtn.transform.SetLocalEulerAnglesZ(0.0f);
    }

    private IEnumerator _LinesObjScaling(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        // Ping-pongs the mark's scale between 1 and 1.1 with sine easing, with no end.
        iTween.ScaleTo(schoolSeriesCheck.gameObject, iTween.Hash(
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.X, 1.1f,
            iTween.PARAM_LIST.Y, 1.1f,
            iTween.PARAM_LIST.TIME, 1f,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInOutSine,
            iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.pingPong
        ));
    }

    private void TitleAnimation()
    {
        // Invoke with delay 0 runs the character setup on a later frame instead of inline.
        Invoke(nameof(AnimationChara), 0.0f);
        PlayBtnAnim();
    }

    private void PlayBtnAnim()
    {
        float[] delayArray = new float[animBtn.Length];
        for(int i = 0; i < delayArray.Length; i++)
        {
            // Staggers the pops by 0.1 s. With three buttons the delays are 0.4, 0.5 and 0.6 s.
            delayArray[i] = 0.4f + i * 0.1f;
        }

        for (int i = 0; i < animBtn.Length; i++)
        {
            iTween.Stop(animBtn[i]);
            // Resets scale to 0 so every activation replays the 0.5 s easeOutBack pop to full
            // size.
            animBtn[i].transform.SetLocalScale(0f, 0f, 1f);
            iTween.ScaleTo(animBtn[i], iTween.Hash("x", 1f, "y", 1f, "delay", delayArray[i], "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
    }


    private void AnimationChara()
    {
        SingletonCustom<CharacterManager>.Instance.SetRandomChara();
        // Random.Range(0, 2) returns 0 or 1, so charaAnchor needs at least two entries. 0 picks
        // scale 1.02 and the girl voice; 1 picks 1.05 and the boy voice.
        int _no = Random.Range(0, 2);

        SingletonCustom<CharacterManager>.Instance.Show(_no, charaAnchor[_no].position, CharacterManager.FaceType.SP_1, _no == 0 ? 1.02f : 1.05f, true, 0.4f);
        SingletonCustom<CharacterManager>.Instance.ChangeTitleVer();

        // The character is shown with face SP_1 now; the coroutine switches it to NORMAL after the
        // voice.
        StartCoroutine(_PlayTitleCall(_no, 0.25f));

    }

    public IEnumerator _PlayTitleCall(int _no, float _delay)
    {
        do
        {
            // A do-while yields at least one frame, then keeps waiting until the login bonus flow
            // has finished.
            yield return null;
        } while (!isfinishLoginBonusDialog);

        do
        {
            // Next waits until no help window is open, including the one opened after the login
            // bonus.
            yield return null;
        } while (SingletonCustom<Scene_Help>.Instance.IsOpen());

        yield return new WaitForSeconds(_delay);



        if (_no == 0)
        {
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TITLE_CALL);
        }
        else
        {
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.TITLE_CALL);
        }

        // Allows 2.5 s for the title voice, then shows the same character again with the NORMAL
        // face.
        yield return new WaitForSeconds(2.5f);

        SingletonCustom<CharacterManager>.Instance.Show(_no, charaAnchor[_no].position, CharacterManager.FaceType.NORMAL, _no == 0 ? 1.02f : 1.05f, false, 0.5f);

        SingletonCustom<CharacterManager>.Instance.ChangeTitleVer();
    }

    public void ClickSoundBtn()
    {
        // Taps are ignored while another layer holds the close callback or a native ad is open.
        // The button sound plays only after this check passes.
        if (!IsActive())
        {
            return;
        }

        soundManager.ClickConfigBtn();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ヘルプボタン
    /// </summary>
    public void ClickHelpBtn()
    {
        if (!IsActive())
        {
            return;
        }

        SingletonCustom<Scene_Help>.Instance.ShowHelp(Scene_Help.HelpType.PLAY_DESC, null, false);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 学校シリーズボタン
    /// </summary>
    public void ClickSchoolSeriesBtn()
    {
        if (!IsActive())
        {
            return;
        }

        Application.OpenURL("http://promo-site.example/Promotional/promo_android");

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// シングルボタン
    /// </summary>
    public void ClickSingleBtn()
    {
        if (!IsActive())
        {
            // Logs the Target of the current close callback, which is the object whose layer is
            // blocking input.
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack().Target);
            return;
        }

        // Single play sets vs-CPU with BALANCE tactics. ClickMultiBtn goes to the same match-time
        // scene but clears vs-CPU.
        GameSaveData.SetIsVsCpu(true);
        GameSaveData.SetCpuTacticsType(GameDataParams.AiTacticsType.BALANCE);
        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.SINGLE);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MATCH_TIME_SELECT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// イベントボタン
    /// </summary>
    public void ClickEventBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 学校設定ボタン
    /// </summary>
    public void ClickSchoolEditBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 対人戦
    /// </summary>
    public void ClickMultiBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        GameSaveData.SetIsVsCpu(false);

        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MATCH_TIME_SELECT);


        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ランキングボタン
    /// </summary>
    public void ClickRankingBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        // Tells the online battle scene to open rankings. OnEnable writes 0 again when the title
        // returns.
        PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 1);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }


    /// <summary>
    /// ガチャボタン
    /// </summary>
    public void ClickGachaBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        // This is the only menu handler here that passes an explicit fade type.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.GACHA, LoadingManager.FADE_TYPE.OUT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// お仕事ボタン
    /// </summary>
    public void ClickPleasureBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// チュートリアル
    /// </summary>
    public void ClickDebugTutorial()
    {
        // Has no IsActive check, so it works even while another layer is open.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TUTORIAL);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    private void ShowAd()
    {
        AdManager.Instance.ShowFullScreen(0);
    }

    public void ClickRecommendAppButton()
    {
        // Checks only for a scene fade in progress, not IsActive, so it still responds while other
        // layers are open.
        if(SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }
        
        SingletonCustom<HouseAdManager>.Instance.OpenRecommendAppStore(HouseAdManager.HouseAdType.MAX);
        
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
}
