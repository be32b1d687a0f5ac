/*
 * Plays football matches through the host's commands and checks game state read back from scene
 * objects and log lines. StartMatch walks from the title to MAIN_GAME and offers a hook that
 * changes save data just before the area is confirmed. Touch presses, drags and releases the
 * simulated mouse, and Again quits and restarts for tests that compare several runs. Several tests
 * place the ball and kick it directly to force goals, throw-ins, corners and goal kicks without
 * waiting for play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MatchTests : GameTest
	{
		/// <summary>
		/// Returns the first object of type T in the scene, or null if there is none.
		/// </summary>
		static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
		/// <summary>
		/// Characters of one side, in the order FindObjectsOfType returns them; tests index into
		/// this array (for example [9]) and compare it across frames.
		/// </summary>
		static CharacterScript[] Team(int team) => Object.FindObjectsOfType<CharacterScript>().Where(c => c.TeamNo == team).ToArray();

		/// <summary>From the title as a player goes: the mode's button, match time 0 (30 s halves), the schools of both sides
		/// (the extra commands before the picks), area 1, then the start button of the loading panel once its roulette stops.</summary>
		void StartMatch(string modeButton, System.Action settings = null, params string[] beforePicks)
		{
			// Seeds Unity's random generator so that every run starts from the same random
			// sequence.
			Random.InitState(3);
			Run("wait 2", "click LoginBonus ClickClose", "wait 1");
			for (int i = 0; i < 3; i++) Run("click Scene_Help ClickHelp", "wait 0.5");
			Run("click adObj ClickClose", "wait 3", "click Scene_Title " + modeButton, "wait 2", "click Scene_MatchTimeSelect ClickMatchTimeBtn 0", "wait 2");
			Run(beforePicks);
			Run("click Scene_SchoolEditSelect ClickSelectBtn 0", "click Scene_SchoolEditSelect ClickDecisionBtn",
				"click Scene_SchoolEditSelect ClickSchoolBtnOther", "click Scene_SchoolEditSelect ClickDecisionBtn",
				"click Scene_SchoolEditSelect ClickAreaSelectBtn", "wait 2", "click AreaBtn1 OnClick");
			// Runs after the area pick and before the area decision, so changes to save data are
			// in place when the match loads.
			settings?.Invoke();
			Run("click Scene_AreaSelect ClickDecisionBtn", "wait 8", "click NativeAd_0 ClickStart", "wait 2");
			Assert.Equal("MAIN_GAME", Host.GameHost.NowScene());
		}

		[Fact]
		public void SingleMatchRunsThroughHalfTimeToTheResultOfTheRealScore()
		{
			StartMatch("ClickSingleBtn");
			// Waits in 0.5 s steps until the first half ends, for at most 100 steps (50 s).
			for (int i = 0; i < 100 && Find<MainGameManager>().IsFirstHalf(); i++) Run("wait 0.5");
			Run("text");
			Assert.Contains(Log, l => l.StartsWith("halfTimeSchoolNameText0: "));
			Run("wait 60", "text");
			GameUiManager ui = Find<GameUiManager>();
			var goals = new[] { Find<MainGameManager>().GetGoalDataListTeam(0), Find<MainGameManager>().GetGoalDataListTeam(1) };
			// At least one goal overall, so the per-team score checks below compare real counts
			// and not just zeros.
			Assert.True(goals[0].Length + goals[1].Length > 0);
			for (int i = 0; i < 2; i++)
			{
				Assert.Equal(goals[i].Length, ui.GetTotalScore(i));
				Assert.Contains("playerScore" + i + ": " + goals[i].Length, Log);
			}
			Assert.NotNull(Find<ResultManager>());
			// Chosen from team 0's side: 2 goals to 1 gives WinEffect, 1 to 2 gives LoseEffect,
			// and 1 to 1 gives DrawEffect.
			string effect = goals[0].Length > goals[1].Length ? "WinEffect" : goals[0].Length < goals[1].Length ? "LoseEffect" : "DrawEffect";
			Assert.NotNull(GameObject.Find(effect + "(Clone)"));
			// Team 1's last goal is shown as "O.G" if it was an own goal, otherwise as the
			// scorer's name.
			Assert.Contains(Log, l => l.StartsWith("goalCharaTimeList1: ") && l.Contains(goals[1].Last().isOwn ? "O.G" : goals[1].Last().chara.GetName()));
		}

		[Fact]
		public void MultiMatchGivesEachTeamToItsOwnPlayersTouches()
		{
			StartMatch("ClickMultiBtn");
			// Multi mode hands both teams to human players, so no side is CPU-run.
			Assert.True(Find<MainCharacterManager>().IsPlayer(0) && Find<MainCharacterManager>().IsPlayer(1));
			// the first play's roulette gives team 0 the kick-off; a tap on player 2's half leaves it, player 1's tap takes it
			Touch(new Vector3(200, 1000), new Vector3(200, 1000), 0.3f);
			Assert.Equal(0, Find<BallManager>().GetHaveChara().TeamNo);
			Touch(new Vector3(600, 300), new Vector3(600, 300), 0.3f);
			Assert.Null(Find<BallManager>().GetHaveChara());
			Run("wait 0.5");
			// Half a second after the kick, the ball is more than 5 units from the origin.
			Assert.True(Find<BallManager>().GetPos().magnitude > 5);
			// each player's stick (left of their own view) runs one of their own team the way it is dragged
			Run("wait 4");
			// Snapshots each side's x positions so the drags below can be measured per character.
			float[] x0 = Team(0).Select(c => c.GetPos().x).ToArray(), x1 = Team(1).Select(c => c.GetPos().x).ToArray();
			Touch(new Vector3(100, 300), new Vector3(185, 300), 1.0f);
			// At least one team 0 character moved more than 4 units in +x after the 85-pixel
			// rightward drag in the lower-left of the screen.
			Assert.Contains(Team(0).Select((c, i) => c.GetPos().x - x0[i]), d => d > 4);
			Touch(new Vector3(650, 1000), new Vector3(565, 1000), 1.0f);
			// For team 1 the drag runs leftward in the upper half, and at least one of its
			// characters moves more than 4 units toward -x.
			Assert.Contains(Team(1).Select((c, i) => x1[i] - c.GetPos().x), d => d > 4);
		}

		[Fact]
		public void WatchingModeLetsTheCpuPlayBothTeamsToAResult()
		{
			// The two extra commands run before the school picks: the watching button and then the
			// dialog's first button.
			StartMatch("ClickSingleBtn", null, "click Scene_SchoolEditSelect ClickGameWatchingBtn", "click DM ClickButton 0");
			// In watching mode neither team is a player's, so the CPU plays both sides.
			Assert.False(Find<MainCharacterManager>().IsPlayer(0) || Find<MainCharacterManager>().IsPlayer(1));
			Run("wait 100");
			Assert.NotNull(Find<ResultManager>());
			Assert.True(Find<GameUiManager>().GetTotalScore(0) + Find<GameUiManager>().GetTotalScore(1) > 0);
		}

		[Fact]
		public void PauseStopsTheMatchShowsTheScoreAndCloseResumesIt()
		{
			StartMatch("ClickSingleBtn");
			MainGameManager game = Find<MainGameManager>();
			// Plays on in 0.5 s steps until team 1 has scored, for at most 120 steps (60 s).
			for (int i = 0; i < 120 && game.GetGoalDataListTeam(1).Length == 0; i++) Run("wait 0.5");
			Run("click Scene_MainGame ClickPauseButton", "text");
			Assert.True(Find<PauseManager>().IsShow());
			Vector3 pos = Team(1)[9].GetPos();
			Run("wait 3");
			// Three seconds inside the pause leave the same character exactly where it was.
			Assert.Equal(pos, Team(1)[9].GetPos());
			MainGameManager.GoalData goal = game.GetGoalDataListTeam(1).Single();
			// Worked example: a first-half goal with time 12.7 gives "前半12分" inside the colour
			// tag, because the time is cut to an int.
			Assert.Contains("goalTimeList1: <color=#F9E00FFF>" + (goal.isFirstHalf ? "前半" : "後半") + (int)goal.time + "分</color>", Log);
			Assert.Contains("goalCharaTimeList1: " + (goal.isOwn ? "<color=#E94173FF>O.G</color>" : goal.chara.GetName()), Log);
			Run("click PauseManager ClickCloseButton", "wait 4");
			Assert.False(Find<PauseManager>().IsShow());
			// After the pause closes and four seconds pass, the character has moved again.
			Assert.NotEqual(pos, Team(1)[9].GetPos());
			// In a single match the dialog's first button confirms the return to the title.
			Run("click Scene_MainGame ClickPauseButton", "click PauseManager ClickTitleButton", "click DM ClickButton 0", "wait 2");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
		}

		[Fact]
		public void TitleFromPauseInATournamentForfeitsTheMatch()
		{
			StartMatch("ClickSingleBtn", () => GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT));
			// The dialog's second button declines, so the pause panel stays open.
			Run("click Scene_MainGame ClickPauseButton", "click PauseManager ClickTitleButton", "click DM ClickButton 1");
			Assert.True(Find<PauseManager>().IsShow());
			Run("click PauseManager ClickTitleButton", "click DM ClickButton 0", "wait 2");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
			// After leaving a tournament match for the title, the tournament result at (-1, -1)
			// reads 1.
			Assert.Equal(1, GameSaveData.GetTournamentBattleResult(-1, -1));
		}

		[Theory]
		[InlineData("ClickTitleButton", "TITLE")]
		[InlineData("ClickRtnButton", "TITLE")]
		[InlineData("ClickRetryButton", "MAIN_GAME")]
		public void ResultButtonsShareAndLeaveForTheirScene(string button, string scene)
		{
			StartMatch("ClickSingleBtn");
			// After 80 s the result screen is up; both share buttons are pressed before the
			// scene-changing button.
			Run("wait 80", "click ResultManager ClickLineButton", "click ResultManager ClickTwitterButton");
			Assert.Contains(Log, l => l.StartsWith("OpenURL: http://line.naver.jp/"));
			Assert.Contains(Log, l => l.StartsWith("Twitter.Post: "));
			ResultManager result = Find<ResultManager>();
			Run("click ResultManager " + button, "wait 3");
			Assert.Equal(scene, Host.GameHost.NowScene());
			// Uses Unity's overloaded == because a destroyed component compares equal to null
			// while the C# reference is still set.
			Assert.True(result == null);
			// A retry starts a fresh match, so both scores are back to 0.
			if (scene == "MAIN_GAME") Assert.Equal(0, Find<GameUiManager>().GetTotalScore(0) + Find<GameUiManager>().GetTotalScore(1));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheSideTheLoadingRouletteStopsOnKicksOff(bool firstPlay)
		{
			// Setting FIRST_PLAY to 1 marks the game as already played. Only the first play has a
			// fixed stop at 0; otherwise the test reads back whichever side the roulette picked.
			if (!firstPlay) PlayerPrefs.SetInt(TurnOrderRouletteManager.FIRST_PLAY, 1);
			StartMatch("ClickSingleBtn");
			// The roulette lives under the native ad's object. The true argument also finds it
			// when that object is inactive.
			int stop = AdManager.Instance.imNativeAdParam_0.adObj.GetComponentInChildren<TurnOrderRouletteManager>(true).GetStopRouletteNo();
			if (firstPlay) Assert.Equal(0, stop);
			CharacterScript taker = Find<BallManager>().GetHaveChara();
			Assert.Equal(stop, taker.TeamNo);
			// The kick-off taker stands on the centre spot.
			Assert.Equal(Vector3.zero, taker.GetPos());
			// the restart gauge sits 60 above team 0's taker and 60 below team 1's
			Vector3 screen = Find<FieldManager>().Get3dCamera().WorldToScreenPoint(taker.GetPos());
			// Maps the taker from the 3D field camera to the screen and then into the main
			// camera's world space, which is the space the gauge uses.
			float y = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(screen).y;
			// Compared to 3 decimal places; for example, a taker mapped to y 100 puts team 0's
			// gauge at 160 and team 1's at 40.
			Assert.Equal(y + (stop == 0 ? 60 : -60), Find<TimeLimitGauge>().transform.position.y, 3);
		}

		[Fact]
		public void ALongHeldKickOffGoesFartherThanAShortOne()
		{
			StartMatch("ClickSingleBtn");
			BallManager ball = Find<BallManager>();
			// With 0 seconds the press is held only for Touch's 0.1 s step before release, which
			// is the short kick.
			Touch(new Vector3(600, 300), new Vector3(600, 300), 0.0f);
			Run("wait 0.3");
			float shortKick = ball.GetPos().z;
			// team 1 scores (team 0's own goal), so team 0 kicks off again
			ball.SetPos(new Vector3(2, 0, -50));
			// Places the ball in front of the -z goal and kicks it toward -z at power 30.
			ball.Kick(Team(0)[9], Vector3.back, 30);
			// The 3.2 s wait lets play reset to a kick-off with the taker holding the ball.
			Run("wait 3.2");
			Assert.Equal(Vector3.zero, ball.GetHaveChara().GetPos());
			Touch(new Vector3(600, 300), new Vector3(600, 300), 0.9f);
			Run("wait 0.3");
			// Requires at least 1.5 times the short kick's distance; on failure the message shows
			// both z values.
			Assert.True(ball.GetPos().z > shortKick * 1.5f, shortKick + " " + ball.GetPos().z);
		}

		[Fact]
		public void TheRefereeWhistlesAndCallsTheKickOffThrowInHalfTimeAndTimeUp()
		{
			StartMatch("ClickSingleBtn");
			// Each check clears the log, so the next call sees only sounds played after it.
			void Heard(params string[] sounds) { foreach (string s in sounds) Assert.Contains("AudioSource.Play: " + s, Log); Log.Clear(); }
			Heard("whistle_short", "kick_off");
			// A ball kicked toward +x from x 32 crosses the side line, which calls a throw-in.
			Find<BallManager>().SetPos(new Vector3(32, 0, 0));
			Find<BallManager>().Kick(Team(0)[9], Vector3.right, 30);
			Run("wait 0.1");
			Heard("whistle_short", "throw_in");
			for (int i = 0; i < 100 && Find<MainGameManager>().IsFirstHalf(); i++) Run("wait 0.5");
			Heard("whistle_long", "end_first_half");
			Run("wait 40");
			Heard("whistle_long", "time_up");
		}

		/// <summary>Quits and starts again, the first-play roulette forced to team 0 as on the first run.</summary>
		void Again() { Run("quit"); Restart(); PlayerPrefs.DeleteKey(TurnOrderRouletteManager.FIRST_PLAY); }

		[Fact]
		public void TheSchoolsKickStatusAndItemsKickTheSameKickOffFarther()
		{
			var z = new System.Collections.Generic.List<float>();
			// Runs three times. The kick status rises from 5 to 10, and the last run also gives
			// every team 0 character item 14.
			foreach ((int kick, int item) in new[] { (5, 0), (10, 0), (10, 14) })	// item 14: kick power, large
			{
				// Every run after the first restarts and clears FIRST_PLAY, so the roulette again
				// gives team 0 the kick-off.
				if (z.Count > 0) Again();
				StartMatch("ClickSingleBtn", () => {
					// Only the second status value changes between runs; the others stay at 5, 0
					// and 5.
					SchoolData.SetTeamStatusParams(0, new[] { 5, kick, 0, 5 }, SchoolData.DataType.OWN, false);
					// Gives all 11 team 0 characters an empty name string, the value j + 1, and
					// the run's item.
					for (int j = 0; j < 11; j++) SchoolData.SetCharacterData(0, j, "", j + 1, item, SchoolData.DataType.OWN, false);
				});
				Touch(new Vector3(600, 300), new Vector3(600, 300), 0.0f);
				Run("wait 0.3");
				z.Add(Find<BallManager>().GetPos().z);
			}
			// Example: z of 10, 12 and 13 passes, since 11 < 12 and 12.6 < 13.
			Assert.True(z[0] * 1.1f < z[1] && z[1] * 1.05f < z[2], string.Join(" ", z));
		}

		[Fact]
		public void AKickItemPickedBeforeTheMatchKicksTheKickOffFarther()
		{
			var z = new System.Collections.Generic.List<float>();
			foreach (int item in new[] { 0, 14 })	// none, then kick power large
			{
				if (z.Count > 0) Again();
				Random.InitState(3);
				// Closes the help with one CloseHelp command instead of StartMatch's three help
				// clicks, then reaches the title.
				Run("wait 2", "click LoginBonus ClickClose", "wait 1", "click Scene_Help CloseHelp", "wait 1", "click adObj ClickClose", "wait 3");
				// Adds one of the item to the held stock before the item select, so it can be
				// chosen. Item 0 is added too, for the baseline run.
				GameSaveData.AddItemHaveNum(item);
				// Takes the default match time and picks the item on the item select instead of
				// going through StartMatch's school screen.
				Run("click Scene_Title ClickSingleBtn", "wait 2", "click Scene_MatchTimeSelect ClickDecisionBtn", "wait 2", "click Scene_ItemSelect ClickItemSelectBtn " + item + " " + item,
					"click Scene_ItemSelect ClickDecisionBtn", "click Scene_ItemSelect ClickDecisionBtn", "click Scene_ItemSelect ClickAreaSelectBtn", "wait 2",
					"click AreaBtn1 OnClick", "click Scene_AreaSelect ClickDecisionBtn", "wait 8", "click NativeAd_0 ClickStart", "wait 2");
				Assert.Equal("MAIN_GAME", Host.GameHost.NowScene());
				Touch(new Vector3(600, 300), new Vector3(600, 300), 0.0f);
				Run("wait 0.3");
				z.Add(Find<BallManager>().GetPos().z);
			}
			// The item run must go more than 10% farther than the run without the item.
			Assert.True(z[0] * 1.1f < z[1], string.Join(" ", z));
		}

		[Fact]
		public void ACpuWithAttackTacticsStandsFartherForwardThanOneWithDefense()
		{
			float[] forward = new float[2];
			for (int i = 0; i < 2; i++)
			{
				if (i > 0) Again();
				// The first pass sets the CPU to attack and the second to defense; the closure
				// reads i when StartMatch calls it.
				StartMatch("ClickSingleBtn", () => GameSaveData.SetCpuTacticsType(i == 0 ? GameDataParams.AiTacticsType.ATTACK : GameDataParams.AiTacticsType.DEFENSE));
				Run("wait 2");
				// The negated sum of z over team 1's 11 characters: the farther the side stands
				// toward -z, the larger the value.
				forward[i] = -Team(1).Sum(c => c.GetPos().z);	// team 1 attacks -z in the first half
			}
			// The margin of 11 × 4 = 44 asks for the attack side to stand on average 4 units
			// farther forward per character.
			Assert.True(forward[0] > forward[1] + 11 * 4, string.Join(" ", forward));
		}

		[Fact]
		public void BallOverTheLinesGivesGoalsOwnGoalsThrowInsCornersAndGoalKicks()
		{
			StartMatch("ClickSingleBtn");
			Run("wait 2");
			BallManager ball = Find<BallManager>();
			void Shoot(CharacterScript kicker, float x, float z, float toX, float toZ)
			{
				foreach (CharacterScript c in Object.FindObjectsOfType<CharacterScript>()) c.SetTouchWait(1);
				ball.SetPos(new Vector3(x, 0, z));
				ball.Kick(kicker, new Vector3(toX - x, 0, toZ - z), 30);
				Run("wait 0.1");
			}
			// team 1 defends +z in the first half: its own shot in there is an own goal for team 0, and team 1 kicks off
			Shoot(Team(1)[9], 2, 50, 2, 60);
			MainGameManager.GoalData goal = Find<MainGameManager>().GetGoalDataListTeam(0).Single();
			Assert.True(goal.isOwn && goal.isFirstHalf);
			Assert.Equal(1, Find<GameUiManager>().GetTotalScore(0));
			Run("wait 3.2");
			// After the 3.2 s reset, team 1, the side scored against, has the ball.
			Assert.Equal(1, ball.GetHaveChara().TeamNo);
			Shoot(Team(0)[9], 32, 0, 40, 0);
			// The throw-in goes to team 1 at x 34, the side line, after team 0 kicked the ball out
			// toward +x.
			Assert.Equal((1, 34f), (ball.GetHaveChara().TeamNo, ball.GetHaveChara().GetPos().x));
			Shoot(Team(1)[5], 20, 50, 20, 60);
			// Team 1 kicked the ball over its own goal line at x 20, away from the goal, so team 0
			// takes a corner at (34, 0, 52.5).
			Assert.Equal((0, new Vector3(34, 0, 52.5f)), (ball.GetHaveChara().TeamNo, ball.GetHaveChara().GetPos()));
			Shoot(Team(0)[9], 20, 50, 20, 60);
			// Team 0 kicked the ball over the same line, so team 1's first character takes a goal
			// kick.
			Assert.Same(Team(1)[0], ball.GetHaveChara());
			// the idle player's throw-in waits for the 4 s gauge, then is taken for them
			Shoot(Team(1)[9], 32, 0, 40, 0);
			CharacterScript taker = ball.GetHaveChara();
			// Team 0's player gives no input, so after 3.5 s the same character still holds the
			// ball.
			Run("wait 3.5");
			Assert.Equal((0, taker), (taker.TeamNo, ball.GetHaveChara()));
			Run("wait 1");
			// Past the 4 s gauge the throw is taken and a different character, or no one, has the
			// ball.
			Assert.NotSame(taker, ball.GetHaveChara());
			// Only the own goal counted; the out-of-play kicks added no score.
			Assert.Equal(1, Find<GameUiManager>().GetTotalScore(0) + Find<GameUiManager>().GetTotalScore(1));
		}

		[Fact]
		public void InATwoPlayerMatchTeam1sScorePopupSitsAtTheSameHeightForEachGoal()
		{
			StartMatch("ClickMultiBtn");
			Run("wait 2");
			BallManager ball = Find<BallManager>();
			var y = new System.Collections.Generic.List<float>();
			for (int i = 0; i < 2; i++)
			{
				// team 1 attacks -z in the first half
				foreach (CharacterScript c in Object.FindObjectsOfType<CharacterScript>()) c.SetTouchWait(1);
				ball.SetPos(new Vector3(2, 0, -50));
				ball.Kick(Team(1)[9], Vector3.back, 30);
				Run("wait 0.1");
				// The popup's local y is read 0.1 s after each goal, while it is on screen.
				y.Add(GameObject.Find("addScoreObj").transform.localPosition.y);
				// Waits for the kick-off reset before the next goal.
				Run("wait 3.2");
			}
			Assert.Equal(2, Find<GameUiManager>().GetTotalScore(1));
			// Both goals put team 1's popup at exactly the same local height.
			Assert.Equal(y[0], y[1]);
		}

		/// <summary>
		/// Presses at from, holds 0.1 s, moves to to, holds for seconds, then releases and waits
		/// 0.04 s so the release is seen. The hold after the move is seconds + 0.1 in all.
		/// </summary>
		void Touch(Vector3 from, Vector3 to, float seconds)
		{
			Input.SetMouse(true, from);
			Run("wait 0.1");
			Input.SetMouse(true, to);
			Run("wait " + seconds);
			Input.SetMouse(false, to);
			Run("wait 0.04");
		}
	}
}
