/*
 * Acts as a score target that an object tagged "Ball" knocks over. A hit from the lower-z side
 * frees the rigidbody, plays a sound and nudges the target, then marks IsHit after 0.5 seconds.
 * Once hit, overlapping a "Goal" trigger sets IsDrop; IsHit, IsDrop and GetPoint expose this
 * state.
 */
using UnityEngine;

public class MiniGameTarget : MonoBehaviour
{
    [SerializeField]
    [Header("獲得ポイント")]
    private int point;

    private new Rigidbody rigidBody;

    #region プロパティ

    /// <summary>
    /// 当たったかどうか
    /// </summary>
    public bool IsHit { get; set; }

    /// <summary>
    /// 落ちたかどうか
    /// </summary>
    public bool IsDrop { get; set; }

    #endregion

    /// <summary>
    /// 初回起動
    /// </summary>
    private void Start()
    {
        IsHit = false;
        IsDrop = false;
        rigidBody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Keeps the body awake so a still target keeps receiving physics contacts and trigger
        // callbacks.
        if (rigidBody.IsSleeping())
            rigidBody.WakeUp();
    }

    /// <summary>
    /// 当たり判定のOn
    /// </summary>
    /// <param name="_col"></param>
    private void OnCollisionEnter(Collision _col)
    {
        if (_col.gameObject.tag == "Ball" && IsHit == false && rigidBody != null)
        {
            // Only contacts where the ball's z is below the target's count as hits.
            if (_col.transform.position.z < transform.position.z)
            {
                // 拘束を解除する
                rigidBody.constraints = RigidbodyConstraints.None;

                // SEを再生する
                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.PANEL_LIGHT);

                // 0.5秒後に命中したことにする
                Invoke(nameof(DelayHit), 0.5f);

                // Impulse along +z scaled by ball speed; for example 20 units per second gives
                // 0.002.
                rigidBody.AddForce(0.0f, 0.0f, _col.rigidbody.velocity.magnitude * 0.0001f, ForceMode.Impulse);
            }
        }
    }

    /// <summary>
    /// 命中
    /// </summary>
    private void DelayHit()
    {
        IsHit = true;
    }

    /// <summary>
    /// トリガー判定
    /// </summary>
    /// <param name="_col"></param>
    private void OnTriggerStay(Collider _col)
    {
        // OnTriggerStay repeats while overlapping, so a target already resting in the goal is
        // flagged as soon as DelayHit sets IsHit.
        if (_col.gameObject.tag == "Goal" && IsHit == true)
        {
            IsDrop = true;
        }
    }

    /// <summary>
    /// ポイントを取得する
    /// </summary>
    /// <returns>ポイント</returns>
    public int GetPoint() { return point; }
}
