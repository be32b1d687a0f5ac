// Does the Unity player's part: boots the first scene, runs the frame loop and carries out the typed commands
// (click, key, touch/release, wait, scene, prefs, text). Tests drive the game through the same class.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	public static class GameHost
	{
		static readonly Assembly sGame = typeof(StateBaseClass).Assembly;

		/// <summary>A fresh boot: every object and static dropped, PlayerPrefs read from saveDir (or the default folder),
		/// then the first scene, whose Scene_Loading loads the boot scene Scene_Main.</summary>
		public static void Boot(string saveDir = null)
		{
			if (saveDir != null) Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
			Engine.Reset();
			Engine.ResetStatics(sGame);
			Engine.ResetStatics(typeof(Engine).Assembly);
			SceneSetup.Register();
			Engine.Build<Scene_Loading>("Scene_Loading").gameObject.SetActive(true);
			Engine.Step();
		}

		/// <summary>Carries out one typed command; what it answers goes to the log.</summary>
		public static void Execute(string line)
		{
			// Words split at spaces; a word in double quotes may be empty or hold spaces.
			string[] p = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			if (p.Length == 0) return;
			try { Command(p); }
			catch (Exception e) when (e is FormatException || e is OverflowException) { Say("not a number in: " + line.Trim()); }
		}

		static void Command(string[] p)
		{
			switch (p[0])
			{
				case "click": if (p.Length >= 3) Click(p[1], p[2], p.Skip(3).ToArray()); else Say("usage: click NAME METHOD [ARG...]"); break;
				case "key":
					if (Enum.TryParse(p.ElementAtOrDefault(1) ?? "", true, out KeyCode key)) { Input.PressKey(key); Engine.Step(); }
					else Say("unknown key");
					break;
				case "touch":
					Input.SetMouse(true, new Vector3(float.Parse(p.ElementAtOrDefault(1) ?? "0", CultureInfo.InvariantCulture), float.Parse(p.ElementAtOrDefault(2) ?? "0", CultureInfo.InvariantCulture), 0));
					Engine.Step();
					break;
				case "release": Input.SetMouse(false, Input.mousePosition); Engine.Step(); break;
				case "wait": Engine.Run(float.Parse(p.ElementAtOrDefault(1) ?? "1", CultureInfo.InvariantCulture)); break;
				case "scene": Say("scene: " + NowScene()); break;
				case "prefs": foreach (string s in PlayerPrefs.Dump()) Say(s); break;
				case "text": foreach (string s in Texts()) Say(s); break;
				case "quit": Application.Quit(); break;
				default: Say("unknown command: " + p[0]); break;
			}
		}

		static void Say(string s) => Debug.Output(s);

		/// <summary>The current SceneManager scene, or "" before it exists.</summary>
		public static string NowScene()
		{
			Type t = sGame.GetType("SceneManager");
			object sm = t == null ? null : UnityEngine.Object.FindObjectOfType(t);
			return sm == null ? "" : t.GetMethod("GetNowScene").Invoke(sm, null).ToString();
		}

		/// <summary>"name: text" for each active text object of the scene.</summary>
		public static string[] Texts() => Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>())
			.Where(c => c.GetType().Name is "TextMeshPro" or "TextMeshProUGUI" or "TextMesh" or "tk2dTextMesh" or "Text")
			.Select(c => (c.name, text: c.GetType().GetProperty("text").GetValue(c) as string)).Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text).ToArray();

		/// <summary>A touch on a button whose event calls METHOD on the active component or GameObject NAME: finger 0 goes
		/// down for a frame, the call runs, and the finger comes up for a frame.</summary>
		public static void Click(string name, string method, params string[] args)
		{
			foreach (GameObject g in Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList())
				foreach (Component c in g.GetComponents<Component>())
				{
					if (g.name != name && c.GetType().Name != name) continue;
					MethodInfo m = null;
					for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
					if (m == null) continue;
					object[] a = m.GetParameters().Select((pi, i) => Convert(args[i], pi.ParameterType)).ToArray();
					Input.SetMouse(true, Input.mousePosition);
					Engine.Step();
					try { m.Invoke(c, a); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
					Input.SetMouse(false, Input.mousePosition);
					Engine.Step();
					return;
				}
			Say("click: no active " + name + " with " + method);
		}

		static object Convert(string s, Type t)
		{
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(string)) return s;
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}
}
