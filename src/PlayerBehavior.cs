/*
 * Runs one player of a TrueSync 1v1 match. OnSyncedInput writes the arrow keys and Space into
 * synced slots. OnSyncedUpdate reads them back, swaps in CpuInput for a CPU player, blanks them
 * while the ball's clock is stopped, and turns them into velocity, a jump and a kick. ResetStart
 * freezes the player for 2 synced seconds, then puts it back at startPos.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 1対1対戦のプレイヤー：入力（CPUはボールを見て）で移動・ジャンプ・キック
/// </summary>
public class PlayerBehavior : TrueSyncBehaviour
{
	private const byte INPUT_MOVE = 0;
	private const byte INPUT_JUMP = 1;
	private const byte INPUT_KICK = 2;

	[SerializeField, Header("PLAYER_1 は右へ、PLAYER_2 は左へ攻める")]
	private Scene_RandomMatch.PLAYER_NUM playerNum;
	[SerializeField]
	private Character_Head character;
	[SerializeField]
	private float moveSpeed = 5f;
	[SerializeField]
	private float jumpSpeed = 9f;
	[SerializeField]
	private float kickSpeed = 10f;
	[SerializeField, Header("キックが届く距離")]
	private float kickRange = 1.3f;

	private bool cpuFlg;
	private TSVector2 startPos;
	private BallBehavior ball;
	[AddTracking]
	private FP resetTime;

	/// <summary>CPUが操作するか</summary>
	public void Setup(bool _cpu) { cpuFlg = _cpu; }

	public override void OnSyncedStart()
	{
		startPos = tsTransform2D.position;
		ball = FindObjectOfType<BallBehavior>();
	}

	public override void OnSyncedInput()
	{
		// Right minus left gives −1, 0 or 1; holding both keys gives 0.
		int move = (Input.GetKey(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKey(KeyCode.LeftArrow) ? 1 : 0);
		TrueSyncInput.SetInt(INPUT_MOVE, move);
		TrueSyncInput.SetBool(INPUT_JUMP, Input.GetKey(KeyCode.UpArrow));
		TrueSyncInput.SetBool(INPUT_KICK, Input.GetKey(KeyCode.Space));
	}

	public override void OnSyncedUpdate()
	{
		//ゴール後はボールと同じく2秒後に元の位置へ
		if (resetTime > 0)
		{
			resetTime -= TrueSyncManager.DeltaTime;
			if (resetTime <= 0)
			{
				tsRigidBody2D.position = startPos;
				tsRigidBody2D.velocity = TSVector2.zero;
			}
			return;
		}

		int move = TrueSyncInput.GetInt(INPUT_MOVE);
		bool jump = TrueSyncInput.GetBool(INPUT_JUMP);
		bool kick = TrueSyncInput.GetBool(INPUT_KICK);
		if (cpuFlg) CpuInput(out move, out jump, out kick);
		//時計が止まっている間（キックオフ前、時間切れ後）は立ったまま
		if (!ball.time.IsPlay()) { move = 0; jump = kick = false; }

		TSVector2 velocity = tsRigidBody2D.velocity;
		// Horizontal speed is set outright, while vertical speed is kept so falling continues.
		velocity.x = move * moveSpeed;
		if (jump && IsGround()) velocity.y = jumpSpeed;
		tsRigidBody2D.velocity = velocity;

		if (kick) Kick();
	}

	/// <summary>ゴールした時</summary>
	public void ResetStart()
	{
		resetTime = 2f;
		tsRigidBody2D.velocity = TSVector2.zero;
	}

	/// <summary>攻める向き</summary>
	private int Dir() { return playerNum == Scene_RandomMatch.PLAYER_NUM.PLAYER_1 ? 1 : -1; }

	private bool IsGround()
	{
		// Grounded when the centre is within the radius plus 0.05 of y 0; for example, radius 0.5
		// counts up to 0.55.
		return tsTransform2D.position.y <= GetComponent<TSCircleCollider2D>().radius + 0.05f;
	}

	/// <summary>届く所に前のボールがあれば、相手ゴールへ向けて蹴り上げる</summary>
	private void Kick()
	{
		character.KickAnimation();
		TSVector2 dis = ball.tsTransform2D.position - tsTransform2D.position;
		// No kick when out of range or more than 0.2 behind along the attack direction; the
		// animation has already played.
		if (dis.magnitude > kickRange || dis.x * Dir() < -0.2f) return;
		ball.tsRigidBody2D.velocity = new TSVector2(kickSpeed * Dir(), kickSpeed * 0.3f);
	}

	/// <summary>CPU：ボールの後ろ（自陣側）へ回り、近ければ蹴り、頭上なら跳ぶ</summary>
	private void CpuInput(out int _move, out bool _jump, out bool _kick)
	{
		TSVector2 dis = ball.tsTransform2D.position - tsTransform2D.position;
		// Aims 0.6 behind the ball on its own side. For example, PLAYER_1 with the ball 2 ahead
		// gets 1.4 and moves right; within ±0.1 it stands still.
		FP target = dis.x - Dir() * 0.6f;
		_move = target > 0.1f ? 1 : target < -0.1f ? -1 : 0;
		_jump = TSMath.Abs(dis.x) < 1f && dis.y > 1f && dis.y < 3f;
		_kick = dis.x * Dir() > 0 && dis.magnitude < kickRange;
	}
}
