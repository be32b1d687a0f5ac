using UnityEngine;

/// <summary>
/// 強化アイテムのデータ（アイテムのプレハブに付く）
/// </summary>
public class ItemData : MonoBehaviour
{
	/// <summary>表示名（オブジェクト名とは別）</summary>
	public new string name;
	/// <summary>効果の説明</summary>
	public string info;
	/// <summary>レア度</summary>
	public GameDataParams.Rarity rarity;
	/// <summary>台座の色</summary>
	public Color panelColor;
}
