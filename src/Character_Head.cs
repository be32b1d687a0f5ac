/*
 * Animates a character built from separate body-part renderers indexed by BodyPartsList. Init
 * caches scaled collider sizes and puts goalkeepers on the Keeper layer and everyone else on the
 * Character layer. It also looks up the character's name and uniform number. ChangeUniform swaps
 * materials per part, giving the head two slots. Each Update records the previous and current
 * positions; while a kick pose is held it counts the pose down and then restores the rest pose.
 * Otherwise MoveAnimation swings the limbs from runAnimationTime, which advances with distance
 * moved and eases back to a rest phase when the character stops.
 */
using UnityEngine;

/// <summary>
/// キャラを制御
/// </summary>
public class Character_Head : MonoBehaviour
{
    /// <summary>アクションのステート</summary>
    public enum ActionState
    {
        STANDARD,           //通常
        THROW_IN,           //スローイン
        CORNER_KICK,        //コーナーキック
        GOAL_KICK,          //ゴールキック
        KICK_OFF_STANDBY,   //キックオフ準備
        SLIDING,    //スライディング
        DIVING_CATCH,       //キーパー捕球時（飛んでキャッチ）
        HEADING,            //プレイヤーのヘディング
        FREEZE,             //行動停止
        GOAL_PRODUCTION,
    }

    /// <summary>体のパーツの種類</summary>
    public enum BodyPartsList
    {
        HEAD,
        BODY,
        HIP,
        SHOULDER_L,
        SHOULDER_R,
        ARM_L,
        ARM_R,
        LEG_L,
        LEG_R
    }

    [SerializeField]
    private ActionState actionState = ActionState.STANDARD;

    /// <summary>汎用オブジェクト</summary>
    [SerializeField]
    [Header("オブジェクト")]
    private Transform obj = null;
    /// <summary>
    /// The distance between prevPos and nowPos is how far the character moved in one frame, and it
    /// drives the run cycle.
    /// </summary>
    private Vector3 prevPos;
    private Vector3 nowPos;

    /// <summary>体のパーツの配列</summary>
    [System.Serializable]
    public struct BodyParts
    {
        [SerializeField]
        [Header("体アンカー")]
        public GameObject bodyAnchor;

        /// <summary>
        /// The list is indexed by BodyPartsList ordinal, so renderers must follow its order from
        /// HEAD to LEG_R. Index 0, the head, gets two materials in ChangeUniform.
        /// </summary>
        public MeshRenderer[] rendererList;
        public Transform Parts(BodyPartsList _parts) { return rendererList[(int)_parts].transform; }
        public Transform Parts(int _parts) { return rendererList[_parts].transform; }
    }
    [SerializeField]
    [Header("体のパーツ")]
    private BodyParts bodyParts;


    //走るアニメを再生するスピード
    private float runAnimationSpeed = 20f;
    //走るアニメを再生する時間
    private float runAnimationTime = 0f;
    //メッシュ動かした時の処理
    private float kickAnimationTime = 0;
    private float moveSpeed = 233.75f;
    private float moveSpeedMax = 0.1375f;

    /// <summary>
    /// This is true once the stopped limbs have settled at a rest phase, which stops further easing
    /// until movement resumes.
    /// </summary>
    private bool isChangeAnimationNeutral = false;

    //プレイヤーのチームNo
    private int teamNo = 0;
    //対戦相手側のチームNo
    private int opponentTeamNo = 0;
    public int TeamNo { get { return teamNo; } set { teamNo = value; } }

    //キャラ番号
    public int charaNo = 0;
    public int CharaNo { get { return charaNo; } set { charaNo = value; } }

    //キャラの名前
    private string name;

    //背番号
    private int uniformNumber;

    //ポジションの種類
    private GameDataParams.PositionType positionType = GameDataParams.PositionType.FW;

    //ボールを投げる力
    private float throwPower;

    //蹴る力
    private float kickPower;

    //スタミナの値
    private float staminaValue;
    private float staminaValueMax;

    //スタミナが回復するまでの時間
    private float staminaRecoveryTime;

