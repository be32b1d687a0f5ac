/*
 * Shows a paged help dialog over a faded background, taking its pages from a sprite list chosen by
 * HelpType. ShowHelp registers LayerEnd with SceneManager, fades the background in and scales the
 * dialog up, and iTween calls OpenComplete by name when that finishes. Each click advances a page,
 * and a click past the last page starts CloseHelp. CloseComplete hides the background, runs the
 * stored callback once and reports to SceneManager. isDialogAnimation blocks input during both
 * transitions, and IsOpen simply tests whether the background is active.
 */
using System;
using UnityEngine;

/// <summary>
/// ヘルプ
/// </summary>
public class Scene_Help : SingletonCustom<Scene_Help>
{
    /// <summary>
    /// Key prefix for the shown-once flags; the type name is appended, giving, for example,
    /// PREF_FIRST_HELPPLAY_DESC.
    /// </summary>
    private string PREF_FIRST_HELP = "PREF_FIRST_HELP";
    [SerializeField, Header("ヘルプ開閉時間")]
    private float OPEN_TIME = 0.5f;
    [SerializeField, Header("背景フェードAlpha値")]
    private float FADE_ALPHA = 0.5f;

    /// <summary>
    /// ヘルプ画像リスト
    /// </summary>
    [SerializeField, Header("ヘルプ画像リスト")]
    private HelpList[] helpList;

    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField, Header("背景")]
    private tk2dSpriteController backGround;
    /// <summary>
    /// ダイアログ
    /// </summary>
    [SerializeField, Header("ダイアログ")]
    private GameObject dialog;
    /// <summary>
    /// ヘルプ
    /// </summary>
    [SerializeField, Header("ヘルプ")]
    private SpriteRenderer help;
    /// <summary>
    /// ページ番号
    /// </summary>
    [SerializeField, Header("ページ番号")]
    private TMPro.TextMeshPro pageNo;

    /// <summary>
    /// ヘルプの種類
    /// </summary>
    private HelpType helpType = HelpType.ALL;

    /// <summary>
    /// カラー用テンポラリ
    /// </summary>
    private Color colorTemp;

    /// <summary>
    /// ヘルプの種類
    /// </summary>
    [SerializeField, Header("テスト用ヘルプタイプ")]
    private HelpType test = HelpType.PLAY_DESC;

    /// <summary>
    /// True while the open or close tween runs; clicks, page dots and CloseHelp do nothing during
    /// that time.
    /// </summary>
    private bool isDialogAnimation = false;

    /// <summary>
    /// Page count and zero-based current page for the help type on screen.
    /// </summary>
    private int pageNum = 1;
    private int nowPageNo = 1;

    private HelpType nowhelpType = HelpType.ALL;
    /// <summary>
    /// Run once by CloseComplete, then cleared.
    /// </summary>
    System.Action closeCallBack = null;

    [SerializeField, Header("ページ目次オブジェクト")]
    private GameObject pageDotsObj;
    /// <summary>
    /// Dot i is highlighted while page i is shown; dots past the page count stay white.
    /// </summary>
    [SerializeField, Header("ページ目次画像")]
    private SpriteRenderer[] pageDotSprite;

    /// <summary>
    /// 使用ヘルプ画像
    /// </summary>
    [Serializable]
    public struct HelpList
    {
        /// <summary>
        /// Pages of one help type, shown in array order.
        /// </summary>
        public Sprite[] tex;
    }
    
    /// <summary>
    /// ヘルプの種類
    /// </summary>
    public enum HelpType
    {
        /// <summary>
        /// The enum values index helpList, so helpList needs an entry, in this order, for each type
        /// that is shown.
        /// </summary>
        ALL,
        PLAY_DESC,      //遊び方
        MODE_DESC,      //モード紹介
        SCHOOL_EDIT_MODE,      //学校
        END
    }
    #region 内部処理

    /// <summary>
    /// Any layer close request, whatever its type, goes through the normal animated CloseHelp.
    /// </summary>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        CloseHelp();
    }

    private void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    private bool IsActive()
    {
        // True while the scene manager's current layer close callback is this help's LayerEnd.
        return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd);
    }

    /// <summary>
    /// ヘルプ表示
    /// </summary>
    public void ShowHelp(HelpType _type, System.Action _closeCallBack = null, bool _firstPlay = false)
    {
        // IsOpen stays true through the close animation until CloseComplete, so a new help cannot
        // open during it.
        if(IsOpen())
        {
            Debug.Log("すでに開いている");
            return;
        }

        if(_firstPlay)
        {
            // With _firstPlay, each type is shown once ever. Later calls skip the help but still
            // run the callback, so the caller's flow continues.
            if(PlayerPrefs.GetInt(PREF_FIRST_HELP + _type.ToString(), 0) == 1)
            {
                Debug.Log("初回ヘルプ表示ずみ");
                if(_closeCallBack != null)
                {
                    _closeCallBack();
                }
                return;
            }
            PlayerPrefs.SetInt(PREF_FIRST_HELP + _type.ToString(), 1);
        }
        OpenLayer();

        nowhelpType = helpType = _type;
        closeCallBack = _closeCallBack;

        SettingHelp(true);

        isDialogAnimation = true;

        iTween.Stop(backGround.gameObject);
        colorTemp = backGround.SpriteColor;
        colorTemp.a = FADE_ALPHA;
        backGround.gameObject.SetActive(true);
        // The background fades to FADE_ALPHA in half the open time while the dialog grows from
        // scale 0 with easeOutBack; with the defaults that is 0.25 s and 0.5 s. Both tweens ignore
        // time scale.
        iTween.ColorTo(
            backGround.gameObject,
            iTween.Hash(
                iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
                iTween.PARAM_LIST.COLOR, colorTemp,
                iTween.PARAM_LIST.TIME, OPEN_TIME * 0.5f
                )
            );
        iTween.Stop(dialog);
        dialog.transform.SetLocalScale(0, 0, 1);
        dialog.SetActive(true);
        iTween.ScaleTo(
            dialog,
            iTween.Hash(
                iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
                iTween.PARAM_LIST.X, 1f,
                iTween.PARAM_LIST.Y, 1f,
                iTween.PARAM_LIST.TIME, OPEN_TIME,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack,
                iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject,
                iTween.PARAM_LIST.CALL_END_METHOD, "OpenComplete"
                )
            );

        // Page dots are shown only for PLAY_DESC.
        if (helpType == HelpType.PLAY_DESC)
            pageDotsObj.SetActive(true);
        else
            pageDotsObj.SetActive(false);

        Debug.Log("ヘルプ表示");
    }

    public void OpenComplete()
    {
        isDialogAnimation = false;
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    public void ClickHelp()
    {
        if(!IsOpen())
        {
            return;
        }

        if(isDialogAnimation)
        {
            return;
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // SettingHelp returns false once past the last page. With 3 pages, two clicks turn pages
        // and the third click closes.
        if(!SettingHelp(false))
        {
            CloseHelp();
        }
    }

    /// <summary>
    /// ヘルプ終了
    /// </summary>
    public void CloseHelp()
    {
        if(!IsOpen())
        {
            return;
        }

        if(isDialogAnimation)
        {
            return;
        }

        isDialogAnimation = true;

        // The background fades to zero over the full open time but stays active until
        // CloseComplete, which keeps IsOpen true.
        iTween.Stop(backGround.gameObject);
        colorTemp = backGround.SpriteColor;
        colorTemp.a = 0;
        iTween.ColorTo(
            backGround.gameObject,
            iTween.Hash(
                iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
                iTween.PARAM_LIST.COLOR, colorTemp,
                iTween.PARAM_LIST.TIME, OPEN_TIME
                )
            );
        iTween.Stop(dialog);
        dialog.transform.SetLocalScale(1, 1, 1);
        iTween.ScaleTo(
            dialog,
            iTween.Hash(
                iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
                iTween.PARAM_LIST.X, 0f,
                iTween.PARAM_LIST.Y, 0f,
                iTween.PARAM_LIST.TIME, OPEN_TIME,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack,
                iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject,
                iTween.PARAM_LIST.CALL_END_METHOD, "CloseComplete"
                )
            );
    }

    /// <summary>
    /// Called by name from iTween. IsOpen turns false here because the background is hidden. The
    /// callback is cleared before it runs so it fires only once per open, and a help that it opens
    /// keeps its own callback.
    /// </summary>
    public void CloseComplete()
    {
        backGround.gameObject.SetActive(false);
        isDialogAnimation = false;
        System.Action callBack = closeCallBack;
        closeCallBack = null;
        if(callBack != null)
        {
            callBack();
        }

        // SceneManager is told only after the callback has run.
        SingletonCustom<SceneManager>.Instance.CloseComplete();
    }

    /// <summary>
    /// ヘルプ設定
    /// </summary>
    private bool SettingHelp(bool _init)
    {
        if(_init)
        {
            nowPageNo = 0;
            // The page label shows only when there are several pages, as 1/3 for three.
            pageNum = helpList[(int)nowhelpType].tex.Length;
            help.sprite = helpList[(int)nowhelpType].tex[nowPageNo];
            pageNo.gameObject.SetActive(pageNum > 1);
            pageNo.text = (nowPageNo + 1) + "/" + (pageNum);
        }
        else
        {
            // Moving past the last page returns false and leaves the sprite unchanged; ClickHelp
            // then closes.
            nowPageNo++;
            if (nowPageNo >= helpList[(int)nowhelpType].tex.Length)
            {
                return false;
            }
            help.sprite = helpList[(int)nowhelpType].tex[nowPageNo];
            pageNo.text = (nowPageNo + 1) + "/" + (pageNum);
        }

        for (int i = 0; i < pageDotSprite.Length; i++)
        {
            if (nowPageNo == i)
                pageDotSprite[i].color = new Color(1.0f, 0.223f, 0.407f);
            else
                pageDotSprite[i].color = Color.white;
        }
        // Sprites whose names end in 05 or 06 get fixed offsets, and all others sit at the origin.
        // Names need at least two characters for Substring.
        if (help.sprite.name.Substring(help.sprite.name.Length - 2, 2) == "05")
        {
            help.transform.SetLocalPosition(22, -23, 0);
        }
        else if (help.sprite.name.Substring(help.sprite.name.Length - 2, 2) == "06")
        {
            help.transform.SetLocalPosition(22, -54, 0);
        }
        else
        {
            help.transform.SetLocalPosition(0, 0, 0);
        }
        return true;
    }

    #endregion
    #region 外部処理

    public bool IsOpen()
    {
        return backGround.gameObject.activeSelf;
    }

    public void ClickPageDot(int _no)
    {
        // Uses the same guards as ClickHelp, so a dot cannot change the page while closed or
        // mid-animation.
        if (!IsOpen())
            return;
        if (isDialogAnimation)
            return;
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ShowDirectPage(_no);
    }

    void ShowDirectPage(int _no)
    {
        // _no must be below the current type's page count. The label, dots and offset are set the
        // same way as on opening.
        nowPageNo = _no;
        pageNum = helpList[(int)nowhelpType].tex.Length;
        help.sprite = helpList[(int)nowhelpType].tex[nowPageNo];
        pageNo.gameObject.SetActive(pageNum > 1);
        pageNo.text = (nowPageNo + 1) + "/" + (pageNum);

        for (int i = 0; i < pageDotSprite.Length; i++)
        {
            if (nowPageNo == i)
                pageDotSprite[i].color = new Color(1.0f, 0.223f, 0.407f);
            else
                pageDotSprite[i].color = Color.white;
        }
        if (help.sprite.name.Substring(help.sprite.name.Length - 2, 2) == "05")
        {
            help.transform.SetLocalPosition(22, -23, 0);
        }
        else if (help.sprite.name.Substring(help.sprite.name.Length - 2, 2) == "06")
        {
            help.transform.SetLocalPosition(22, -54, 0);
        }
        else
        {
            help.transform.SetLocalPosition(0, 0, 0);
        }
    }

    #endregion
}
