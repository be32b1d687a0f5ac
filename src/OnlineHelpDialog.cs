/*
 * Shows one of three fixed help texts. Closing hands input back to the profile screen.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 全国遠征のヘルプ
/// </summary>
public class OnlineHelpDialog : MonoBehaviour
{
	public enum DIALOG_TYPE
	{
		HELP_PROFILE,
		HELP_MAIN,
		HELP_RANKING,
	}

	[SerializeField]
	private TextMeshPro text;

	private static readonly string[] HELP_TEXT = {
		"使う学校と学校名・都道府県・作戦・称号を決めて登録しよう",
		"全国の学校から対戦相手を探して試合をしよう\n勝敗は相手の学校の戦績にも残るよ",
		"今週の勝利数で全国の学校と順位を競おう\n学校を押すと選手が見られるよ",
	};

	public void Show(DIALOG_TYPE _type) {
		gameObject.SetActive(true);
		// HELP_TEXT is indexed by the enum's number, so its entries must stay in DIALOG_TYPE
		// order.
		text.text = HELP_TEXT[(int)_type];
	}

	/// <summary>
	/// 閉じる（プロフィールの操作を戻す）
	/// </summary>
	public void ClickClose() {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		gameObject.SetActive(false);
		// The true argument finds the OnlineProfile under the parent Scene_Online even if it is
		// inactive.
		GetComponentInParent<Scene_Online>().GetComponentInChildren<OnlineProfile>(true).Interactable(true);
	}
}
