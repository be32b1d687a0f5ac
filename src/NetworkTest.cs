using UnityEngine;

public class NetworkTest : MonoBehaviour
{
    [SerializeField] private NiftyNetwork.BATTLE_RESULT battleResult;
    [SerializeField] private bool favorite;
    [SerializeField] private int stageIndex = 0;
    [SerializeField] private string takeOverName;
    [SerializeField] private string takeOverId;

    [SerializeField] private TextMesh myDataText = null;
    [SerializeField] private TextMesh rivalDataText = null;
    [SerializeField] private TextMesh rivalDataListText = null;
    [SerializeField] private TextMesh clockText = null;
    [SerializeField] private TextMesh findStageDataText = null;

    void Start()
    {
       
    }

    /// <summary>
    /// Runs every frame and rebuilds all four displays from the NiftyNetwork singleton's myData,
    /// rivalData, rivalDataList and clock. Whatever changes those fields shows up on the next
    /// frame, so none of the callbacks below has to touch the display. Each TextMesh written here
    /// must be assigned in the inspector, or this method throws every frame.
    /// </summary>
    void Update()
    {
        // Each line is a Japanese label, its value and a newline. The two DateTime fields go
        // through ToShortDateString, so only the date part shows, in the current culture's format.
        myDataText.text = "名前:" + SingletonCustom<NiftyNetwork>.Instance.myData.schoolName + "\n" +
                          "県名:" + SingletonCustom<NiftyNetwork>.Instance.myData.address + "\n" +
                          "住所:" + SingletonCustom<NiftyNetwork>.Instance.myData.address + "\n" +
                          "情報:" + SingletonCustom<NiftyNetwork>.Instance.myData.teamData + "\n" +
                          "作戦:" + SingletonCustom<NiftyNetwork>.Instance.myData.tactics + "\n" +
                          "称号1:" + SingletonCustom<NiftyNetwork>.Instance.myData.achieve1 + "\n" +
                          "称号2:" + SingletonCustom<NiftyNetwork>.Instance.myData.achieve2 + "\n" +
                          "称号繋ぎ:" + SingletonCustom<NiftyNetwork>.Instance.myData.achieveLink + "\n" +
                          "勝数:" + SingletonCustom<NiftyNetwork>.Instance.myData.totalWin + "\n" +
                          "負数:" + SingletonCustom<NiftyNetwork>.Instance.myData.totalLose + "\n" +
                          "引分:" + SingletonCustom<NiftyNetwork>.Instance.myData.totalDraw + "\n" +
                          "試合数（離席）:" + SingletonCustom<NiftyNetwork>.Instance.myData.battleChallenged + "\n" +
                          "編集時間:" + SingletonCustom<NiftyNetwork>.Instance.myData.editableTime.ToShortDateString() + "\n" +
                          "ログイン:" + SingletonCustom<NiftyNetwork>.Instance.myData.loginTime.ToShortDateString() + "\n"+
                          "機種:" + SingletonCustom<NiftyNetwork>.Instance.myData.platform + "\n";

        // Same layout as the own-data block, so both panels can be compared line by line against
        // the rival that was last loaded.
        rivalDataText.text = "名前:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.schoolName + "\n" +
                            "県名:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.address + "\n" +
                            "住所:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.address + "\n" +
                            "情報:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.teamData + "\n" +
                            "作戦:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.tactics + "\n" +
                            "称号1:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.achieve1 + "\n" +
                            "称号2:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.achieve2 + "\n" +
                            "称号繋ぎ:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.achieveLink + "\n" +
                            "勝数:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.totalWin + "\n" +
                            "負数:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.totalLose + "\n" +
                            "引分:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.totalDraw + "\n" +
                            "試合数（離席）:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.battleChallenged + "\n" +
                            "編集時間:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.editableTime.ToShortDateString() + "\n" +
                            "ログイン:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.loginTime.ToShortDateString() + "\n" +
                            "機種:" + SingletonCustom<NiftyNetwork>.Instance.rivalData.platform + "\n";

        // Assigning the header first clears the previous frame's text, so names are appended fresh
        // each frame instead of piling up.
        rivalDataListText.text = "大会:\n";
        // rivalDataList must be non-null here. An empty array leaves only the header line.
        for (int i = 0; i < SingletonCustom<NiftyNetwork>.Instance.rivalDataList.Length; i++)
        {
            rivalDataListText.text += SingletonCustom<NiftyNetwork>.Instance.rivalDataList[i].schoolName + "\n";  
        }

        // GetClock returns a DateTime, formatted with the current culture's long time pattern.
        clockText.text = SingletonCustom<NiftyNetwork>.Instance.GetClock().ToLongTimeString();
    }

