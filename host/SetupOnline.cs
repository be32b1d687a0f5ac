// The online menu's scene (Scene_OnlineBattle) and the schools already stored on the backend, as plain data.
using Backend;
using UnityEngine;

namespace Host
{
	static class SetupOnline
	{
		public static void Register()
		{
			Engine.RegisterPrefab("Scene_OnlineBattle", BuildScene);
			// The server's records of the save folder; on a first start, other players' schools and this week's matches among them (青葉 2 wins, 白鷺 a draw).
			if (Server.Load()) return;
			string[] names = { "青葉高校", "白鷺高校", "港中学" };
			int[] address = { 12, 26, 39 };
			var ids = new string[names.Length];
			for (int i = 0; i < names.Length; i++)
				ids[i] = Server.SignUp(new User { schoolName = names[i], address = address[i], uniformNo = i + 1, formationNo = i, tactics = i, achieve1 = 3, achieveLink = 7, achieve2 = 20 }).objectId;
			Server.BattleResult(ids[0], ids[1], 0, 3, 1);
			Server.BattleResult(ids[0], ids[2], 0, 2, 0);
			Server.BattleResult(ids[1], ids[2], 2, 1, 1);
		}

		static GameObject BuildScene()
		{
			Scene_Online s = Engine.Build<Scene_Online>("Scene_OnlineBattle");
			// Panels and dialogs start hidden; the scene shows one when it starts.
			foreach (string n in new[] { "onlineProfile", "onlineMain", "onlineSelect", "onlineRanking", "accessFailedDialog", "battleDialog", "helpDialog", "serverDialog",
				"onlineMain/accessDialog/dialog", "onlineMain/accessDialog/findDialog", "onlineRanking/schoolDetailsDialog" })
				s.transform.Find(n).gameObject.SetActive(false);
			// The search text and its three dots sit in the search dialog.
			Transform access = s.transform.Find("onlineMain/accessDialog"), search = access.Find("dialog");
			access.Find("text2").SetParent(search, false);
			var dots = new SpriteRenderer[3];
			for (int i = 0; i < dots.Length; i++) { dots[i] = new GameObject("loadingDot" + i).AddComponent<SpriteRenderer>(); dots[i].transform.SetParent(search, false); }
			SceneSetup.Set(access.GetComponent<OnlineAccessDialog>(), "loadingDot", dots);
			Transform details = s.transform.Find("onlineRanking/schoolDetailsDialog");
			var plates = new CharacterDataPlate[11];
			for (int i = 0; i < plates.Length; i++) { plates[i] = Engine.Build<CharacterDataPlate>("characterDataPlate" + i, details); plates[i].gameObject.SetActive(true); }
			SceneSetup.Set(details.GetComponent<UserSchoolDetailsDialog>(), "characterDataPlate", plates);
			// The backend's debug panel, one button per request.
			Engine.Build<NetworkTest>("NetworkTest", s.transform).gameObject.SetActive(true);
			return s.gameObject;
		}
	}
}
