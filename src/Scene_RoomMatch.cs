/*
 * Runs a two-player private room lobby on Photon PUN with select, create and join panels. Creating
 * generates a six-digit room ID and connects; once the lobby is joined, OnJoinedLobby creates that
 * room or joins the typed ID, depending on roomMatchType. When a second player enters, the client
 * already in the room takes PLAYER_1 and sends the Ready RPC to everyone. Ready gives PLAYER_2 to
 * any client still unassigned, hands the number to Scene_RandomMatch and loads the match level.
 * Buttons act only while this screen's close callback is on top of the SceneManager stack, and the
 * back key leads to the title through LayerEnd.
 */
using UnityEngine;
using TMPro;
using System.Text;
using System;
using System.Security.Cryptography;

/// <summary>
/// 対戦用のシーン
/// </summary>

/// <summary>
/// シーンが切り変わった時の流れ
/// 両者が同じシーンをロードしている
/// 先どちらかがシーンを変更したら、そのシーンが全員に適用される
/// 片方がシーンを変更して片方が変更しなかった場合、双方変更になる
/// つまり、段階的に行われていくものは片方が先にいって片方がまだの中段の位置にいる状態がおきるため、スタートにあたる開始を合流地点で設ける
/// </summary>

public class Scene_RoomMatch : Photon.PunBehaviour
{
    /// <summary> デバッグ用のシングルプレイ設定 </summary>
    [SerializeField] bool DEBUG_SINGLE_PLAY = false;

    /// <summary> 対戦タイプ </summary>
    public enum RoomMatchType
    {
        /// <summary>
        /// The current panel; OnJoinedLobby reads it to choose between creating and joining, and
        /// does neither for SELECT.
        /// </summary>
        SELECT, CREATE, JOIN,
        MAX,
    }

    RoomMatchType roomMatchType = RoomMatchType.SELECT;

    /// <summary>
    /// プレイヤーナンバー
    /// 入室した際、プレイヤー1と2を判別するために使用
    /// </summary>
	public enum PlayerNum
    {
        /// <summary>
        /// The underlying values 0, 1 and 2 are what Ready casts into Scene_RandomMatch.PLAYER_NUM,
        /// so the cast maps by position.
        /// </summary>
        NONE, PLAYER_1, PLAYER_2
    }

    /// <summary> プレイヤーナンバー </summary>
    public static PlayerNum playerNum = PlayerNum.NONE;

    // ゲームのバージョン
    string PHOTON_GAME_VERSION = "v1.0";

    // セレクト画面
    [SerializeField]
    [Header("○セレクト画面 ----------")]
    GameObject SelectObject;

    // クリエイト画面
    [SerializeField]
    [Header("○クリエイト画面 ----------")]
    GameObject CreateObject;

    // ルームID
    [SerializeField] [Header("ルームID")] TextMeshPro roomId;

    // ジョイン画面
    [SerializeField]
    [Header("○ジョイン画面 ----------")]
    GameObject JoinObject;

    // ID入力用
    [SerializeField] [Header("ID入力用")] InputFieldCustom idInput;
    
    /// <summary> デフォルト用のIDの値 </summary>
    string DEFAULT_ID = "------";

    /// <summary> 作成したID </summary>
    string createdId = string.Empty;

    /// <summary>
    /// 有効判定
    /// </summary>
    /// <returns> 有効か </returns>
    bool IsActive()
    {
        // Delegate equality holds only when the newest registered callback is this instance's
        // LayerEnd, so a dialog or any other layer pushed on top blocks every button here.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    #region 呼出処理

    /// <summary>
    /// 呼出処理
    /// </summary>
    private void OnEnable()
    {
        // Starts the menu BGM only if it is not already playing, so moving between menus does not
        // restart the track.
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0f, 0.75f, 1f, 0f);
        }

