using UnityEngine;

/// <summary>
/// タッチ入力の管理（指0は Input のタッチ、座標は画面のピクセル）
/// </summary>
public class TouchManager : SingletonCustom<TouchManager>
{
	public enum TOUCH_TYPE {
		DOWN,
		MOVE,
		UP,
		MAX,
	}

	/// <summary>同時に扱うタッチの数</summary>
	public const int TOUCH_MAX = 2;

	/// <summary>前フレームのタッチ座標</summary>
	private Vector3 mPrevPos;

	private void LateUpdate() {
		mPrevPos = Input.mousePosition;
	}

	/// <summary>
	/// タッチの状態（押した瞬間・押したまま・離した瞬間、MAXはそのどれか）
	/// </summary>
	public bool CheckTouchFlg(TOUCH_TYPE _type, int _finger = 0) {
		if (_finger != 0) {
			return false;
		}
		switch (_type) {
		case TOUCH_TYPE.DOWN:
			return Input.GetMouseButtonDown(0);
		case TOUCH_TYPE.MOVE:
			return Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
		case TOUCH_TYPE.UP:
			return Input.GetMouseButtonUp(0);
		}
		return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// タッチの画面座標
	/// </summary>
	public Vector3 GetTouchPos(TOUCH_TYPE _type, int _finger) {
		return Input.mousePosition;
	}

	/// <summary>
	/// 前フレームのタッチの画面座標
	/// </summary>
	public Vector3 GetTouchPosPrev(TOUCH_TYPE _type, int _finger) {
		return mPrevPos;
	}

	/// <summary>
	/// タッチがオブジェクトのコライダーに当たっているか
	/// </summary>
	public bool CheckHitObject(GameObject _obj, int _finger = 0) {
		BoxCollider box = _obj.GetComponent<BoxCollider>();
		if (!CheckTouchFlg(TOUCH_TYPE.MAX, _finger) || box == null || !_obj.activeInHierarchy) {
			return false;
		}
		Vector3 local = _obj.transform.InverseTransformPoint(Input.mousePosition) - box.center;
		return Mathf.Abs(local.x) <= box.size.x * 0.5f && Mathf.Abs(local.y) <= box.size.y * 0.5f;
	}
}
