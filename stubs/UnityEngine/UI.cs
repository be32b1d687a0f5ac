// Stand-in for Unity UI (UnityEngine.UI, EventSystems, Events): components that hold their values; Button.onClick
// and InputField.onEndEdit run their listeners when invoked; Button.Press is a press on the button.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Every GameObject's transform is one of these in the stand-in, so UI code finds its rect.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// In this stub anchoredPosition is just localPosition's x and y with z kept, whereas in
		/// Unity it is measured from the anchors' reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public class UnityEvent
	{
		readonly List<UnityAction> mCalls = new List<UnityAction>();
		public void AddListener(UnityAction a) => mCalls.Add(a);
		public void RemoveListener(UnityAction a) => mCalls.Remove(a);
		public void RemoveAllListeners() => mCalls.Clear();
		public void Invoke() { foreach (UnityAction a in mCalls.ToArray()) a(); }
	}
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) => mCalls.Add(a);
		public void RemoveListener(UnityAction<T0> a) => mCalls.Remove(a);
		public void RemoveAllListeners() => mCalls.Clear();
		public void Invoke(T0 v) { foreach (UnityAction<T0> a in mCalls.ToArray()) a(v); }
	}
	public class UnityEvent<T0, T1>
	{
		readonly List<UnityAction<T0, T1>> mCalls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> a) => mCalls.Add(a);
		/// <summary>
		/// This stub has only AddListener and Invoke, whereas Unity's two-argument UnityEvent also
		/// has RemoveListener and RemoveAllListeners.
		/// </summary>
		public void Invoke(T0 v0, T1 v1) { foreach (UnityAction<T0, T1> a in mCalls.ToArray()) a(v0, v1); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() => isActiveAndEnabled;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;
	using UnityEngine.Events;

	public class VertexHelper { public int currentVertCount { get; private set; } public void Clear() { currentVertCount = 0; } }
	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public Material material { get; set; }
		public RectTransform rectTransform => (RectTransform)transform;
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
		/// <summary>
		/// This stub rebuilds at once by calling OnPopulateMesh on a new VertexHelper, whereas
		/// Unity's SetAllDirty only marks layout, vertices and material for a later rebuild.
		/// </summary>
		public virtual void SetAllDirty() { OnPopulateMesh(new VertexHelper()); }
	}
	public class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
		public Type type { get; set; }
	}
	public class RawImage : MaskableGraphic { public Texture texture { get; set; } }
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		/// <summary>No font metrics here: half the font size per half-width character, a full size per wide one.</summary>
		public float preferredWidth { get { float w = 0; foreach (char c in text ?? "") w += c < 0x100 ? fontSize * 0.5f : fontSize; return w; } }
	}
	public class Selectable : UIBehaviour { public bool interactable { get; set; } = true; }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		/// <summary>Not a Unity API: a press on the button (host's `click NAME Press`); its onClick runs when it is active and interactable.</summary>
		public void Press() { if (IsActive() && interactable) onClick.Invoke(); }
	}
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		/// <summary>
		/// Setting text in this stub calls no listener, whereas Unity's InputField text setter
		/// sends onValueChanged.
		/// </summary>
		public string text { get; set; } = "";
		public int characterLimit { get; set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
	}
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public RectTransform content { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 normalizedPosition { get; set; }
	}
}
