/*
 * Shows a server notice chosen by type. On OK it either starts the online flow through
 * Scene_Online.ToStart or loads the title scene.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// サーバーからのお知らせダイアログ（更新が必要・お知らせ・停止中）
/// お知らせは閉じると全国遠征を始め、更新が必要と停止中はタイトルへ戻る
/// </summary>
public class OnlineServerDialog : MonoBehaviour
{
	public enum DIALOG_TYPE
	{
		SERVER_VERSION,
		SERVER_MESSAGE,
		SERVER_ERROR,
	}

	[SerializeField]
	private TextMeshPro text;

	private DIALOG_TYPE mType;

	public void Show(DIALOG_TYPE _type, string _message) {
		mType = _type;
		gameObject.SetActive(true);
		if (_type == DIALOG_TYPE.SERVER_VERSION) {
			text.text = "新しいバージョンがあります\nアップデートしてください";
		} else if (_type == DIALOG_TYPE.SERVER_ERROR && _message == string.Empty) {
			text.text = "ただいまメンテナンス中です";
		} else {
			text.text = _message;
		}
	}

	public void ClickOk() {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		gameObject.SetActive(false);
		// The type from the last Show decides the exit; only SERVER_MESSAGE stays in this scene.
		if (mType == DIALOG_TYPE.SERVER_MESSAGE) {
			GetComponentInParent<Scene_Online>().ToStart();
		} else {
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
		}
	}
}
