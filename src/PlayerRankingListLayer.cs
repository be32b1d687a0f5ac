using UnityEngine;

/// <summary>
/// プレイヤーランキングのリスト（種類だけを外から使う）
/// </summary>
public class PlayerRankingListLayer : MonoBehaviour
{
	/// <summary>
	/// ランキングの種類（DEFINE_OPEN_RANKING に入れる値）
	/// </summary>
	public enum PlayerRankingCategory
	{
		NORMAL_100_RANKING,
	}
}
