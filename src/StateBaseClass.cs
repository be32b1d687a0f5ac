/*
 * Runs a small state machine for each component. SetState queues an init and update pair, and
 * Update swaps them in once the delay runs out. It then calls init once and update every later
 * frame, counting mStateTime. A static pause level shared by all instances sets Time.timeScale to
 * 0 and halts components that run on scaled time.
 */
using System;
using UnityEngine;

/// <summary>
/// ステート管理の基底クラス
/// SetState で初期化と更新の処理を登録し、Update で初期化を一度、その後は更新を毎フレーム呼ぶ
/// ポーズ中（PAUSE_LEVEL.GAME）は時間を止め、ステートも止まる（絶対時間のものは動く）
/// </summary>
public class StateBaseClass : MonoBehaviour
{
	public enum PAUSE_LEVEL {
		NONE,
		GAME,
	}
	private static PAUSE_LEVEL mPauseLevel = PAUSE_LEVEL.NONE;

	private Action mInit;
	private Action mUpdate;
	private Action mNextInit;
	private Action mNextUpdate;
	private float mChangeDelay;
	private bool mIsChange;
	/// <summary>今のステートに入ってからの時間</summary>
	protected float mStateTime;
	/// <summary>絶対時間で動かすか</summary>
	protected bool mIsUnscaledDeltaTime;

	protected float DELTA_TIME {
		get { return mIsUnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime; }
	}

	/// <summary>
	/// シーンが表示された時に呼ばれる
	/// </summary>
	public virtual void Resume() {
	}

	/// <summary>
	/// ステートの変更（遅延中は今のステートも止まる）
	/// </summary>
	public void SetState(Action _init, Action _update, float _delay = 0.0f) {
		mNextInit = _init;
		mNextUpdate = _update;
		mChangeDelay = _delay;
		mIsChange = true;
		mUpdate = null;
	}

	/// <summary>
	/// 初期化の無いステートの変更
	/// </summary>
	public void SetState(Action _update, float _delay, bool _isInit) {
		SetState(null, _update, _delay);
	}

	public bool IsState(Action _update) {
		return mUpdate == _update || (mIsChange && mNextUpdate == _update);
	}

	public static void SetPauseFlg(PAUSE_LEVEL _level) {
		mPauseLevel = _level;
		Time.timeScale = _level == PAUSE_LEVEL.NONE ? 1.0f : 0.0f;
	}

	public static bool IsPause() {
		return mPauseLevel != PAUSE_LEVEL.NONE;
	}

	protected void Update() {
		// Components on scaled time stop here during a pause. Unscaled ones keep running on
		// unscaledDeltaTime.
		if (IsPause() && !mIsUnscaledDeltaTime) {
			return;
		}
		if (mIsChange) {
			mChangeDelay -= DELTA_TIME;
			if (mChangeDelay > 0.0f) {
				return;
			}
			mIsChange = false;
			mInit = mNextInit;
			mUpdate = mNextUpdate;
			mStateTime = 0.0f;
			if (mInit != null) {
				mInit();
			}
			// If init itself called SetState, the frame ends here, so the newly queued state's
			// delay and init begin on the next frame.
			if (mIsChange) {
				return;
			}
		}
		if (mUpdate != null) {
			mUpdate();
		}
		mStateTime += DELTA_TIME;
	}
}
