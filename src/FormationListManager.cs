/*
 * Builds every formation's eleven positions from its name the first time any formation is
 * requested, then caches all of them. The numbers in a name give how many players stand in each
 * row, starting at the defensive row. GetPlayerData returns the cached array itself, not a copy.
 */
using UnityEngine;

/// <summary>
/// フォーメーションの一覧。選手の配置は名前（DF-MF-FWの人数）から決まる
/// </summary>
public class FormationListManager : SingletonCustom<FormationListManager>
{
	/// <summary>フォーメーションのデータ</summary>
	public class FormationData
	{
		public string name;
		/// <summary>11人分（0番がGK）</summary>
		public PlayerData[] playerData;
	}

	/// <summary>フォーメーション名（0〜3は最初から持っている分）</summary>
	static readonly string[] FORMATION_NAME = { "4-4-2", "4-3-3", "3-5-2", "4-5-1", "3-4-3", "5-3-2", "4-2-3-1", "4-1-4-1", "3-4-2-1", "5-4-1" };

	FormationData[] datas;
	int[] selectOrder;

	/// <summary>
	/// フォーメーション数
	/// </summary>
	public int GetNum()
	{
		return FORMATION_NAME.Length;
	}

	/// <summary>
	/// 選択画面での並び順（フォーメーション番号の配列）
	/// </summary>
	public int[] GetSelectFormationOrder()
	{
		if (selectOrder == null)
		{
			selectOrder = new int[GetNum()];
			for (int i = 0; i < selectOrder.Length; i++) selectOrder[i] = i;
		}
		return selectOrder;
	}

	/// <summary>
	/// フォーメーション名
	/// </summary>
	public string GetName(int _no)
	{
		return FORMATION_NAME[_no];
	}

	/// <summary>
	/// フォーメーションのデータ
	/// </summary>
	public FormationData GetData(int _no)
	{
		if (datas == null)
		{
			datas = new FormationData[GetNum()];
			for (int i = 0; i < datas.Length; i++) datas[i] = CreateData(FORMATION_NAME[i]);
		}
		return datas[_no];
	}

	/// <summary>
	/// 選手の配置（11人分）
	/// </summary>
	public PlayerData[] GetPlayerData(int _no)
	{
		return GetData(_no).playerData;
	}

	/// <summary>
	/// 名前からデータを作る。GKは手前中央、各列は奥へ等間隔、列の中は横に等間隔。最初の列がDF、最後の列がFW、間がMF
	/// </summary>
	static FormationData CreateData(string _name)
	{
		string[] line = _name.Split('-');
		FormationData data = new FormationData { name = _name, playerData = new PlayerData[11] };
		data.playerData[0] = new PlayerData { posType = GameDataParams.PositionType.GK, pos = new Vector2(0.5f, 0.06f) };
		int index = 1;
		for (int i = 0; i < line.Length; i++)
		{
			int num = int.Parse(line[i]);
			// The first row is DF and the last is FW; any rows between are MF, so "4-2-3-1" has
			// two MF rows.
			GameDataParams.PositionType type = i == 0 ? GameDataParams.PositionType.DF : i == line.Length - 1 ? GameDataParams.PositionType.FW : GameDataParams.PositionType.MF;
			for (int j = 0; j < num; j++)
			{
				// x spreads a row evenly across the width, and y spreads the rows evenly from 0.25
				// to 0.85. For example, "4-4-2" puts DF at x 0.2 to 0.8 with y 0.25, MF at y 0.55,
				// and FW at x 1/3 and 2/3 with y 0.85, filling 1 + 4 + 4 + 2 = 11 slots.
				data.playerData[index++] = new PlayerData { posType = type, pos = new Vector2((j + 1f) / (num + 1f), 0.25f + 0.6f * i / (line.Length - 1)) };
			}
		}
		return data;
	}
}
