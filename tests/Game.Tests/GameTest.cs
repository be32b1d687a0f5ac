// Each test boots the game afresh through the host, with its own save folder, and drives it with typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		protected readonly List<string> Log = new List<string>();

		protected GameTest()
		{
			Debug.Output = s => Log.Add(s);
			UnityEngine.Random.InitState(12345);	// the same draws whatever ran before
			GameHost.Boot(SaveDir);
		}

		/// <summary>Runs typed commands, one per line.</summary>
		protected void Run(params string[] commands) { foreach (string c in commands) GameHost.Execute(c); }

		/// <summary>From the boot to a usable title: closes the login bonus, the first-play help and a start ad if one shows.</summary>
		protected void ToTitle() => Run("wait 2", "click LoginBonus ClickClose", "wait 1", "click Scene_Help CloseHelp", "wait 1", "click adObj ClickClose", "wait 3");

		/// <summary>Boots again on the same save folder (a restart).</summary>
		protected void Restart() => GameHost.Boot(SaveDir);

		public void Dispose() { try { Directory.Delete(SaveDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { } }
	}
}
