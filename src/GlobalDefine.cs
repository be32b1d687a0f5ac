/// <summary>
/// ゲーム全体の定数
/// </summary>
public static class GlobalDefine
{
	/// <summary>1試合に参加するプレイヤーの最大数（2チーム分。人数＋CPU数）</summary>
	public const int synchroMax = 2;
}
