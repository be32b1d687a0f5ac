// Stand-in for UnityEngine's runtime services: Time, Input, PlayerPrefs, Debug, Application, Resources, Screen,
// QualitySettings, the inspector attributes and WWW.EscapeURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { English, Japanese }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Time
	{
		internal static bool mInFixed;
		static float sDelta;
		public static float deltaTime => mInFixed ? fixedDeltaTime : sDelta;
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Follows the frame steps given to Advance rather than the wall clock, as Unity does.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeSinceLevelLoad => time;
		public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++; unscaledDeltaTime = dt; unscaledTime += dt;
			sDelta = dt * timeScale; time += sDelta;
		}
		internal static void Reset() { time = unscaledTime = sDelta = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues = new Dictionary<string, object>();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		public static int GetInt(string key, int def = 0) => sValues.TryGetValue(key, out object v) && v is int i ? i : def;
		public static float GetFloat(string key, float def = 0) => sValues.TryGetValue(key, out object v) && v is float f ? f : def;
		public static string GetString(string key, string def = "") => sValues.TryGetValue(key, out object v) && v is string s ? s : def;
		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value ?? ""; }
		public static bool HasKey(string key) => sValues.ContainsKey(key);
		public static void DeleteKey(string key) { sValues.Remove(key); }
		public static void DeleteAll() { sValues.Clear(); }
		/// <summary>Writes every value to the save file, one "type key value" line each (key and value escaped).</summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, sValues.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
				Uri.EscapeDataString(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())));
		}
		/// <summary>Reads the save file (the stand-in does this at every boot).</summary>
		public static void Load()
		{
			sValues = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				sValues[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
			}
		}
		/// <summary>Every value as "key = value" lines (the host's prefs command).</summary>
		public static IEnumerable<string> Dump() => sValues.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + " = " + p.Value);
	}

	public static class Debug
	{
		/// <summary>Where the game's log lines go (the host prints them; tests may listen).</summary>
		public static Action<string> Output = s => Console.WriteLine(s);
		public static void Log(object message) => Output(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Output("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Output("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception e) => Output("Exception: " + e);
		/// <summary>
		/// These three methods do nothing here; in Unity they draw in the Scene view or pause the
		/// editor.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float d = 0) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c = default, float d = 0) { }
		public static void Break() { }
	}

	public static class Application
	{
		/// <summary>
		/// These report fixed values whatever the host is, unlike Unity, which reports the real
		/// platform, language and network.
		/// </summary>
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static string version => "1.0";
		/// <summary>The save folder: $GAME_SAVE_DIR when set (tests use a temp folder), else ./save.</summary>
		public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_SAVE_DIR") is string d && d != "" ? d : Path.GetFullPath("save");
		public static void OpenURL(string url) => Debug.Output("OpenURL: " + url);
		/// <summary>Ends the player; as in Unity, PlayerPrefs are written on the way out.</summary>
		public static void Quit() { Debug.Output("Application.Quit"); PlayerPrefs.Save(); Engine.QuitRequested = true; }
		public static void LoadLevel(string name) => Engine.LoadLevel(name);
		public static string loadedLevelName => Engine.LoadedLevel;
	}

	public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	public static class Resources
	{
		static readonly Type[] sArt = { typeof(AudioClip), typeof(Texture), typeof(Texture2D), typeof(Sprite), typeof(Material), typeof(Mesh) };
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		/// <summary>A prefab (see Engine.LoadPrefab), or for art asked for by type a blank placeholder named after the path.</summary>
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject)) return Engine.LoadPrefab(path);
			if (typeof(Component).IsAssignableFrom(type)) return Engine.LoadPrefab(path)?.GetComponent(type);
			// Any art type asked for gets a new blank object even when no such asset exists,
			// whereas Unity returns null.
			if (sArt.Any(a => a.IsAssignableFrom(type)) && !type.IsAbstract)
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = path.Substring(path.LastIndexOf('/') + 1);
				return o;
			}
			return null;
		}
		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		/// <summary>
		/// The asset is loaded before the request is returned, not over later frames as in Unity.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
		/// <summary>
		/// Frees nothing here.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here with fixed defaults; Unity's width and height are read-only and give the
		/// real screen.
		/// </summary>
		public static int width { get; set; } = 750;
		public static int height { get; set; } = 1334;
		public static int sleepTimeout { get; set; }
	}

	public static class QualitySettings { public static int vSyncCount { get; set; } }

	public class WWW
	{
		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		/// <summary>
		/// The encoding argument is ignored: Uri.EscapeDataString always escapes as UTF-8.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) => Uri.EscapeDataString(s).Replace("%20", "+");
	}
}
