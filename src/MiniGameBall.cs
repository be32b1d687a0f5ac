/*
 * Keeps per-frame ball state for the kick mini game: it records the last two positions so callers
 * get the frame's movement, and it keeps a ground shadow whose size and alpha follow the ball's
 * height. It plays goalpost and net sounds on contact. A hit on a target-tagged object schedules a
 * reshape of the target colliders 0.05 s later. Init caches the Rigidbody and SphereCollider and
 * restores the target colliders, so it must run before Update and the getters;
 * MiniGameCharacter.Init calls it.
 */
using UnityEngine;

public class MiniGameBall : MonoBehaviour 
{
	/// <summary>
	/// Bundles three positions; the constructor copies each argument into the field of the same
	/// name.
	/// </summary>
	public struct CatchPos
	{
		public Vector3 run;
		public Vector3 keeper;
		public Vector3 throwIn;

		public CatchPos(Vector3 _run,Vector3 _keeper ,Vector3 _throwIn)
		{
			run = _run;
			keeper = _keeper;
			throwIn = _throwIn;
		}
	}

	#region 変数

	private Rigidbody rigid;					// リジッドボディ

	[SerializeField]
	[Header("オブジェクト")]
	private Transform obj;

	[SerializeField]
	[Header("ターゲットコライダー")]
	private BoxCollider[] targetCollider;		// ターゲットのコライダー

	[SerializeField]
	[Header("予備ターゲットコライダー")]
	private BoxCollider[] reserveTargetCollider;// 予備ターゲットのコライダー

	private Vector3 prevPos;					// 前の位置

	private Vector3 nowPos;						// 現在の位置

	private Vector3 startPos;					// ボールの開始位置

	private Vector3 lineOutPos;					// 線外位置

	private CharacterScript lastHitChara;		// 最後に当たったキャラ

	[SerializeField]
	[Header("ボールの影")]
	private tk2dSpriteController ballShadow;	// ボールの影

	[SerializeField]
	[Header("ボールレンダラー")]
	private MeshRenderer ballRenderer;			// ボールレンダラー

	private SphereCollider collider;			// コライダー

	private float BALL_ROT_SPEED = 10000;		// ボールの回転速度

	private Vector3 SHADOW_SIZE_MIN = new Vector3(0.5f, 1f, 0.5f);			// ボールの影の最小の大きさ

	private float SHADOW_ALPHA_DFE = 0.75f;		// ボールの影の透明度（デフォルトの最大）

	/// <summary>
	/// All three positions start at the same point.
	/// </summary>
	private CatchPos catchPos = new CatchPos(new Vector3(0.0f, 0.275f, 0.675f),new Vector3(0.0f, 0.275f, 0.675f),new Vector3(0.0f, 0.275f, 0.675f));				

	// キャッチする位置

	private Vector3[] calcVec = new Vector3[2];	// 計算用ベクトル配列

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
		// GetRigid, GetCollider and BallSize return these cached components, so they give null
		// results or throw until Init has run.
		rigid          	       	= GetComponent<Rigidbody>();

		collider				= GetComponent<SphereCollider> ();	

		// 移動前の座標を設定
		startPos = nowPos = prevPos = transform.position;

