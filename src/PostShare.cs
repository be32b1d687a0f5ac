/*
 * Builds share text from a fixed prefix, an optional extra line and the store link. It then either
 * opens it in LINE through a URL with escaped text, or passes it to Twitter with an optional image
 * path.
 */
using UnityEngine;
using System.Text;
/// <summary>
/// 投稿共有スクリプト
/// </summary>
public class PostShare
{
    /// <summary>
    /// LINEへ投稿
    /// </summary>
    /// <param name="_addText">追加本文</param>
    public static void ToLINE(string _addText = "")
    {
        // 文章作成
        string shareText = string.Empty;    // シェア文章
        // The extra text gets a line break only when it is non-empty, so an empty argument adds no
        // blank line. A null argument also passes this check and becomes just a line break.
        if (_addText != string.Empty)
        {
            _addText += System.Environment.NewLine;
        }
        // The text is escaped as UTF-8 before it goes into the query string, so line breaks and
        // Japanese text survive in the URL.
        shareText = Define.SHARE_TEXT + _addText + Define.URL_ANDROID_STORE;

        // LINEへ投稿
        Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(shareText, Encoding.UTF8));
    }

    /// <summary>
    /// Twitterへ投稿
    /// </summary>
    /// <param name="_addText">追加本文</param>
    /// <param name="_img_path">添付画像</param>
    public static void ToTwitter(string _addText = "", string _img_path = "")
    {
        // 文章作成
        string shareText = string.Empty;    // シェア文章
        if (_addText != string.Empty)
        {
            _addText += System.Environment.NewLine;
        }
        // The same text is built as in ToLINE, but it goes to Twitter.Post with an empty second
        // argument instead of a URL.
        shareText = Define.SHARE_TEXT + _addText + Define.URL_ANDROID_STORE;

        // Twitterへ投稿
        Twitter.Post(shareText, string.Empty, _img_path);
    }
}
