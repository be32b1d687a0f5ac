/*
 * Wraps the backend Server calls for online play. Each Call method passes a request lambda to
 * Access. Access sets the busy flag and starts a coroutine that waits ACCESS_TIME and runs the
 * lambda on a new ReturnData that starts as TRUE. The coroutine then resyncs the clock offset and
 * hands the result to the callback. A ServerException turns the result into FALSE. The lambdas
 * refresh the cached myData, myWeeklyData, rivalData and rivalDataList, converting server records
 * into local types through a JSON round trip. The school ID, the sign-up flag and the difficulty
 * string persist in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Backend;

/// <summary>
/// オンラインバックエンドとの通信
/// 各リクエストは少し待ってからサーバーへ送り、結果でコールバックを一度だけ呼ぶ（失敗は FALSE）
/// 自分の学校の ID と登録済みフラグ、CPUの強さの重みは PlayerPrefs に保存する
/// </summary>
public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
	/// <summary>
	/// TRUE is the starting value of every request. FALSE comes from a caught ServerException or
	/// from a request that sets it. Only CallTime sets the other three.
	/// </summary>
	public enum RESULT { TRUE, FALSE, OLD_VERSION, SERVER_INFO, SERVER_STOP }
	public enum BATTLE_RESULT { WIN, LOSE, DRAW }
	public enum COMPETITION { NATIONAL, PREFECTURAL }
	public enum RANKING_KIND { WIN, SCORE }

	public delegate void CallBackData(ReturnData data);

	/// <summary>学校（ユーザー）のデータ</summary>
	public class UserData
	{
		public string objectId;
		public string schoolName;
		public int address, uniformNo, formationNo, foundationDay, tactics, achieve1, achieve2, achieveLink, platform;
		public string teamData;
		public int totalWin, totalLose, totalDraw;
		/// <summary>試合数（離席）：いない間に挑まれた数</summary>
		public int battleChallenged;
		public DateTime editableTime, loginTime;
	}

	/// <summary>今週の戦績</summary>
	public class WeeklyData
	{
		public DateTime weekStart;
		public int weeklyWin, weeklyLose, weeklyDraw, weeklyScore, weeklyLost;
	}

	public class ServerData { public string version, message, difficulty; public bool stop; }
	public class AddressRank { public int index, count; }
	public class ProfileRanking { public int addressRankAll; public AddressRank[] addressRankArray; }
	public class RankData { public int rank; public UserData schoolData; public WeeklyData weeklyData; }
	public class DailyRanking { public RankData[] rankArray; public DateTime startDate, endDate; }
	public class Reward { public int winNum, scoreNum; }

	public class ReturnData
	{
		public RESULT result;
		public ServerData serverData;
		public ProfileRanking profileRanking;
		public DailyRanking dailyRanking;
		public Reward reward;
	}

	public const string DEFINE_SIGN_UP = "DEFINE_SIGN_UP";
	public const string DEFINE_SCHOOL_ID = "DEFINE_SCHOOL_ID";
	public const string DEFINE_DIFFICULTY_DATA = "DEFINE_DIFFICULTY_DATA";
	/// <summary>通信にかかる時間（秒）</summary>
	private const float ACCESS_TIME = 0.3f;
	/// <summary>大会の相手の数</summary>
	private const int COMPETITION_RIVAL_NUM = 7;

	/// <summary>
	/// The player's own school. Sign-up, login, update and battle-result requests replace it whole.
	/// </summary>
	public UserData myData = new UserData();
	/// <summary>
	/// Filled by CallFindRival; OnlineMain reads it when starting a battle and when showing the
	/// result.
	/// </summary>
	public UserData rivalData = new UserData();
	public UserData[] rivalDataList = new UserData[0];
	public WeeklyData myWeeklyData = new WeeklyData();
	/// <summary>検索中にネイティブ広告を出すか</summary>
	public bool popNaiveAd;

	/// <summary>
	/// Set by Access and cleared just before the callback. Access does not refuse a second request,
	/// so OnlineMain checks GetAccessFlg before searching.
	/// </summary>
	private bool mAccessFlg;
	/// <summary>
	/// Server time minus local time. Example: a server 5 s ahead gives +5 s, which GetClock adds to
	/// DateTime.Now.
	/// </summary>
	private TimeSpan mClockOffset;
	/// <summary>
	/// IncludeFields is needed because these types use public fields, which System.Text.Json skips
	/// by default.
	/// </summary>
	private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// サーバー時刻（最後の通信で合わせた時計）
	/// </summary>
	public DateTime GetClock() {
		return DateTime.Now + mClockOffset;
	}

	/// <summary>
	/// 通信中か
	/// </summary>
	public bool GetAccessFlg() {
		return mAccessFlg;
	}

	/// <summary>
	/// 時間とサーバー情報の取得（停止中・古いバージョン・お知らせ）
	/// </summary>
	public void CallTime(CallBackData _callBack) {
		Access(_callBack, (data) => {
			ServerInfo info = Server.GetInfo();
			mClockOffset = Server.Now - DateTime.Now;
			// The difficulty is stored even when the server is stopped or the app version is old.
			PlayerPrefs.SetString(DEFINE_DIFFICULTY_DATA, info.difficulty);
			data.serverData = Convert<ServerData>(info);
			// Checks run in priority order: stop, then old version, then message, so only one
			// non-TRUE result is set. Version compares parts as numbers, so 1.2 < 1.10 and gives
			// OLD_VERSION.
			if (info.stop) {
				data.result = RESULT.SERVER_STOP;
			} else if (new Version(Application.version) < new Version(info.version)) {
				data.result = RESULT.OLD_VERSION;
			} else if (info.message != string.Empty) {
				data.result = RESULT.SERVER_INFO;
			}
		});
	}

	/// <summary>
	/// 新規登録
	/// </summary>
	public void CallSignUp(string _schoolName, int _uniformNo, int _formationNo, string _teamData, int _foundationDay, int _address, int _tactics, int _achieve1, int _achieve2, int _achieveLink, int _ballNo, int _platform, CallBackData _callBack) {
		Access(_callBack, (data) => SignUp(new User {
			schoolName = _schoolName, uniformNo = _uniformNo, formationNo = _formationNo, teamData = _teamData, foundationDay = _foundationDay,
			address = _address, tactics = _tactics, achieve1 = _achieve1, achieve2 = _achieve2, achieveLink = _achieveLink, platform = _platform,
		}));
	}

	/// <summary>
	/// 今持っているデータで新規登録
	/// </summary>
	public void CallNewUserData(CallBackData _callBack) {
		// Sends the current myData as a new registration, so the server returns a new record and
		// SaveId stores its ID.
		Access(_callBack, (data) => SignUp(Convert<User>(myData)));
	}

	/// <summary>
	/// ログイン（自分のデータと今週の戦績を取得）
	/// </summary>
	public void CallLogin(CallBackData _callBack) {
		// Uses the saved school ID, or an empty string if none is stored.
		Access(_callBack, (data) => Login(PlayerPrefs.GetString(DEFINE_SCHOOL_ID, string.Empty)));
	}

	/// <summary>
	/// 引き継ぎ（IDの学校を自分の学校にする）
	/// </summary>
	public void CallTakeOver(string _id, CallBackData _callBack) {
		Access(_callBack, (data) => {
			// If Login throws, SaveId is skipped and the stored ID stays as it was. Otherwise the
			// ID saved is the one in the returned record.
			Login(_id);
			SaveId();
		});
	}

	/// <summary>
	/// 今の myData をサーバーへ書く（_edit ならプロフィールの編集として編集時間も更新）
	/// </summary>
	public void CallUpdateUserData(bool _edit, CallBackData _callBack) {
		// myData is replaced by the server's returned record, so any field the server changes is
		// seen locally.
		Access(_callBack, (data) => myData = Convert<UserData>(Server.Update(Convert<User>(myData), _edit)));
	}

	/// <summary>
	/// 対戦相手を探す（自分のほかに学校がなければ失敗）
	/// </summary>
	public void CallFindRival(CallBackData _callBack) {
		Access(_callBack, (data) => {
			// -1 is the same address value the national competition passes, and 1 asks for a
			// single school.
			User[] found = Server.FindRivals(myData.objectId, -1, 1);
			if (found.Length == 0) {
				// Returning with FALSE leaves rivalData as it was.
				data.result = RESULT.FALSE;
				return;
			}
			rivalData = Convert<UserData>(found[0]);
		});
	}

	/// <summary>
	/// 大会の相手を探す（自分以外、県大会は同じ県の学校。全国遠征の画面がまだ動いていなければ保存した学校とプロフィールの県。足りない分は空のまま）
	/// </summary>
	public void CallFindRivalCompetition(COMPETITION _competition, CallBackData _callBack) {
		// A null objectId means no request has filled myData yet, so the saved ID and the profile
		// prefecture are used instead.
		bool saved = myData.objectId == null;
		// These values are read now, before the ACCESS_TIME wait, and the lambda captures them.
		string id = saved ? PlayerPrefs.GetString(DEFINE_SCHOOL_ID, string.Empty) : myData.objectId;
		int address = saved ? SchoolData.GetPrefectures(0, SchoolData.DataType.NETWORK_PROFILE) : myData.address;
		// Prefectural searches pass the address and national searches pass -1. The whole list is
		// replaced with what the server returns.
		Access(_callBack, (data) => rivalDataList = Convert<UserData[]>(Server.FindRivals(id, _competition == COMPETITION.PREFECTURAL ? address : -1, COMPETITION_RIVAL_NUM)));
	}

	/// <summary>
	/// 対戦結果を送る（自分と相手の戦績を更新し、自分のデータを取り直す）
	/// </summary>
	public void CallBattleResult(BATTLE_RESULT _result, int _score, int _rivalScore, CallBackData _callBack) {
		Access(_callBack, (data) => {
			// The result is sent as its enum number: WIN 0, LOSE 1, DRAW 2.
			Server.BattleResult(myData.objectId, rivalData.objectId, (int)_result, _score, _rivalScore);
			// Logging in again refreshes myData and myWeeklyData with the new totals.
			Login(myData.objectId);
		});
	}

	/// <summary>
	/// 都道府県ごとの登録数
	/// </summary>
	public void CallGetProfileRanking(CallBackData _callBack) {
		Access(_callBack, (data) => {
			AddressRank[] ranks = Server.PrefectureCounts().Select(p => new AddressRank { index = p.Key, count = p.Value }).ToArray();
			// Example: two prefectures with 3 and 5 schools give addressRankAll 8.
			data.profileRanking = new ProfileRanking { addressRankAll = ranks.Sum(r => r.count), addressRankArray = ranks };
		});
	}

	/// <summary>
	/// 週間ランキング（_lastWeek なら先週の分）
	/// </summary>
	public void CallGetWeeklyRanking(RANKING_KIND _kind, bool _lastWeek, CallBackData _callBack) {
		Access(_callBack, (data) => {
			// The week start comes from the server-adjusted clock of the previous request. Last
			// week starts 7 days earlier, and each range spans 7 days.
			DateTime start = Server.WeekStart(GetClock()).AddDays(_lastWeek ? -7 : 0);
			data.dailyRanking = new DailyRanking {
				rankArray = Convert<RankData[]>(Server.WeeklyRanking(_kind == RANKING_KIND.SCORE, _lastWeek)),
				startDate = start, endDate = start.AddDays(7),
			};
		});
	}

	/// <summary>
	/// 先週のランキング報酬の確認（勝利数と得点率の順位、0は圏外）
	/// </summary>
	public void CallRewardCheck(CallBackData _callBack) {
		Access(_callBack, (data) => {
			int[] ranks = Server.RewardRanks(myData.objectId);
			// ranks[0] is the win-count rank and ranks[1] the score rank.
			data.reward = new Reward { winNum = ranks[0], scoreNum = ranks[1] };
		});
	}

	private void SignUp(User _user) {
		// Saving the new ID lets later CallLogin calls find this school.
		myData = Convert<UserData>(Server.SignUp(_user));
		myWeeklyData = Convert<WeeklyData>(Server.GetWeekly(myData.objectId));
		SaveId();
	}

	private void Login(string _id) {
		myData = Convert<UserData>(Server.Login(_id));
		myWeeklyData = Convert<WeeklyData>(Server.GetWeekly(_id));
	}

	private void SaveId() {
		PlayerPrefs.SetString(DEFINE_SCHOOL_ID, myData.objectId);
		PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// サーバーの記録をこちらの型へ写す
	/// </summary>
	private static T Convert<T>(object _src) {
		// Fields are copied by matching name; JSON names with no matching field on the target are
		// ignored.
		return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(_src, JSON_OPTIONS), JSON_OPTIONS);
	}

	private void Access(CallBackData _callBack, Action<ReturnData> _request) {
		mAccessFlg = true;
		StartCoroutine(AccessRoutine(_callBack, _request));
	}

	private IEnumerator AccessRoutine(CallBackData _callBack, Action<ReturnData> _request) {
		// The wait uses real time, so Time.timeScale does not slow or stop it.
		yield return new WaitForSecondsRealtime(ACCESS_TIME);
		ReturnData data = new ReturnData { result = RESULT.TRUE };
		try {
			_request(data);
			// The clock resyncs only when the request succeeds.
			mClockOffset = Server.Now - DateTime.Now;
		} catch (ServerException e) {
			Debug.Log("通信エラー : " + e.Message);
			// A new ReturnData drops any partial data the request had filled in.
			data = new ReturnData { result = RESULT.FALSE };
		}
		// The flag is cleared before the callback runs, so the callback can start another request.
		mAccessFlg = false;
		_callBack(data);
	}
}
