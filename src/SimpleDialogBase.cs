/*
 * Shows the dialog and registers its close callback as the newest SceneManager layer, so any layer
 * close request reaches Close through LayerClose. mIsOpen guards Open and Close, so repeated calls
 * do nothing. Buttons should check IsBtnActive, which is true only while the dialog is open and
 * its callback is the top layer.
 */
using System;
using UnityEngine;

/// <summary>
/// シンプルなダイアログの基底クラス
/// 開くと SceneManager にレイヤーを積み（下のシーンは IsActive でなくなる）、閉じるとレイヤーを外す
/// バックキーは閉じると同じ。表示するダイアログ本体（SetDialog）は開くと表示、閉じると非表示にする
/// </summary>
public class SimpleDialogBase : MonoBehaviour
{
	/// <summary>閉じ終わった時に呼ぶ</summary>
	public Action OnCloseComplete;

	private bool mIsOpen;

	/// <summary>表示するダイアログ本体</summary>
	private GameObject mDialog;

	/// <summary>
	/// 開閉のアニメーション中か（このダイアログは即座に開閉する）
	/// </summary>
	public bool IsDialogAnimation {
		get { return false; }
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open() {
		if (mIsOpen) {
			return;
		}
		mIsOpen = true;
		gameObject.SetActive(true);
		if (mDialog != null) {
			mDialog.SetActive(true);
		}
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		if (!mIsOpen) {
			return;
		}
		mIsOpen = false;
		// CloseComplete is sent only while this dialog is still the top layer. Closing it under
		// another layer leaves that layer's entry untouched.
		if (IsTopLayer()) {
			SingletonCustom<SceneManager>.Instance.CloseComplete();
		}
		if (mDialog != null) {
			mDialog.SetActive(false);
		}
		gameObject.SetActive(false);
		if (OnCloseComplete != null) {
			OnCloseComplete();
		}
	}

	/// <summary>
	/// 開いているか
	/// </summary>
	public bool IsOpen() {
		return mIsOpen;
	}

	/// <summary>
	/// ボタンを受け付けるか（開いていて一番上のレイヤー）
	/// </summary>
	public bool IsBtnActive() {
		return mIsOpen && IsTopLayer();
	}

	public GameObject GetDialog() {
		return mDialog;
	}

	public void SetDialog(GameObject _dialog) {
		mDialog = _dialog;
	}

	private bool IsTopLayer() {
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerClose;
	}

	private void LayerClose(SceneManager.LayerCloseType _closeType) {
		Close();
	}
}
