/*
 * Shows the 1v1 result and stores it with a return flag in PlayerPrefs. After RETURN_TIME it
 * disconnects from Photon and loads the main scene.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// 1対1対戦（ヘディングサッカー）の結果
/// </summary>
public class ResultManager_Head : MonoBehaviour
{
	/// <summary>対戦シーンからメインシーンへ戻った時に 1（ランダムマッチ画面から再開する）</summary>
	public const string SCENE_LOAD_RANDOM_MATCH = "SCENE_LOAD_RANDOM_MATCH";
	/// <summary>結果を見せてからメインシーンへ戻るまでの秒数</summary>
	private const float RETURN_TIME = 3f;
	/// <summary>結果ごとの文言</summary>
	private static readonly string[] RESULT_TEXT = { "WIN", "LOSE", "DRAW" };

	[SerializeField]
	private TextMeshProUGUI resultText;

	/// <summary>結果を表示し、ランダムマッチ画面が読む結果を書いてメインシーンへ戻る</summary>
	public void Open(Scene_RandomMatch.RESULT _result)
	{
		// The result's enum value indexes RESULT_TEXT, so its order must be WIN, LOSE, DRAW.
		resultText.text = RESULT_TEXT[(int)_result];
		PlayerPrefs.SetInt(Scene_RandomMatch.DEFINE_BATTLE_RESULT_HEAD, (int)_result);
		PlayerPrefs.SetInt(SCENE_LOAD_RANDOM_MATCH, 1);
		// Saved before the delayed load so the main scene can read it.
		PlayerPrefs.Save();
		Invoke("ReturnMain", RETURN_TIME);
	}

	private void ReturnMain()
	{
		PhotonNetwork.Disconnect();
		PhotonNetwork.LoadLevel("Scene_Main");
	}
}