		// ターゲットの大きさ初期化
		for (int i = 0; i < targetCollider.Length; i++) 
		{
			// Restores the thick target shape (depth 0.7, centre pulled back 0.255) that
			// DelayChangeCollider thins later; reserveTargetCollider is read with the same index,
			// so it needs at least as many entries as targetCollider.
			targetCollider[i].center = new Vector3(0,0,-0.255f);
			targetCollider[i].size   = new Vector3(1.9f,0.72f,0.7f);

			reserveTargetCollider [i].gameObject.SetActive (true);
		}
	}





	/**
	 * 更新
	 * @param  : 
	 * @return : 
	 */
	public void Update () 
	{
		// Shifting positions once per frame makes GetMoveVec return this frame's displacement,
		// which stays zero until the ball has moved between two Updates.
		prevPos = nowPos;
		nowPos  = transform.position;
		// The shadow is shown only while the ball's local y is not below zero.
		ballShadow.gameObject.SetActive (transform.localPosition.y >= 0);

		if (ballShadow.gameObject.activeSelf) 
		{
			ballShadow.transform.SetPosition (obj.transform.position.x, ballShadow.transform.position.y, obj.transform.position.z);
			
			// The combined local height is divided by 4 and capped at 1; e.g. a sum of 2 gives
			// 0.5, so the scale is max(0.5, 0.5) = 0.5 and the alpha is max(0.5 × 0.75, 0.25) =
			// 0.375, while on the ground the scale is 1 and the alpha 0.75.
			float height = Mathf.Min((transform.localPosition.y + obj.localPosition.y)/4.0f, 1.0f);
			
			// Only SHADOW_SIZE_MIN.x is used, as the floor on both scaled axes.
			ballShadow.transform.SetLocalScale(Mathf.Max(1.0f - height,SHADOW_SIZE_MIN.x), Mathf.Max(1.0f - height,SHADOW_SIZE_MIN.x), 1.0f);
			ballShadow.ColorA = Mathf.Max((1.0f - height) * SHADOW_ALPHA_DFE, 0.25f);
		}
	}





	/**
	 * 移動方向に回転させる
	 * @param  : 
	 * @return : 
	 */
	private void MoveRot()
	{
		// The spin amount grows with CalcManager.Length of the two stored positions,
		// BALL_ROT_SPEED and the frame time.
		obj.Rotate (CalcManager.PosRotation2D ((nowPos - prevPos).normalized, CalcManager.mVector3Zero, 90, CalcManager.AXIS.Y) 
			* CalcManager.Length (nowPos, prevPos) * BALL_ROT_SPEED * Time.deltaTime);
	}





	/**
	 * 線外位置を取得
	 * @param  : 
	 * @return : 
	 */
	public Vector3 GetLineOutPos()
	{
		return lineOutPos;
	}





	/**
	 * リジッドボディを取得
	 * @param  : 
	 * @return : 
	 */
	public Rigidbody GetRigid()
	{
		return rigid;
	}





	/**
	 * コライダーを取得
	 * @param  : 
	 * @return : 
	 */
	public SphereCollider GetCollider()
	{
		return collider;
	}





	/**
	 * ボールの開始の位置を取得
	 * @param  : 
	 * @return : 
	 */
	public Vector3 GetStartPos()
	{
		return startPos;
	}




	/**
	 * ボールの大きさを取得
	 * @param  : 
	 * @return : 
	 */
	public float BallSize()
	{
		// Uses the collider's local radius; e.g. a radius of 0.1 gives 0.2.
		return collider.radius * 2;
	}





	/**
	 * ボールの移動方向を取得
	 * @param  : 
	 * @return : 
	 */
	public Vector3 GetMoveVec()
	{
		return nowPos - prevPos;
	}





	/**
	 * 最後に当たったキャラを設定
	 * @param  : _lastHitChara : 最後にあたったキャラ
	 * @return : 
	 */
	public void SetLastHitChara(CharacterScript _lastHitChara)
	{
		lastHitChara = _lastHitChara;
	}





	/**
	 * 最後に当たったキャラを取得
	 * @param  : 
	 * @return : 
	 */
	public CharacterScript GetLastHitChara()
	{
		return lastHitChara;
	}

	#endregion

	////////////////////////////////////////////////////////

	#region 衝突処理





	/**
	 * コリジョン入った
	 * @param  : _col : 当たったコライダー情報
	 * @return : 
	 */
	void OnCollisionEnter(Collision _col)
	{
		// The two sound tags exclude each other, but the target check below is separate and runs
		// for any contact.
		if (_col.gameObject.tag == "Goalpost")
		{
			SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.GOALPOST);
		}

		else if (_col.gameObject.tag == "GoalNet")
		{
			SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.GOAL_NET);
		}

		// ターゲットにあたっているなら
		if (_col.gameObject.tag == "MiniGameTarget")
		{
			// 0.05秒後にコライダーを変更する
			Invoke(nameof(DelayChangeCollider),0.05f);
		}
	}





	/**
	 * ターゲットのコライダーを変更
	 * @param  : 
	 * @return : 
	 */
	private void DelayChangeCollider()
	{
		// ターゲットの大きさ変更
		for (int i = 0; i < targetCollider.Length; i++) 
		{
			// Runs 0.05 s after a target hit. Repeat hits just reapply the same sizes.
			targetCollider[i].center = new Vector3(0,0,0);
			// Thins the targets to depth 0.1 about their own origin; Init restores the thick form.
			targetCollider[i].size   = new Vector3(1.9f,0.72f,0.1f);

			// Reserve colliders stay disabled until the next Init turns them back on.
			reserveTargetCollider[i].gameObject.SetActive(false);
		}
	}

	#endregion
}
