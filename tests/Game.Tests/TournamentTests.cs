// The tournament: entry and bracket, a round, a loss, the final and its rewards, draws and forfeits, the days, the navigator's lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Backend;
using Host;
using UnityEngine;
using Xunit;
using static GameSaveData;

namespace Game.Tests
{
	/// <summary>
	/// Each test drives the game through the GameTest harness: Run sends script commands such as
	/// click, wait, touch and text, Log holds the output lines, and Server.ClockOffset and
	/// Server.Down change what the server answers. Assertions read save data through the static
	/// GameSaveData helpers, and read scene state by reflection on private fields.
	/// </summary>
	public class TournamentTests : GameTest
	{
		/// <summary>
		/// First throws when no scene object carries a Scene_Tournament, so this property is read
		/// only while the tournament scene is loaded.
		/// </summary>
		static Scene_Tournament Scene => Engine.SceneObjects().Select(g => g.GetComponent<Scene_Tournament>()).First(c => c != null);
		/// <summary>
		/// Reads an instance field by name, public or not. A wrong name makes GetField return null
		/// and the call throw; a wrong T throws on the cast.
		/// </summary>
		static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		static DateTime Clock => SingletonCustom<NiftyNetwork>.Instance.GetClock();
		/// <summary>
		/// The start button's state is told by its sprite name; these tests expect "font_start",
		/// "font_rematch" or "font_notice".
		/// </summary>
		static string StartButton => Field<tk2dSprite>(Scene, "startBtnText").CurrentSprite.name;
		/// <summary>
		/// Slots 0 to 7 are in bracket order, so slots 2k and 2k+1 meet in the first round, as the
		/// tests' use of me ^ 1 for the opponent shows.
		/// </summary>
		static string School(int slot) => SchoolData.GetSchoolName(slot, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT);

		/// <summary>
		/// A touch and release at the screen origin, which moves the current production or
		/// navigator line on by one step.
		/// </summary>
		void Tap() => Run("touch 0 0", "release");

		/// <summary>The elimination's three taps: the regret line, the encouraging line, the close.</summary>
		void CloseElimination() { Tap(); Run("wait 2"); Tap(); Run("wait 1"); Tap(); Run("wait 1"); }

		/// <summary>A signed-up profile in prefecture 12, where one stored school (青葉高校) plays.</summary>
		void SignUp()
		{
			ToTitle();
			// Prefecture 12 is what later tests expect for every school in the bracket and for the
			// player's own entry.
			Run("click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3", "click OnlineProfile InputName 星稜高校", "click OnlineProfile ClickAddress 12",
				"click OnlineProfile ClickTactics 1", "click OnlineProfile ClickDecide", "wait 2");
		}

		/// <summary>Event select, then its tournament button.</summary>
		void OpenTournament(float wait = 3) => Run("click SceneManager NextScene EVENT_SELECT OUT false 0", "wait 2", "click Scene_EventSelect ClickEventBtn 1", "wait " + wait);

		/// <summary>The tournament status that event select shows.</summary>
		string EventStatus()
		{
			Run("click SceneManager NextScene EVENT_SELECT OUT false 0", "wait 2");
			// Only an active and enabled Scene_EventSelect counts, so a disabled one still in the
			// scene is passed over.
			Scene_EventSelect e = Engine.SceneObjects().Select(g => g.GetComponent<Scene_EventSelect>()).First(c => c != null && c.isActiveAndEnabled);
			// There are two status texts. Index 0 is read when the first tournament data object is
			// shown, and index 1 otherwise.
			return Field<TMPro.TextMeshPro[]>(e, "jointText")[Field<GameObject[]>(e, "tournamentDataObj")[0].activeSelf ? 0 : 1].text;
		}

