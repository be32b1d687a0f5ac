using UnityEngine;

/// <summary>
/// キックの狙いを示すカーソル（向きで方向、ゲージで強さを示す）
/// </summary>
public class CharacterCursor : MonoBehaviour
{
	[SerializeField, Header("ゲージ")]
	private Transform gauge;

	/// <summary>
	/// ゲージの設定（0〜1、カーソルの向きに伸びる）
	/// </summary>
	public void SetGauge(float _value)
	{
		gauge.localScale = new Vector3(gauge.localScale.x, gauge.localScale.y, _value);
	}

	/// <summary>
	/// ゲージを空にする
	/// </summary>
	public void ResetGauge()
	{
		SetGauge(0.0f);
	}
}
