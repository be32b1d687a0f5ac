/*
 * Shows the saved point total as a rolling counter. OnEnable snaps both the target and the shown
 * value to the saved total. UpdateDisplay only reloads the target, and Update then steps the shown
 * value toward it once per frame. The step is 9 while the gap is at least 9, and 1 after that.
 * ClickDebug adds points only when the debug check passes, then starts the roll.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// 所持ポイントのユーザー設定表示スクリプト
/// </summary>
public class HavePointDisplay : MonoBehaviour
{
    /// <summary>
    /// 所持ポイント
    /// </summary>
    [SerializeField, Header("所持ポイント")]
    private TextMeshPro havePointText;
    /// <summary>
    /// 追加テキスト
    /// </summary>
    [SerializeField, Header("追加テキスト")]
    private string addText;

    /// <summary>
    /// 所持ポイント
    /// </summary>
    private int havePoint;
    /// <summary>
    /// 表示所持ポイント
    /// </summary>
    private int showHavePoint;

    /// <summary>
    /// 更新間隔定数
    /// </summary>
    private float UPDATE_INTERVAL;
    /// <summary>
    /// 更新間隔
    /// </summary>
    private float updateInterval;
    /// <summary>
    /// 経過時間停止を無視するか
    /// </summary>
    private bool IS_UN_TIMESCALE;

    #region 標準処理
    // -------------------------------------------------------------

    /// <summary>
    /// 非破棄初期化
    /// </summary>
    private void OnEnable()
    {
        // Both values are set equal here, so enabling never animates; it shows the saved total at
        // once.
        showHavePoint = havePoint = GameSaveData.GetHavePoint();
        havePointText.text = showHavePoint + addText;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // The text is rewritten only while the two values differ.
        if (showHavePoint != havePoint)
        {         
            if (IS_UN_TIMESCALE)
            {
                updateInterval -= Time.unscaledDeltaTime;
            }
            else
            {
                updateInterval -= Time.deltaTime;
            }

            if (showHavePoint < havePoint)
            {
                // Example: shown 100, target 120 steps to 109, 118, 119, 120 over four frames.
                if (havePoint - showHavePoint >= 9)
                {
                    showHavePoint = showHavePoint + 9;
                }
                else
                {
                    showHavePoint++;
                }
            }
            else
            {
                // Counting down mirrors counting up. Example: shown 20, target 0 goes 11, 2, 1, 0.
                if (showHavePoint - havePoint >= 9)
                {
                    showHavePoint = showHavePoint - 9;
                }
                else
                {
                    showHavePoint--;
                }                
            }

            havePointText.text = showHavePoint + addText;
        }
    }

    // -------------------------------------------------------------
    #endregion

    /// <summary>
    /// 表示更新
    /// </summary>
    public void UpdateDisplay()
    {
        // This changes only the target. Update then walks the shown number to it over the next
        // frames.
        havePoint = GameSaveData.GetHavePoint();
    }

    /// <summary>
    /// デバッグクリック
    /// </summary>
    public void ClickDebug()
    {
        // デバッグではない
        if (!DebugManager.Instance.IsDebug(DebugManager.DEBUG_TYPE.MAX))
        {
            // Returns unless the MAX debug type is enabled.
            return;
        }

        // ポイント追加
        GameSaveData.AddHavePoint(100000, true);

        // ダイアログ表示
        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "100000Pを" + System.Environment.NewLine + "獲得しました");

        // 表示更新
        UpdateDisplay();
    }
}
