/*
 * A tap goes through OnClick to OpenKeyboard, which marks the keyboard open and fires
 * OnInputStart. Submit is honoured only while that mark is set; it clears the mark, runs the
 * attached InputCheck, flags unusable characters, writes the result to both the base field and the
 * shown TextMeshPro, then fires OnInputComplete. The static flag blocks every field at once.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 文字入力欄
/// タップでキーボードを開き（OnInputStart）、入力が確定すると Text を入力文字にしてから OnInputComplete を呼ぶ
/// 入力不可（DisableFlg）の時はタップで OnInputOpenCancel を呼ぶ
/// 確定した文字は InputCheck で空白・NGワードを消してから使う
/// </summary>
public class InputFieldCustom : InputField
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

	private InputCheck mInputCheck;
	private bool mIsKeyboardOpen;
	private bool mIsCanNotUseCharcterIncude;

	public string Text {
		get { return text; }
		set {
			text = value;
			inputText.text = value;
		}
	}

	/// <summary>
	/// 最後の入力に使用できない文字（絵文字・特殊な記号等）が含まれていたか
	/// </summary>
	public bool IsCanNotUseCharcterIncude {
		get { return mIsCanNotUseCharcterIncude; }
	}

	private void Awake() {
		mInputCheck = gameObject.AddComponent<InputCheck>();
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
		// Reset on every accepted Submit, so the flag reflects only the latest input.
		mIsCanNotUseCharcterIncude = false;
		text = _text;
		mInputCheck.Check();
		// Scanned after Check, so the flag and the callback both see the text as Check left it.
		// Either half of a surrogate pair, as used by characters outside the basic plane, sets the
		// flag.
		foreach (char c in text) {
			UnicodeCategory cat = char.GetUnicodeCategory(c);
			if (char.IsSurrogate(c) || cat == UnicodeCategory.OtherSymbol || cat == UnicodeCategory.Control || cat == UnicodeCategory.PrivateUse) {
				mIsCanNotUseCharcterIncude = true;
			}
		}
		Text = text;
		if (OnInputComplete != null) {
			OnInputComplete(text);
		}
	}

	/// <summary>
	/// 空白文字（全角スペースを含む）だけか
	/// </summary>
	public bool CheckBlankOnly(string _text) {
		return _text.Trim().Length == 0;
	}
}