		/// <summary>First entry: the opening (tap), school 1 chosen on the school select, the navigator (tap), the name roulette.</summary>
		void Enter()
		{
			SignUp();
			// The longer wait leaves time for the rival fetch and the opening production before
			// the first tap.
			OpenTournament(8);
			Tap();
			// Help is closed before the navigator tap, and the tap after it starts the name
			// roulette that the final wait lets finish.
			Run("wait 2", "click Scene_SchoolEditSelect ClickSelectBtn 1", "wait 2", "click Scene_Help CloseHelp", "wait 3");
			Tap();
			Run("wait 8");
		}

		/// <summary>A later day's event: the opening (tap), the navigator (tap), the roulette.</summary>
		void NextDay()
		{
			// The offset is added to, not set, so two NextDay calls leave the server two days
			// ahead.
			Server.ClockOffset += TimeSpan.FromDays(1);
			OpenTournament(8);
			Tap();
			Run("wait 3");
			Tap();
			Run("wait 8");
		}

		/// <summary>Start → the match, whose result is recorded as its result screen does (the player's score first) → back on the bracket.</summary>
		void Play(int mine, int theirs)
		{
			Run("click Scene_Tournament ClickStartBtn", "wait 12", "click NativeAd_0 ClickStart", "wait 2");
			Assert.Equal("MAIN_GAME", GameHost.NowScene());
			// The result is written straight to save data instead of the match being played, then
			// returning to TOURNAMENT lets the bracket take it in and decide the round's other
			// matches.
			SetTournamentBattleResult(mine, theirs, -1, -1, TournamentType.MAX, true, true);
			Run("click SceneManager NextScene TOURNAMENT OUT false 0", "wait 10");
		}

		/// <summary>Every match of a round that is decided: a winner, no draw.</summary>
		static void AssertRoundDecided(int round)
		{
			// Round r has 4 >> r matches: 4 in the first round, 2 in the semifinal and 1 in the
			// final.
			for (int j = 0; j < 4 >> round; j++)
			{
				Assert.True(IsTournamentBattled(round, j));
				int p0 = GetTournamentResultPoint(0, round, j, TournamentType.MAX), p1 = GetTournamentResultPoint(1, round, j, TournamentType.MAX);
				Assert.NotEqual(p0, p1);
				// The stored winner is the side with more points; for example, points 3 and 1 give
				// 0.
				Assert.Equal(p0 > p1 ? 0 : 1, GetTournamentBattleResult(round, j));
			}
		}

		[Fact]
		public void EnteringFetchesRivalsAndDrawsAnEightSchoolBracketWithThePlayersSchoolThatTheNextVisitKeeps()
		{
			Enter();
			// The log line is written when rival data is fetched from the server.
			Assert.Contains("対戦相手データを引っ張ってきた", Log);
			Assert.Contains("AudioSource.Play: tournament_open", Log);
			Assert.Equal("TOURNAMENT", GameHost.NowScene());
			Assert.True(IsTournamentPt() && IsLoadTournamentOpponent(TournamentType.PREFECTURAL_COMPE));
			string[] bracket = Enumerable.Range(0, 8).Select(School).ToArray();
			int me = GetTournamentPtNo();
			// The player's slot holds the player's own school 1, which was chosen on the school
			// select in Enter.
			Assert.Equal(SchoolData.GetSchoolName(1, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.OWN), bracket[me]);
			Assert.Contains("青葉高校", bracket);
			Assert.Equal(12, SchoolData.GetPrefectures(0, SchoolData.DataType.TOURNAMENT_OWN));
			// Filler schools come from the player's prefecture, and no name is there twice.
			Assert.All(Enumerable.Range(0, 8), i => Assert.Equal(12, SchoolData.GetPrefectures(i, SchoolData.DataType.TOURNAMENT)));
			Assert.Equal(8, bracket.Distinct().Count());
			Assert.Equal("東京都大会", Field<TMPro.TextMeshPro>(Scene, "headLineText").text);
			Assert.Equal(bracket, Field<TournamentSchoolData[]>(Scene, "schoolData").Select(p => Field<TMPro.TextMeshPro[]>(p, "schoolNameText")[0].text));
			Assert.Equal("font_start", StartButton);
			// The text command writes the dialog's texts to Log, so the checks below find the
			// school name and each of the first 11 players there.
			Run("click Scene_Tournament ClickSchoolBtn 5", "text");                     // a plate's school and its 11 players
			Assert.Contains("schoolName: " + bracket[5], Log);
			Assert.All(SchoolData.GetCharacters(5, SchoolData.DataType.TOURNAMENT).Take(11), c => Assert.Contains("nameText: " + c.name, Log));
			Run("click SchoolDetailsDialog ClickCloseBtn", "wait 1");

			// After leaving, restarting and reopening, the bracket and the player's slot must come
			// back from save data unchanged rather than be drawn again.
			Run("click Scene_Tournament ClickReturnBtn", "wait 3");
			Assert.Equal("EVENT_SELECT", GameHost.NowScene());
			Restart();
			ToTitle();
			OpenTournament(4);
			Assert.Equal(bracket, Enumerable.Range(0, 8).Select(School));
			Assert.Equal(me, GetTournamentPtNo());
			Assert.Equal(bracket, Field<TournamentSchoolData[]>(Scene, "schoolData").Select(p => Field<TMPro.TextMeshPro[]>(p, "schoolNameText")[0].text));
		}

