/*
 * Edits the profile of the school in select slot 2 and registers or updates it on the server. Show
 * fills the m fields from server data once signed up, or from the saved OWN school otherwise. The
 * handlers change those fields and redraw through UpdateText, and each does nothing while
 * Interactable(false) is in force. ClickDecide sends one of two requests with a shared callback,
 * and only a non-FALSE result reaches Decided, which writes the local copies.
 */
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// 全国遠征のプロフィール（学校名・都道府県・作戦・称号）の登録と編集
/// 使う学校は選択枠2の自分の学校。決定で登録（登録済みなら更新）し、全国遠征のプロフィールへ写してメインへ
/// </summary>
public class OnlineProfile : MonoBehaviour
{
	/// <summary>都道府県の称号の先頭（北海道）</summary>
	private const int ACHIEVE_ADDRESS_BASE = 92;
	/// <summary>
	/// Own slots are 0 to 3; SchoolNo sends any higher choice back to 0.
	/// </summary>
	private const int OWN_SCHOOL_NUM = 4;

	[SerializeField]
	private TextMeshPro schoolNameText;
	[SerializeField, Header("学校名の入力欄")]
	private InputFieldCustom schoolNameInput;
	[SerializeField]
	private TextMeshPro addressText;
	[SerializeField]
	private TextMeshPro tacticsText;
	[SerializeField]
	private TextMeshPro achieveText;
	[SerializeField]
	private TextMeshPro recordText;
	[SerializeField, Header("称号一覧")]
	private TextMeshPro achieveListText;
	[SerializeField, Header("新しい称号のマーク")]
	private GameObject newAchieveIcon;

	/// <summary>
	/// Working copy of the profile; nothing is sent or saved before ClickDecide.
	/// </summary>
	private string mName;
	private int mAddress;
	private int mTactics;
	private int mAchieve1;
	private int mAchieve2;
	private int mAchieveLink;
	private bool mInteractable = true;

	private Scene_Online Scene { get { return GetComponentInParent<Scene_Online>(); } }
	private NiftyNetwork Network { get { return SingletonCustom<NiftyNetwork>.Instance; } }
	/// <summary>
	/// A missing key counts as not signed up.
	/// </summary>
	private bool IsSignUp { get { return PlayerPrefs.GetInt(NiftyNetwork.DEFINE_SIGN_UP, 0) == 1; } }

	public void Show() {
		gameObject.SetActive(true);
		Scene.StateType = Scene_Online.STATE_TYPE.PROFILE;
		mInteractable = true;
		schoolNameInput.OnInputComplete = InputName;
		if (IsSignUp) {
			NiftyNetwork.UserData my = Network.myData;
			mName = my.schoolName;
			mAddress = my.address;
			mTactics = my.tactics;
			mAchieve1 = my.achieve1;
			mAchieve2 = my.achieve2;
			mAchieveLink = my.achieveLink;
			recordText.text = "通算 " + my.totalWin + "勝" + my.totalLose + "敗" + my.totalDraw + "分　今週 " + Network.myWeeklyData.weeklyWin + "勝" + Network.myWeeklyData.weeklyLose + "敗";
		} else {
			// Before sign-up, the title and link fields are not reset and keep their current
			// values.
			mName = SchoolData.GetSchoolName(SchoolNo(), SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.OWN);
			mAddress = SchoolData.GetPrefectures(SchoolNo(), SchoolData.DataType.OWN);
			mTactics = SchoolData.GetTacticsType(SchoolNo(), SchoolData.DataType.OWN);
			recordText.text = "未登録";
		}
		OnlineUserData.LoadNewAchieve();
		achieveListText.text = string.Empty;
		UpdateText();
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
		if (IsSignUp) {
			Scene.ToMain();
		} else {
			Scene.ToTitle();
		}
	}

	/// <summary>
	/// ボタンを受け付けるか（ヘルプ表示中は止める）
	/// </summary>
	public void Interactable(bool _interactable) {
		mInteractable = _interactable;
	}

	public void InputName(string _name) {
		if (!mInteractable) return;
		mName = _name;
		UpdateText();
	}

	/// <summary>
	/// 都道府県を選ぶ（その県の称号が開く）
	/// </summary>
	public void ClickAddress(int _address) {
		if (!mInteractable) return;
		mAddress = _address;
		// The prefecture's title is ACHIEVE_ADDRESS_BASE + _address, so prefecture 12 opens title
		// 104, and the unlock is saved at once.
		OnlineUserData.OpenAchieve(ACHIEVE_ADDRESS_BASE + _address);
		OnlineUserData.SaveNewAchieve();
		UpdateText();
	}

	public void ClickTactics(int _tactics) {
		if (!mInteractable) return;
		mTactics = _tactics;
		UpdateText();
	}

