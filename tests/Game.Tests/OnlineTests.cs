// The online menu: server check, profile sign-up, rival battle and its result, weekly ranking, failures, titles, the backend's debug panel,
// a sign-up kept over a restart, the title's ranking button, the 全国遠征 school choice and its in-use mark.
using System.Linq;
using Backend;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OnlineTests : GameTest
	{
		/// <summary>
		/// Schools the server already holds, so a rival search can only return one of these.
		/// </summary>
		static readonly string[] StoredSchools = { "青葉高校", "白鷺高校", "港中学" };
		/// <summary>
		/// The network singleton; myData, rivalData and myWeeklyData are read from it after
		/// requests.
		/// </summary>
		static NiftyNetwork Net => SingletonCustom<NiftyNetwork>.Instance;
		/// <summary>
		/// The first scene object that carries a T. Tests then ask it whether it is active instead
		/// of relying on the object being found.
		/// </summary>
		static T Get<T>() where T : Component => Engine.SceneObjects().Select(g => g.GetComponent<T>()).First(c => c != null);

		/// <summary>The event menu's friend battle: DEFINE_OPEN_RANKING is 0 at the title, then the scene change.</summary>
		void EnterOnline() { ToTitle(); Run("click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3"); }
		/// <summary>
		/// Signs up as 星稜高校 with address 16 and tactics 1 and waits for the main panel.
		/// </summary>
		void SignUp() { EnterOnline(); Run("click OnlineProfile InputName 星稜高校", "click OnlineProfile ClickAddress 16", "click OnlineProfile ClickTactics 1", "click OnlineProfile ClickDecide", "wait 2"); }
		/// <summary>What the NETWORK match's result screen does (ResultManager): the result key, the server record, back to the menu.</summary>
		void FinishMatch(NiftyNetwork.BATTLE_RESULT result, int score, int rivalScore)
		{
			// The two keys come first, so the online scene reads them as a finished battle when it
			// loads.
			PlayerPrefs.SetInt("DEFINE_BATTLE", 1);
			PlayerPrefs.SetInt("DEFINE_BATTLE_RESULT", (int)result);
			// The callback moves back to ONLINE_BATTLE once the server has taken the result, and
			// the wait lets that scene load before the text dump.
			Net.CallBattleResult(result, score, rivalScore, d => SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE));
			Run("wait 4", "text");
		}

		[Fact]
		public void EnteringRunsTheServerCheckAndANewSchoolLandsOnTheProfile()
		{
			EnterOnline();
			Assert.Contains("通信成功", Log);
			Assert.Equal("ONLINE_BATTLE", GameHost.NowScene());
			Assert.True(Get<OnlineProfile>().IsActive());
			Assert.False(Get<OnlineMain>().IsActive());
			Assert.Equal(Scene_Online.STATE_TYPE.PROFILE, Get<Scene_Online>().StateType);
		}

		[Fact]
		public void SignUpStoresTheSchoolAndOpensTheMainPanelAnEditUpdatesItAndAnEmptyNameIsRefused()
		{
			EnterOnline();
			// Submitting an empty name and deciding brings up the DM dialog, and DEFINE_SIGN_UP
			// stays 0.
			Run("click schoolNameInput OnClick", "click schoolNameInput Submit \"\"", "click OnlineProfile ClickDecide", "wait 1");
			Assert.Contains("DM: 学校名を入力してください [OK]", Log);
			Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0));

			Run("click OnlineProfile InputName 星稜高校", "click OnlineProfile ClickAddress 16", "click OnlineProfile ClickTactics 1", "click OnlineProfile ClickDecide", "wait 2");
			Assert.Equal(1, PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0));
			User stored = Server.Login(PlayerPrefs.GetString("DEFINE_SCHOOL_ID", ""));
			Assert.Equal(("星稜高校", 16, 1), (stored.schoolName, stored.address, stored.tactics));
			Assert.Equal("星稜高校", SchoolData.GetSchoolName(0, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.NETWORK_PROFILE));
			Assert.True(Get<OnlineMain>().IsActive());
			Assert.False(Get<OnlineProfile>().IsActive());

			Run("click OnlineMain ClickProfile", "wait 1", "click OnlineProfile InputName 新星稜高校", "click OnlineProfile ClickDecide", "wait 2");
			// Logs in again with the same objectId, so the edit changed the existing record
			// instead of adding a new one.
			Assert.Equal("新星稜高校", Server.Login(stored.objectId).schoolName);
			Assert.True(Get<OnlineMain>().IsActive());
		}

		[Fact]
		public void TheProfileNameIsTypedIntoAFilteredFieldAndSentFiltered()
		{
			EnterOnline();
			Run("click schoolNameInput OnClick", "click schoolNameInput Submit \"星稜 高校死ね\"", "click OnlineProfile ClickDecide", "wait 2");
			// The space and the trailing two characters are dropped before the name is stored.
			Assert.Equal("星稜高校", Server.Login(PlayerPrefs.GetString("DEFINE_SCHOOL_ID", "")).schoolName);
		}

		[Fact]
		public void RivalSearchFindsAnotherStoredSchoolAndTheBattleStartsInNetworkMode()
		{
			SignUp();
			Run("click OnlineMain ClickFindRival", "wait 0.1");
			// Checked 0.1 s after the search, while the request is still running.
			Assert.True(Get<OnlineAccessDialog>().IsShow());
			Run("wait 1");
			string rival = Net.rivalData.schoolName;
			Assert.Contains(rival, StoredSchools);
			Assert.True(Get<OnlineMain>().IsEndFindRival());
			Run("click OnlineMain ClickBattle", "wait 3");
			Assert.Equal("MAIN_GAME", GameHost.NowScene());
			// The rival found in the menu becomes the match's BATTLE_OPPONENT school.
			Assert.Equal(rival, SchoolData.GetSchoolData(0, SchoolData.DataType.BATTLE_OPPONENT).schoolName);
			Assert.True(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK));
		}

		[Theory]
		[InlineData(NiftyNetwork.BATTLE_RESULT.WIN, 3, 1, "勝利！")]
		[InlineData(NiftyNetwork.BATTLE_RESULT.LOSE, 0, 2, "敗北…")]
		[InlineData(NiftyNetwork.BATTLE_RESULT.DRAW, 1, 1, "引き分け")]
		public void TheResultIsRecordedOnBothSchoolsAndShownBackInTheMenu(NiftyNetwork.BATTLE_RESULT result, int score, int rivalScore, string shown)
		{
			SignUp();
			Run("click OnlineMain ClickFindRival", "wait 1");
			string rivalId = Net.rivalData.objectId;
			User before = Server.Login(rivalId);
			(int w, int l, int d) rivalBefore = (before.totalWin, before.totalLose, before.totalDraw);
			FinishMatch(result, score, rivalScore);
			User me = Server.Login(Net.myData.objectId), rival = Server.Login(rivalId);
			// Exactly one of the three is 1; for example DRAW gives (0, 0, 1).
			int win = result == NiftyNetwork.BATTLE_RESULT.WIN ? 1 : 0, lose = result == NiftyNetwork.BATTLE_RESULT.LOSE ? 1 : 0, draw = 1 - win - lose;
			Assert.Equal((win, lose, draw), (me.totalWin, me.totalLose, me.totalDraw));
			// The rival's record mirrors the own one: an own win adds a rival loss, and a draw
			// adds a draw to both.
			Assert.Equal((rivalBefore.w + lose, rivalBefore.l + win, rivalBefore.d + draw), (rival.totalWin, rival.totalLose, rival.totalDraw));
			// The weekly entry holds the goals scored and the goals let in.
			Assert.Equal((score, rivalScore), (Net.myWeeklyData.weeklyScore, Net.myWeeklyData.weeklyLost));
			Assert.True(Get<OnlineMain>().IsActive());
			Assert.Contains(Log, s => s.StartsWith("text: " + shown + "\nvs " + Net.rivalData.schoolName + "\n星稜高校　通算 " + win + "勝" + lose + "敗" + draw + "分"));
			// The menu clears DEFINE_BATTLE after showing the result, so the same result isn't
			// shown again.
			Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_BATTLE", 0));
		}

		[Fact]
		public void ASignedUpSchoolLogsInWithItsRecordAfterAQuitAndRestart()
		{
			SignUp();
			Run("click OnlineMain ClickFindRival", "wait 1");
			FinishMatch(NiftyNetwork.BATTLE_RESULT.WIN, 2, 0);
			Run("quit");
			Restart();
			// Clears the log so the record line below can only come from after the restart.
			Log.Clear();
			EnterOnline();
			Run("text");
			Assert.True(Get<OnlineMain>().IsActive());
			// The record comes back from the server login: one win in total and one this week.
			Assert.Contains("recordText: 星稜高校　通算 1勝0敗0分　今週 1勝0敗", Log);
			Run("click OnlineMain ClickFindRival", "wait 1");
			Assert.Contains(Net.rivalData.schoolName, StoredSchools);
		}

		[Fact]
		public void TheTitlesRankingButtonOfASignedUpSchoolOpensTheRanking()
		{
			SignUp();
			Run("key Escape", "wait 3", "click Scene_Title ClickRankingBtn", "wait 3");
			Assert.True(Get<OnlineRanking>().IsActive());
			Assert.False(Get<OnlineMain>().IsActive());
			// Read with a default of 1, so the 0 means the key is stored as 0 after the ranking
			// opened.
			Assert.Equal(0, PlayerPrefs.GetInt(Scene_Online.DEFINE_OPEN_RANKING, 1));
		}

		[Fact]
		public void TheProfilesSchoolChoiceIsTheNationalSchoolSelectWhichRefusesATournamentSchool()
		{
			// Marks school 1 as used by the tournament before the profile's school choice opens.
			SchoolData.SetIsUseTournament(1, true, SchoolData.DataType.OWN, false);
			EnterOnline();
			Run("click OnlineProfile ClickSelect", "wait 3", "text", "click Scene_SchoolEditSelect ClickSelectBtn 1", "wait 1");
			Assert.Contains("pleaseChoiceEditSchoolText: 全国遠征に行くチームを\n選択してください", Log);
			Assert.Contains("DM: イベントに参加中のため 選択できません [OK]", Log);
			// Closes the refusal, then picks school 2, which is free, and returns to the profile
			// with its name.
			Run("click DM ClickButton 0", "click Scene_SchoolEditSelect ClickSelectBtn 2", "wait 4", "text");
			Assert.True(Get<OnlineProfile>().IsActive());
			Assert.Contains("schoolNameText: もみじ高校", Log);
		}

		[Fact]
		public void TheRegisteredSchoolTakesTheNationalMarkAndIsBusyInTheTournamentSelect()
		{
			SignUp();
			Run("click OnlineMain ClickProfile", "wait 1", "click OnlineProfile ClickSelect", "wait 3", "click Scene_SchoolEditSelect ClickSelectBtn 2", "wait 4",
				"click OnlineProfile ClickDecide", "wait 2");
			// After the profile is saved with school 2, of the four own schools only index 2
			// carries the national-expedition flag.
			Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => SchoolData.IsUseNationalExpedition(i, SchoolData.DataType.OWN)));
			// Opens event 1 and passes the screen after the 8 s wait with a touch and release,
			// which leads to its school select.
			Run("click SceneManager NextScene EVENT_SELECT OUT false 0", "wait 2", "click Scene_EventSelect ClickEventBtn 1", "wait 8", "touch 0 0", "release", "wait 2");
			// Only one active in-use mark, under school button 2.
			Assert.Equal(new[] { "SchoolSelectBtn2/joinObj0" }, Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith("joinObj")).Select(g => g.transform.parent.name + "/" + g.name));
			Run("click Scene_SchoolEditSelect ClickSelectBtn 2", "wait 2");
			Assert.Contains("DM: イベントに参加中のため 選択できません [OK]", Log);
			Assert.Equal("SCHOOL_EDIT_SELECT", GameHost.NowScene());
		}

		[Fact]
		public void WeeklyRankingFromTheTitleListsSchoolsByWinsAndARowOpensItsDetails()
		{
			ToTitle();
			Run("click Scene_Title ClickRankingBtn", "wait 3", "text");
			Assert.True(Get<OnlineRanking>().IsActive());
			// The school with 2 wins is ranked above the one with only a draw.
			Assert.Contains("rankingText: 1位 青葉高校 2勝0敗0分\n2位 白鷺高校 0勝0敗1分\n", Log);
			Run("click OnlineRanking ClickRow 0", "text");
			Assert.True(Get<UserSchoolDetailsDialog>().gameObject.activeSelf);
			Assert.Contains("schoolName: 青葉高校", Log);
		}

		[Fact]
		public void MoreWinsThisWeekPutsTheOwnSchoolFirst()
		{
			SignUp();
			Run("click OnlineMain ClickFindRival", "wait 1");
			for (int i = 0; i < 3; i++) FinishMatch(NiftyNetwork.BATTLE_RESULT.WIN, 1, 0);
			Run("click OnlineBattleDialog ClickClose", "click OnlineMain ClickRanking", "wait 1", "text");
			// Three wins this week put the own school above 青葉高校 and its 2 wins.
			Assert.Contains(Log, s => s.StartsWith("rankingText: 1位 星稜高校 3勝0敗0分\n2位 青葉高校 2勝"));
		}

		[Fact]
		public void ServerDownOpensTheFailureDialogAndRetryGoesOnOnceItIsBack()
		{
			ToTitle();
			Server.Down = true;
			Run("click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3");
			// With the server down, the failure dialog opens and the profile panel stays hidden.
			Assert.True(Get<OnlineAccessFailedDialog>().gameObject.activeSelf);
			Assert.False(Get<OnlineProfile>().IsActive());
			Server.Down = false;
			// Retry resends the check, which succeeds now that the server is back.
			Run("click OnlineAccessFailedDialog ClickRetry", "wait 4");
			Assert.False(Get<OnlineAccessFailedDialog>().gameObject.activeSelf);
			Assert.True(Get<OnlineProfile>().IsActive());
		}

		[Fact]
		public void AServerStopOrAnOldVersionShowsTheServerDialogAndAMessageGoesOn()
		{
			ToTitle();
			// A stop flag plus a message makes the server dialog show that message, and its OK
			// returns to the title.
			Server.Info.stop = true;
			Server.Info.message = "ただいま点検中です";
			Run("click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3", "text");
			Assert.Contains("text: ただいま点検中です", Log);
			Assert.False(Get<OnlineProfile>().IsActive());
			Run("click OnlineServerDialog ClickOk", "wait 3");
			Assert.Equal("TITLE", GameHost.NowScene());

			Server.Info.stop = false;
			// A server version other than "1.0" shows the update message.
			Server.Info.version = "2.0";
			Run("click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3", "text");
			Assert.Contains("text: 新しいバージョンがあります\nアップデートしてください", Log);
			Assert.False(Get<OnlineProfile>().IsActive());

			Server.Info.version = "1.0";
			Run("click OnlineServerDialog ClickOk", "wait 3", "click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3");
			// With no stop and a matching version, the message alone still opens the dialog, and
			// its OK goes on to the profile.
			Assert.True(Get<OnlineServerDialog>().gameObject.activeSelf);
			Run("click OnlineServerDialog ClickOk", "wait 1");
			Assert.True(Get<OnlineProfile>().IsActive());
		}

		[Fact]
		public void DefaultTitlesOpenOnceAndATitleOpenedByAResultIsNewUntilSeen()
		{
			SignUp();
			// Titles 0 and 229 are open right after sign-up; title 37 is not.
			Assert.True(OnlineUserData.CheckOpenAchieve(0) && OnlineUserData.CheckOpenAchieve(229));
			Assert.False(OnlineUserData.CheckOpenAchieve(37));
			PlayerPrefs.SetInt("ACHIEVE_OPEN5", 0);
			Run("click OnlineMain ClickFindRival", "wait 1");
			// Sets the online battle count to 9, and the loss recorded next is expected to open
			// title 37.
			OnlineUserData.SetAchieveInt(OnlineUserData.ACHIEVE_TYPE.ONLINE_BATTLE_NUM, 9);
			FinishMatch(NiftyNetwork.BATTLE_RESULT.LOSE, 0, 1);
			Assert.False(OnlineUserData.CheckOpenAchieve(5));
			Assert.True(OnlineUserData.CheckOpenAchieve(37));
			// NEW_ACHIEVE_FLG is a comma-separated list of new title numbers.
			Assert.Contains("37", PlayerPrefs.GetString("NEW_ACHIEVE_FLG", "").Split(','));
			Run("click OnlineBattleDialog ClickClose", "click OnlineMain ClickProfile", "wait 1", "click OnlineProfile ClickAchieveList", "text");
			Assert.Contains(Log, s => s.Contains("NEW 見習い"));
			// Opening the title list marks the titles as seen and empties the list.
			Assert.Equal("", PlayerPrefs.GetString("NEW_ACHIEVE_FLG", ""));
		}

		[Fact]
		public void NetworkTestButtonsRunEachRequestAndPrintTheResult()
		{
			EnterOnline();
			string[] buttons = { "ClickTime", "ClickSignUp", "ClickLogin", "ClickUpdate", "ClickFindRival", "ClickFindRivalCompetition", "ClickBattleResult",
				"ClickGetProfileRanking", "ClickGetDailyRanking", "ClickRewardCheck", "CallNewUserData", "ClickTakeOver" };
			foreach (string b in buttons) Run("click NetworkTest " + b, "wait 0.5");
			// The count is the entry's server check plus every button but one, that is 12 in all;
			// the last request logged is the one that fails.
			Assert.Equal(1 + buttons.Length - 1, Log.Count(s => s == "通信成功"));
			Assert.Equal("通信失敗", Log.Last(s => s.StartsWith("通信")));
			string me = Net.myData.schoolName;
			Assert.Contains(Log, s => s.StartsWith("対戦相手:\n1:") && StoredSchools.All(s.Contains));
			// The total of 4 is the three StoredSchools plus one more school.
			Assert.Contains(Log, s => s.StartsWith("全体数:4\n"));
			Assert.Contains(Log, s => s.StartsWith("順位:\n1:青葉高校\n2:てすと"));
			Assert.Contains("勝ち0", Log);
		}
	}
}