        // Pushed during OnEnable; SceneManager.LoadScene clears the stack before activating the
        // scene, so this becomes the top entry.
        OpenLayer();
        AdManager.Instance.ShowFullScreen();
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

        InitSelect();

        CreateObject.SetActive(false);
        JoinObject.SetActive(false);
        // The static number survives level loads, so it is reset on each entry; a leftover value
        // would make Ready skip the PLAYER_2 assignment.
        playerNum = PlayerNum.NONE;
    }

    /// <summary>
    /// レイヤー終了
    /// </summary>
    /// <param name="_closeType"> クローズしたタイプ </param>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // Ignores the close type and goes to the title without popping the callback; LoadScene
        // clears the stack when the title is loaded.
        ReturnScene();
    }

    /// <summary>
    /// 前の画面へ戻る
    /// </summary>
    private void ReturnScene()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
    }

    /// <summary>
    /// レイヤーを開く
    /// </summary>
    private void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    #endregion

    #region ボタン処理

    /// <summary>
    /// タイトルに戻るボタン処理
    /// </summary>
    public void ClickTitleBtn()
    {
        if (!IsActive())
        {
            return;
        }

        // サーバー切断
        PhotonNetwork.Disconnect();

        // Runs after the disconnect; NextScene drops the request if a fade is already running.
        ReturnScene();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    #endregion
    
    #region セレクト画面

    /// <summary>
    /// セレクト画面を初期化
    /// </summary>
    private void InitSelect()
    {
        roomMatchType = RoomMatchType.SELECT;

        SelectObject.SetActive(true);
    }

    /// <summary>
    /// セレクト画面を終了
    /// </summary>
    private void EndSelect()
    {
        SelectObject.SetActive(false);
    }

    /// <summary>
    /// 作成ボタン処理
    /// </summary>
    public void ClickSelectCreateBtn()
    {
        if (!IsActive())
        {
            return;
        }

        EndSelect();
        InitCreate();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 参加ボタン処理
    /// </summary>
    public void ClickSelectJoinBtn()
    {
        if (!IsActive())
        {
            return;
        }

        EndSelect();
        InitJoin();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// デバッグ用のソロプレイボタン処理
    /// </summary>
    public void ClickDebugSolo()
    {
        // Loads the match level without setting ONLINE_MODE or playerNum.
        PhotonNetwork.LoadLevel("HeadSoccer");
    }

    #endregion

    #region クリエイト画面

    /// <summary>
    /// クリエイト画面を初期化
    /// </summary>
    private void InitCreate()
    {
        roomMatchType = RoomMatchType.CREATE;

        CreateObject.SetActive(true);

        // ID作成
        createdId = GenerateId();
        // The displayed ID is the same string later passed to CreateRoom, so the other player must
        // type exactly these six digits.
        roomId.text = createdId;

        // サーバに接続
        ConnectServer();
    }

    /// <summary>
    /// クリエイト画面を終了
    /// </summary>
    private void EndCreate()
    {
        CreateObject.SetActive(false);
        // Disconnects from Photon, leaving any room this client had created or joined.
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// クリエイト画面での戻るボタン処理
    /// </summary>
    public void ClickReturnBtn_Create()
    {
        if (!IsActive())
        {
            return;
        }

        // The select panel is shown before the disconnect.
        InitSelect();
        EndCreate();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    #endregion

    #region ジョイン画面

    /// <summary>
    /// ジョイン画面を初期化
    /// </summary>
    private void InitJoin()
    {
        roomMatchType = RoomMatchType.JOIN;

        JoinObject.SetActive(true);

        // Placeholder text that OnInputStart clears once editing begins, so an untouched field
        // still reads DEFAULT_ID.
        idInput.Text = DEFAULT_ID;
        idInput.OnInputStart = OnInputStart;
    }

    /// <summary>
    /// ジョイン画面を終了
    /// </summary>
    private void EndJoin()
    {
        JoinObject.SetActive(false);
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// 入力開始時の処理
    /// </summary>
    public void OnInputStart()
    {
        idInput.Text = string.Empty;
    }

    /// <summary>
    /// ジョイン画面での参加ボタン処理
    /// </summary>
    public void ClickJoinBtn()
    {
        if (!IsActive())
        {
            return;
        }
        
        // Connecting is asynchronous; the actual join happens in OnJoinedLobby, using the field
        // text at that moment.
        ConnectServer();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ジョイン画面での戻るボタン処理
    /// </summary>
    public void ClickReturnBtn_Join()
    {
        if (!IsActive())
        {
            return;
        }

        InitSelect();
        EndJoin();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    #endregion

    #region サーバ通信
    /// <summary>
    /// サーバへ接続
    /// </summary>
    void ConnectServer()
    {
        PhotonNetwork.ConnectUsingSettings(PHOTON_GAME_VERSION);

        // 通信量を多くして二人の通信の時間をなるべく同期させる
        PhotonNetwork.sendRate = 60;
        // Both rates are set to 60 per second to keep the two clients closer in time; they are set
        // after the connect call and apply to the whole client.
        PhotonNetwork.sendRateOnSerialize = 60;
    }

    /// <summary>
    /// サーバ接続完了時の処理
    /// </summary>
    public override void OnJoinedLobby()
    {
        Debug.Log("サーバーに接続完了！");

        // 作成なら部屋を作る
        // 参加なら部屋に入る
        if (roomMatchType == RoomMatchType.CREATE)
        {
            // createdId doubles as the Photon room name.
            PhotonNetwork.CreateRoom(createdId);
        }
        if (roomMatchType == RoomMatchType.JOIN)
        {
            string id = idInput.Text;
            // An untouched field falls back to joining the room named "000000".
            if (id == DEFAULT_ID) { id = "000000"; }

            PhotonNetwork.JoinRoom(id);
        }
    }

    /// <summary>
    /// サーバ接続失敗時の処理
    /// </summary>
    /// <param name="cause"></param>
    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("DisconnectCause cause");
    }

    /// <summary>
    /// 部屋を作った時の処理
    /// </summary>
    public override void OnCreatedRoom()
    {
        Debug.Log("部屋の作成に成功！");
    }

    /// <summary>
    /// 部屋の作成失敗時の処理
    /// 切断する
    /// codeMessage[0] にはエラーコードが入っている。
    /// codeMessage[1] には、エラーメッセージが入っています。
    /// </summary>
    /// <param name="codeMessage"></param>
    public override void OnPhotonCreateRoomFailed(object[] codeMessage)
    {
        Debug.Log("部屋の作成に失敗！");

        // Index 1 holds the error message; after the disconnect the create panel stays open, with
        // the client no longer connected.
        Debug.Log(codeMessage[1].ToString());

        // 切断する
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// ルームへの入室に成功したときの処理
    /// </summary>
    public override void OnJoinedRoom()
    {
        Debug.Log("入室に成功！");

        // Debug single play starts right away, without waiting for a second player.
        if (DEBUG_SINGLE_PLAY)
        {
            playerNum = PlayerNum.PLAYER_1;

            // 強制開始
            photonView.RPC("Ready", PhotonTargets.All);
        }
    }

    /// <summary>
    /// ルームへの入室に失敗したときの処理
    /// </summary>
    /// <param name="codeMessage"></param>
    public override void OnPhotonJoinRoomFailed(object[] codeMessage)
    {
        Debug.Log("入室に失敗！");

        // Same message index as the create failure; the dialog tells the user the ID is wrong, and
        // pressing join again reconnects.
        Debug.Log(codeMessage[1].ToString());

        // 切断する
        PhotonNetwork.Disconnect();

        // ダイアログ表示
        SingletonCustom<DM>.Instance.OpenDialog(new object[] { DM.PARAM_LIST.DIALOG_TEXT, "IDが間違っています！" });
    }

    /// <summary>
    /// プレイヤーが入室した時の処理
    /// </summary>
    /// <param name="newPlayer"></param>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // 相手がマスタークライアントの場合
        if (PhotonNetwork.isMasterClient)
        {
        }

        // ゲーム開始したかチェックする
        Debug.Log("部屋の人数に変化が・・・:現在" + PhotonNetwork.room.PlayerCount + "人");
          
        // Photon raises this callback on clients already in the room, so the creator is the one
        // that takes PLAYER_1 here, while the joining client stays NONE until Ready.
        if(PhotonNetwork.room.PlayerCount >= 2)
        {
            Debug.Log("揃ったよ！");

            playerNum = PlayerNum.PLAYER_1;

            // PhotonTargets.All runs Ready locally as well as on the other client.
            photonView.RPC("Ready", PhotonTargets.All);
        }
    }
    #endregion

    /// <summary>
    /// ゲーム開始のRPC
    /// </summary>
    [PunRPC]
    public void Ready()
    {
        Debug.Log("揃った通知がきました！ゲーム画面へ移動します");

        // Only a client still at NONE becomes PLAYER_2, so the sender keeps PLAYER_1. For example,
        // the host sets PLAYER_1 and sends, and the joiner receives the RPC at NONE and becomes
        // PLAYER_2.
        if(playerNum == PlayerNum.NONE)
        {
            playerNum = PlayerNum.PLAYER_2;
        }
        // The match reads the random match's number.
        Scene_RandomMatch.playerNum = (Scene_RandomMatch.PLAYER_NUM)playerNum;

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        
        HeadSoccerManager.ONLINE_MODE = true;
        // ONLINE_MODE is set before the load, so the match level starts in online mode.
        PhotonNetwork.LoadLevel("HeadSoccer");
    }

    /// <summary>
    /// IDを生成する
    /// </summary>
    /// <returns></returns>
    static string GenerateId()
    {
        // 生成する文字列の長さ
        int stringLength = 6;

        // 生成する文字列に含める文字セット
        const string useCharacters = "0123456789"; //全ての0～9

        // 推測されないよう、暗号論的乱数生成器のインスタンスを作成
        RandomNumberGenerator random = new RNGCryptoServiceProvider();

        // 指定した文字列長の途中結果を格納するためのクラス
        StringBuilder stringBuilder = new StringBuilder(stringLength);

        // 指定した文字列長となるまでループ
        for (int i = 0; i < stringLength; i++)
        {
            // ランダムインスタンスから生成した値が、useCharacters文字列の範囲内となるよう制限
            int nextCharacterIndex = NextIndex(random, useCharacters.Length);

            // 上記で算出した値を使い、検索対象文字列からランダムで1文字取得し、格納
            char nextCharacter = useCharacters[nextCharacterIndex];

            // 生成中の文字列に結果を格納
            stringBuilder.Append(nextCharacter);
        }

        // Releases the crypto provider once all six characters have been drawn.
        random.Dispose();

        // Six characters, each a digit with leading zeros kept, give 10^6 possible IDs.
        return stringBuilder.ToString();
    }

    /// <summary>
    /// 0以上max未満の値を偏りなく取得する
    /// </summary>
    static int NextIndex(RandomNumberGenerator rng, int max)
    {
        byte[] buffer = new byte[1];
        // Rejection sampling: limit is the largest multiple of max that does not exceed 256. For
        // max 10, limit is 250, so bytes 250 to 255 are drawn again and each digit comes from
        // exactly 25 byte values. max must be positive; 0 throws DivideByZeroException on the
        // modulo.
        int limit = 256 - (256 % max);
        do
        {
            rng.GetBytes(buffer);
        } while (buffer[0] >= limit);
        // Any accepted byte below limit maps evenly onto 0 to max-1.
        return buffer[0] % max;
    }
}
