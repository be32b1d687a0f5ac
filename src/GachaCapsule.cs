/*
 * Drives one gacha capsule: it gets a random colour on Awake and reports when it has sat in the
 * pocket long enough. It then plays its opening animation. The pocket trigger sets isPocketIn,
 * Update then keeps adding time, and IsPocketIn turns true after half a second. Open stores a
 * callback and runs a coroutine that moves, shakes and splits the capsule along fixed waits. The
 * rare effects are started and stopped separately through the rareEffect array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////

// ガチャカプセル
public class GachaCapsule : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 変数
	////////////////////////////////////////////////////////////////////////////////////////////////////
	[SerializeField]
	public int num;

	[SerializeField]
	public Rigidbody Rigid;

	[SerializeField]
	private GameObject upperLid;

	[SerializeField]
	private GameObject lowerLid;

	/// <summary>
	/// Uniform scale applied when the capsule is brought up for opening.
	/// </summary>
	private float EXPAND_SCALE = 400.0f;

	private MeshRenderer capsuleRenderer;

	private int kindCapsule;

	/// <summary>
	/// Index 0 is where the opening starts and index 1 is where the capsule moves to, so at least
	/// two anchors are needed.
	/// </summary>
	[SerializeField]
	[Header("移動アンカー")]
	private Transform[] moveAnchor;

	// レアエフェクト
	[SerializeField]
	[Header("レアエフェクト")]
	private ParticleSystem[] rareEffect;

	private float crashSeTime = 0;

	/// <summary>
	/// Set by the pocket trigger and cleared only in Awake; once it is set, Update keeps adding to
	/// pocketInTime.
	/// </summary>
	private bool isPocketIn = false;

	private float pocketInTime;

	/// <summary>
	/// Callback passed to Open and invoked once the opening move and turn have started.
	/// </summary>
	private System.Action OnOpenCapsule;
	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 関数
	////////////////////////////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////
	// 初期化
	////////////////////////////////////
	public void Awake()
	{
		capsuleRenderer = lowerLid.GetComponent<MeshRenderer>();
		Debug.Log("capsuleRenderer " + capsuleRenderer.name);

		isPocketIn = false;
		// The int overload of Random.Range excludes its upper bound, so 0..10 covers the eleven
		// cases below.
		int randColor = Random.Range(0, 11);
		Color color = ColorPalet.cyan;
		switch(randColor)
		{
			case 0: color = ColorPalet.cyan;     break;
			case 1: color = ColorPalet.blue;     break;
			case 2: color = ColorPalet.green;    break;
			case 3: color = ColorPalet.lightblue;break;
			case 4: color = ColorPalet.lightgreen;break;
			case 5: color = ColorPalet.magenta;  break;
			case 6: color = ColorPalet.orange;   break;
			case 7: color = ColorPalet.pink;     break;
			case 8: color = ColorPalet.purple;   break;
			case 9: color = ColorPalet.red;      break;
			case 10:color = ColorPalet.yellow;   break;
		}
		// capsuleRenderer must already be set here, because SetColor reads it.
		SetColor(color);
	}

	////////////////////////////////////
	// 更新
	////////////////////////////////////
	void Update()
	{
		// ポケットに衝突後
		if(isPocketIn)
		{
			pocketInTime += Time.deltaTime;
		}
	}

	void OnTriggerEnter(Collider _col)
	{
		// フリーズ時は終了
		if(Rigid.isKinematic)
		{
			// A kinematic capsule ignores triggers, so one fixed by Freeze or SetKinematic(true)
			// never counts as pocketed.
			return;
		}
		// 衝突がポケットなら
		if(_col.gameObject.tag == Scene_Gacha.TAG_GACHA_POCKET)
		{
			// The entry frame's delta is added here and Update continues from the next frame. Each
			// later entry adds one more frame's delta.
			pocketInTime += Time.deltaTime;
			isPocketIn = true;
		}
	}

	private void OnCollisionEnter(Collision _col)
	{
		// Tags are matched as plain strings, and any other collision makes no sound.
		if(_col.gameObject.tag == "Goalpost")
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GOALPOST);
		}
		else if(_col.gameObject.tag == "GoalNet")
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GOAL_NET);
		}
	}

	public Transform GetMoveAnchor(int _index)
	{
		return moveAnchor[_index];
	}

	// 固定
	public void Freeze()
	{
		Rigid.isKinematic = true;
	}

	public void SetKinematic(bool _value)
	{
		Rigid.isKinematic = _value;
	}

	public void Open(System.Action _OnOpenCapsule)
	{
		OnOpenCapsule = _OnOpenCapsule;
		// The coroutine runs on this component, so disabling the object stops the sequence partway
		// through.
		StartCoroutine(_Open());
	}

	private IEnumerator _Open()
	{
		// Snaps to anchor 0 and enlarges before the tweens start, so both tweens begin from this
		// pose.
		transform.position = moveAnchor[0].transform.position;
		transform.localScale = new Vector3(EXPAND_SCALE, EXPAND_SCALE, EXPAND_SCALE);

		// 箱の位置調整
		iTween.MoveTo(this.gameObject, iTween.Hash(iTween.PARAM_LIST.X, moveAnchor[1].transform.position.x
		                                         , iTween.PARAM_LIST.Y, moveAnchor[1].transform.position.y
		                                         , iTween.PARAM_LIST.Z, moveAnchor[1].transform.position.z, iTween.PARAM_LIST.TIME, 1.0f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuad));
		iTween.RotateTo(this.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 0
		                                           , iTween.PARAM_LIST.Y, 0
		                                           , iTween.PARAM_LIST.Z, 45f, iTween.PARAM_LIST.TIME, 1.0f));

		// Called right after the 1 s tweens begin, not after they finish, because iTween animates
		// them over later frames.
		OnOpenCapsule();

		// The full sequence is a 2 s hold, a 0.6 s shake, then the lids open and a 1 s wait, about
		// 4.6 s before the coroutine ends.
		yield return new WaitForSeconds(2.0f);

		// 箱振動
		iTween.ShakePosition(this.gameObject, iTween.Hash(iTween.PARAM_LIST.X, -20f
		                                                , iTween.PARAM_LIST.Y, -20f
		                                                , iTween.PARAM_LIST.TIME, 0.6f));
		yield return new WaitForSeconds(0.6f);

		// 箱の蓋開閉
		iTween.MoveTo(upperLid, iTween.Hash("position", new Vector3(0.03f, 4f, 0f), "islocal", true, "time", 3f, "easetype", iTween.EaseType.easeOutExpo));
		iTween.RotateTo(upperLid, iTween.Hash("rotation", new Vector3(12f, 359f, 0f), "islocal", true, "time", 0.05f, "onComplete", "ballrot", "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(lowerLid, iTween.Hash("position", new Vector3(0f, -4f, -0.03f), "islocal", true, "time", 3f, "easetype", iTween.EaseType.easeOutExpo));
		iTween.RotateTo(lowerLid, iTween.Hash("rotation", new Vector3(324f, 330f, 10f), "islocal", true, "time", 0.05f, "onComplete", "ballrot", "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(1.0f);
	}

	////////////////////////////////////
	// セット
	////////////////////////////////////
	public bool IsPocketIn()
	{
		// True 0.5 s after the capsule first reached the pocket, even if it has bounced out since,
		// so the opening always follows the shot.
		return (isPocketIn && pocketInTime >= 0.5f);
	}

	public void SetColor(Color _col)
	{
		Debug.Log("capsuleRenderercapsuleRenderer " + capsuleRenderer.name);
		// Renderer.material gives this renderer its own material instance, so only this capsule's
		// lower lid is recoloured.
		capsuleRenderer.material.SetColor("_Color", _col);
	}

	////////////////////////////////////
	// レアオーラのエフェクトを再生
	////////////////////////////////////
	public void PlayRareAuraEffect()
	{
		// nameof keeps the invoked name in step with the method. StopRareAuraEffect does not
		// cancel this pending call, so a stop within 0.7 s is still followed by the aura starting.
		Invoke(nameof(DelayRareAuraEffect), 0.7f);
	}

	private void DelayRareAuraEffect()
	{
		rareEffect[0].Play();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_RARE_AURA);
	}

	////////////////////////////////////
	// レアオーラのエフェクトを停止
	////////////////////////////////////
	public void StopRareAuraEffect()
	{
		rareEffect[0].Stop();
	}

	////////////////////////////////////
	// レア射出のエフェクトを再生
	////////////////////////////////////
	public void PlayRareShootEffect()
	{
		// Index 1 is the shoot effect and index 0 the aura. This one plays at once and with no
		// sound.
		rareEffect[1].Play();
	}
}
