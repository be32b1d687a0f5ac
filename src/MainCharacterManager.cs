using UnityEngine;

/// <summary>
/// 試合中のキャラクターの管理
/// </summary>
public class MainCharacterManager : SingletonCustom<MainCharacterManager>
{
	/// <summary>観戦モード（CPU同士）</summary>
	private static bool isGameWatchingMode;

	public static void SetGameWatchingMode(bool _flg) {
		isGameWatchingMode = _flg;
	}

	public static bool IsGameWatchingMode() {
		return isGameWatchingMode;
	}
}
