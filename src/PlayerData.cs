using UnityEngine;

/// <summary>
/// フォーメーション内の1選手の配置
/// </summary>
[System.Serializable]
public class PlayerData
{
	/// <summary>ポジション</summary>
	public GameDataParams.PositionType posType;
	/// <summary>フィールド上の位置（左下0〜右上1。yは自陣ゴール側が0）</summary>
	public Vector2 pos;
}
