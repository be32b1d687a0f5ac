/*
 * Tests for the screens reached from the school edit screen: uniform, formation, team status,
 * position check and item. Some tests also open the uniform, formation and team status screens
 * outside edit mode. EditThen opens school 0 for editing and presses one button. Save confirms the
 * edit screen. A pick only becomes school data after Save, and the tests check both the edit slot
 * in GameSaveData and the saved SchoolData.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TeamEditTests : GameTest
	{
		/// <summary>School edit mode on school 0, then one of the edit screen's buttons.</summary>
		void EditThen(string button)
		{
			ToTitle();
			Run("click Scene_Title ClickSchoolEditBtn", "wait 2");
			// Closes the help before the button press, so the click reaches Scene_SchoolEdit.
			Run("click Scene_SchoolEditSelect ClickSelectBtn 0", "wait 2", "click Scene_Help CloseHelp", "wait 1", "click Scene_SchoolEdit " + button, "wait 2");
		}

		/// <summary>Saves the edit screen (and closes its dialog).</summary>
		void Save() => Run("click Scene_SchoolEdit ClickDecisionBtn", "click DM ClickButton 0", "wait 2");
		/// <summary>
		/// Returns school 0's OWN player names in order. The swap tests compare these before and
		/// after Save.
		/// </summary>
		static string[] OwnNames() => SchoolData.GetCharacters(0, SchoolData.DataType.OWN).Select(c => c.name).ToArray();

		[Fact]
		public void UniformGridHoldsEveryUniformAndAnOwnedOneIsSavedForTheEditSlot()
		{
			// Owning uniform 5 adds it to the unlocked set, which the test expects to be 0, 1, 2,
			// 3 and 5.
			GameSaveData.AddUniformHaveNum(5, 1, false);
			EditThen("ClickUniformBtn");
			UniformSelectBtn[] buttons = Object.FindObjectsOfType<UniformSelectBtn>();
			Assert.Equal(SingletonCustom<UniformListManager>.Instance.GetNum(), buttons.Length);
			// Each unlocked button keeps its index and each locked one becomes -1, which is
			// filtered out.
			Assert.Equal(new[] { 0, 1, 2, 3, 5 }, buttons.Select((b, i) => b.IsUnlock() ? i : -1).Where(i => i >= 0));
			Run("click Scene_UniformSelect ClickUniformSelectBtn 5 5");
			// The pick reaches the edit slot at once. The school's uniform changes only after Save
			// on the edit screen.
			Assert.Equal(5, GameSaveData.GetSchoolEditSelectUniformNo());
			Run("click Scene_UniformSelect ClickDecisionBtn", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			Save();
			Assert.Equal(5, SchoolData.GetUniformNo(0, SchoolData.DataType.OWN));
		}

		[Fact]
		public void ALockedOrAllInUseUniformIsRefusedAndBackRestoresTheEntryValue()
		{
			EditThen("ClickUniformBtn");
			// Uniform 10 is refused because it is locked. Uniform 2 is refused because other teams
			// use all of it, and the scene stays on UNIFORM_SELECT.
			Run("click Scene_UniformSelect ClickUniformSelectBtn 10 10", "click Scene_UniformSelect ClickDecisionBtn");
			Assert.Contains("DM: 解放されていないユニフォームが 選択されています [OK]", Log);
			Run("click DM ClickButton 0", "click Scene_UniformSelect ClickUniformSelectBtn 2 2", "click Scene_UniformSelect ClickDecisionBtn");
			Assert.Contains("DM: 他のチームがすべて使用してい るため使用できません [OK]", Log);
			Assert.Equal("UNIFORM_SELECT", GameHost.NowScene());
			Run("click DM ClickButton 0", "click Scene_UniformSelect ClickReturnBtn", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			// Return restores the edit slot to 0, the value it held on entry.
			Assert.Equal(0, GameSaveData.GetSchoolEditSelectUniformNo());
		}

		[Fact]
		public void OutsideEditModeTheUniformGoesToTheSingleSlot()
		{
			Run("wait 2");
			GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.SINGLE);
			// In SINGLE mode, with no edit flag set, the pick goes to the single uniform slot.
			Run("click SceneManager NextScene UNIFORM_SELECT OUT false 0", "wait 2", "click Scene_UniformSelect ClickUniformSelectBtn 3 3");
			Assert.Equal(3, GameSaveData.GetSelectUniformNo());
		}

		[Fact]
		public void OutsideEditModeTheFormationIsKeptForThePlayerAndDecideGoesOnToItemSelect()
		{
			Run("wait 2");
			GameSaveData.AddFormationHaveNum(1, 1, false);
			GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
			Run("click SceneManager NextScene FORMATION_SELECT OUT false 0", "wait 2", "click Scene_FormationSelect ClickFormationSelectBtn 1 1", "click Scene_FormationSelect ClickDecisionBtn", "wait 2");
			Assert.Equal("ITEM_SELECT", GameHost.NowScene());
			// In MULTI mode the formation is kept for player 0, and the decision moves on to item
			// select.
			Assert.Equal(1, GameSaveData.GetSelectFormationNo(0));
		}

		[Theory]
		[InlineData(GameSaveData.MainGameMode.SINGLE, "ClickReturnBtn", 5)]
		[InlineData(GameSaveData.MainGameMode.MULTI, "ClickReturnBtn", 5)]
		[InlineData(GameSaveData.MainGameMode.MULTI, "ClickDecisionBtn", 6)]
		public void OutsideEditModeTeamStatusLeavesForItemSelect(GameSaveData.MainGameMode mode, string button, int kick)
		{
			Run("wait 2");
			GameSaveData.AddTeamStatusPoint(1, false);
			GameSaveData.SetSelectMainGameMode(mode);
			// One free point is spent on gauge0, which raises the first status from 5 to 6.
			Run("click SceneManager NextScene TEAM_STATUS OUT false 0", "wait 2", "click gauge0 ClickRightArrow", "click Scene_TeamStatus " + button, "wait 2");
			Assert.Equal("ITEM_SELECT", GameHost.NowScene());
			// Return discards the raise, so the value stays 5. Only the MULTI decision keeps 6.
			// Index -1 reads the single-play status and 0 reads player 0's.
			Assert.Equal(kick, GameSaveData.GetTeamStatus(mode == GameSaveData.MainGameMode.SINGLE ? -1 : 0)[0]);
		}

		[Fact]
		public void ASecondTapOnALockedUniformShowsHowToUnlockItAndJumpsToItsEvent()
		{
			EditThen("ClickUniformBtn");
			// The first tap on locked uniform 37 selects it and the second shows how to unlock it.
			// Button 1 jumps to the tournament.
			Run("click Scene_UniformSelect ClickUniformSelectBtn 37 37", "click Scene_UniformSelect ClickUniformSelectBtn 37 37");
			Assert.Contains("DM: トーナメントの全国大会で 1回優勝すると解放されます [閉じる] [トーナメント]", Log);
			Run("click DM ClickButton 1");
			Assert.Contains("DM: 編集した内容が 反映されませんが よろしいですか？ [はい] [いいえ]", Log);
			// Leaving through the jump first warns about unsaved edits. Confirming goes to
			// EVENT_SELECT and clears the edit flag.
			Run("click DM ClickButton 0", "wait 2");
			Assert.Equal("EVENT_SELECT", GameHost.NowScene());
			Assert.False(GameSaveData.IsEditSchoolData());
		}

		[Fact]
		public void FormationSelectShowsTheElevenPositionsAndTheChoiceGoesBackToTheEditScreen()
		{
			GameSaveData.AddFormationHaveNum(1, 1, false);
			EditThen("ClickFormationBtn");
			Run("click Scene_FormationSelect ClickFormationSelectBtn 1 1");
			PlayerData[] players = SingletonCustom<FormationListManager>.Instance.GetPlayerData(1);
			tk2dSprite[] field = Enumerable.Range(0, 11).Select(i => GameObject.Find("player" + i).GetComponent<tk2dSprite>()).ToArray();
			// Each of the 11 field sprites is named from its player's position type, in lower
			// case.
			Assert.Equal(players.Select(p => "formation_player_" + p.posType.ToString().ToLower() + "_s"), field.Select(s => s.CurrentSprite.name));
			// Maps pos.x from 0..1 onto -300..300. For example, 0.5 gives 0.
			Assert.Equal(players.Select(p => -300 + 600 * p.pos.x), field.Select(s => s.transform.position.x));
			Run("click Scene_FormationSelect ClickDecisionBtn", "wait 2", "text");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			// The last 11 positionTypeText lines on the edit screen must follow the chosen
			// formation's order.
			Assert.Equal(players.Select(p => "positionTypeText: " + p.posType), Log.Where(l => l.StartsWith("positionTypeText: ")).TakeLast(11));
			Save();
			Assert.Equal(1, SchoolData.GetFormationNo(0, SchoolData.DataType.OWN));
		}

		[Fact]
		public void TeamStatusSpendsAndRefundsFreePointsAndConfirmStoresTheValues()
		{
			GameSaveData.AddTeamStatusPoint(2, false);
			EditThen("ClickTeamStatusBtn");
			Run("text");
			// Two free points are given before the screen opens.
			Assert.Contains("teamStatusPointText: 2", Log);
			Run("click gauge0 ClickRightArrow", "click gauge0 ClickRightArrow", "click gauge0 ClickRightArrow");
			Run("click gauge1 ClickLeftArrow", "click gauge3 ClickGaugeScaleBtn 1", "click gauge2 ClickGaugeScaleBtn 9", "click gauge0 ClickGaugeScaleBtn 10");
			Run("click gauge2 ClickRightArrow", "click gauge1 ClickLeftArrow", "click gauge2 ClickRightArrow", "text");
			// This mix of arrow taps and direct scale taps must leave one free point. After Save,
			// the four values must be 7, 3, 10 and 1.
			Assert.Equal("teamStatusPointText: 1", Log.Last(l => l.StartsWith("teamStatusPointText")));
			Run("click Scene_TeamStatus ClickDecisionBtn", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			Save();
			Assert.Equal(new[] { 7, 3, 10, 1 }, SchoolData.GetTeamStatusData(0, SchoolData.DataType.OWN).statusParams);
		}

		[Fact]
		public void PositionCheckSwapsTwoPlayersAndBackSavesTheOrder()
		{
			string[] before = OwnNames();
			EditThen("ClickPositionTypeCheckBtn");
			// Tapping player 0 and then player 9 swaps them.
			Run("click Scene_PositionTypeCheck ClickPlayer 0", "click Scene_PositionTypeCheck ClickPlayer 9", "wait 1");
			Run("click Scene_PositionTypeCheck ClickReturnBtn", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			Save();
			string[] after = OwnNames();
			Assert.Equal((before[9], before[0]), (after[0], after[9]));
		}

		[Fact]
		public void APickLeftOnThePositionCheckIsDroppedWhenItOpensAgain()
		{
			string[] before = OwnNames();
			EditThen("ClickPositionTypeCheckBtn");
			// A single tap left unfinished when the screen closes must not carry into the next
			// visit.
			Run("click Scene_PositionTypeCheck ClickPlayer 0", "click Scene_PositionTypeCheck ClickReturnBtn", "wait 2");
			Run("click Scene_SchoolEdit ClickPositionTypeCheckBtn", "wait 2");
			Run("click Scene_PositionTypeCheck ClickPlayer 5", "click Scene_PositionTypeCheck ClickPlayer 9", "wait 1");
			Run("click Scene_PositionTypeCheck ClickReturnBtn", "wait 2");
			Save();
			string[] after = OwnNames();
			// Only players 5 and 9 change places. Player 0 stays where it was.
			Assert.Equal((before[0], before[9], before[5]), (after[0], after[5], after[9]));
		}

		[Fact]
		public void TheItemButtonCarriesThePlayersItemToItemSelect()
		{
			// Player 4 of school 0 is given item 7.
			SchoolData.SetCharacterData(0, 4, "伊藤", 5, 7, SchoolData.DataType.OWN, false);
			EditThen("ClickItemBtn 4");
			Assert.Equal("ITEM_SELECT", GameHost.NowScene());
			Assert.Equal(7, GameSaveData.GetSchoolEditSelectItemNo());
			// The item button puts that player's item into the edit slot and counts one use of
			// item 7.
			Assert.Equal(1, GameSaveData.GetItemUseNum(7));
		}
	}
}
