using System;
using UnityEngine;

/// <summary>
/// シンプルなダイアログの基底クラス（開く・閉じる・ボタンを受け付けるか）
/// 表示するダイアログ本体（SetDialog）は開くと表示、閉じると非表示にする
/// </summary>
public class SimpleDialogBase : MonoBehaviour
{
	/// <summary>閉じ終わった時に呼ぶ</summary>
	public Action OnCloseComplete;

	/// <summary>表示するダイアログ本体</summary>
	private GameObject dialog;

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
		gameObject.SetActive(true);
		if (dialog != null) {
			dialog.SetActive(true);
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		if (dialog != null) {
			dialog.SetActive(false);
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
		return gameObject.activeSelf;
	}

	/// <summary>
	/// ボタンを受け付けるか（開いている間）
	/// </summary>
	public bool IsBtnActive() {
		return gameObject.activeSelf;
	}

	public GameObject GetDialog() {
		return dialog;
	}

	public void SetDialog(GameObject _dialog) {
		dialog = _dialog;
	}
}