    //ステートの初期化
    private System.Action setPlayMethod;

    //フォーメーションの中心
    private Transform formationAnchor;
    private Vector3 formationPos;

    //--追加--
    CapsuleCollider charaCollider;
    float charaBodySize;
    float charaHeight;
    bool isBallKick;
    //----------

    //カーソルの回転
    private float cursorRotTime;
    private float cursorRotSpeed = 0.5f;

    /// <summary>初期化</summary>
    public void Init(int _teamNo, int _charaNo, Transform _formationAnchor, GameDataParams.PositionType _positionType)
    {
        // The diameter is radius × x scale × 2, so radius 0.5 at scale 1.2 gives 1.2. The height
        // is scaled by y.
        charaBodySize = charaCollider.radius * obj.localScale.x * 2;
        charaHeight = charaCollider.height * obj.localScale.y;

        //デバッグ用
        gameObject.name = gameObject.name + _teamNo + "_" + _charaNo;

        teamNo = _teamNo;

        positionType = _positionType;

        formationAnchor = _formationAnchor;

        // Both positions start equal, so the first Update sees no movement and adds no run step.
        nowPos = prevPos = this.transform.position;

        //レイヤーを付ける
        if (positionType == GameDataParams.PositionType.GK)
        {
            obj.gameObject.layer = GameDataParams.ConvertLayerNo("Keeper");
        }
        else
        {
            obj.gameObject.layer = GameDataParams.ConvertLayerNo("Character");
        }

        // The name and uniform number are looked up from teamNo and the charaNo field with game
        // mode NONE.
        name = SchoolData.GetCommonCharacterName(teamNo, charaNo, GameSaveData.MainGameMode.NONE);

        uniformNumber = SchoolData.GetCommonCharacterUniformNumber(teamNo, charaNo, GameSaveData.MainGameMode.NONE);

        //アニメーションのタイマーの初期化
        runAnimationTime = 0;
    }

    /// <summary>ユニフォームの変更</summary>
    /// <param name="_teamNo">チームの番号</param>
    /// <param name="_uniformNo">ユニフォームの番号</param>
    public void ChangeUniform(int _teamNo, int _uniformNo)
    {
        for (int i = 0; i < bodyParts.rendererList.Length; i++)
        {
            //頭かどうか（ユニフォーム サブメッシュあり）
            if (i == 0)
            {
                //ない場合は変更しない
                if (SingletonCustom<UniformListManager>.Instance.CheckNoneHair(_uniformNo))
                {
                    Material[] materialList = new Material[2];
                    materialList[0] = SingletonCustom<UniformListManager>.Instance.GetMaterial(_uniformNo, positionType == GameDataParams.PositionType.GK);
                    materialList[1] = SingletonCustom<UniformListManager>.Instance.GetMaterial(_uniformNo, positionType == GameDataParams.PositionType.GK);
                    bodyParts.rendererList[i].materials = materialList;
                }
                else
                {
                    Material[] materialList = new Material[2];
                    materialList[0] = SingletonCustom<UniformListManager>.Instance.GetHairMaterial(_teamNo);
                    materialList[1] = SingletonCustom<UniformListManager>.Instance.GetMaterial(_uniformNo, positionType == GameDataParams.PositionType.GK);
                    bodyParts.rendererList[i].materials = materialList;
                }
            }
            else
            {
                // Every non-head part gets a single uniform material.
                bodyParts.rendererList[i].material = SingletonCustom<UniformListManager>.Instance.GetMaterial(_uniformNo, positionType == GameDataParams.PositionType.GK);
            }
        }
    }

    /// <summary>更新</summary>
    void Update()
    {
        // Positions are sampled before the kick check, so the movement distance stays current even
        // while a kick pose is held.
        prevPos = nowPos;
        nowPos = this.transform.position;

        // The run animation is skipped while the kick timer is positive. On the frame it reaches
        // zero the rest pose is restored, and that frame also returns.
        if (kickAnimationTime > 0)
        {
            kickAnimationTime -= Time.deltaTime;
            if (kickAnimationTime <= 0)
                ResetKickAnimation();
            return;
        }

        MoveAnimation();
    }

