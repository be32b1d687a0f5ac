/*
 * Drives the player character in a kick mini game as a singleton. Once IsKickStart is set, each
 * Update refreshes controller input and sways the cursor. Until the ball is kicked, it fills the
 * cursor gauge from the tap duration and kicks on release, with power clamped to 0–1. KickBall
 * turns the character to the cursor's aim, detaches the ball and applies an impulse. Init must run
 * first, and it also initialises the ball. The movement helpers share nowPos/prevPos with Update:
 * they apply a speed-clamped force, turn the character to face its movement and swing the limbs,
 * playing step sounds.
 */
using UnityEngine;
using System;

public class MiniGameCharacter : SingletonCustom<MiniGameCharacter>
{
	#region 列挙

	/// <summary>
	/// Each value is used as an index into BodyParts.rendererList, so the inspector array must
	/// follow this order.
	/// </summary>
	public enum BodyPartsList
	{
		HEAD,		// Head
		BODY,		// Body
		HIP,        // Hip 
		SHOULDER_L,	// Shoulder_L
		SHOULDER_R,	// Shoulder_R
		ARM_L,      // Arm_L
		ARM_R,      // Arm_R
		LEG_L,      // Leg_L
		LEG_R,      // Leg_R
	}

	#endregion

	#region 構造体

	[Serializable]
	public struct BodyParts
	{
		public MeshRenderer[] rendererList;

		// 指定部位のTransformを取得する
		public Transform Parts(BodyPartsList _parts)
		{
			// An out-of-range part index throws IndexOutOfRangeException.
			return rendererList [(int)_parts].transform;
		}
		// 指定部位のTransformを取得する（int型）
		public Transform Parts(int _parts)
		{
			return rendererList [_parts].transform;
		}
	}

	#endregion

	#region 変数

	[SerializeField]
	[Header("カーソル")]
	private CharacterCursor cursor;

	[SerializeField]
	[Header("ボール")]
	private MiniGameBall ball;

	private Vector3 rot;

	[SerializeField]
	[Header("体のパーツ")]
	private BodyParts bodyParts;

	/// <summary>
	/// Runs from 0 to 1 for one full limb swing; MoveAnimation wraps it back to 0.
	/// </summary>
	private float runAnimationTime = 0.0f;			// 走るアニメーションの時間

	/// <summary>
	/// Counts half-swing thresholds already passed, which decides when the next step sound plays.
	/// </summary>
	private int playSeRunCnt = 0;					// 走るアニメーションのSEを鳴らした回数

	private float runAnimationSpeed = 20f;			// 走りアニメーションの速度

	private float runSeInterval;					// 走るSEの鳴らす間隔

	private bool isChangeAnimationNeutral = false;	// アニメーションを中立に戻したか

	private float ballStealCheckInterval;			// ボールを奪う情報のチェック時間

	private float actionChangeInterval;				// 行動の変更時間

	private float movePosChangeInterval;			// 移動位置の変更時間

	/// <summary>
	/// While true, Update skips all gauge and kick handling; only Init or the setter clears it.
	/// </summary>
	private bool isBallKick = false;				// ボールを入れたかどうか

	private float cursorRotSpeed = 0.5f;			// カーソルの回転速度

	private float cursorRotTime = 0.0f;				// カーソルの回転時間

	private Vector3 prevPos;						// 前の位置

	private Vector3 nowPos;							// 現在の位置

	private Rigidbody rigid;                       	// リジッドボディ

	/// <summary>
	/// Update does nothing until this is set through the property.
	/// </summary>
	private bool isKickStart;						// キックオフが始まっているか

	private float WALK_SPEED     = 0.6f;			// 歩き速度

	private float RUN_SPEED      = 1.0f;			// 足の速度

	private float moveSpeed 	 = 233.75f;			// 移動速度

	/// <summary>
	/// Cap on the Rigidbody speed, applied after each movement force.
	/// </summary>
	private float moveSpeedMax 	 = 0.1375f;			// 移動速度の最大値

	/// <summary>
	/// Tap seconds needed for full kick power.
	/// </summary>
	private float SHOOT_NEED_TIME = 1.0f;			// シュートの必要時間

	private float passSpeed      = 0.75f;			// パスを出す速度

	private float SHOOT_SPEED    = 1.65f;			// シュートの速度

	private Vector3[] calcVec = new Vector3[2];		// 計算用ベクトル配列

	#endregion

	////////////////////////////////////////////////////////

	#region プロパティ

	public bool IsBallKick
	{
		set
		{
			isBallKick = value;
		}
		get
		{
			return isBallKick;
		}
	}

	public bool IsKickStart
	{
		set
		{
			isKickStart = value;
		}

		get
		{
			return isKickStart;
		}
	}

	#endregion

	////////////////////////////////////////////////////////

	#region 関数





