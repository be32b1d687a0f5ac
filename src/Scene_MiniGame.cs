/*
 * Runs a timed kick-at-targets minigame as a chain of states, each a pair of methods given to
 * SetState: an Init method and a method that checks mStateTime or a flag to move on. Resume
 * shuffles the targets and opens the start dialog. The start button moves the camera and allows
 * kicking, a kick moves the camera to the shot view, and three seconds later the result is shown.
 * Pressing start stores the current time; until PREF_MINIGAME_TIME_SPAN seconds have passed, the
 * start screen also shows a dialog whose countdown Update refreshes once per second.
 */
using UnityEngine;
using TMPro;

public class Scene_MiniGame : StateBaseClass {
    // カメラ
    [SerializeField]
    [Header("カメラ")]
    private Camera mainCamera;
    // スタートダイアログ
    [SerializeField]
    [Header("スタートダイアログ")]
    private GameObject startDialog;
    // スタートキャラアンカー
    [SerializeField]
    [Header("スタートキャラアンカー")]
    private Transform startCharaAnchor;
    // 時間確認ダイアログ
    [SerializeField]
    [Header("時間確認ダイアログ")]
    private GameObject timeCheckDialog;
    // 残り時間テキスト
    [SerializeField]
    [Header("残り時間テキスト")]
    private TextMeshPro timeText;
    // ボール
    [SerializeField]
    [Header("ボール")]
    private GameObject ballObj;
    // ターゲット
    [SerializeField]
    [Header("ターゲット")]
    private MiniGameTarget[] targetObj;
    // リザルト
    [SerializeField]
    [Header("リザルト")]
    private MiniGameResult miniGameResult;

    // セーブキー
    public static string PREF_MINIGAME_SAVE_TIME = "PREF_MINIGAME_SAVE_TIME";
    // チェック時間
    public static double PREF_MINIGAME_TIME_SPAN = 18000d;

    // シュート時の力
    private const float SHOOT_POWER = 1.7f;
    /// <summary>
    /// Seconds until Update next refreshes the wait display; starting at 0 makes the first refresh
    /// happen on the first frame.
    /// </summary>
    private float updateCount = 0f;
    /// <summary>
    /// Positions recorded by ResetScene before shuffling, indexed like targetObj.
    /// </summary>
    private Vector3[] targetLocalPos;
    // カメラタイプ
    public enum CameraType {
        // スタート
        START = 0,
        // キックチェック
        KICK_CHECK,
        // シュート
        SHOOT,
        // リザルト
        RESULT
    }

