// Stand-in for iTween (the studio-modified variant, with its PARAM_LIST keys): a working tween on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>One component per tween on its target GameObject, stepped in its own Update.</summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only ten of iTween's ease types exist in this stub; others, such as the spring and elastic
	/// curves, are absent.
	/// </summary>
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeOutCubic, easeOutQuart, easeOutExpo, easeOutBounce, easeOutBack, easeInBack, easeInOutSine }
	public enum LoopType { none, loop, pingPong }
	/// <summary>The studio's key names; Hash turns each into the string key below.</summary>
	public enum PARAM_LIST { COLOR, TIME, DELAY, X, Y, Z, IS_LOCAL, LOOP_TYPE, EASE_TYPE, FROM, TO, CALL_END_METHOD, CALL_END_METHOD_TARGET, CALL_UPDATE_METHOD, TARGET_UPDATE_METHOD, IGNORE_TIME_SCLAE }
	static readonly string[] keyNames = { "color", "time", "delay", "x", "y", "z", "islocal", "looptype", "easetype", "from", "to", "oncomplete", "oncompletetarget", "onupdate", "onupdatetarget", "ignoretimescale" };

	static readonly List<iTween> tweens = new List<iTween>();
	static readonly System.Random rnd = new System.Random();

	string type, method;
	Hashtable args;
	float time, delay, wait, run, f0, f1;
	bool running, reverse, done, local, unscaled, orient;
	EaseType ease;
	LoopType loop;
	Vector3 v0, v1;
	Vector3[] path;
	float[] len;
	readonly List<(object obj, PropertyInfo prop, Color from, Color to)> paints = new List<(object, PropertyInfo, Color, Color)>();

	/// <summary>Key/value pairs to a table; PARAM_LIST keys become iTween's names, string keys are lower-cased.</summary>
	public static Hashtable Hash(params object[] a)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < a.Length; i += 2)
			h[a[i] is PARAM_LIST p ? keyNames[(int)p] : a[i].ToString().ToLowerInvariant()] = a[i + 1];
		return h;
	}

	public static void MoveTo(GameObject g, Hashtable h) { Launch(g, h, "move", "to"); }
	public static void MoveAdd(GameObject g, Hashtable h) { Launch(g, h, "move", "add"); }
	public static void ScaleTo(GameObject g, Hashtable h) { Launch(g, h, "scale", "to"); }
	public static void RotateTo(GameObject g, Hashtable h) { Launch(g, h, "rotate", "to"); }
	public static void RotateAdd(GameObject g, Hashtable h) { Launch(g, h, "rotate", "add"); }
	public static void RotateBy(GameObject g, Hashtable h) { Launch(g, h, "rotate", "by"); }
	/// <summary>
	/// Only float from and to values work in this stub, read through Convert.ToSingle, whereas
	/// iTween's ValueTo also tweens Vector2, Vector3, Color and Rect.
	/// </summary>
	public static void ValueTo(GameObject g, Hashtable h) { Launch(g, h, "value", "to"); }
	public static void ShakePosition(GameObject g, Hashtable h) { Launch(g, h, "shake", "position"); }
	public static void ShakeRotation(GameObject g, Hashtable h) { Launch(g, h, "shake", "rotation"); }

	/// <summary>Jumps to the given position now and tweens back to where the object was.</summary>
	public static void MoveFrom(GameObject g, Hashtable h)
	{
		Transform t = g.transform;
		bool loc = B(h, "islocal");
		Vector3 now = loc ? t.localPosition : t.position, from = Vec(h, "position", now);
		if (loc) t.localPosition = from; else t.position = from;
		Hashtable h2 = (Hashtable)h.Clone();
		h2["position"] = now;
		Launch(g, h2, "move", "from");
	}

	/// <summary>Jumps to the given angles now and tweens back to the object's angles.</summary>
	public static void RotateFrom(GameObject g, Hashtable h)
	{
		Transform t = g.transform;
		bool loc = B(h, "islocal");
		Vector3 now = loc ? t.localEulerAngles : t.eulerAngles, from = Vec(h, "rotation", now);
		if (loc) t.localEulerAngles = from; else t.eulerAngles = from;
		Hashtable h2 = (Hashtable)h.Clone();
		h2["rotation"] = now;
		Launch(g, h2, "rotate", "from");
	}

	/// <summary>Tweens the colour of every component with a writable Color "color" (sprites, texts, ...) or else
	/// its Renderer's material, on the object and, each as a tween of its own without callbacks, on its children.</summary>
	public static void ColorTo(GameObject g, Hashtable h)
	{
		for (int i = 0; i < g.transform.childCount; i++)
		{
			Hashtable hc = (Hashtable)h.Clone();
			hc.Remove("oncomplete");
			hc.Remove("onupdate");
			ColorTo(g.transform.GetChild(i).gameObject, hc);
		}
		Launch(g, h, "color", "to");
	}

	public static void Stop() { foreach (iTween t in tweens.ToArray()) t.Kill(); }
	public static void Stop(GameObject g) { foreach (iTween t in g.GetComponents<iTween>()) t.Kill(); }
	/// <summary>Stops the tweens whose type+method starts with the given word ("move", "color", "scale", ...).</summary>
	public static void Stop(GameObject g, string type)
	{
		foreach (iTween t in g.GetComponents<iTween>())
			if ((t.type + t.method).StartsWith(type, StringComparison.OrdinalIgnoreCase)) t.Kill();
	}

	static void Launch(GameObject g, Hashtable h, string type, string method)
	{
		iTween t = g.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = h;
		t.time = F(h, "time", 1f);
		t.wait = t.delay = F(h, "delay", 0f);
		t.ease = type == "shake" ? EaseType.linear : h["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
		t.loop = h["looptype"] is LoopType l ? l : LoopType.none;
		t.local = B(h, "islocal");
		t.unscaled = B(h, "ignoretimescale");
		t.orient = B(h, "orienttopath");
		tweens.Add(t);
	}

	void Kill()
	{
		done = true;
		tweens.Remove(this);
		if (this != null) Destroy(this);
	}

	void OnDestroy() { tweens.Remove(this); }

	void Update()
	{
		if (done) return;
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (wait > 0f) { wait -= dt; if (wait > 0f) return; }
		if (!running) Begin();
		run += dt;
		float p = time > 0f ? Mathf.Min(run / time, 1f) : 1f;
		if (p < 1f) { Apply(reverse ? 1f - p : p); return; }
		if (loop == LoopType.none)
		{
			Kill();
			Apply(1f);
			Call("oncomplete", args["oncompleteparams"]);
			return;
		}
		Apply(reverse ? 0f : 1f);
		if (loop == LoopType.pingPong) reverse = !reverse;
		run = 0f;
		wait = delay;
	}

	/// <summary>Reads the start values when the tween begins (after its delay); a newer tween of the same kind
	/// on the object replaces an older running one.</summary>
	void Begin()
	{
		running = true;
		if (type != "value")
			foreach (iTween o in GetComponents<iTween>())
				if (o != this && o.running && !o.done && o.type == type && o.method == method) o.Kill();
		Transform t = transform;
		switch (type)
		{
			case "move":
				v0 = local ? t.localPosition : t.position;
				if (args["path"] is Vector3[] pts)
				{
					path = new Vector3[pts.Length + 1];
					path[0] = v0;
					pts.CopyTo(path, 1);
					len = new float[path.Length];
					for (int i = 1; i < path.Length; i++) len[i] = len[i - 1] + Vector3.Distance(path[i - 1], path[i]);
				}
				v1 = method == "add" ? v0 + Vec(args, "amount", Vector3.zero) : Vec(args, "position", v0);
				break;
			case "scale":
				v0 = t.localScale;
				v1 = Vec(args, "scale", v0);
				break;
			case "rotate":
				v0 = local ? t.localEulerAngles : t.eulerAngles;
				if (method == "add" || method == "by") { v1 = v0 + Vec(args, "amount", Vector3.zero) * (method == "by" ? 360f : 1f); break; }
				v1 = Vec(args, "rotation", v0);
				v1 = new Vector3(Near(v0.x, v1.x), Near(v0.y, v1.y), Near(v0.z, v1.z));
				break;
			case "shake":
				v0 = method == "position" ? (local ? t.localPosition : t.position) : (local ? t.localEulerAngles : t.eulerAngles);
				v1 = Vec(args, "amount", Vector3.zero);
				break;
			case "value":
				f0 = F(args, "from", 0f);
				f1 = F(args, "to", 0f);
				break;
			case "color":
				foreach (Component c in GetComponents<Component>())
				{
					object obj = c;
					PropertyInfo prop = null;
					foreach (PropertyInfo pi in c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
						if (pi.Name == "color" && pi.PropertyType == typeof(Color) && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0) { prop = pi; break; }
					if (prop == null)
					{
						if (!(c is Renderer r) || r.material == null) continue;
						obj = r.material;
						prop = typeof(Material).GetProperty("color");
					}
					Color from = (Color)prop.GetValue(obj);
					paints.Add((obj, prop, from, args["color"] is Color to ? to : from));
				}
				break;
		}
	}

	/// <summary>Sets the values at linear progress p (0..1), then sends onupdate.</summary>
	void Apply(float p)
	{
		float e = Ease(ease, p);
		Transform t = transform;
		object val = null;
		switch (type)
		{
			case "move":
				Vector3 pos = path != null ? OnPath(e) : v0 + (v1 - v0) * e;
				if (local) t.localPosition = pos; else t.position = pos;
				if (path != null && orient)
				{
					Vector3 ahead = OnPath(e + 0.05f);
					if ((ahead - pos).sqrMagnitude > 1e-8f) t.LookAt(ahead);
				}
				break;
			case "scale": t.localScale = v0 + (v1 - v0) * e; break;
			case "rotate":
				if (local) t.localEulerAngles = v0 + (v1 - v0) * e; else t.eulerAngles = v0 + (v1 - v0) * e;
				break;
			case "shake":
				float k = 1f - p;
				Vector3 s = v0 + new Vector3(v1.x * R() * k, v1.y * R() * k, v1.z * R() * k);
				if (method == "position") { if (local) t.localPosition = s; else t.position = s; }
				else if (local) t.localEulerAngles = s; else t.eulerAngles = s;
				break;
			case "value": val = f0 + (f1 - f0) * e; break;
			case "color":
				foreach (var c in paints)
					if (!(c.obj is UnityEngine.Object o) || o != null) c.prop.SetValue(c.obj, c.from + (c.to - c.from) * e);
				break;
		}
		Call("onupdate", val);
	}

	/// <summary>Runs a callback: a delegate directly, a method name by SendMessage on "...target" (or this object),
	/// any access, no receiver needed.</summary>
	void Call(string key, object val)
	{
		object cb = args[key];
		if (cb is Action a) a();
		else if (cb is Action<object> ao) ao(val);
		else if (cb is string name)
		{
			GameObject g = args[key + "target"] as GameObject ?? gameObject;
			if (g != null) g.SendMessage(name, val, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// This stub follows straight segments between the points at even speed by distance, whereas
	/// iTween moves along a curved Catmull-Rom spline through them.
	/// </summary>
	Vector3 OnPath(float e)
	{
		float d = Mathf.Clamp01(e) * len[len.Length - 1];
		int i = 1;
		while (i < len.Length - 1 && len[i] < d) i++;
		float seg = len[i] - len[i - 1];
		return seg > 0f ? path[i - 1] + (path[i] - path[i - 1]) * ((d - len[i - 1]) / seg) : path[i];
	}

	static float R() { lock (rnd) return (float)(rnd.NextDouble() * 2.0 - 1.0); }

	/// <summary>Target angle reached the short way round, unwrapping only one turn (so 1800 still spins).</summary>
	static float Near(float a, float b)
	{
		float d = b - a;
		if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
		return a + d;
	}

	static float F(Hashtable h, string k, float d) { return h[k] == null ? d : Convert.ToSingle(h[k]); }
	static bool B(Hashtable h, string k) { return h[k] is bool b && b; }
	static Vector3 Vec(Hashtable h, string k, Vector3 v)
	{
		if (h[k] is Vector3 w) v = w;
		return new Vector3(F(h, "x", v.x), F(h, "y", v.y), F(h, "z", v.z));
	}

	static float Ease(EaseType e, float t)
	{
		if (t <= 0f) return 0f;
		if (t >= 1f) return 1f;
		const float s = 1.70158f;
		float u = 1f - t;
		switch (e)
		{
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case EaseType.easeOutCubic: return 1f - u * u * u;
			case EaseType.easeOutQuart: return 1f - u * u * u * u;
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBack: return 1f + (s + 1f) * -u * u * u + s * u * u;
			case EaseType.easeInBack: return (s + 1f) * t * t * t - s * t * t;
			case EaseType.easeInOutSine: return 0.5f - 0.5f * Mathf.Cos(Mathf.PI * t);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}
