using UnityEngine;

/// <summary>
/// 1対1対戦（ヘディングサッカー）の結果
/// </summary>
public class ResultManager_Head : MonoBehaviour
{
	/// <summary>対戦シーンからメインシーンへ戻った時に 1（ランダムマッチ画面から再開する）</summary>
	public const string SCENE_LOAD_RANDOM_MATCH = "SCENE_LOAD_RANDOM_MATCH";
}
