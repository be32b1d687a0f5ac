/*
 * Plays background music, two separate sets of voice clips and sound effects through one object
 * that persists across scenes; each sound is addressed by a value of its own enum. Awake reads the
 * three on/off flags from PlayerPrefs and loads the clips by path from inspector lists; _Load then
 * retries, asynchronously, any load that failed. Each play call starts a coroutine that waits out
 * its delay and checks the matching flag. It then creates one AudioSource per enum value on first
 * use and hands that source its clip. BGM and boy voices wait until every source of their kind is
 * silent before starting. Fades run through iTween callbacks whose target is held in shared index
 * fields, and Update fires queued play or stop requests from mTagPlayLists once their wait time
 * runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AudioManager : SingletonCustom<AudioManager>
{
    /// <summary>
    /// Tells which table an index belongs to. NONE marks a free slot in mTagPlayLists, and Update
    /// dispatches only SE, BGM, VOICE_GIRL and VOICE_BOY. VoiceVolumeChange and RestartPlayVoice
    /// also take this type to choose between the two voice tables.
    /// </summary>
    public enum AUDIO_TYPE
    {
        SE = 0,
        BGM,
        VOICE_GIRL,
        VOICE_BOY,
        NONE,
        MAX,
    }

    //SEの番号
    public enum SE_INDEX
    {
        //UI //
        BUTTON_COMMON= 0, //決定
        /// <summary>
        /// Values are positions: each SE_INDEX value indexes mSeObjs, mSeResources and arraySeName,
        /// so inserting or reordering a member here shifts which inspector entry every later sound
        /// plays.
        /// </summary>
        CANCEL,          //キャンセル
        //UI // 

        //ボールを蹴ったとき //
        SE_BALL_SHOT_NORMAL,
        SE_BALL_SHOT_LIGHT,
        SE_BALL_SHOT_HEAVY,
        SE_BALL_SHOT_METAL,
        //ボールを蹴ったとき //

        //ゴールに当たるか、顔に沿ったらボールが跳ね返ったとき//
        SE_BALL_BOUND,
        //ゴールに当たるか、顔に沿ったらボールが跳ね返ったとき//

        //リザルトでトロフィーを叩きつけるとき//
        SE_MAIN_GAME_RESULT,
        //リザルトでトロフィーを叩きつけるとき//

        //シュートを蹴ろうとしてるときのキーパーの構える音//
        SE_TURN_OVER,
        //シュートを蹴ろうとしてるときのキーパーの構える音//

        //ネット対戦の結果//
        ONLINE_WIN,
        ONLINE_LOSE,
        //ネット対戦の結果//

        //イベント解禁の鍵がハマるとき
        LOCK_RELEASE,
        //イベント解禁の鍵があたるとき//

        //ポイント獲得//
        POINT_GET,
        //ポイント獲得//

        //ネットVS演出関係//
        ONLINE_VS,
        ONLINE_EFFECT1,
        ONLINE_EFFECT2,
        ONLINE_TARGET1,
        ONLINE_TARGET2,
        ONLINE_ACCESSS,
        //ネットVS演出関係//

        //ローリングスマッシュ SE//
        SMASH,
        //ローリングスマッシュ SE//

        //ローリングスマッシュ 失敗//
        SHOT_BAD,
        //ローリングスマッシュ 失敗//


        //オブジェクトに当たる音と壊れる音//
        SE_OBJ_CONTACT_PENCIL,
        SE_OBJ_CONTACT_ERASER,
        SE_OBJ_CONTACT_PLASTIC,
        SE_OBJ_CONTACT_LIGHT,
        SE_OBJ_CONTACT_NORMAL,
        SE_OBJ_CONTACT_HEAVY,
        SE_OBJ_CONTACT_GLASS,
        //オブジェクトに当たる音//

        //壊れる因子//
        SWITCH,
        SHUTTER,

        //ここからガチャ
        GACHA_CAPSULE_HIT,
        GACHA_GET_0,
        GACHA_GET_1,
        GACHA_CAPSULE_OPEN,
        GACHA_RESULT,
        GACHA_RARE_AURA,
        GACHA_CUTIN, 
        //ガチャここまで

        //トーナメント//
        TOURNAMENT_OPEN,
        //トーナメントリザルト画面
        EXPLOSION,
        WIN,
        LOSE,
        DRAW,
        MULTI_RESULT,
        TOURNAMENT_VICTORY,
        //トーナメント//

        //スコア獲得//　GET_SCORE
        GET_SCORE,
        //スコア獲得//　GET_SCORE

        //スロットが出てくる//
        SLIDE_IN,
        //スロットが出てくる//

        //スロット終了//
        POCKET_IN,
        //スロット終了//



        //グラウンド ここから//
        FIREWORKS_SHOOT_UP,
        FIREWORKS_EXPLO,
        CRACKER,

        WHISTLE_LONG,
        WHISTLE_SHORT,

        RUN,
        KICK,
        SLIDING,
        THROW,
        HEADING,

        KEEPER_CHATCH,
        
        CHARA_BLOW_OFF,
        CHARA_FALL_DOWN,
        GOAL_NET,
        GOALPOST,

        PANEL_LIGHT,
        PANEL_HEAVY,

        CHEER_JOY,
        CHEER_EXPECT,
        CHEER_DEPRESS,
        CHEER_PAFUPAFU,
        //グラウンド ここまで//

        //最終//
        CHARA_BREAK, //壊れるオブジェクト
        //最終//


        //車//
        TRAIN,
        //車//


        //海//
        SEA_WAVE,
        //海//

        //雨//
        RAIN,
        //雨

        //跳ねる音

        JUMP,
        //跳ねる音



        MAX_NUM,
    };
    // 
    public enum BGM_INDEX
    {
        /// <summary>
        /// Each value indexes mBgmObjs, mBgmResources and arrayBgmName, so this order must match
        /// the inspector list; MAIN_GAME is 0, which is also the starting value of lastBgmNo.
        /// </summary>
        MAIN_GAME = 0,
        MENU,
        BOSS,
        ONLINE_BATTLE,
        GACHA,
        ONLINE_FIND_RIVAL,
        TOURNAMENT,
        SCHOOL_CHIME,
        TEAM_EDIT,
        MINIGAME,
        
        /// <summary>
        /// MAX_NUM sizes mBgmObjs and doubles as the "all BGM" argument of BgmStop and the "all"
        /// marker in selectBgmNo.
        /// </summary>
        MAX_NUM,
    };
    /// <summary>
    /// Each value indexes mVoiceGirlObjs, mVoiceGirlResources and arrayVoiceGirlName, whose clips
    /// load from the Girl/ folder; MAX_NUM is both the count and the "all girl voices" argument of
    /// VoiceStop.
    /// </summary>
    public enum VOICE_GIRL_INDEX
    {
        //ここからvoice//
        TITLE_CALL = 0,
        KICK_OFF,
        END_FIRST_HALF,
        TIME_UP,


        THROW_IN,
        CORNER_KICK,
        GOAL_KICK,
        ADDITIONAL_TIME,

        GOAL_0,
        GOAL_1,
        GOAL_2,
        GOAL_3,
        GOAL_4,
        GOAL_5,
        GOAL_6,
        GOAL_7,
        GOAL_8,
        GOAL_9,
        GOAL_10,
        GOAL_11,
        GOAL_12,
        GOAL_13,
        GOAL_14,
        GOAL_15,


        //ここからトーナメントボイス

        //試合後
        TOURNAMENT_OPEN_0,
        TOURNAMENT_OPEN_1,
        TOURNAMENT_OPEN_2,
        TOURNAMENT_OPEN_3,
        TOURNAMENT_OPEN_4,
        //試合後

        //試合前
        TOURNAMENT_MATCH_0,
        TOURNAMENT_MATCH_1,
        TOURNAMENT_MATCH_2,
        //試合前

        //勝ちゲーム
        TOURNAMENT_WIN_0,
        TOURNAMENT_WIN_1,
        TOURNAMENT_WIN_2,
        //勝ちゲーム

        //負けゲーム後悔
        TOURNAMENT_LOSE_REGRET_0,
        TOURNAMENT_LOSE_REGRET_1,
        TOURNAMENT_LOSE_REGRET_2,
        TOURNAMENT_LOSE_REGRET_3,
        TOURNAMENT_LOSE_REGRET_4,
        //負けゲーム後悔

        //負けゲーム奮起
        TOURNAMENT_LOSE_ENCOURAGE_0,
        TOURNAMENT_LOSE_ENCOURAGE_1,
        TOURNAMENT_LOSE_ENCOURAGE_2,
        TOURNAMENT_LOSE_ENCOURAGE_3,
        TOURNAMENT_LOSE_ENCOURAGE_4,
        //負けゲーム奮起

        //トーナメント優勝
        TOURNAMENT_VICTORY_0,
        TOURNAMENT_VICTORY_1,
        TOURNAMENT_VICTORY_2,
        //トーナメント優勝

        //ここまでトーナメントボイス


        MAX_NUM,
    };
    /// <summary>
    /// Separate from the girl enum: members and count differ, values index the Boy/ clips and
    /// mVoiceBoyObjs, and MAX_NUM means "all boy voices" in VoiceStop and selectVoiceBoyNo.
    /// </summary>
    public enum VOICE_BOY_INDEX
    {
        //ここからvoice//
        TITLE_CALL = 0,
        KICK_OFF,
        END_FIRST_HALF,
        TIME_UP,


        THROW_IN,
        CORNER_KICK,
        GOAL_KICK,
        ADDITIONAL_TIME,

        GOAL_0,
        GOAL_1,
        GOAL_2,
        GOAL_3,
        GOAL_4,
        GOAL_5,
        GOAL_6,
        GOAL_7,
        GOAL_8,
        GOAL_9,
        GOAL_10,

        GOOD_0,
        GOOD_1,
        GOOD_2,

        GOOD_3,
        GOOD_4,

        BAD_0,
        BAD_1,
        BAD_2,


        //デフォルト
        NORMAL_0,

        //キーパーに向かってシュートぶち込まれたとき
        KICK_TARGET,


        MAX_NUM,
    };

    // 音量周り
    public const string PREF_BGM_FLG = "PREF_BGM_FLG";
    public const string PREF_VOICE_FLG = "PREF_VOICE_FLG";
    public const string PREF_SE_FLG = "PREF_SE_FLG";

    /// <summary>
    /// 1 means enabled and 0 muted; Awake reads them from PlayerPrefs with a default of 1, and the
    /// Set and Reverse methods write them back and save at once.
    /// </summary>
    private int mBgmFlg;
    private int mVoiceFlg;
    private int mSeFlg;


    // 変数
    private AudioSource[] mBgmObjs = null;
    /// <summary>
    /// One AudioSource per enum value, each created on a child GameObject the first time that sound
    /// plays and reused afterwards; a null slot means the sound has never played.
    /// </summary>
    private AudioSource[] mVoiceGirlObjs = null;
    private AudioSource[] mVoiceBoyObjs = null;
    private AudioSource[] mSeObjs = null;

    /// <summary>
    /// Resources paths in BGM_INDEX order; the list needs at least as many entries as the enum,
    /// because playback indexes the loaded clips by enum value.
    /// </summary>
    [Header("BGMファイル")]
    [SerializeField]
    private List<string> arrayBgmName;
    /// <summary>
    /// Loaded with a "Girl/" prefix, in VOICE_GIRL_INDEX order.
    /// </summary>
    [Header("VOICEファイル(女)")]
    [SerializeField]
    private List<string> arrayVoiceGirlName;
    /// <summary>
    /// Loaded with a "Boy/" prefix, in VOICE_BOY_INDEX order.
    /// </summary>
    [Header("VOICEファイル(男)")]
    [SerializeField]
    private List<string> arrayVoiceBoyName;
    /// <summary>
    /// Resources paths in SE_INDEX order.
    /// </summary>
    [Header("SEファイル")]
    [SerializeField]
    private List<string> arraySeName;

    /// <summary>
    /// Loaded clips, one per list entry; a slot is set to null once its clip is handed to a new
    /// AudioSource, so it holds only clips not yet assigned.
    /// </summary>
    private AudioClip[] mBgmResources = null;
    private AudioClip[] mVoiceGirlResources = null;
    private AudioClip[] mVoiceBoyResources = null;
    private AudioClip[] mSeResources = null;

    /// <summary>
    /// Capacity of mTagPlayLists, so at most 100 delayed requests can be pending at once.
    /// </summary>
    private int AUDIO_LIST_NUM = 100;

    /// <summary>
    /// False from Awake until _Load has finished retrying every clip that failed to load
    /// synchronously.
    /// </summary>
    public bool IsLoadResource { get; set; }

    // 再生リスト
    struct tagPlayList
    {
        /// <summary>
        /// A delayed play or stop request consumed by Update. mType picks which of the four index
        /// fields is read, and NONE marks the slot as free.
        /// </summary>
        public AUDIO_TYPE mType;
        public SE_INDEX mSeIndex;
        public BGM_INDEX mBgmIndex;
        public VOICE_GIRL_INDEX mVoiceGirlIndex;
        public VOICE_BOY_INDEX mVoiceBoyIndex;
        /// <summary>
        /// True plays the sound when the wait ends, false stops it.
        /// </summary>
        public bool mActive;
        /// <summary>
        /// Seconds left before Update fires the request; counted down by Time.deltaTime.
        /// </summary>
        public float mWaitTime;
        public bool mLoopFlg;
        /// <summary>
        /// Start position in seconds passed on to the play call.
        /// </summary>
        public float mSetTime;
        public float mVolume;

        /// <summary>
        /// Builds a free slot: type NONE, every index at its MAX_NUM value, mActive true and volume
        /// 0.
        /// </summary>
        public tagPlayList(AUDIO_TYPE _type)
        {
            mType = AUDIO_TYPE.NONE;
            mSeIndex = SE_INDEX.MAX_NUM;
            mBgmIndex = BGM_INDEX.MAX_NUM;
            mVoiceGirlIndex = VOICE_GIRL_INDEX.MAX_NUM;
            mVoiceBoyIndex = VOICE_BOY_INDEX.MAX_NUM;
            mActive = true;
            mWaitTime = 0f;
            mLoopFlg = false;
            mSetTime = 0f;
            mVolume = 0f;
        }
        /// <summary>
        /// Fills only the SE index and the shared timing fields; the other index fields keep
        /// whatever they held, which is harmless because Update reads only the index that matches
        /// mType.
        /// </summary>
        public void tagSePlayList(SE_INDEX _index, bool _active = true, float _waitTime = 0f, bool _loop = false,
                                  float _setTime = 0f, float _volume = 1f)
        {
            mType = AUDIO_TYPE.SE;
            mSeIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }

        /// <summary>
        /// Same pattern as the SE setter, for a BGM request.
        /// </summary>
        public void tagBgmPlayList(BGM_INDEX _index, bool _active = true, float _waitTime = 0f, bool _loop = false,
                          float _setTime = 0f, float _volume = 1f)
        {
            mType = AUDIO_TYPE.BGM;
            mBgmIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }

        /// <summary>
        /// Queues a girl voice; the overload is chosen by the enum type of the index.
        /// </summary>
        public void tagVoicePlayList(VOICE_GIRL_INDEX _index, bool _active = true, float _waitTime = 0f, bool _loop = false,
                          float _setTime = 0f, float _volume = 1f)
        {
            mType = AUDIO_TYPE.VOICE_GIRL;
            mVoiceGirlIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }

        /// <summary>
        /// Boy-voice overload, chosen when a VOICE_BOY_INDEX is passed.
        /// </summary>
        public void tagVoicePlayList(VOICE_BOY_INDEX _index, bool _active = true, float _waitTime = 0f, bool _loop = false,
                  float _setTime = 0f, float _volume = 1f)
        {
            mType = AUDIO_TYPE.VOICE_BOY;
            mVoiceBoyIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }
    };

    /// <summary>
    /// Fixed pool of request slots, allocated in Awake and scanned in full every frame by Update.
    /// </summary>
    private tagPlayList[] mTagPlayLists;

    public void Awake()
    {
        // Keeps this object, and the AudioSources later parented to it, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);

        // A missing key counts as on.
        mSeFlg = PlayerPrefs.GetInt(PREF_SE_FLG, 1);
        mBgmFlg = PlayerPrefs.GetInt(PREF_BGM_FLG, 1);
        mVoiceFlg = PlayerPrefs.GetInt(PREF_VOICE_FLG, 1);

        IsLoadResource = false;

        // Every slot starts free (type NONE), so Update skips it until it is filled.
        mTagPlayLists = new tagPlayList[AUDIO_LIST_NUM];
        for (int i = 0; i < AUDIO_LIST_NUM; i++)
        {
            mTagPlayLists[i] = new tagPlayList(AUDIO_TYPE.NONE);
        }

        // Source arrays are sized by enum count, not list count; entries stay null until first
        // play.
        mBgmObjs = new AudioSource[(int)BGM_INDEX.MAX_NUM];
        mVoiceGirlObjs = new AudioSource[(int)VOICE_GIRL_INDEX.MAX_NUM];
        mVoiceBoyObjs = new AudioSource[(int)VOICE_BOY_INDEX.MAX_NUM];
        mSeObjs = new AudioSource[(int)SE_INDEX.MAX_NUM];

        // Synchronous load; a path that is not found yields null through the "as" cast, and _Load
        // retries those slots.
        mBgmResources = new AudioClip[arrayBgmName.Count];
        for (int i = 0; i < mBgmResources.Length; i++)
        {
            mBgmResources[i] = Resources.Load(arrayBgmName[i]) as AudioClip;
        }

        mVoiceGirlResources = new AudioClip[arrayVoiceGirlName.Count];
        for (int i = 0; i < mVoiceGirlResources.Length; i++)
        {
            // Girl clips live under the Girl/ subfolder of Resources.
            mVoiceGirlResources[i] = Resources.Load("Girl/" + arrayVoiceGirlName[i]) as AudioClip;
        }

        mVoiceBoyResources = new AudioClip[arrayVoiceBoyName.Count];
        for (int i = 0; i < mVoiceBoyResources.Length; i++)
        {
            mVoiceBoyResources[i] = Resources.Load("Boy/" + arrayVoiceBoyName[i]) as AudioClip;
        }

        mSeResources = new AudioClip[arraySeName.Count];
        for (int i = 0; i < mSeResources.Length; i++)
        {
            mSeResources[i] = Resources.Load(arraySeName[i]) as AudioClip;
        }

        // Started last so the retry pass sees the results of every synchronous load above.
        StartCoroutine(_Load());
    }
    /// <summary>
    /// Walks the four clip arrays in order and, for each null slot, loads the same path
    /// asynchronously, polling once per frame until the request is done. A slot whose path still
    /// resolves to nothing stays null. IsLoadResource turns true only after all four passes.
    /// </summary>
    private IEnumerator _Load()
    {
        for (int i = 0; i < mBgmResources.Length; i++)
        {
            if (mBgmResources[i] == null)
            {
                ResourceRequest resReq = Resources.LoadAsync<AudioClip>(arrayBgmName[i]);
                // Yields one frame per check, so each missing clip costs at least one frame.
                while (!resReq.isDone) { yield return null; }
                mBgmResources[i] = resReq.asset as AudioClip;
            }
        }
        for (int i = 0; i < mVoiceGirlResources.Length; i++)
        {
            if (mVoiceGirlResources[i] == null)
            {
                ResourceRequest resReq = Resources.LoadAsync<AudioClip>("Girl/" + arrayVoiceGirlName[i]);
                while (!resReq.isDone) { yield return null; }
                mVoiceGirlResources[i] = resReq.asset as AudioClip;
            }
        }
        for (int i = 0; i < mVoiceBoyResources.Length; i++)
        {
            if (mVoiceBoyResources[i] == null)
            {
                ResourceRequest resReq = Resources.LoadAsync<AudioClip>("Boy/" + arrayVoiceBoyName[i]);
                while (!resReq.isDone) { yield return null; }
                mVoiceBoyResources[i] = resReq.asset as AudioClip;
            }
        }
        for (int i = 0; i < mSeResources.Length; i++)
        {
            if (mSeResources[i] == null)
            {
                ResourceRequest resReq = Resources.LoadAsync<AudioClip>(arraySeName[i]);
                while (!resReq.isDone) { yield return null; }
                mSeResources[i] = resReq.asset as AudioClip;
            }
        }
        IsLoadResource = true;
    }

    // 更新
    public void Update()
    {
        // Scans every request slot each frame. Filled slots count down by scaled frame time, and
        // once the wait reaches zero the request calls the matching play or stop method and the
        // slot is freed. For example, a wait of 0.5 at 60 frames per second fires after about 30
        // frames.
        for (int i = 0; i < AUDIO_LIST_NUM; i++)
        {
            if (mTagPlayLists[i].mType != AUDIO_TYPE.NONE)
            {
                mTagPlayLists[i].mWaitTime -= Time.deltaTime;
                // A slot filled with a wait of 0 or less fires in the same frame it is first seen.
                if (mTagPlayLists[i].mWaitTime <= 0f)
                {
                    switch (mTagPlayLists[i].mType)
                    {
                        case AUDIO_TYPE.SE:
                            if (mTagPlayLists[i].mActive)
                            {
                                SePlay(mTagPlayLists[i].mSeIndex, mTagPlayLists[i].mLoopFlg, mTagPlayLists[i].mSetTime, mTagPlayLists[i].mVolume);
                            }
                            else
                            {
                                SeStop(mTagPlayLists[i].mSeIndex);
                            }
                            break;
                        case AUDIO_TYPE.BGM:
                            if (mTagPlayLists[i].mActive)
                            {
                                BgmPlay(mTagPlayLists[i].mBgmIndex, mTagPlayLists[i].mLoopFlg, mTagPlayLists[i].mSetTime, mTagPlayLists[i].mVolume);
                            }
                            else
                            {
                                BgmStop(mTagPlayLists[i].mBgmIndex);
                            }
                            break;

                        case AUDIO_TYPE.VOICE_GIRL:
                            if (mTagPlayLists[i].mActive)
                            {
                                VoicePlay(mTagPlayLists[i].mVoiceGirlIndex, mTagPlayLists[i].mLoopFlg, mTagPlayLists[i].mSetTime, mTagPlayLists[i].mVolume);
                            }
                            else
                            {
                                VoiceStop(mTagPlayLists[i].mVoiceGirlIndex);
                            }
                            break;

                        case AUDIO_TYPE.VOICE_BOY:
                            if (mTagPlayLists[i].mActive)
                            {
                                VoicePlay(mTagPlayLists[i].mVoiceBoyIndex, mTagPlayLists[i].mLoopFlg, mTagPlayLists[i].mSetTime, mTagPlayLists[i].mVolume);
                            }
                            else
                            {
                                VoiceStop(mTagPlayLists[i].mVoiceBoyIndex);
                            }
                            break;
                    }

                    // Freed after one dispatch, so an entry plays or stops once and does not
                    // repeat.
                    mTagPlayLists[i].mWaitTime = 0f;
                    mTagPlayLists[i].mType = AUDIO_TYPE.NONE;
                }
            }
        }
    }

    /// <summary>
    /// 	BGM関係
    /// </summary>
    /// 

    //BGM ここから//
    public void BgmPlay(BGM_INDEX _bgmIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f, float _pitch = 1f,
                          float _delay = 0f)
    {
        // Returns at once; the delay, the wait for other BGM and the fade-in all happen in
        // _BgmPlay over later frames.
        StartCoroutine(_BgmPlay(_bgmIndex, _loop, _setTime, _volume, _pitch, _delay));
    }

    /// <summary>
    /// Acts on the last BGM asked for (recorded even while BGM is off).
    /// </summary>
    public void BgmVolumeChange(float _volume = 1f)
    {
        // Sets the volume directly with no fade; while a fade tween is still running, its
        // SetBgmFade calls keep writing the volume of selectBgmNo.
        if (mBgmObjs[lastBgmNo] != null)
        {
            mBgmObjs[lastBgmNo].volume = _volume;
        }
    }

    /// <summary>
    /// Last BGM asked for; starts at 0 (MAIN_GAME) and is used by RestartPlay and BgmVolumeChange.
    /// </summary>
    private int lastBgmNo;
    /// <summary>
    /// Target of SetBgmFade and CompleteFadeBgm, read when the callbacks fire and not when the
    /// tween starts, so whichever call set it last decides which sources they touch; MAX_NUM means
    /// all.
    /// </summary>
    private int selectBgmNo;
    /// <summary>
    /// WaitForSeconds counts scaled time, so the delay follows Time.timeScale, and play starts no
    /// earlier than the next frame.
    /// </summary>
    private IEnumerator _BgmPlay(BGM_INDEX _bgmIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f,
                                float _pitch = 1f, float _delay = 0f)
    {
        // 遅延
        yield return new WaitForSeconds(_delay);

        // 他の再生終了を待つ
        bool is_play_check = false;
        // Polls every frame until no BGM source is playing, so only one BGM sounds at a time. A
        // looping track keeps this loop waiting until something stops it; a BgmStop with fade lets
        // the new track start once the 0.5-second fade-out has finished.
        while (!is_play_check)
        {
            is_play_check = true;
            for (int i = 0; i < mBgmObjs.Length; i++)
            {
                if (mBgmObjs[i] && mBgmObjs[i].isPlaying)
                {
                    is_play_check = false;
                    break;
                }
            }

            if (!is_play_check)
                yield return null;
        }

        // 無音設定
        if (mBgmFlg == 0)
        {
            // Muted: the track is still recorded as the last one, so RestartPlay and
            // BgmVolumeChange refer to it later even though nothing plays.
            lastBgmNo = (int)_bgmIndex;
            yield break;
        }
        // A.まだ空だった場合
        if (_bgmIndex < BGM_INDEX.MAX_NUM && !mBgmObjs[(int)_bgmIndex])
        {
            // 生成
            mBgmObjs[(int)_bgmIndex] = new GameObject(_bgmIndex.ToString()).AddComponent<AudioSource>();
            // Parenting under this object makes the source survive scene loads along with the
            // manager.
            mBgmObjs[(int)_bgmIndex].transform.parent = this.transform;

            // データ取込
            mBgmObjs[(int)_bgmIndex].clip = mBgmResources[(int)_bgmIndex];
            // The clip is now held by the source, and the resource slot is cleared for good; later
            // plays reuse the source's clip.
            mBgmResources[(int)_bgmIndex] = null;
        }

        // Cancels any tween still running on this source, then fades in from 0 to _volume over
        // 0.25 seconds through SetBgmFade. For example, with _volume 0.8 the volume is about 0.4
        // after 0.125 seconds.
        if (_bgmIndex <  BGM_INDEX.MAX_NUM)
        {
            // 一旦止めて
            iTween.Stop(mBgmObjs[(int)_bgmIndex].gameObject);

            // 音を小さくしてから
            iTween.ValueTo(mBgmObjs[(int)_bgmIndex].gameObject,
                iTween.Hash("from", 0f, "to", _volume, "time", 0.25f,
                "easetype", iTween.EaseType.linear, "onupdate", "SetBgmFade", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, this.gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));

            // 時間
            mBgmObjs[(int)_bgmIndex].time = _setTime;

            // 音
            mBgmObjs[(int)_bgmIndex].volume = 0f;
            // Volume is forced to 0 just before this so the first audible frames come from the
            // fade-in rather than the previous volume.
            mBgmObjs[(int)_bgmIndex].pitch = _pitch;
            mBgmObjs[(int)_bgmIndex].Play();

            // ループか？
            mBgmObjs[(int)_bgmIndex].loop = _loop; 
        
            // selectBgmNo set here is what the fade-in callback writes to on its later updates.
            lastBgmNo = (int)_bgmIndex;
            selectBgmNo = (int)_bgmIndex;
        }
        else
        {
            // Logged for an index at or above MAX_NUM; nothing plays and the last and selected
            // indices stay unchanged.
            Debug.Log("Over Index");
        }
    }
    public void RestartPlay()
    {
        // Replays the last BGM asked for, always looping. It still waits for any playing BGM to stop
        // first.
        BgmPlay((BGM_INDEX)lastBgmNo, true);
    }
    /// <summary>
    /// MAX_NUM stops every BGM, and any other valid index stops only that one. Without _fade the
    /// stop is immediate. With _fade the volume is tweened to 0 over 0.5 seconds and
    /// CompleteFadeBgm stops the source when the tween ends. The default is a fade, unlike
    /// VoiceStop.
    /// </summary>
    public void BgmStop( BGM_INDEX _bgmIndex = BGM_INDEX.MAX_NUM, bool _fade = true)
    {
        if (_bgmIndex == BGM_INDEX.MAX_NUM)
        {
            if (!_fade)
            {
                // 全BGM
                for (int i = 0; i < mBgmObjs.Length; i++)
                {
                    if (mBgmObjs[i])
                    {
                        mBgmObjs[i].Stop();
                    }
                }
            }
            else
            {
                // Puts both callbacks into all-sources mode; each playing source gets its own
                // tween from 1 to 0, and every one of those tweens lowers all BGM sources.
                selectBgmNo = (int)_bgmIndex;
                for (int i = 0; i < mBgmObjs.Length; i++)
                {
                    // Sources already stopped are skipped, so when nothing is playing no tween
                    // starts and CompleteFadeBgm never runs.
                    if (mBgmObjs[i] && mBgmObjs[i].isPlaying)
                    {
                        iTween.Stop(mBgmObjs[i].gameObject);
                        iTween.ValueTo(mBgmObjs[i].gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f,
                            "easetype", iTween.EaseType.linear, "onupdate", "SetBgmFade", "oncomplete", "CompleteFadeBgm",
                                iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }
        }
        else if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            // A BGM that has never played has no source, so there is nothing to stop.
            if (mBgmObjs[(int)_bgmIndex])
            {
                if (!_fade)
                {
                    mBgmObjs[(int)_bgmIndex].Stop();
                }
                else
                {
                    selectBgmNo = (int)_bgmIndex;
                    if (mBgmObjs[selectBgmNo] && mBgmObjs[selectBgmNo].isPlaying)
                    {
                        iTween.Stop(mBgmObjs[selectBgmNo].gameObject);
                        // Fades from the current volume rather than 1, so a track at 0.6 falls
                        // from 0.6 to 0 over the 0.5 seconds.
                        iTween.ValueTo(mBgmObjs[selectBgmNo].gameObject, iTween.Hash("from", mBgmObjs[selectBgmNo].volume, "to", 0f, "time", 0.5f,
                            "easetype", iTween.EaseType.linear, "onupdate", "SetBgmFade", "oncomplete", "CompleteFadeBgm",
                                iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Callback for BGM volume tweens. In single mode it sets the selected source to the tweened
    /// value. In all mode it only lowers sources that are louder than that value.
    /// </summary>
    private void SetBgmFade(float _value)
    {
        if (selectBgmNo == (int)BGM_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mBgmObjs.Length; i++)
            {
                // Only lowers: with a tween value of 0.8, a source at 0.4 is left alone; when the
                // value reaches 0.3, that source drops to 0.3.
                if (mBgmObjs[i] && _value < mBgmObjs[i].volume)
                {
                    mBgmObjs[i].volume = _value;
                }
            }
        }
        else
        {
            mBgmObjs[selectBgmNo].volume = _value;
        }
    }
    /// <summary>
    /// Runs when a fade-out tween ends: stops every created BGM source in all mode, otherwise only
    /// selectBgmNo.
    /// </summary>
    private void CompleteFadeBgm()
    {
        if (selectBgmNo == (int)BGM_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mBgmObjs.Length; i++)
            {
                if (mBgmObjs[i])
                {
                    mBgmObjs[i].Stop();
                }
            }
        }
        else
        {
            mBgmObjs[selectBgmNo].Stop();
        }
    }

    /// <summary>
    /// 	BGM
    /// </summary>
    /// 

    public bool IsBgmPlaying(BGM_INDEX _bgmIndex)
    {
        // False when the index is out of range or the BGM has never played, since no source exists
        // yet.
        if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            if (!(mBgmObjs[(int)_bgmIndex]))
            {
                return false;
            }

            return mBgmObjs[(int)_bgmIndex].isPlaying;
        }
        else
        {
            Debug.Log("Over Index");
            return false;
        } 
    }

    /// <summary>
    /// BGMのオンオフ
    /// </summary>
    /// <param name="_flg"></param>
    public void SetBgmFlg(bool _flg)
    {
        // Only later play calls read the flag; a BGM already playing keeps playing when the flag
        // is turned off.
        mBgmFlg = _flg ? 1 : 0;
        PlayerPrefs.SetInt(PREF_BGM_FLG, mBgmFlg);
        PlayerPrefs.Save();
    }
    public bool IsBgmFlg()
    {
        // True only for 1; this class writes only 0 or 1.
        return mBgmFlg == 1 ? true : false;
    }

    public void ReverseBgmFlg()
    {
        // Toggles and saves at once: 0 becomes 1, and any other value becomes 0.
        mBgmFlg = mBgmFlg == 0 ? 1 : 0;
        PlayerPrefs.SetInt(PREF_BGM_FLG, mBgmFlg);
        PlayerPrefs.Save();
    }
    public void ChangeBgmPitch(BGM_INDEX _bgmIndex, float _pitch)
    {
        // Has no effect before the first play of that BGM, because the source does not exist yet;
        // the next BgmPlay sets the pitch again from its own argument.
        if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            if (mBgmObjs[(int)_bgmIndex])
            {
                mBgmObjs[(int)_bgmIndex].pitch = _pitch;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }
    ///
    /// VOICE
    /// 
    public void VoicePlay(VOICE_GIRL_INDEX _voiceIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f, float _pitch = 1f,
                          float _delay = 0f, bool _fade = false)
    {
        // Girl voices skip the wait for other voices, so several can overlap.
        StartCoroutine(_VoicePlay(_voiceIndex, _loop, _setTime, _volume, _pitch, _delay, _fade));
    }
    public void VoicePlay(VOICE_BOY_INDEX _voiceIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f, float _pitch = 1f,
                      float _delay = 0f, bool _fade = false)
    {
        // Boy voices go through a coroutine that waits until no boy voice is playing.
        StartCoroutine(_VoicePlay(_voiceIndex, _loop, _setTime, _volume, _pitch, _delay, _fade));
    }

    /// <summary>
    /// Uses the last voice asked for in the chosen table; types other than the two voice types do
    /// nothing.
    /// </summary>
    public void VoiceVolumeChange(AUDIO_TYPE _type, float _volume = 1f)
    {
        if (_type == AUDIO_TYPE.VOICE_GIRL)
        {
            if (mVoiceGirlObjs[lastVoiceGirlNo] != null)
            {
                mVoiceGirlObjs[lastVoiceGirlNo].volume = _volume;
            }
        }
        else if (_type == AUDIO_TYPE.VOICE_BOY)
        {
            if (mVoiceBoyObjs[lastVoiceBoyNo] != null)
            {
                mVoiceBoyObjs[lastVoiceBoyNo].volume = _volume;
            }
        }
    }

    private int lastVoiceGirlNo;
    /// <summary>
    /// Coroutine for girl voices. It waits out the delay, checks the voice flag, creates the source
    /// on first use, applies the volume (optionally as a fade-in), then sets the position and
    /// pitch, plays and sets looping. It does not wait for other voices.
    /// </summary>
    private IEnumerator _VoicePlay(VOICE_GIRL_INDEX _voiceIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f,
                                float _pitch = 1f, float _delay = 0f, bool _fade = false)
    {
        // 遅延
        yield return new WaitForSeconds(_delay);

        // 無音設定
        if (mVoiceFlg == 0)
        {
            // Unlike BGM, a muted voice does not update lastVoiceGirlNo.
            yield break;
        }
        // A.まだ空だった場合
        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM && !mVoiceGirlObjs[(int)_voiceIndex])
        {
            // 生成
            mVoiceGirlObjs[(int)_voiceIndex] = new GameObject(_voiceIndex.ToString()).AddComponent<AudioSource>();
            // Parented under the manager so the source persists with it.
            mVoiceGirlObjs[(int)_voiceIndex].transform.parent = transform;

            // データ取込
            mVoiceGirlObjs[(int)_voiceIndex].clip = mVoiceGirlResources[(int)_voiceIndex];
            // The clip now lives on the source, and its resource slot is cleared.
            mVoiceGirlResources[(int)_voiceIndex] = null;
        }

        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            // 一旦止めて
            iTween.Stop(mVoiceGirlObjs[(int)_voiceIndex].gameObject);
            
            // 音を小さくしてから
            if (_fade)
            {
                // The callback captures this voice's own index, so concurrent girl fades each
                // drive their own source rather than a shared selected index.
                mVoiceGirlObjs[(int)_voiceIndex].volume = 0f;
                iTween.ValueTo(mVoiceGirlObjs[(int)_voiceIndex].gameObject,
                    iTween.Hash("from", 0f, "to", _volume, "time", 0.25f,
                    "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)(_value => SetVoiceGirlFade((int)_voiceIndex, (float)_value)), iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
            }
            else
            {
                // Without a fade, the target volume applies at once.
                mVoiceGirlObjs[(int)_voiceIndex].volume = _volume;
            }

            // 時間
            mVoiceGirlObjs[(int)_voiceIndex].time = _setTime;
            mVoiceGirlObjs[(int)_voiceIndex].pitch = _pitch;

            // 音
            mVoiceGirlObjs[(int)_voiceIndex].Play();

            // ループか？
            mVoiceGirlObjs[(int)_voiceIndex].loop = _loop;

            // Recorded only after a successful play; used by VoiceVolumeChange and
            // RestartPlayVoice.
            lastVoiceGirlNo = (int)_voiceIndex;
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Last boy voice played; starts at 0 (TITLE_CALL).
    /// </summary>
    private int lastVoiceBoyNo;
    /// <summary>
    /// Target of SetVoiceBoyFade and CompleteFadeVoiceBoy, shared by every boy-voice tween; MAX_NUM
    /// means all.
    /// </summary>
    private int selectVoiceBoyNo;
    /// <summary>
    /// Same steps as the girl coroutine, but it waits until no boy voice is playing, and its fade
    /// callbacks target selectVoiceBoyNo.
    /// </summary>
    private IEnumerator _VoicePlay(VOICE_BOY_INDEX _voiceIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f,
                                float _pitch = 1f, float _delay = 0f, bool _fade = false)
    {
        // 遅延
        yield return new WaitForSeconds(_delay);

        
        // 他の再生終了を待つ
        bool is_play_check = false;
        // Polls each frame, so boy voices play one at a time, in the order their waits end.
        while (!is_play_check)
        {
            is_play_check = true;
            for (int i = 0; i < mVoiceBoyObjs.Length; i++)
            {
                if (mVoiceBoyObjs[i] && mVoiceBoyObjs[i].isPlaying)
                {
                    is_play_check = false;
                    break;
                }
            }

            if (!is_play_check)
                yield return null;
        }
        

        // 無音設定
        if (mVoiceFlg == 0)
        {
            // Muted after the wait: nothing plays and lastVoiceBoyNo stays unchanged.
            yield break;
        }
        // A.まだ空だった場合
        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM && !mVoiceBoyObjs[(int)_voiceIndex])
        {
            // 生成
            mVoiceBoyObjs[(int)_voiceIndex] = new GameObject(_voiceIndex.ToString()).AddComponent<AudioSource>();
            mVoiceBoyObjs[(int)_voiceIndex].transform.parent = transform;

            // データ取込
            mVoiceBoyObjs[(int)_voiceIndex].clip = mVoiceBoyResources[(int)_voiceIndex];
            mVoiceBoyResources[(int)_voiceIndex] = null;
        }

        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            // 一旦止めて
            iTween.Stop(mVoiceBoyObjs[(int)_voiceIndex].gameObject);

            // 音を小さくしてから
            if (_fade)
            {
                // Fade-in from 0 to _volume over 0.25 seconds through SetVoiceBoyFade, which
                // writes to selectVoiceBoyNo, set at the end of this block.
                mVoiceBoyObjs[(int)_voiceIndex].volume = 0f;
                iTween.ValueTo(mVoiceBoyObjs[(int)_voiceIndex].gameObject,
                    iTween.Hash("from", 0f, "to", _volume, "time", 0.25f,
                    "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceBoyFade", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, this.gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
            }
            else
            {
                mVoiceBoyObjs[(int)_voiceIndex].volume = _volume;
            }

            // 時間
            mVoiceBoyObjs[(int)_voiceIndex].time = _setTime;
            mVoiceBoyObjs[(int)_voiceIndex].pitch = _pitch;

            // 音
            mVoiceBoyObjs[(int)_voiceIndex].Play();

            // ループか？
            mVoiceBoyObjs[(int)_voiceIndex].loop = _loop;

            // Both indices are updated only when the voice actually starts.
            lastVoiceBoyNo = (int)_voiceIndex;
            selectVoiceBoyNo = (int)_voiceIndex;
        }
        else
        {
            Debug.Log("Over Index");
        }
    }
    /// <summary>
    /// Replays the last voice of the chosen table, always looping; any other type does nothing.
    /// </summary>
    public void RestartPlayVoice(AUDIO_TYPE _type)
    {
        if (_type == AUDIO_TYPE.VOICE_GIRL)
        {
            // If the voice flag was off at every earlier call, lastVoiceGirlNo is still 0, so this
            // replays TITLE_CALL.
            VoicePlay((VOICE_GIRL_INDEX)lastVoiceGirlNo, true);
        }
        else if (_type == AUDIO_TYPE.VOICE_BOY)
        {
            VoicePlay((VOICE_BOY_INDEX)lastVoiceBoyNo, true);
        }
    }

    /// <summary>
    /// MAX_NUM stops all girl voices. The default is no fade, and a fade lowers volume to 0 over
    /// 0.5 seconds before CompleteFadeVoiceGirl stops the source.
    /// </summary>
    public void VoiceStop( VOICE_GIRL_INDEX _voiceIndex = VOICE_GIRL_INDEX.MAX_NUM, bool _fade = false)
    {
        if (_voiceIndex == VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (!_fade)
            {
                // 全VOICE
                for (int i = 0; i < mVoiceGirlObjs.Length; i++)
                {
                    if (mVoiceGirlObjs[i])
                    {
                        mVoiceGirlObjs[i].Stop();
                    }
                }
            }
            else
            {
                // The captured _voiceIndex here is MAX_NUM, so every tween started in this loop
                // lowers all girl voices and stops all of them when it completes.
                for (int i = 0; i < mVoiceGirlObjs.Length; i++)
                {
                    if (mVoiceGirlObjs[i] && mVoiceGirlObjs[i].isPlaying)
                    {
                        iTween.Stop(mVoiceGirlObjs[i].gameObject);
                        iTween.ValueTo(mVoiceGirlObjs[i].gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f,
                            "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)(_value => SetVoiceGirlFade((int)_voiceIndex, (float)_value)), "oncomplete", (Action)(() => CompleteFadeVoiceGirl((int)_voiceIndex)),
                                iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }
        }
        else if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (mVoiceGirlObjs[(int)_voiceIndex])
            {
                if (!_fade)
                {
                    mVoiceGirlObjs[(int)_voiceIndex].Stop();
                }
                else
                {
                    // Unlike the BGM and boy paths, no isPlaying check is made here: a stopped
                    // voice still gets a tween, and its completion calls Stop on it.
                    if (mVoiceGirlObjs[(int)_voiceIndex])
                    {
                        iTween.Stop(mVoiceGirlObjs[(int)_voiceIndex].gameObject);
                        iTween.ValueTo(mVoiceGirlObjs[(int)_voiceIndex].gameObject, iTween.Hash("from", mVoiceGirlObjs[(int)_voiceIndex].volume, "to", 0f, "time", 0.5f,
                            "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)(_value => SetVoiceGirlFade((int)_voiceIndex, (float)_value)), "oncomplete", (Action)(() => CompleteFadeVoiceGirl((int)_voiceIndex)),
                                iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Same contract as the girl overload, but the fades share selectVoiceBoyNo like BGM does.
    /// </summary>
    public void VoiceStop(VOICE_BOY_INDEX _voiceIndex = VOICE_BOY_INDEX.MAX_NUM, bool _fade = false)
    {
        if (_voiceIndex == VOICE_BOY_INDEX.MAX_NUM)
        {
            if (!_fade)
            {
                // 全VOICE
                for (int i = 0; i < mVoiceBoyObjs.Length; i++)
                {
                    if (mVoiceBoyObjs[i])
                    {
                        mVoiceBoyObjs[i].Stop();
                    }
                }
            }
            else
            {
                // Switches the shared callbacks to all mode before any tween starts.
                selectVoiceBoyNo = (int)_voiceIndex;
                for (int i = 0; i < mVoiceBoyObjs.Length; i++)
                {
                    if (mVoiceBoyObjs[i] && mVoiceBoyObjs[i].isPlaying)
                    {
                        iTween.Stop(mVoiceBoyObjs[i].gameObject);
                        iTween.ValueTo(mVoiceBoyObjs[i].gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f,
                            "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceBoyFade", "oncomplete", "CompleteFadeVoiceBoy",
                                iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }
        }
        else if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            if (mVoiceBoyObjs[(int)_voiceIndex])
            {
                if (!_fade)
                {
                    mVoiceBoyObjs[(int)_voiceIndex].Stop();
                }
                else
                {
                    // Redirects every running boy-voice tween callback to this voice from now on.
                    selectVoiceBoyNo = (int)_voiceIndex;
                    if (mVoiceBoyObjs[selectVoiceBoyNo] && mVoiceBoyObjs[selectVoiceBoyNo].isPlaying)
                    {
                        iTween.Stop(mVoiceBoyObjs[selectVoiceBoyNo].gameObject);
                        iTween.ValueTo(mVoiceBoyObjs[selectVoiceBoyNo].gameObject, iTween.Hash("from", mVoiceBoyObjs[selectVoiceBoyNo].volume, "to", 0f, "time", 0.5f,
                            "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceBoyFade", "oncomplete", "CompleteFadeVoiceBoy",
                                iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }
    /// <summary>
    /// Girl voices may overlap, so each fade passes the voice it runs for (MAX_NUM for all).
    /// </summary>
    private void SetVoiceGirlFade(int _no, float _value)
    {
        if (_no == (int)VOICE_GIRL_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceGirlObjs.Length; i++)
            {
                // Lower-only rule, as for BGM: a voice below the tweened value keeps its own
                // volume.
                if (mVoiceGirlObjs[i] && _value < mVoiceGirlObjs[i].volume)
                {
                    mVoiceGirlObjs[i].volume = _value;
                }
            }
        }
        else
        {
            mVoiceGirlObjs[_no].volume = _value;
        }
    }
    /// <summary>
    /// Callback for boy-voice tweens; its target comes from selectVoiceBoyNo, read when the
    /// callback fires.
    /// </summary>
    private void SetVoiceBoyFade(float _value)
    {
        if (selectVoiceBoyNo == (int)VOICE_BOY_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceBoyObjs.Length; i++)
            {
                // Only lowers sources louder than the tweened value.
                if (mVoiceBoyObjs[i] && _value < mVoiceBoyObjs[i].volume)
                {
                    mVoiceBoyObjs[i].volume = _value;
                }
            }
        }
        else
        {
            mVoiceBoyObjs[selectVoiceBoyNo].volume = _value;
        }
    }
    /// <summary>
    /// Runs when a girl voice fade-out finishes, stopping all girl voices or only the given one.
    /// </summary>
    private void CompleteFadeVoiceGirl(int _no)
    {
        if (_no == (int)VOICE_GIRL_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceGirlObjs.Length; i++)
            {
                if (mVoiceGirlObjs[i])
                {
                    mVoiceGirlObjs[i].Stop();
                }
            }
        }
        else
        {
            mVoiceGirlObjs[_no].Stop();
        }
    }
    /// <summary>
    /// Stops all boy voices in all mode, otherwise only selectVoiceBoyNo.
    /// </summary>
    private void CompleteFadeVoiceBoy()
    {
        if (selectVoiceBoyNo == (int)VOICE_BOY_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceBoyObjs.Length; i++)
            {
                if (mVoiceBoyObjs[i])
                {
                    mVoiceBoyObjs[i].Stop();
                }
            }
        }
        else
        {
            mVoiceBoyObjs[selectVoiceBoyNo].Stop();
        }
    }

    /// <summary>
    /// 	VOICE
    /// </summary>
    /// 

    public bool IsVoicePlaying(VOICE_GIRL_INDEX _voiceIndex)
    {
        // False for an out-of-range index or a voice that has never played.
        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (!(mVoiceGirlObjs[(int)_voiceIndex]))
            {
                return false;
            }

            return mVoiceGirlObjs[(int)_voiceIndex].isPlaying;
        }
        else
        {
            Debug.Log("Over Index");
            return false;
        }
    }

    public bool IsVoicePlaying(VOICE_BOY_INDEX _voiceIndex)
    {
        // Same checks as the girl overload, on the boy table.
        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            if (!(mVoiceBoyObjs[(int)_voiceIndex]))
            {
                return false;
            }

            return mVoiceBoyObjs[(int)_voiceIndex].isPlaying;
        }
        else
        {
            Debug.Log("Over Index");
            return false;
        }
    }

    /// <summary>
    /// VOICEのオンオフ
    /// </summary>
    /// <param name="_flg"></param>
    public void SetVoiceFlg(bool _flg)
    {
        // One flag covers both voice tables; voices already playing are not stopped.
        mVoiceFlg = _flg ? 1 : 0;
        PlayerPrefs.SetInt(PREF_VOICE_FLG, mVoiceFlg);
        PlayerPrefs.Save();
    }
    public bool IsVoiceFlg()
    {
        // True only for 1, the value written when voices are on.
        return mVoiceFlg == 1 ? true : false;
    }

    public void ReverseVoiceFlg()
    {
        // 0 becomes 1, and any other value becomes 0; saved at once.
        mVoiceFlg = mVoiceFlg == 0 ? 1 : 0;
        PlayerPrefs.SetInt(PREF_VOICE_FLG, mVoiceFlg);
        PlayerPrefs.Save();
    }
    public void ChangeVoicePitch(VOICE_GIRL_INDEX _voiceIndex, float _pitch)
    {
        // Ignored until the voice has played once; the next VoicePlay overwrites it with its own
        // pitch argument.
        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (mVoiceGirlObjs[(int)_voiceIndex])
            {
                mVoiceGirlObjs[(int)_voiceIndex].pitch = _pitch;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    public void ChangeVoicePitch(VOICE_BOY_INDEX _voiceIndex, float _pitch)
    {
        // Same as the girl overload, on the boy table.
        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            if (mVoiceBoyObjs[(int)_voiceIndex])
            {
                mVoiceBoyObjs[(int)_voiceIndex].pitch = _pitch;
            } 
        }
        else
        {
            Debug.Log("Over Index");
        }
    }
    /// <summary>
    /// 	SE関係
    /// </summary>
    /// 
    public void SePlay(SE_INDEX _seIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f, float _pitch = 1f,
                          float _delay = 0f)
    {
        // Sound effects never wait for one another; different SE indices overlap freely.
        StartCoroutine(_SePlay(_seIndex, _loop, _setTime, _volume, _pitch, _delay));
    }


    /// <summary>
    /// Public iterator: calling it without StartCoroutine only creates the iterator, and no code in
    /// it runs.
    /// </summary>
    public IEnumerator _SePlay(SE_INDEX _seIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f,
                                float _pitch = 1f, float _delay = 0f)
    {
        // Scaled-time delay, so even a zero delay starts the sound on a later frame.
        yield return new WaitForSeconds(_delay);

        // Muted: returns without creating the source.
        if (mSeFlg == 0)
        {
            yield break;
        }

        if (_seIndex < SE_INDEX.MAX_NUM && !(mSeObjs[(int)_seIndex]))
        {
            // 生成
            mSeObjs[(int)_seIndex] = new GameObject(_seIndex.ToString()).AddComponent<AudioSource>();
            mSeObjs[(int)_seIndex].transform.parent = this.transform;

            // データ取込
            mSeObjs[(int)_seIndex].clip = mSeResources[(int)_seIndex];
            // The clip moves to the source, and the resource slot is cleared.
            mSeResources[(int)_seIndex] = null;
        }

        // One source per SE, so playing an index that is already sounding restarts it rather than
        // layering a second copy.
        if (_seIndex < SE_INDEX.MAX_NUM)
        {
            mSeObjs[(int)_seIndex].clip = mSeObjs[(int)_seIndex].clip;
            mSeObjs[(int)_seIndex].volume = _volume;
            mSeObjs[(int)_seIndex].pitch = _pitch;
            mSeObjs[(int)_seIndex].loop = _loop;
            mSeObjs[(int)_seIndex].Play();
            // The start position is applied after Play on this path.
            mSeObjs[(int)_seIndex].time = _setTime;

        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Stops at once with no fade; MAX_NUM stops every created SE source.
    /// </summary>
    public void SeStop( SE_INDEX _seIndex = SE_INDEX.MAX_NUM)
    {
        if (_seIndex == SE_INDEX.MAX_NUM)
        {
            //　全SE
            for (int i = 0; i < mSeObjs.Length; i++)
            {
                if (mSeObjs[i])
                {
                    mSeObjs[i].Stop();
                }
            }
        }
        else if (_seIndex < SE_INDEX.MAX_NUM)
        {
            // An SE that has never played has no source and is skipped.
            if (mSeObjs[(int)_seIndex])
            {
                mSeObjs[(int)_seIndex].Stop();
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    public bool IsSePlaying(SE_INDEX _seIndex)
    {
        // False for an out-of-range index or an SE that has never played.
        if (_seIndex < SE_INDEX.MAX_NUM)
        {
            if (!(mSeObjs[(int)_seIndex]))
            {
                return false;
            }
            return mSeObjs[(int)_seIndex].isPlaying;
        }
        else
        {
            Debug.Log("Over Index");
            return false;
        }
    }

    public void ReverseSeFlg()
    {
        // 0 becomes 1, and any other value becomes 0; saved at once.
        mSeFlg = mSeFlg == 0 ? 1 : 0;
        PlayerPrefs.SetInt(PREF_SE_FLG, mSeFlg);
        PlayerPrefs.Save();
    }

    public void ChangeSePitch(SE_INDEX _seIndex, float _pitch)
    {
        // Affects the source only until the next SePlay, which sets the pitch from its own
        // argument.
        if (_seIndex < SE_INDEX.MAX_NUM)
        {
            if (mSeObjs[(int)_seIndex])
            {
                mSeObjs[(int)_seIndex].pitch = _pitch;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// True only for 1, the value this class writes for on.
    /// </summary>
    public bool IsSeFlg()
    {
        return mSeFlg == 1 ? true : false;
    }

    /// <summary>
    /// BGM、VOICE、SE
    /// </summary>
    /// <param name="_flg"></param>

    public void SetSoundFlg(bool _flg)
    {
        // Each setter saves PlayerPrefs on its own, so this writes and saves three times.
        SetBgmFlg(_flg);
        SetSeFlg(_flg);
        SetVoiceFlg(_flg);
    }

    public void SetSeFlg(bool _flg)
    {
        // Read only by later SePlay calls; sounds already playing continue.
        mSeFlg = _flg ? 1 : 0;
        PlayerPrefs.SetInt(PREF_SE_FLG, mSeFlg);
        PlayerPrefs.Save();
    }

    /// <summary> BGM → SEのオンオフ </summary>
    public bool IsSound()
    {
        // Reports the BGM flag alone; the SE and voice flags are not consulted.
        return IsBgmFlg();
    }
}
