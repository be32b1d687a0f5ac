// The ad objects' values in the boot scene, as plain data: SDK unit IDs (placeholders), the native ad panels with
// their start button and turn-order roulette, the app-quit dialog, and the house-ad list (blank art, plain store URLs).
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using T = HouseAdManager.HouseAdType;

namespace Host
{
	public static class SetupAds
	{
		/// <summary>Names and store IDs of the house ads, one per HouseAdType, in its order; packages not named in the code are placeholders.</summary>
		static readonly string[,] sApps =
		{
			{ "消しゴム落とし", "jp.co.dravito.lormerio.droperaser" }, { "けしクイ", "jp.co.dravito.lormerio.eraserparty" },
			{ "ミニゴルフ", "jp.co.dravito.lormerio.golfondesk" }, { "定規バトル", "jp.co.dravito.lormerio.rulerbattle" },
			{ "卓球", "jp.co.dravito.lormerio.tabletennisondesk" }, { "ベースボール", "jp.co.dravito.lormerio.baseballondesk" },
			{ "ソッカー", "house.ad.soccer" }, { "ボーリング", "jp.co.dravito.lormerio.bowlingondesk" },
			{ "将棋", "house.ad.shogi" }, { "バスケットボール", "house.ad.basketball" }, { "テニス", "house.ad.tennis" },
			{ "けしゴム落としバトル", "house.ad.droperaserbattle" }, { "ドッジボール", "house.ad.dodgeball" }, { "おみくじ", "house.ad.omikuji" },
			{ "ソッカー(スイッチ専用)", "house.ad.soccer.switch" }, { "自作けしゴム", "house.ad.ourdroperaser" },
			{ "卓球(スイッチ専用)", "house.ad.tabletennis.switch" }, { "ベースボール(スイッチ専用)", "house.ad.baseball.switch" },
			{ "ボーリング(スイッチ専用)", "house.ad.bowling.switch" }, { "弓道", "house.ad.kyudo" }, { "バレーボール", "house.ad.volleyball" },
			{ "水泳", "house.ad.swimming" }, { "LINE友達登録", "" }, { "けしゴムバトルロワイヤル", "house.ad.eraserbattleroyal" },
			{ "ラグビー", "house.ad.rugby" }, { "バドミントン", "house.ad.badminton" }, { "スキージャンプ", "house.ad.skijump" },
		};
		public const string LINE_URL = "https://line.me/R/ti/p/@house-ad";

		/// <summary>Sets the ad values on the boot scene's AdManager and HouseAdManager, before they are activated.</summary>
		public static void MainScene(AdManager ad, HouseAdManager house)
		{
			// Application.platform is Android here, so the *_ANDROID IDs are the ones used.
			ad.MAX_BANNER_UNIT_ID_ANDROID = "max-banner";
			ad.MAX_INTERSTITIAL_UNIT_ID_ANDROID = "max-interstitial";
			ad.MAX_REWARDED_UNIT_ID_ANDROID = "max-rewarded";
			ad.MAIO_ID_ANDROID = "maio-media";
			ad.MAIO_ZONE_ID_ANDROID = "maio-zone";
			ad.IM_MEDIA_ID_ANDROID = "im-media";
			ad.IM_FULLSCREEN_ID_0_ANDROID = "im-fullscreen";
			ad.IM_TEXTPOPUP_ID_ANDROID = "im-textpopup";
			ad.IM_RECTANGLE_ID_ANDROID = "im-rectangle";
			ad.FDP_UNIT_REC_TOP_ID_ANDROID = "admob-rectangle-top";
			ad.FDP_UNIT_REC_BOTTOM_ID_ANDROID = "admob-rectangle-bottom";
			Panel(ad.imNativeAdParam_0.adObj, "NativeAd_0", true);
			Panel(ad.imNativeAdParam_1.adObj, "NativeAd_1", false);
			Panel(ad.imNativeAdParam_2.adObj, "NativeAd_2", false);
			((GameObject)Get(ad.appQuitDialog, "dialogAnchor")).SetActive(false);

			house.myType = T.SOCCER_ON_DESK;
			Panel(house.adObj, "adObj", false);
			house.appDataList = new HouseAdManager.AppData[(int)T.MAX];
			for (int i = 0; i < (int)T.MAX; i++)
			{
				string key = ((T)i).ToString().ToLowerInvariant();
				bool line = i == (int)T.LORMERIO_LINE;
				house.appDataList[i] = new HouseAdManager.AppData(sApps[i, 0], "", sApps[i, 1], "", line ? null : new Texture2D(1, 1) { name = "icon_" + key },
					new Texture2D(1, 1) { name = "native_" + key }, line ? LINE_URL : "", true, line ? HouseAdManager.AdType.NATIVE_ONLY : HouseAdManager.AdType.APP_ICON);
			}
			house.appDataList[0].appDesc = "弾いて！ぶつけて！突き落とせ！ 懐かしの消しゴム落としが人気ゲームアプリで登場！ 敵の消しゴムを机の外へ弾き飛ばせ！";
			house.appDataList[0].appleId = "948089675";
		}

		/// <summary>A native ad panel (hidden): clickable ad image and button, two start-button sprites, a gauge curve, a title
		/// marquee, and, on the match-start panel, the turn-order roulette with its two entries per mode.</summary>
		static void Panel(NativeAdManager p, string name, bool roulette)
		{
			p.name = name;
			p.gameObject.SetActive(false);
			p.adTex.gameObject.AddComponent<Button>();
			p.adButton.gameObject.AddComponent<Button>();
			NativeAdTextScroll scroll = p.adTitle.gameObject.AddComponent<NativeAdTextScroll>();
			SceneSetup.Set(scroll, "mText", p.adTitle);
			SceneSetup.Set(scroll, "SCROLL_SPEED", 60f);
			SceneSetup.Set(scroll, "START_INTERVAL", 1f);
			SceneSetup.Set(p, "startTex", new[] { new Sprite { name = "start_off" }, new Sprite { name = "start_on" } });
			SceneSetup.Set(p, "startText", new[] { new Sprite { name = "start_text_off" }, new Sprite { name = "start_text_on" } });
			((System.Collections.Generic.List<AnimationCurve>)Get(p, "animetionCarve")).Add(AnimationCurve.Linear(0, 0, 1, 1));
			var r = (TurnOrderRouletteManager)Get(p, "rouletteManager");
			if (!roulette)
			{
				if (r != null) Object.Destroy(r.gameObject);
				SceneSetup.Set(p, "rouletteManager", null);
				return;
			}
			foreach (string anchors in new[] { "singleAttackAnchor", "battleAttackAnchor" })
				SceneSetup.Set(r, anchors, SceneSetup.Children(r, anchors + "_0", anchors + "_1").Select(g => g.transform).ToArray());
		}

		static object Get(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}
}
