/*
 * Sets up both sides of a one-on-one match on wake. It fixes which slot the local player holds and
 * makes the other slot CPU-driven when the network room has no other player. It labels each slot
 * with the part of its stored name before the first separator. ReduceHavePoint charges the match
 * cost only in random-match mode.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// 1対1対戦（ヘディングサッカー）の管理：両プレイヤーの準備と、対戦に使うポイント
/// </summary>
public class HeadSoccerManager : MonoBehaviour
{
	/// <summary>マッチング画面から対戦に入ったか</summary>
	public static bool ONLINE_MODE = false;

	[SerializeField, Header("プレイヤー（0:PLAYER_1 左, 1:PLAYER_2 右）")]
	private PlayerBehavior[] players;
	[SerializeField, Header("プレイヤー名")]
	private TextMeshProUGUI[] nameText;

	private void Awake()
	{
		//ルームを通さずに始めた時はPLAYER_1
		if (Scene_RandomMatch.playerNum == Scene_RandomMatch.PLAYER_NUM.NONE)
		{
			Scene_RandomMatch.playerNum = Scene_RandomMatch.PLAYER_NUM.PLAYER_1;
		}
		//誰も入ってこなかったら相手はCPU
		bool cpu = PhotonNetwork.otherPlayers.Length == 0;
		string[] names = { Scene_RandomMatch.PLAYER1_NAME, Scene_RandomMatch.PLAYER2_NAME };
		for (int i = 0; i < players.Length; i++)
		{
			// Slot i is the local one when playerNum equals i + 1, so PLAYER_1 maps to index 0.
			bool mine = (int)Scene_RandomMatch.playerNum == i + 1;
			players[i].Setup(!mine && cpu);
			//名前は「学校名區称号區背番号」の学校名
			nameText[i].text = names[i].Split('區')[0];
		}
	}

	/// <summary>対戦に使うポイントを減らす（ランダムマッチのみ）</summary>
	public void ReduceHavePoint()
	{
		if (!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.RANDOM_MATCH)) return;
		GameSaveData.AddHavePoint(-Scene_RandomMatch.PLAY_POINT_1ON1, true);
	}
}
