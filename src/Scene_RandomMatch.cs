/*
 * Runs a random 1-on-1 match lobby. It connects to Photon, joins an open two-player room or
 * creates one, and falls back to a CPU game after CPU_CHANGE_TIME seconds. Matching and Cancel
 * switch the buttons between idle and matching, and Update counts down the timer and shows the
 * text for messageState. When two players meet, or the timer runs out, _Ready plays a message
 * sequence and sends the Ready RPC. Ready fills the static names, writes battle flags and loads
 * the game. The next OnEnable reads those flags to pick a result dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Scene_RandomMatch : Photon.PunBehaviour
{
#region 定数
	public const string DEFINE_BATTLE_HEAD = "DEFINE_BATTLE_HEAD";
	public const string DEFINE_BATTLE_RESULT_HEAD = "DEFINE_BATTLE_RESULT_HEAD";
	public const string DEFINE_BATTLE_SUCCESS_END = "DEFINE_BATTLE_SUCCESS_END";
#endregion
#region 列挙
	/// <summary>
	/// Values index messageList directly, so order matters: NONE is 0 and HORIZONTAL is 5, which
	/// matches its six entries.
	/// </summary>
	public enum MESSAGE
	{
		NONE,
		MATCHING,
		FOUND,
		NOT_FOUND,
		CPU,
		HORIZONTAL
	};
	public enum PLAYER_NUM
	{
		NONE,
		PLAYER_1,
		PLAYER_2
	};
	public enum RoomMatchState
	{
		NONE,
		MATCHING,
		ROOM,
		MAX
	};
#endregion
#region 変数
	//メッセージ
	MESSAGE messageState = MESSAGE.NONE;
#endregion
#region インスペクタ設定
	[SerializeField]
	TextMeshPro recordText;
	[SerializeField]
	HavePointDisplay havePointDisplay;
	[SerializeField]
	TextMeshPro message;
	[SerializeField]
	TextMeshPro messageCpu;
#endregion
#region パブリック変数
	/// <summary>
	/// Static fields survive the scene load, so the chosen side and both names are still set after
	/// Ready loads the game scene.
	/// </summary>
	public static PLAYER_NUM playerNum = PLAYER_NUM.NONE;
	public static string PLAYER1_NAME = "CPU區サッカーAI區0";
	public static string PLAYER2_NAME = "CPU區サッカーAI區0";
#endregion
#region プロパティ
	/// <summary>
	/// NONE means idle; any other value makes CheckButton refuse the return, reward and get-point
	/// buttons.
	/// </summary>
	private RoomMatchState roomMatchState;
	bool matchPlayer;
	/// <summary>
	/// While true, Update counts matchingTime down and then switches to a CPU match when it reaches
	/// zero.
	/// </summary>
	bool matchingFlg;
	float matchingTime;
	/// <summary>
	/// Set only once _Ready has finished its messages, so buttons stay locked while the Ready RPC
	/// and scene load run.
	/// </summary>
	bool readyFlg;
	float messageAnimeInterval;
	int messageAnimeIndex;
#endregion
#region 定数
	public static string PREF_1ON1_WIN = "PREF_1ON1_WIN";
	public static string PREF_1ON1_LOSE = "PREF_1ON1_LOSE";
	public static string PREF_1ON1_DRAW = "PREF_1ON1_DRAW";
	string PHOTON_GAME_VERSION = "v1.0";
	string ROOM_NAME = "HEAD_SOCCER";
	//1on1で使用するポイント
	public static int PLAY_POINT_1ON1 = 100;
#endregion
#region 変数
	string DefaultName = "CPU區サッカーAI區0" ;
	string playerName = string.Empty;
	bool joinLobbyFlg;
	bool cancelFlg;
	/// <summary>
	/// Debounce timer in seconds that Update counts down: 1s after starting a match, 2s after a
	/// cancel, and the match and cancel buttons do nothing while it is above zero.
	/// </summary>
	float connectInterval = 0.0f;
#endregion
#region 広告関連
	AdManager.CompleteVideoAdCallBack completeVideoAd;
	System.Action updateHavePoint;
#endregion
#region インスペクタ設定
	[SerializeField,Header("ポイント獲得ボタン")]
	tk2dButtonController getPointBtn ;
#endregion
#region 変数
	float getPointBtnUpdateTime;
#endregion
#region インスペクタ設定
	[SerializeField]
	BattleDialog_Head battleDialog;
#endregion
#region プロパティ
	public static float CPU_CHANGE_TIME = 20f;
	/// <summary>
	/// False while searching online; set back to true on timeout, which tells Ready not to read an
	/// opponent name.
	/// </summary>
	public static bool SINGLE_PLAY = true;
#endregion
#region パブリック関数
	/// <summary>
	/// Resets both names to DefaultName and playerNum to NONE on every entry, so a previous match's
	/// values never carry into a new search.
	/// </summary>
	void OnEnable()
	{
		GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.RANDOM_MATCH ) ;
		if( !SingletonCustom<AudioManager>.Instance.IsBgmPlaying( AudioManager.BGM_INDEX.MENU ) )
		{
			SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true ) ;
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MENU, true, 0f, 0.75f, 1f, 0f ) ;
		}

		//レイヤーに追加
		OpenLayer() ;
		//画面にバナー表示
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, false ) ;

		//マッチングを初期化
		InitMatching() ;
		playerNum = PLAYER_NUM.NONE ;
		PLAYER1_NAME = DefaultName ;
		PLAYER2_NAME = DefaultName ;

		UpdateRecord() ;

		havePointDisplay.UpdateDisplay() ;

		PlayerPrefs.SetInt( ResultManager_Head.SCENE_LOAD_RANDOM_MATCH, 0 ) ;

		// DEFINE_BATTLE_HEAD is 1 only after Ready has sent the player into a match. It is cleared
		// and saved here so the result dialog shows just once; result 0 gives win, 1 gives lose,
		// and any other value gives draw.
		if( PlayerPrefs.GetInt( DEFINE_BATTLE_HEAD, 0 ) == 1 )
		{
			if( PlayerPrefs.GetInt( DEFINE_BATTLE_RESULT_HEAD, 0 ) == 0 )
			{
				battleDialog.Show( BattleDialog_Head.DIALOG_TYPE.BATTLE_WIN );
			}
			else if( PlayerPrefs.GetInt( DEFINE_BATTLE_RESULT_HEAD, 0 ) == 1 )
			{
				battleDialog.Show( BattleDialog_Head.DIALOG_TYPE.BATTLE_LOSE );
			}
			else
			{
				battleDialog.Show( BattleDialog_Head.DIALOG_TYPE.BATTLE_DRAW );
			}
			PlayerPrefs.SetInt( DEFINE_BATTLE_HEAD, 0 ) ;
			PlayerPrefs.Save() ;
		}
	}
	//レイヤー戻り時
	private void LayerEnd( SceneManager.LayerCloseType _closeType )
	{
		// Runs when the current layer is closed; CheckButton blocks the return while matching or
		// getting ready.
		if( !CheckButton() ) return ;
		EndMatching() ;
		ReturnScene() ;
	}
	//クリックボタンでイベント選択へシーン遷移
	private void ReturnScene()
	{
		if( !CheckButton() ) return ;
		EndMatching() ;
		//シーン遷移
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.EVENT_SELECT , LoadingManager.FADE_TYPE.OUT, false ) ;
	}
	//レイヤーを追加しコールバックを登録する
	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd ) ;
	}
	//クリックボタンを押せるか判定
	private bool IsActive()
	{
		// True only while this screen's LayerEnd is the current close callback, so a dialog opened
		// above it makes the buttons inactive.
		return ( SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd ) ;
	}
	//戦績表示更新
	private void UpdateRecord()
	{
		int win = PlayerPrefs.GetInt( PREF_1ON1_WIN, 0 ) ;
		int lose = PlayerPrefs.GetInt( PREF_1ON1_LOSE, 0 ) ;
		int draw = PlayerPrefs.GetInt( PREF_1ON1_DRAW, 0 ) ;

		// Caps each count at nine digits for display only; the stored values are not changed.
		if( win > 999999999 ) win = 999999999 ;
		if( lose > 999999999 ) lose = 999999999 ;
		if( draw > 999999999 ) draw = 999999999 ;

		recordText.text = string.Format( "{0}勝{1}負\n{2}引き分け", win, lose, draw ) ;
	}
	//イベント選択へ戻る
	public void ClickReturnBtn()
	{
		if( !CheckButton() ) return ;
		// Disconnects before ReturnScene, which disconnects again through EndMatching; matchingFlg
		// is cleared so Update cannot start a CPU match during the transition.
		PhotonNetwork.Disconnect();
		matchingFlg = false ;
		ReturnScene() ;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON ) ;
	}
	//お得ボタン
	public void ClickRewardBtn()
	{
		if( !CheckButton() ) return ;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON ) ;
	}
	/// <summary>
	/// All three checks must pass: the layer is on top, no ready sequence is running, and
	/// roomMatchState is NONE (idle).
	/// </summary>
	public bool CheckButton()
	{
		bool check = true ;

		//表示されていなければ
		if( !IsActive() ) check = false ;
		//準備中
		if( readyFlg == true ) check = false ;
		//マッチング中
		if( roomMatchState != RoomMatchState.NONE ) check = false ;

		return check ;
	}
	//マッチング初期化
	private void InitMatching()
	{
		Matching() ;
	}
	//マッチング終了
	private void EndMatching()
	{
		// Resets the buttons, drops the Photon connection and clears the timer, message and ready
		// flags back to the idle screen.
		Matching() ;
		PhotonNetwork.Disconnect();
		matchingFlg = false ;
		messageState = MESSAGE.NONE ;
		readyFlg = false ;
	}
	//マッチングボタン
	public void ClickMatchingBtn()
	{
		if( !IsActive() ) return ;
		//連続タップ防止
 		if( connectInterval > 0 ) return ;

		//ポイントが足りなかったら
		if( GameSaveData.GetHavePoint() < PLAY_POINT_1ON1 )
		{
			OpenNotEnoughPointDialog( CompleteVideoAd, UpdateHavePoint ) ;
			return ;
		}

		joinLobbyFlg = false ;
		readyFlg = false ;
		cancelFlg = false ;
		// Cancel switches to the matching state before connecting, so CheckButton locks the other
		// buttons from this point.
		Cancel() ;
		connectInterval = 1.0f ;
		ConnectServer() ;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON ) ;
	}
	//マッチングキャンセルボタン
	public void ClickMatchingCancelBtn()
	{
		if( !IsActive() ) return ;
		if( readyFlg == true ) return ;

		// A cancel is allowed only after OnJoinedLobby, and never once an opponent is found,
		// because then the room flow has already started.
		if( joinLobbyFlg == false ) return ;

		//連続タップ防止
 		if( connectInterval > 0 ) return ;

		if( messageState == MESSAGE.FOUND ) return;
		if( matchPlayer ) return;
		// cancelFlg is polled by _Ready between waits; on a cancel it stops at the idle message.
		cancelFlg = true;
		connectInterval = 2.0f ;
		EndMatching() ;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON ) ;
	}
	//マッチング画面の初期化
	private void Matching()
	{
		roomMatchState = RoomMatchState.NONE ;
		matchBtn.SetActive( true ) ;
		cancelBtn.SetActive( false ) ;
	}
	//キャンセル画面の切り替え
	private void Cancel()
	{
		roomMatchState = RoomMatchState.MATCHING ;
		matchBtn.SetActive( false ) ;
		cancelBtn.SetActive( true ) ;
	}
	//勝利数＋
	public void ClickDebug()
	{
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON ) ;
		// Adds 10 wins per press and redraws the record at once.
		int win = PlayerPrefs.GetInt( PREF_1ON1_WIN, 0 ) ;
		win += 10 ;
		PlayerPrefs.SetInt( PREF_1ON1_WIN, win ) ;
		UpdateRecord() ;
	}
	//マッチング画面のボタン配置
	[SerializeField,Header("○マッチング画面 ----------")]
	GameObject matchBtn ;
	[SerializeField]
	GameObject cancelBtn ;

	//テキスト
	private string[] messageList = { "開始ボタンを押すと始まります",
										"マッチング中です...",
										"対戦相手が見つかりました",
										"相手が見つかりませんでした",
										"CPUとマッチングします",
										"画面を横向きにしてください" } ;

	// Use this for initialization
	void Start ()
	{
		getPointBtn.TextureName = "btn_pointget" ;
	}

	// Update is called once per frame
	void Update()
	{
		//マッチング状態なら
		if( matchingFlg == true )
		{
			// With CPU_CHANGE_TIME of 20, this takes about 20 seconds of frames; at zero the room
			// is closed and hidden so nobody can join, and the player becomes PLAYER_1 against the
			// CPU.
			if( matchingTime > 0 )
			{
				matchingTime -= Time.deltaTime;
			}
			else
			{
				SINGLE_PLAY = true;
				if( PhotonNetwork.room != null )
				{
					PhotonNetwork.room.IsOpen = false;
					PhotonNetwork.room.IsVisible = false;
				}
				playerNum = PLAYER_NUM.PLAYER_1;
				matchingFlg = false;
				messageState = MESSAGE.NOT_FOUND;
				// _Ready sees NOT_FOUND and adds the CPU notice step before the landscape prompt.
				StartCoroutine(_Ready());
			}


		}
		if( connectInterval > 0 )
		{
			connectInterval -= Time.deltaTime ;
		}
		else
		{
			connectInterval = 0 ;
		}

		// Cast to an index into messageList, so every MESSAGE value needs a matching entry.
		string mes = messageList[(int)messageState];
		//マッチング中なら
		if(  messageState == MESSAGE.MATCHING )
		{
			switch( messageAnimeIndex )
			{
				case 0:mes = "マッチング中です";break;
				case 1:mes = "マッチング中です.";break;
				case 2:mes = "マッチング中です..";break;
				case 3:mes = "マッチング中です...";break;
			}

			// The dot count moves every 0.5s through 0, 1, 2, 3 and back to 0, giving a two-second
			// cycle.
			if( messageAnimeInterval < 0.5f )
			{
				messageAnimeInterval += Time.deltaTime ;
			}
			else
			{
				messageAnimeInterval = 0 ;
				messageAnimeIndex += 1 ;
				if( messageAnimeIndex > 3 )
				{
					messageAnimeIndex = 0 ;
				}
			}
			//CPUへの切り替え表示
			if( !messageCpu.gameObject.GetActive() )
			{
				messageCpu.gameObject.SetActive( true ) ;
			}
			if( message.gameObject.GetActive() )
			{
				message.gameObject.SetActive( false ) ;
			}
			messageCpu.text = ( mes ) ;
		}
		else
		{
			if( messageCpu.gameObject.GetActive() )
			{
				messageCpu.gameObject.SetActive( false ) ;
			}
			if( !message.gameObject.GetActive() )
			{
				message.gameObject.SetActive( true ) ;
			}
			message.text = ( mes ) ;
		}
	}
#endregion
#region オリジナル関数
#region オンライン通信関係
	//サーバー接続
	void ConnectServer()
	{
		PhotonNetwork.ConnectUsingSettings(PHOTON_GAME_VERSION);
		PhotonNetwork.sendRate = 60;
		PhotonNetwork.sendRateOnSerialize = 60;
		//タイムアウト関係
		PhotonNetwork.BackgroundTimeout = 60f;

		//タイマーを初期化
		SINGLE_PLAY = false;
		// Starts the 20-second countdown that Update checks, and matchingFlg turns it on.
		matchingTime = CPU_CHANGE_TIME;

		matchingFlg = true;
		matchPlayer = false;
		messageState = MESSAGE.MATCHING;

		int uniformNo = 0;
		// Uses the uniform number of the first of four own slots marked for national expedition,
		// and stays 0 if no slot is marked.
		for( int i = 0; i < 4; i++ )
		{
			if( SchoolData.IsUseNationalExpedition( i, SchoolData.DataType.OWN ) )
			{
				uniformNo = SchoolData.GetUniformNo( i, SchoolData.DataType.OWN );
				break;
			}
		}

		// The network name joins the profile's school name, an achievement phrase built from three
		// PlayerPrefs indices, and the uniform number, separated by the same character as
		// DefaultName. Ready later splits it into PLAYER1_NAME or PLAYER2_NAME.
		playerName = SchoolData.GetSchoolData( 0, SchoolData.DataType.NETWORK_PROFILE ).schoolName + "區" +
					OnlineUserData.AchiveList[ PlayerPrefs.GetInt( "PREF_TEMP_ACHIEVE_1", 1 ), 0] +
					OnlineUserData.AchiveLinkList[PlayerPrefs.GetInt( "PREF_TEMP_ACHIEVE_LINK", 0 )] +
					OnlineUserData.AchiveList[ PlayerPrefs.GetInt( "PREF_TEMP_ACHIEVE_2", 0 ), 0] +
					"區" + uniformNo;
		PhotonNetwork.playerName = playerName ;
	}

	//ロビーに参加完了した時に呼ばれるコールバック
	public override void OnJoinedLobby()
	{
		// Setting this flag enables the cancel button.
		joinLobbyFlg = true ;
		Debug.Log("サーバーに接続完了！");
	}

	//ロビーに参加した時に誰かがルームを作った場合に呼ばれるコールバック
	public override void OnReceivedRoomListUpdate()
	{
		string findKey = string.Empty ;
		int findCount = 0 ;

		// Skips closed, hidden and full rooms. If several rooms qualify, findKey holds the last
		// one in the list.
		RoomInfo[] list = PhotonNetwork.GetRoomList() ;
		foreach( RoomInfo find in list )
		{
			//無効なら次へ
			if( !find.IsOpen ) continue ;
			//無効なら次へ
			if( !find.IsVisible ) continue ;
			//満室なら次へ
			if( find.PlayerCount == 2 ) continue ;
			//入室キーを検索
			findKey = find.Name ;

			findCount++;
		}
		//見つからなければ作る
		if( findCount == 0 )
		{
			RoomOptions options = new RoomOptions();
			options.MaxPlayers = 2;
			//ルームを作る
			PhotonNetwork.CreateRoom( ROOM_NAME + PhotonNetwork.time, options, TypedLobby.Default);
		}
		//あれば入る
		else
		{
			//ルームに入る
			PhotonNetwork.JoinRoom( findKey ) ;
		}
	}

	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		// Returns to the idle screen, with the match button shown and the timer stopped.
		Debug.Log("DisconnectCause cause");
		Matching() ;
		matchingFlg = false ;
		messageState = MESSAGE.NONE ;
	}

	//ルーム作成に成功した時に呼ばれるコールバック
	public override void OnCreatedRoom ()
	{
		Debug.Log ("部屋の作成に成功！");
	}

	//ルーム作成に失敗した時に呼ばれるコールバック
	public override void OnPhotonCreateRoomFailed (object[] codeMessage)
	{
		Debug.Log ("部屋の作成に失敗！");
		Debug.Log (codeMessage [1].ToString ());
		// Both create and join failures reset to idle, disconnect, and show an error dialog.
		Matching() ;
		PhotonNetwork.Disconnect();
		matchingFlg = false ;
		readyFlg = false ;
		messageState = MESSAGE.NONE ;
		SingletonCustom<DM>.Instance.OpenDialog( new object[]{ DM.PARAM_LIST.DIALOG_TEXT, "入室に失敗しました" }) ;
	}

	//ルーム入室に成功した時に呼ばれるコールバック
	public override void OnJoinedRoom ()
	{
		roomMatchState = RoomMatchState.ROOM ;
		Debug.Log ("入室に成功！");
		//ホストなら
		if( PhotonNetwork.isMasterClient )
		{
			playerNum = PLAYER_NUM.PLAYER_1 ;
		}
		else
		{
			playerNum = PLAYER_NUM.PLAYER_2 ;
		}

		// Only the joiner reaches this with two players. It runs _ReadyWait, which only shows the
		// landscape prompt, and waits for the master's Ready RPC to start the game.
		if( PhotonNetwork.room.PlayerCount >= 2 )
		{
			//サーバーに接続対象が揃った
			messageState = MESSAGE.FOUND ;
			matchPlayer = true ;
			matchingFlg = false ;
			StartCoroutine( _ReadyWait() ) ;
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_RARE_AURA ) ;
		}
	}

	//ルーム入室に失敗した時に呼ばれるコールバック
	public override void OnPhotonJoinRoomFailed (object[] codeMessage)
	{
		Debug.Log ("入室に失敗！");
		Debug.Log (codeMessage [1].ToString ());
		Matching() ;
		PhotonNetwork.Disconnect();
		matchingFlg = false ;
		readyFlg = false ;
		messageState = MESSAGE.NONE ;
		SingletonCustom<DM>.Instance.OpenDialog( new object[]{ DM.PARAM_LIST.DIALOG_TEXT, "入室に失敗しました" }) ;
	}

	//マスターでは無いプレイヤーが入ってきた時に実行されるコールバック
	public override void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
	{
		Debug.Log ("部屋の人数に変化が・・・:現在" + PhotonNetwork.room.PlayerCount + "人" );

		if (PhotonNetwork.room.PlayerCount >= 2) {
			Debug.Log ("揃ったよ！");

			//マッチングを終了
			PhotonNetwork.room.IsOpen = false;
			PhotonNetwork.room.IsVisible = false;
			StartCoroutine ( _Ready() );
			messageState = MESSAGE.FOUND ;
			matchPlayer = true ;
			matchingFlg = false ;
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_RARE_AURA ) ;
		}
	}

	/// <summary>
	/// Shows found or not-found, then the CPU notice, then the rotate-to-landscape prompt, each for
	/// 2s, and then broadcasts Ready. cancelFlg is checked between steps, and a cancel ends it there.
	/// </summary>
	IEnumerator _Ready() {
		//キャンセルしたか
		if( cancelFlg )
		{
			messageState = MESSAGE.NONE;
			yield break;
		}
		yield return new WaitForSeconds(2);
		//キャンセルしたか
		if( cancelFlg )
		{
			messageState = MESSAGE.NONE;
			yield break;
		}
		if(messageState ==  MESSAGE.NOT_FOUND)
		{
			messageState = MESSAGE.CPU;
			yield return new WaitForSeconds(2);
			//キャンセルしたか
			if( cancelFlg )
			{
				messageState = MESSAGE.NONE;
				yield break;
			}
		}
		//横向き確認
		{
			messageState = MESSAGE.HORIZONTAL;
			yield return new WaitForSeconds(2);
		}

		//キャンセルしたか
		if( cancelFlg )
		{
			messageState = MESSAGE.NONE;
			yield break;
		}

		readyFlg = true;
		// If the connection dropped during the waits, the ready state is undone and no RPC is
		// sent. A cancel leaves messageState at NONE, which also stops the RPC.
		if (PhotonNetwork.connectionState != ConnectionState.Connected && PhotonNetwork.connectionState != ConnectionState.Connecting) {
			readyFlg = false;
			messageState = MESSAGE.NONE;
			yield return null;
		}
		else if( messageState != MESSAGE.NONE )
		{
			photonView.RPC ("Ready", PhotonTargets.All);
		}
	}
	IEnumerator _ReadyWait()
	{
		yield return	new WaitForSeconds(2);
		messageState = MESSAGE.HORIZONTAL;
	}

	//見つかったら
	[PunRPC]
	public void Ready ()
	{
		Debug.Log ("揃った通知がきました！ゲーム画面へ移動します");
		// Takes the side from master status again, because the RPC runs on both clients.
		if (PhotonNetwork.isMasterClient) {
			playerNum = PLAYER_NUM.PLAYER_1 ;
		}
		else {
			playerNum = PLAYER_NUM.PLAYER_2 ;
		}
		if( playerNum == PLAYER_NUM.PLAYER_1 )
		{
			PLAYER1_NAME = playerName;
			// In a CPU match there is no other player, so the opponent keeps DefaultName from
			// OnEnable.
			if (!SINGLE_PLAY)
				PLAYER2_NAME = PhotonNetwork.otherPlayers [0].NickName;
		}
		else
		{
			if (!SINGLE_PLAY)
				PLAYER1_NAME = PhotonNetwork.otherPlayers [0].NickName;
			PLAYER2_NAME = playerName;
		}

		//バナーを非表示
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, false ) ;

		HeadSoccerManager.ONLINE_MODE = true;

		PlayerPrefs.SetInt( DEFINE_BATTLE_HEAD, 1 ) ;
		// The result is stored as 1 (lose) before the match, so OnEnable shows the lose dialog on
		// return unless this key is rewritten.
		PlayerPrefs.SetInt( DEFINE_BATTLE_RESULT_HEAD, 1 ) ;
		PlayerPrefs.SetInt( DEFINE_BATTLE_SUCCESS_END, 1 ) ;
		PlayerPrefs.Save() ;

		PhotonNetwork.LoadLevel ("HeadSoccer");
	}

	//試合結果保存
	// 0 = WIN
	// 1 = LOSE
	// 2 = DRAW
	public enum RESULT
	{
		WIN,
		LOSE,
		DRAW
	};
	/// <summary>
	/// Adds 1 to the counter for the given result. The stored count is not capped; only
	/// UpdateRecord caps what is shown.
	/// </summary>
	public static void Result( RESULT _result )
	{
		int count = 0 ;
		switch( _result )
		{
		case RESULT.WIN:
			count = PlayerPrefs.GetInt( PREF_1ON1_WIN, 0 ) ;
			count += 1 ;
			PlayerPrefs.SetInt( PREF_1ON1_WIN, count ) ;
			break ;
		case RESULT.LOSE:
			count = PlayerPrefs.GetInt( PREF_1ON1_LOSE, 0 ) ;
			count += 1 ;
			PlayerPrefs.SetInt( PREF_1ON1_LOSE, count ) ;
			break ;
		case RESULT.DRAW:
			count = PlayerPrefs.GetInt( PREF_1ON1_DRAW, 0 ) ;
			count += 1 ;
			PlayerPrefs.SetInt( PREF_1ON1_DRAW, count ) ;
			break ;
		}
	}
#endregion
#region 広告関連
	/// <summary>
	/// Keeps the callbacks for the Yes handlers. Android offers free points through GetPoint, other
	/// platforms offer a video ad if one can play, and otherwise only a notice appears.
	/// </summary>
	public void OpenNotEnoughPointDialog( AdManager.CompleteVideoAdCallBack _completeVideoAd, System.Action _updateHavePoint )
	{
		completeVideoAd		= _completeVideoAd ;
		updateHavePoint		= _updateHavePoint ;

		//Android版なら
		if( AdManager.Instance.IsAndroid() )
		{
			SingletonCustom<DM>.Instance.OpenDialog( new object[]{ DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + System.Environment.NewLine + "無料でポイントを" + System.Environment.NewLine + "獲得しますか？",
															DM.PARAM_LIST.BUTTON_TEXT,	DM.List( new string[]{ "はい", "いいえ" } ),
															DM.PARAM_LIST.CALL_BACK,	DM.List( new System.Action[]{ OnNotEnoughPointDialogYes, null } ) } ) ;
		}
		//動画広告が再生可能なら
		else if( AdManager.Instance.IsCanPlayVideoAds( false ) )
		{
			SingletonCustom<DM>.Instance.OpenDialog( new object[]{ DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + System.Environment.NewLine + "動画を見てポイントを" + System.Environment.NewLine + "獲得しますか？",
															DM.PARAM_LIST.BUTTON_TEXT,	DM.List( new string[]{ "はい", "いいえ" } ),
															DM.PARAM_LIST.CALL_BACK,	DM.List( new System.Action[]{ PlayVideoAd, null } ) } ) ;
		}
		else
		{
			SingletonCustom<DM>.Instance.OpenDialog( new object[]{ DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" } ) ;
		}
	}
	//「ポイントが足りません　はい」
	public void OnNotEnoughPointDialogYes()
	{
		GetPoint( completeVideoAd, updateHavePoint ) ;
	}
	private void PlayVideoAd()
	{
		AdManager.Instance.PlayVideoAds( completeVideoAd, false ) ;
	}
	private void CompleteVideoAd( bool _success )
	{
		// A finished ad adds 100 points, refreshes the display and plays the point effect; a
		// failure only logs.
		if( _success )
		{
			//ポイントプレゼント
			GameSaveData.AddHavePoint( 100, true ) ;
			//所持ポイント表示更新
			havePointDisplay.UpdateDisplay() ;
			//ポイント獲得演出再生開始
			SingletonCustom<PointGetProduction>.Instance.Play( 100, false, null, 0, true ) ;
			Debug.Log( "視聴成功" ) ;
		}
		else
		{
			Debug.Log( "視聴失敗" ) ;
		}
	}
	//ポイント獲得ボタンを押した時
	public void ClickGetPointBtn()
	{
		if( !CheckButton() ) return ;

		GetPoint( CompleteVideoAd, UpdateHavePoint ) ;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON ) ;
	}
	//ポイント獲得ダイアログオープン
	public void GetPoint( AdManager.CompleteVideoAdCallBack _completeVideoAd, System.Action _updateHavePoint )
	{
		completeVideoAd		= _completeVideoAd ;
		updateHavePoint		= _updateHavePoint ;
		// Passes only the display-refresh callback on; completeVideoAd is kept in the field for
		// PlayVideoAd.
		SingletonCustom<PointGetManager>.Instance.OpenDialog( _updateHavePoint ) ;
	}
	//所持ポイント表示更新
	public void UpdateHavePoint()
	{
		Debug.Log( "所持ポイント表示更新" ) ;
		havePointDisplay.UpdateDisplay() ;
	}
#endregion
#region プライベート関数
	bool IsBtnActive()
	{
		// Same result as IsActive.
		return IsActive() ;
	}
#endregion
#endregion
}
