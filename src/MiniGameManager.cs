/// <summary>
/// ミニゲームの遊べる間隔（タイトルとミニゲームで共有する）
/// </summary>
public static class MiniGameManager
{
	/// <summary>最後に遊んだ時刻（DateTime.ToBinary の文字列）の保存キー</summary>
	public const string PREF_MINIGAME_SAVE_TIME = "PREF_MINIGAME_SAVE_TIME";
	/// <summary>次に遊べるまでの秒数（5時間）</summary>
	public const int PREF_MINIGAME_TIME_SPAN = 5 * 60 * 60;
}
