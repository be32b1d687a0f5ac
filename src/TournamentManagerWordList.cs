/*
 * Picks a random cheer line for each tournament moment, paired with the voice clip at the same
 * index. Each GetRandom method draws one index, stores the line and its voice in the shared static
 * wordData, and returns the text. GetWordData hands back that last pair, so it must be called
 * after the matching GetRandom call to get the voice for the line just shown. Before any draw it
 * returns a default WordData.
 */
using UnityEngine;

public class TournamentManagerWordList
{
	public static string GetRandomTournamentStart( )
	{
		// The int overload of Random.Range excludes the upper bound, so with five lines the index
		// is 0 to 4.
		wordIndex = Random.Range(0, TOURNAMENT_START.Length);
		wordData = new WordData(TOURNAMENT_START[wordIndex], TOURNAMENT_START_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomMatchStart( )
	{
		wordIndex = Random.Range(0, MATCH_START.Length);
		wordData = new WordData(MATCH_START[wordIndex], MATCH_START_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomWin( )
	{
		wordIndex = Random.Range(0, WIN.Length);
		wordData = new WordData(WIN[wordIndex], WIN_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomLoseRegret( )
	{
		wordIndex = Random.Range(0, LOSE_REGRET.Length);
		wordData = new WordData(LOSE_REGRET[wordIndex], LOSE_REGRET_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomLoseEncourage()
	{
		wordIndex = Random.Range(0, LOSE_ENCOURAGE.Length);
		wordData = new WordData(LOSE_ENCOURAGE[wordIndex], LOSE_ENCOURAGE_VOICE[wordIndex]);
		return wordData.word;
	}

	/// <summary>
	/// National victories draw from their own pair of arrays; all other victories use VICTORY.
	/// </summary>
	public static string GetRandomVictory(bool _nationalCompe)
	{
		if (_nationalCompe) {
			wordIndex = Random.Range(0, VICTORY_NATIONAL_COMPE.Length);
			wordData = new WordData(VICTORY_NATIONAL_COMPE[wordIndex], VICTORY_NATIONAL_COMPE_VOICE[wordIndex]);
		} else {
			wordIndex = Random.Range(0, VICTORY.Length);
			wordData = new WordData(VICTORY[wordIndex], VICTORY_VOICE[wordIndex]);
		}
		return wordData.word;
	}

	/// <summary>
	/// Returns a copy of the struct from the most recent draw; every GetRandom call overwrites it,
	/// whatever category it came from.
	/// </summary>
	public static WordData GetWordData()
	{
		return wordData;
	}


	/// <summary>
	/// Each text array is parallel to the VOICE array below it, and entries at the same index
	/// belong together. Both arrays must keep the same length and order, or a draw can pair the
	/// wrong clip or index past the end of the voice array. Environment.NewLine splits a line into
	/// two rows of text.
	/// </summary>
	private static readonly string[] TOURNAMENT_START = {
		"大会が始まったね！" + System.Environment.NewLine + "目指すは優勝！",
		"大会開始！" + System.Environment.NewLine + "頑張ってね！",
		"自分を信じて、" + System.Environment.NewLine +"頑張っていこう！",
		"大会開始！" + System.Environment.NewLine + "わくわくするね！",
		"大会が始まるよ！" + System.Environment.NewLine
			+ "ファイト、オー！"
	};

	/// <summary>
	/// Voice clips in the same order as TOURNAMENT_START.
	/// </summary>
	private static readonly AudioManager.VOICE_GIRL_INDEX[] TOURNAMENT_START_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_2,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_3,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_4,
	};

	private static readonly string[] MATCH_START = {
		"強そうだけど" + System.Environment.NewLine + "油断しないで！",
		"最後まで" + System.Environment.NewLine + "気を抜かないでね！",
		"大丈夫、" + System.Environment.NewLine + "勝てるよ！",
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] MATCH_START_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_2,
	};

	private static readonly string[] WIN = {
		"なんとか勝てたね！" + System.Environment.NewLine + "次も頑張ろう！",
		"絶好調！" + System.Environment.NewLine + "このまま目指せ優勝！",
		"この調子で頑張って！"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] WIN_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_2,
	};

	private static readonly string[] LOSE_REGRET = {
		"負けちゃったね・・・",
		"残念だったね・・・",
		"やられちゃった・・・",
		"うぅ、悔しい！",
		"終わっちゃった・・・"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] LOSE_REGRET_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_2,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_3,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_4,
	};

	private static readonly string[] LOSE_ENCOURAGE = {
		"また頑張ろうね！",
		"次は期待してるよ！",
		"みんなかっこよかった！"+ System.Environment.NewLine + "お疲れ様！",
		"これで終わりじゃないよ！" + System.Environment.NewLine + "次も頑張ろう！",
		"お疲れ様でした！"
			+ System.Environment.NewLine + "今日はゆっくり休んでね！"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] LOSE_ENCOURAGE_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_2,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_3,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_4,
	};

	private static readonly string[] VICTORY = {
		"優勝おめでとう！" + System.Environment.NewLine + "この調子で目指せ全国優勝！",
		"やったぁ！おめでとう！"
	};

	/// <summary>
	/// The second entry here and the second national entry share TOURNAMENT_VICTORY_2, while
	/// TOURNAMENT_VICTORY_1 is used only for national wins.
	/// </summary>
	private static readonly AudioManager.VOICE_GIRL_INDEX[] VICTORY_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_2,
	};

	private static readonly string[] VICTORY_NATIONAL_COMPE = {
		"全国大会優勝" + System.Environment.NewLine +"おめでとう！",
		"やったぁ！おめでとう！"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] VICTORY_NATIONAL_COMPE_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_2,
	};

	/// <summary>
	/// Shared by all callers and holds only the latest draw.
	/// </summary>
	private static WordData wordData;
	/// <summary>
	/// Index from the latest draw, used only between the two lines of each GetRandom method.
	/// </summary>
	private static int wordIndex;


	/// <summary>
	/// Text and voice of one draw, returned by value.
	/// </summary>
	public struct WordData
	{
		public string word;
		public AudioManager.VOICE_GIRL_INDEX voice;

		public WordData(string _word, AudioManager.VOICE_GIRL_INDEX _voice)
		{
			word = _word;
			voice = _voice;
		}
	}
}
