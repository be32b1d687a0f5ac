/*
 * Runs the online main screen. Show logs in and shows the record. ClickFindRival fills the rival
 * text. ClickBattle copies the rival into the battle-opponent slot and leaves for the match.
 * Before leaving, a PlayerPrefs flag is set, so the next Show after returning also runs
 * ShowResult. ShowResult counts achievement progress and opens the result dialog. mFindRival holds
 * the found rival and blocks a new search, the profile and the ranking until ClickCancel clears
 * it.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 全国遠征のメイン（戦績、対戦相手探し、対戦、戻ってきた時の結果と称号）
/// </summary>
public class OnlineMain : MonoBehaviour
{
	/// <summary>対戦に出て、まだ結果を出していないか</summary>
	private const string DEFINE_BATTLE = "DEFINE_BATTLE";
	/// <summary>対戦結果（ResultManager が書く。WIN, LOSE, DRAW）</summary>
	private const string DEFINE_BATTLE_RESULT = "DEFINE_BATTLE_RESULT";
	/// <summary>称号が開く試合数・勝利数・敗北数（段ごと）</summary>
	private static readonly int[] ACHIEVE_BATTLE_NUM = { 10, 20, 50, 100, 200, 500, 1000, 3000, 5000 };
	private static readonly int[] ACHIEVE_BATTLE_WIN = { 10, 30, 60, 100, 300, 600, 777, 1000, 1500, 3000, 5000 };
	private static readonly int[] ACHIEVE_BATTLE_LOSE = { 10, 30, 60, 100, 300, 600, 1000 };

	[SerializeField]
	private TextMeshPro recordText;
	[SerializeField]
	private TextMeshPro rivalText;
	[SerializeField, Header("対戦相手を探しています")]
	private OnlineAccessDialog accessDialog;

	/// <summary>
	/// True from a successful search until ClickCancel or the next Show.
	/// </summary>
	private bool mFindRival;

	private Scene_Online Scene { get { return GetComponentInParent<Scene_Online>(); } }
	private NiftyNetwork Network { get { return SingletonCustom<NiftyNetwork>.Instance; } }

	/// <summary>
	/// 表示（ログインして戦績を出し、対戦から戻ったなら結果を出す）
	/// </summary>
	public void Show() {
		gameObject.SetActive(true);
		Scene.StateType = Scene_Online.STATE_TYPE.MAIN;
		mFindRival = false;
		rivalText.text = string.Empty;
		Network.CallLogin((data) => {
			if (data.result == NiftyNetwork.RESULT.FALSE) {
				Scene.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
				return;
			}
			recordText.text = Record();
			// The flag lives in PlayerPrefs, so it survives the scene change to and from the
			// battle.
			if (PlayerPrefs.GetInt(DEFINE_BATTLE, 0) == 1) {
				ShowResult();
			}
		});
	}

	public void Hide(float _time = 0.5f) {
		accessDialog.Hide();
		gameObject.SetActive(false);
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}

	/// <summary>
	/// 対戦相手が見つかっているか（見つかったら戻るでタイトルへ行かない）
	/// </summary>
	public bool IsEndFindRival() {
		return mFindRival;
	}

	/// <summary>
	/// 対戦相手を探す
	/// </summary>
	public void ClickFindRival() {
		// Prevents overlapping requests and a second search while a rival is held.
		if (Network.GetAccessFlg() || mFindRival) return;
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		accessDialog.Show();
		Network.CallFindRival((data) => {
			if (data.result == NiftyNetwork.RESULT.FALSE) {
				accessDialog.Hide();
				Scene.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
				return;
			}
			NiftyNetwork.UserData rival = Network.rivalData;
			mFindRival = true;
			accessDialog.Show(true);
			// achieve1, achieveLink and achieve2 index OnlineUserData tables to build the rival's
			// title line.
			rivalText.text = rival.schoolName + "（" + OnlineUserData.AddressList[rival.address] + "）\n"
				+ OnlineUserData.AchiveList[rival.achieve1, 0] + OnlineUserData.AchiveLinkList[rival.achieveLink] + OnlineUserData.AchiveList[rival.achieve2, 0] + "\n"
				+ rival.totalWin + "勝" + rival.totalLose + "敗" + rival.totalDraw + "分";
		});
	}

	/// <summary>
	/// 見つかった相手と対戦する（相手を対戦相手の枠に入れて試合へ）
	/// </summary>
	public void ClickBattle() {
		if (!mFindRival) return;
		NiftyNetwork.UserData rival = Network.rivalData;
		SchoolData.RestoreServerDatas(0, rival.schoolName, rival.uniformNo, rival.formationNo, rival.teamData, rival.foundationDay, rival.address, rival.tactics,
			rival.totalWin, rival.totalLose, rival.totalDraw, SchoolData.DataType.BATTLE_OPPONENT);
		// Set before leaving, so the result is shown when this screen is shown again.
		PlayerPrefs.SetInt(DEFINE_BATTLE, 1);
		Scene.ToBattle();
	}

	/// <summary>
	/// 見つかった相手をやめる
	/// </summary>
	public void ClickCancel() {
		mFindRival = false;
		rivalText.text = string.Empty;
		accessDialog.Hide();
	}

	public void ClickProfile() {
		if (mFindRival) return;
		Scene.ToProfile();
	}

	public void ClickRanking() {
		if (mFindRival) return;
		Scene.ToRanking();
	}

	/// <summary>
	/// 対戦の結果を出し、試合数・勝敗の称号を数える
	/// </summary>
	private void ShowResult() {
		// The flag is cleared first so the result is shown only once.
		PlayerPrefs.SetInt(DEFINE_BATTLE, 0);
		OnlineUserData.LoadNewAchieve();
		// A missing result key reads as 0, which is WIN.
		NiftyNetwork.BATTLE_RESULT result = (NiftyNetwork.BATTLE_RESULT)PlayerPrefs.GetInt(DEFINE_BATTLE_RESULT, 0);
		// Every battle counts toward the battle total; only wins and losses have their own
		// counters, so a draw adds to the total alone.
		CountAchieve(OnlineUserData.ACHIEVE_TYPE.ONLINE_BATTLE_NUM, ACHIEVE_BATTLE_NUM);
		if (result == NiftyNetwork.BATTLE_RESULT.WIN) {
			CountAchieve(OnlineUserData.ACHIEVE_TYPE.ONLINE_BATTLE_WIN, ACHIEVE_BATTLE_WIN);
		} else if (result == NiftyNetwork.BATTLE_RESULT.LOSE) {
			CountAchieve(OnlineUserData.ACHIEVE_TYPE.ONLINE_BATTLE_LOSE, ACHIEVE_BATTLE_LOSE);
		}
		// Load and Save bracket all the counter updates.
		OnlineUserData.SaveNewAchieve();
		Scene.battleDialog.Show(result, "vs " + Network.rivalData.schoolName + "\n" + Record());
	}

	private static void CountAchieve(OnlineUserData.ACHIEVE_TYPE _type, int[] _border) {
		OnlineUserData.PlusAchieveInt(_type);
		// The loop opens each tier whose threshold is reached and stops at the first one that is
		// not, so the thresholds must be ascending. Example: a battle count of 20 opens tiers 0
		// and 1 and stops at 50.
		for (int i = 0; i < _border.Length && OnlineUserData.GetAchieveInt(_type) >= _border[i]; i++) {
			OnlineUserData.OpenAchieveType(_type, i);
		}
	}

	private string Record() {
		NiftyNetwork.UserData my = Network.myData;
		// Lifetime wins, losses and draws, followed by this week's wins and losses only.
		return my.schoolName + "　通算 " + my.totalWin + "勝" + my.totalLose + "敗" + my.totalDraw + "分　今週 " + Network.myWeeklyData.weeklyWin + "勝" + Network.myWeeklyData.weeklyLose + "敗";
	}
}
