// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum Space { World, Self }

	public class Object
	{
		static int sNextId;
		internal bool mDestroyed;
		int mId = ++sNextId;
		internal Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.mId = ++sNextId; return o; }
		public string name { get; set; } = "";
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => mId;
		static bool IsNull(Object o) => (object)o == null || o.mDestroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && IsNull(this);
		public override int GetHashCode() => mId;
		/// <summary>
		/// Unity writes the namespace-qualified type, as in "Cube (UnityEngine.GameObject)"; this
		/// stub gives only the short type name.
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj, float t = 0) { if (obj) Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// The flag lands on the topmost root even when obj sits on a child; Unity accepts only
			// root objects and logs a warning for others.
			if (go) go.transform.root.gameObject.mDontDestroy = true;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, null, null);
		/// <summary>
		/// worldPositionStays is ignored and the call runs as the two-argument form; in Unity,
		/// false keeps the original's local position, rotation and scale under the new parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, position, rotation);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return Engine.SceneObjects().Where(g => g.activeInHierarchy).ToArray();
			Component[] found = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents).Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).ToArray();
			var typed = (Object[])Array.CreateInstance(type, found.Length);	// typed as asked, as Unity's is (callers cast with "as T[]")
			Array.Copy(found, typed, found.Length);
			return typed;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true, mIsAsset, mDontDestroy;
		public Transform transform { get; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			this.name = name; mIsAsset = asset;
			// Every object here gets a RectTransform, while Unity gives ordinary GameObjects a
			// plain Transform, so checks for RectTransform succeed on all of them.
			transform = new RectTransform(); transform.mGameObject = this; mComponents.Add(transform);
			if (!asset) Engine.AddRoot(this);
		}
		public GameObject gameObject => this;
		public bool activeSelf => mActiveSelf;
		public bool activeInHierarchy => mActiveSelf && !mIsAsset && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}
		/// <summary>
		/// Any string is compared as is here; Unity reports an error for a tag that is not defined,
		/// and FindGameObjectsWithTag below throws UnityException for one, where this stub returns
		/// an empty array.
		/// </summary>
		public bool CompareTag(string t) => tag == t;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.mDestroyed);
		public Component GetComponent(string type) => mComponents.FirstOrDefault(c => c.GetType().Name == type && !c.mDestroyed);
		public T[] GetComponents<T>() => mComponents.Where(c => c is T && !c.mDestroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list)
		{
			if (!inactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (Transform c in g.transform.mChildren.ToArray()) Collect(c.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			// Inactive objects on the way up are searched too; Unity's default
			// GetComponentInParent skips components on inactive GameObjects.
			for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour mb && !c.mDestroyed) found |= Engine.Call(mb, method, value == null ? null : new[] { value }, true);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// options is ignored, so no error is logged when nothing receives the message, unlike
			// Unity under RequireReceiver.
			foreach (var mb in GetComponentsInChildren<MonoBehaviour>()) Engine.Call(mb, method, value == null ? null : new[] { value }, true);
		}
		/// <summary>An active object by name, or by a "/" path from a root.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject r in Engine.Roots()) if (r.name == p[0] && r.activeInHierarchy) { Transform t = r.transform.Find(p[1]); if (t && t.gameObject.activeInHierarchy) return t.gameObject; }
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		public GameObject gameObject => mGameObject;
		public Transform transform => mGameObject?.transform;
		public new string name { get => mGameObject.name; set => mGameObject.name = value; }
		public string tag { get => mGameObject.tag; set => mGameObject.tag = value; }
		public bool CompareTag(string t) => mGameObject.tag == t;
		public T GetComponent<T>() => mGameObject.GetComponent<T>();
		public Component GetComponent(Type type) => mGameObject.GetComponent(type);
		public Component GetComponent(string type) => mGameObject.GetComponent(type);
		public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => mGameObject.GetComponentInParent<T>();
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => mGameObject.SendMessage(method, value, options);
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => mGameObject.BroadcastMessage(method, value, options);
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get => mEnabled;
			set { if (mEnabled == value) return; mEnabled = value; Engine.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted, mEnabledCalled;
		public bool useGUILayout { get; set; } = true;
		public static void print(object message) => Debug.Log(message);
		public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time, -1);
		public void InvokeRepeating(string method, float time, float repeatRate) => Engine.AddInvoke(this, method, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string method) => Engine.IsInvoking(this, method);
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string method, object value = null)
		{
			var m = Engine.FindMethod(GetType(), method, value == null ? 0 : 1);
			// A method that is not found yields null silently here; Unity logs that the coroutine
			// couldn't be started.
			return m == null ? null : Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), method);
		}
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.mRoot == routine);
		public void StopCoroutine(string method) => Engine.StopCoroutines(this, c => c.mMethod == method);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent { get => mParent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount => mChildren.Count;
		public Transform GetChild(int i) => mChildren[i];
		public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();
		/// <summary>
		/// Root objects report index 0 and ignore SetSiblingIndex here, while Unity orders roots
		/// within the scene.
		/// </summary>
		public int GetSiblingIndex() => mParent == null ? 0 : mParent.mChildren.IndexOf(this);
		public void SetSiblingIndex(int i) { if (mParent == null) return; mParent.mChildren.Remove(this); mParent.mChildren.Insert(Mathf.Clamp(i, 0, mParent.mChildren.Count), this); }
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.mParent) if (t == p) return true; return false; }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this); else Engine.RemoveRoot(gameObject);
			mParent = p;
			if (p != null) p.mChildren.Add(this); else Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;
		public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
		public Vector3 position
		{
			get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
			set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => mParent == null ? localRotation : mParent.rotation * localRotation;
			set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public void Translate(Vector3 d, Space space = Space.Self) => position += space == Space.Self ? rotation * d : d;
		public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space space = Space.Self) => Rotate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 axis, float angle, Space space = Space.Self)
		{
			if (space == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 target) { if ((target - position).sqrMagnitude > 0) rotation = Quaternion.LookRotation(target - position); }
		/// <summary>
		/// up is ignored, so the result always has zero roll, unlike Unity, which turns the
		/// object's up toward the given vector.
		/// </summary>
		public void LookAt(Vector3 target, Vector3 up) => LookAt(target);
		public void DetachChildren() { foreach (Transform c in mChildren.ToArray()) c.SetParent(null); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.mChildren.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
	}
}
