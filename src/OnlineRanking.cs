/*
 * Requests the weekly win ranking when shown and lists it. The callback keeps the rows in
 * mRankArray, which ClickRow indexes, so rows only open after a successful reply.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 全国遠征の週間ランキング（今週の勝利数の順）。行を押すとその学校の詳細を開く
/// </summary>
public class OnlineRanking : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro rankingText;
	[SerializeField, Header("集計期間")]
	private TextMeshPro termText;
	[SerializeField]
	private UserSchoolDetailsDialog schoolDetailsDialog;

	/// <summary>
	/// Empty until the ranking arrives, so ClickRow ignores every row before then.
	/// </summary>
	private NiftyNetwork.RankData[] mRankArray = new NiftyNetwork.RankData[0];

	private Scene_Online Scene { get { return GetComponentInParent<Scene_Online>(); } }

	public void Show() {
		gameObject.SetActive(true);
		Scene.StateType = Scene_Online.STATE_TYPE.RANKING;
		// Cleared first so each Show starts a fresh list.
		rankingText.text = string.Empty;
		SingletonCustom<NiftyNetwork>.Instance.CallGetWeeklyRanking(NiftyNetwork.RANKING_KIND.WIN, false, (data) => {
			if (data.result == NiftyNetwork.RESULT.FALSE) {
				Scene.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
				return;
			}
			mRankArray = data.dailyRanking.rankArray;
			// The end date is shown one day earlier; for example, a start of 6/3 and an end of
			// 6/10 read 6/3～6/9.
			termText.text = data.dailyRanking.startDate.ToString("M/d") + "～" + data.dailyRanking.endDate.AddDays(-1).ToString("M/d");
			for (int i = 0; i < mRankArray.Length; i++) {
				NiftyNetwork.WeeklyData week = mRankArray[i].weeklyData;
				rankingText.text += mRankArray[i].rank + "位 " + mRankArray[i].schoolData.schoolName + " " + week.weeklyWin + "勝" + week.weeklyLose + "敗" + week.weeklyDraw + "分\n";
			}
		});
	}

	public void Hide(float _time = 0.5f) {
		gameObject.SetActive(false);
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}

	/// <summary>
	/// 戻る（登録済みならメイン、未登録ならタイトル）
	/// </summary>
	public void ClickReturn() {
		if (PlayerPrefs.GetInt(NiftyNetwork.DEFINE_SIGN_UP, 0) == 1) {
			Scene.ToMain();
		} else {
			Scene.ToTitle();
		}
	}

	/// <summary>
	/// 行の学校の詳細（学校を対戦相手の枠に写して開く）
	/// </summary>
	public void ClickRow(int _no) {
		if (_no >= mRankArray.Length) return;
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		NiftyNetwork.UserData school = mRankArray[_no].schoolData;
		// This overwrites BATTLE_OPPONENT 0, the next-opponent slot, which the dialog then reads.
		SchoolData.RestoreServerDatas(0, school.schoolName, school.uniformNo, school.formationNo, school.teamData, school.foundationDay, school.address, school.tactics,
			school.totalWin, school.totalLose, school.totalDraw, SchoolData.DataType.BATTLE_OPPONENT);
		schoolDetailsDialog.OpenDialog(0, SchoolData.DataType.BATTLE_OPPONENT);
	}
}
