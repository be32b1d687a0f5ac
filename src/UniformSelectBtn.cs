/*
 * Represents one cell of the uniform grid. SetData gives the cell its index, uniform number and
 * click callback, puts the uniform on its model, and sets the lock and the fade shown when no
 * owned copy is free. The lock state is whether lockObjBack is active: IsUnlock reads it, and
 * SetUnlockData or Unlock change it. The isUnlock field, set only by SetData, drives the fade both
 * in SetData and again in OnEnable.
 */
using UnityEngine;


public class UniformSelectBtn : MonoBehaviour {
    // ***********************
    // 定数
    // ***********************
    private Vector3 centerPosCorr;
    /// <summary>
    /// Start derives centerPosCorr from this size: 290 * 0.5 = 145 forward and 290 * 0.175 = 50.75
    /// down.
    /// </summary>
    private Vector3 CHARACTER_SIZE = new Vector3( 290, 290, 290 );
    private Vector3 PREVIEW_ANGLE = new Vector3( 0, 180, 0 );


    // ***********************
    // 変数
    // ***********************
    [SerializeField, Header( "ユニフォームキャラ" )] private CharaUniform charaUniform;
    [SerializeField, Header( "フレーム" )] private tk2dButtonController frame;
    [SerializeField, Header( "鍵背景" )] private GameObject lockObjBack;
    [SerializeField, Header( "鍵" )] private tk2dSprite lockObj;    
    [SerializeField, Header( "使用可能が0のときのフェード" )] private tk2dSprite noUseFade;    

    // ボタン番号
    private int btnNo;
    // ユニフォーム番号
    private int uniformNo;
    // アンロック中
    private bool isUnlock;
    // ボタンのコールバック
    private BtnCallBack btnCallBack;

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start() {
        // 位置補正値設定
        centerPosCorr = Vector3.forward * CHARACTER_SIZE.z * 0.5f + Vector3.down * CHARACTER_SIZE.y * 0.175f;
    }

    /// <summary>
    /// オブジェクト開始
    /// </summary>
    void OnEnable() {
        // Recomputes the fade each time the button is enabled, from the isUnlock value set by
        // SetData and the current save counts, by the same rules as SetData.
        if( isUnlock ) {
            // Owned minus used at or below zero means no copy is free: 2 owned and 2 used gives 0,
            // so the fade is shown.
            if( GameSaveData.GetUniformHaveNum( uniformNo ) - GameSaveData.GetUniformUseNumList(uniformNo) <= 0 )
                {
                    noUseFade.gameObject.SetActive(true);
            } else {
                noUseFade.gameObject.SetActive(false);
            }

            // The currently selected uniform is never faded, even when its free count is 0.
            if( uniformNo == GetSelectUniformNo() ) {
                noUseFade.gameObject.SetActive(false);
            }

        } else {

            noUseFade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// データセット
    /// </summary>
    /// <param name="_no"></param>
    /// <param name="_uniformNo"></param>
    /// <param name="_btnCallBack"></param>
    public void SetData( int _no, int _uniformNo, BtnCallBack _btnCallBack, bool _unlock ) {
        // ボタン番号を設定
        btnNo = _no;
        // ユニフォーム番号を設定
        uniformNo = _uniformNo;
        // 開放中か
        isUnlock = _unlock;
        // モデルを変更する
        charaUniform.SetUniform( uniformNo );

        // タッチイベントの作成 frame
        frame.RemoveClickEvent( null );
        // The lambda reads btnNo and uniformNo from the fields at click time, so a later SetData
        // call changes what a click reports.
        frame.AddClickEvent( () => _btnCallBack.Invoke( btnNo, uniformNo ) );

        // アンロック中の時鍵背景非表示
        lockObjBack.gameObject.SetActive( !_unlock );

        // 説明ユニフォームなら鍵の色変える
        if( GameDataParams.UNIFORM_UNLOCK_DESC.ContainsKey( _uniformNo ) || GameDataParams.UNIFORM_1VS1_UNLOCK_DESC.ContainsKey( _uniformNo ) || GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_DESC.ContainsKey( _uniformNo ) ) {
            // Uniforms that have an unlock description in any of the three tables get a tinted
            // lock; the others keep the prefab colour.
            lockObj.color = new Color( 0.96f, 1f, 0.34f );
        }                                                    

        // 使用できるユニフォームが0の時のフェード
        if( isUnlock ) {
            // 使用できる数が0の時フェードを表示
            // 所持数_使用数が0の場合はフェード表示
            if( GameSaveData.GetUniformHaveNum( uniformNo ) - GameSaveData.GetUniformUseNumList(uniformNo) <= 0 )
                {
                    noUseFade.gameObject.SetActive(true);
            } else {
                noUseFade.gameObject.SetActive(false);
            }
            // 選択中のユニフォームは所持数が0でもフェードしない
            if( _uniformNo == GetSelectUniformNo() ) {
                noUseFade.gameObject.SetActive(false);
            }

        } else {
            noUseFade.gameObject.SetActive(false);
        }
        
        
    }

    /// <summary>
    /// 選択中のユニフォーム取得
    /// </summary>
    /// <returns></returns>
    private int GetSelectUniformNo() {
        // Must pick the same slot as Scene_UniformSelect.SelectUniformNo, so that the button left
        // unfaded is the selected one.
        if( GameSaveData.IsEditSchoolData() ) {
            return GameSaveData.GetSchoolEditSelectUniformNo();
        } else if( GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE)) {
                return GameSaveData.GetSelectUniformNo();
        } else {
            return GameSaveData.GetSelectUniformNo( GameSaveData.GetUniformSelectPlayrNo() );            
        }
    }

    /// <summary>
    /// アンロックデータセット
    /// </summary>
    /// <param name="_unlock"></param>
    public void SetUnlockData( bool _unlock ) {
        lockObjBack.gameObject.SetActive( !_unlock );
    }

    /// <summary>
    /// アンロック
    /// </summary>
    public void Unlock() {
        lockObjBack.gameObject.SetActive( false );
    }

    /// <summary>
    /// アンロック取得
    /// </summary>
    /// <returns></returns>
    public bool IsUnlock() {
        // Counts as locked exactly while the lock background is active.
        return !lockObjBack.activeSelf;
    }

    /// <summary>
    /// ボタン取得
    /// </summary>
    public tk2dButtonController Button() {
        return frame;
    }

    /// <summary>
    /// ユニフォームボタンのコールバック
    /// </summary>
    public delegate void BtnCallBack( int _no, int _uniformNo );
}
