/*
 * Shows a shrinking countdown bar above the ball holder during a set piece. TimeStart records the
 * set-piece type, the team and the duration and turns the bar on. Each frame Update repositions
 * the bar, counts the remaining time down and scales the bar to the remaining fraction. IsFinish
 * reports expiry for the timed team until Finish turns the gauge off. The holder's world position
 * is projected through the 3D field camera and back through the main camera, keeping the gauge's
 * own z, plus a vertical offset chosen by set-piece type and team.
 */
using TrueSync;
using UnityEngine;

public class TimeLimitGauge : MonoBehaviour
{
    public enum TIME_LIMIT_TYPE
    {
        KICK_OFF,
        PUNT_KICK,
        GOAL_KICK,
        THROW_IN,
        CORNER_KICK
    }

    /// <summary>
    /// Set only by TimeStart and read each frame by UpdateGaugePos to pick the offset.
    /// </summary>
    TIME_LIMIT_TYPE timeLimitType;

    // ゲージ
    [SerializeField]
    [Header("ゲージ")]
    tk2dSlicedController gauge;
    // 有効中か
    bool isEffective = false;
    // 終了フラグ
    bool isFinish = false;

    // ゲージの有効時間
    float timeLimit;

    // 残り時間
    float timeLimitNow;

    // オブジェクト
    [SerializeField]
    [Header("オブジェクト")]
    GameObject obj;

    // キャラクターのポジション
    Vector3 charaPos;

    /// <summary>
    /// Team whose set piece is being timed; IsFinish reports expiry only for this team.
    /// </summary>
    int teamNo;
    
    /// <summary>
    /// 終了チェック
    /// </summary>
    /// <returns></returns>
    public bool IsFinish(int _teamNo)
    {
        // True only after the timer has run out, while the gauge is still running, and for the
        // team given to TimeStart; Finish makes it false again.
        return ((isFinish && isEffective) && (teamNo == _teamNo)) ? true : false;
    }

    /// <summary>
    /// Base vertical offsets by team, filled in Start: 80 each in multiplayer, 60 each otherwise.
    /// </summary>
    float[] showPosOffset = new float[2];

    void Start()
    {
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            for (int i = 0; i < showPosOffset.Length; i++)
            {
                showPosOffset[i] = 80f;
            }
        }
        else
        {
            showPosOffset[0] = 60f;
            showPosOffset[1] = 60f;
        }
    }

    /// <summary>
    /// 時間計測スタート
    /// </summary>
    /// <param name="_time"></param>
    public void TimeStart(TIME_LIMIT_TYPE _timeLimitType, int _teamNo, float _time)
    {
        // Can be called again while running; it restarts from the full time and clears isFinish.
        timeLimitType = _timeLimitType;
        teamNo = _teamNo;

        // 有効化
        obj.SetActive(true);

        // 時間セット
        timeLimit = timeLimitNow = _time;

        // フラグリセット
        isFinish = false;

        // 有効化
        isEffective = true;
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void Finish()
    {
        // 有効化解除
        isEffective = false;

        // 消す
        obj.SetActive(false);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if (isEffective)
        {
            // ゲージの位置更新
            UpdateGaugePos();

            // 経過時間
            timeLimitNow -= Time.deltaTime;
            // Clamps at zero so the bar never scales negative and isFinish stays set on later
            // frames.
            if (timeLimitNow < 0)
            {
                timeLimitNow = 0;
                isFinish = true;
            }
            // Bar width is the remaining fraction; for example, a 5 s limit after 2 s gives 3/5 =
            // 0.6.
            gauge.ScaleX = timeLimitNow / timeLimit;
        }
    }

    /// <summary>
    /// ゲージの位置更新
    /// </summary>
    void UpdateGaugePos()
    {
        // 相手チームがボールを持っている時に非表示
        if (!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            // Outside multiplayer the bar is hidden while team 1 holds the ball. Only TimeStart
            // turns obj back on, and the countdown keeps running meanwhile.
            if (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara() != null)
            {
                if (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 1)
                {
                    obj.SetActive(false);
                }
            }
        }

        // ボールをキープしていないと非表示
        if (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara() == null)
        {
            // With nobody holding the ball, the bar is hidden and not moved.
            obj.SetActive(false);
            return;
        }

        // Offset multiplier by set piece: kick-off 1, throw-in and goal kick 1.5, corner kick 2,
        // punt kick 2.5. Team 0 gets a positive offset and team 1 a negative one, except for
        // corner kicks, where the signs flip; for example, a non-multiplayer corner for team 0
        // gives -60 × 2 = -120.
        switch (timeLimitType)
        {
            // キックオフ
            case TIME_LIMIT_TYPE.KICK_OFF:
                {
                    SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0) ? showPosOffset[0] : -showPosOffset[1]);
                }
                break;

            // スローイン
            case TIME_LIMIT_TYPE.THROW_IN:
                {
                    SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0) ? showPosOffset[0] * 1.5f : -showPosOffset[1] * 1.5f);
                }
                break;

            // ゴールキック
            case TIME_LIMIT_TYPE.GOAL_KICK:
                {
                    SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0) ? showPosOffset[0] * 1.5f : -showPosOffset[1] * 1.5f);
                }
                break;

            // コーナーキック
            case TIME_LIMIT_TYPE.CORNER_KICK:
                {
                    SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0) ? -showPosOffset[0] * 2 : showPosOffset[1] * 2);
                }
                break;

            // パントキック
            case TIME_LIMIT_TYPE.PUNT_KICK:
                {
                    SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0) ? showPosOffset[0] * 2.5f : -showPosOffset[1] * 2.5f);
                }
                break;
        }
    }

    /// <summary>
    /// ゲージのポジションセット
    /// </summary>
    /// <param name="_charaPos"> キャラクターのポジション </param>
    void SetGaugePos(Vector3 _charaPos, float _offset)
    {
        // スクリーン座標に変換
        Vector3 _charaScreenPos = SingletonCustom<FieldManager>.Instance.Get3dCamera().WorldToScreenPoint(_charaPos);
        // ゲーム内のUI描画にScreenToWorldPointを使用していたため、そちらに合わせた計算方法を使用。
        Vector3 screenPos = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(_charaScreenPos);
        // ポジションセット
        transform.SetPosition(screenPos.x, screenPos.y + _offset, transform.position.z);

        // キャラクターポジションセット
        charaPos = _charaPos;
    }
}
