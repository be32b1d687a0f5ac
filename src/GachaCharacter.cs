/*
 * Animates a jointed character with code instead of animation clips. Each frame, Update stores the
 * previous and current positions, then swings the shoulders and legs by an amount tied to the
 * distance moved. A run sound plays every half cycle. When the character stops, the swing eases
 * back to a neutral pose. Init must run before the first Update so the Rigidbody and starting
 * position are cached. Kick poses are separate iTween rotations on the body and hip, started by
 * callers.
 */
using UnityEngine;

public class GachaCharacter: MonoBehaviour
{
    [System.Serializable]
    public struct BodyParts
    {
        /// <summary>
        /// Looked up by casting BodyPartsList to int, so the inspector order must match the enum
        /// order, and it needs at least nine entries.
        /// </summary>
        public MeshRenderer[] rendererList;

        public Transform Parts(BodyPartsList _parts)
        {
            return rendererList[(int)_parts].transform;
        }

        public Transform Parts(int _parts)
        {
            return rendererList[_parts].transform;
        }
    }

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
        LEG_R,
    }

    private Vector3 rot;

    [SerializeField, Header( "体のパーツ" )]
    private BodyParts bodyParts;

    // ラン用傾き変数
    private float runAnimationTime = 0;
    // ラン傾きスピード
    private float runAnimationSpeed = 20;
    // 移動開始時の走る音用変数
    private int playSeRunCnt = 0;
    // ラン傾き終了判定
    private bool isChangeAnimationNeutral = false;


    // ボール不在時のスティール探索用間隔
    private float ballStealCheckInterval = 0;
    // 移動方向切り替え間隔
    private float actionChangeInterval = 0;
    // 移動座標切り替え間隔
    private float movePosChangeInterval = 0;

    private Vector3 prevPos;
    private Vector3 nowPos;
    private Rigidbody rigid;
    private Vector3[] calcVec = new Vector3[2];
    private bool isPlayRunSE = true;

    public void Init()
    {
        rigid = GetComponent<Rigidbody>();
        nowPos = prevPos = transform.position;
    }

    private void Update()
    {
        prevPos = nowPos;
        nowPos = transform.position;

        CharacterMove();
    }

    //-------------// プレイヤーの動き //-------------//

    // 動き変更
    private void CharacterMove()
    {
        MoveAnimation();
    }

    // 走るアニメーション
    private void MoveAnimation()
    {
        // runAnimationTime is the cycle phase, from 0 to 1. The sine of 2π times it gives ±30
        // degrees, mirrored left and right. At 0.25 the left limbs are at 30 and the right at -30;
        // at 0, 0.5 and 1 all are at 0.
        bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX( Mathf.Sin( runAnimationTime * Mathf.PI * 2 ) * 30 );
        bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX( Mathf.Sin( runAnimationTime * Mathf.PI * 2 ) * -30 );
        bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAnglesX( Mathf.Sin( runAnimationTime * Mathf.PI * 2 ) * 30 );
        bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAnglesX( Mathf.Sin( runAnimationTime * Mathf.PI * 2 ) * -30 );

        // 移動中は手足を振る
        if (CalcManager.Length( nowPos, prevPos ) > 0.01f) {
            // The phase advances by the distance moved this frame, times speed, times deltaTime,
            // so moving faster swings the limbs faster.
            runAnimationTime += CalcManager.Length( nowPos, prevPos ) * runAnimationSpeed * Time.deltaTime;

            // The count starts at 0, so the sound plays on the first moving frame, then at phase
            // 0.5 and 1.0. The count is reset to 1 so the next sound falls at 0.5, not again at 0.
            if (runAnimationTime >= playSeRunCnt * 0.5f) {
                playSeRunCnt++;
                PlaySeRun();
            }

            if (runAnimationTime >= 1.0f) {
                runAnimationTime = 0;
                playSeRunCnt = 1;
            }

            isChangeAnimationNeutral = false;
        }
        else if ( ! isChangeAnimationNeutral) {
            // When stopped, the phase moves at 1 per second to the nearest of 0, 0.5 or 1.0, where
            // the sine is zero and the limbs are straight. For example, 0.3 rises to 0.5 in 0.2 s.
            // The flag then freezes it until movement resumes.
            if (runAnimationTime <= 0.25f) {
                runAnimationTime -= 1f * Time.deltaTime;

                if (runAnimationTime <= 0.0f) {
                    runAnimationTime = 0.0f;
                    isChangeAnimationNeutral = true;
                }
            }
            else if (runAnimationTime <= 0.5f) {
                runAnimationTime += 1f * Time.deltaTime;

                if (runAnimationTime >= 0.5f) {
                    runAnimationTime = 0.5f;
                    isChangeAnimationNeutral = true;
                }
            }
            else if (runAnimationTime <= 0.75f) {
                runAnimationTime -= 1f * Time.deltaTime;

                if (runAnimationTime <= 0.5f) {
                    runAnimationTime = 0.5f;
                    isChangeAnimationNeutral = true;
                }
            }
            else {
                runAnimationTime += 1f * Time.deltaTime;

                if (runAnimationTime >= 1.0f) {
                    runAnimationTime = 1.0f;
                    isChangeAnimationNeutral = true;
                }
            }
        }
    }

    // ラン音再生
    private void PlaySeRun()
    {
        // The phase and count keep advancing while the sound is muted.
        if (isPlayRunSE) {
            SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.RUN, false, 0.0f, 0.4f );
        }
    }

    //-------------// キックのアニメーション //-------------//

    public  void PlayKickAnimation(bool _isPrepare, float _delay = 0.0f, bool _isRot = false )
    {
        // Prepare leans the body 20 degrees forward on local X over 0.25 s. Release returns it to
        // 0 over 0.1 s.
        if (_isPrepare) {
            iTween.RotateTo( bodyParts.Parts(BodyPartsList.BODY).gameObject, iTween.Hash(
                "delay", _delay,
                "time", 0.25f,
                "x", 20.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ) );
        }
        else {
            iTween.RotateTo( bodyParts.Parts(BodyPartsList.BODY).gameObject, iTween.Hash(
                "delay", _delay,
                "time", 0.1f,
                "x", 0,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ) );

            if (_isRot) {
                // iTween's RotateBy amounts are fractions of a full turn, so -1 on y spins the hip
                // once. It starts 0.05 s after the body's return.
                iTween.RotateBy( bodyParts.Parts(BodyPartsList.HIP).gameObject, iTween.Hash(
                    "delay", _delay + 0.05f,
                    "time", 0.6f,
                    "y", -1.0f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad
                ) );
            }
        }
    }

    #region アクセサ

    public void SetRunSePlayFlg(bool _value)
    {
        isPlayRunSE = _value;
    }

    #endregion
}
