using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニフォームの一覧。マテリアルは Resources の "Uniform/uniform_NN"（GKは "_gk" 付き）
/// </summary>
public class UniformListManager : SingletonCustom<UniformListManager>
{
	/// <summary>ユニフォーム数（0〜3は最初から持っている分、68以降はコラボ）</summary>
	const int UNIFORM_NUM = 79;
	/// <summary>髪を描かない（頭まで覆う）ユニフォーム</summary>
	static readonly HashSet<int> NONE_HAIR = new HashSet<int>();

	int[] selectOrder;

	/// <summary>
	/// ユニフォーム数
	/// </summary>
	public int GetNum()
	{
		return UNIFORM_NUM;
	}

	/// <summary>
	/// 選択画面での並び順（ユニフォーム番号の配列）
	/// </summary>
	public int[] GetSelectuniformOrder()
	{
		if (selectOrder == null)
		{
			selectOrder = new int[UNIFORM_NUM];
			for (int i = 0; i < UNIFORM_NUM; i++) selectOrder[i] = i;
		}
		return selectOrder;
	}

	/// <summary>
	/// ユニフォームのマテリアル
	/// </summary>
	public Material GetMaterial(int _uniformNo, bool _isGK = false)
	{
		return Resources.Load<Material>("Uniform/uniform_" + _uniformNo.ToString("00") + (_isGK ? "_gk" : ""));
	}

	/// <summary>
	/// チームの髪のマテリアル
	/// </summary>
	public Material GetHairMaterial(int _teamNo)
	{
		return Resources.Load<Material>("Uniform/hair_" + _teamNo);
	}

	/// <summary>
	/// 髪を描かないユニフォームか
	/// </summary>
	public bool CheckNoneHair(int _uniformNo)
	{
		return NONE_HAIR.Contains(_uniformNo);
	}
}
