/*
 * Extension methods that set or add to chosen components of a Transform's position, rotation or
 * scale while keeping the rest. Each one reads the whole vector, edits one field and writes it
 * back, because a Vector3 returned by a Transform property is a copy and cannot be edited in
 * place.
 */
using UnityEngine;

/// <summary>
/// Transform の座標・回転・拡縮の一部だけを変える拡張メソッド
/// </summary>
public static class TransformExtension
{
	/// <summary>
	/// Position methods act in world space, while the Local variants are relative to the parent.
	/// </summary>
	public static void SetPosition(this Transform _t, float _x, float _y, float _z) { _t.position = new Vector3(_x, _y, _z); }
	public static void SetPositionX(this Transform _t, float _x) { Vector3 p = _t.position; p.x = _x; _t.position = p; }
	public static void SetPositionY(this Transform _t, float _y) { Vector3 p = _t.position; p.y = _y; _t.position = p; }
	public static void AddPositionZ(this Transform _t, float _z) { Vector3 p = _t.position; p.z += _z; _t.position = p; }

	public static void SetLocalPosition(this Transform _t, float _x, float _y, float _z) { _t.localPosition = new Vector3(_x, _y, _z); }
	public static void SetLocalPositionX(this Transform _t, float _x) { Vector3 p = _t.localPosition; p.x = _x; _t.localPosition = p; }
	public static void SetLocalPositionY(this Transform _t, float _y) { Vector3 p = _t.localPosition; p.y = _y; _t.localPosition = p; }
	public static void SetLocalPositionZ(this Transform _t, float _z) { Vector3 p = _t.localPosition; p.z = _z; _t.localPosition = p; }
	public static void AddLocalPositionX(this Transform _t, float _x) { Vector3 p = _t.localPosition; p.x += _x; _t.localPosition = p; }
	public static void AddLocalPositionY(this Transform _t, float _y) { Vector3 p = _t.localPosition; p.y += _y; _t.localPosition = p; }

	/// <summary>
	/// The two-argument form keeps the current z scale.
	/// </summary>
	public static void SetLocalScale(this Transform _t, float _x, float _y) { _t.localScale = new Vector3(_x, _y, _t.localScale.z); }
	public static void SetLocalScale(this Transform _t, float _x, float _y, float _z) { _t.localScale = new Vector3(_x, _y, _z); }
	public static void SetLocalScaleX(this Transform _t, float _x) { Vector3 s = _t.localScale; s.x = _x; _t.localScale = s; }

	public static void SetEulerAngles(this Transform _t, float _x, float _y, float _z) { _t.eulerAngles = new Vector3(_x, _y, _z); }
	/// <summary>
	/// Angles read back come from the stored rotation. The untouched axes may therefore return as a
	/// different but equivalent set of values, each within 0 to 360.
	/// </summary>
	public static void SetEulerAnglesY(this Transform _t, float _y) { Vector3 e = _t.eulerAngles; e.y = _y; _t.eulerAngles = e; }
	public static void SetEulerAnglesZ(this Transform _t, float _z) { Vector3 e = _t.eulerAngles; e.z = _z; _t.eulerAngles = e; }

	public static void SetLocalEulerAngles(this Transform _t, float _x, float _y, float _z) { _t.localEulerAngles = new Vector3(_x, _y, _z); }
	public static void SetLocalEulerAnglesX(this Transform _t, float _x) { Vector3 e = _t.localEulerAngles; e.x = _x; _t.localEulerAngles = e; }
	public static void SetLocalEulerAnglesY(this Transform _t, float _y) { Vector3 e = _t.localEulerAngles; e.y = _y; _t.localEulerAngles = e; }
	public static void SetLocalEulerAnglesZ(this Transform _t, float _z) { Vector3 e = _t.localEulerAngles; e.z = _z; _t.localEulerAngles = e; }
	/// <summary>
	/// The value read back is normalized. For example, adding 30 to 350 writes 380, which Unity
	/// stores as the same rotation as 20.
	/// </summary>
	public static void AddLocalEulerAnglesY(this Transform _t, float _y) { Vector3 e = _t.localEulerAngles; e.y += _y; _t.localEulerAngles = e; }
}
