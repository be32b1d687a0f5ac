/*
 * Tests for school picking and the school edit screen, driven by text commands passed to Run. Most
 * tests start at the title, either directly or through FromTitle and EditSchool, which builds on
 * it. Open sets a game mode by hand and jumps straight to a scene. The tests then check the scene
 * name from GameHost.NowScene, saved data from SchoolData and GameSaveData, and dialog or
 * on-screen text through lines in Log. Restart checks that an edit is still there after a reboot.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SchoolEditTests : GameTest
	{
		/// <summary>Boots to the title, closes what the start opens and taps a title button.</summary>
		void FromTitle(string button)
		{
			ToTitle();
			// The two-second wait gives the scene change time to finish, so the caller's next
			// command acts on the new scene.
			Run("click Scene_Title " + button, "wait 2");
		}

		/// <summary>School edit mode: picks a school and closes the first-time help of the edit screen.</summary>
		void EditSchool(int no)
		{
			FromTitle("ClickSchoolEditBtn");
			// The number passed to ClickSelectBtn is the school number. Closing Scene_Help means
			// later clicks in the caller reach Scene_SchoolEdit.
			Run("click Scene_SchoolEditSelect ClickSelectBtn " + no, "wait 2", "click Scene_Help CloseHelp", "wait 1");
		}

		/// <summary>Opens a scene with a mode set, as the screens that lead there would.</summary>
		void Open(GameSaveData.MainGameMode mode, string scene)
		{
			Run("wait 2");
			// The mode is set before NextScene, so it is already in place when the target scene
			// opens. The words after the scene name are passed to NextScene unchanged.
			GameSaveData.SetSelectMainGameMode(mode);
			Run("click SceneManager NextScene " + scene + " OUT false 0", "wait 2");
		}

		/// <summary>
		/// Reads the OWN, NORMAL name of a school. For school 0 the tests expect さくら高校 until an
		/// edit is saved.
		/// </summary>
		static string Name(int school) => SchoolData.GetSchoolName(school, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.OWN);

		[Fact]
		public void EditModePickOpensTheEditScreenForThatSchool()
		{
			EditSchool(1);
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			// Slot 2 of the selected-school list holds the edit-mode pick, so picking school 1
			// must put 1 there.
			Assert.Equal(1, SchoolData.GetSelectSchoolNo(2));
			// The text command writes on-screen texts to Log as "field: value" lines, which the
			// two asserts below search.
			Run("text");
			Assert.Contains("inputText: ひまわり", Log);
			Assert.Contains("schoolTypeText: 高校", Log);
		}

		[Fact]
		public void SingleSidesPickAndDecideAndTheLeaveTeamGoesToAreaSelect()
		{
			FromTitle("ClickSingleBtn");
			Run("click Scene_MatchTimeSelect ClickMatchTimeBtn 0", "wait 2");
			// Each pick counts only once ClickDecisionBtn confirms it. The first side takes school
			// 2; the second side is picked through ClickSchoolBtnOther.
			Run("click Scene_SchoolEditSelect ClickSelectBtn 2", "click Scene_SchoolEditSelect ClickDecisionBtn");
			Run("click Scene_SchoolEditSelect ClickSchoolBtnOther", "click Scene_SchoolEditSelect ClickDecisionBtn");
			Run("click Scene_SchoolEditSelect ClickAreaSelectBtn", "wait 2");
			Assert.Equal("AREA_SELECT", GameHost.NowScene());
			// Expected result: slot 0 holds the first pick (2), slot 1 holds 4, which is where the
			// ClickSchoolBtnOther pick lands, and slot 2 holds 2.
			Assert.Equal(new[] { 2, 4, 2 }, new[] { 0, 1, 2 }.Select(SchoolData.GetSelectSchoolNo));
			// The leave team is read from the common MULTI data for team 1. Its name must be a
			// real name, and it must not match any of the four own school names 0 to 3.
			string leave = SchoolData.GetCommonSchoolData(1, SchoolData.ParamType.ALL, GameSaveData.MainGameMode.MULTI).schoolName;
			Assert.DoesNotContain(leave, new[] { 0, 1, 2, 3 }.Select(Name));
			Assert.NotEqual("", leave);
		}

		[Fact]
		public void WatchingModeToggles()
		{
			FromTitle("ClickSingleBtn");
			Run("click Scene_MatchTimeSelect ClickMatchTimeBtn 0", "wait 2", "click Scene_SchoolEditSelect ClickGameWatchingBtn");
			Assert.True(MainCharacterManager.IsGameWatchingMode());
			Assert.Contains("DM: 観戦モードをONに 設定しました [OK]", Log);
			// The ON dialog has to be closed with ClickButton 0 before the second toggle can
			// switch watching mode back off.
			Run("click DM ClickButton 0", "click Scene_SchoolEditSelect ClickGameWatchingBtn");
			Assert.False(MainCharacterManager.IsGameWatchingMode());
		}

		[Fact]
		public void ASchoolBusyInAnotherEventIsRefused()
		{
			// School 1 is marked as in use by a tournament before the NETWORK select screen opens.
			// Picking it must show the busy dialog, keep the scene and leave slot 2 at 0.
			SchoolData.SetIsUseTournament(1, true, SchoolData.DataType.OWN, false);
			Open(GameSaveData.MainGameMode.NETWORK, "SCHOOL_EDIT_SELECT");
			Run("click Scene_SchoolEditSelect ClickSelectBtn 1", "wait 2");
			Assert.Contains("DM: イベントに参加中のため 選択できません [OK]", Log);
			Assert.Equal("SCHOOL_EDIT_SELECT", GameHost.NowScene());
			Assert.Equal(0, SchoolData.GetSelectSchoolNo(2));
		}

		[Fact]
		public void EditedNamePlayersAndTypeAreSavedAndSurviveARestart()
		{
			EditSchool(1);
			// Player names are captured before editing, so the swap can be checked after the
			// restart.
			var before = SchoolData.GetCharacters(1, SchoolData.DataType.OWN).Select(c => c.name).ToArray();
			// OnClick focuses the name field, then Submit enters 桜丘 as the new name.
			Run("click schoolName OnClick", "click schoolName Submit 桜丘");
			// Pulldown entry 1 changes the school type. That is why the saved name ends in 中学,
			// while school 1 otherwise shows 高校.
			Run("click Scene_SchoolEdit ClickOpenPulldownBtn", "wait 0.5", "click Scene_SchoolEdit ClickPulldownBtn 1", "wait 0.5");
			// Tapping position slots 0 and 3 swaps those two players. The wait lets the swap
			// finish before saving.
			Run("click Scene_SchoolEdit ClickPositionTypeBtn 0", "click Scene_SchoolEdit ClickPositionTypeBtn 3", "wait 1.5");
			Run("click Scene_SchoolEdit ClickDecisionBtn");
			Assert.Contains("DM: 変更が保存されました [OK]", Log);
			Run("click DM ClickButton 0", "wait 2");
			Assert.Equal("SCHOOL_EDIT_SELECT", GameHost.NowScene());
			Restart();
			// The full name is the typed name followed by the type chosen in the pulldown: 桜丘 +
			// 中学.
			Assert.Equal("桜丘中学", Name(1));
			var after = SchoolData.GetCharacters(1, SchoolData.DataType.OWN);
			// After the swap, slot 0 holds the player who was fourth, now with uniform number 4.
			// Slot 3 holds the former first player, now with number 1.
			Assert.Equal((before[3], 4), (after[0].name, after[0].uniformNumber));
			Assert.Equal((before[0], 1), (after[3].name, after[3].uniformNumber));
		}

		[Theory]
		[InlineData("　 ", "DM: 空白文字以外の文字を 入力してください [OK]")]
		[InlineData("桜丘★", "DM: 使用できない文字が 入力されています (例:絵文字、特殊な記号等) [OK]")]
		public void ABlankOrUnusableNameIsRefusedAndTheOldNameStays(string input, string dialog)
		{
			EditSchool(0);
			// The input is wrapped in quotes so its spaces reach Submit as part of one argument.
			Run("click schoolName OnClick", "click schoolName Submit \"" + input + "\"");
			Assert.Contains(dialog, Log);
			Run("click DM ClickButton 0", "click Scene_SchoolEdit ClickDecisionBtn");
			// The refused name is never stored, so saving after the dialog closes leaves school 0
			// with its old name.
			Assert.Equal("さくら高校", Name(0));
		}

		[Fact]
		public void SpacesAndListedWordsTypedIntoNamesAreRemovedBeforeSaving()
		{
			EditSchool(1);
			// Both fields get spaces or a tab plus a listed word. Saving must remove all of them,
			// giving 桜丘 and 山田taro. School 1 keeps its type, so the name ends in 高校.
			Run("click schoolName OnClick", "click schoolName Submit \"桜 丘ばーか\"", "click characterName OnClick", "click characterName Submit \"山田\ttaro fuck\"");
			Run("click Scene_SchoolEdit ClickDecisionBtn", "click DM ClickButton 0", "wait 2");
			Assert.Equal(("桜丘高校", "山田taro"), (Name(1), SchoolData.GetCharacters(1, SchoolData.DataType.OWN)[0].name));
		}

		[Fact]
		public void LeavingWithUnsavedChangesAsksFirst()
		{
			EditSchool(0);
			// Returning with an unsaved name change has to ask before leaving.
			Run("click schoolName OnClick", "click schoolName Submit 青空", "click Scene_SchoolEdit ClickReturnBtn");
			Assert.Contains("DM: 編集した内容が 反映されませんが よろしいですか？ [はい] [いいえ]", Log);
			// Button 1 (いいえ) cancels the leave, so the edit screen stays open.
			Run("click DM ClickButton 1", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			// Button 0 (はい) leaves without saving, so school 0 keeps さくら高校.
			Run("click Scene_SchoolEdit ClickReturnBtn", "click DM ClickButton 0", "wait 2");
			Assert.Equal("SCHOOL_EDIT_SELECT", GameHost.NowScene());
			Assert.Equal("さくら高校", Name(0));
		}

		[Fact]
		public void SchoolDetailsShowTheNameAndElevenPlayers()
		{
			FromTitle("ClickSchoolEditBtn");
			Run("click Scene_SchoolEditSelect ClickDetailsBtn 2", "text");
			Assert.Contains("schoolName: もみじ高校", Log);
			// The nameText lines in Log must match the OWN characters of school 2 one for one and
			// in order.
			Assert.Equal(SchoolData.GetCharacters(2, SchoolData.DataType.OWN).Select(c => "nameText: " + c.name), Log.Where(l => l.StartsWith("nameText: ")));
			// The details dialog is closed first, so the select button under it can be reached.
			Run("click SchoolDetailsDialog ClickCloseBtn", "click Scene_SchoolEditSelect ClickSelectBtn 2", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
		}

		[Fact]
		public void SchoolSeriesButtonsOpenTheirStorePages()
		{
			// Mode NONE is used because this screen needs no game mode. Return must lead back to
			// TITLE.
			Open(GameSaveData.MainGameMode.NONE, "SCHOOL_SERIES");
			Run("click Scene_SchoolSeries ClickEraserPartyBtn", "click Scene_SchoolSeries ClickGolfOnDeskBtn", "wait 1");
			// Each store button's OpenURL line is matched in full, including its query string.
			Assert.Contains("OpenURL: market://details?id=jp.co.dravito.lormerio.eraserparty&hl=ja", Log);
			Assert.Contains("OpenURL: market://details?id=jp.co.dravito.lormerio.golfondesk&hl=jp", Log);
			Run("click Scene_SchoolSeries ClickReturnBtn", "wait 2");
			Assert.Equal("TITLE", GameHost.NowScene());
		}

		[Fact]
		public void SchoolSeriesPanelsPlayTheirWholeIntroWhenTheScreenIsOpenedAgain()
		{
			Open(GameSaveData.MainGameMode.NONE, "SCHOOL_SERIES");
			Scene_SchoolSeries series = Object.FindObjectOfType<Scene_SchoolSeries>();
			// Waits out the panels' 4.1-second intro, then stops 0.8 seconds short of the private
			// vibrationInterval, so the screen is left while the panels are mid-animation.
			Run("wait 4.1");
			float shakeIn = (float)typeof(Scene_SchoolSeries).GetField("vibrationInterval", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(series);
			// The invariant culture keeps a '.' decimal point in the wait argument. For example,
			// if vibrationInterval is 5, the wait is 4.2.
			Run("wait " + (shakeIn - 0.8f).ToString(CultureInfo.InvariantCulture), "click Scene_SchoolSeries ClickReturnBtn", "wait 2");
			Run("click SceneManager NextScene SCHOOL_SERIES OUT false 0", "wait 3");
			// appPanel is read by reflection from series, which was found when the screen first
			// opened. After the screen reopens and waits 3 seconds, every panel's alpha must be 1.
			tk2dButtonController[] panels = (tk2dButtonController[])typeof(Scene_SchoolSeries).GetField("appPanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(series);
			Assert.All(panels, p => Assert.Equal(1f, p.ColorA));
		}
	}
}
