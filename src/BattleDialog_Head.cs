using UnityEngine;
using TMPro;

/// <summary>
/// ランダムマッチ画面に戻った時の対戦結果ダイアログ
/// </summary>
public class BattleDialog_Head : MonoBehaviour
{
	public enum DIALOG_TYPE
	{
		BATTLE_WIN,
		BATTLE_LOSE,
		BATTLE_DRAW
	}
	/// <summary>結果ごとの文言</summary>
	private static readonly string[] RESULT_TEXT = { "勝利！", "敗北…", "引き分け" };

	[SerializeField]
	private TextMeshPro resultText;

	/// <summary>結果を表示（レイヤーを積む）</summary>
	public void Show(DIALOG_TYPE _type)
	{
		// RESULT_TEXT is indexed by the enum value, so its order must stay win, lose, draw to
		// match DIALOG_TYPE.
		resultText.text = RESULT_TEXT[(int)_type];
		gameObject.SetActive(true);
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	/// <summary>閉じるボタン</summary>
	public void ClickCloseBtn()
	{
		// Ignore the click unless this dialog's layer is on top, so a close meant for another
		// layer is not consumed.
		if (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() != LayerEnd) return;
		SingletonCustom<SceneManager>.Instance.CloseComplete();
		gameObject.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//バックキーは閉じるボタンと同じ
	private void LayerEnd(SceneManager.LayerCloseType _closeType) { ClickCloseBtn(); }
}
