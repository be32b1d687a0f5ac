/*
 * Exposes one inspector flag, isDebug, as a singleton through IsDebug.
 */
using UnityEngine;

/// <summary>
/// デバッグ機能の有効・無効
/// </summary>
public class DebugManager : SingletonCustom<DebugManager>
{
	public enum DEBUG_TYPE {
		/// <summary>全てのデバッグ機能</summary>
		MAX,
	}

	[SerializeField, Header("デバッグ有効")]
	private bool isDebug;

	public bool IsDebug(DEBUG_TYPE _type) {
		return isDebug;
	}
}
