/*
 * Groups small static math helpers with shared scratch fields that any caller may overwrite. A
 * value left in mCalcVector3, mCalcFloat or mCalcInt therefore holds only until the next use
 * anywhere.
 */
using UnityEngine;

/// <summary>
/// 計算の共通処理と、使い回しの計算用変数
/// </summary>
public static class CalcManager
{
	/// <summary>軸</summary>
	public enum AXIS { X, Y, Z }

	/// <summary>計算用（どこからでも書き換えられる作業領域）</summary>
	public static Vector3 mCalcVector3;
	public static float mCalcFloat;
	public static int mCalcInt;
	public static readonly Vector3 mVector3Zero = Vector3.zero;

	/// <summary>
	/// 2点間の距離
	/// </summary>
	public static float Length(Vector3 _a, Vector3 _b)
	{
		return (_a - _b).magnitude;
	}

	/// <summary>
	/// 値が範囲内（両端を含む）か
	/// </summary>
	public static bool CheckRange(int _value, int _min, int _max)
	{
		return _min <= _value && _value <= _max;
	}

	/// <summary>
	/// 1/2の確率でtrue
	/// </summary>
	public static bool GetHalfProbability()
	{
		// Integer Random.Range excludes the max, so the draw is 0 or 1, and each comes up half the
		// time.
		return Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// 座標を中心点のまわりに軸で回転させる
	/// </summary>
	public static Vector3 PosRotation2D(Vector3 _pos, Vector3 _center, float _deg, AXIS _axis)
	{
		Vector3 axis = _axis == AXIS.X ? Vector3.right : _axis == AXIS.Y ? Vector3.up : Vector3.forward;
		// Rotates the offset from the center and adds the center back. For example, (1,0,0) turned
		// 90° about Y around the origin becomes (0,0,−1).
		return _center + Quaternion.AngleAxis(_deg, axis) * (_pos - _center);
	}

	/// <summary>
	/// 方向ベクトルの軸まわりの角度（Y軸ならZ+が0、X+が90）。_isDeg が false ならラジアン
	/// </summary>
	public static float Rot(Vector3 _dir, AXIS _axis, bool _isDeg)
	{
		float rad = _axis == AXIS.X ? Mathf.Atan2(-_dir.y, _dir.z) : _axis == AXIS.Y ? Mathf.Atan2(_dir.x, _dir.z) : Mathf.Atan2(_dir.y, _dir.x);
		return _isDeg ? rad * Mathf.Rad2Deg : rad;
	}
}
