/*
 * Shows one formation's eleven player markers on a field and reports how many copies of it the
 * save data holds and how many are still free. The scene calls SetFormationNo with a formation
 * number and the number the current user already uses. That call redraws the markers from
 * FormationListManager, then reads the use and hold counts from GameSaveData and writes them to
 * the two texts. NotRestOfNum later uses those stored counts to report whether no copy is left.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////

// フォーメーション選択処理マネージャー
public class FormationSelectManager : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 変数
	////////////////////////////////////////////////////////////////////////////////////////////////////
	private int selectFormationNo = 0;

	[SerializeField]
	[Header("フォーメーション所持数")]
	private TMPro.TextMeshPro formationHaveNumText = null;

	[SerializeField]
	[Header("フォーメーション使用可能数")]
	private TMPro.TextMeshPro formationCanUseNumText = null;

	[SerializeField]
	[Header("フィールド左下アンカー")]
	private Transform fieldLowerLeftAnchor = null;

	[SerializeField]
	[Header("フィールド右上アンカー")]
	private Transform fieldUpperRightAnchor = null;

	[SerializeField]
	[Header("選手のオブジェクト")]
	private tk2dSprite[] playerObj = null;

	/// <summary>
	/// Use count read from GameSaveData, lowered by one when the shown formation is the caller's
	/// own, so it counts only other users.
	/// </summary>
	private int formationUseNum = 0;

	private int formationHaveNum = 0;

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 関数
	////////////////////////////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////
	// データをセットする
	////////////////////////////////////
	public void SetFormationNo(int _no, int _nowUerNo)
	{
		selectFormationNo = _no;

		ShowFormation();

		formationUseNum = GameSaveData.GetFormationUseNumList(_no);

		// プレイヤーが使用している場合は減らす
		if(_nowUerNo == _no)
		{
			// Example: 3 held and 2 in use, one of them this user's, gives a use count of 1, so
			// the free text reads 3 - 1 = 2.
			formationUseNum--;
		}
		formationHaveNum = GameSaveData.GetFormationHaveNum(_no);
		formationHaveNumText.text = formationHaveNum.ToString();
		formationCanUseNumText.text = (formationHaveNum - formationUseNum).ToString();
	}

	////////////////////////////////////
	// フォーメーションを表示する
	////////////////////////////////////
	private void ShowFormation()
	{
		PlayerData[] playerData = SingletonCustom<FormationListManager>.Instance.GetPlayerData(selectFormationNo);

		// The loop is fixed at eleven, so GetPlayerData's result and playerObj must each hold at
		// least eleven entries. A position type other than the four below keeps the marker's
		// previous sprite.
		for(int i = 0;i < 11;i++)
		{
			// 選手ポジションごとに絵を変えてる
			if(playerData[i].posType == GameDataParams.PositionType.GK)
			{
				playerObj[i].SetSprite("formation_player_gk_s");
			}
			else if(playerData[i].posType == GameDataParams.PositionType.DF)
			{
				playerObj[i].SetSprite("formation_player_df_s");
			}
			else if(playerData[i].posType == GameDataParams.PositionType.MF)
			{
				playerObj[i].SetSprite("formation_player_mf_s");
			}
			else if(playerData[i].posType == GameDataParams.PositionType.FW)
			{
				playerObj[i].SetSprite("formation_player_fw_s");
			}

			// pos is a fraction of the field: x = left + (right - left) * pos.x. With anchors at x
			// -100 and 100, a pos.x of 0.25 lands at -50; 0 and 1 land on the anchors.
			playerObj[i].transform.SetPositionX((fieldUpperRightAnchor.position.x - fieldLowerLeftAnchor.position.x) * playerData[i].pos.x + fieldLowerLeftAnchor.position.x);
			playerObj[i].transform.SetPositionY((fieldUpperRightAnchor.position.y - fieldLowerLeftAnchor.position.y) * playerData[i].pos.y + fieldLowerLeftAnchor.position.y);
		}
	}

	////////////////////////////////////
	// ゲット
	////////////////////////////////////
	public int GetSelectFormationNo()
	{
		return selectFormationNo;
	}

	////////////////////////////////////
	// 残り使用者がいるか
	////////////////////////////////////
	public bool NotRestOfNum()
	{
		// True when other users take every held copy, e.g. 2 held and 2 used elsewhere, and also
		// when none is held. It reads the counts from the last SetFormationNo call.
		return (formationUseNum) >= formationHaveNum;
	}
}
