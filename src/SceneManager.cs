/*
 * Drives screen changes by keeping one root object per scene type as children of this object and
 * switching between them. NextScene records the target, sets the frame rate, starts the loading
 * fade and pauses gameplay. LoadScene, called afterwards, closes overlays, clears the back-key
 * stack and shifts the scene history, then shows a cached scene root or loads and instantiates its
 * prefab. DestroyScene hides the current scene's root, or destroys it for the four heavy scene
 * types. The list of close callbacks works as a stack: screens push with AddNowLayerCloseCallBack,
 * Escape invokes the newest one, and CloseComplete pops it.
 */
using UnityEngine;

/// <summary>
/// シーン遷移処理
/// </summary>
public class SceneManager : SingletonCustom<SceneManager>
{
    /// <summary>
    /// シーンタイプ
    /// </summary>
    public enum SceneType
    {
        TITLE,              // タイトル
        AREA_SELECT,        // エリア選択
        SCHOOL_EDIT,        // スクールエディット
        MAIN_GAME,          // メインゲーム
        ONLINE_BATTLE,      // オンライン対戦
        GACHA,              // ガチャ画面
        TUTORIAL,           // チュートリアル
        SCHOOL_SERIES,      // スクールシリーズ
        MINI_GAME,          // ミニゲーム
        MATCH_TIME_SELECT,  // マッチ時間選択
        UNIFORM_SELECT,     // 装備選択
        SCHOOL_EDIT_SELECT, // スクールエディットセレクト
        TOURNAMENT,         // トーナメント
        EVENT_SELECT,       // イベント選択
        FORMATION_SELECT,   // フォーメーション選択
        TEAM_STATUS,        // チームステータス
        ITEM_SELECT,        // アイテム選択
        POSITION_TYPE_CHECK,// ポジションタイプチェンジ
        ROOM_MATCH,         // 対戦シーン(ルーム)
        RANDOM_MATCH,       // 対戦シーン(ランダム)
        MAX,
    }
    /// <summary>
    /// レイヤーでの閉じた際のタイプ
    /// </summary>
    public enum LayerCloseType
    {
        /// <summary> 通常の閉じる処理 </summary>
        NORMAL,
        /// <summary>
        /// シーン遷移の強制閉じ処理
        /// </summary>
        CHANGE_SCENE,

        /// <summary>
        /// バックキーの閉じ
        /// レイヤーを継ぎ足しで開いていく
        /// 一番新しく開いた物から閉じられていく
        /// </summary>
        BACK_KEY,
    };
    /// <summary>
    /// レイヤー閉じ
    /// </summary>
    /// <param name="_closeType">閉じた時のタイプ</param>
    public delegate void LayerClose(LayerCloseType _closeType);

    /// <summary>
    /// Drives the fade; its fade flag is what NextScene checks to reject a transition and what
    /// GetFadeFlg reports.
    /// </summary>
    [SerializeField] public LoadingManager mLoadingManager;
    /// <summary>
    /// Scene history: LoadScene shifts it so that mBeforLastScene holds the scene before
    /// mPrevScene, which holds the scene before mNowScene, while mNextScene is the target recorded
    /// by NextScene.
    /// </summary>
    private SceneType mPrevScene, mNowScene, mNextScene, mBeforLastScene;
    /// <summary>
    /// Live root object per SceneType index; a non-null entry means the scene can be shown again
    /// with SetActive instead of being instantiated.
    /// </summary>
    private GameObject[] mSceneObject;
    /// <summary>
    /// Prefabs loaded from Resources per SceneType index; only the four heavy scene types keep
    /// theirs, so they can be instantiated again after DestroyScene.
    /// </summary>
    private GameObject[] mSceneObjectPref;

    /// <summary>
    /// Scene shown at launch, unless the random-match flag in PlayerPrefs is set.
    /// </summary>
    [SerializeField, Header("開始シーン")]
    private SceneType START_SCENE;
    