		[Fact]
		public void ARestartedProfileMeetsTheSchoolsOfItsPrefecture()
		{
			SignUp();
			// The app quits before any tournament visit, so the rivals are fetched by a profile
			// that has only been reloaded from save data.
			Run("quit");
			Restart();
			ToTitle();
			OpenTournament();
			// 青葉高校, stored on the server in prefecture 12 with two wins.
			Assert.Contains(Enumerable.Range(1, 7), i => School(i) == "青葉高校" && SchoolData.GetWinningPercentage(i, SchoolData.DataType.TOURNAMENT) == 1f);
			Assert.DoesNotContain(Enumerable.Range(1, 7), i => School(i) == "星稜高校");   // not its own record on the server
		}

		[Fact]
		public void AWinIsCountedOnceWhenTheAppIsKilledAfterIt()
		{
			Enter();
			int points = GetHavePoint();
			// The restart comes straight after the win, before the bracket is visited again.
			Play(1, 0);
			Restart();
			ToTitle();
			OpenTournament(10);
			// One counted match shows that the win before the kill was saved once and not
			// replayed.
			Assert.Equal(1, GetTournamentBattleNum());
			Assert.Equal("font_start", StartButton);
			Play(1, 0);
			Play(1, 0);
			Restart();
			ToTitle();
			OpenTournament(10);
			// The final's 1000 points and the single title are checked after a restart, so the
			// reward is not given twice.
			Assert.Equal((points + 1000, 1), (GetHavePoint(), GetTournamentVictoryNum(TournamentType.PREFECTURAL_COMPE)));
			Assert.Equal(2, GetTournamentBattleNum());
		}

		[Fact]
		public void TheRewardButtonOpensTheRewardHelpPages()
		{
			Enter();
			Run("click Scene_Tournament ClickRewardBtn", "wait 1");
			TournamentRewardDialog dialog = Field<TournamentRewardDialog>(Scene, "tournamentRewardDialog");
			// The first page is the help dialog, and ClickPageChange moves on to its first page.
			Assert.Equal("helpDialog", dialog.GetDialog().name);
			Run("click TournamentRewardDialog ClickPageChange");
			Assert.Equal("helpPage0", dialog.GetDialog().name);
		}

