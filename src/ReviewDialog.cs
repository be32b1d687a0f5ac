/*
 * Shows a rate-the-app prompt on a call-count schedule. Each Show call that is not blocked adds
 * one to a counter in PlayerPrefs. The dialog opens when the count reaches 3 and at every multiple
 * of 6 after that. Choosing rate opens the store and sets a completion flag, which stops all later
 * prompts. Choosing later only clears the open flag. Both keys carry the version number, so each
 * version keeps its own count and flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム評価ダイアログ
/// </summary>
public class ReviewDialog : MonoBehaviour {

    #region メンバ変数

    /// <summary>
    /// Each key is always combined with Define.VERSION_NO before use.
    /// </summary>
    private const string SAVE_REVIEW_FLG   = "SAVE_REVIEW_FLG";   // 保存用評価完了フラグのキー
    private const string SAVE_REVIEW_COUNT = "SAVE_REVIEW_COUNT"; // 保存用評価間隔カウントのキー

    private const string APPLI_NAME_JP = "机でサッカー";        // アプリ名(日本語)
    private const string APPLI_NAME_EN = "Soccer on Desk";      // アプリ名(英語)

    /// <summary>
    /// Example: counts 3, 6, 12, 18 show the dialog. Counts 1, 2, 4, 5 and 7 do not.
    /// </summary>
    private const int FIRST_INTERVAL = 3;   // 初回間隔
    private const int SECOND_INTERVAL = 6;  // 2回目移行間隔

    /// <summary>
    /// The flag is static, so it is shared by every caller. It is cleared only by the two button
    /// callbacks.
    /// </summary>
    private static bool isOpen = false; // オープンフラグ

    #endregion

    /// <summary>
    /// 表示
    /// </summary>
    public static void Show()
    {
        // HEM表示中 もしくは DM表示中 もしくは 評価クリア済み
        if(SingletonCustom<HouseAdManager>.Instance.CheckShowLineFriendRegister()
           || SingletonCustom<DM>.Instance.IsOpen() 
           || PlayerPrefs.GetInt(SAVE_REVIEW_FLG + Define.VERSION_NO, 0) != 0)
        {
            // A blocked call returns before counting, so it does not move the schedule.
            return ;
        }

        // カウント追加
        PlayerPrefs.SetInt(SAVE_REVIEW_COUNT + Define.VERSION_NO, PlayerPrefs.GetInt(SAVE_REVIEW_COUNT + Define.VERSION_NO) + 1);
        // データ保存
        PlayerPrefs.Save();

        // カウントが間隔分の場合 (１度目の間隔&&n度目の間隔)
        if(PlayerPrefs.GetInt(SAVE_REVIEW_COUNT + Define.VERSION_NO, 0) == FIRST_INTERVAL
           || PlayerPrefs.GetInt(SAVE_REVIEW_COUNT + Define.VERSION_NO, 0) % SECOND_INTERVAL == 0)
        {
            // ダイアログ表示
            ShowDialog();
        }
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    private static void ShowDialog()
    {
        // プレイしてくれてありがとうダイアログ
        string titleText = string.Empty;
        string okBtnText = string.Empty;
        string cancelBtnText = string.Empty;

        // The language is chosen each time the dialog opens, not cached.
        if (Define.IsEnglishLanguage())
        {
            titleText = "If you enjoy playing " + APPLI_NAME_EN + "," + System.Environment.NewLine +
                        "please take a moment" + System.Environment.NewLine +
                        "to rate the app." + System.Environment.NewLine +
                        "Thank you for your support!";
            okBtnText = "Rate now";
            cancelBtnText = "Not now";
        }
        else
        {
            titleText = "<color=#FFFF00FF>" + APPLI_NAME_JP + "をプレイしていただき" + System.Environment.NewLine + "ありがとうございます！</color>" + System.Environment.NewLine + System.Environment.NewLine + "アプリを楽しいと思って" + System.Environment.NewLine +
                        "いただけましたら、" + System.Environment.NewLine +
                        "評価にて☆5を付けて" + System.Environment.NewLine +
                        "もらえると光栄です！";
            okBtnText = "今すぐ評価";
            cancelBtnText = "あとで";
        }

        // ダイアログ表示
        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, titleText,
                                                DM.PARAM_LIST.CHAR_SIZE, 7.0f,
                                                DM.PARAM_LIST.BUTTON_TEXT, DM.List(okBtnText, cancelBtnText),
                                                DM.PARAM_LIST.CALL_BACK, DM.List((System.Action)OpenStore, (System.Action)ReviewLater),
                                                DM.PARAM_LIST.BUTTON_CHAR_SIZE, 6.0f,
                                                DM.PARAM_LIST.SHOW_BACK_FADE, true,
                                                DM.PARAM_LIST.DIALOG_SIZE_W, 630.0f,
                                                DM.PARAM_LIST.DIALOG_SIZE_H, 500.0f);

        // オープン フラグON
        isOpen = true;
    }

    /// <summary>
    /// ストア 飛ぶ
    /// </summary>
    private static void OpenStore()
    {
        // The completion flag is written and saved right after the store opens, so Show returns
        // early from then on for this version.
        Application.OpenURL(Define.URL_ANDROID_STORE);
		// 評価完了
	    PlayerPrefs.SetInt(SAVE_REVIEW_FLG + Define.VERSION_NO,1);
	    PlayerPrefs.Save();

        // オープン フラグOFF
        isOpen = false;
	}
	
	/// <summary>
	/// 後日評価
	/// </summary>
	private static void ReviewLater()
    {
        // オープン フラグOFF
        isOpen = false;
    }

    /// <summary>
    /// ダイアログ表示中か
    /// </summary>
    /// <returns></returns>
    public static bool IsOpen()
    {
        // This also reports open while a native ad is showing, even if this dialog is closed.
        return (isOpen || SingletonCustom<HouseAdManager>.Instance.IsShowNative());
    }
}
