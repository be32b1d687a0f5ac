using UnityEngine;

/// <summary>
/// タッチ入力の管理
/// 指0はマウス（Input のタッチ）。座標はワールド座標（メインカメラがあればその変換、無ければ画面座標のまま）
/// </summary>
public class TouchManager : SingletonCustom<TouchManager>
{
	public enum TOUCH_TYPE {
		DOWN,
		MOVE,
		UP,
		MAX,
	}

	/// <summary>同時に扱うタッチの数（指0だけが Input のタッチ）</summary>
	public const int TOUCH_MAX = 2;

	/// <summary>計算用（どこからでも使う作業領域）</summary>
	public Vector3 mCalcVector3;

	/// <summary>前フレームのタッチ座標</summary>
	private Vector3 mPrevPos;
	/// <summary>タッチを始めた座標</summary>
	private Vector3 mDownPos;
	/// <summary>前フレームのタッチの画面座標</summary>
	private Vector3 mPrevScreenPos;

	private void LateUpdate() {
		mPrevPos = GetTouchPos();
		mPrevScreenPos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) {
			mDownPos = mPrevPos;
		}
	}

	/// <summary>
	/// タッチ座標（ワールド）
	/// </summary>
	private Vector3 GetTouchPos() {
		Camera cam = Camera.main;
		return cam != null ? cam.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
	}

	/// <summary>
	/// タッチの状態（押した瞬間・押したまま動かす・離した瞬間）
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
		return false;
	}

	/// <summary>
	/// 指のタッチの画面座標（ピクセル）
	/// </summary>
	public Vector3 GetTouchPos(TOUCH_TYPE _type, int _finger) {
		return Input.mousePosition;
	}

	/// <summary>
	/// 指の前フレームのタッチの画面座標（ピクセル）
	/// </summary>
	public Vector3 GetTouchPosPrev(TOUCH_TYPE _type, int _finger) {
		return mPrevScreenPos;
	}

	/// <summary>
	/// 押しているか
	/// </summary>
	public bool TouchFlg(int _finger = 0) {
		return Input.GetMouseButton(0);
	}

	/// <summary>
	/// このフレームで離したか
	/// </summary>
	public bool CheckTouchUp() {
		return Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// 中心と大きさで示す範囲をタッチしているか
	/// </summary>
	public bool CheckTouchInArea(Vector3 _center, Vector3 _size) {
		Vector3 pos = GetTouchPos();
		return Mathf.Abs(pos.x - _center.x) <= _size.x * 0.5f && Mathf.Abs(pos.y - _center.y) <= _size.y * 0.5f;
	}

	/// <summary>
	/// タッチがオブジェクトのコライダーに当たっているか（押している間、離した瞬間）
	/// </summary>
	public bool CheckHitObject(GameObject _obj, int _finger = 0) {
		if (!TouchFlg(_finger) && !CheckTouchUp()) {
			return false;
		}
		BoxCollider box = _obj.GetComponent<BoxCollider>();
		if (box == null || !box.enabled || !_obj.activeInHierarchy) {
			return false;
		}
		Vector3 local = _obj.transform.InverseTransformPoint(GetTouchPos()) - box.center;
		return Mathf.Abs(local.x) <= box.size.x * 0.5f && Mathf.Abs(local.y) <= box.size.y * 0.5f;
	}

	/// <summary>
	/// このフレームの移動量
	/// </summary>
	public Vector3 GetMouseDeltaPos() {
		return TouchFlg() || CheckTouchUp() ? GetTouchPos() - mPrevPos : Vector3.zero;
	}

	/// <summary>
	/// タッチを始めてからの移動距離（軸ごと）
	/// </summary>
	public Vector2 MoveVec2Length() {
		Vector3 pos = GetTouchPos();
		return new Vector2(Mathf.Abs(pos.x - mDownPos.x), Mathf.Abs(pos.y - mDownPos.y));
	}

	/// <summary>
	/// 2点間の距離
	/// </summary>
	public float Length(Vector3 _a, Vector3 _b) {
		return (_a - _b).magnitude;
	}
}