		[Fact]
		public void ARoundShowsThePlayersResultDecidesTheOtherMatchesAndTheWinnersMoveOn()
		{
			Enter();
			int me = GetTournamentPtNo();
			Run("click Scene_Tournament ClickStartBtn", "wait 4");
			// The digit is picked by the match index me / 2. Slot 5, for example, gives index 2
			// and so the third full-width digit.
			Assert.Equal("１回戦 第" + "１２３４"[me / 2] + "試合", Field<TMPro.TextMeshPro>(Field<BattleStartProduction>(Scene, "battleStartProduction"), "battleDataText").text);
			// The opponent is the neighbouring slot, me ^ 1: slot 5 meets slot 4.
			Assert.Equal(School(me ^ 1), SchoolData.GetSchoolName(0, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.BATTLE_OPPONENT));
			Assert.True(CheckSelectMainGameMode(MainGameMode.TOURNAMENT));
			Run("wait 8", "click NativeAd_0 ClickStart", "wait 2");
			Assert.Equal("MAIN_GAME", GameHost.NowScene());
			SetTournamentBattleResult(3, 1, -1, -1, TournamentType.MAX, true, true);
			Run("click SceneManager NextScene TOURNAMENT OUT false 0", "wait 10");

			AssertRoundDecided(0);
			// The player's side in the match is me & 1, so slot 5 wins as side 1 of match 2.
			Assert.Equal(me & 1, GetTournamentBattleResult(0, me / 2));
			Assert.Equal(3, GetTournamentResultPoint(me & 1, 0, me / 2, TournamentType.MAX));
			// The player's count of decided matches: 0 after a draw, 1 after the first round and 2
			// after the semifinal, as the other tests show.
			Assert.Equal(1, GetTournamentBattleNum());
			Assert.False(IsTournamentBattled(1, 0));
			// The losers' plates turn grey; the player's line is drawn green.
			TournamentSchoolData[] plates = Field<TournamentSchoolData[]>(Scene, "schoolData");
			for (int j = 0; j < 4; j++)
			{
				// For match j, a result of 0 makes slot 2j + 1 the loser and a result of 1 makes
				// slot 2j the loser. For example, j = 2 with result 1 gives slot 4.
				int loser = j * 2 + 1 - GetTournamentBattleResult(0, j);
				Assert.Equal(ColorPalet.gray, Field<tk2dButtonController>(plates[loser], "button").Color);
				// The loser's paired slot, loser ^ 1, is the winner, and its plate stays white.
				Assert.Equal(ColorPalet.white, Field<tk2dButtonController>(plates[loser ^ 1], "button").Color);
			}
			// The first round's line for the player's match, the one its win is drawn along.
			TournamentLine line = Field<List<Scene_Tournament.TournamentLineList>>(Scene, "tournamentLineList")[0].line[me / 2];
			Assert.Equal(new Color32(0, 238, 11, 255), (Color32)Field<tk2dSlicedController[]>(line, "animationLine")[0].Color);
			Assert.Equal("font_start", StartButton);

			// A semifinal win must decide both semifinal matches and raise the count to 2.
			Play(2, 0);
			AssertRoundDecided(1);
			Assert.Equal(2, GetTournamentBattleNum());
		}

		[Fact]
		public void AWholeMatchPlayedToItsResultScreenIsDrawnOnTheBracket()
		{
			Enter();
			int me = GetTournamentPtNo();
			Run("click Scene_Tournament ClickStartBtn", "wait 12", "click NativeAd_0 ClickStart");
			// Polls up to 300 times at half a second each, about 150 seconds, until an active
			// ResultManager shows that the match has ended.
			for (int i = 0; i < 300 && !Engine.SceneObjects().Any(g => g.GetComponent<ResultManager>() != null && g.activeInHierarchy); i++) Run("wait 0.5");
			GameUiManager ui = SingletonCustom<GameUiManager>.Instance;
			// Side 0 is the player's total and side 1 the rival's.
			int mine = ui.GetTotalScore(0), theirs = ui.GetTotalScore(1);
			Run("wait 3", "click ResultManager ClickRtnButton", "wait 10");
			Assert.Equal("TOURNAMENT", GameHost.NowScene());
			// The player's score is stored on the player's side of its match and the rival's score
			// on the other side.
			Assert.Equal((mine, theirs), (GetTournamentResultPoint(me & 1, 0, me / 2, TournamentType.MAX), GetTournamentResultPoint(1 - (me & 1), 0, me / 2, TournamentType.MAX)));
			// A draw offers the rematch, a win the next start, and a loss the notice.
			Assert.Equal(mine == theirs ? "font_rematch" : mine > theirs ? "font_start" : "font_notice", StartButton);
			// After a draw the round is not decided, so only a decided result is checked
			// round-wide.
			if (mine != theirs) AssertRoundDecided(0);
		}

