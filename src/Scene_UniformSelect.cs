/*
 * Drives the uniform selection screen. Start lays out one UniformSelectBtn per uniform in a
 * two-row grid under the anchor, and each button's click comes back to ClickUniformSelectBtn. That
 * method previews the uniform through UniformSelectManager and stores it with SetSelectUniformNo.
 * The stored selection lives in GameSaveData in one of three slots, picked the same way by
 * SelectUniformNo and SetSelectUniformNo, and ReturnScene writes back the value held on entry in
 * uniformNoBuf when the player leaves without deciding. Input handlers act only while IsActive
 * reports that this screen's LayerEnd, registered in OnEnable, is the current layer callback.
 * Locked uniforms open dialogs that lead to other scenes, and ClickDecisionBtn checks the unlock
 * state and the remaining count before choosing the next scene.
 */
using UnityEngine;


public class Scene_UniformSelect : MonoBehaviour {
    
    
    
    
    
    /// <summary>
    /// Uniform numbers that have a collaboration display. Entry i is paired with
    /// collaboAnchorList[i], so that array needs at least as many entries. Only the anchor whose
    /// number equals the selected uniform is shown, and none is shown when no entry matches.
    /// </summary>
    int[] collaboNoData = new int[] {
        68,
        69,
        71,
        73,
        74,
        75,
        76,
        77,
        78
    };




    // ***********************
    // 変数
    // ***********************    
    // 一次保存
    private int uniformNoTemp;

    [SerializeField, Header( "ユニフォームボタン生成アンカー" )] private Transform uniformBtnCreateAnchor;
    [SerializeField, Header( "選択ボタンプレハブ" )] private UniformSelectBtn selectUniformBtnPref;
    // プレイヤー分の数
    private UniformSelectBtn[] selectUniformBtn;
    [SerializeField, Header( "カミングスーンプレハブ" )] private GameObject comingSoonPref;
    [SerializeField, Header( "選択ユニフォームマネージャー" )] private UniformSelectManager uniformSelectManager;
    [SerializeField, Header( "ユニフォーム選択フレーム" )] private Transform selectUniformFrame;
    // 戻る時用
    private int uniformNoBuf;
    [SerializeField, Header( "決定ボタン" )] private tk2dButtonController decisionBtn;
    [SerializeField, Header( "エリアセレクトボタン" )] private tk2dButtonController areaSelectBtn;
    [SerializeField, Header( "スクロール" )] private ScrollManager scrollManager;
    [SerializeField, Header( "スクロールバー" )] private GameObject scrollBar;
    /// <summary>
    /// Grid spacing: buttons move one horizontal gap to the right for each column of two, and the
    /// second row drops by one vertical gap.
    /// </summary>
    [SerializeField, Header( "ユニフォームボタン横隙間" )] private float BUTTON_HORIZONTAL_GAP = 48;
    [SerializeField, Header( "ユニフォームボタン縦隙間" )] private float BUTTON_VERTICAL_GAP = 48;


    // ナビゲータ
    [SerializeField, Header( "ナビゲーターアンカー" )] private Transform navigatorAnchor;
    [SerializeField, Header( "ナビゲーターサイズ" )] private float NAVIGATOR_SCALE = 0.8f;

    [SerializeField, Header( "コラボアンカーリスト" )] private GameObject[] collaboAnchorList;




    // ***********************
    // 関数
    // ***********************
    /// <summary>
    /// ゲームオブジェクト非アクティブの時
    /// </summary>
    void OnDisable() {
        // Cancels the PlayTutorial call that OnEnable delays by 0.1 s, if the object is disabled
        // before that call runs.
        CancelInvoke();
    }

