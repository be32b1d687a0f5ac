using UnityEngine;

/// <summary>
/// ガチャキャラの移動経路（子に並べた点を順に通る）
/// </summary>
public class GachaCharaMovePath : MonoBehaviour
{
	[SerializeField, Header("経路の点")]
	private Transform[] path;

	/// <summary>
	/// 経路の点
	/// </summary>
	public Transform[] GetPath()
	{
		return path;
	}
}
