/*
 * Plays the mini game from the title and checks kick power, scoring, the points saved over a
 * restart, the cooldown dialog and title badge, the exits to the title and the result screen's
 * faces and crackers. StartAndHold leaves a kick held at the right half of the screen; the test
 * then releases it or reads the gauge first.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MiniGameTests : GameTest
	{
		/// <summary>From the title into the mini game, start, and hold the kick on the right half of the screen.</summary>
		Scene_MiniGame StartAndHold(float seconds)
		{
			// The touch at (600, 500) stays pressed for the given seconds; the caller ends it with
			// "release".
			Run("click Scene_Title ClickPleasureBtn", "wait 4", "click Scene_MiniGame ClickStartButton", "wait 1", "touch 600 500", "wait " + seconds);
			return UnityEngine.Object.FindObjectOfType<Scene_MiniGame>();
		}

		[Fact]
		public void PlayKicksWithTheHeldPowerScoresTheDroppedTargetsAndSavesThePoints()
		{
			ToTitle();
			Scene_MiniGame scene = StartAndHold(0.7f);
			// The save time is stored as a DateTime.ToBinary string and is already written while
			// the kick is held.
			DateTime saved = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME)));
			Assert.True((DateTime.Now - saved).TotalSeconds < 10);
			// A 0.7 s hold is expected to leave the gauge's z scale between 0.6 and 0.8.
			Assert.InRange(UnityEngine.Object.FindObjectOfType<CharacterCursor>().transform.Find("gauge").localScale.z, 0.6f, 0.8f);
			Run("release", "wait 0.1");
			Assert.Contains("AudioSource.Play: kick", Log);
			Vector3 v = UnityEngine.Object.FindObjectOfType<MiniGameBall>().GetRigid().velocity;
			// Checks only the flat direction: a dot product above 0.999 keeps the ball within
			// about 2.6° of where the character faces.
			Assert.True(Vector3.Dot(new Vector3(v.x, 0, v.z).normalized, MiniGameCharacter.Instance.transform.forward) > 0.999f);
			Run("wait 4", "text");
			int score = scene.GetTotalPoint();
			Assert.True(score > 0);
			Assert.Contains("AudioSource.Play: panel_light", Log);
			Assert.Contains("scoreText: " + score + "pt 獲得", Log);
			Assert.Contains("pointText: " + (1100 + score) + " P", Log);
			Restart();
			Assert.Equal(1100 + score, GameSaveData.GetHavePoint());
		}

		[Fact]
		public void WithinFiveHoursTheTimeDialogCoversTheStartAndTheTitleBadgeIsOff()
		{
			ToTitle();
			Assert.NotNull(GameObject.Find("miniGameIcon"));
			StartAndHold(0.1f);
			Run("release", "wait 4", "click MiniGameResult ClickTitleButton", "wait 3");
			Assert.Null(GameObject.Find("miniGameIcon"));
			Run("click Scene_Title ClickPleasureBtn", "wait 4", "text");
			// Seconds after a play, the cooldown countdown starts at 04:59:5x.
			Assert.Contains(Log, l => l.StartsWith("timeText: 遊べるまであと04:59:5"));
			Assert.NotNull(GameObject.Find("timeCheckDialog"));
			// Moves the save time back by the full time span, so on its next check the dialog
			// finds the wait over and closes.
			PlayerPrefs.SetString(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME, DateTime.Now.AddSeconds(-Scene_MiniGame.PREF_MINIGAME_TIME_SPAN).ToBinary().ToString());
			Run("wait 1.1");
			Assert.Null(GameObject.Find("timeCheckDialog"));
			Run("key Escape", "wait 3");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
			Assert.NotNull(GameObject.Find("miniGameIcon"));
		}

		[Fact]
		public void ResultTitleButtonAndBackKeyLeaveToTitle()
		{
			ToTitle();
			StartAndHold(0.3f);
			Run("release", "wait 4", "click MiniGameResult ClickTitleButton", "wait 3");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
			Run("click Scene_Title ClickPleasureBtn", "wait 4", "key Escape", "wait 3");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
		}

		[Theory]
		[InlineData(new[] { 0 }, "sp_2", false)]
		[InlineData(new[] { 3 }, "normal", false)]
		[InlineData(new[] { 8 }, "sp_1", false)]
		[InlineData(new[] { 8, 0 }, "sp_0", true)]
		public void ScoreBandsPickTheFaceAndOnlyAboveThreeHundredTheCrackers(int[] dropped, string face, bool crackers)
		{
			ToTitle();
			Run("click Scene_Title ClickPleasureBtn", "wait 4");
			// Sorts by name so each index names the same target in every case.
			MiniGameTarget[] targets = UnityEngine.Object.FindObjectsOfType<MiniGameTarget>().OrderBy(t => t.name).ToArray();
			// Marks targets dropped directly and opens the result without kicking; only the
			// dropped set decides the face.
			foreach (int i in dropped) targets[i].IsDrop = true;
			UnityEngine.Object.FindObjectOfType<MiniGameResult>().ShowResult();
			Run("wait 0.1");
			// The face sprite is "chara_1_" plus the band's name, from sp_2 when only target 0 is
			// dropped to sp_0 when 8 and 0 are.
			Assert.Equal("chara_1_" + face, GameObject.Find("chara").GetComponent<tk2dSpriteController>().TextureName);
			Assert.Equal(crackers, Log.Contains("AudioSource.Play: cracker"));
		}
	}
}
