using UnityEngine;

/// <summary>
/// 文字入力欄（入力を始めた時のコールバックと、入力中の文字列）
/// </summary>
public class InputFieldCustom : MonoBehaviour
{
	/// <summary>入力を始めた時</summary>
	public System.Action OnInputStart;
	[SerializeField]
	private TextMesh text;
	private bool inputFlg;

	public string Text { get { return text.text; } set { text.text = value; } }

	/// <summary>キーボードで入力された文字列（最初の入力で OnInputStart を呼ぶ）</summary>
	public void InputText(string _text)
	{
		if (!inputFlg && OnInputStart != null) OnInputStart();
		inputFlg = true;
		Text = _text;
	}
}
