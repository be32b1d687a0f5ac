/*
 * Shows a fixed network-failure message with two exits. Each exit plays the button sound and hides
 * the dialog. One loads the title scene; the other loads the online battle scene again, so
 * everything restarts from the server check.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 通信失敗ダイアログ（タイトルへ戻るか、全国遠征を読み直して通信をやり直す）
/// </summary>
public class OnlineAccessFailedDialog : MonoBehaviour
{
	public enum FAILED_TYPE
	{
		/// <summary>タイトルとリトライ</summary>
		TITLE,
	}

	[SerializeField]
	private TextMeshPro text;

	public void Show(FAILED_TYPE _type) {
		gameObject.SetActive(true);
		text.text = "通信に失敗しました\n通信環境のよい場所\nでお試しください";
	}

	public void ClickTitle() {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		gameObject.SetActive(false);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
	}

	/// <summary>
	/// 全国遠征に入り直す（サーバー確認からやり直す）
	/// </summary>
	public void ClickRetry() {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		gameObject.SetActive(false);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
	}
}