    #region 通信サンプル

    // 時間取得
    public void ClickTime()
    {
        // Checks the result in this order: FALSE, OLD_VERSION, SERVER_INFO, SERVER_STOP, each
        // logging and returning early. Any other result value falls through and is logged as
        // success.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.OLD_VERSION)
            {
                Debug.Log("バージョンが古い");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_INFO)
            {
                Debug.Log("メッセージを表示");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_STOP)
            {
                Debug.Log("ログインさせたくない");
                return;
            }
            Debug.Log("通信成功");
        });

        // The outcome arrives only through the callback, not as a return value. The same pattern
        // holds for every Click method below.
        SingletonCustom<NiftyNetwork>.Instance.CallTime(_callBackData);
    }

    // 新規登録
    public void ClickSignUp()
    {
        // Same four-way result check as the time request, so a version or server-status result is
        // never logged as success.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.OLD_VERSION)
            {
                Debug.Log("バージョンが古い");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_INFO)
            {
                Debug.Log("メッセージを表示");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_STOP)
            {
                Debug.Log("ログインさせたくない");
                return;
            }
            Debug.Log("通信成功");
        });

        // Range with int arguments excludes the upper bound, so the suffix is 0 to 998. For
        // example, 42 gives "てすと42高校". Every other field is sent as zero or an empty string.
        SingletonCustom<NiftyNetwork>.Instance.CallSignUp(
            "てすと" + UnityEngine.Random.Range(0, 999) + "高校",
            0,
            0,
            string.Empty,
            0,
            0,
            0, 0, 0, 0, 0,0,
            _callBackData);
    }

    // ログイン
    public void ClickLogin()
    {
        // Same four-way result check as the sign-up request.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.OLD_VERSION)
            {
                Debug.Log("バージョンが古い");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_INFO)
            {
                Debug.Log("メッセージを表示");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_STOP)
            {
                Debug.Log("ログインさせたくない");
                return;
            }
            Debug.Log("通信成功");
        });

        // Takes no user arguments; only the callback is passed.
        SingletonCustom<NiftyNetwork>.Instance.CallLogin(_callBackData);
    }

    // 引き継ぎ
    public void ClickTakeOver()
    {
        // Same four-way result check as the login request.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.OLD_VERSION)
            {
                Debug.Log("バージョンが古い");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_INFO)
            {
                Debug.Log("メッセージを表示");
                return;
            }
            if (_data.result == NiftyNetwork.RESULT.SERVER_STOP)
            {
                Debug.Log("ログインさせたくない");
                return;
            }
            Debug.Log("通信成功");
        });

        // Sends the takeOverId string from the inspector exactly as entered, with no check for
        // empty text.
        SingletonCustom<NiftyNetwork>.Instance.CallTakeOver(takeOverId, _callBackData);
    }

    // DBのデータを現在のデータに更新する
    public void ClickUpdate()
    {
        // Only FALSE is filtered here. OLD_VERSION, SERVER_INFO and SERVER_STOP are all logged as
        // success in this and the later callbacks.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
        });

        // Passes a literal true alongside the callback.
        SingletonCustom<NiftyNetwork>.Instance.CallUpdateUserData(
            true,
            _callBackData);
    }

    //相手検索して持ってくる
    public void ClickFindRival()
    {
        // Fetches a single rival. The result is seen through the rivalData panel drawn in Update,
        // not through this callback.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
        });

        SingletonCustom<NiftyNetwork>.Instance.CallFindRival(_callBackData);
    }
    //大会モードの相手を見つける
    public void ClickFindRivalCompetition()
    {
        // On success it walks rivalDataList on the singleton rather than the returned data, so it
        // relies on the list already being filled when the callback runs.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
            string logText = "対戦相手:\n";
            for (int i = 0; i < SingletonCustom<NiftyNetwork>.Instance.rivalDataList.Length; i++)
            {
                // Numbers rivals from one. For example, the entry at index 0 is logged as
                // "1:name".
                logText += (i + 1) + ":" + SingletonCustom<NiftyNetwork>.Instance.rivalDataList[i].schoolName + "\n";
            }
            Debug.Log(logText);
        });

        // The competition kind is fixed to NATIONAL, so other kinds need a code change.
        NiftyNetwork.COMPETITION competition = NiftyNetwork.COMPETITION.NATIONAL;
        SingletonCustom<NiftyNetwork>.Instance.CallFindRivalCompetition(competition, _callBackData);
    }

    // 対戦相手のデータの更新を通知する
    public void ClickBattleResult()
    {
        // Only a FALSE result is treated as failure.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
        });

        // Sends the inspector-chosen battleResult together with the literal values 1 and 10.
        SingletonCustom<NiftyNetwork>.Instance.CallBattleResult(
            battleResult,1,10,_callBackData);
    }

    // 都道府県ランキング取得
    public void ClickGetProfileRanking()
    {
        // Logs the total count first, then one line per entry in addressRankArray.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
            string logText = "全体数:" + _data.profileRanking.addressRankAll + "\n";
            for (int i = 0; i < _data.profileRanking.addressRankArray.Length; i++)
            {
                // Each entry's index is a row in NetworkFieldList.AddressList and NAME picks the
                // column. An index outside the table's rows throws inside this callback.
                logText += NetworkFieldList.AddressList[_data.profileRanking.addressRankArray[i].index, NetworkFieldList.NAME] + ":" 
                    + _data.profileRanking.addressRankArray[i].count + "\n";
            }
            Debug.Log(logText);
        });

        SingletonCustom<NiftyNetwork>.Instance.CallGetProfileRanking(_callBackData);
    }

    // デイリーランキング取得
    public void ClickGetDailyRanking()
    {
        // Logs a one-based list of school names from dailyRanking.rankArray, then the start and
        // end DateTimes with ToString.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
            string logText = "順位:\n";
            for (int i = 0; i < _data.dailyRanking.rankArray.Length; i++)
            {
                logText += (i + 1) + ":" + _data.dailyRanking.rankArray[i].schoolData.schoolName + "\n";
            }
            Debug.Log(logText);
            Debug.Log(_data.dailyRanking.startDate.ToString());
            Debug.Log(_data.dailyRanking.endDate.ToString());
        });
        // Passes RANKING_KIND.WIN and false. The callback above reads the dailyRanking part of the
        // returned data.
        SingletonCustom<NiftyNetwork>.Instance.CallGetWeeklyRanking(NiftyNetwork.RANKING_KIND.WIN, false, _callBackData);

    }

    // 報酬受け取り確認
    public void ClickRewardCheck()
    {
        // On success, logs the reward's winNum and scoreNum as separate lines.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
            Debug.Log("勝ち" + _data.reward.winNum);
            Debug.Log("得点率" + _data.reward.scoreNum);
        });

        SingletonCustom<NiftyNetwork>.Instance.CallRewardCheck(_callBackData);
    }

    /// <summary>
    /// 現在のデーターで新規登録
    /// </summary>
    public void CallNewUserData()
    {
        // Unlike ClickSignUp, this passes no profile values of its own, only the callback, and
        // like the others it filters only FALSE.
        NiftyNetwork.CallBackData _callBackData = new NiftyNetwork.CallBackData((NiftyNetwork.ReturnData _data) =>
        {
            if (_data.result == NiftyNetwork.RESULT.FALSE)
            {
                Debug.Log("通信失敗");
                return;
            }
            Debug.Log("通信成功");
        });

        SingletonCustom<NiftyNetwork>.Instance.CallNewUserData(_callBackData);
    }

    #endregion
}
