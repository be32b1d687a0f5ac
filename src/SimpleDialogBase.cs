using System;
using UnityEngine;

/// <summary>
/// シンプルなダイアログの基底クラス
/// 開くと SceneManager にレイヤーを積み（下のシーンは IsActive でなくなる）、閉じるとレイヤーを外す
/// バックキーは閉じると同じ
/// </summary>
public class SimpleDialogBase : MonoBehaviour
{
	/// <summary>閉じ終わった時に呼ぶ</summary>
	public Action OnCloseComplete;

	private bool mIsOpen;

	/// <summary>
	/// 開く
	/// </summary>
	public void Open() {
		if (mIsOpen) {
			return;
		}
		mIsOpen = true;
		gameObject.SetActive(true);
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
		if (IsTopLayer()) {
			SingletonCustom<SceneManager>.Instance.CloseComplete();
		}
		gameObject.SetActive(false);
		if (OnCloseComplete != null) {
			OnCloseComplete();
		}
	}

	/// <summary>
	/// ボタンを受け付けるか（開いていて一番上のレイヤー）
	/// </summary>
	public bool IsBtnActive() {
		return mIsOpen && IsTopLayer();
	}

	private bool IsTopLayer() {
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerClose);
	}

	private void LayerClose(SceneManager.LayerCloseType _closeType) {
		Close();
	}
}
