// The ad jobs: banner, full-screen counter, native panel and match start, rewarded video, house ads, quit dialog.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class AdsTests : GameTest
	{
		/// <summary>
		/// Each test starts three seconds of game time past the boot, so the first scene's start-up
		/// has run before any command.
		/// </summary>
		public AdsTests() { Run("wait 3"); }

		static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;
		static HouseAdManager House => SingletonCustom<HouseAdManager>.Instance;
		/// <summary>
		/// Gives the newest log line with the prefix, or null when none matches, so equality checks
		/// see only the latest banner or URL line.
		/// </summary>
		string LastLine(string prefix) => Log.LastOrDefault(l => l.StartsWith(prefix));

		[Fact]
		public void BannerShowsAndHidesAtTheBottom()
		{
			Run("click AdManager ShowBanner BOTTOM true");
			Assert.Equal("MAX: banner max-banner shown", LastLine("MAX: banner"));
			Run("click AdManager ShowBanner BOTTOM false");
			Assert.Equal("MAX: banner max-banner hidden", LastLine("MAX: banner"));
		}

		[Fact]
		public void EverySixthFullScreenShowsTheInterstitialAndTheCounterIsKept()
		{
			PlayerPrefs.SetInt("DEFINE_SKIP_AD", 0);
			// Five string-command calls take the kept counter from 0 to 5 with no interstitial;
			// the sixth call, made directly, shows it and resets the counter to 0.
			for (int i = 1; i <= 5; i++) Run("click AdManager ShowFullScreen 0");
			Assert.Equal(5, PlayerPrefs.GetInt("DEFINE_SKIP_AD"));
			Assert.DoesNotContain(Log, l => l.StartsWith("MAX: interstitial"));
			AdManager.Instance.ShowFullScreen(AdManager.REPEAT_SCENE.SCHOOL_EDIT_SELECT);
			Assert.Contains("MAX: interstitial max-interstitial shown", Log);
			Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_SKIP_AD"));
		}

		[Fact]
		public void NativePanelStartButtonCallsTheSceneStartAfterTheLoadAndClosingRestoresTheLayerBelow()
		{
			// Read before the panel opens, so the last assertion can check that closing puts this
			// same callback back.
			SceneManager.LayerClose below = Scenes.GetNowLayerCloseCallBack();
			bool started = false;
			AdManager.Instance.ShowNativeAd(AdManager.NATIVE_SIZE.SMALL, true);   // a scene's decide button
			AdManager.Instance.NativeLoadStart(() => started = true);
			NativeAdManager panel = AdManager.Instance.imNativeAdParam_0.adObj;
			Assert.True(AdManager.Instance.IsShowNativeAd(AdManager.NativeType.INTERSTITIAL));
			Assert.Same(panel, Scenes.GetNowLayerCloseCallBack().Target);
			Run("click NativeAd_0 ClickStart", "wait 1");
			Assert.False(started);                                                  // still loading
			// Seven seconds later a second press does run the start callback.
			Run("wait 7", "click NativeAd_0 ClickStart", "wait 1");
			Assert.True(started);
			Assert.Equal(1, PlayerPrefs.GetInt(TurnOrderRouletteManager.FIRST_PLAY));  // the loading roulette gave the first play first attack
			Run("click NativeAd_0 ClickClose");
			Assert.False(panel.IsShow());
			Assert.Equal(below, Scenes.GetNowLayerCloseCallBack());
		}

		[Fact]
		public void TheFirstNativePanelShowsAHouseAd()
		{
			// With no earlier native panel, the house ad's app name is shown as the title and no
			// MediumRectangle line is logged.
			Run("click AdManager ShowNativeAd 0 true", "text");
			Assert.Contains("adTitle: " + House.GetNativeHouseAdData().appName, Log);
			Assert.DoesNotContain(Log, l => l.StartsWith("i-mobile: MediumRectangle"));
		}

		[Fact]
		public void RewardedVideoPlaysToItsEndPaysOnceAndThenCoolsDown()
		{
			int before = GameSaveData.GetHavePoint();
			SingletonCustom<PointGetManager>.Instance.OpenDialog(null);
			// One full video play adds 100 points; afterwards the plain check says no while the
			// check with true still says yes.
			Run("click DM ClickButton 0", "wait 1");
			Assert.Contains(Log, l => l.StartsWith("MAX: rewarded video max-rewarded played to its end"));
			Assert.Equal(before + 100, GameSaveData.GetHavePoint());
			Assert.False(AdManager.Instance.IsCanPlayVideoAds());
			Assert.True(AdManager.Instance.IsCanPlayVideoAds(true));
			SingletonCustom<PointGetManager>.Instance.OpenDialog(null);
			Assert.True(SingletonCustom<DM>.Instance.IsOpen());
			// A second request during the cooldown still opens the DM dialog, which then carries
			// the message checked below.
			Run("text");
			Assert.Contains(Log, l => l.Contains("現在動画を再生できません"));
		}

		[Fact]
		public void TitleRecommendedAppOpensItsStoreUrl()
		{
			ToTitle();
			Run("click Scene_Title ClickRecommendAppButton");
			string url = House.GetAppUrl((HouseAdManager.HouseAdType)House.showRecommendAppNo);
			Assert.StartsWith("market://details?id=", url);
			Assert.Equal("OpenURL: " + url, LastLine("OpenURL: "));
		}

		[Fact]
		public void LineFriendAdFromTheReviewPromptPaysThousandPointsOnceOnly()
		{
			for (int i = 0; i < 3; i++) ReviewDialog.Show();                          // the third time shows the LINE ad instead
			Assert.True(House.IsShowNative());
			int before = GameSaveData.GetHavePoint();
			// Two presses open the LINE link twice but add 1000 points only once.
			Run("click adTex Press", "click adTex Press");
			Assert.Equal(2, Log.Count(l => l == "OpenURL: " + SetupAds.LINE_URL));
			Assert.Equal(before + 1000, GameSaveData.GetHavePoint());
		}

		[Fact]
		public void BackKeyOnTheTitleShowsAHouseAdWhoseButtonOpensItsUrl()
		{
			ToTitle();
			// Escape opens the quit dialog; half a second later its ad button opens the URL of the
			// house ad now picked, which must match one of the native list's types.
			Run("key Escape", "wait 0.5", "click AppQuitDialog ClickAdBtn");
			string url = House.GetNativeHouseAdData().GetUrl();
			Assert.Contains(House.nativeAdList, n => House.GetAppUrl((HouseAdManager.HouseAdType)n) == url);
			Assert.Equal("OpenURL: " + url, LastLine("OpenURL: "));
		}

		[Fact]
		public void EveryHouseAdTypeHasAStoreUrl()
		{
			// MAX is left out; LORMERIO_LINE is the only type expected to link to line.me, every
			// other type to a store page.
			foreach (HouseAdManager.HouseAdType t in System.Enum.GetValues(typeof(HouseAdManager.HouseAdType)))
				if (t != HouseAdManager.HouseAdType.MAX) Assert.StartsWith(t == HouseAdManager.HouseAdType.LORMERIO_LINE ? "https://line.me/" : "market://details?id=", House.GetAppUrl(t));
		}
	}
}
