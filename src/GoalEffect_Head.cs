using UnityEngine;

/// <summary>
/// 1対1対戦 ゴールのエフェクト（再生し終えたら消える）
/// </summary>
public class GoalEffect_Head : MonoBehaviour
{
	private void Start() { Destroy(gameObject, 3f); }
}