		[Fact]
		public void ALossPlaysTheEliminationAndSaysWhenTheNextEventOpens()
		{
			Enter();
			Play(0, 2);
			// The elimination starts once every later round's lines are drawn.
			Run("wait 8");
			Assert.Contains("AudioSource.Play: lose", Log);
			// A loss sets the lose flag, ends taking part, and frees school 1 from the tournament.
			Assert.True(IsTournamentLose());
			Assert.False(IsTournamentPt());
			Assert.False(SchoolData.IsUseTournament(1, SchoolData.DataType.OWN));
			AssertRoundDecided(0);
			// The elimination names the same match that the start production named.
			Assert.Equal("１回戦 第" + "１２３４"[GetTournamentPtNo() / 2] + "試合", Field<TMPro.TextMeshPro>(Field<LoseProduction>(Scene, "loseProduction"), "battleDataText").text);
			CloseElimination();
			Assert.Contains("DM: 次の大会は3日後に 開催されます 今しばらくお待ち下さい [OK]", Log);
			Assert.Equal("font_notice", StartButton);
		}

		[Fact]
		public void WinningTheFinalPlaysTheVictoryAndRewardDialogAndAddsThePointsOnce()
		{
			Enter();
			int points = GetHavePoint();
			Play(1, 0);
			Play(1, 0);
			Play(2, 1);
			// The final's win adds the 1000 points at once, before any dialog is shown.
			Assert.Equal(points + 1000, GetHavePoint());
			Assert.Equal(1, GetTournamentVictoryNum(TournamentType.PREFECTURAL_COMPE));
			Run("wait 6");
			Assert.Contains("AudioSource.Play: tournament_victory", Log);
			// More than four children under the fireworks manager show that the victory production
			// has fired.
			Assert.True(Field<FireWorksManager>(Field<VictoryProduction>(Scene, "victoryProduction"), "fireWorksManager").transform.childCount > 4);
			Tap();
			Run("wait 1");
			TournamentRewardDialog dialog = Field<TournamentRewardDialog>(Scene, "tournamentRewardDialog");
			Assert.True(dialog.IsOpen());
			Assert.Equal("1000P", Field<TMPro.TextMeshPro[]>(dialog, "pointText")[0].text);
			// Closing the reward dialog plays the point production; the points were already added.
			Run("click TournamentRewardDialog Close", "wait 2");
			Assert.Contains("PointGetProduction: +1000P", Log);
			Tap();
			Run("wait 1");
			Assert.Contains(Log, l => l.StartsWith("DM: ") && l.Contains("大会は 明日開催されます"));
			// Neither the dialogs nor reopening the tournament add the points again.
			Assert.Equal(points + 1000, GetHavePoint());
			OpenTournament(4);
			Assert.Equal(points + 1000, GetHavePoint());
			Assert.Equal("font_notice", StartButton);
		}

