/*
 * Shows the reward dialog after a tournament, or its help version, filling in the reward points
 * and the national victory count. Open picks the dialog from the tournament type and the help
 * flag. After a national win it may also show a page button that leads to uniform-unlock pages,
 * and it records in PlayerPrefs which pages were shown so each appears once. ClickPageChange steps
 * through those pages, and the close callback set in Awake hides the light and the page button.
 */
using UnityEngine;
using System;
using TMPro;

public class TournamentRewardDialog : SimpleDialogBase
{
	/// <summary>
	/// Open indexes this by the integer value of TournamentType, so its order must follow that
	/// enum.
	/// </summary>
	public static readonly int[] REWARD_POINT = {
		1000, 1500, 3000
	};

	[Serializable]
	public struct PageObj{
		public GameObject[] page;
	}

	[SerializeField, Header("ページオブジェクト")]
	PageObj[] pageObjList;
	[SerializeField, Header("ダイアログリスト")]
	GameObject[] dialogList;
	[SerializeField, Header("light")]
	Light light;
	[SerializeField, Header("ページ切り替えタッチ")]
	GameObject pageChange;
	int pageNo;
	[SerializeField, Header("ポイントテキスト")]
	TextMeshPro[] pointText;
	[SerializeField, Header("全国大会優勝回数")]
	TextMeshPro[] tournamentVictoryNumText;
	bool isHelp;
	string PREF_UNIFORM_GET_DIALOG = "PREF_UNIFORM_GET_DIALOG";

	/// <summary>
	/// Stores a flag under a per-uniform key, for example PREF_UNIFORM_GET_DIALOG_37 for uniform
	/// 37.
	/// </summary>
	private void SetUniformGetDialog( int _uniformNo ) {
		PlayerPrefs.SetInt (PREF_UNIFORM_GET_DIALOG + "_" + _uniformNo, 1);
	}

	private bool IsUniformGetDialog( int _uniformNo ) {
		return PlayerPrefs.GetInt(PREF_UNIFORM_GET_DIALOG + "_" + _uniformNo, 0) == 1;
	}

	void Awake()
	{
		OnCloseComplete = CloseComp;
	}

	public void Open( GameSaveData.TournamentType _type, bool _help  )
	{
		isHelp = _help;
		pageNo = 0;
		// Prefectural and regional tournaments share dialog 0 for help and dialog 2 for results;
		// national tournaments use 1 and 3.
		switch (_type) {
		case GameSaveData.TournamentType.PREFECTURAL_COMPE:
			if (isHelp) {
				SetDialog (dialogList [0]);
			} else {
				SetDialog (dialogList [2]);
			}
			break;
		case GameSaveData.TournamentType.REGIONAL_COMPE:
			if (isHelp) {
				SetDialog (dialogList [0]);
			} else {
				SetDialog (dialogList [2]);
			}
			break;
		case GameSaveData.TournamentType.NATIONAL_COMPE:
			if (isHelp) {
				SetDialog (dialogList [1]);
				// Only national help has extra pages, so only that case shows the page button
				// here.
				pageChange.SetActive (true);
			} else {
				SetDialog (dialogList [3]);
				// Uniform 37 is checked first; if both thresholds are newly met, 38's page follows
				// 37's in ClickPageChange.
				if (GameSaveData.GetTournamentVictoryNum (GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM [37] && !IsUniformGetDialog (37)) {
					SetUniformGetDialog (37);
					pageNo = 0;
					pageChange.SetActive (true);
				} else if (GameSaveData.GetTournamentVictoryNum (GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM [38] && !IsUniformGetDialog (38)) {
					// pageNo 1 makes the first click show uniform 38's page directly.
					pageNo = 1;
					SetUniformGetDialog (38);
					pageChange.SetActive (true);
				}
			}
			break;
		}

		for (int i = 0; i < pointText.Length; i++) {
			pointText [i].text = REWARD_POINT [(int)_type] + "P";
		}

		light.gameObject.SetActive (true);
		for (int i = 0; i < tournamentVictoryNumText.Length; i++) {
			tournamentVictoryNumText[i].text = GameSaveData.GetTournamentVictoryNum (GameSaveData.TournamentType.NATIONAL_COMPE) + "回";
		}
		Open ();
	}

	public void CloseComp()
	{
		light.gameObject.SetActive (false);
		pageChange.SetActive (false);
	}

	public void ClickPageChange( )
	{
		// Clicks during the dialog's open or close animation are ignored.
		if( IsDialogAnimation ){
			return;
		}
		if (isHelp) {
			GetDialog ().SetActive (false);
			// Help pages from pageObjList[0] are shown in order, and the button hides after the
			// last one; with three pages, that is after the third click.
			SetDialog( pageObjList[0].page [pageNo]);
			pageObjList [0].page [pageNo].transform.SetLocalScale (1.0f, 1.0f, 1.0f);
			GetDialog ().SetActive (true);
			pageNo++;

			if (pageNo >= pageObjList [0].page.Length) {
				pageChange.SetActive (false);
			}
		} else {
			if( pageChange.activeSelf ){
				if (pageNo == 0) {
					GetDialog ().SetActive (false);
					SetDialog (pageObjList [1].page [0]);
					pageObjList [1].page [0].transform.SetLocalScale (1.0f, 1.0f, 1.0f);
					GetDialog ().SetActive (true);

					// After uniform 37's page, the button stays for 38's page only if the count
					// also meets 38's threshold; otherwise paging ends.
					if (GameSaveData.GetTournamentVictoryNum (GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM [38]) {
						pageNo++;
					} else {
						pageChange.SetActive (false);
					}
				} else {
					GetDialog ().SetActive (false);
					SetDialog (pageObjList [1].page [1]);
					pageObjList [1].page [1].transform.SetLocalScale (1.0f, 1.0f, 1.0f);
					GetDialog ().SetActive (true);
					// Marks 38 as shown here as well, which covers the path that reached it
					// through 37's page.
					SetUniformGetDialog (38);
					pageChange.SetActive (false);
				}
			}
		}
	}
}
