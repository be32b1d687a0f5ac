/*
 * Runs the networked soccer ball. While a start countdown runs, the ball stays hidden. At kickoff
 * it is placed at the anchor, points are spent, the clock starts and an effect spawns. Each synced
 * update keeps vertical speed from dropping below MIN_SPEED. A goal trigger slows the ball, raises
 * resetFlg and resets every player. Two seconds later ResetProperties moves the ball back, hides
 * it and shows it again half a second after that. showFlg keeps collision sounds silent while the
 * ball is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TrueSync;

public class BallBehavior : TrueSyncBehaviour
{
    [SerializeField] HeadSoccerManager soccerManager = null;
    //--追加--
    [SerializeField] GameObject createAnchor = null;
    [SerializeField] MeshRenderer mesh = null;
    [SerializeField] Shadow_Head shadow = null;
    //----------

    //--追加--
    [AddTracking] public bool resetFlg = false;
    private bool showFlg = false;
    private PlayerBehavior[] player;
    private KickOffEffect_Head kickOffEffect;

    [SerializeField] CutInManager_Head cutInManager;
    public Transform effectAnchor;
    public Time_Head time;
    //----------

    float MIN_SPEED = 2f;
    //--追加--
    [AddTracking] FP resetTime = 0;
    [AddTracking] FP waitTime = 0;
    [AddTracking] bool waitFlg = true;
    //----------

    // Start is called before the first frame update
    void Start()
    {
        //--追加--
        Show(false);
        //----------
    }

    public void Init()
    {
        ResetProperties();
    }

    public override void OnSyncedStart()
    {
        waitTime = StartEffect_Head.START_EFFECT_TIME;

        Show(false);

        player = FindObjectsOfType(typeof(PlayerBehavior)) as PlayerBehavior[];
    }

    public override void OnSyncedUpdate()
    {
        // Vertical speed below MIN_SPEED is raised to exactly MIN_SPEED with its sign kept, so the
        // ball keeps moving up or down; for example y = -0.5 becomes -2.
        if (TSMath.Abs(tsRigidBody2D.velocity.y) < MIN_SPEED)
        {
            tsRigidBody2D.velocity = new TSVector2(tsRigidBody2D.velocity.x, TSMath.Sign(tsRigidBody2D.velocity.y) * MIN_SPEED);
        }


        // While waitFlg is set, only the countdown runs and the update returns early. waitTime
        // starts at START_EFFECT_TIME in OnSyncedStart.
        if (waitFlg)
        {
            // Once waitTime is at or below 1.2, Hide is called on every update until kickoff.
            if (waitTime <= 1.2f)
            {
                //チュートリアルカットインを閉じる
                cutInManager.Hide();
            }

            if (waitTime <= 0f)
            {
                // Clearing waitFlg means the kickoff steps below run once.
                Init();
                waitTime = 0f;

                waitFlg = false;

                //パワーポイント減らす
                soccerManager.ReduceHavePoint();

                //キックオフのタイミングでタイムを開始する
                time.GameStart();

                //キックオフのエフェクトを生成
                kickOffEffect = ((GameObject)Instantiate(Resources.Load("KickOffEffect_Head"), effectAnchor.position, effectAnchor.transform.rotation, effectAnchor)).GetComponent<KickOffEffect_Head>();

                SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.KICK_OFF, false, 0f);

            }
            else
            {
                waitTime -= TrueSyncManager.DeltaTime;
            }

            return;
        }

        //ゴールしたらボールのパラメータを初期化
        if (resetFlg)
        {
            // resetTime counts down from the 2 set in ResetStart. ResetProperties clears resetFlg,
            // which ends this branch.
            if(resetTime <= 0)
            {
                ResetProperties();
            }
            else
            {
                resetTime -= TrueSyncManager.DeltaTime;
            }
            
        }
    }

    /// <summary>衝突判定</summary>
    public void OnSyncedCollisionEnter(TSCollision2D other)
    {
        //ボールと選手の衝突判定
        if (other.gameObject.tag == "Player")
        {
            // Spin is the vertical offset from the player times the ball speed. A ball 0.5 above
            // the player at speed 4 gets angular velocity 2, and a ball below gets negative spin.
            var dis = tsTransform2D.position.y - other.transform.position.y;
            tsRigidBody2D.angularVelocity = dis * tsRigidBody2D.velocity.magnitude;
        }

        //--追加--効果音追加
        if (other.gameObject.tag != "goal" && showFlg && GameEndHandler.RESULT == false)
        {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.KICK);
        }
        //----------
    }


    //--修正--
    /// <summary>トリガーの設置判定</summary>
    public void OnSyncedTriggerEnter(TSCollision2D other)
    {
        // Triggers are ignored while a reset is pending, so one goal starts only one reset.
        if (resetFlg) return;

        if (other.gameObject.tag == "goal" && GameEndHandler.RESULT == false
          && resetFlg == false)
        {
            ResetStart();

            //ゴールしたら選手の位置を元に戻す
            for (var i = 0; i < player.Length; i++)
            {
                // The player array is filled in OnSyncedStart.
                player[i].ResetStart();
            }
        }
    }
    //----------

    //--以下追加--
    private void ResetStart()
    {
        resetTime = 2f;
        resetFlg = true;

        var velocity = tsRigidBody2D.velocity;
        // Vertical speed is cut to a quarter, so 8 becomes 2.
        velocity.y /= 4;
        tsRigidBody2D.velocity = velocity;
    }

    private void ResetProperties()
    {
        resetFlg = false;
        tsRigidBody2D.position = createAnchor.transform.position.ToTSVector2();
        tsRigidBody2D.velocity = TSVector2.zero;
        tsRigidBody2D.angularVelocity = 0;
        mesh.GetComponent<LerpObject>().Warp();

        Show(false);

        // The ball stays hidden 0.5 seconds of Unity time (WaitForSeconds, not synced time) before
        // the coroutine shows it.
        StartCoroutine("_ResetProperties");
    }

    IEnumerator _ResetProperties()
    {
        yield return new WaitForSeconds(0.5f);
        Show(true);
    }

    public void Show(bool _flg)
    {
        // The mesh, the shadow and showFlg are always set together.
        mesh.enabled = _flg;
        shadow.Show(_flg);
        showFlg = _flg;
    }
    //----------
}