		[Fact]
		public void ANationalWinGivesTheRewardItemAndTheUniformsItsCountUnlocks()
		{
			Enter();
			int points = GetHavePoint();
			// Uses the first item in the reward unlock table and its count before the series.
			int item = GameDataParams.ITEM_REWORD_UNLOCK_DESC.Keys.First(), items = GetItemHaveNum(item);
			foreach (TournamentType type in new[] { TournamentType.PREFECTURAL_COMPE, TournamentType.REGIONAL_COMPE, TournamentType.NATIONAL_COMPE })
			{
				// Each later event is held on the next day, so the clock moves a day before the
				// regional and national events.
				if (type != TournamentType.PREFECTURAL_COMPE) NextDay();
				Assert.Equal(type, GetNowTournamentType());
				// The regional event's schools come from the player's region (関東).
				if (type == TournamentType.REGIONAL_COMPE) Assert.All(Enumerable.Range(0, 8), i => Assert.Equal("関東", GameDataParams.GetRegionalName(SchoolData.GetPrefectures(i, SchoolData.DataType.TOURNAMENT))));
				Play(1, 0);
				Play(1, 0);
				Play(1, 0);
				Assert.Equal(1, GetTournamentVictoryNum(type));
			}
			// Three final wins add 1000 + 1500 + 3000, or 5500 points in all.
			Assert.Equal(points + 1000 + 1500 + 3000, GetHavePoint());
			Assert.Equal(items + 1, GetItemHaveNum(item));
			// After one national win, a uniform is owned exactly when its needed win count is at
			// most 1.
			foreach (var u in GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM) Assert.Equal(u.Value <= 1, GetUniformHaveNum(u.Key) > 0);
			// Winning the national event ends taking part.
			Assert.False(IsTournamentPt());
			// The reward dialog: the national points and win count, then the page of the uniform just unlocked.
			Run("wait 6");
			Tap();
			Run("wait 1");
			TournamentRewardDialog dialog = Field<TournamentRewardDialog>(Scene, "tournamentRewardDialog");
			Assert.Equal(("3000P", "1回"), (Field<TMPro.TextMeshPro[]>(dialog, "pointText")[0].text, Field<TMPro.TextMeshPro[]>(dialog, "tournamentVictoryNumText")[0].text));
			Assert.Equal("nationalResultDialog", dialog.GetDialog().name);
			Run("click TournamentRewardDialog ClickPageChange");
			Assert.Equal("uniformPage0", dialog.GetDialog().name);
			// Once the uniform page is shown, its PlayerPrefs flag is 1.
			Assert.Equal(1, PlayerPrefs.GetInt("PREF_UNIFORM_GET_DIALOG_37"));
		}

		[Fact]
		public void ADrawOffersTheRematchAndLeavingAMatchFromThePauseForfeitsIt()
		{
			Enter();
			int me = GetTournamentPtNo();
			Play(1, 1);
			// A result of 2 marks the draw, and no winner is taken.
			Assert.Equal(2, GetTournamentBattleResult(0, me / 2));
			Assert.Equal("font_rematch", StartButton);
			// After the draw, the neighbouring match (me / 2) ^ 1 is still open and the count
			// stays at 0.
			Assert.False(IsTournamentBattled(0, (me / 2) ^ 1));
			Assert.Equal(0, GetTournamentBattleNum());
			// The rematch is won 2 to 1, which decides the round.
			Play(2, 1);
			AssertRoundDecided(0);
			Assert.Equal(1, GetTournamentBattleNum());

			// The pause screen's title button warns, and yes retires the match and opens the title.
			Run("click Scene_Tournament ClickStartBtn", "wait 12", "click NativeAd_0 ClickStart", "wait 2",
				"click Scene_MainGame ClickPauseButton", "click PauseManager ClickTitleButton", "click DM ClickButton 0", "wait 3");
			Assert.Contains("DM: このままタイトルへ戻ると 試合を棄権することになり ます。よろしいでしょうか? [はい] [いいえ]", Log);
			Assert.Equal("TITLE", GameHost.NowScene());
			OpenTournament(20);
			Assert.True(IsTournamentLose());
			// The forfeited semifinal goes to the other side. Slot 5 plays as side 0 of semifinal
			// match 1, so the stored winner is side 1.
			Assert.Equal(1 - ((me >> 1) & 1), GetTournamentBattleResult(1, me / 4));
			Assert.Contains("AudioSource.Play: lose", Log);
			TournamentLine line = Field<List<Scene_Tournament.TournamentLineList>>(Scene, "tournamentLineList")[1].line[me / 4];
			// A forfeit stores no score, so each point label of that line shows "-".
			Assert.All(Field<TMPro.TextMeshPro[]>(line, "pointText"), t => Assert.Equal("-", t.text));
		}

