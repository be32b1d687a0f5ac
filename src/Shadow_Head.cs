using UnityEngine;

/// <summary>
/// 1対1対戦 ボールの影（地面に落とす）
/// </summary>
public class Shadow_Head : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer mesh;

	/// <summary>影の表示切替</summary>
	public void Show(bool _flg) { mesh.enabled = _flg; }

	private void LateUpdate()
	{
		//影は地面の高さに置く
		transform.SetPositionY(0f);
	}
}