	/**
	 * 初期化
	 * @param  : 
	 * @return : 
	 */
	public void Init()
	{
		// Init does not clear isKickStart, so kick-start state set earlier survives.
		rigid      = GetComponent<Rigidbody>();

		// 更新前位置
		nowPos = prevPos = transform.position;

		isBallKick = false;

		// ボールの初期化
		ball.Init ();
	}
	
	/**
	* 更新
	*/
	void Update () 
	{
		// Position tracking also pauses here, so the first frame after starting compares against
		// the position from Init or the last active frame.
		if (!isKickStart)
			return;
		
		prevPos = nowPos;
		nowPos  = transform.position;

		// Controller state is refreshed before any tap values are read this frame.
		SingletonCustom<ControllerManager>.Instance.UpdateMethod ();

		// カーソルの動き
		CursorAnimation();

		// The cursor still sways on the kick frame but stops on later frames, because
		// CursorAnimation checks the same flag.
		if (isBallKick)
			return;

		// タップしているなら
		if (SingletonCustom<ControllerManager>.Instance.GetTapTime(0) > 0)
		{
			// ゲージの設定
			cursor.SetGauge (Mathf.Min(SingletonCustom<ControllerManager>.Instance.GetTapTime(0) / SHOOT_NEED_TIME, 1.0f));
		}
		else
		{
			// The gauge is emptied whenever no tap is in progress.
			cursor.ResetGauge();
		}

		// タップを離したら
		if (SingletonCustom<ControllerManager>.Instance.IsTap(0) )
		{
			// Power is the tap time divided by SHOOT_NEED_TIME and capped at 1; e.g. 0.4 s gives
			// 0.4 and 2 s gives 1.0.
			KickBall(Mathf.Min(SingletonCustom<ControllerManager>.Instance.GetTapTime(0) / SHOOT_NEED_TIME, 1.0f));
		}
	}

	/**
	 * キャラクターの移動
	 * @param  : 
	 * @return : 
	 */
	private void CharacterMove()
	{
		// The stick length snaps to three levels: up to 0.3 becomes 0.3, up to 0.6 becomes 0.6,
		// and anything above becomes 1.0; e.g. 0.45 becomes 0.6.
		CalcManager.mCalcVector3 = SingletonCustom<ControllerManager>.Instance.GetMoveDir(0);

		float moveLength = SingletonCustom<ControllerManager>.Instance.GetMoveLength(0);

		if (moveLength <= (WALK_SPEED * 0.5f))
		{
			// 歩き
			moveLength = WALK_SPEED * 0.5f;
		}
		else if (moveLength <= WALK_SPEED)
		{
			// 歩き
			moveLength = WALK_SPEED;
		}
		else
		{
			// ダッシュ
			moveLength = 1.0f;
		}

		// Acceleration mode ignores mass; the speed is then clamped to moveSpeedMax, so with a
		// direction of length 1 at level 1.0 the push is 233.75 but the speed never stays above
		// 0.1375.
		rigid.AddForce (CalcManager.mCalcVector3 * moveSpeed * moveLength, ForceMode.Acceleration);

		if (rigid.velocity.magnitude > moveSpeedMax)
		{
			rigid.velocity = rigid.velocity.normalized * moveSpeedMax;
		}

		// Both helpers read nowPos/prevPos, which Update refreshes, so they are meant to run after
		// it within a frame.
		MoveRot(SingletonCustom<ControllerManager>.Instance.GetMoveDir(0));
		MoveAnimation();
	}

	private void MoveRot(Vector3 _moveDir)
	{
		// 移動方向に向ける
		if(CalcManager.Length(nowPos, prevPos) > 0.01f)
		{
			// ローカル座標に変換する
			calcVec[0] = _moveDir;

			rot.x = 0.0f;
			rot.y = CalcManager.Rot(calcVec[0], CalcManager.AXIS.Y, true);
			// Only the yaw is set, so the character stays upright.
			rot.z = 0.0f;

			// リジッドボディに回転を反映
			rigid.MoveRotation (Quaternion.Euler(rot));
		}
	}

