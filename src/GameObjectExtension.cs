using UnityEngine;

/// <summary>
/// GameObject の拡張メソッド
/// </summary>
public static class GameObjectExtension
{
	/// <summary>自身のアクティブ状態（activeSelf）</summary>
	public static bool GetActive(this GameObject _obj) { return _obj.activeSelf; }
}
