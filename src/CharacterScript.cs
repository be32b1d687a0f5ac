/*
 * Holds one player's team, slot, position type, formation spot, facing and ball-touch cooldown,
 * all set by Init from PlayerData and a rate array. MoveTo and Move advance the transform on the
 * ground by RUN_SPEED. That speed is scaled by the speed rate, the caller's factor, the scene's
 * debug speed and the frame time. The cooldown only counts down when UpdateTouchWait is called.
 */
using UnityEngine;

/// <summary>
/// 試合のキャラクター（1人分）。位置・向き・キックの待ち時間を持ち、動きは MainCharacterManager が決める
/// </summary>
public class CharacterScript : MonoBehaviour
{
	/// <summary>走る速さ（m/秒）</summary>
	private const float RUN_SPEED = 7.0f;

	private int teamNo;
	private int charaNo;
	private GameDataParams.PositionType positionType;
	/// <summary>フォーメーションの位置（左下0〜右上1、yは自陣ゴール側が0）</summary>
	private Vector2 formationPos;
	/// <summary>向き（地面の上の単位ベクトル）</summary>
	private Vector3 dir = Vector3.forward;
	/// <summary>ボールに触れられるまでの時間</summary>
	private float touchWait;
	/// <summary>能力の倍率（MainCharacterManager.Param の順）</summary>
	private float[] paramRate;

	public int TeamNo { get { return teamNo; } }
	public GameDataParams.PositionType PositionType { get { return positionType; } }
	public Vector2 FormationPos { get { return formationPos; } }
	public Vector3 Dir { get { return dir; } }

	public void Init(int _teamNo, int _charaNo, PlayerData _data, float[] _paramRate)
	{
		paramRate = _paramRate;
		teamNo = _teamNo;
		charaNo = _charaNo;
		positionType = _data.posType;
		formationPos = _data.pos;
		// Renames the GameObject; for example, team 1 slot 4 becomes "Chara_1_4".
		name = "Chara_" + _teamNo + "_" + _charaNo;
	}

	public float GetParamRate(MainCharacterManager.Param _param)
	{
		return paramRate[(int)_param];
	}

	public Vector3 GetPos()
	{
		return transform.position;
	}

	public string GetName()
	{
		return SingletonCustom<CharacterNameManager>.Instance.GetName(teamNo, charaNo);
	}

	/// <summary>
	/// 目標へ走る（_speedRate は速さの倍率、着いたら止まる）
	/// </summary>
	public void MoveTo(Vector3 _target, float _speedRate)
	{
		Vector3 diff = _target - transform.position;
		// Height is dropped so that only distance along the ground decides arrival.
		diff.y = 0.0f;
		float step = RUN_SPEED * GetParamRate(MainCharacterManager.Param.SPEED) * _speedRate * Scene_MainGame.debugSpeedMag * Time.deltaTime;
		// Arrival means being within one frame's step. For example, with every rate at 1 and 1/60
		// s frames the step is 7/60 ≈ 0.117 m.
		if (diff.magnitude <= step) {
			// Snapping takes _target as given, height included, and does not pass through Move's
			// field clamp.
			transform.position = _target;
			return;
		}
		Move(diff.normalized, _speedRate);
	}

	/// <summary>
	/// 向きへ走る（_speedRate は速さの倍率）。フィールドの外へは出ない
	/// </summary>
	public void Move(Vector3 _dir, float _speedRate)
	{
		// A zero direction returns early and keeps the previous facing.
		if (_dir.sqrMagnitude <= 0.0f) { return; }
		dir = _dir.normalized;
		Vector3 pos = transform.position + dir * RUN_SPEED * GetParamRate(MainCharacterManager.Param.SPEED) * _speedRate * Scene_MainGame.debugSpeedMag * Time.deltaTime;
		pos.x = Mathf.Clamp(pos.x, -FieldManager.HALF_WIDTH, FieldManager.HALF_WIDTH);
		pos.z = Mathf.Clamp(pos.z, -FieldManager.HALF_LENGTH, FieldManager.HALF_LENGTH);
		transform.position = pos;
	}

	public void SetPos(Vector3 _pos, Vector3 _dir)
	{
		transform.position = _pos;
		dir = _dir;
	}

	/// <summary>
	/// ボールに触れない時間をセット（蹴った直後など）
	/// </summary>
	public void SetTouchWait(float _time)
	{
		touchWait = _time;
	}

	public bool CanTouch()
	{
		return touchWait <= 0.0f;
	}

	public void UpdateTouchWait()
	{
		// Keeps counting below zero; CanTouch only asks whether the value is at or under 0.
		touchWait -= Time.deltaTime;
	}
}
