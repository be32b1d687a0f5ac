/*
 * Turns vertical drags on the knob into a value from 0 to 1 and moves the knob to match. A drag
 * starts only when the press lands on the knob, and it lasts until release.
 */
using UnityEngine;

/// <summary>
/// スクロールバー
/// つまみの値は 0（始点）～1（終点）。つまみをドラッグすると値が変わり、ScrollManager がそれを読む
/// </summary>
public class ScrollBarManager : MonoBehaviour
{
	[SerializeField, Header("つまみ")]
	private Transform knob;
	[SerializeField, Header("バーの長さ")]
	private float barLength = 100f;

	private float mKnobValue;
	private bool mIsKnobTouch;

	private void Update() {
		TouchManager touch = SingletonCustom<TouchManager>.Instance;
		if (touch.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN)) {
			mIsKnobTouch = touch.CheckHitObject(knob.gameObject);
		} else if (!touch.TouchFlg()) {
			mIsKnobTouch = false;
		}
		if (mIsKnobTouch) {
			// Dragging down raises the value. For example, a y delta of -10 on a 100-long bar adds
			// 0.1.
			SetKnobValue(mKnobValue - touch.GetMouseDeltaPos().y / barLength);
		}
	}

	/// <summary>
	/// つまみの値を設定（位置も動かす）
	/// </summary>
	public void SetKnobValue(float _value) {
		mKnobValue = Mathf.Clamp01(_value);
		// A value of 1 puts the knob at local y = -barLength.
		knob.SetLocalPositionY(-mKnobValue * barLength);
	}

	public float GetScrollValue() {
		return mKnobValue;
	}

	/// <summary>
	/// つまみをドラッグ中か
	/// </summary>
	public bool GetIsKnobTouch() {
		return mIsKnobTouch;
	}
}