	/**
	 * ボールを蹴る
	 * @param  : _power : 蹴る強さ(1.0f最大)
	 * @return : 
	 */
	public void KickBall(float _power)
	{
		// The parent swaps below turn the character to the cursor's aim: the cursor becomes a
		// sibling and the character its child, zeroing the character's local yaw copies the
		// cursor's heading, then the hierarchy is restored and the cursor's own yaw is zeroed.
		isBallKick = true;

		rigid.isKinematic = false;

		cursor.transform.parent       = transform.parent;
		                                                  
		transform.parent              = cursor.transform;

		transform.SetLocalEulerAnglesY (0.0f);

		transform.parent              = cursor.transform.parent;
		                                                 
		cursor.transform.parent       = transform;

		cursor.transform.SetLocalEulerAnglesY (0.0f);
		                                        
		cursor.ResetGauge();

		// Moving the ball to the character's parent stops it from following the character, and
		// clearing isKinematic lets the impulse move it.
		ball.transform.parent         = transform.parent;

		ball.GetRigid().isKinematic   = false;
		// Only the upward part scales with power; forward stays at 1.65. E.g. a power of 0.5 adds
		// 0.375 upward.
		ball.GetRigid().AddForce(transform.forward * SHOOT_SPEED + Vector3.up * 0.75f * _power, ForceMode.Impulse);

		// Tweens the body's x rotation back to 0.
		PlayKickAnimation (false);
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.KICK,false);
	}

	/**
	 * 移動のアニメーション処理
	 * @param  : 
	 * @return : 
	 */
	private void MoveAnimation()
	{
		// Shoulders and legs swing ±30° on a sine of runAnimationTime, with left and right in
		// opposite phase; e.g. at 0.25 the left swings to 30° and the right to −30°.
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX (Mathf.Sin(runAnimationTime * Mathf.PI * 2) * 30.0f);
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX (Mathf.Sin(runAnimationTime * Mathf.PI * 2) * -30.0f);
		bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAnglesX (Mathf.Sin(runAnimationTime * Mathf.PI * 2) * 30.0f);
		bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAnglesX (Mathf.Sin(runAnimationTime * Mathf.PI * 2) * -30.0f);

		// 一定以上の速度で移動している
		if(CalcManager.Length(nowPos, prevPos) > 0.01f)
		{
			// The animation advances in proportion to the distance moved, so faster running swings
			// the limbs faster.
			runAnimationTime += CalcManager.Length(nowPos, prevPos) * runAnimationSpeed * Time.deltaTime;

			// アニメーションがしきい値を超えたなら
			if (runAnimationTime >= playSeRunCnt * 0.5f)
			{
				// Starting from a count of 1 after each wrap, sounds play at 0.5 and again at 1.0
				// just before the reset, which gives two steps per swing.
				playSeRunCnt++;

				// 走るSEを鳴らす
				PlaySeRun();
			}

			if (runAnimationTime >= 1.0f)
			{
				runAnimationTime = 0.0f;
				playSeRunCnt = 1;
			}

			// 中立に戻す処理を通っていない
			isChangeAnimationNeutral = false;
		}

		// 中立に戻す処理を通っていない
		else if(!isChangeAnimationNeutral)
		{
			// When the character stops, the time eases to the nearest point where the sine is zero
			// (0, 0.5 or 1) so the limbs end straight: up to 0.25 goes down to 0, up to 0.5 goes
			// up to 0.5, up to 0.75 goes down to 0.5, and the rest goes up to 1.
			if (runAnimationTime <= 0.25f)
			{
				runAnimationTime -= Time.deltaTime;

				if (runAnimationTime <= 0)
				{
					runAnimationTime = 0;
					// Once neutral is reached, this branch is skipped until movement resumes and
					// clears the flag.
					isChangeAnimationNeutral = true;
				}

			}
			else if (runAnimationTime <= 0.5f)
			{
				runAnimationTime += Time.deltaTime;

				if (runAnimationTime >= 0.5f)
				{
					runAnimationTime = 0.5f;
					isChangeAnimationNeutral = true;
				}	

			}
			else if (runAnimationTime <= 0.75f)
			{
				runAnimationTime -= Time.deltaTime;

				if (runAnimationTime <= 0.5f)
				{
					runAnimationTime = 0.5f;
					isChangeAnimationNeutral = true;
				}	

			}
			else
			{
				runAnimationTime += Time.deltaTime;

				if (runAnimationTime >= 1.0f)
				{
					runAnimationTime = 1.0f;
					isChangeAnimationNeutral = true;
				}

			}
		}
	}

	/**
	* 走るSEを鳴らす
	* @param  : 
	* @return : 
	*/
	private void PlaySeRun()
	{
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.RUN, false, 0.0f, 0.4f);
	}

	/// <summary>
	/// カーソルの動き処理
	/// </summary>
	private void CursorAnimation()
	{
		if(!isBallKick)
		{
			// With a speed of 0.5 the sway repeats every 2 seconds, between +20° and −20°.
			cursorRotTime += cursorRotSpeed * Time.deltaTime;

			cursor.transform.SetLocalEulerAnglesY (Mathf.Sin (cursorRotTime * Mathf.PI * 2) * -20.0f);
		}
	}

	/// <summary>
	/// キック時のアニメーション処理（デフォルトの定常状態の時）
	/// </summary>
	public void PlayKickAnimation(bool _isPrepare, float _delay = 0.0f)
	{
		// Prepare tilts the body to 20° local x over 0.1 s after the delay; otherwise the body
		// returns to 0.
		if (_isPrepare) 
		{
			iTween.RotateTo (bodyParts.Parts (BodyPartsList.BODY).gameObject, iTween.Hash ("delay", _delay,"time", 0.1f, "x", 20.0f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		} 
		else 
		{
			iTween.RotateTo (bodyParts.Parts (BodyPartsList.BODY).gameObject, iTween.Hash ("delay", _delay,"time", 0.1f, "x", 0, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		}
	}

	#endregion
}
