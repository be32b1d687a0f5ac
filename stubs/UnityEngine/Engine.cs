// Stand-in for the Unity player loop: lifecycle messages by reflection, Invoke, coroutines, Destroy, scene loading
// and the building of scene objects and prefabs with Unity's defaults for serialized fields. host/ and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	/// <summary>
	/// An operation here is done as soon as it is made, so progress reads 1 at once and a coroutine
	/// waiting on it goes on at its next resume. In Unity, scene loads and other asynchronous work
	/// report isDone false and a rising progress until they finish over later frames.
	/// </summary>
	public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } = true; public float progress => isDone ? 1 : 0; }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> mPred; public WaitUntil(Func<bool> predicate) { mPred = predicate; } public override bool keepWaiting => !mPred(); }
	public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> mPred; public WaitWhile(Func<bool> predicate) { mPred = predicate; } public override bool keepWaiting => mPred(); }
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float mEnd;
		public WaitForSecondsRealtime(float seconds) { mEnd = Time.realtimeSinceStartup + seconds; }
		public override bool keepWaiting => Time.realtimeSinceStartup < mEnd;
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoot;
		internal string mMethod;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal float mResumeAt;
		internal int mFrame;
		internal bool mDone;
	}

	/// <summary>The stand-in's player loop. Not a Unity API: host/ and the tests drive the game through it.</summary>
	public static class Engine
	{
		/// <summary>Seconds of game time that one frame lasts.</summary>
		public const float FrameTime = 0.02f;
		class InvokeEntry { public MonoBehaviour mb; public string method; public float time, repeat; }
		static List<GameObject> sRoots = new List<GameObject>();
		static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> sDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> sPrefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> sPrefabCache = new Dictionary<string, GameObject>();
		static Dictionary<string, Type> sBehaviourTypes;
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();
		static string sPendingLevel;
		/// <summary>Runs once a frame after FixedUpdate (the physics stand-in hooks here).</summary>
		public static event Action PhysicsStep;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>The name of the last Unity scene loaded.</summary>
		public static string LoadedLevel { get; private set; }

		/// <summary>host/ registers how a Unity scene (loaded by name) is built.</summary>
		public static void RegisterScene(string name, Action build) { sScenes[name] = build; }
		/// <summary>host/ registers a prefab whose root is not a game class of the same name.</summary>
		public static void RegisterPrefab(string name, Func<GameObject> build) { sPrefabs[name] = build; }

		/// <summary>Drops every object and all loop state (a fresh boot); registrations stay.</summary>
		public static void Reset()
		{
			foreach (GameObject g in SceneObjects().ToList()) Kill(g);
			sRoots = new List<GameObject>(); sBehaviours = new List<MonoBehaviour>(); sInvokes = new List<InvokeEntry>();
			sCoroutines = new List<Coroutine>(); sDestroy = new List<KeyValuePair<Object, float>>();
			sPrefabCache.Clear(); sPendingLevel = null; QuitRequested = false; LoadedLevel = null;
			Time.Reset(); Input.Reset(); PlayerPrefs.Load();
		}
		static void Kill(GameObject g) { g.mDestroyed = true; foreach (Component c in g.mComponents) c.mDestroyed = true; }

		internal static void AddRoot(GameObject g) { if (!g.mIsAsset && !sRoots.Contains(g)) sRoots.Add(g); }
		internal static void RemoveRoot(GameObject g) { sRoots.Remove(g); }
		public static IEnumerable<GameObject> Roots() => sRoots.Where(r => !r.mDestroyed).ToList();
		/// <summary>Every live object of the scene, depth first.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			var list = new List<GameObject>();
			void Walk(Transform t) { list.Add(t.gameObject); foreach (Transform c in t.mChildren) Walk(c); }
			foreach (GameObject r in sRoots.ToArray()) if (!r.mDestroyed) Walk(r.transform);
			return list;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			var key = (t, name, argc);
			if (sMethods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			{
				var ms = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
				m = ms.FirstOrDefault(x => x.GetParameters().Length == argc) ?? (argc == 0 ? null : ms.FirstOrDefault(x => x.GetParameters().Length == 0))
					?? (argc == 0 ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) : null);
			}
			return sMethods[key] = m;
		}
		/// <summary>Calls a method by name on a behaviour, whatever its access; exceptions are logged.</summary>
		public static bool Call(MonoBehaviour mb, string name, object[] args = null, bool anyArgs = false)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args?.Length ?? 0);
			if (m == null) return false;
			int n = m.GetParameters().Length;
			object[] a = n == 0 ? null : Enumerable.Range(0, n).Select(i => args != null && i < args.Length ? args[i] : null).ToArray();
			try
			{
				object r = m.Invoke(mb, a);
				if (r is IEnumerator e) StartCoroutine(mb, e, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
		static void Awake(MonoBehaviour b) { if (b.mAwoken) return; b.mAwoken = true; Call(b, "Awake"); }
		static void Enable(MonoBehaviour b)
		{
			if (b.mDestroyed || b.mEnabledCalled || !b.isActiveAndEnabled) return;
			b.mEnabledCalled = true; Call(b, "OnEnable");
		}
		static void Disable(MonoBehaviour b) { if (!b.mEnabledCalled) return; b.mEnabledCalled = false; Call(b, "OnDisable"); }

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour b)) return;
			sBehaviours.Add(b);
			if (c.gameObject.activeInHierarchy) { Awake(b); Enable(b); }
		}
		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (b.mDestroyed) continue;
				if (nowActive && b.gameObject.activeInHierarchy) { Awake(b); Enable(b); }
				else if (!nowActive && !b.gameObject.activeInHierarchy) { Disable(b); StopCoroutines(b, c => true); }
			}
		}
		internal static void EnabledChanged(Behaviour bh)
		{
			if (!(bh is MonoBehaviour b) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) { Awake(b); Enable(b); } else Disable(b);
		}

		// ---- the frame ----
		/// <summary>Runs one frame: Start, FixedUpdate and physics, Update, Invoke, coroutines, LateUpdate, then destroys and scene loads.</summary>
		public static void Step()
		{
			// Every frame lasts exactly FrameTime, 0.02 seconds, so game time moves in fixed
			// steps. In Unity a frame lasts as long as the device takes to produce it.
			Time.Advance(FrameTime);
			Input.BeginFrame();
			for (int pass = 0; pass < 4; pass++)
			{
				var starting = sBehaviours.Where(b => !b.mStarted && b.mAwoken && b.isActiveAndEnabled && !b.mDestroyed).ToList();
				if (starting.Count == 0) break;
				foreach (MonoBehaviour b in starting) if (!b.mStarted && b.isActiveAndEnabled && !b.mDestroyed) { b.mStarted = true; Call(b, "Start"); }
			}
			// FixedUpdate, the physics step and WaitForFixedUpdate resumes run exactly once per
			// frame whenever timeScale is above zero, and not at all when it is zero. Unity
			// instead runs them zero or more times a frame, as many fixed timesteps as the elapsed
			// time covers.
			if (Time.timeScale > 0)
			{
				Time.mInFixed = true;
				Broadcast("FixedUpdate");
				try { PhysicsStep?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
				Time.mInFixed = false;
				ResumeCoroutines(w => w is WaitForFixedUpdate);
			}
			Broadcast("Update");
			RunInvokes();
			ResumeCoroutines(w => !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame));
			Broadcast("LateUpdate");
			ResumeCoroutines(w => w is WaitForEndOfFrame);
			EndOfFrame();
			Input.EndFrame();
		}
		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < n && !QuitRequested; i++) Step();
		}
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in sBehaviours.ToArray())
				if (b.mStarted && !b.mDestroyed && b.isActiveAndEnabled) Call(b, message);
		}
		/// <summary>Sends a message such as OnApplicationPause to every active behaviour.</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in sBehaviours.ToArray()) if (!b.mDestroyed && b.isActiveAndEnabled) Call(b, message, args);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			sInvokes.Add(new InvokeEntry { mb = mb, method = method, time = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour mb, string method) => sInvokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour mb, string method) => sInvokes.Any(i => i.mb == (object)mb && (method == null || i.method == method));
		static void RunInvokes()
		{
			foreach (InvokeEntry i in sInvokes.Where(x => x.time <= Time.time).ToList())
			{
				if (!sInvokes.Contains(i)) continue;
				if (i.mb.mDestroyed) { sInvokes.Remove(i); continue; }
				if (i.repeat > 0) i.time += i.repeat; else sInvokes.Remove(i);
				if (!Call(i.mb, i.method)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { mOwner = mb, mRoot = routine, mMethod = method };
			c.mStack.Push(routine);
			sCoroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in sCoroutines.Where(c => c.mOwner == (object)mb && which(c)).ToList()) { c.mDone = true; sCoroutines.Remove(c); }
		}
		static void Advance(Coroutine c)
		{
			while (c.mStack.Count > 0 && !c.mDone)
			{
				IEnumerator top = c.mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.mStack.Clear(); break; }
				if (!more) { c.mStack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator e2) { c.mStack.Push(e2); continue; }
				c.mWait = y;
				c.mFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.mResumeAt = Time.time + w.mSeconds;
				return;
			}
			c.mDone = true;
			sCoroutines.Remove(c);
		}
		static void ResumeCoroutines(Func<object, bool> kind)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mDone || !kind(c.mWait) || c.mFrame == Time.frameCount && !(c.mWait is WaitForEndOfFrame)) continue;
				if (c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy) { c.mDone = true; sCoroutines.Remove(c); continue; }
				if (c.mWait is WaitForSeconds && Time.time < c.mResumeAt) continue;
				if (c.mWait is Coroutine other && !other.mDone) continue;
				if (c.mWait is AsyncOperation op && !op.isDone) continue;
				Advance(c);
			}
		}

		// ---- destroy and scene loading ----
		internal static void QueueDestroy(Object o, float t) => sDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		static void EndOfFrame()
		{
			foreach (var d in sDestroy.Where(d => d.Value <= Time.time).ToList()) { sDestroy.Remove(d); if (d.Key) DestroyNow(d.Key); }
			if (sPendingLevel != null)
			{
				string level = sPendingLevel; sPendingLevel = null;
				foreach (GameObject r in Roots()) if (!r.mDontDestroy) DestroyNow(r);
				LoadedLevel = level;
				if (sScenes.TryGetValue(level, out Action build)) build(); else Debug.LogError("Scene '" + level + "' couldn't be loaded.");
			}
		}
		internal static void LoadLevel(string name) { sPendingLevel = name; }
		internal static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.mChildren.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in g.mComponents.ToArray()) DestroyComponent(c);
				if (g.transform.mParent != null) g.transform.mParent.mChildren.Remove(g.transform);
				sRoots.Remove(g);
				g.mDestroyed = true;
			}
			else if (o is Component c)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else { DestroyComponent(c); c.gameObject.mComponents.Remove(c); }
			}
			else o.mDestroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) return;
			if (c is MonoBehaviour b)
			{
				Disable(b);
				if (b.mAwoken) Call(b, "OnDestroy");
				StopCoroutines(b, x => true);
				sInvokes.RemoveAll(i => i.mb == (object)b);
				sBehaviours.Remove(b);
			}
			c.mDestroyed = true;
		}

		// ---- building scene objects and prefabs ----
		static readonly Assembly sStubs = typeof(Engine).Assembly;
		static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)
			&& (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), true));
		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object) && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}
		/// <summary>
		/// Builds an object as a scene would hold it: a GameObject with that component, whose null serialized fields get
		/// Unity's defaults (arrays and lists empty, strings "", [Serializable] classes new, a GameObject or Component field
		/// a blank placeholder child named after the field). The object is built inactive: set values, then SetActive(true).
		/// </summary>
		public static GameObject Build(Type type, string name = null, Transform parent = null) => Build(type, name ?? type.Name, parent, false);
		public static T Build<T>(string name = null, Transform parent = null) where T : Component => Build(typeof(T), name, parent).GetComponent<T>();
		static GameObject Build(Type type, string name, Transform parent, bool asset)
		{
			var g = new GameObject(name, asset) { mActiveSelf = false };
			if (parent != null) g.transform.SetParent(parent, false);
			if (type != null && type != typeof(Transform)) Fill(g.AddComponent(type), 0, new HashSet<Type> { type });
			return g;
		}
		/// <summary>Gives a component's null serialized fields their defaults (see Build).</summary>
		public static void Fill(object target, int depth, HashSet<Type> path, GameObject owner = null)
		{
			if (target.GetType().Assembly == sStubs) return;
			owner = (target as Component)?.gameObject ?? owner;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!IsSerialized(f)) continue;
				Type ft = f.FieldType;
				if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && ft.IsSerializable && ft.Assembly != sStubs && ft.Assembly != typeof(object).Assembly && depth < 6)
				{
					object boxed = f.GetValue(target);
					Fill(boxed, depth + 1, path, owner);
					f.SetValue(target, boxed);
					continue;
				}
				if (f.GetValue(target) != null) continue;
				object v = null;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (owner != null && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) && depth < 3 && !path.Contains(ft))
				{
					GameObject child = Build(null, f.Name, owner.transform, owner.mIsAsset);
					child.mActiveSelf = true;
					v = ft == typeof(GameObject) ? child : (object)(child.GetComponent(ft) ?? child.AddComponent(ft));
					// A placeholder is filled as deep as its own fields go; only a type already on the path is not built again.
					if (v is Component comp && comp.GetType().Assembly != sStubs) Fill(comp, 0, new HashSet<Type>(path) { ft });
				}
				else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < 6)
				{
					v = Activator.CreateInstance(ft);
					Fill(v, depth + 1, path, owner);
				}
				if (v != null) f.SetValue(target, v);
			}
		}
		/// <summary>Resources.Load: a registered prefab, or one whose root class has the path's last name.</summary>
		internal static GameObject LoadPrefab(string path)
		{
			string key = path.Substring(path.LastIndexOf('/') + 1);
			if (sPrefabCache.TryGetValue(path, out GameObject cached) && cached) return cached;
			GameObject g = null;
			if (sPrefabs.TryGetValue(path, out var build) || sPrefabs.TryGetValue(key, out build))
			{
				g = build();
				MakeAsset(g.transform);
			}
			else
			{
				if (sBehaviourTypes == null)
				{
					sBehaviourTypes = new Dictionary<string, Type>();
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a != sStubs && !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.FullName == sStubs.FullName)))
						foreach (Type x in a.GetTypes().Where(x => typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract)) sBehaviourTypes[x.Name] = x;
				}
				if (!sBehaviourTypes.TryGetValue(key, out Type t)) return null;
				g = Build(t, key, null, true);
				g.mActiveSelf = true;
			}
			return sPrefabCache[path] = g;
		}
		/// <summary>Turns a built object into a prefab asset (out of the scene, no messages).</summary>
		public static void MakeAsset(Transform t)
		{
			if (t.mParent == null) { sRoots.Remove(t.gameObject); if (!t.gameObject.mActiveSelf) t.gameObject.mActiveSelf = true; }
			t.gameObject.mIsAsset = true;
			foreach (Transform c in t.mChildren) MakeAsset(c);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
		{
			if (original is Component comp)
			{
				GameObject g = (GameObject)Clone(comp.gameObject, parent, pos, rot);
				return g.mComponents[comp.gameObject.mComponents.IndexOf(comp)];
			}
			if (!(original is GameObject src)) return original.CloneAsset();
			var map = new Dictionary<object, object>();
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in map.ToList()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
			foreach (var pair in map.ToList()) if (pair.Value is Component nc && !(nc is Transform)) ComponentAdded(nc);
			if (parent != null) root.transform.SetParent(parent, false);
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			root.SetActive(src.mActiveSelf);
			return root;
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { mActiveSelf = false, tag = src.tag, layer = src.layer };
			map[src] = g; map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition; g.transform.localRotation = src.transform.localRotation; g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.mGameObject = g; g.mComponents.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
			}
			foreach (Transform c in src.transform.mChildren)
			{
				GameObject child = CloneTree(c.gameObject, map);
				child.transform.SetParent(g.transform, false);
				child.mActiveSelf = c.gameObject.mActiveSelf;
			}
			return g;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (f.IsStatic || f.IsLiteral || f.DeclaringType.Assembly != sStubs && !IsSerialized(f)) continue;
				f.SetValue(dst, Remap(f.GetValue(src), map, 0));
			}
		}
		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v is Delegate) return v;
			if (v.GetType().IsValueType)
			{
				// A serialized struct of the game's (boxed afresh by GetValue) gets its references remapped too.
				Type vt = v.GetType();
				if (vt.IsPrimitive || vt.IsEnum || vt.Assembly == sStubs || vt.Assembly == typeof(object).Assembly || depth > 6) return v;
				foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(v, Remap(f.GetValue(v), map, depth + 1));
				return v;
			}
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			Type t = v.GetType();
			if (depth > 6) return v;
			if (v is IList l && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in l) n.Add(Remap(x, map, depth + 1));
				return n;
			}
			// A public Dictionary field passes IsSerialized, so a clone gets the original's
			// entries, with their values remapped. Unity does not serialize dictionaries, so its
			// clone keeps whatever the field's initializer gives.
			if (v is IDictionary d && t.IsGenericType)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry x in d) n[x.Key] = Remap(x.Value, map, depth + 1);
				return n;
			}
			// Every instance field of a nested serializable class is copied, private ones
			// included. Unity copies only its public fields and the ones marked SerializeField.
			if (t.IsSerializable && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null && t.Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}

		/// <summary>Resets the static fields of an assembly's types and re-runs their static initializers (a fresh boot).</summary>
		public static void ResetStatics(Assembly asm)
		{
			foreach (Type t in asm.GetTypes())
			{
				if (t.ContainsGenericParameters || t == typeof(Engine) || t.Namespace == "UnityEngine") continue;
				try
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
					// Reflection's TypeInitializer.Invoke does nothing once a type is initialized, so the static
					// constructor is called from IL to give the fields their initial values again.
					if (t.TypeInitializer == null) continue;
					var cctor = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
					System.Reflection.Emit.ILGenerator il = cctor.GetILGenerator();
					il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
					il.Emit(System.Reflection.Emit.OpCodes.Ret);
					cctor.Invoke(null, null);
				}
				catch (Exception e) { Console.Error.WriteLine("reset " + t.Name + ": " + e.Message); }
			}
		}
	}
}
