using System;
using UnityEngine;

/// <summary>
/// オンラインバックエンドとの通信
/// </summary>
public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
	/// <summary>
	/// サーバー時刻
	/// </summary>
	public DateTime GetClock() {
		return DateTime.Now;
	}
}
