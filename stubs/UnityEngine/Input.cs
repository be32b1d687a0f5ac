// Stand-in for UnityEngine.Input: keys, mouse and touches that host/ and tests press for a frame or hold.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}
	public class Gyroscope { public bool enabled { get; set; } }
	public class Compass { public bool enabled { get; set; } }

	public static class Input
	{
		static HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
		static readonly List<KeyCode> sPress = new List<KeyCode>();
		static bool sMouseHeld, sMouseWasHeld;
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static Compass compass { get; } = new Compass();
		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get; set; }
		/// <summary>host/: holds a key for the next frame only.</summary>
		public static void PressKey(KeyCode key) => sPress.Add(key);
		/// <summary>host/ and tests: hold or release the mouse (touch 0) at a screen position.</summary>
		public static void SetMouse(bool held, Vector3 position) { sMouseHeld = held; mousePosition = position; }
		internal static void BeginFrame()
		{
			sDown = new HashSet<KeyCode>(sPress); sUp = new HashSet<KeyCode>(sHeld);
			sHeld = new HashSet<KeyCode>(sPress); sPress.Clear();
			sUp.ExceptWith(sHeld);
		}
		internal static void EndFrame() { sMouseWasHeld = sMouseHeld; }
		internal static void Reset() { sHeld.Clear(); sDown.Clear(); sUp.Clear(); sPress.Clear(); sMouseHeld = sMouseWasHeld = false; }
		public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
		public static bool GetKey(KeyCode key) => sHeld.Contains(key);
		public static bool GetKeyUp(KeyCode key) => sUp.Contains(key);
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always report false here, while Unity reads
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && sMouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && sMouseHeld && !sMouseWasHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && !sMouseHeld && sMouseWasHeld;
		public static int touchCount => sMouseHeld || sMouseWasHeld ? 1 : 0;
		/// <summary>
		/// The mouse stands in for touch 0 and any index returns it, with no delta; Unity keeps the
		/// mouse out of touches and throws on a bad index.
		/// </summary>
		public static Touch GetTouch(int i) => new Touch
		{
			position = mousePosition,
			phase = sMouseHeld && !sMouseWasHeld ? TouchPhase.Began : !sMouseHeld ? TouchPhase.Ended : TouchPhase.Stationary
		};
	}
}
