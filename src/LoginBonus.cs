/*
 * Grants a fixed point bonus at most once per server-clock day, keyed by a stored yyyyMMdd string.
 * Whether the bonus is shown or skipped, the object ends by destroying itself and calling the
 * callback from SetCallBackEndProcess. That callback must therefore be set before Start runs.
 */
using System;
using UnityEngine;

/// <summary>
/// ログインボーナス（プレハブ "LoginBonusDialog"）
/// サーバー時刻で日付が変わって初めて開いた時にポイントを渡す
/// 閉じた時は（ボーナスが無くても）必ず終了処理を呼ぶ
/// </summary>
public class LoginBonus : MonoBehaviour
{
	private const string PREF_LOGIN_BONUS_DATE = "PREF_LOGIN_BONUS_DATE";
	private const int BONUS_POINT = 100;

	[SerializeField, Header("ダイアログ")]
	private GameObject dialog;
	[SerializeField, Header("テキスト")]
	private TextMesh bonusText;

	private Action endProcess;
	private bool isOpen;

	public void SetCallBackEndProcess(Action _endProcess) {
		endProcess = _endProcess;
	}

	private void Start() {
		string today = SingletonCustom<NiftyNetwork>.Instance.GetClock().ToString("yyyyMMdd");
		if (PlayerPrefs.GetString(PREF_LOGIN_BONUS_DATE, "") == today) {
			Close();
			return;
		}
		// The date is stored before the points are added, so reopening on the same day goes
		// straight to Close.
		PlayerPrefs.SetString(PREF_LOGIN_BONUS_DATE, today);
		GameSaveData.AddHavePoint(BONUS_POINT, true);
		isOpen = true;
		dialog.SetActive(true);
		bonusText.text = "ログインボーナス\n" + BONUS_POINT + "ポイント";
		Debug.Log("LoginBonus: +" + BONUS_POINT + "P");
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void ClickClose() {
		// Acts only while open, and only when the current layer's close callback is this dialog's,
		// so a repeated press or a press from another layer cannot close it twice.
		if (!isOpen || SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() != LayerClose) {
			return;
		}
		isOpen = false;
		SingletonCustom<SceneManager>.Instance.CloseComplete();
		Close();
	}

	private void LayerClose(SceneManager.LayerCloseType _type) {
		ClickClose();
	}

	private void Close() {
		Destroy(gameObject);
		if (endProcess != null) {
			endProcess();
		}
	}
}
