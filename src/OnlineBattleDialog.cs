/*
 * Shows a battle's outcome above a record text supplied by the caller. Closing plays the button
 * sound and hides the dialog.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 全国遠征の対戦結果ダイアログ
/// </summary>
public class OnlineBattleDialog : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro text;

	/// <summary>
	/// 結果と戦績を表示
	/// </summary>
	public void Show(NiftyNetwork.BATTLE_RESULT _result, string _record) {
		gameObject.SetActive(true);
		// Any result other than WIN or LOSE shows the draw text.
		text.text = (_result == NiftyNetwork.BATTLE_RESULT.WIN ? "勝利！" : _result == NiftyNetwork.BATTLE_RESULT.LOSE ? "敗北…" : "引き分け") + "\n" + _record;
	}

	public bool IsShowDialog() {
		return gameObject.activeSelf;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void ClickClose() {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		Hide();
	}
}
