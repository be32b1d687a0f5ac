// Stand-in for the game's online backend (a mobile BaaS: users, data store, server scripts): in process, records kept in a file of the save folder, answers computed from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Backend
{
	/// <summary>A failed request: the failure switch is on, or the request names no stored record.</summary>
	public class ServerException : Exception { public ServerException(string message) : base(message) { } }

	/// <summary>One school (user) as stored.</summary>
	public class User
	{
		public string objectId;
		public string schoolName = "";
		public int address, uniformNo, formationNo, foundationDay, tactics, achieve1, achieve2, achieveLink, platform;
		public string teamData = "";
		public int totalWin, totalLose, totalDraw, battleChallenged;
		public DateTime editableTime, loginTime;
	}

	/// <summary>One school's record of one week (a week starts on Monday).</summary>
	public class Weekly
	{
		public string userId;
		public DateTime weekStart;
		public int weeklyWin, weeklyLose, weeklyDraw, weeklyScore, weeklyLost;
		public int Games => weeklyWin + weeklyLose + weeklyDraw;
		/// <summary>得点率: goals per game.</summary>
		public float ScoreRate => Games == 0 ? 0f : (float)weeklyScore / Games;
	}

	/// <summary>A row of a weekly ranking.</summary>
	public class Rank { public int rank; public User schoolData; public Weekly weeklyData; }

	/// <summary>The server-info record: the oldest app version allowed, a message, the stop flag and the CPU strength weights.</summary>
	public class ServerInfo { public string version = "1.0"; public string message = ""; public bool stop; public string difficulty = "0,0,20,50,30:0,0,0,30,70"; }

	public static class Server
	{
		/// <summary>The failure switch: while on, every request fails.</summary>
		public static bool Down;
		public static ServerInfo Info = new ServerInfo();
		static List<User> sUsers = new List<User>();
		static List<Weekly> sWeekly = new List<Weekly>();
		static Random sRandom = new Random();

		/// <summary>How far the server's clock runs ahead of the machine's (tests move the server's days with it).</summary>
		public static TimeSpan ClockOffset;
		/// <summary>Server time: the machine's clock plus the offset.</summary>
		public static DateTime Now => DateTime.Now + ClockOffset;
		public static DateTime WeekStart(DateTime _t) => _t.Date.AddDays(-(((int)_t.DayOfWeek + 6) % 7));

		static void Open() { if (Down) throw new ServerException("server unreachable"); }
		static User Find(string _id) => sUsers.FirstOrDefault(u => u.objectId == _id) ?? throw new ServerException("no user " + _id);
		static Weekly Week(string _id, DateTime _start)
		{
			Weekly w = sWeekly.FirstOrDefault(x => x.userId == _id && x.weekStart == _start);
			if (w == null) { sWeekly.Add(w = new Weekly { userId = _id, weekStart = _start }); Save(); }
			return w;
		}

		static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "Backend.txt");

		/// <summary>Reads the records file beside PlayerPrefs (the host does this at every boot); false when there is none yet.</summary>
		public static bool Load()
		{
			if (!File.Exists(FilePath)) return false;
			foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
				if (p[0] == "u") sUsers.Add(Read<User>(p)); else sWeekly.Add(Read<Weekly>(p));
			return true;
		}

		/// <summary>Writes every user and weekly record, one "kind value value ..." line each (fields in order, escaped).</summary>
		static void Save()
		{
			Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
			File.WriteAllLines(FilePath, sUsers.Select(u => Line("u", u)).Concat(sWeekly.Select(w => Line("w", w))));
		}

		static string Line(string _kind, object _record) => _kind + "\t" + string.Join("\t", _record.GetType().GetFields().Select(f => f.GetValue(_record)).Select(v =>
			Uri.EscapeDataString(v is DateTime d ? d.ToString("o") : Convert.ToString(v, CultureInfo.InvariantCulture))));

		static T Read<T>(string[] _line) where T : new()
		{
			T r = new T();
			FieldInfo[] fields = typeof(T).GetFields();
			for (int i = 0; i < fields.Length; i++) fields[i].SetValue(r, Convert.ChangeType(Uri.UnescapeDataString(_line[i + 1]), fields[i].FieldType, CultureInfo.InvariantCulture));
			return r;
		}

		public static ServerInfo GetInfo() { Open(); return Info; }

		/// <summary>Stores a new school under a new id.</summary>
		public static User SignUp(User _user)
		{
			Open();
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			_user.objectId = new string(Enumerable.Range(0, 20).Select(i => chars[sRandom.Next(chars.Length)]).ToArray());
			_user.editableTime = _user.loginTime = Now;
			sUsers.Add(_user);
			Save();
			return _user;
		}

		/// <summary>Login and take-over: the stored school of that id.</summary>
		public static User Login(string _id)
		{
			Open();
			User u = Find(_id);
			u.loginTime = Now;
			Save();
			return u;
		}

		/// <summary>This week's record of a school.</summary>
		public static Weekly GetWeekly(string _id) { Open(); Find(_id); return Week(_id, WeekStart(Now)); }

		/// <summary>Writes the profile (not the results, which only the server counts).</summary>
		public static User Update(User _user, bool _edit)
		{
			Open();
			User u = Find(_user.objectId);
			u.schoolName = _user.schoolName; u.address = _user.address; u.uniformNo = _user.uniformNo; u.formationNo = _user.formationNo;
			u.foundationDay = _user.foundationDay; u.teamData = _user.teamData; u.tactics = _user.tactics; u.platform = _user.platform;
			u.achieve1 = _user.achieve1; u.achieve2 = _user.achieve2; u.achieveLink = _user.achieveLink;
			if (_edit) u.editableTime = Now;
			Save();
			return u;
		}

		/// <summary>Up to _num other schools at random, only those of one prefecture when _address is not negative.</summary>
		public static User[] FindRivals(string _id, int _address, int _num)
		{
			Open();
			return sUsers.Where(u => u.objectId != _id && (_address < 0 || u.address == _address)).OrderBy(u => sRandom.Next()).Take(_num).ToArray();
		}

		/// <summary>A match against a stored school: both totals, the player's week, and one more match played while the rival was away.</summary>
		public static void BattleResult(string _id, string _rivalId, int _result, int _score, int _rivalScore)
		{
			Open();
			User me = Find(_id), rival = Find(_rivalId);
			Weekly w = Week(_id, WeekStart(Now));
			if (_result == 0) { me.totalWin++; rival.totalLose++; w.weeklyWin++; }
			else if (_result == 1) { me.totalLose++; rival.totalWin++; w.weeklyLose++; }
			else { me.totalDraw++; rival.totalDraw++; w.weeklyDraw++; }
			rival.battleChallenged++;
			w.weeklyScore += _score;
			w.weeklyLost += _rivalScore;
			Save();
		}

		/// <summary>Schools per prefecture, most first.</summary>
		public static KeyValuePair<int, int>[] PrefectureCounts()
		{
			Open();
			return sUsers.GroupBy(u => u.address).Select(g => new KeyValuePair<int, int>(g.Key, g.Count())).OrderByDescending(p => p.Value).ThenBy(p => p.Key).ToArray();
		}

		/// <summary>The ranking of a week (this one, or the last one) among the schools that played: by wins, or by goals per game.</summary>
		public static Rank[] WeeklyRanking(bool _byScore, bool _lastWeek)
		{
			Open();
			DateTime start = WeekStart(Now).AddDays(_lastWeek ? -7 : 0);
			var played = sWeekly.Where(w => w.weekStart == start && w.Games > 0 && sUsers.Any(u => u.objectId == w.userId));
			var order = _byScore ? played.OrderByDescending(w => w.ScoreRate).ThenByDescending(w => w.weeklyWin) : played.OrderByDescending(w => w.weeklyWin).ThenBy(w => w.weeklyLose);
			return order.Select((w, i) => new Rank { rank = i + 1, schoolData = Find(w.userId), weeklyData = w }).ToArray();
		}

		/// <summary>A school's places in last week's rankings by wins and by goals per game (0 when it did not play).</summary>
		public static int[] RewardRanks(string _id)
		{
			Open();
			Find(_id);
			return new[] { false, true }.Select(s => WeeklyRanking(s, true).FirstOrDefault(r => r.schoolData.objectId == _id)?.rank ?? 0).ToArray();
		}
	}
}
