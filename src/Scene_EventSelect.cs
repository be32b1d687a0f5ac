/*
 * Runs the event selection screen. OnEnable starts the menu BGM if it is not already playing,
 * registers LayerEnd as the current layer's close callback, shows a full-screen ad, then the
 * tournament status, then a banner. Button handlers act only while that callback is still the
 * current one, so input is ignored once another layer takes over. Event buttons set the main game
 * mode and load the matching scene. Two of them first need a sign-up flag in PlayerPrefs.
 */
using System;
using UnityEngine;
using TMPro;

/// <summary>
/// イベント選択画面動作スクリプト
/// </summary>
public class Scene_EventSelect : MonoBehaviour
{
    /// <summary>
    /// トーナメント開催状況情報
    /// </summary>
    [SerializeField, Header("トーナメント情報")]
    private GameObject[] tournamentDataObj;
	/// <summary>
	/// 情報テキスト
	/// </summary>
	[SerializeField, Header("情報テキスト")]
	private TextMeshPro[] jointText;

	#region 標準処理
	// ----------------------------------------------------------

	/// <summary>
	/// オブジェクトが有効になった際の処理
	/// </summary>
	private void OnEnable()
	{     
        // BGMの再生(まだ再生されてなかったら)
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU))
        {
            // Any playing BGM is stopped, using MAX_NUM as the index, before the menu track fades
            // in.
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            // (通常フェードIN)
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0.0f, 0.75f, 1.0f, 0.0f);
        }

        // レイヤー開く
        OpenLayer();

        AdManager.Instance.ShowFullScreen(0);   // フルスクリーン広告表示
        // トーナメント情報表示
        ShowTournamentData();
        // 広告表示
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

	// ----------------------------------------------------------
	#endregion

	#region レイヤー
	// ----------------------------------------------------------

	/// <summary>
	/// レイヤーの終了
	/// </summary>
	/// <param name="_closeType">閉じる方法</param>
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // 戻る
        ReturnScene();
    }

    /// <summary>
    /// レイヤーを開く時に呼ぶ処理
    /// </summary>
    private void OpenLayer()
    {
        // Closing this layer through SceneManager calls LayerEnd, which goes back to the title.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// アクティブか
    /// </summary>
    /// <returns>アクティブか</returns>
    private bool IsActive()
    {
        // Delegate equality compares target and method, so this is true only while this instance's
        // LayerEnd is the current callback.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

	// ----------------------------------------------------------
	#endregion

	/// <summary>
	/// トーナメント情報表示
	/// </summary>
	private void ShowTournamentData()
	{
        // There are three states: participating, being held, or a countdown. Object 0 serves the
        // first two and object 1 the countdown, and only one is ever active.
        if (GameSaveData.IsTournamentPt())
        {
            jointText[0].text = "参加中";
            tournamentDataObj[0].SetActive(true);
            tournamentDataObj[1].SetActive(false);
        }
        else if (GameSaveData.CheckNeedTournamentOpponent(SingletonCustom<NiftyNetwork>.Instance.GetClock()) != GameSaveData.TournamentType.MAX)
        {
            // MAX from the opponent check means no tournament applies now, so any other value
            // counts as being held.
            jointText[0].text = "開催中";
            tournamentDataObj[0].SetActive(true);
            tournamentDataObj[1].SetActive(false);
        }
        else
        {
            // This writes text 1 rather than text 0, because the countdown lives on the second
            // object.
            jointText[1].text = "開催まであと " + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + " 日";
            tournamentDataObj[0].SetActive(false);
            tournamentDataObj[1].SetActive(true);
        }
	}

	/// <summary>
	/// イベントボタンクリック
	/// </summary>
	/// <param name="_eventNo">イベント番号</param>
	public void ClickEventBtn(int _eventNo)
    {
        // アクティブでない
        if (!IsActive())
        {
            return;
        }

        // Numbers 0 to 2 pick an event. Any other number changes nothing but still plays the click
        // sound below.
        switch (_eventNo)
        {
            // フレンド対戦
            case 0:
                // The ranking category is stored in PlayerPrefs before the scene change.
                PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", (int)PlayerRankingListLayer.PlayerRankingCategory.NORMAL_100_RANKING);
                GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.NETWORK);
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT, false, 0.0f);
                break;
			// 全国遠征
			case 1:
				// Cases 1 and 2 go ahead only when the sign-up flag is nonzero. Otherwise a dialog
				// appears and the screen stays.
				if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
				{
					// DM表示
					SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "全国遠征でプロフィールを" + System.Environment.NewLine + "設定してください");
				}
				else
				{
					GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
					SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0.0f);
				}
				break;
            // ランダムマッチ
            case 2:
                if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
                {
                    // DM表示
                    SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "全国遠征でプロフィールを" + System.Environment.NewLine + "設定してください");
                }
                else
                {
                    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.RANDOM_MATCH);
                    SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RANDOM_MATCH, LoadingManager.FADE_TYPE.OUT, false, 0.0f);
                }
                break;

            default:                
                break;
        }

        // SEの再生(通常再生)
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f, 0.0f);
    }

    /// <summary>
    /// シーンを戻る処理
    /// </summary>
    private void ReturnScene()
    {
        // Both the back button and LayerEnd arrive here, so each way of leaving goes to the title
        // the same way.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false, 0.0f);
    }

    /// <summary>
    /// 戻りボタンクリック
    /// </summary>
    public void ClickReturnBtn()
    {
        // アクティブでない
        if (!IsActive())
        {
            return;
        }
        
        // The click sound plays after the scene change is requested.
        ReturnScene();

        // SEの再生(通常再生)
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f, 0.0f);
    }
}