		[Fact]
		public void DaysMoveTheEventsOnAMissedDayForfeitsAndANewSeriesOpensAfterThree()
		{
			Enter();
			Play(1, 0);
			// The status reads that the player is taking part while the prefectural event is under
			// way.
			Assert.Equal("参加中", EventStatus());
			// The next day, in the middle of the prefectural event: a forfeit, and two days until the next series.
			Server.ClockOffset = TimeSpan.FromDays(1);
			Run("click Scene_EventSelect ClickEventBtn 1", "wait 20");
			Assert.Contains("大会の途中で日をまたいだので敗退", Log);
			Assert.True(IsTournamentLose());
			Assert.False(IsTournamentPt());
			// A negative semifinal point marks the match that was lost for missing the day.
			Assert.True(GetTournamentResultPoint(0, 1, GetTournamentPtNo() / 4, TournamentType.MAX) < 0);
			CloseElimination();
			Assert.Contains("DM: 次の大会は2日後に 開催されます 今しばらくお待ち下さい [OK]", Log);
			// The event select counts the same two days that the dialog gives.
			Assert.Equal("開催まであと 2 日", EventStatus());

			// Three days after the opening a new series is held and starts with the school choice.
			Server.ClockOffset = TimeSpan.FromDays(3);
			// Any server answer brings the game's clock to the server's.
			SingletonCustom<NiftyNetwork>.Instance.CallLogin(d => { });
			Run("wait 1");
			Assert.Equal("開催中", EventStatus());
			Run("click Scene_EventSelect ClickEventBtn 1", "wait 8");
			Assert.Contains("新しい大会へ進める", Log);
			Assert.False(IsTournamentLose());
			// The new series takes the current day as its opening day.
			Assert.Equal(Clock.Date, GetTournamentOpenDay().Date);
			Tap();
			Run("wait 2");
			// The tap after the opening leads to the school select, where a new series begins.
			Assert.Equal("SCHOOL_EDIT_SELECT", GameHost.NowScene());
		}

		[Fact]
		public void AnEventMissedWholeIsForfeitedWithFreshRivalsAndTheScreenSaysItEnded()
		{
			Enter();
			// The prefectural event is won, and then the whole regional day passes unplayed.
			Play(1, 0); Play(1, 0); Play(1, 0);
			Server.ClockOffset = TimeSpan.FromDays(2);
			OpenTournament(20);
			// The series stays at the regional event, which is counted as lost.
			Assert.Equal(TournamentType.REGIONAL_COMPE, GetNowTournamentType());
			Assert.True(IsTournamentLose());
			string[] bracket = Enumerable.Range(0, 8).Select(School).ToArray();
			// The fresh bracket holds the player's own school exactly once.
			Assert.Single(bracket, SchoolData.GetSchoolName(0, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT_OWN));
			Run("wait 8");
			CloseElimination();
			// The closing line starts with the event's headline name.
			Assert.Contains(Log, l => l.StartsWith("DM: " + Field<TMPro.TextMeshPro>(Scene, "headLineText").text + "は 終了しました 次の大会は明日開催されます"));
		}