    /// <summary>ボールを蹴るアニメーション</summary>
    public void KickAnimation()
    {
        bodyParts.Parts(BodyPartsList.HIP).SetLocalPosition(-0.2f, 0.549f, -0.25f);
        bodyParts.Parts(BodyPartsList.HIP).SetLocalEulerAngles(330, 0, 25);
        bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(25, 0, 345);
        bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAnglesX(0);
        bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAnglesX(285);
        bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX(80);
        bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX(280);
        bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAnglesX(0);
        bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAnglesX(0);

        // The kick pose is held for 0.2 seconds and counted down in Update.
        kickAnimationTime = 0.20f;
    }

    private void ResetKickAnimation()
    {
        bodyParts.Parts(BodyPartsList.HIP).SetLocalPosition(0, 0.549f, 0);
        bodyParts.Parts(BodyPartsList.HIP).SetLocalEulerAngles(0, 0, 0);
        bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(0, 0, 0);
        bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAnglesX(0);
        bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAnglesX(0);
        bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX(0);
        bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX(0);
        // In the rest pose both arms sit at 270 degrees on X and every other part is zeroed.
        bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAnglesX(270);
        bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAnglesX(270);
    }

    /// <summary>キャラの体のローカル位置をリセット</summary>
    public void ResetObjPosition()
    {
        obj.SetLocalPosition(0, 0, 0);
        obj.SetLocalEulerAngles(0, 0, 0);

        // Only the yaw is kept, so pitch and roll are cleared.
        this.transform.SetEulerAngles(0, this.transform.rotation.eulerAngles.y, 0);

        ResetKickAnimation();
    }

    /// <summary>走るアニメーションを再生</summary>
    public void MoveAnimation()
    {
        if (kickAnimationTime > 0)
            return;
        //走っている動き
        bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2) * 30);
        bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2) * -30);
        bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2) * 30);
        bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2) * -30);

        //走っている時
        if (CalcManager.Length(nowPos, prevPos) > 0.01f)
        {
            // Each step adds distance × 20 × deltaTime, so moving 0.05 in a 0.016 s frame adds
            // 0.016. At 1 the value drops to 0 and the remainder is discarded.
            runAnimationTime += CalcManager.Length(nowPos, prevPos) * runAnimationSpeed * Time.deltaTime;
            if (runAnimationTime >= 1)
            {
                runAnimationTime = 0;
            }
            isChangeAnimationNeutral = false;
        }
        else
        {
            if (!isChangeAnimationNeutral)
            {
                // When stopped, the phase moves at 1 unit per second toward the nearest of 0, 0.5
                // or 1, where the sine is zero and the limbs hang straight. Values up to 0.25 go
                // to 0, values between 0.25 and 0.75 go to 0.5, and values above 0.75 go to 1. For
                // example 0.6 falls to 0.5, and then the flag is set.
                if (runAnimationTime <= .25f)
                {
                    runAnimationTime -= 1.0f * Time.deltaTime;
                    if (runAnimationTime <= 0)
                    {
                        runAnimationTime = 0;
                        isChangeAnimationNeutral = true;
                    }
                }
                else if (runAnimationTime <= .5f)
                {
                    runAnimationTime += 1.0f * Time.deltaTime;
                    if (runAnimationTime >= .5f)
                    {
                        runAnimationTime = .5f;
                        isChangeAnimationNeutral = true;
                    }
                }
                else if (runAnimationTime <= .75f)
                {
                    runAnimationTime -= 1.0f * Time.deltaTime;
                    if (runAnimationTime <= .5f)
                    {
                        runAnimationTime = .5f;
                        isChangeAnimationNeutral = true;
                    }
                }
                else
                {
                    runAnimationTime += 1.0f * Time.deltaTime;
                    if (runAnimationTime >= 1)
                    {
                        // A phase of 1 is a rest pose too, and the next movement wraps it to 0.
                        runAnimationTime = 1;
                        isChangeAnimationNeutral = true;
                    }
                }
            }
        }
    }
}
