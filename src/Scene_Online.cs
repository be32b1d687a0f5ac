/*
 * Drives the online menu scene. On Start it requests a server time check and answers the result
 * with a failure or server dialog. On success, ToStart picks the first panel from saved
 * PlayerPrefs flags and the previous scenes. The four panels (profile, main, select, ranking) are
 * switched by the To methods, each showing one panel and hiding the others after a delay, and
 * StateType records which panel the help should describe. The back action registered through
 * OpenLayer is routed to whichever panel is active, and ToBattle and ToTitle leave the scene only
 * when no network access or fade is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_Online : StateBaseClass
{
	/// <summary>
	/// Panel identifiers stored in StateType; for EDIT, ToEdit only hides the four panels and shows
	/// none.
	/// </summary>
	public enum STATE_TYPE
	{
		NONE,
		PROFILE,
		MAIN,
		SELECT,
		RANKING,
		EDIT,
	}
	/// <summary>
	/// ToStart always sets this and StateTypeBefore to the same value; ClickHelp reads StateType to
	/// choose the help page.
	/// </summary>
	public STATE_TYPE StateType;
	public STATE_TYPE StateTypeBefore;

	[SerializeField] OnlineProfile onlineProfile;
	[SerializeField] OnlineMain onlineMain;
	[SerializeField] OnlineSelect onlineSelect;
	[SerializeField] OnlineRanking onlineRanking;
	public OnlineUserData myData;
	public OnlineUserData rivalData;

	public OnlineAccessFailedDialog accessFailedDialog;
	public OnlineBattleDialog battleDialog;
	public OnlinePointDialog pointDialog;
	public OnlineEditableDialog editableDialog;
	public OnlineHelpDialog helpDialog;
	public OnlineServerDialog serverDialog;
	public OnlineRankingDialog rankingDialog;

	/// <summary>
	/// PlayerPrefs keys; of these, only DEFINE_OPEN_RANKING is read here, where a value of 1 makes
	/// ToStart open the ranking instead of profile or main.
	/// </summary>
	public const string DEFINE_FIRST_HELP_PROFILE = "DEFINE_FIRST_HELP_PROFILE";
	public const string DEFINE_FIRST_HELP_MAIN = "DEFINE_FIRST_HELP_MAIN";
	public const string DEFINE_FIRST_HELP_RANKING = "DEFINE_FIRST_HELP_RANKING";
	public const string DEFINE_OPEN_RANKING = "DEFINE_OPEN_RANKING";
	public OnlineDebugAccessFailed debugFailed;

	/// <summary>
	/// Static, so its entries outlive this instance; each entry is read as a pair where index 0 is
	/// an area number and index 1 a hole number.
	/// </summary>
	private static List<int[]> saveSelectStage = new List<int[]>();

	private void Start()
	{
		// The scene change to ONLINE_BATTLE is requested before any network call; panels are
		// opened only through ToStart, when CallTime reports success.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE,LoadingManager.FADE_TYPE.OUT,false,0);
		// Dispatches on the result: FALSE shows the access-failed dialog, OLD_VERSION, SERVER_INFO
		// and SERVER_STOP each show the server dialog with their own type and message, and any
		// other result goes on to ToStart. SERVER_INFO therefore shows its message without calling
		// ToStart here.
		SingletonCustom<NiftyNetwork>.Instance.CallTime((data) =>
		{
			var isFalse = false;
			if (data.result == NiftyNetwork.RESULT.FALSE && isFalse == false)
			{
				Debug.Log("通信失敗");
				accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
				isFalse = true;
			}
			else if (data.result == NiftyNetwork.RESULT.OLD_VERSION)
			{
				Debug.Log("アップデートが必要");
				serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_VERSION, string.Empty);
			}
			else if (data.result == NiftyNetwork.RESULT.SERVER_INFO)
			{
				Debug.Log("メッセージを表示:" + data.serverData.message);
				serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_MESSAGE, data.serverData.message);
			}
			else if (data.result == NiftyNetwork.RESULT.SERVER_STOP)
			{
				Debug.Log("ログインさせたくない");
				serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_ERROR, data.serverData.message);
			}
			else if (isFalse == false)
			{
				Debug.Log("通信成功");
				ToStart();
			}
		});
	
		// Runs right after CallTime is issued, not inside its callback, so it does not wait for
		// the server result.
		OnlineUserData.DefaultOpenAchieve();
	}

	private void OnEnable()
	{
		// Registers LayerEnd as the current layer's close callback, so IsActive stays true until
		// another layer replaces it.
		OpenLayer();
		GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.NETWORK);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM,true);
	}

	/// <summary>
	/// Back handling is ignored during network access or a fade; otherwise the first active panel
	/// in the order profile, select, main, ranking decides. In main, an open battle dialog is
	/// closed first; with none open, the scene returns to the title unless the rival search has
	/// ended.
	/// </summary>
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
//通信してたら抜ける
		if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
		{
			return;
		}
		//フェード中は抜ける
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}

		if(onlineProfile.IsActive())
		{
			onlineProfile.ClickReturn ();
		}
		else if(onlineSelect.IsActive())
		{
			// From select, back goes to profile, hiding the other panels over 0.5 seconds.
			ToProfile(0.5f);
		}
		else if(onlineMain.IsActive())
		{
			if(battleDialog.IsShowDialog() == false)
			{
				if(onlineMain.IsEndFindRival() == false)
				{
					ToTitle ();
				}
			}
			else
			{
				battleDialog.Hide ();
			}
		}
		else if(onlineRanking.IsActive())
		{
			onlineRanking.ClickReturn ();
		}


	}

	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	private bool IsActive()
	{
		// Compares delegates, so this is true only when the current close callback is this
		// instance's LayerEnd.
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
	}



	/// <summary>
	/// Checked in order: DEFINE_SIGN_UP equal to 0 opens profile or ranking without a login; both
	/// week-change keys equal to 0 log in before the profile; returning from school edit, edit
	/// select, or item or uniform select entered from this scene logs in and refreshes myData; an
	/// open-ranking flag of 1 opens the ranking; otherwise main. Each branch passes 0 so the other
	/// panels hide at once.
	/// </summary>
	public void ToStart ()
	{
		if(PlayerPrefs.GetInt("DEFINE_SIGN_UP",0) == 0)
		{
			if(PlayerPrefs.GetInt(DEFINE_OPEN_RANKING,0) != 1)
			{
				StateType = STATE_TYPE.PROFILE;
				StateTypeBefore = STATE_TYPE.PROFILE;	
				ToProfile (0.0f);
			}
			else
			{
				StateType = STATE_TYPE.RANKING;
				StateTypeBefore = STATE_TYPE.RANKING;	
				ToRanking (0.0f);
			}
		}
		else if(PlayerPrefs.GetInt("DEFINE_CHANGE_WEEK_SIGN_UP",1) == 0 && 
				PlayerPrefs.GetInt("PREF_CHANGE_WEEK_FLG",0) == 0)
		{

			if(PlayerPrefs.GetInt(DEFINE_OPEN_RANKING,0) != 1)
			{
				var isFalse = false;
				// A FALSE result shows the access-failed dialog and opens no panel; any other
				// result opens the profile.
				SingletonCustom<NiftyNetwork>.Instance.CallLogin((data) =>
					{
						if (data.result == NiftyNetwork.RESULT.FALSE && isFalse == false)
						{
							accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
							isFalse = true;
						}
						else if (isFalse == false)
						{
							StateType = STATE_TYPE.PROFILE;
							StateTypeBefore = STATE_TYPE.PROFILE;	
							ToProfile (0.0f);
						}
					});
			}
			else
			{
				StateType = STATE_TYPE.RANKING;
				StateTypeBefore = STATE_TYPE.RANKING;	
				ToRanking (0.0f);
			}

		}
		else if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT) ||
				SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT) ||
				(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.ITEM_SELECT) && 
				SingletonCustom<SceneManager>.Instance.CheckBeforePrevScene(SceneManager.SceneType.ONLINE_BATTLE)) ||
				(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.UNIFORM_SELECT) && 
				SingletonCustom<SceneManager>.Instance.CheckBeforePrevScene(SceneManager.SceneType.ONLINE_BATTLE)))

		{
			var isFalse = false;
			SingletonCustom<NiftyNetwork>.Instance.CallLogin((data) =>
				{
					if (data.result == NiftyNetwork.RESULT.FALSE && isFalse == false)
					{
						accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
						isFalse = true;
					}
					else if (isFalse == false)
					{
						// Copies the server's record into myData field by field so the profile
						// reflects the scenes just left; weekly win and loss come from
						// myWeeklyData, not myData.
						myData.name = SingletonCustom<NiftyNetwork>.Instance.myData.schoolName;
						myData.address = SingletonCustom<NiftyNetwork>.Instance.myData.address;
						myData.uniformNo = SingletonCustom<NiftyNetwork>.Instance.myData.uniformNo;
						myData.formationNo = SingletonCustom<NiftyNetwork>.Instance.myData.formationNo;
						myData.foundationDay = SingletonCustom<NiftyNetwork>.Instance.myData.foundationDay;
						myData.teamData = SingletonCustom<NiftyNetwork>.Instance.myData.teamData;
						myData.totalWin = SingletonCustom<NiftyNetwork>.Instance.myData.totalWin;
						myData.totalLose = SingletonCustom<NiftyNetwork>.Instance.myData.totalLose;
						myData.totalDraw = SingletonCustom<NiftyNetwork>.Instance.myData.totalDraw;
						myData.weeklyWin = SingletonCustom<NiftyNetwork>.Instance.myWeeklyData.weeklyWin;
						myData.weeklyLose = SingletonCustom<NiftyNetwork>.Instance.myWeeklyData.weeklyLose;
						myData.tactics = SingletonCustom<NiftyNetwork>.Instance.myData.tactics;
						myData.achieve1 = SingletonCustom<NiftyNetwork>.Instance.myData.achieve1;
						myData.achieve2 = SingletonCustom<NiftyNetwork>.Instance.myData.achieve2; 
						myData.achieveLink = SingletonCustom<NiftyNetwork>.Instance.myData.achieveLink; 
						StateType = STATE_TYPE.PROFILE;
						StateTypeBefore = STATE_TYPE.PROFILE;	
						ToProfile (0.0f);

					}
				});
		}
		else if(PlayerPrefs.GetInt(DEFINE_OPEN_RANKING,0) == 1)
		{
			// A signed-up school from the title's ranking button: the ranking, and the flag is cleared.
			PlayerPrefs.SetInt(DEFINE_OPEN_RANKING,0);
			StateType = STATE_TYPE.RANKING;
			StateTypeBefore = STATE_TYPE.RANKING;
			ToRanking (0.0f);
		}
		else
			{
				StateType = STATE_TYPE.MAIN;
				StateTypeBefore = STATE_TYPE.MAIN;	
				ToMain (0.0f);
			}
	}

	/// <summary>
	/// Each To method shows its panel at once and hides the rest after the given time; ToStart
	/// passes 0, while moves inside the scene use the 0.5 default.
	/// </summary>
	public void ToProfile (float time = 0.5f)
	{
		onlineProfile.Show ();
		onlineMain.Hide (time);
		onlineSelect.Hide (time);
		onlineRanking.Hide (time);
	}

	public void ToMain (float time = 0.5f)
	{
		onlineMain.Show ();
		onlineProfile.Hide (time);
		onlineSelect.Hide (time);
		onlineRanking.Hide (time);
	}

	public void ToSelect (float time = 0.5f)
	{
		onlineSelect.Show ();
		onlineProfile.Hide (time);
		onlineMain.Hide (time);
		onlineRanking.Hide (time);
	}

	public void ToRanking (float time = 0.5f)
	{
		onlineRanking.Show ();
		onlineSelect.Hide (time);
		onlineProfile.Hide (time);
		onlineMain.Hide (time);
	}
	public void ToEdit (float time = 0.5f)
	{
		onlineRanking.Hide (time);
		onlineSelect.Hide (time);
		onlineProfile.Hide (time);
		onlineMain.Hide (time);
	}

	/// <summary>
	/// Hides select, profile and main, then waits 0.4 seconds before the title change; the Invoke
	/// string must match InvkeToTitle exactly for the call to be found.
	/// </summary>
	public void ToTitle()
	{
		//通信してたら抜ける
		if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
		{
			return;
		}
		//フェード中は抜ける
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}
		onlineSelect.Hide ();
		onlineProfile.Hide ();
		onlineMain.Hide ();

		Invoke ("InvkeToTitle", 0.4f);
	}
	private void InvkeToTitle()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false, 0);
	}

	public void ToBattle ()
	{
		//通信してたら抜ける
		if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
		{
			return;
		}
		//フェード中は抜ける
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}
		// Sets up a CPU match with match-time index 1 and a random stage; integer Random.Range
		// excludes its upper bound, so the area is 0 to stage count minus 1.
		GameSaveData.SetIsVsCpu(true);
		GameSaveData.SetSelectMatchTimeIndex(1);
		GameSaveData.SetSelectArea(Random.Range(0,SingletonCustom<StageListManager>.Instance.GetStageNum()),true);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME,LoadingManager.FADE_TYPE.OUT,false,0);
		// The win rate picks which of two saved weight tables sets the CPU strength: below 0.5
		// uses the first table, otherwise the second.
		float rate = SchoolData.GetCommonWinningPercentage(1,GameSaveData.MainGameMode.NONE);
		// n is 0 to 99 and is compared against a running sum of weights.
		int n = UnityEngine.Random.Range(0, 100);
		// The saved string holds two colon-separated tables of five comma-separated weights; a
		// wrong count of tables or weights falls back to the default values, while a non-numeric
		// weight makes int.Parse throw.
		string  _datas = PlayerPrefs.GetString("DEFINE_DIFFICULTY_DATA", "0,0,20,50,30:0,0,0,30,70");
		string[] _datasAll = _datas.Split(':');
		if (_datasAll == null || _datasAll.Length != 2)
		{
			_datasAll = new string[2];
			_datasAll[0] = "0,0,20,50,30";
			_datasAll[1] = "0,0,0,30,70";
		}
		var dataSmallStrong = _datasAll [0].Split (',');
		if (dataSmallStrong == null || dataSmallStrong.Length != 5)
		{
			dataSmallStrong = new string[5];
			dataSmallStrong[0] = "0";
			dataSmallStrong[1] = "0";
			dataSmallStrong[2] = "20";
			dataSmallStrong[3] = "50";
			dataSmallStrong[4] = "30";

		}
		var dataSmallWeak = _datasAll [1].Split (',');
		if (dataSmallWeak == null || dataSmallWeak.Length != 5)
		{
			dataSmallWeak = new string[5];
			dataSmallWeak[0] = "0";
			dataSmallWeak[1] = "0";
			dataSmallWeak[2] = "0";
			dataSmallWeak[3] = "30";
			dataSmallWeak[4] = "70";
		}
		int percent = 0;

		// Example with the first default table 0,0,20,50,30 and n = 35: indexes 0 and 1 are
		// skipped as zero, index 2 brings the sum to 20 (35 > 20), and index 3 brings it to 70
		// with 35 <= 70, so strength 3 is set. The index is cast straight to AiStrength, so table
		// position must follow the enum order.
		if(rate < 0.5f)
		{
			percent = 0;
			for(int j=0;j<dataSmallStrong.Length;j++)
			{
				// Zero weights are skipped so that n = 0 cannot land on an index that has no
				// weight.
				if(int.Parse(dataSmallStrong[j]) == 0)
			{
			continue;
			}
			percent += int.Parse(dataSmallStrong[j]);
			if(n <= percent)
				{
					GameSaveData.SetCpuStrength((GameDataParams.AiStrength)j, true);
				break;
				}
			}
		}
		else
		{
			percent = 0;
			// After the checks above both tables hold exactly five entries, so the first table's
			// length also bounds this loop.
			for(int i=0;i<dataSmallStrong.Length;i++)
			{
				if(int.Parse(dataSmallWeak[i]) == 0)
				{
				continue;
				}
				percent += int.Parse(dataSmallWeak[i]);
				if(n <= percent)
				{
					GameSaveData.SetCpuStrength((GameDataParams.AiStrength)i, true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns true when any stored pair matches both the area and the hole number; an empty list
	/// gives false.
	/// </summary>
	private bool IsSameCountFive(int _areaNo,int _holeNo)
	{
		for(int i=0;i<saveSelectStage.Count;i++)
		{
			if(saveSelectStage[i][0] == _areaNo && saveSelectStage[i][1] == _holeNo)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Plays the button sound, then shows help for StateType; SELECT reuses the profile help, and
	/// only the profile panel is made non-interactive while help is open.
	/// </summary>
	public void ClickHelp()
	{
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);
		if (StateType == STATE_TYPE.PROFILE)
		{
			helpDialog.Show (OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);
			onlineProfile.Interactable (false);
		}
		if (StateType == STATE_TYPE.MAIN)
		{
			helpDialog.Show (OnlineHelpDialog.DIALOG_TYPE.HELP_MAIN);
		}
		if (StateType == STATE_TYPE.RANKING)
		{
			helpDialog.Show (OnlineHelpDialog.DIALOG_TYPE.HELP_RANKING);
		}
		if (StateType == STATE_TYPE.SELECT)
		{
			helpDialog.Show (OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);
		}
	}
}
