using System;
using System.Globalization;
using UnityEngine;
using TMPro;

/// <summary>
/// 文字入力欄
/// タップでキーボードを開き（OnInputStart）、入力が確定すると Text を入力文字にしてから OnInputComplete を呼ぶ
/// 入力不可（DisableFlg）の時はタップで OnInputOpenCancel を呼ぶ
/// </summary>
public class InputFieldCustom : MonoBehaviour
{
	/// <summary>全ての入力欄を無効にする</summary>
	public static bool AllDisableFlg;

	/// <summary>この入力欄を無効にする</summary>
	public bool DisableFlg;

	public Action OnInputStart;
	public Action<string> OnInputComplete;
	public Action OnInputOpenCancel;

	[SerializeField, Header("表示テキスト")]
	private TextMeshPro inputText;

	private string mText = "";
	private bool mIsKeyboardOpen;
	private bool mIsCanNotUseCharcterIncude;

	public string Text {
		get { return mText; }
		set {
			mText = value;
			inputText.text = value;
		}
	}

	/// <summary>
	/// 最後の入力に使用できない文字（絵文字・特殊な記号等）が含まれていたか
	/// </summary>
	public bool IsCanNotUseCharcterIncude {
		get { return mIsCanNotUseCharcterIncude; }
	}

	/// <summary>
	/// 入力欄のタップ
	/// </summary>
	public void OnClick() {
		if (AllDisableFlg) {
			return;
		}
		if (DisableFlg) {
			if (OnInputOpenCancel != null) {
				OnInputOpenCancel();
			}
			return;
		}
		OpenKeyboard();
	}

	/// <summary>
	/// キーボードを開く
	/// </summary>
	public void OpenKeyboard() {
		if (AllDisableFlg || mIsKeyboardOpen) {
			return;
		}
		mIsKeyboardOpen = true;
		if (OnInputStart != null) {
			OnInputStart();
		}
	}

	/// <summary>
	/// キーボードの確定（入力された文字）
	/// </summary>
	public void Submit(string _text) {
		if (!mIsKeyboardOpen) {
			return;
		}
		mIsKeyboardOpen = false;
		mIsCanNotUseCharcterIncude = false;
		foreach (char c in _text) {
			UnicodeCategory cat = char.GetUnicodeCategory(c);
			if (char.IsSurrogate(c) || cat == UnicodeCategory.OtherSymbol || cat == UnicodeCategory.Control || cat == UnicodeCategory.PrivateUse) {
				mIsCanNotUseCharcterIncude = true;
			}
		}
		Text = _text;
		if (OnInputComplete != null) {
			OnInputComplete(_text);
		}
	}

	/// <summary>
	/// 空白文字（全角スペースを含む）だけか
	/// </summary>
	public bool CheckBlankOnly(string _text) {
		return _text.Trim().Length == 0;
	}
}
