/*
 * Moves this object each frame toward the target by a fixed fraction of the remaining gap; Warp
 * jumps straight to it.
 */
using UnityEngine;

/// <summary>
/// 同期された本体をなめらかに追う見た目
/// </summary>
public class LerpObject : MonoBehaviour
{
	[SerializeField]
	private Transform target;
	/// <summary>1フレームで縮める距離の割合</summary>
	[SerializeField]
	private float rate = 0.5f;

	private void LateUpdate() { transform.position = Vector3.Lerp(transform.position, target.position, rate); }

	/// <summary>本体の位置へ一気に移す</summary>
	public void Warp() { transform.position = target.position; }
}
