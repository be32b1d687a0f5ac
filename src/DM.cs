/*
 * Keeps a stack of open dialogs and displays only the text of the top one. OpenDialog builds each
 * entry from PARAM_LIST key/value pairs. ClickButton acts only on the top entry, and Show redraws
 * after every push or pop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダイアログマネージャー
/// 開いている間はレイヤーを積み、ボタンを押すとレイヤーを外してからそのボタンのコールバックを呼ぶ
/// </summary>
public class DM : SingletonCustom<DM>
{
	public enum PARAM_LIST {
		DIALOG_TEXT,
		CHAR_SIZE,
		BUTTON_TEXT,
		CALL_BACK,
		BUTTON_CHAR_SIZE,
		SHOW_BACK_FADE,
		DIALOG_SIZE_W,
		DIALOG_SIZE_H,
	}

	private class DialogData {
		public string text = "";
		public List<string> buttonText = new List<string>{ "OK" };
		public List<Action> callBack = new List<Action>();
	}

	[SerializeField, Header("ダイアログ")]
	private GameObject dialog;
	[SerializeField, Header("テキスト")]
	private TextMesh dialogText;

	private List<DialogData> openList = new List<DialogData>();

	public static List<T> List<T>(params T[] _values) {
		return new List<T>(_values);
	}

	public static List<Action> List(params Action[] _values) {
		return new List<Action>(_values);
	}

	/// <summary>
	/// ダイアログを開く（PARAM_LIST と値の組）
	/// </summary>
	public void OpenDialog(params object[] _params) {
		DialogData data = new DialogData();
		// Reads the arguments in pairs. A trailing key with no value, and any key other than text,
		// button text or callback, is ignored.
		for (int i = 0; i + 1 < _params.Length; i += 2) {
			switch ((PARAM_LIST)_params[i]) {
			case PARAM_LIST.DIALOG_TEXT:
				data.text = (string)_params[i + 1];
				break;
			case PARAM_LIST.BUTTON_TEXT:
				data.buttonText = (List<string>)_params[i + 1];
				break;
			case PARAM_LIST.CALL_BACK:
				// Accepts either a List<Action> or a single Action; a single Action becomes a
				// one-element list, so it belongs to button 0.
				data.callBack = _params[i + 1] as List<Action> ?? new List<Action>{ (Action)_params[i + 1] };
				break;
			}
		}
		openList.Add(data);
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);
		Show();
		Debug.Log("DM: " + data.text.Replace("\n", " ") + " [" + string.Join("] [", data.buttonText) + "]");
	}

	private void Show() {
		bool open = openList.Count > 0;
		dialog.SetActive(open);
		dialogText.text = open ? openList[openList.Count - 1].text : "";
	}

	public bool IsOpen() {
		return openList.Count > 0;
	}

	/// <summary>
	/// ボタン：一番上のダイアログを閉じて、そのボタンのコールバックを呼ぶ
	/// </summary>
	public void ClickButton(int _no) {
		// Ignores the click when nothing is open or when the close callback of the current layer
		// is not this dialog's.
		if (openList.Count == 0 || SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() != LayerClose) {
			return;
		}
		DialogData data = openList[openList.Count - 1];
		openList.RemoveAt(openList.Count - 1);
		SingletonCustom<SceneManager>.Instance.CloseComplete();
		Show();
		// A button with no matching callback only closes the dialog.
		if (_no < data.callBack.Count && data.callBack[_no] != null) {
			data.callBack[_no]();
		}
	}

	/// <summary>
	/// バックキーは最後のボタン（いいえ・閉じる）と同じ
	/// </summary>
	private void LayerClose(SceneManager.LayerCloseType _type) {
		// For example, buttons ["はい", "いいえ"] make the back key press button 1.
		ClickButton(openList.Count > 0 ? openList[openList.Count - 1].buttonText.Count - 1 : 0);
	}

	/// <summary>
	/// シーン遷移時は全て閉じる（レイヤーはシーン側で消される）
	/// </summary>
	public void DialogClose(SceneManager.LayerCloseType _type) {
		openList.Clear();
		Show();
	}
}