    /// <summary>
    /// シーン読み込みリスト
    /// </summary>
    private string[] LOAD_SCENE_NAME =
    {
        "Scene_Title",
        "Scene_AreaSelect",
        "Scene_SchoolEdit",
        "Scene_MainGame",
        "Scene_OnlineBattle",
        "Scene_Gacha",
        "Scene_Tutorial",
        "Scene_SchoolSeries",
        "Scene_MiniGame",
        "Scene_MatchTimeSelect",
        "Scene_UniformSelect",
        "Scene_SchoolEditSelect",
        "Scene_Tournament",
        "Scene_EventSelect",
        "Scene_FormationSelect",
        "Scene_TeamStatus",
        "Scene_ItemSelect",
        "Scene_PositionTypeCheck",
        "Scene_RoomMatch",
        "Scene_RandomMatch",
    };

    /// <summary>
    /// レイヤーが閉じた際
    /// </summary>
    private System.Collections.Generic.List<LayerClose> mLayerCloseList = new System.Collections.Generic.List<LayerClose>();

    private void Awake()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // ロード画面を有効化
        mLoadingManager.gameObject.SetActive(true);

        // シーンオブジェクト宣言
        mSceneObject = new GameObject[(int)SceneType.MAX];
        // Both arrays have one slot per SceneType before MAX, in the same order as
        // LOAD_SCENE_NAME, so a scene's enum value indexes all three.
        mSceneObjectPref = new GameObject[(int)SceneType.MAX];

        // シーンリセット
        mBeforLastScene = mPrevScene = mNowScene = mNextScene = START_SCENE;