    /// <summary>
    /// レイヤークローズ時
    /// </summary>
    /// <param name="_closeType"></param>
    void LayerEnd( SceneManager.LayerCloseType _closeType ) {
        // Closing this layer, whatever the close type, behaves like the return button: the entry
        // selection is restored and the previous scene is requested.
        ReturnScene();
    }
    /// <summary>
    /// レイヤー前面
    /// </summary>
    void OpenLayer() {
        // Registers LayerEnd as the close callback of the current layer; IsActive later compares
        // the current callback against this same delegate.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
    }
    /// <summary>
    /// 前面管理されているか
    /// </summary>
    /// <returns></returns>
    bool IsActive() {
        // Delegate equality compares both target and method, so this is true only while this
        // instance's LayerEnd is the current layer's callback. Once another layer registers its
        // own callback on top, the input handlers return early and Update disables scrolling.
        return ( SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd );
    }
    /// <summary>
    /// オブジェクト有効時
    /// </summary>
    void OnEnable() {
        // BGMが再生されていない時のみ再生する
        if( false == SingletonCustom<AudioManager>.Instance.IsBgmPlaying( AudioManager.BGM_INDEX.TEAM_EDIT ) ) {
            // Stop and play run only when the team edit track isn't already playing, so
            // re-entering the screen does not restart it.
            SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM );
            SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.TEAM_EDIT );
        }
        OpenLayer();
        // OnEnable runs before Start, so on the first activation ResetData still sees
        // selectUniformBtn as null and only its save-data part runs; Start then places the frame
        // itself.
        ResetData();
        AdManager.Instance.ShowFullScreen();
        // バナー表示
        AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM );

        Invoke( "PlayTutorial", 0.1f );
    }


    void Start() {
        // One button per uniform. GetSelectuniformOrder()[i] gives the uniform number shown at
        // button i, so the order array must hold at least GetNum() entries.
        selectUniformBtn = new UniformSelectBtn[ SingletonCustom<UniformListManager>.Instance.GetNum() ];
        
        // ユニフォームボタンの作成
        bool haveComingsoon = false;
        // 数の偶数、奇数によって
        if( selectUniformBtn.Length % 2 != 0 ) {
            haveComingsoon = true;
        }
        // CalcManager.mCalcVector3 is a shared scratch vector: z is cleared once here, and x and y
        // are overwritten for each button before use.
        CalcManager.mCalcVector3.z = 0;

        // Buttons fill the columns top then bottom: index i goes to column i / 2 and row i % 2.
        // With gaps of 48, button 5 sits at (96, -48) from the anchor, which is column 2, bottom
        // row.
        for( int i = 0; i < selectUniformBtn.Length; i++ ) {
            // X座標
            CalcManager.mCalcVector3.x = ( i / 2 ) * BUTTON_HORIZONTAL_GAP;
            // Y座標
            CalcManager.mCalcVector3.y = ( i % 2 ) * -BUTTON_VERTICAL_GAP;
            // Instantiated at the anchor's world position plus the offset and then parented to the
            // anchor, so the offset holds relative to the anchor.
            selectUniformBtn[ i ] = Instantiate( selectUniformBtnPref, uniformBtnCreateAnchor.position + CalcManager.mCalcVector3, Quaternion.identity ) as UniformSelectBtn;

            // 親子付け
            selectUniformBtn[ i ].transform.parent = uniformBtnCreateAnchor;
            // uniformNoTemp is only scratch; the button keeps its index i for the callback, and
            // the uniform number for its model and lock state.
            uniformNoTemp = SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder()[ i ];
            selectUniformBtn[ i ].SetData( i, uniformNoTemp, ClickUniformSelectBtn, GameSaveData.IsUnlockUniform( uniformNoTemp ) );
        }
        // コミングスーン
        if( haveComingsoon ) {
            // X座標
            CalcManager.mCalcVector3.x = ( selectUniformBtn.Length / 2 ) * BUTTON_HORIZONTAL_GAP;
            // Y座標
            CalcManager.mCalcVector3.y = ( selectUniformBtn.Length % 2 ) * -BUTTON_VERTICAL_GAP;
            // Index Length is the bottom cell of the last column when the count is odd: with 7
            // buttons it goes to column 3, row 1, at (144, -48).
            GameObject comingsoon = Instantiate( comingSoonPref, uniformBtnCreateAnchor.position + CalcManager.mCalcVector3, Quaternion.identity ) as GameObject;
            // 親子付け
            comingsoon.transform.parent = uniformBtnCreateAnchor;
        }

        // Hangs the selection frame on the button whose uniform matches the saved selection; if no
        // button matches, the frame keeps its current parent.
        for( int i = 0; i < SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder().Length; i++ ) {
            if( SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder()[ i ] == SelectUniformNo() ) {
                selectUniformFrame.parent = selectUniformBtn[ i ].Button().transform;
                break;
            }
        }
        // ユニフォームフレームの初期座標設定
        selectUniformFrame.SetLocalPosition( 0, 0, 0 );
        // After the frame is reset onto its button, the scroll end anchor is set to -max(0, (count
        // + 1) / 2 - 3) gaps. For 9 uniforms that is 5 columns, giving -2 * 48 = -96; for 6 or
        // fewer uniforms it stays 0.
        selectUniformFrame.SetLocalScale( 1, 1, 1 );
        // スクロールクランプ
        scrollManager.SetEndAnchorPos( -Mathf.Max(0, ((selectUniformBtn.Length + 1 ) / 2) - 3) * BUTTON_HORIZONTAL_GAP, 0, 0 );
    }

    /// <summary>
    /// データリセット
    /// </summary>
    void ResetData() {
        // uniformNoBuf keeps the selection as it was on entry. ReturnScene writes it back, and it
        // is passed to SetUniformNo so that the manager does not count the player's own current
        // use against the free count.
        uniformNoBuf = SelectUniformNo();
        uniformSelectManager.SetUniformNo( SelectUniformNo(), uniformNoBuf );
        //初期カラーリングを設定
        for(int i = 0; i < collaboNoData.Length; i++) {
            // Shows only the collaboration anchor paired with the current selection.
            collaboAnchorList[i].SetActive(collaboNoData[i] == SelectUniformNo());
        }

        // Null on the first OnEnable. On later activations this block moves the frame to the
        // selected button and refreshes every lock from save data.
        if( selectUniformBtn != null ) {
            // ユニフォームフレームの操作
            // 対象と場所を割り出し親子付け
            for( int i = 0; i < SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder().Length; i++ ) {
                if( SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder()[ i ] == SelectUniformNo() ) {
                    selectUniformFrame.parent = selectUniformBtn[ i ].Button().transform;
                    break;
                }
            }
            // ユニフォームフレームの初期座標設定
            selectUniformFrame.SetLocalPosition( 0, 0, 0 );
            selectUniformFrame.SetLocalScale( 1, 1, 1 );

            for( int i = 0; i < selectUniformBtn.Length; i++ ) {
                uniformNoTemp = SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder()[ i ];
                // SetUnlockData toggles only the lock background, which is what IsUnlock reads;
                // the button's fade is recomputed in its own OnEnable, not here.
                selectUniformBtn[ i ].SetUnlockData( GameSaveData.IsUnlockUniform( uniformNoTemp ) );
            }
        }
        // スクロールバーアクティブ設定
        scrollBar.gameObject.SetActive( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) || GameSaveData.IsEditSchoolData() );
    }

    /// <summary>
    /// チュートリアル再生
    /// </summary>
    void PlayTutorial() {
    }

    /// <summary>
    /// Runs every frame, so scrolling stops as soon as another layer comes to the front and resumes
    /// when that layer closes.
    /// </summary>
    void Update() {
        // スクロール操作
        scrollManager.SetDisableFlg( !IsActive() );
    }


    /// <summary>
    /// ユニフォーム選択
    /// </summary>
    /// <param name="_no"></param>
    /// <param name="_uniformNo"></param>
    public void ClickUniformSelectBtn( int _no, int _uniformNo ) {
        // Taps are ignored while another layer is in front or the scroll view is moving, and, by
        // the next check, also while scrolling is flagged.
        if( !IsActive() || scrollManager.IsScrollMove() ) {
            return;
        }

        // スクロール中は通さない
        if( scrollManager.IsScrollFlg() ) {
            return;
        }

        // アンロック前のとき解放画面を開く
        if( !selectUniformBtn[ _no ].IsUnlock() && _uniformNo == uniformSelectManager.GetSelectUniformNo() ) {
            // A locked uniform opens its dialog only when it is already the one shown in
            // UniformSelectManager. The first tap on a locked button falls to the else branch and
            // previews it like any other, and the second tap opens the dialog. The tables are
            // checked in this order, so a number found in several tables gets the first route, and
            // a number found in none is sent to the gacha.
            if( GameDataParams.UNIFORM_UNLOCK_DESC.ContainsKey( _uniformNo ) ) {
                // The second button goes through the matching Check method, which asks for
                // confirmation first when school data is being edited; the first button only
                // closes the dialog.
                SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.UNIFORM_UNLOCK_DESC[ _uniformNo ],
                    DM.PARAM_LIST.BUTTON_CHAR_SIZE, 6.5f,
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List( "閉じる", "全国遠征へ" ),
                    DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )null, ( System.Action )MoveSceneOnlineBattleCheck )
                } );
            } else if( GameDataParams.UNIFORM_1VS1_UNLOCK_DESC.ContainsKey( _uniformNo ) ) {
                SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.UNIFORM_1VS1_UNLOCK_DESC[ _uniformNo ],
                    DM.PARAM_LIST.BUTTON_CHAR_SIZE, 5.75f,
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List( "閉じる", "1VS1対戦へ" ),
                    DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )null, ( System.Action )MoveSceneRandomMatchCheck )
                } );
            } else if( GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_DESC.ContainsKey( _uniformNo ) ) {
                SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_DESC[ _uniformNo ],
                    DM.PARAM_LIST.BUTTON_CHAR_SIZE, 5.75f,
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List( "閉じる", "トーナメント" ),
                    DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )null, ( System.Action )MoveSceneTournamentCheck )
                } );
            } else {
                SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, "ガチャで獲得することで" + System.Environment.NewLine + "解放されます",
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List( "閉じる", "ガチャへ" ),
                    DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )null, ( System.Action )MoveSceneGachaCheck )
                } );
            }
        } else {
            // Locked uniforms are saved as the selection here as well; ClickDecisionBtn rejects
            // them through CheckUnlockUniform, and ReturnScene restores the entry value.
            SelectUniform( _no, _uniformNo, selectUniformBtn[ _no ].IsUnlock() );
        }

        //選択中のユニフォームと同じIDのコラボのみ表示する
        for(int i = 0; i < collaboNoData.Length; i++) {
            // Runs after both branches, so the collaboration display follows the tapped uniform
            // even when a dialog opened instead of a selection.
            if(collaboNoData[i] == _uniformNo) {
                collaboAnchorList[i].SetActive(true);
            } else {
                collaboAnchorList[i].SetActive(false);
            }
        }

        // SE再生
        if( null != SingletonCustom<AudioManager>.Instance ) {
            SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
        }
    }

    /// <summary>
    /// ガチャ遷移確認
    /// </summary>
    void MoveSceneGachaCheck() {
        // While school data is being edited, a yes/no dialog warns that the edits won't be kept.
        // Only yes moves on; no just closes.
        if( GameSaveData.IsEditSchoolData() ) {
            SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" ),
                DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )MoveSceneGacha, ( System.Action )null )
            } );
        } else {
            MoveSceneGacha();
        }
    }

    /// <summary>
    /// ガチャ遷移
    /// </summary>
    void MoveSceneGacha() {
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.GACHA );
        // The edit flag is cleared right after the scene change is requested, as in every move in
        // this class.
        GameSaveData.SetEditSchoolData( false );
    }

    /// <summary>
    /// オンライン対戦遷移確認
    /// </summary>
    void MoveSceneOnlineBattleCheck() {
        // Same confirmation pattern as MoveSceneGachaCheck, leading to the online battle scene.
        if( GameSaveData.IsEditSchoolData() ) {
            SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" ),
                DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )MoveSceneOnlineBattle, ( System.Action )null )
            } );
        } else {
            MoveSceneOnlineBattle();
        }
    }

    /// <summary>
    /// オンライン対戦遷移
    /// </summary>
    public void MoveSceneOnlineBattle() {
        // The preference value and the NETWORK mode are set before the scene change is requested.
        PlayerPrefs.SetInt( "DEFINE_OPEN_RANKING", 0 );
        GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.NETWORK );
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.ONLINE_BATTLE );
        GameSaveData.SetEditSchoolData( false );
    }

    /// <summary>
    /// 1VS1対戦遷移確認
    /// </summary>
    void MoveSceneRandomMatchCheck() {
        if( GameSaveData.IsEditSchoolData() ) {
            SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" ),
                DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )MoveSceneRandomMatch, ( System.Action )null )
            } );
        } else {
            MoveSceneRandomMatch();
        }
    }

    /// <summary>
    /// 1VS1対戦遷移
    /// </summary>
    public void MoveSceneRandomMatch() {
        // A missing or zero DEFINE_SIGN_UP preference sends the player to EVENT_SELECT without
        // changing the main game mode; only a nonzero value sets RANDOM_MATCH mode and loads its
        // scene.
        if( PlayerPrefs.GetInt( "DEFINE_SIGN_UP", 0 ) == 0 ) {
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.EVENT_SELECT );
        } else {
            GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.RANDOM_MATCH );
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.RANDOM_MATCH );
        }
        GameSaveData.SetEditSchoolData( false );
    }

    /// <summary>
    /// トーナメント遷移確認
    /// </summary>
    void MoveSceneTournamentCheck() {
        if( GameSaveData.IsEditSchoolData() ) {
            SingletonCustom<DM>.Instance.OpenDialog( new object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + System.Environment.NewLine + "反映されませんが" + System.Environment.NewLine + "よろしいですか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" ),
                DM.PARAM_LIST.CALL_BACK, DM.List( ( System.Action )MoveSceneTournament, ( System.Action )null )
            } );
        } else {
            MoveSceneTournament();
        }
    }

    /// <summary>
    /// トーナメント遷移
    /// </summary>
    public void MoveSceneTournament() {
        // Same sign-up gate as MoveSceneRandomMatch, with TOURNAMENT mode and scene on the
        // signed-up path.
        if( PlayerPrefs.GetInt( "DEFINE_SIGN_UP", 0 ) == 0 ) {
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.EVENT_SELECT );
        } else {
            GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.TOURNAMENT );
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.TOURNAMENT );
        }
        GameSaveData.SetEditSchoolData( false );
    }


    /// <summary>
    /// ユニフォーム選択実行
    /// </summary>
    void SelectUniform( int _no, int _uniformNo, bool _unlock = false ) {
        // Passing uniformNoBuf makes the manager subtract one from the use count only when the
        // player picks the uniform they entered with again.
        uniformSelectManager.SetUniformNo( _uniformNo, uniformNoBuf );
        // Writes to the same save slot that SelectUniformNo reads, so later reads and the buttons'
        // fade check see the new choice at once.
        SetSelectUniformNo( _uniformNo );

        // ユニフォームフレームの操作
        // 対象と場所を割り出し親子付け
        selectUniformFrame.parent = selectUniformBtn[ _no ].Button().transform;
        // ユニフォームフレームの初期座標設定
        selectUniformFrame.SetLocalPosition( 0, 0, 0 );
        selectUniformFrame.SetLocalScale( 1, 1, 1 );
        // アクティブ
        selectUniformFrame.gameObject.SetActive( true );
    }

    /// <summary>
    /// ユニフォーム解放チェック
    /// </summary>
    bool CheckUnlockUniform( int _uniformNo ) {
        // Looks buttons up by uniform number rather than by index, because button order comes from
        // GetSelectuniformOrder; a number that isn't in the list counts as locked.
        for( int i = 0; i < selectUniformBtn.Length; i++ ) {
            if( SingletonCustom<UniformListManager>.Instance.GetSelectuniformOrder()[ i ] == _uniformNo ) {
                return selectUniformBtn[ i ].IsUnlock();
            }
        }
        return false;
    }

    /// <summary>
    /// ダイアログ開封選択ユニフォーム使用不可能
    /// </summary>
    void OpenDialogSeleCanNotUseUniform() {
        SingletonCustom<DM>.Instance.OpenDialog( new object[]{
            DM.PARAM_LIST.DIALOG_TEXT, "解放されていないユニフォームが" + System.Environment.NewLine + "選択されています"
        } );
    }

    /// <summary>
    /// ダイアログ開封選択ユニフォーム残数なし
    /// </summary>
    void OpenDialogSeleNotRestOfNumUniform() {
        // Opened by ClickDecisionBtn when no owned copy of the selected uniform is free, a check
        // made only in school edit.
        SingletonCustom<DM>.Instance.OpenDialog( new object[]{
            DM.PARAM_LIST.DIALOG_TEXT, "他のチームがすべて使用してい" + System.Environment.NewLine + "るため使用できません"
        } );
    }

    /// <summary>
    /// 選択ユニフォームナンバーセット
    /// </summary>
    /// <param name="_no"></param>
    void SetSelectUniformNo( int _no ) {
        // The branches pick the save slot: school edit first, then the single-mode value,
        // otherwise the slot of the player number from GetUniformSelectPlayrNo. SelectUniformNo
        // and UniformSelectBtn.GetSelectUniformNo must keep the same order.
        if( GameSaveData.IsEditSchoolData() ) {
            GameSaveData.SetSchoolEditSelectUniformNo( _no );
        } else if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) ) {
            GameSaveData.SetSelectUniformNo( _no );
        } else {
            GameSaveData.SetSelectUniformNo( _no, PlayerNo() );
        }
    }

    int SelectUniformNo() {
        if( GameSaveData.IsEditSchoolData() ) {
            return GameSaveData.GetSchoolEditSelectUniformNo();
        } else if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) ) {
            return GameSaveData.GetSelectUniformNo();
        } else {
            return GameSaveData.GetSelectUniformNo( PlayerNo() );
        }
    }

    int PlayerNo() {
        return GameSaveData.GetUniformSelectPlayrNo();
    }


    /// <summary>
    /// もどるボタンを押した時
    /// </summary>
    public void ClickReturnBtn() {
        if( !IsActive() ) {
            return;
        }

        // 戻る処理
        ReturnScene();

        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    /// <summary>
    /// シーンの遷移
    /// </summary>
    private void ReturnScene() {
        // Writes back the selection held on entry, so leaving without deciding discards any
        // preview. School edit returns to SCHOOL_EDIT, and anything else goes to ITEM_SELECT.
        SetSelectUniformNo( uniformNoBuf );
        // シーン遷移
        if( GameSaveData.IsEditSchoolData() ) {
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.SCHOOL_EDIT );
        } else {
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.ITEM_SELECT );
        }
    }

    /// <summary>
    /// 決定ボタンを押した時
    /// </summary>
    public void ClickDecisionBtn() {
        if( !IsActive() ) {
            return;
        }

        // アンロックチェック
        if( !CheckUnlockUniform( SelectUniformNo() ) ) {
            // Rejects a selected uniform whose button is still locked, or one that isn't in the
            // button list.
            OpenDialogSeleCanNotUseUniform();
            return;
        }
        // ユニフォーム残数チェック
        if( uniformSelectManager.NotRestOfNum() && GameSaveData.IsEditSchoolData() ) {
            // Applies only in school edit, and uses the counts UniformSelectManager computed for
            // the last uniform passed to SetUniformNo.
            OpenDialogSeleNotRestOfNumUniform();
            return;
        }

        // シーン遷移
        if( GameSaveData.IsEditSchoolData() ) {
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.SCHOOL_EDIT );
        } else if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) ) {
            // In single mode the scene change waits for the native ad: NativeLoadStart is given
            // StartCallBack, which hides the loading text and loads MAIN_GAME.
            AdManager.Instance.ShowNativeAd();
            AdManager.Instance.NativeLoadStart( StartCallBack );
        } else {
            SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.ITEM_SELECT );
        }

        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    /// <summary>
    /// ネイティブ広告後に遷移
    /// </summary>
    void StartCallBack() {
        SingletonCustom<SceneManager>.Instance.HideLoadingText();
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.MAIN_GAME );
    }


    /// <summary>
    /// 全ユニフォームアンロック(デバッグ)
    /// </summary>
    public void ClickAllUnlockUniformBtn() {
        // Adds one owned copy for each uniform number from 0 to GetNum() - 1, saves the
        // preferences, then reloads the current scene so that Start rebuilds the buttons with
        // their new lock state. The loop walks raw numbers, not GetSelectuniformOrder.
        for( int i = 0; i < SingletonCustom<UniformListManager>.Instance.GetNum(); i++ ) {
            GameSaveData.AddUniformHaveNum( i, 1, false );
        }
        PlayerPrefs.Save();
        SingletonCustom<SceneManager>.Instance.NextScene( SingletonCustom<SceneManager>.Instance.GetNowScene() );
    }

    /// <summary>
    /// ユニフォーム表示ボタン
    /// </summary>
    public void ClickShowChara() {
    }
    
    /// <summary>
    /// _no matches the position in collaboNoData and collaboAnchorList. Values 0 to 8 each open an
    /// app URL taken from HouseAdManager; any other value opens nothing but still plays the button
    /// sound.
    /// </summary>
    public void ClickCollaboButton(int _no) {
        if( !IsActive() ) {
            return;
    }
        
        switch (_no) {
            case 0:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.TENNIS_ON_DESK));
                break;
            case 1:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.BASKETBALL_ON_DESK));
                break;
            case 2:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.DODGEBALL_ON_DESK));
                break;
            case 3:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.KYUDO_ON_DESK));
                break;
            case 4:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.VOLLEYBALL_ON_DESK));
                break;
            case 5:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.SWIMMING_ON_DESK));
                break;
            case 6:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.RUGBY_ON_DESK));
                break;
            case 7:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.BADOMINTON_ON_DESK));
                break;
            case 8:
                Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.SKIJUMP_ON_DESK));
                break;
    }
        
        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }
}
