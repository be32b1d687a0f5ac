/*
 * Drives one entry in a formation picker. SetData stores the display index, formation number and
 * unlock state, fills in the name, wires the frame's click to the supplied callback, and toggles
 * the lock cover and the fade. The fade appears when an unlocked formation has no uses left (owned
 * minus in use at or below zero), unless that formation is the current selection. OnEnable reruns
 * the same check from the stored fields, so the fade is refreshed each time the button is shown.
 * After setup, IsUnlock reads the lock cover's active flag, not the stored flag.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// フォーメーション選択ボタン動作スクリプト
/// </summary>
public class FormationSelectBtn : MonoBehaviour
{
    /// <summary>
    /// ボタンコンポーネントコールバックデリゲート
    /// </summary>
    /// <param name="_no">表示番号</param>
    /// <param name="_formationNo">フォーメーション番号</param>
    public delegate void BtnCallBack(int _no, int _formationNo);

    /// <summary>
    /// 仮のフォーメーション名
    /// </summary>
    [SerializeField, Header("仮のフォーメーション名")]
    private TextMeshPro formationName;
    /// <summary>
    /// フレーム
    /// </summary>
    [SerializeField, Header("フレーム")]
    private tk2dButtonController frame;
    /// <summary>
    /// 鍵背景
    /// </summary>
    [SerializeField, Header("鍵背景")]
    private GameObject lockObjBack;
    /// <summary>
    /// 鍵
    /// </summary>
    [SerializeField, Header("鍵")]
    private tk2dSprite lockObj;
    /// <summary>
    /// 使用可能が0のときのフェード
    /// </summary>
    [SerializeField, Header("使用可能が0のときのフェード")]
    private tk2dSprite noUseFade;

    /// <summary>
    /// 中央位置補正
    /// </summary>
    private Vector3 centerPosCorr;
    /// <summary>
    /// キャラクターサイズ
    /// </summary>
    private Vector3 CHARACTER_SIZE = new Vector3(290.0f, 290.0f, 290.0f);
    /// <summary>
    /// プレビュー角度
    /// </summary>
    private Vector3 PREVIEW_ANGLE = new Vector3(0.0f, 180.0f, 0.0f);

    /// <summary>
    /// 表示ボタン番号
    /// </summary>
    private int btnNo;
    /// <summary>
    /// フォーメーション番号
    /// </summary>
    private int formationNo;
    /// <summary>
    /// アンロックフラグ
    /// </summary>
    private bool isUnlock;

    /// <summary>
    /// ボタン情報
    /// </summary>
    private BtnCallBack btnCallBack;

    #region 標準処理
    // -------------------------------------------------------------

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        // 補正初期化
        centerPosCorr = (Vector3.forward * CHARACTER_SIZE.z) * 0.5f + (Vector3.down * CHARACTER_SIZE.y) * 0.175f;
    }

    /// <summary>
    /// オブジェクトが有効になった際の処理
    /// </summary>
    private void OnEnable()
    {
        // アンロック済み
        if (isUnlock)
        {
            // 使用可能なフォーメーション数が0
            if (GameSaveData.GetFormationHaveNum(formationNo) - GameSaveData.GetFormationUseNumList(formationNo) <= 0)
            {
                // Example: owned 2, in use 2 gives 0, so the fade is shown.
                noUseFade.gameObject.SetActive(true);
            }
            else
            {
                noUseFade.gameObject.SetActive(false);
            }
            // 選択しているフォーメーション
            if (formationNo == GetSelectFormationNo())
            {
                // The current selection never shows the fade, overriding the count check just
                // above it.
                noUseFade.gameObject.SetActive(false);
            }
        }
        else
        {
            // A locked button relies on the lock cover alone, so the fade stays hidden whatever
            // the counts are.
            noUseFade.gameObject.SetActive(false);
        }
    }

    // -------------------------------------------------------------
    #endregion

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="_no">表示番号</param>
    /// <param name="_formationNo">フォーメーション番号</param>
    /// <param name="_btnCallBack">ボタンコールバック情報</param>
    /// <param name="_unlock">アンロックフラグ</param>
    public void SetData(int _no, int _formationNo, BtnCallBack _btnCallBack, bool _unlock)
    {
        // 各情報をメンバ変数に格納
        btnNo = _no;
        // These values are kept in fields because OnEnable and the click delegate read them later,
        // not at this point.
        formationNo = _formationNo;
        isUnlock = _unlock;

        // フォーメーション名取得
        formationName.text = SingletonCustom<FormationListManager>.Instance.GetName(_formationNo);

        // ボタンクリック設定
        frame.RemoveClickEvent(null);
        // The delegate reads btnNo and formationNo when it is clicked, so a later SetData call
        // changes what this handler reports.
        frame.AddClickEvent(delegate () { _btnCallBack(btnNo, formationNo); });

        // ロック表示更新
        lockObjBack.gameObject.SetActive(!_unlock);
        // 解放条件がある場合、色変更
        if (GameDataParams.FORMATION_UNLOCK_DESC.ContainsKey(_formationNo)
            || GameDataParams.FORMATION_TOURNAMENT_UNLOCK_DESC.ContainsKey(_formationNo))
        {
            // The lock is tinted only when the formation appears in either unlock-description
            // table, and nothing in this method sets the color back.
            lockObj.color = new Color(0.96f, 1.0f, 0.34f);
        }
        
        // アンロック済み
        if (isUnlock)
        {
            // 使用可能なフォーメーション数が0
            if (GameSaveData.GetFormationHaveNum(formationNo) - GameSaveData.GetFormationUseNumList(formationNo) <= 0)
            {
                // This repeats the OnEnable check so the fade is right at once, even if the object
                // is already active when SetData is called.
                noUseFade.gameObject.SetActive(true);
            }
            else
            {
                noUseFade.gameObject.SetActive(false);
            }
            // 選択しているフォーメーション
            if (formationNo == GetSelectFormationNo())
            {
                noUseFade.gameObject.SetActive(false);
            }
        }
        else
        {
            noUseFade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 選択しているフォーメーション番号取得
    /// </summary>
    /// <returns></returns>
    private int GetSelectFormationNo()
    {
        // マイ学校編集中
        if(GameSaveData.IsEditSchoolData())
        {
            // While school data is being edited, its own selection takes priority over any game
            // mode.
            return GameSaveData.GetSchoolEditSelectFormationNo();
        }
        // シングルモード
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            // Single mode asks for the selection with player number -1. Any other mode uses the
            // player currently choosing a formation.
            return GameSaveData.GetSelectFormationNo(-1);
        }
        // マルチモード
        return GameSaveData.GetSelectFormationNo(GameSaveData.GetFormationSelectPlayrNo());
    }

    /// <summary>
    /// 鍵の表示設定
    /// </summary>
    /// <param name="_unlock">アンロックフラグ</param>
    public void SetUnlockData(bool _unlock)
    {
        // 鍵表示更新
        lockObjBack.gameObject.SetActive(!_unlock);
    }

    /// <summary>
    /// アンロック
    /// </summary>
    public void Unlock()
    {
        // 鍵非表示
        lockObjBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// アンロック済みか
    /// </summary>
    /// <returns>アンロック状態</returns>
    public bool IsUnlock()
    {
        // The result comes from the lock cover being hidden, so Unlock and SetUnlockData change it
        // while the isUnlock field keeps its SetData value.
        return !lockObjBack.activeSelf;
    }

    /// <summary>
    /// ボタン取得
    /// </summary>
    /// <returns>ボタンコンポーネント</returns>
    public tk2dButtonController Button()
    {
        // Gives callers the frame's button controller so they can act on the click target
        // directly.
        return frame;
    }
}
