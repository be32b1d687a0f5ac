/*
 * Holds static gacha data: four integer arrays grouped by rarity, and a table of name and comment
 * pairs stored as ERASER_SETTING values.
 */
using UnityEngine;

/// <summary>
/// ガチャの種類
/// </summary>
public class GachaSetting : MonoBehaviour {
	/// <summary>
	/// Between them, the four arrays contain each number from 0 to 21 exactly once; 0 to 21 are
	/// also the indices of the 22 entries in EraserTable.
	/// </summary>
	public static int[] Rare_0 = { 0, 1, 2, 3, 4, 5, 6, 7 };
	public static int[] Rare_1 = { 8, 9, 10, 13, 14, 15, 16 };
	public static int[] Rare_2 = { 11, 12, 17, 18 };
	public static int[] Rare_3 = { 19, 20, 21 };

	/// <summary>
	/// 22 entries, each holding a display name and a comment. The comments use \n to break lines.
	/// </summary>
	public static ERASER_SETTING[] EraserTable = new ERASER_SETTING[]
	{
		new ERASER_SETTING("ボールペン","ボールペンデビュー！\nでもやっぱり鉛筆の方が\n書きやすいかも？"),
		new ERASER_SETTING("サインペン","サインの練習中！\n夢は大きく！"),
		new ERASER_SETTING("色ペン","カチッ...カチッ...\nなんとなく押したくなる"),
		new ERASER_SETTING("3色ペン","3色使えるすごいやつ\n赤ばかりが減っていく..."),
		new ERASER_SETTING("蛍光ペン","赤の蛍光ペンに緑の下じき\nを被せてみよう！\n...文字が消えた！"),
		new ERASER_SETTING("インクペン","気がつくと転がって\nどこかにいってる"),
		new ERASER_SETTING("サインペン（太）","ごくぶと！\nこれで名前は書けるかな？"),
		new ERASER_SETTING("10色ペン","これさえあれば\nなんでも描ける気がする\n...気がするだけ"),
		new ERASER_SETTING("水玉ペン","雨の日はなんとなく\nこのペンを使ってる"),
		new ERASER_SETTING("かわいいペン","女の子の可愛いは\nペンから始まる"),
		new ERASER_SETTING("かっこいいペン","これさえあれば\n今日からモテモテ！"),
		new ERASER_SETTING("高級っぽいペン","値段なんて関係ない\n高級っぽければいいのだ"),
		new ERASER_SETTING("フェルトペン","油性でラクガキは\nやめよう！"),
		new ERASER_SETTING("サッカーペン","これさえあれば\nキミもサッカー好き！"),
		new ERASER_SETTING("ひよこペン","ピヨピヨ\nピヨピヨ\nピヨピ・・・"),
		new ERASER_SETTING("ケーキペン","今日のおやつは何だろう？\nきっとケーキだ！"),
		new ERASER_SETTING("ラーペン","ラーメン好きのあなたに\n送るペン"),
		new ERASER_SETTING("カラフルペン","こいつがあれば\n色鉛筆を忘れても\n大丈夫さ！"),
		new ERASER_SETTING("万年筆","ひとあし先に\n大人の仲間入り！"),
		new ERASER_SETTING("ドライバー","全力でかっとばせ！"),
		new ERASER_SETTING("アイアン","なんでもこなす秀才くん"),
		new ERASER_SETTING("パター","最後はやさしくホールイン"),
	};


	/// <summary>
	/// Plain value pair whose constructor fills both fields.
	/// </summary>
	public struct ERASER_SETTING
	{
		public string name;
		public string comment;

		public ERASER_SETTING( string name, string comment )
		{
			this.name = name;
			this.comment = comment;
		}
	}
}
