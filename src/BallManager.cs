using UnityEngine;

/// <summary>
/// ボールの管理。転がり（摩擦で減速）、キープ、ゴールとライン外の判定
/// </summary>
public class BallManager : SingletonCustom<BallManager>
{
	/// <summary>1秒あたりの減速の割合</summary>
	private const float FRICTION = 0.8f;
	/// <summary>キープ中のキャラの足元までの距離</summary>
	private const float KEEP_OFFSET = 0.8f;

	[SerializeField, Header("ボール")]
	private Transform ball;

	private Vector3 pos;
	private Vector3 velocity;
	/// <summary>キープしているキャラ（いなければ null）</summary>
	private CharacterScript haveChara;
	/// <summary>最後に触ったキャラ</summary>
	private CharacterScript lastTouchChara;

	public void Init()
	{
		SetPos(Vector3.zero);
	}

	public void UpdateMethod()
	{
		if (!SingletonCustom<MainGameManager>.Instance.IsInPlay()) { return; }

		if (haveChara != null) {
			pos = haveChara.GetPos() + haveChara.Dir * KEEP_OFFSET;
		} else {
			pos += velocity * Time.deltaTime;
			velocity *= Mathf.Max(0.0f, 1.0f - FRICTION * Time.deltaTime);
			if (velocity.magnitude < 0.1f) { velocity = Vector3.zero; }
		}
		ball.position = pos;

		if (haveChara != null) { return; }

		// ゴールラインを越えた（ポストの間ならゴール）
		if (Mathf.Abs(pos.z) > FieldManager.HALF_LENGTH) {
			int end = pos.z > 0.0f ? 1 : -1;
			if (Mathf.Abs(pos.x) < FieldManager.GOAL_HALF_WIDTH) {
				SingletonCustom<MainGameManager>.Instance.Goal(end, lastTouchChara);
			} else {
				SingletonCustom<MainGameManager>.Instance.GoalLineOut(end, pos, lastTouchChara);
			}
			velocity = Vector3.zero;
		// タッチラインを越えた
		} else if (Mathf.Abs(pos.x) > FieldManager.HALF_WIDTH) {
			SingletonCustom<MainGameManager>.Instance.TouchLineOut(pos, lastTouchChara);
			velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// 蹴る（強さは蹴ったキャラのキック力の倍率がかかる。蹴ったキャラはしばらく触れない）
	/// </summary>
	public void Kick(CharacterScript _chara, Vector3 _dir, float _power)
	{
		haveChara = null;
		lastTouchChara = _chara;
		_dir.y = 0.0f;
		velocity = _dir.normalized * _power * _chara.GetParamRate(MainCharacterManager.Param.KICK);
		_chara.SetTouchWait(0.3f);
	}

	public void SetHaveChara(CharacterScript _chara)
	{
		haveChara = _chara;
		lastTouchChara = _chara;
		velocity = Vector3.zero;
	}

	public CharacterScript GetHaveChara()
	{
		return haveChara;
	}

	public void SetPos(Vector3 _pos)
	{
		pos = _pos;
		velocity = Vector3.zero;
		haveChara = null;
		ball.position = pos;
	}

	public Vector3 GetPos()
	{
		return pos;
	}
}
