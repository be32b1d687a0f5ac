using UnityEngine;

/// <summary>
/// 1対1対戦 試合終了のエフェクト（結果画面が開くまで残る）
/// </summary>
public class EndGameEffect_Head : MonoBehaviour
{
	private void Start() { Destroy(gameObject, 4f); }
}