	/// <summary>
	/// 称号を選ぶ（_slot 0 が前、1 が後ろ。開いている称号だけ）
	/// </summary>
	public void ClickAchieve(int _slot, int _index) {
		if (!mInteractable) return;
		// A locked title shows its second AchiveList column and leaves the selection unchanged.
		if (!OnlineUserData.CheckOpenAchieve(_index)) {
			SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "まだ選べない称号です" + System.Environment.NewLine + OnlineUserData.AchiveList[_index, 1]);
			return;
		}
		if (_slot == 0) {
			mAchieve1 = _index;
		} else {
			mAchieve2 = _index;
		}
		UpdateText();
	}

	public void ClickAchieveLink(int _link) {
		if (!mInteractable) return;
		mAchieveLink = _link;
		UpdateText();
	}

	/// <summary>
	/// 称号一覧を見る（新しい称号に印を付けて出し、見たので新しい印は消す）
	/// </summary>
	public void ClickAchieveList() {
		if (!mInteractable) return;
		// Counts unlocked titles over every row of AchiveList; for example, 30 of 120 rows reads
		// 称号 30/120.
		int open = Enumerable.Range(0, OnlineUserData.AchiveList.GetLength(0)).Count(OnlineUserData.CheckOpenAchieve);
		achieveListText.text = "称号 " + open + "/" + OnlineUserData.AchiveList.GetLength(0);
		foreach (int index in OnlineUserData.newAchieveList) {
			achieveListText.text += "\nNEW " + OnlineUserData.AchiveList[index, 0];
		}
		// The NEW lines are built before the marks are deleted, and the following UpdateText then
		// sees the cleared state for the icon.
		OnlineUserData.DeleteNewAchieve();
		UpdateText();
	}

	/// <summary>
	/// 全国遠征に行く学校を選ぶ（学校選択へ。選んだ学校が選択枠2に入り、ここへ戻る）
	/// </summary>
	public void ClickSelect() {
		if (!mInteractable) return;
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT);
	}

	/// <summary>
	/// 決定（学校名が空なら断る）
	/// </summary>
	public void ClickDecide() {
		// Returns before the sound while a network access is flagged, so a repeat press during a
		// request sends nothing.
		if (!mInteractable || Network.GetAccessFlg()) return;
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		if (string.IsNullOrEmpty(mName)) {
			SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "学校名を入力してください");
			return;
		}
		// Uniform, formation, ball and players come from the saved OWN school, not from the
		// profile fields.
		SchoolData.SchoolTeamData school = SchoolData.GetSchoolData(SchoolNo(), SchoolData.DataType.OWN);
		NiftyNetwork.CallBackData callBack = (data) => {
			if (data.result == NiftyNetwork.RESULT.FALSE) {
				Scene.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
				return;
			}
			Decided();
		};
		if (!IsSignUp) {
			// Foundation day is the server clock's date as the integer yyyyMMdd.
			Network.CallSignUp(mName, school.uniformNo, school.formationNo, TeamData(school), int.Parse(Network.GetClock().ToString("yyyyMMdd")), mAddress, mTactics,
				mAchieve1, mAchieve2, mAchieveLink, school.ballNo, (int)Application.platform, callBack);
		} else {
			// The cached myData is changed in place before CallUpdateUserData; ball number and
			// platform are only sent at sign-up.
			NiftyNetwork.UserData my = Network.myData;
			my.schoolName = mName;
			my.uniformNo = school.uniformNo;
			my.formationNo = school.formationNo;
			my.teamData = TeamData(school);
			my.address = mAddress;
			my.tactics = mTactics;
			my.achieve1 = mAchieve1;
			my.achieve2 = mAchieve2;
			my.achieveLink = mAchieveLink;
			Network.CallUpdateUserData(true, callBack);
		}
	}

	/// <summary>
	/// 登録できたら全国遠征のプロフィールへ写し、その学校に全国遠征中の印を付けて（ほかの学校は外す）メインへ
	/// </summary>
	private void Decided() {
		// Every own slot is rewritten and saved, so only the chosen school keeps the expedition
		// flag.
		for (int i = 0; i < OWN_SCHOOL_NUM; i++) {
			SchoolData.SetIsUseNationalExpedition(i, i == SchoolNo(), SchoolData.DataType.OWN, true);
		}
		// The school is copied first and then the name and prefecture are overwritten, so the
		// profile slot holds the edited values. These writes are not saved until PlayerPrefs.Save
		// below.
		SchoolData.SetSchoolData(SchoolNo(), SchoolData.DataType.OWN, 0, SchoolData.DataType.NETWORK_PROFILE, false);
		SchoolData.SetSchoolName(0, mName, SchoolData.DataType.NETWORK_PROFILE, false);
		SchoolData.SetPrefectures(0, mAddress, SchoolData.DataType.NETWORK_PROFILE);
		PlayerPrefs.SetInt("PREF_TEMP_ACHIEVE_1", mAchieve1);
		PlayerPrefs.SetInt("PREF_TEMP_ACHIEVE_2", mAchieve2);
		PlayerPrefs.SetInt("PREF_TEMP_ACHIEVE_LINK", mAchieveLink);
		PlayerPrefs.Save();
		Scene.ToMain();
	}

	private void UpdateText() {
		schoolNameText.text = mName;
		// Each field is an index into its OnlineUserData list; the title line is first title, then
		// link, then second title.
		addressText.text = OnlineUserData.AddressList[mAddress];
		tacticsText.text = OnlineUserData.TacticsList[mTactics];
		achieveText.text = OnlineUserData.AchiveList[mAchieve1, 0] + OnlineUserData.AchiveLinkList[mAchieveLink] + OnlineUserData.AchiveList[mAchieve2, 0];
		newAchieveIcon.SetActive(OnlineUserData.CheckNewAchieve());
	}

	/// <summary>
	/// 使う学校（選択枠2。おまかせなら最初の学校）
	/// </summary>
	private static int SchoolNo() {
		// For example, 2 stays 2, while 4 ("leave it to me") gives 0.
		int no = SchoolData.GetSelectSchoolNo(2);
		return no < OWN_SCHOOL_NUM ? no : 0;
	}

	/// <summary>
	/// サーバーに送る選手データ（「名前,背番号,アイテム」を「/」でつなぎ、「|」のあとにチームステータス）
	/// </summary>
	private static string TeamData(SchoolData.SchoolTeamData _school) {
		// For example, two players and the default status give A,1,0/B,2,3|5,5,5,5;
		// SchoolData.RestoreServerDatas reads this layout back.
		return string.Join("/", _school.characters.Select(c => c.name + "," + c.uniformNumber + "," + c.itemNo)) + "|" + string.Join(",", _school.teamStatus.statusParams);
	}
}