        // 対戦シーンからとんだ場合
        if (PlayerPrefs.GetInt(ResultManager_Head.SCENE_LOAD_RANDOM_MATCH, 0) == 1)
        {
            // With the flag at 1, every history field starts at RANDOM_MATCH, so the first
            // NextScene call targets that scene instead of START_SCENE.
            mBeforLastScene = mPrevScene = mNowScene = mNextScene = SceneType.RANDOM_MATCH;

            // バナー出し直し
            if (AdManager.Instance != null) { AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM); }
        }

        // シーン進行
        NextScene(mNextScene, LoadingManager.FADE_TYPE.IN_INIT);

        // 重くなるため固定
        //フレームレート固定
        QualitySettings.vSyncCount = 0;
        Input.gyro.enabled = false;
        Input.compass.enabled = false;
    }

    private void Update()
    {
        // エスケープキー
        if (Input.GetKeyDown(KeyCode.Escape) && mLayerCloseList.Count > 0)
        {
            // Invoking does not pop the entry; it stays on top until CloseComplete or LoadScene
            // removes it.
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
            // Back key runs only the newest registered close callback; with none registered it
            // does nothing.
            mLayerCloseList[mLayerCloseList.Count - 1].Invoke(SceneManager.LayerCloseType.BACK_KEY);
            return;
        }
    }

    /// <summary>
    /// ロード画面のテキストを消す
    /// </summary>
    public void HideLoadingText()
    {
        mLoadingManager.HideLoadingText();
    }

    /// <summary>
    /// 指定シーンへ移動
    /// </summary>
    /// <param name="_scene">シーンタイプ</param>
    /// <param name="_type">フェードイン＆画面描画タイプ</param>
    /// <param name="_NonLoadingScene">ロード画面を使用しないか</param>
    /// <param name="_loadingDelay">遷移開始時間</param>
    public void NextScene(SceneType _scene, LoadingManager.FADE_TYPE _type = LoadingManager.FADE_TYPE.OUT, bool _NonLoadingScene = false, float _loadingDelay = 0.0f)
    {
        // 遷移処理中はリターン
        if (mLoadingManager.GetFadeFlg())
        {
            // A request made while a fade is running is dropped, not queued, so mNextScene keeps
            // the earlier target.
            return;
        }

        // 次に移動するシーンを記録
        mNextScene = _scene;

        // 重くなるため動的にフレームを変更する
        if (mNextScene == SceneType.MAIN_GAME || mNextScene == SceneType.MINI_GAME || mNextScene == SceneType.GACHA || mNextScene == SceneType.TITLE)
        {
            // The four heavy scenes get 45 fps and every other scene gets 30; Start turns vSync
            // off, so this target governs frame pacing.
            Application.targetFrameRate = 45;
        }
        else
        {
            Application.targetFrameRate = 30;
        }

        // ロード画面のタイプを選択    1回目のロードもしくはロードシーンを行わない場合はロード画面は出ない
        if (mSceneObject[(int)_scene] || _NonLoadingScene)
        {
            // A cached scene root (Unity treats a null or destroyed object as false) or a caller
            // that opts out of the loading screen passes 0 as the third fade argument, and a scene
            // that must be instantiated passes 0.5. For example, returning to a hidden TITLE takes
            // the 0 branch, while MAIN_GAME after DestroyScene takes the 0.5 branch.
            mLoadingManager.STATE_FADE(_type, true, 0f, _loadingDelay);
        }
        else
        {
            mLoadingManager.STATE_FADE(_type, true, 0.5f, _loadingDelay);
        }

        // 本ゲーム部分をポーズ状態
        StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);
    }

    /// <summary>
    /// シーン内オブジェクトを廃棄
    /// </summary>
    /// <param name="_scene">シーンタイプ</param>
    public void DestroyScene(SceneType _scene = SceneType.MAX)
    {
        // 今使ってるシーンがnullじゃなければ処理
        if (mSceneObject[(int)mNowScene] != null)
        {
            // 対戦シーン、ゲームシーンは廃棄
            if (mNowScene == SceneType.ONLINE_BATTLE    // オンラインバトル
             || mNowScene == SceneType.MAIN_GAME        // メインゲーム
             || mNowScene == SceneType.MINI_GAME        // ミニゲーム
             || mNowScene == SceneType.GACHA)           // ガチャ
            {
                // Online battle, main game, mini game and gacha are destroyed instead of hidden,
                // and the slot is cleared so LoadScene instantiates them again next time.
                Destroy(mSceneObject[(int)mNowScene]);
                mSceneObject[(int)mNowScene] = null;
                // Runs after Destroy so the destroyed scene's assets can be released; the early
                // return skips the hiding step below.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                return;
            }

            // 他シーンは非表示
            mSceneObject[(int)mNowScene].SetActive(false);
        }
    }

    /// <summary>
    /// シーンのロード
    /// 廃棄まで使ってないシーンだった場合はロード
    /// </summary>
    /// <param name="_scene">シーンタイプ</param>
    public void LoadScene(SceneType _scene = SceneType.MAX)
    {
        // MAXならmNextSceneを取得
        if (_scene == SceneType.MAX)
        {
            // The default MAX means "use the target recorded by NextScene".
            _scene = mNextScene;
        }

        // オーバーレイ画面閉じ
        if(Scene_Help.Instance != null && Scene_Help.Instance.IsOpen()){ Scene_Help.Instance.CloseComplete(); }
        DM.Instance.DialogClose(LayerCloseType.CHANGE_SCENE);
        PointGetProduction.Instance.ResetProduction();
        // Cleared before the scene root is activated or instantiated, because that triggers
        // OnEnable, where screens such as Scene_RoomMatch push their own close callback; clearing
        // afterwards would wipe that registration.
        mLayerCloseList.Clear();

        // 広告表示
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.TOP, false);
        AdManager.Instance.RequestNativeAd(0);
        AdManager.Instance.ShowNativeAd(0, false);
        AdManager.Instance.ShowNativeAd(1, false);
        AdManager.Instance.ShowNativeAd(2, false);

        // キャラクターを表示したままにしない
        CharacterManager.Instance.Hide(0f);
        CharacterManager.Instance.HideWord();

        AudioManager.Instance.SeStop(AudioManager.SE_INDEX.MAX_NUM);    // シーン遷移したらSE消す

        // CancelInvoke with no arguments cancels pending Invoke calls on this component only.
        CancelInvoke();                                                 // 時限処理を止める
        iTween.Stop();                                                  // itweenを止める

        // シーンの移動
        mBeforLastScene = mPrevScene;
        mPrevScene = mNowScene;
        mNowScene = mNextScene;

        // _sceneでアクティブを切り替える
        if (mSceneObject[(int)_scene] != null)
        {
            mSceneObject[(int)_scene].SetActive(true);
        }
        else
        {
            // The prefab cache only hits for a heavy scene kept from an earlier load; otherwise
            // the prefab is loaded by the name at the same index in LOAD_SCENE_NAME.
            if (mSceneObjectPref[(int)_scene] == null)
            {
                mSceneObjectPref[(int)_scene] = (GameObject)Resources.Load(LOAD_SCENE_NAME[(int)_scene]);
            }
            // Instantiated as a child at this object's position, so every scene root lives under
            // the manager.
            mSceneObject[(int)_scene] = Instantiate(mSceneObjectPref[(int)_scene], transform.position, Quaternion.identity, transform);

            // ゲーム部分はロード完了で読み込みを削除
            if (mNowScene != SceneType.ONLINE_BATTLE    // オンラインバトル
             && mNowScene != SceneType.MAIN_GAME        // メインゲーム
             && mNowScene != SceneType.MINI_GAME        // ミニゲーム
             && mNowScene != SceneType.GACHA            // ガチャ
             && mSceneObjectPref[(int)_scene] != null)
            {
                // mNowScene already equals mNextScene here. Light scenes drop the prefab after one
                // use and reuse their instance through SetActive, while heavy scenes keep the
                // prefab because their instance is destroyed on leaving.
                mSceneObjectPref[(int)_scene] = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
    }

    /// <summary>
    /// フェード中か
    /// </summary>
    /// <returns>真ならフェード処理中</returns>
    public bool GetFadeFlg()
    {
        // The same flag NextScene uses to refuse new transitions.
        return this.mLoadingManager.GetFadeFlg();
    }

    /// <summary>
    /// 現在のシーンと同じかをチェック
    /// </summary>
    /// <param name="_scene">比較するシーン</param>
    /// <returns>現在のシーンと同じか</returns>
    public bool CheckNowScene(SceneType _scene)
    {
        return mNowScene == _scene;
    }

    /// <summary>
    /// 前のシーンをチェック
    /// </summary>
    /// <param name="_scene">比較するシーン</param>
    /// <returns>前のシーンと同じか</returns>
    public bool CheckPrevScene(SceneType _scene)
    {
        return mPrevScene == _scene;
    }

    /// <summary>
    /// 次のシーンをチェック
    /// </summary>
    /// <param name="_scene">比較するシーン</param>
    /// <returns>次のシーンと同じか</returns>
    public bool CheckNextScene(SceneType _scene)
    {
        return mNextScene == _scene;
    }


    /// <summary>
    /// 以前のシーンをチェック
    /// </summary>
    /// <param name="_scene">比較するシーン</param>
    /// <returns>以前のシーンと同じか</returns>
    public bool CheckBeforePrevScene(SceneType _scene)
    {
        return mBeforLastScene == _scene;
    }

    /// <summary>
    /// 現在のシーンを取得
    /// </summary>
    /// <returns>現在のシーン</returns>
    public SceneType GetNowScene() { return this.mNowScene; }

    /// <summary>
    /// 前のシーンを取得
    /// </summary>
    /// <returns>一つ前のシーン</returns>
    public SceneType GetPrevScene() { return this.mPrevScene; }

    /// <summary>
    /// 次のシーンを取得
    /// </summary>
    /// <returns>次のシーン</returns>
    public SceneType GetNextScene() { return this.mNextScene; }

    /// <summary>
    /// その前のシーンを取得
    /// </summary>
    /// <returns>その前のシーン</returns>
    public SceneType GetBeforePrevScene() { return this.mBeforLastScene; }

    /// <summary>
    /// レイヤーを閉じた際の処理
    /// </summary>
    public void CloseComplete()
    {
        // Pops the newest close callback; the list must not be empty, since RemoveAt(-1) throws
        // ArgumentOutOfRangeException.
        mLayerCloseList.RemoveAt(mLayerCloseList.Count - 1);
    }
    
    /// <summary>
    /// レイヤークローズ時の処理を登録
    /// </summary>
    /// <param name="_callBack">処理</param>
    public void AddNowLayerCloseCallBack(LayerClose _callBack)
    {
        // Pushes on top; Escape and GetNowLayerCloseCallBack see this callback until it is popped
        // or LoadScene clears the list.
        mLayerCloseList.Add(_callBack);
    }

    /// <summary>
    /// レイヤークローズ時の処理を取得
    /// </summary>
    public LayerClose GetNowLayerCloseCallBack()
    {
        // Returns null on an empty stack; callers such as Scene_RoomMatch.IsActive compare the
        // result with their own callback.
        if (mLayerCloseList.Count == 0) { return null; }

        return mLayerCloseList[mLayerCloseList.Count - 1];
    }
}
