/*
 * Sets up a top-down orthographic camera over a field centred on the origin. Each update slides
 * the camera along z to follow the ball. Formation numbers come from the debug override array when
 * it is set, otherwise from the school data.
 */
using UnityEngine;

/// <summary>
/// フィールドの大きさと3Dカメラの管理
/// フィールドは中央が原点、横がx、縦がz（チーム0は前半+zへ攻める）
/// </summary>
public class FieldManager : SingletonCustom<FieldManager>
{
	/// <summary>タッチラインまでの距離</summary>
	public const float HALF_WIDTH = 34.0f;
	/// <summary>ゴールラインまでの距離</summary>
	public const float HALF_LENGTH = 52.5f;
	/// <summary>ゴールポストまでの距離</summary>
	public const float GOAL_HALF_WIDTH = 3.66f;
	/// <summary>カメラの高さ</summary>
	private const float CAMERA_HEIGHT = 60.0f;

	/// <summary>デバッグで指定するチームごとのフォーメーション番号（−1は学校の設定）</summary>
	public static int[] DebugNo = { -1, -1 };

	[SerializeField, Header("3Dカメラ")]
	private Camera camera3d;

	public void Init()
	{
		// 真上から見下ろす（画面の上が+z）
		camera3d.orthographic = true;
		// orthographicSize is half the visible height, which runs along z here, so 68 m of the
		// field's length is in view.
		camera3d.orthographicSize = HALF_WIDTH;
		camera3d.transform.position = new Vector3(0.0f, CAMERA_HEIGHT, 0.0f);
		camera3d.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
	}

	public void UpdateMethod()
	{
		// カメラはボールを縦に追う
		float limit = HALF_LENGTH - camera3d.orthographicSize;
		camera3d.transform.SetPosition(0.0f, CAMERA_HEIGHT, Mathf.Clamp(SingletonCustom<BallManager>.Instance.GetPos().z, -limit, limit));
	}

	public Camera Get3dCamera()
	{
		return camera3d;
	}

	/// <summary>
	/// チームのフォーメーション番号（デバッグ指定があればそちら）
	/// </summary>
	public int GetFormationNo(int _teamNo)
	{
		if (DebugNo[_teamNo] >= 0) {
			return DebugNo[_teamNo];
		}
		return SchoolData.GetCommonSchoolData(_teamNo, SchoolData.ParamType.ALL, GameSaveData.MainGameMode.NONE).formationNo;
	}
}
