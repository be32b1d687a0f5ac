/*
 * Holds app-wide constants and one language check.
 */
using UnityEngine;

/// <summary>
/// アプリの定数
/// </summary>
public static class Define
{
	/// <summary>バージョン番号（保存キーの末尾に付ける）</summary>
	public const string VERSION_NO = "1.0.0";
	/// <summary>シェア文章</summary>
	public const string SHARE_TEXT = "学校対抗サッカーで遊んでいます！\n";
	/// <summary>ストアのURL</summary>
	public const string URL_ANDROID_STORE = "market://details?id=com.example.soccer";

	/// <summary>
	/// 英語表示か（端末の言語が日本語以外なら英語）
	/// </summary>
	public static bool IsEnglishLanguage()
	{
		// Any system language other than Japanese, Unknown included, selects English.
		return Application.systemLanguage != SystemLanguage.Japanese;
	}
}