    public override void Resume() {
        // The close callback is registered first because IsActive, and so the return button,
        // depend on it.
        OpenLayer();
        // バナー表示
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
        // ＢＧＭ鳴っていない場合は再生
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MINIGAME)) {
            // Runs only when the minigame track is not already playing, so coming back does not
            // restart it.
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MINIGAME, true, 0f, 0.75f, 1f, 0f);
        }
        ResetScene();
    }

    /// <summary>
    /// Called when the layer registered in OpenLayer closes; sends the game back to the title
    /// scene.
    /// </summary>
    private void LayerEnd(SceneManager.LayerCloseType _closeType) {
        ReturnScene();
    }

    private void OpenLayer() {
        // レイヤーが閉じるときのコールバック
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    // シーンがアクティブかどうかを取得
    public bool IsActive() {
        // Delegates are equal when they wrap the same method on the same instance, so this is true
        // only while this scene's LayerEnd is the current close callback.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    private void ReturnScene() {
        // シーン遷移
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
    }

    private void Update() {
        base.Update();

        // Throttles the check below to once per second: 1 is stored after each run and counted
        // down frame by frame.
        if (updateCount > 0f) {
            updateCount -= Time.deltaTime;
            return;
        }

        // Example: saved at 10:00 with the 18000 s span, at 12:30 the remaining span is 2:30:00
        // and the text shows 02:30:00; Hours is only the hours part, which stays under 24 for this
        // span.
        updateCount = 1f;

        // 時間チェック済み
        if (CheckTime()) {
            // Update only hides the dialog; it is shown in StateStartDialogInit.
            timeCheckDialog.SetActive(false);
            return;
        }

        // 保存した時刻を取得する
        System.TimeSpan span = GetSaveTime().AddSeconds(PREF_MINIGAME_TIME_SPAN) - System.DateTime.Now;
        // 残り時間表示
        timeText.text = "遊べるまであと" + string.Format("{0:D2}", span.Hours) + ":" + string.Format("{0:D2}", span.Minutes) + ":" + string.Format("{0:D2}", span.Seconds);
    }

    private void ResetScene() {
        // Reads the targets' current positions, so a second reset reshuffles the already shuffled
        // layout.
        targetLocalPos = new Vector3[targetObj.Length];

        // 配置を取得
        for (int i = 0; i < targetObj.Length; i++) {
            targetLocalPos[i] = targetObj[i].transform.localPosition;
        }

        int[] swapWork = new int[targetLocalPos.Length];
        for (int i = 0; i < swapWork.Length; i++) {
            swapWork[i] = i;
        }

        // 配置入れ替え作業
        for (int i = 0; i < swapWork.Length; i++) {
            // Swaps slot i with any slot, itself included; swapping keeps swapWork a permutation,
            // so each recorded position is used by exactly one target.
            int rand = Random.Range(0, swapWork.Length);
            int swap = swapWork[i];
            swapWork[i] = swapWork[rand];
            swapWork[rand] = swap;
        }

        // 入れ替わった位置にターゲットを配置
        for (int i = 0; i < swapWork.Length; i++) {
            // With three targets and swapWork ending as [2,0,1], target 0 moves to target 2's old
            // spot, target 1 to target 0's, and target 2 to target 1's.
            targetObj[i].transform.localPosition = targetLocalPos[swapWork[i]];
        }

        // スタート画面初期化
        SetState(StateStartDialogInit, StateStartDialog);

        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.KICK_TARGET, false);
    }

    /// <summary>
    /// Entered from ResetScene; the camera goes to the start pose with zero move time.
    /// </summary>
    public void StateStartDialogInit() {
        Debug.Log("StateStartDialogInit");

        // カメラセット
        MoveCamera(CameraType.START, 0f, 0f);
        // 時間チェックダイアログ非表示
        timeCheckDialog.gameObject.SetActive(false);
        // スタートダイアログ
        startDialog.SetActive(true);
        // キャラ表示
        SingletonCustom<CharacterManager>.Instance.Show(1, startCharaAnchor.position, CharacterManager.FaceType.NORMAL, 1.1f, false);

        // 時間が経っていないなら時間チェックダイアログ表示
        if (!CheckTime()) {
            // Shown on top of the start dialog; Update hides it once CheckTime turns true.
            timeCheckDialog.gameObject.SetActive(true);
        }

        // キャラ初期化
        SingletonCustom<MiniGameCharacter>.Instance.Init();
    }

    public void StateStartDialog() {
    }

    public void StateStartInit() {
        Debug.Log("StateStartInit");

        // スタートダイアログ非表示
        startDialog.SetActive(false);
        // キャラ非表示
        SingletonCustom<CharacterManager>.Instance.Hide(0f);
        // 0.5秒かけて移動
        MoveCamera(CameraType.KICK_CHECK, 0f, 0.5f);
    }

    public void StateStart() {
        // カメラ移動完了後キックチェックへ
        if (mStateTime >= 0.5f) {
            // 0.5 matches the camera move time in StateStartInit, so kicking is enabled only once
            // that move has had its time.
            SetState(StateKickCheckInit, StateKickCheck);
        }
    }

    public void StateKickCheckInit() {
        Debug.Log("StateKickCheckInit");
        // キック許可
        SingletonCustom<MiniGameCharacter>.Instance.IsKickStart = true;
    }

    public void StateKickCheck() {
        // ボールをキックしたらシュートへ
        if (SingletonCustom<MiniGameCharacter>.Instance.IsBallKick) {
            SetState(StateShootInit, StateShoot);
        }
    }

    public void StateShootInit() {
        Debug.Log("StateShootInit");
        // 0.25秒かけて移動
        MoveCamera(CameraType.SHOOT, 0f, 0.25f);
    }

    public void StateShoot() {
        // A fixed three seconds after the kick, whatever the ball is doing.
        if (mStateTime >= 3f) {
            SetState(StateResultInit, StateResult);
        }
    }

    public void StateResultInit() {
        Debug.Log("StateResultInit");

        miniGameResult.ShowResult();
    }

    /// <summary>
    /// Polled while the result is shown; pressing S reloads the minigame scene and leaves the saved
    /// play time as it is.
    /// </summary>
    public void StateResult() {
        // 再開
        if (Input.GetKeyDown(KeyCode.S)) {
            // シーン遷移
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME, LoadingManager.FADE_TYPE.OUT, false);
        }
    }

    // 時間経過チェック
    private bool CheckTime() {
        // 日付比較 
        if ((System.DateTime.Now - GetSaveTime()).TotalSeconds >= PREF_MINIGAME_TIME_SPAN) {
            // True once at least PREF_MINIGAME_TIME_SPAN seconds have passed; with nothing saved,
            // GetSaveTime returns a fixed moment far in the past, so a first play is allowed.
            return true;
        }

        return false;
    }

    private System.DateTime GetSaveTime() {
        // The default used when the key is missing, in the same ToBinary text form that
        // ClickStartButton stores.
        System.DateTime noPlayTime = new System.DateTime(2000, 1, 1, 16, 32, 0, 0, System.DateTimeKind.Local);
        // The stored value is a ToBinary long written as a decimal string; a string that is not a
        // number would make Convert.ToInt64 throw.
        string time = noPlayTime.ToBinary().ToString();

        // 保存した時刻を取得する
        return System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(PREF_MINIGAME_SAVE_TIME, time)));
    }

    // _type : カメラタイプ
    // _delayTime : 遅延時間
    // _moveTime : 移動時間
    // _easeType : イージング
    public void MoveCamera(CameraType _type, float _delayTime = 0f, float _moveTime = 0f, 
        iTween.EaseType _easeType = iTween.EaseType.linear) {
        Vector3 posVector = Vector3.zero;
        Vector3 rotVector = Vector3.zero;

        bool isLocal = true;

        // 各カメラパターンに合わせてポジションを設定する
        switch (_type) {
            // Each case gives a local position and rotation for the camera's parent; SHOOT and
            // RESULT use the same pose.
            case CameraType.START: {
                posVector = new Vector3(0f, 23.6f, 1.2f);
                rotVector = new Vector3(0f, 0f, 0f);
                break;
            }
            case CameraType.KICK_CHECK: {
                posVector = new Vector3(0f, 14.38f, 2.49f);
                rotVector = new Vector3(-25f, 0f, 0f);
                break;
            }
            case CameraType.SHOOT: {
                posVector = new Vector3(0f, 12.98f, 3.29f);
                rotVector = new Vector3(-30f, 0f, 0f);
                break;
            }
            case CameraType.RESULT: {
                posVector = new Vector3(0f, 12.98f, 3.29f);
                rotVector = new Vector3(-30f, 0f, 0f);
                break;
            }
        }

        // カメラ移動
        iTween.MoveTo(mainCamera.transform.parent.gameObject, iTween.Hash(
            "position", posVector,
            "delay", _delayTime,
            "time", _moveTime, 
            "islocal", isLocal,
            "easetype", _easeType));

        // ローカルかどうかで回転の挙動が変わる
        if (isLocal) {
            // Y rotation is set at once, while X is tweened below over the same delay and time as
            // the move; Z is left unchanged.
            mainCamera.transform.parent.SetLocalEulerAnglesY(rotVector.y);
        } else {
            mainCamera.transform.parent.SetEulerAnglesY(rotVector.y);
        }
        // x軸回転
        iTween.RotateTo(mainCamera.transform.parent.gameObject, iTween.Hash(
            "x", rotVector.x, 
            "delay", _delayTime, 
            "time", _moveTime, 
            "islocal", isLocal, 
            "easetype", _easeType));
    }

    // 外部クラスでの計算用
    public int GetTotalPoint() {
        int workPoint = 0;

        for (int i = 0; i < targetObj.Length; i++) {
            // Only fallen targets count; if none have fallen, the total is 0.
            if (!targetObj[i].IsDrop) {
                continue;
            }
            workPoint += targetObj[i].GetPoint();
        }

        return workPoint;
    }

    //---------------------------------------
    // ボタン
    //---------------------------------------

    // スタート
    public void ClickStartButton() {
        // Ignored during a scene fade, so a click during a transition neither starts play nor
        // saves a time.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
            return;
        }
        SetState(StateStartInit, StateStart);

        // プレイ時刻を保存
        // Saving the time here starts the 5 h wait. The start button does not check the time
        // itself.
        PlayerPrefs.SetString(PREF_MINIGAME_SAVE_TIME, System.DateTime.Now.ToBinary().ToString());

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }

    // 戻る
    public void ClickReturnBtn() {
        // Acts only while this scene's close callback is current; see IsActive.
        if (!IsBtnActive()) {
            return;
        }

        ReturnScene();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }

    private bool IsBtnActive() {
        return IsActive();
    }

    // デバック

    // スタートボタン
    public void ClickDebugButton() {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
            return;
        }
        // Same as ClickStartButton but without saving the play time, so no wait is started.
        SetState(StateStartInit, StateStart);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }

    // リトライボタン
    public void ClickDebugRetryButton() {
        // Reloads the minigame scene, which runs the whole setup again; the saved time is
        // untouched.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
            return;
        }

        // シーンをリセット
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME, LoadingManager.FADE_TYPE.OUT, false);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }
}
