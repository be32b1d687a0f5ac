/*
 * Tests for match time select, area select, event select, item select and the sample
 * InfiniteScroll controllers. Two helpers walk the menus: ToAreaSelect covers single play up to
 * the area screen, and ToItemSelect goes from the title to item select. Swipe produces drags, and
 * Field reads private members of scene objects by reflection. The results are read back from
 * GameSaveData, PlayerPrefs, ScrollManager positions and lines in Log.
 */
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class SelectsTests : GameTest
	{
		/// <summary>Single play: match time, both schools, then the area select.</summary>
		void ToAreaSelect()
		{
			ToTitle();
			// Match time button 1 is chosen. Schools 0 and 1 are each confirmed with
			// ClickDecisionBtn before the area select button is used.
			Run("click Scene_Title ClickSingleBtn", "wait 2", "click Scene_MatchTimeSelect ClickMatchTimeBtn 1", "wait 2",
				"click Scene_SchoolEditSelect ClickSelectBtn 0", "click Scene_SchoolEditSelect ClickDecisionBtn",
				"click Scene_SchoolEditSelect ClickSelectBtn 1", "click Scene_SchoolEditSelect ClickDecisionBtn",
				"click Scene_SchoolEditSelect ClickAreaSelectBtn", "wait 2");
		}

		/// <summary>A finger put on the screen at pixel x (mid-height), moved to x2 over ten frames, lifted, then two seconds.</summary>
		void Swipe(int x, int x2)
		{
			// Sends 11 touches, for i from 0 to 10, at y 667. The integer division runs after the
			// multiply, so Swipe(200, 500) steps 200, 230, …, 500. Swipe(400, 405) moves by 0 or 1
			// pixel per step.
			for (int i = 0; i <= 10; i++) Run("touch " + (x + (x2 - x) * i / 10) + " 667");
			Run("release", "wait 2");
		}

		/// <summary>
		/// Finds a field on the object's runtime type, static or instance, but only if it is
		/// non-public. If no such field exists, GetField returns null and the GetValue call throws.
		/// </summary>
		static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).GetValue(target);

		[Fact]
		public void MatchTimeButtonSavesItsIndexAndTheSingleCpuStrengthIsReadBackNextVisit()
		{
			ToTitle();
			// The first ClickEnemyPowerBtn opens the strength setting, setting 3 is chosen, and
			// the second tap closes it with the 強い dialog.
			Run("click Scene_Title ClickSingleBtn", "wait 2", "click Scene_MatchTimeSelect ClickEnemyPowerBtn",
				"click Scene_MatchTimeSelect ClickEnemyPowerSettingBtn 3", "click Scene_MatchTimeSelect ClickEnemyPowerBtn");
			Assert.Contains("DM: 「強い」に 設定されました [OK]", Log);
			Assert.Equal(3, PlayerPrefs.GetInt("PREF_SINGLE_ENEMY_STRENGTH"));
			Run("click DM ClickButton 0", "click Scene_MatchTimeSelect ClickTitleBtn", "wait 2");
			Assert.Equal("TITLE", GameHost.NowScene());
			// The strength is set to 0 before the revisit, so the 3 asserted below has to come
			// from the saved value.
			GameSaveData.SetCpuStrength(0, false);
			Run("click Scene_Title ClickSingleBtn", "wait 2");
			Assert.Equal(3, GameSaveData.GetCpuStrength());
			Run("click Scene_MatchTimeSelect ClickMatchTimeBtn 2", "wait 2");
			Assert.Equal("SCHOOL_EDIT_SELECT", GameHost.NowScene());
			// The private static matchTimeIndex must equal the index of the match time button that
			// was pressed.
			Assert.Equal(2, (int)typeof(GameSaveData).GetField("matchTimeIndex", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
		}

		[Fact]
		public void AreaButtonsSaveTheAreaArrowsAndDragsTurnThePagesAndTheNativePanelStartsTheMatch()
		{
			ToAreaSelect();
			Assert.Equal("AREA_SELECT", GameHost.NowScene());
			ScrollManager scroll = Object.FindObjectOfType<ScrollManager>();
			Run("click AreaBtn3 OnClick");
			Assert.Equal(3, GameSaveData.GetSelectArea());
			Run("click AreaBtn10 OnClick");
			// For AreaBtn10 the test only requires the saved area to stay within 0 to 9.
			Assert.InRange(GameSaveData.GetSelectArea(), 0, 9);
			Run("click Scene_AreaSelect ClickRightArrowBtn", "wait 1");
			Assert.Equal(1, scroll.GetNowAnchorNo());
			// The page sprite name is the anchor number plus one, so anchor 1 shows texture "2".
			// The scroll must sit exactly on that anchor's x.
			Assert.Equal("2", Field<tk2dSpriteController>(Object.FindObjectOfType<Scene_AreaSelect>(), "nowPage").TextureName);
			Assert.Equal(scroll.autoScrollAnchor[1].x, scroll.scrollObj.transform.localPosition.x);
			Run("click Scene_AreaSelect ClickRightArrowBtn", "wait 1", "click AreaBtn5 OnClick");
			Assert.Equal(2, scroll.GetNowAnchorNo());
			Assert.Equal(5, GameSaveData.GetSelectArea());
			// A 300-pixel drag to the right turns back one page, from anchor 2 to anchor 1.
			Swipe(200, 500);
			Assert.Equal(1, scroll.GetNowAnchorNo());
			Assert.Equal(scroll.autoScrollAnchor[1].x, scroll.scrollObj.transform.localPosition.x);
			// A 5-pixel drag is too short to change the page, so the position stays on anchor 1.
			Swipe(400, 405);
			Assert.Equal(scroll.autoScrollAnchor[1].x, scroll.scrollObj.transform.localPosition.x);
			Run("click Scene_AreaSelect ClickDecisionBtn", "wait 1");
			// Deciding the area opens native ad 0 first. Its ClickStart, after an 8-second wait,
			// is what starts MAIN_GAME.
			Assert.True(AdManager.Instance.IsShowNativeAd(0));
			Run("wait 8", "click NativeAd_0 ClickStart", "wait 2");
			Assert.Equal("MAIN_GAME", GameHost.NowScene());
		}

		[Fact]
		public void EventStatusFollowsTheSavedTournamentStateAndTheServerClock()
		{
			ToTitle();
			// With fresh save data, JointText0 shows 開催中.
			Run("click Scene_Title ClickEventBtn", "wait 2", "text");
			Assert.Contains("JointText0: 開催中", Log);
			GameSaveData.SetLoadTournamentOpponent(true, GameSaveData.TournamentType.PREFECTURAL_COMPE);
			// The open day is set to the server clock minus one day, which must make JointText1
			// show a 2-day countdown.
			GameSaveData.SetTournamentOpenDay(NiftyNetwork.Instance.GetClock().AddDays(-1));
			// The event screen is left and reopened each time, so the status texts are rebuilt
			// from the new saved state.
			Run("click Scene_EventSelect ClickReturnBtn", "wait 2", "click Scene_Title ClickEventBtn", "wait 2", "text");
			Assert.Contains("JointText1: 開催まであと 2 日", Log);
			GameSaveData.SetTournamentPt(true, true);
			Run("click Scene_EventSelect ClickReturnBtn", "wait 2", "click Scene_Title ClickEventBtn", "wait 2", "text");
			Assert.Contains("JointText0: 参加中", Log);
		}

		[Theory]
		[InlineData(0, "ONLINE_BATTLE", GameSaveData.MainGameMode.NETWORK)]
		[InlineData(1, "TOURNAMENT", GameSaveData.MainGameMode.TOURNAMENT)]
		[InlineData(2, "RANDOM_MATCH", GameSaveData.MainGameMode.RANDOM_MATCH)]
		public void EventButtonsLeadToTheirScenesAndTournamentAndRandomMatchNeedAProfile(int no, string scene, GameSaveData.MainGameMode mode)
		{
			ToTitle();
			Run("click Scene_Title ClickEventBtn", "wait 2");
			// Tournament and random match (rows 1 and 2) are refused until DEFINE_SIGN_UP is set.
			// The first tap must show the profile dialog and keep EVENT_SELECT.
			if (no > 0)
			{
				Run("click Scene_EventSelect ClickEventBtn " + no, "wait 2");
				Assert.Contains("DM: 全国遠征でプロフィールを 設定してください [OK]", Log);
				Assert.Equal("EVENT_SELECT", GameHost.NowScene());
				Run("click DM ClickButton 0");
				PlayerPrefs.SetInt("DEFINE_SIGN_UP", 1);
			}
			Run("click Scene_EventSelect ClickEventBtn " + no, "wait 2");
			Assert.Equal(scene, GameHost.NowScene());
			Assert.True(GameSaveData.CheckSelectMainGameMode(mode));
			// Only the online battle row opens the ranking. It must store NORMAL_100_RANKING, and
			// the default of -1 shows when nothing was written.
			if (no == 0) Assert.Equal((int)PlayerRankingListLayer.PlayerRankingCategory.NORMAL_100_RANKING, PlayerPrefs.GetInt("DEFINE_OPEN_RANKING", -1));
		}

		/// <summary>From the title through the match time to the item select.</summary>
		void ToItemSelect(string titleButton) => Run("click Scene_Title " + titleButton, "wait 2", "click Scene_MatchTimeSelect ClickDecisionBtn", "wait 2");

		[Fact]
		public void ItemGridHoldsEveryItemAndSinglePlaySavesAnOwnedPickButRefusesALockedOne()
		{
			ToTitle();
			// Owning item 5 unlocks it. The grid must have one button per listed item, with
			// exactly two unlocked: item 5 and one more.
			GameSaveData.AddItemHaveNum(5);
			ToItemSelect("ClickSingleBtn");
			ItemSelectBtn[] buttons = Object.FindObjectsOfType<ItemSelectBtn>();
			Assert.Equal(ItemListManager.Instance.GetNum(), buttons.Length);
			Assert.Equal(buttons.Length - 2, buttons.Count(b => !b.IsUnlock()));
			Run("click Scene_ItemSelect ClickItemSelectBtn 5 5", "text");
			Assert.Equal(5, GameSaveData.GetSelectItemNo());
			Assert.Contains("itemNameText: ソックス", Log);
			// Item 3 is locked, so deciding on it is refused. A second tap on the same button
			// shows the unlock hint with a gacha option.
			Run("click Scene_ItemSelect ClickItemSelectBtn 3 3", "click Scene_ItemSelect ClickDecisionBtn");
			Assert.Contains("DM: 解放されていないアイテムのため 選択できません [OK]", Log);
			Run("click DM ClickButton 0", "click Scene_ItemSelect ClickItemSelectBtn 3 3");
			Assert.Contains("DM: ガチャで獲得することで 解放されます [閉じる] [ガチャへ]", Log);
			Run("click DM ClickButton 0", "click Scene_ItemSelect ClickReturnBtn", "wait 2");
			Assert.Equal("MATCH_TIME_SELECT", GameHost.NowScene());
			// Returning to match time select leaves the selected item at 0, not at item 5 picked
			// earlier.
			Assert.Equal(0, GameSaveData.GetSelectItemNo());
		}

		[Fact]
		public void EditModeSavesThePickToTheEditSlotAndRefusesAnItemOthersUseUp()
		{
			ToTitle();
			GameSaveData.AddItemHaveNum(5);
			GameSaveData.SetEditSchoolData(true);
			// Edit mode is on, and item 5 is recorded as used up by others. The pick still reaches
			// the edit slot, but the decision is refused.
			GameSaveData.SetItemUseNumList(0, 5);
			ToItemSelect("ClickSingleBtn");
			Run("click Scene_ItemSelect ClickItemSelectBtn 5 5", "click Scene_ItemSelect ClickDecisionBtn");
			Assert.Equal(5, GameSaveData.GetSchoolEditSelectItemNo());
			Assert.Contains("DM: 他の選手がすべて使用してい るため使用できません [OK]", Log);
			// Item 0 is accepted, and the decision returns to SCHOOL_EDIT with 0 in the edit slot.
			Run("click DM ClickButton 0", "click Scene_ItemSelect ClickItemSelectBtn 0 0", "click Scene_ItemSelect ClickDecisionBtn", "wait 2");
			Assert.Equal("SCHOOL_EDIT", GameHost.NowScene());
			Assert.Equal(0, GameSaveData.GetSchoolEditSelectItemNo());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void MultiPlayersPickInTurnThenCpuItemsAndTheAreaSelectButton(bool vsCpu)
		{
			ToTitle();
			GameSaveData.AddItemHaveNum(5);
			GameSaveData.AddItemHaveNum(3);
			Run("click Scene_Title ClickMultiBtn", "wait 2");
			// The vs-CPU flag is set after the multi button is pressed and before item select
			// opens.
			GameSaveData.SetIsVsCpu(vsCpu);
			Run("click Scene_MatchTimeSelect ClickDecisionBtn", "wait 2");
			Scene_ItemSelect scene = Object.FindObjectOfType<Scene_ItemSelect>();
			GameObject areaButton = Field<tk2dButtonController>(scene, "areaSelectBtn").gameObject;
			Run("click Scene_ItemSelect ClickItemSelectBtn 5 5", "click Scene_ItemSelect ClickDecisionBtn");
			// Against a person, the second player picks item 3. Against the CPU, the CPU picks
			// instead.
			if (!vsCpu) Run("click Scene_ItemSelect ClickItemSelectBtn 3 3", "click Scene_ItemSelect ClickDecisionBtn");
			Assert.Equal(5, GameSaveData.GetSelectItemNo(0));
			if (vsCpu)
			{
				int cpuItem = GameSaveData.GetSelectItemNo(1);
				// Finds the CPU's item number in the select order and uses that position as an
				// index into the found buttons.
				ItemSelectBtn cpuButton = Object.FindObjectsOfType<ItemSelectBtn>()[System.Array.IndexOf(ItemListManager.Instance.GetSelectItemOrder(), cpuItem)];
				// The second player mark must be parented to the CPU item's button. The area
				// button stays hidden until one more decision is made.
				Assert.Same(cpuButton.Button().transform, Field<Transform[]>(scene, "playerMark")[1].parent);
				Assert.False(areaButton.activeSelf);
				Run("click Scene_ItemSelect ClickDecisionBtn");
			}
			else Assert.Equal(3, GameSaveData.GetSelectItemNo(1));
			Assert.True(areaButton.activeSelf);
			Run("click Scene_ItemSelect ClickAreaSelectBtn", "wait 2");
			Assert.Equal("AREA_SELECT", GameHost.NowScene());
		}

		[Fact]
		public void DragMovesTheItemGridWithinItsEnds()
		{
			ToTitle();
			ToItemSelect("ClickSingleBtn");
			ScrollManager scroll = Object.FindObjectOfType<ScrollManager>();
			// Items fill columns of two, three columns fit on screen, and each column is 48 wide.
			// With 20 items: (21 / 2) = 10 columns, so end = -(10 - 3) × 48 = -336.
			float end = -(((ItemListManager.Instance.GetNum() + 1) / 2) - 3) * 48f;
			Swipe(500, 400);
			// A 100-pixel drag to the left must leave the grid between the end and -90.
			Assert.InRange(scroll.scrollObj.transform.localPosition.x, end, -90);
			Swipe(550, 100);
			// A long drag to the left stops exactly at the end. A drag to the right stops at 0.
			Assert.Equal(end, scroll.scrollObj.transform.localPosition.x);
			Swipe(200, 600);
			Assert.Equal(0, scroll.scrollObj.transform.localPosition.x);
		}

		/// <summary>The asset's three sample controllers on a 100-high list of 9 rows.</summary>
		[Theory]
		[InlineData(typeof(ItemControllerInfinite))]
		[InlineData(typeof(ItemControllerLimited))]
		[InlineData(typeof(ItemControllerLoop))]
		public void InfiniteScrollControllersFillAndRecycleTheirItems(System.Type controller)
		{
			// Builds a view, content and row template in the engine. The controller is added to
			// the content, and Step runs one update to fill the rows.
			ScrollRect view = Engine.Build<ScrollRect>("View");
			InfiniteScroll list = Engine.Build<InfiniteScroll>("Content", view.transform);
			list.gameObject.AddComponent(controller);
			Item row = Engine.Build<Item>("Row", list.transform);
			row.uiText = row.gameObject.AddComponent<Text>();
			list.itemBase = (RectTransform)row.transform;
			view.gameObject.SetActive(true);
			list.gameObject.SetActive(true);
			row.gameObject.SetActive(true);
			Engine.Step();
			string[] Rows() => list.GetComponentsInChildren<Item>().Select(i => i.uiText.text).ToArray();
			// The first fill shows rows 0 to 8.
			Assert.Equal(new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8" }, Rows());

			((RectTransform)list.transform).anchoredPosition = new Vector2(0, 2850);
			// At 100 per row, a y of 2850 puts row 28.5 at the top, so row 28 comes first.
			Engine.Step();
			if (controller == typeof(ItemControllerLoop))
			{
				// The loop controller makes the view Unrestricted and still shows rows 0 to 8 at
				// this offset.
				Assert.Equal(ScrollRect.MovementType.Unrestricted, view.movementType);
				Assert.Equal(new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8" }, Rows());
			}
			else if (controller == typeof(ItemControllerLimited))
			{
				// The limited controller sizes the content to 3000, and at this offset only rows
				// 28 and 29 remain.
				Assert.Equal(3000, ((RectTransform)list.transform).sizeDelta.y);
				Assert.Equal(new[] { "28", "29" }, Rows().OrderBy(int.Parse));
			}
			else
			{
				// The infinite controller recycles its nine rows into 28 to 36. At y -250 it shows
				// rows -3 to 5, since -2.5 rounds down to -3.
				Assert.Equal(Enumerable.Range(28, 9).Select(n => n.ToString()), Rows().OrderBy(int.Parse));
				((RectTransform)list.transform).anchoredPosition = new Vector2(0, -250);
				Engine.Step();
				Assert.Equal(Enumerable.Range(-3, 9).Select(n => n.ToString()), Rows().OrderBy(int.Parse));
			}
		}
	}
}
