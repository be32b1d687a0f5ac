/*
 * Plays the 1-on-1 head soccer through the host: random matching with an Opponent command for the
 * other side, the CPU match when nobody joins, cancelling, the point cost and video offer, room
 * codes, and the saved win, draw and loss record.
 */
using Host;
using TrueSync;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The 1-on-1 head soccer: matching (random and by room code), the networked match and its record.</summary>
	public class HeadTests : GameTest
	{
		/// <summary>
		/// Waits out the boot, asks SceneManager for the named scene, then waits for the change.
		/// </summary>
		void Open(string scene) => Run("wait 3", "click SceneManager NextScene " + scene + " OUT false 0", "wait 3");

		/// <summary>Plays player 1 (attacking right) with the keys until the match ends: behind the ball, then kick.</summary>
		void PlayToTheRight()
		{
			Transform me = GameObject.Find("Player1").transform, ball = GameObject.Find("Ball").transform;
			// Time.time < 200 bounds the loop, so a match that never ends cannot spin forever;
			// each pass sends one key command.
			while (!GameEndHandler.RESULT && Time.time < 200)
			{
				float dx = ball.position.x - me.position.x;
				// If the ball is more than 0.3 behind, step left; within 1.2, kick; ahead by under
				// 0.8, jump; otherwise run right. For example, a ball 2 to the right and 2 away
				// gives RightArrow, and 0.5 right and 1.5 away gives UpArrow.
				Run(dx < -0.3f ? "key LeftArrow" : Vector3.Distance(ball.position, me.position) < 1.2f ? "key Space" : dx < 0.8f ? "key UpArrow" : "key RightArrow");
			}
		}

		static int Score(string goal) => GameObject.Find(goal).GetComponent<GoalBehavior>().score;

		[Fact]
		public void RandomMatchAgainstAnOpponentCountsGoalsAndSavesTheWin()
		{
			Open("RANDOM_MATCH");
			int points = GameSaveData.GetHavePoint();
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 1", "click Opponent Match Rival區x區3", "wait 7");
			Assert.Equal("HeadSoccer", Engine.LoadedLevel);
			Assert.Equal(Scene_RandomMatch.PLAYER_NUM.PLAYER_1, Scene_RandomMatch.playerNum);
			Assert.Contains("Name2: Rival", GameHost.Texts());
			PlayToTheRight();
			// The match leaves the balance 100 lower.
			Assert.Equal(points - 100, GameSaveData.GetHavePoint());
			Assert.True(Score("Goal2") > Score("Goal1"));
			Run("wait 10", "text");
			Assert.Equal("RANDOM_MATCH", GameHost.NowScene());
			Assert.Equal(1, PlayerPrefs.GetInt(Scene_RandomMatch.PREF_1ON1_WIN));
			Assert.Contains("resultText: 勝利！", Log);
			Assert.Contains("recordText: 1勝0負\n0引き分け", Log);
		}

		[Fact]
		public void AnOpponentFoundJustBeforeTheCpuTimeIsStillTheRival()
		{
			Open("RANDOM_MATCH");
			// Seventeen seconds into the search the opponent still arrives in time to be the
			// Rival, so no CPU match starts.
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 17", "click Opponent Match Rival區x區3", "wait 7");
			Assert.Equal("HeadSoccer", Engine.LoadedLevel);
			Assert.False(Scene_RandomMatch.SINGLE_PLAY);
			Assert.Contains("Name2: Rival", GameHost.Texts());
		}

		[Fact]
		public void JoiningTheOpponentsRoomMakesPlayerTwoAndAnIdleMatchIsADraw()
		{
			Open("RANDOM_MATCH");
			Run("click Opponent Match Rival區x區3", "click Scene_RandomMatch ClickMatchingBtn", "wait 7");
			Assert.Equal("HeadSoccer", Engine.LoadedLevel);
			Assert.Equal(Scene_RandomMatch.PLAYER_NUM.PLAYER_2, Scene_RandomMatch.playerNum);
			Run("wait 75", "text");
			Assert.Equal(1, PlayerPrefs.GetInt(Scene_RandomMatch.PREF_1ON1_DRAW));
			Assert.Contains("resultText: 引き分け", Log);
		}

		[Fact]
		public void AMatchLeftUnfinishedShowsAsALossWithoutARecord()
		{
			Open("RANDOM_MATCH");
			// Restarting while the match runs leaves it unfinished; on return it shows as a loss,
			// but the record stays at no wins, losses or draws.
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 1", "click Opponent Match Rival區x區3", "wait 9");
			Assert.Equal("HeadSoccer", Engine.LoadedLevel);
			Restart();
			Open("RANDOM_MATCH");
			Run("text");
			Assert.Contains("resultText: 敗北…", Log);
			Assert.Contains("recordText: 0勝0負\n0引き分け", Log);
		}

		[Fact]
		public void WithNobodyTheCpuPlaysAfterTwentySecondsAndBeatsAnIdlePlayer()
		{
			Open("RANDOM_MATCH");
			// Still searching at 19 s; by 28 s the CPU match has loaded.
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 19");
			Assert.NotEqual("HeadSoccer", Engine.LoadedLevel);
			Run("wait 9");
			Assert.Equal("HeadSoccer", Engine.LoadedLevel);
			Assert.True(Scene_RandomMatch.SINGLE_PLAY);
			Run("wait 10");
			// The CPU has moved away from its start at x = 4.
			Assert.NotEqual(4f, GameObject.Find("Player2").transform.position.x);
			Run("wait 60", "text");
			Assert.Equal(1, PlayerPrefs.GetInt(Scene_RandomMatch.PREF_1ON1_LOSE));
			Assert.Contains("resultText: 敗北…", Log);
		}

		[Fact]
		public void InACpuMatchNobodyPlaysBeforeTheClockStartsSoKickOffIsNilNil()
		{
			Open("RANDOM_MATCH");
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 26");
			Transform me = GameObject.Find("Player1").transform, cpu = GameObject.Find("Player2").transform;
			Time_Head clock = GameObject.Find("Time").GetComponent<Time_Head>();
			// Until the clock starts, keys move nobody, so both players stay at x = -4 and 4;
			// Time.time < 100 bounds the loop.
			while (!clock.IsPlay() && Time.time < 100)
			{
				Assert.Equal((-4f, 4f), (me.position.x, cpu.position.x));
				Run("key RightArrow", "key UpArrow", "key Space");
			}
			Assert.Equal(0, Score("Goal1") + Score("Goal2"));
		}

		[Fact]
		public void ACancelDuringTheCpuNoticeLetsMatchingStartAFreshSearch()
		{
			Open("RANDOM_MATCH");
			int points = GameSaveData.GetHavePoint();
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 23", "text");
			Assert.Contains("message: CPUとマッチングします", Log);
			// A cancel during the CPU notice, a fresh search 2.1 s later, a second cancel and then
			// 25 s leave no exception logged, a disconnected client, no match and no points spent.
			Run("click Scene_RandomMatch ClickMatchingCancelBtn", "wait 2.1", "click Scene_RandomMatch ClickMatchingBtn", "wait 5",
				"click Scene_RandomMatch ClickMatchingCancelBtn", "wait 25");
			Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
			Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
			Assert.NotEqual("HeadSoccer", Engine.LoadedLevel);
			Assert.Equal(points, GameSaveData.GetHavePoint());
		}

		[Fact]
		public void NotEnoughPointsOffersTheVideoWhoseRewardAddsAHundred()
		{
			Open("RANDOM_MATCH");
			// Sets the balance to exactly 50, below the entry cost.
			GameSaveData.AddHavePoint(50 - GameSaveData.GetHavePoint(), true);
			Run("click Scene_RandomMatch ClickMatchingBtn", "text");
			Assert.Contains("dialogText: ポイントが足りません\n無料でポイントを\n獲得しますか？", Log);
			Run("click DM ClickButton 0", "text");
			Assert.Contains("dialogText: 動画を見て100ポイント\n獲得しますか？", Log);
			Run("click DM ClickButton 0", "wait 4", "text");
			// 50 + 100 from the video gives 150, and no room was joined.
			Assert.Equal(150, GameSaveData.GetHavePoint());
			Assert.Contains("havePointText: 150", Log);
			Assert.Null(PhotonNetwork.room);
		}

		[Fact]
		public void RoomMatchByCodeAndAWrongCode()
		{
			Open("ROOM_MATCH");
			// Joining with code 999999 gives the wrong-ID dialog.
			Run("click Scene_RoomMatch ClickSelectJoinBtn", "click idInput OnClick", "click idInput Submit 999999", "click Scene_RoomMatch ClickJoinBtn", "wait 1", "text");
			Assert.Contains("dialogText: IDが間違っています！", Log);
			Run("click DM ClickButton 0", "click Scene_RoomMatch ClickReturnBtn_Join", "click Scene_RoomMatch ClickSelectCreateBtn", "wait 1");
			string code = GameObject.Find("roomId").GetComponent<TMPro.TextMeshPro>().text;
			// The created room's code is six digits; the Opponent Join command uses it, making
			// this side player 1 with one other player.
			Assert.Matches("^[0-9]{6}$", code);
			Run("click Opponent Join Friend區x區1 " + code, "wait 1");
			Assert.Equal("HeadSoccer", Engine.LoadedLevel);
			Assert.Equal(Scene_RandomMatch.PLAYER_NUM.PLAYER_1, Scene_RandomMatch.playerNum);
			Assert.Single(PhotonNetwork.otherPlayers);
		}

		[Fact]
		public void CancelStopsMatchingAndBackLeavesToEventSelect()
		{
			Open("RANDOM_MATCH");
			Run("click Scene_RandomMatch ClickMatchingBtn", "wait 1.5", "click Scene_RandomMatch ClickMatchingCancelBtn", "text");
			Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
			Assert.Null(PhotonNetwork.room);
			Assert.Contains("message: 開始ボタンを押すと始まります", Log);
			Run("wait 25");
			Assert.NotEqual("HeadSoccer", Engine.LoadedLevel);
			Run("click Scene_RandomMatch ClickReturnBtn", "wait 2");
			Assert.Equal("EVENT_SELECT", GameHost.NowScene());
		}
	}
}
