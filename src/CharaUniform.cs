/*
 * Dresses a 3D character by assigning one material to every Renderer beneath it, inactive ones
 * included. The number-only overload fetches that material from UniformListManager first.
 */
using UnityEngine;

/// <summary>
/// 3Dキャラクターにユニフォームを着せる
/// </summary>
public class CharaUniform : MonoBehaviour
{
	/// <summary>
	/// ユニフォームを着せる
	/// </summary>
	public void SetUniform(int _uniformNo)
	{
		SetUniform(_uniformNo, SingletonCustom<UniformListManager>.Instance.GetMaterial(_uniformNo));
	}

	/// <summary>
	/// 指定のマテリアルで着せる（GK用など）
	/// </summary>
	public void SetUniform(int _uniformNo, Material _material)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.material = _material;
		}
	}
}
