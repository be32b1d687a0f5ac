/*
 * Tests for boot, the title screen and shared services: audio, help, dialogs, share, review
 * prompt, input filter and the point display. Each test reads the outcome from the scene name,
 * saved prefs, audio sources, or lines in Log and GameHost.Texts(). Several tests use Restart
 * after a setting or one-time gift to check what persists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleTests : GameTest
	{
		/// <summary>
		/// Taps through the three help pages. A tap on the last page closes the help.
		/// </summary>
		void CloseHelp() { for (int i = 0; i < 3; i++) Run("click Scene_Help ClickHelp", "wait 0.5"); }

		[Fact]
		public void StartShowsLoadingThenTitleWithLoginBonusVoiceAndBgm()
		{
			Run("wait 2");
			Assert.Contains(Log, l => l.StartsWith("Create No = "));
			Assert.Equal("TITLE", Host.GameHost.NowScene());
			// Booting must log a login bonus line and start the menu music. The title voice plays
			// once ToTitle has run.
			Assert.Contains("LoginBonus: +100P", Log);
			Assert.Contains("AudioSource.Play: menu", Log);
			ToTitle();
			Assert.Contains("AudioSource.Play: title_call", Log);
			Assert.Equal(1100, GameSaveData.GetHavePoint());
		}

		[Theory]
		[InlineData("ClickSingleBtn", "MATCH_TIME_SELECT", GameSaveData.MainGameMode.SINGLE)]
		[InlineData("ClickMultiBtn", "MATCH_TIME_SELECT", GameSaveData.MainGameMode.MULTI)]
		[InlineData("ClickSchoolEditBtn", "SCHOOL_EDIT_SELECT", GameSaveData.MainGameMode.SCHOOL_EDIT)]
		[InlineData("ClickPleasureBtn", "MINI_GAME", GameSaveData.MainGameMode.MINI_GAME)]
		[InlineData("ClickEventBtn", "EVENT_SELECT", GameSaveData.MainGameMode.NONE)]
		[InlineData("ClickRankingBtn", "ONLINE_BATTLE", GameSaveData.MainGameMode.NONE)]
		[InlineData("ClickGachaBtn", "GACHA", GameSaveData.MainGameMode.NONE)]
		public void TitleButtonsLeadToTheirScenesWithTheMode(string button, string scene, GameSaveData.MainGameMode mode)
		{
			ToTitle();
			Run("click Scene_Title " + button, "wait 2");
			Assert.Equal(scene, Host.GameHost.NowScene());
			// Rows with mode NONE only check the scene.
			if (mode != GameSaveData.MainGameMode.NONE) Assert.True(GameSaveData.CheckSelectMainGameMode(mode));
		}

		[Fact]
		public void HelpOverlayClosesAndShowsOnlyOnceOnFirstPlay()
		{
			Run("wait 2", "click LoginBonus ClickClose", "wait 1");
			// On first play, the help opens after the login bonus is closed.
			Assert.True(Scene_Help.Instance.IsOpen());
			CloseHelp();
			Assert.False(Scene_Help.Instance.IsOpen());
			// Closing the help stores the first-play flag, so after Restart the help no longer
			// opens.
			Assert.Equal(1, PlayerPrefs.GetInt("PREF_FIRST_HELPPLAY_DESC"));
			Run("quit");
			Restart();
			Run("wait 2", "click LoginBonus ClickClose", "wait 1");
			Assert.False(Scene_Help.Instance.IsOpen());
		}

		[Fact]
		public void SoundSettingsSwitchOffAndSurviveARestart()
		{
			ToTitle();
			// BGM and SE are switched off while voice stays on.
			Run("click Scene_Title ClickSoundBtn", "click SoundManager ClickBgmBtn", "click SoundManager ClickSeBtn", "click SoundManager ClickCloseBtn");
			Assert.Contains("Sound: BGM OFF / SE OFF / VOICE ON", Log);
			Assert.False(SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU));
			Restart();
			Run("wait 2");
			Assert.False(SingletonCustom<AudioManager>.Instance.IsBgmFlg());
			Assert.False(SingletonCustom<AudioManager>.Instance.IsSeFlg());
			// After Restart both flags are still off, and no menu playback appears after the Sound
			// line.
			Assert.DoesNotContain("AudioSource.Play: menu", Log.SkipWhile(l => !l.StartsWith("Sound:")));
		}

		[Fact]
		public void BgmSwitchedBackOnAfterARestartPlaysTheTitleMusic()
		{
			ToTitle();
			Run("click Scene_Title ClickSoundBtn", "click SoundManager ClickBgmBtn", "quit");
			Restart();
			// With only BGM off before Restart, switching it back on must make menu the last clip
			// played.
			Run("wait 3", "click Scene_Title ClickSoundBtn", "click SoundManager ClickBgmBtn", "wait 1");
			Assert.Equal("AudioSource.Play: menu", Log.Last(l => l.StartsWith("AudioSource.Play: ")));
		}

		/// <summary>
		/// Finds the AudioSource on the AudioManager child named after the clip entry.
		/// </summary>
		static AudioSource Source(string name) => SingletonCustom<AudioManager>.Instance.transform.Find(name).GetComponent<AudioSource>();

		[Fact]
		public void BgmAndVoicePlayAtTheAskedPitch()
		{
			ToTitle();
			// BgmPlay is given pitch 1.5 and VoicePlay pitch 0.8. The sources must keep exactly
			// those values.
			Run("click AudioManager BgmStop MAX_NUM false", "click AudioManager BgmPlay GACHA true 0 1 1.5 0", "click AudioManager VoicePlay GOAL_11 false 0 1 0.8 0 false", "wait 0.5");
			Assert.Equal(1.5f, Source("GACHA").pitch);
			Assert.Equal(0.8f, Source("GOAL_11").pitch);
		}

		[Fact]
		public void GirlVoicesFadeInAndOutEachOnItsOwn()
		{
			ToTitle();
			// Both voices are started with the final flag true and must reach volume 1 together.
			Run("click AudioManager VoicePlay GOAL_11 true 0 1 1 0 true", "click AudioManager VoicePlay GOAL_12 true 0 1 1 0 true", "wait 0.5");
			Assert.Equal(1f, Source("GOAL_11").volume);
			Assert.Equal(1f, Source("GOAL_12").volume);
			// Stopping GOAL_11 with a fade must end only that voice. GOAL_13 still plays a second
			// later.
			Run("click AudioManager VoiceStop GOAL_11 true", "click AudioManager VoicePlay GOAL_13 true 0 1 1 0 false", "wait 1");
			Assert.False(Source("GOAL_11").isPlaying);
			Assert.True(Source("GOAL_13").isPlaying);
		}

		[Fact]
		public void TheTitlesFirstNavigatorFaceIsTheTitleVersion()
		{
			Run("wait 2");
			// The first navigator face must be the title variant of character 0 or 1.
			Assert.Matches("^chara_[01]_sp_1_title$", GameObject.Find("chara").GetComponent<tk2dSpriteController>().TextureName);
		}

		[Fact]
		public void OneTimeGiftIsGivenOnceAndTheExpiredGiftIsNot()
		{
			ToTitle();
			int points = GameSaveData.GetHavePoint();
			Assert.Equal(1100, points);
			// The one-time gift flag is set on the first visit. After Restart the points must not
			// change.
			Assert.Equal(1, PlayerPrefs.GetInt("PREF_SKI_RELEASE"));
			Run("quit");
			Restart();
			ToTitle();
			Assert.Equal(points, GameSaveData.GetHavePoint());
		}

		[Fact]
		public void ShareOpensLineAndPostsToTwitterWithTheStoreUrl()
		{
			PostShare.ToLINE("1-0");
			PostShare.ToTwitter();
			// The LINE message carries the store URL percent-escaped. The Twitter post carries it
			// unescaped.
			Assert.Contains(Log, l => l.StartsWith("OpenURL: http://line.naver.jp/R/msg/text/?") && l.Contains(System.Uri.EscapeDataString(Define.URL_ANDROID_STORE)));
			Assert.Contains(Log, l => l.StartsWith("Twitter.Post: ") && l.Contains(Define.URL_ANDROID_STORE));
		}

		[Fact]
		public void InputFilterStripsSpacesAndListedWords()
		{
			var field = Engine.Build<InputCheck>();
			var input = field.gameObject.AddComponent<UnityEngine.UI.InputField>();
			// Puts the InputField into InputCheck's text field before Check runs.
			Host.SceneSetup.Set(field, "text", input);
			input.text = "高 校\tばーか";
			// Check removes the space, the tab and the listed word, leaving 高校.
			field.Check();
			Assert.Equal("高校", input.text);
		}
			[Fact]
		public void BackKeyOpensAppQuitDialogWhoseCancelHidesItAndQuitEndsTheHost()
		{
			ToTitle();
			var quit = Object.FindObjectOfType<AppQuitDialog>();
			GameObject anchor = quit.transform.Find("dialogAnchor").gameObject;
			// Escape opens the quit dialog, and cancel hides it again.
			Run("key Escape", "wait 0.5");
			Assert.True(anchor.activeSelf);
			Run("click AppQuitDialog ClickCancelBtn");
			Assert.False(anchor.activeSelf);
			SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "test");
			// While a DM dialog is open, Escape closes that dialog and does not open the quit
			// dialog.
			Run("key Escape", "wait 0.5");
			Assert.False(SingletonCustom<DM>.Instance.IsOpen());
			Assert.False(anchor.activeSelf);
			Run("key Escape", "wait 0.5", "click AppQuitDialog ClickAppQuitBtn");
			// Pressing Escape again and then quit must set the engine's quit request.
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void TitleDecorationsRunTheTrainAndTheSeaSound()
		{
			ToTitle();
			// A 25-second wait lets the train and the sea sound play, and no Exception line may
			// appear in that time.
			Run("wait 25");
			Assert.Contains("AudioSource.Play: sea_wave", Log);
			Assert.Contains("AudioSource.Play: train", Log);
			Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
		}
			[Fact]
		public void HelpPagesStepDotsJumpAndTheLastPageClosesAndCallsBack()
		{
			ToTitle();
			bool called = false;
			// The callback flag shows whether closing the help runs the passed action.
			Scene_Help.Instance.ShowHelp(Scene_Help.HelpType.PLAY_DESC, () => called = true);
			Run("wait 1");
			Assert.Contains("pageNo: 1/3", Host.GameHost.Texts());
			Run("click Scene_Help ClickHelp", "wait 1");
			Assert.Contains("pageNo: 2/3", Host.GameHost.Texts());
			// Page dots are numbered from 0, so dot 0 shows page 1/3. Tapping on after dot 2
			// closes the help.
			Run("click Scene_Help ClickPageDot 0", "wait 1");
			Assert.Contains("pageNo: 1/3", Host.GameHost.Texts());
			Run("click Scene_Help ClickPageDot 2", "wait 1", "click Scene_Help ClickHelp", "wait 1");
			Assert.False(Scene_Help.Instance.IsOpen());
			Assert.True(called);
		}

		[Fact]
		public void ReviewPromptAsksOnTheThirdCountAndRateStopsAsking()
		{
			ToTitle();
			// With SAVE_REVIEW_FLG0 set, the first two Show calls stay silent and the third opens
			// the prompt.
			PlayerPrefs.SetInt("SAVE_REVIEW_FLG0", 1);
			ReviewDialog.Show();
			ReviewDialog.Show();
			Assert.False(SingletonCustom<DM>.Instance.IsOpen());
			ReviewDialog.Show();
			Assert.True(SingletonCustom<DM>.Instance.IsOpen());
			Run("click DM ClickButton 0");
			// Rate opens the store URL. The six later Show calls must not open the prompt again.
			Assert.Contains(Log, l => l == "OpenURL: " + Define.URL_ANDROID_STORE);
			for (int i = 0; i < 6; i++) ReviewDialog.Show();
			Assert.False(SingletonCustom<DM>.Instance.IsOpen());
		}

		[Fact]
		public void PointsDisplayCountsUpToTheSavedPointsAndDebugToolShowsFps()
		{
			ToTitle();
			var display = Engine.Build<HavePointDisplay>();
			display.gameObject.SetActive(true);
			GameSaveData.AddHavePoint(250);
			// After 250 points are added, UpdateDisplay counts the text up to the saved total
			// within two seconds.
			display.UpdateDisplay();
			Run("wait 2");
			Assert.Contains("havePointText: " + GameSaveData.GetHavePoint(), Host.GameHost.Texts());
			var tool = Engine.Build<DebugTool>();
			// With mDebugTool set, the tool must show an FPS text.
			tool.mDebugTool = true;
			tool.gameObject.SetActive(true);
			Run("wait 1");
			Assert.Contains(Host.GameHost.Texts(), t => t.StartsWith("mFPS: FPS : "));
		}
	}
}