		/// <summary>Each navigator line is followed by the voice paired with it in TournamentManagerWordList.</summary>
		[Fact]
		public void TheNavigatorsLinesComeWithTheirMatchingVoice()
		{
			var pairs = new Dictionary<string, string>();
			// Every static string[] field X of TournamentManagerWordList is expected to have an
			// X_VOICE array of the same length.
			foreach (FieldInfo f in typeof(TournamentManagerWordList).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string[])))
			{
				var voices = (AudioManager.VOICE_GIRL_INDEX[])typeof(TournamentManagerWordList).GetField(f.Name + "_VOICE", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				string[] words = (string[])f.GetValue(null);
				Assert.Equal(words.Length, voices.Length);
				// The key is the logged navigator line with its line breaks made into spaces, and
				// the value is the voice's play line in lower case.
				for (int i = 0; i < words.Length; i++) pairs["Navigator: " + words[i].Replace("\n", " ")] = "AudioSource.Play: " + voices[i].ToString().ToLower();
			}
			Enter();
			Play(2, 0);
			// A first-round win, then a semifinal loss, gives the six lines checked below.
			Play(0, 1);
			Run("wait 8");
			Tap(); Run("wait 2");
			string[] voiceNames = Enum.GetNames(typeof(AudioManager.VOICE_GIRL_INDEX)).Select(n => "AudioSource.Play: " + n.ToLower()).ToArray();
			var shown = Log.Select((l, i) => (l, i)).Where(x => x.l.StartsWith("Navigator: ")).ToList();
			// Each line's kind is its voice name after "tournament_" with trailing digits and
			// underscores removed; a name such as tournament_win_1 would give "win".
			Assert.Equal(new[] { "open", "match", "win", "match", "lose_regret", "lose_encourage" },
				shown.Select(x => pairs[x.l].Split("tournament_")[1].TrimEnd('0', '1', '2', '3', '4').TrimEnd('_')));
			// The first voice played after each line must be that line's pair.
			foreach (var (l, i) in shown) Assert.Equal(pairs[l], Log.Skip(i + 1).First(x => voiceNames.Contains(x)));
		}

		[Fact]
		public void AFailedRivalSearchOffersTheTitleOrARetry()
		{
			SignUp();
			Server.Down = true;
			OpenTournament();
			Assert.Contains("DM: 通信に失敗しました 通信環境のよい場所 でお試しください [タイトル] [リトライ]", Log);
			// While the server is down, no opponents are stored for the prefectural event.
			Assert.False(IsLoadTournamentOpponent(TournamentType.PREFECTURAL_COMPE));
			Server.Down = false;
			// Button 1 retries the search once the server is back.
			Run("click DM ClickButton 1", "wait 2");
			Assert.Contains("対戦相手データを引っ張ってきた", Log);
		}

		[Fact]
		public void TheScheduleHoldsOneEventADayAndANewSeriesFromTheThirdDay()
		{
			// The series opens an hour before midnight, and that day still counts as its first.
			DateTime open = new DateTime(2026, 12, 1, 23, 0, 0);
			SetTournamentOpenDay(open);
			SetLoadTournamentOpponent(true, TournamentType.PREFECTURAL_COMPE);
			// Not taking part: the series started at 23:00 counts that day as its first, the next series opens on day 3.
			Assert.Equal(new[] { 3, 2, 1, 0 }, Enumerable.Range(0, 4).Select(d => CheckNextTournamentOpenDays(open.Date.AddDays(d).AddHours(1))));
			Assert.Equal(TournamentType.PREFECTURAL_COMPE, CheckNeedTournamentOpponent(open.AddDays(3)));
			// TournamentType.MAX is the answer when no opponents are needed.
			Assert.Equal(TournamentType.MAX, CheckNeedTournamentOpponent(open.AddDays(2)));
			// Taking part and the prefectural final won: the regional event is held from the next day on.
			SetTournamentPt(true, false);
			SetTournamentPtNo(0, TournamentType.MAX, false);
			// The player, in slot 0, has won the final, round 2 match 0, by 1 to 0.
			SetTournamentBattleResult(1, 0, 2, 0, TournamentType.MAX, false);
			SetTournamentBattled(true, 2, 0, TournamentType.MAX);
			// 59 minutes after the opening it is still the same day, so no next event is open.
			Assert.False(CheckNextTournamentOpenDay(open.AddMinutes(59)));
			Assert.Equal(TournamentType.MAX, CheckNeedTournamentOpponent(open.AddMinutes(59)));
			// An hour after the opening the date has changed, and the regional event needs
			// opponents.
			Assert.True(CheckNextTournamentOpenDay(open.AddHours(1)));
			Assert.Equal(TournamentType.REGIONAL_COMPE, CheckNeedTournamentOpponent(open.AddHours(1)));
			// Two days on, the regional event is still the one that needs opponents.
			Assert.Equal(TournamentType.REGIONAL_COMPE, CheckNeedTournamentOpponent(open.AddDays(2)));
		}
	}
}
