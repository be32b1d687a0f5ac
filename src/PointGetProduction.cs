/*
 * Shows a "+NP" or "-NP" text for 1.5 seconds, then hides it and runs the end action once. Play
 * cancels any pending End, so a new call restarts the timer and replaces the earlier action;
 * ResetProduction drops the action without running it.
 */
using System;
using UnityEngine;

/// <summary>
/// ポイント獲得の演出（＋N P の表示）
/// </summary>
public class PointGetProduction : SingletonCustom<PointGetProduction>
{
	private const float SHOW_TIME = 1.5f;

	[SerializeField, Header("ポイントテキスト")]
	private TextMesh pointText;

	private Action endCallBack;

	/// <summary>
	/// 演出開始
	/// </summary>
	/// <param name="_point">獲得ポイント</param>
	/// <param name="_isMinus">消費の演出か</param>
	/// <param name="_endCallBack">演出終了時の処理</param>
	/// <param name="_posY">表示位置の高さ</param>
	/// <param name="_isSe">効果音を鳴らすか</param>
	public void Play(int _point, bool _isMinus = false, Action _endCallBack = null, float _posY = 0.0f, bool _isSe = false) {
		CancelInvoke();
		endCallBack = _endCallBack;
		pointText.gameObject.SetActive(true);
		pointText.transform.SetLocalPositionY(_posY);
		pointText.text = (_isMinus ? "-" : "+") + _point + "P";
		Debug.Log("PointGetProduction: " + pointText.text);
		Invoke("End", SHOW_TIME);
	}

	private void End() {
		pointText.gameObject.SetActive(false);
		if (endCallBack != null) {
			// Cleared before running, so a Play called from inside the action keeps its own
			// action.
			Action callBack = endCallBack;
			endCallBack = null;
			callBack();
		}
	}

	/// <summary>
	/// シーン遷移時：演出を止める
	/// </summary>
	public void ResetProduction() {
		CancelInvoke();
		endCallBack = null;
		pointText.gameObject.SetActive(false);
	}
}
