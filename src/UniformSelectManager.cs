/*
 * Shows the chosen uniform on a model that the player can turn by dragging and that otherwise
 * spins on its own, and tracks how many copies of that uniform are owned and free. SetUniformNo
 * resets the yaw of both rotation roots to 200 degrees, restarts a one-second delay before the
 * auto spin, and refreshes the two count texts. Update then applies drag and auto rotation to both
 * roots together, so the model and its outline stay aligned. NotRestOfNum reports on the counts
 * from the last SetUniformNo call.
 */
using UnityEngine;

public class UniformSelectManager : MonoBehaviour {
    // ***********************
    // 定数
    // ***********************
    [SerializeField, Header( "回転速度" )] private float ROT_SPEED = 0.5f;


    // ***********************
    // 変数
    // ***********************
    [SerializeField, Header( "ユニフォーム回転操作ルート" )] private Transform rootUniformOperation;
    // アウトライン操作ルートはナビの座標がカメラROTの為、別のものにしています。
    [SerializeField, Header( "ユニフォームアウトライン回転操作ルート" )] private Transform rootUniformOutlineOperation;
    // ユニフォームキャラクター
    [SerializeField, Header( "ユニフォームキャラ" )] private CharaUniform charaUniform;
    // 選択中ユニフォームインデックス番号
    private int selectUniformNo;
    // ユニフォーム回転間隔時間
    private float rotIntervalTime;

    [SerializeField, Header( "タッチ範囲" )] private GameObject hitCheckArea;


    [SerializeField, Header( "ユニフォーム所持数")] private TMPro.TextMeshPro batHaveNumText;
    [SerializeField, Header( "ユニフォーム使用可能数")] private TMPro.TextMeshPro batCanUseNumText;


    private bool isTouch;
    // 自動回転フラグ
    bool isAutoRot;

    // 表示されているユニフォームの使用数
    private int uniformUseNum;
    // 選択ユニフォームの所持数
    private int uniformHaveNum;


    /// <summary>
    /// ユニフォーム番号セット
    /// </summary>
    /// <param name="_no"></param>
    public void SetUniformNo( int _no, int _nowUerNo ) {
        selectUniformNo = _no;
        rotIntervalTime = 1.0f;

        rootUniformOperation.SetEulerAngles( 0.0f, 200.0f, 0 );
        rootUniformOutlineOperation.SetEulerAngles( 0.0f, 200.0f, 0 );

        // ユニフォームを変更する
        charaUniform.SetUniform( selectUniformNo );

        uniformUseNum = GameSaveData.GetUniformUseNumList(_no);
        
        
        // When _nowUerNo equals _no, the player's own current use is taken out of the count. For
        // example, 3 owned and 2 used, one of them this player's, gives a use count of 1 and shows
        // 2 usable.
        if( _nowUerNo == _no ) {
            uniformUseNum--;
        }
        // 所持数取得
        uniformHaveNum = GameSaveData.GetUniformHaveNum( _no );
        batHaveNumText.text = "" + uniformHaveNum;                                                                              
        // 使用可能数取得
        batCanUseNumText.text = "" + ( uniformHaveNum - uniformUseNum );                                                        


        // 自動回転ON
        isAutoRot = true;
    }

    /// <summary>
    /// フレーム更新処理
    /// </summary>
    void Update() {
        // タッチ判定
        if( SingletonCustom<TouchManager>.Instance.TouchFlg( 0 ) ) {
            // タッチした時自動回転OFF
            if( SingletonCustom<TouchManager>.Instance.CheckHitObject( hitCheckArea, 0 ) ) {
                // A touch that lands on hitCheckArea turns dragging on and stops the auto spin
                // until the next SetUniformNo. isTouch then stays on for as long as the touch
                // lasts, even if it moves outside the area.
                isTouch = true;
                isAutoRot = false;
            }
        } else {
            isTouch = false;
        }

        if( isTouch ) {
            // A vertical drag turns the model about x, and a horizontal drag about y with the sign
            // flipped; the pointer deltas are used directly as degrees for the frame.
            CalcManager.mCalcVector3.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
            CalcManager.mCalcVector3.y = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
            CalcManager.mCalcVector3.z = 0;

            rootUniformOperation.Rotate( CalcManager.mCalcVector3 );
            rootUniformOutlineOperation.Rotate( CalcManager.mCalcVector3 );
        }
        // 自動回転
        if( isAutoRot ) {
            // Counts the delay down from 1 s. Once it drops below zero, the model turns ROT_SPEED
            // degrees per second, 0.5 by default.
            if( rotIntervalTime >= 0 ) {
                rotIntervalTime -= Time.deltaTime;
            } else {
                rootUniformOperation.Rotate( 0, ( ROT_SPEED * Time.deltaTime ), 0 );
                rootUniformOutlineOperation.Rotate( 0, ( ROT_SPEED * Time.deltaTime ), 0 );
            }
        }
    }

    /// <summary>
    /// 選択ユニフォーム番号取得
    /// </summary>
    /// <returns></returns>
    public int GetSelectUniformNo() {
        return selectUniformNo;
    }

    /// <summary>
    /// ユニフォーム残数あるか
    /// </summary>
    public bool NotRestOfNum() {
        // True when no copy is free. Because SetUniformNo removes the player's own use, picking
        // the uniform they entered with again still passes when that was their last copy.
        return uniformUseNum >= uniformHaveNum;
    }
}
