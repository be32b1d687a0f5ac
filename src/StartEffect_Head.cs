using UnityEngine;

/// <summary>
/// 1対1対戦 試合開始の演出（キックオフまでのカウント）
/// </summary>
public class StartEffect_Head : MonoBehaviour
{
	/// <summary>演出開始からキックオフまでの秒数</summary>
	public const float START_EFFECT_TIME = 3f;
}
