using UnityEngine;

/// <summary>
/// シンプルなダイアログの基底クラス（開く・閉じる・ボタンを受け付けるか）
/// </summary>
public class SimpleDialogBase : MonoBehaviour
{
	/// <summary>
	/// 開く
	/// </summary>
	public void Open() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ボタンを受け付けるか（開いている間）
	/// </summary>
	public bool IsBtnActive() {
		return gameObject.activeSelf;
	}
}
