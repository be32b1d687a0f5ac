// Stand-in for UnityEngine's rendering, audio and effect components: no renderer, they hold their values;
// AudioSource.Play prints a line. Art (Material, Texture2D, Sprite, AudioClip, Mesh) is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { public int width { get; set; } = 1; public int height { get; set; } = 1; }
	public class Texture2D : Texture { public Texture2D() { } public Texture2D(int w, int h) { width = w; height = h; } }
	public class Sprite : Object { public Texture2D texture { get; set; } }
	public class Mesh : Object { }
	public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; shader = source.shader; name = source.name; }
		public Material(Shader s) { shader = s; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; mProps[n] = c; }
		public Color GetColor(string n) => n == "_Color" ? color : mProps.TryGetValue(n, out object v) ? (Color)v : Color.white;
		public void SetFloat(string n, float f) => mProps[n] = f;
		public float GetFloat(string n) => mProps.TryGetValue(n, out object v) ? (float)v : 0;
		public void SetTexture(string n, Texture t) { if (n == "_MainTex") mainTexture = t; mProps[n] = t; }
		public bool HasProperty(string n) => true;
	}
	public class Renderer : Component
	{
		Material[] mMaterials = { new Material() };
		public bool enabled { get; set; } = true;
		public Material material { get => mMaterials.Length > 0 ? mMaterials[0] : null; set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; } }
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => mMaterials; set => mMaterials = value ?? new Material[0]; }
		public Material[] sharedMaterials { get => mMaterials; set => mMaterials = value ?? new Material[0]; }
		public int sortingOrder { get; set; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }
	public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } }
	public class TextMesh : Component { public string text { get; set; } = ""; public Color color { get; set; } = Color.white; public int fontSize { get; set; } }
	public class LineRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public static Camera main => Object.FindObjectOfType<Camera>();
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; } = 60;
		public Color backgroundColor { get; set; }
		public float depth { get; set; }
		/// <summary>A plain projection: world x/y around the camera scaled to pixels (no perspective).</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float unit = Screen.height / (2 * orthographicSize);
			return new Vector3(Screen.width / 2f + l.x * unit, Screen.height / 2f + l.y * unit, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float unit = Screen.height / (2 * orthographicSize);
			return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) / unit, (s.y - Screen.height / 2f) / unit, s.z));
		}
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
	}
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
		public Vector3 GetPoint(float d) => origin + direction * d;
	}
	public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1; }
	/// <summary>Editor gizmos: there is no scene view, so drawing does nothing.</summary>
	public static class Gizmos { public static Color color { get; set; } public static void DrawCube(Vector3 center, Vector3 size) { } public static void DrawWireCube(Vector3 center, Vector3 size) { } public static void DrawSphere(Vector3 center, float radius) { } public static void DrawWireSphere(Vector3 center, float radius) { } }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped => !isPlaying;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Pause() { isPlaying = false; }
		public void Simulate(float t) { }
		public bool IsAlive() => isPlaying;
		public bool IsAlive(bool withChildren) => isPlaying;
	}

	public class AudioClip : Object { public float length { get; set; } = 1; }
	public class AudioSource : Behaviour
	{
		float mStartTime;
		bool mPlaying;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get => mPlaying ? Time.time - mStartTime : 0; set => mStartTime = Time.time - value; }
		/// <summary>Playing until the clip's length has passed (or for ever when looping).</summary>
		public bool isPlaying => mPlaying && (loop || clip == null || Time.time - mStartTime < clip.length) && gameObject.activeInHierarchy;
		public void Play() { mPlaying = true; mStartTime = Time.time; Debug.Output("AudioSource.Play: " + (clip != null ? clip.name : "(no clip)") + (mute ? " (muted)" : "")); }
		public void PlayDelayed(float delay) => Play();
		public void PlayOneShot(AudioClip c, float v = 1) => Debug.Output("AudioSource.PlayOneShot: " + (c != null ? c.name : "(no clip)"));
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
		public void UnPause() { mPlaying = true; }
	}
	public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>Linear between keys.</summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => Linear(t0, v0, t1, v1);
	}
	public struct Keyframe { public float time, value; public Keyframe(float t, float v) { time = t; value = v; } }
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1;
		public void Play(string state) { }
		public void SetTrigger(string n) { }
		public void SetBool(string n, bool b) { }
		public void SetFloat(string n, float f) { }
		public void SetInteger(string n, int i) { }
	}
	public class Animation : Behaviour { public bool Play() => true; public bool Play(string n) => true; public bool isPlaying => false; }
}

namespace UnityEngine
{
	/// <summary>Stand-in for the Android JNI bridge: no device here; an object answers the fields set on it
	/// (DisplayMetrics' density is 2) and method calls return the object itself.</summary>
	public class AndroidJavaObject
	{
		readonly System.Collections.Generic.Dictionary<string, object> mFields = new System.Collections.Generic.Dictionary<string, object> { { "density", 2.0f } };
		public AndroidJavaObject(string className, params object[] args) { }
		public T Get<T>(string field) => mFields.TryGetValue(field, out object v) && v is T t ? t : default;
		public T GetStatic<T>(string field) => (T)(object)new AndroidJavaObject(field);
		public T Call<T>(string method, params object[] args) => (T)(object)new AndroidJavaObject(method);
		public void Call(string method, params object[] args) { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
