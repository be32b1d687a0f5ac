using UnityEngine;

/// <summary>
/// 1対1対戦 キックオフのエフェクト（再生し終えたら消える）
/// </summary>
public class KickOffEffect_Head : MonoBehaviour
{
	private void Start() { Destroy(gameObject, 1.5f); }
}
