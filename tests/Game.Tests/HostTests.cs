/*
 * Drives the game host through text commands. It checks that the host runs frames, loads
 * Scene_Main and keeps a PlayerPref over a quit and restart, and that it logs bad numeric
 * arguments and keeps running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HostTests : GameTest
	{
		[Fact]
		public void BootRunsFramesAndSavedPrefsSurviveARestart()
		{
			Run("wait 1");
			Assert.True(Time.frameCount >= 50);
			Assert.Equal("Scene_Main", Engine.LoadedLevel);
			PlayerPrefs.SetInt("K", 7);
			Run("quit");
			Restart();
			Run("prefs");
			Assert.Contains("K = 7", Log);
		}

		[Fact]
		public void ABadNumberIsAnsweredAndTheHostGoesOn()
		{
			Run("wait x", "touch a b", "click SceneManager NextScene ONLINE_BATTLE OUT x 0", "wait 1");
			// One log line for each bad argument: the wait's "x", the touch's "a b" and the
			// click's final "x".
			Assert.Equal(3, Log.Count(l => l.StartsWith("not a number in: ")));
			Assert.True(Time.frameCount >= 50);
		}
	}
}
