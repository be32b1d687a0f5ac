/*
 * Converts between ASCII and full-width characters one character at a time.
 */
using System.Text;

/// <summary>
/// 文字列の変換
/// </summary>
public static class StringExtension
{
	/// <summary>
	/// 半角英数記号を全角にする（_toEm が false なら全角を半角に戻す）
	/// </summary>
	public static string ConvStrEm(string _str, bool _toEm)
	{
		StringBuilder sb = new StringBuilder(_str.Length);
		foreach (char c in _str)
		{
			if (_toEm)
			{
				// Full-width forms sit 0xFEE0 above ASCII. For example, 'A' (0x41) becomes 0xFF21,
				// and a space becomes U+3000.
				sb.Append(c == ' ' ? '\u3000' : (c > ' ' && c <= '~') ? (char)(c + 0xFEE0) : c);
			}
			else
			{
				sb.Append(c == '\u3000' ? ' ' : (c >= '\uFF01' && c <= '\uFF5E') ? (char)(c - 0xFEE0) : c);
			}
		}
		return sb.ToString();
	}
}
