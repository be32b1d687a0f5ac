/*
 * Drives the gacha screen through the host: a draw's cost, saved prize and shown texts, the
 * shortage dialog and its rewarded video, retry and leaving, and, over 200 seeded draws, that
 * prizes come only from the allowed pools.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GachaTests : GameTest
	{
		/// <summary>Boot, close the start dialogs and open the gacha screen (1100 points: login bonus and gift).</summary>
		Scene_Gacha ToGacha()
		{
			ToTitle();
			Run("click Scene_Title ClickGachaBtn", "wait 4");
			return Object.FindObjectOfType<Scene_Gacha>();
		}

		[Fact]
		public void DrawTakes500PointsSavesThePrizeKicksTheCapsuleAndShowsIt()
		{
			Scene_Gacha gacha = ToGacha();
			// Reseeded just before the draw, so its prize depends only on seed 1 from here on.
			Random.InitState(1);
			Run("click Scene_Gacha ClickGachBtn 1", "wait 12", "text");
			Assert.Contains("AudioSource.Play: kick", Log);
			Assert.Contains("StateOpenCapsuleInit(", Log);
			Assert.Equal(Scene_Gacha.GetItemType.ITEM, gacha.GetGetItemType());
			ItemData item = ItemListManager.Instance.GetData(gacha.getItemNo);
			Assert.Contains("itemNameText: " + item.name, Log);
			Assert.Contains("itemStatusText: " + item.info, Log);
			Assert.Contains("itemDescText: 新しい強化アイテムを\n手に入れたよ！", Log);
			Restart();
			// After a restart on the same save folder, 1100 - 500 = 600 points and one of the
			// prize remain, so both were saved.
			Assert.Equal(600, GameSaveData.GetHavePoint());
			Assert.Equal(1, GameSaveData.GetItemHaveNum(gacha.getItemNo));
		}

		[Fact]
		public void WithoutEnoughPointsTheDialogOffersTheVideoWhoseRewardCountsUp()
		{
			ToGacha();
			GameSaveData.ReduceHavePoint(1000);
			Run("click Scene_Gacha ClickGachBtn 0", "wait 1");
			Assert.Contains("DM: ポイントが足りません 無料でポイントを 獲得しますか？ [はい] [いいえ]", Log);
			Run("click DM ClickButton 0", "wait 1", "click DM ClickButton 0", "wait 0.1", "text");
			// 1100 - 1000 leaves 100; the video adds 100, giving 200.
			Assert.Equal(200, GameSaveData.GetHavePoint());
			Assert.Contains("PointGetProduction: +100P", Log);
			string counting = Log.Last(l => l.StartsWith("havePointText: "));
			Run("wait 3", "text");
			// The text read 0.1 s after the reward is still counting and not yet 200; three
			// seconds later it has reached 200.
			Assert.NotEqual("havePointText: 200", counting);
			Assert.Equal("havePointText: 200", Log.Last(l => l.StartsWith("havePointText: ")));
		}

		[Fact]
		public void ResultRetryDrawsAgainWhilePointsLastThenTitleAndBackLeave()
		{
			ToGacha();
			Run("click Scene_Gacha ClickGachBtn 2", "wait 12", "click GachaResult ClickRetryBtn", "wait 4", "scene");
			Assert.Contains("scene: GACHA", Log);
			Run("click Scene_Gacha ClickGachBtn 2", "wait 12", "click GachaResult ClickRetryBtn", "wait 1");
			// Two draws of 500 take 1100 down to 100, so this retry brings the shortage dialog
			// instead.
			Assert.Equal(100, GameSaveData.GetHavePoint());
			Assert.Contains(Log, l => l.StartsWith("DM: ポイントが足りません"));
			Run("click DM ClickButton 1", "wait 1", "click GachaResult ClickTitleBtn", "wait 3");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
			Run("click Scene_Title ClickGachaBtn", "wait 4", "key Escape", "wait 3");
			Assert.Equal("TITLE", Host.GameHost.NowScene());
		}

		[Fact]
		public void DrawsComeOnlyFromThePoolsAndEveryTypeComesUp()
		{
			Scene_Gacha gacha = ToGacha();
			Random.InitState(5);
			var types = new HashSet<Scene_Gacha.GetItemType>();
			for (int i = 0; i < 200; i++)
			{
				GameSaveData.AddHavePoint(500);
				// The scene goes back to StatePushWait before each press, and each pass adds the
				// 500 a draw takes, so the balance ends at 1100 again.
				gacha.SetState(gacha.StatePushWait, 0, false);
				gacha.ClickGachBtn(i % 4);
				types.Add(gacha.GetGetItemType());
				if (gacha.CheckGetItemType(Scene_Gacha.GetItemType.ITEM))
				{
					Assert.False(GameDataParams.ITEM_REWORD_UNLOCK_DESC.ContainsKey(gacha.getItemNo));
					Assert.Equal(gacha.GetRarity(), ItemListManager.Instance.GetData(gacha.getItemNo).rarity);
				}
				else if (gacha.CheckGetItemType(Scene_Gacha.GetItemType.UNIFORM))
					Assert.True(gacha.getUniformNo >= 4 && !GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_DESC.ContainsKey(gacha.getUniformNo));
				else
					Assert.True(gacha.getFormationNo >= 4);
			}
			Assert.Equal(3, types.Count);
			Assert.Equal(1100, GameSaveData.GetHavePoint());
		}
	}
}
