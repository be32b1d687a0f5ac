/*
 * Holds fixed lookup tables and a few conversions over them. These cover unlock descriptions by
 * item, uniform or formation number, the prefecture-to-region map, layer numbers by name and CPU
 * item rarities by strength. The prefecture helpers use one index both for
 * OnlineUserData.AddressList and for PREFECTURE_REGION. GetRandomCpuItem draws from
 * ItemListManager's items, so its result depends on that data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームのデータ表（レア度、ポジション、AI、解放条件、都道府県名）
/// </summary>
public static class GameDataParams
{
	/// <summary>レア度（星の数−1）。NONEはアイテム0「なし」だけ</summary>
	public enum Rarity { NONE = -1, NORMAL, RARE, SUPER_RARE }
	/// <summary>ポジション</summary>
	public enum PositionType { GK, DF, MF, FW }
	/// <summary>AIの強さ（GameSaveData.CpuStrenghtと同じ番号）</summary>
	public enum AiStrength { VERY_WEAK, WEAK, COMMON, STRONG, VERY_STRONG }
	/// <summary>AIの戦術（OnlineUserData.TacticsListの並び）</summary>
	public enum AiTacticsType { BALANCE, ATTACK, DEFENSE, TECHNIQUE }

	/// <summary>報酬で解放されるアイテムと解放条件（先頭のキーが全国大会優勝の報酬）</summary>
	public static Dictionary<int, string> ITEM_REWORD_UNLOCK_DESC = new Dictionary<int, string> {
		{ 20, "トーナメントの全国大会で\n優勝すると獲得できます" },
		{ 18, "全国遠征の週間勝利数ランキングで\n上位に入ると獲得できます" },
		{ 19, "全国遠征の週間得点ランキングで\n上位に入ると獲得できます" },
	};
	/// <summary>全国遠征で解放されるユニフォーム</summary>
	public static Dictionary<int, string> UNIFORM_UNLOCK_DESC = new Dictionary<int, string>();
	/// <summary>1VS1対戦で解放されるユニフォーム</summary>
	public static Dictionary<int, string> UNIFORM_1VS1_UNLOCK_DESC = new Dictionary<int, string>();
	/// <summary>トーナメントで解放されるユニフォーム</summary>
	public static Dictionary<int, string> UNIFORM_TOURNAMENT_UNLOCK_DESC = new Dictionary<int, string> {
		{ 37, "トーナメントの全国大会で\n1回優勝すると解放されます" },
		{ 38, "トーナメントの全国大会で\n3回優勝すると解放されます" },
	};
	/// <summary>ユニフォーム解放に必要な全国大会の優勝回数</summary>
	public static Dictionary<int, int> UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM = new Dictionary<int, int> { { 37, 1 }, { 38, 3 } };
	/// <summary>全国遠征で解放されるフォーメーション</summary>
	public static Dictionary<int, string> FORMATION_UNLOCK_DESC = new Dictionary<int, string>();
	/// <summary>トーナメントで解放されるフォーメーション</summary>
	public static Dictionary<int, string> FORMATION_TOURNAMENT_UNLOCK_DESC = new Dictionary<int, string>();

	/// <summary>CPUの強さごとのアイテムのレア度候補</summary>
	static readonly Rarity[][] CPU_ITEM_RARITY = {
		new[] { Rarity.NONE }, new[] { Rarity.NORMAL }, new[] { Rarity.NORMAL, Rarity.RARE },
		new[] { Rarity.RARE, Rarity.SUPER_RARE }, new[] { Rarity.SUPER_RARE },
	};
	/// <summary>都道府県番号（OnlineUserData.AddressList）ごとの地方番号</summary>
	static readonly int[] PREFECTURE_REGION = {
		0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 3, 4,
		4, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 6, 6, 6, 6, 7, 7, 7, 7, 7, 7, 7, 7,
	};
	/// <summary>
	/// Indexed by the values stored in PREFECTURE_REGION.
	/// </summary>
	static readonly string[] REGION_NAME = { "北海道", "東北", "関東", "中部", "近畿", "中国", "四国", "九州" };
	/// <summary>レイヤー番号</summary>
	static readonly Dictionary<string, int> LAYER_NO = new Dictionary<string, int> { { "Default", 0 }, { "Character", 8 }, { "Keeper", 9 } };

	/// <summary>
	/// 都道府県の正式名（東京→東京都）
	/// </summary>
	public static string GetPrefecturalFullName(int _pref)
	{
		string name = OnlineUserData.AddressList[_pref];
		// Four names get special suffixes and every other name gets 県. For example, "東京" becomes
		// "東京都" and "大阪" becomes "大阪府".
		return name == "北海道" ? name : name == "東京" ? name + "都" : (name == "大阪" || name == "京都") ? name + "府" : name + "県";
	}

	/// <summary>
	/// 都道府県が属する地方の名前
	/// </summary>
	public static string GetRegionalName(int _pref)
	{
		// Two lookups: prefecture number to region number, then region number to name; a number
		// outside either table throws.
		return REGION_NAME[PREFECTURE_REGION[_pref]];
	}

	/// <summary>
	/// レイヤー名からレイヤー番号
	/// </summary>
	public static int ConvertLayerNo(string _name)
	{
		// An unknown name throws KeyNotFoundException instead of giving a default.
		return LAYER_NO[_name];
	}

	/// <summary>
	/// CPUが使うアイテムを強さに応じて決める
	/// </summary>
	public static int[] GetRandomCpuItem(int _cpuNum, int _cpuStrength)
	{
		// Strength is clamped, so values below 0 use the first row and values above 4 use the last
		// row.
		Rarity[] rarity = CPU_ITEM_RARITY[Mathf.Clamp(_cpuStrength, 0, CPU_ITEM_RARITY.Length - 1)];
		ItemListManager list = SingletonCustom<ItemListManager>.Instance;
		int[] result = new int[_cpuNum];
		for (int i = 0; i < _cpuNum; i++)
		{
			// Each CPU draws a rarity evenly from its row; for example, strength 2 gives NORMAL or
			// RARE at 1/2 each.
			Rarity r = rarity[Random.Range(0, rarity.Length)];
			List<int> candidate = new List<int>();
			for (int no = 0; no < list.GetNum(); no++)
			{
				if (list.GetData(no).rarity == r) candidate.Add(no);
			}
			// An item of the drawn rarity is then picked evenly. If no item has that rarity, the
			// list is empty and this index throws.
			result[i] = candidate[Random.Range(0, candidate.Count)];
		}
		return result;
	}
}
