// The tournament (issue 11): entry and bracket, rounds, loss, victory and rewards, draws and forfeits, the days, the navigator.
using System.IO;
using System.Linq;
using Backend;
using Host;
using UnityEngine;
using Xunit;
using static GameSaveData;

namespace Game.Tests
{
	public class TournamentTests : GameTest
	{
		static Scene_Tournament Scene => Engine.SceneObjects().Select(g => g.GetComponent<Scene_Tournament>()).First(c => c != null);

		void Tap() => Run("touch 0 0", "release");

		/// <summary>Screens of other issues not yet in the build (school select, the match) load as blank scenes.</summary>
		static void BlankScenes()
		{
			foreach (string n in new[] { "Scene_SchoolEditSelect", "Scene_MainGame" })
				if (typeof(Scene_Tournament).Assembly.GetType(n) == null) Engine.RegisterPrefab(n, () => new GameObject(n));
		}

		/// <summary>A signed-up profile in prefecture 12, where one stored school (青葉高校) plays.</summary>
		void SignUp()
		{
			ToTitle();
			Run("click SceneManager NextScene ONLINE_BATTLE OUT false 0", "wait 3", "click OnlineProfile InputName 星稜高校", "click OnlineProfile ClickAddress 12",
				"click OnlineProfile ClickTactics 1", "click OnlineProfile ClickDecide", "wait 2");
			BlankScenes();
		}

		/// <summary>Event select's tournament button (issue 8): the mode, then the scene.</summary>
		void OpenTournament(float wait = 3)
		{
			SetSelectMainGameMode(MainGameMode.TOURNAMENT);
			Run("click SceneManager NextScene TOURNAMENT OUT false 0", "wait " + wait);
		}

		[Fact]
		public void Explore()
		{
			SignUp();
			OpenTournament(8);
			Tap();
			Run("wait 2", "scene");
			SchoolData.SetSelectSchoolNo(1, 2, true);
			Run("click SceneManager NextScene TOURNAMENT OUT false 0", "wait 5");
			Tap();
			Run("wait 8", "text", "scene");
			Log.Add("=== START");
			Run("click Scene_Tournament ClickStartBtn", "wait 4", "scene", "wait 8", "click adObj ClickStart", "wait 3", "scene", "text");
			File.WriteAllLines("/tmp/explore.log", Log);
		}
	}
}
