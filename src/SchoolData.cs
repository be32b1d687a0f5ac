/*
 * Stores each school as JSON in PlayerPrefs under SCHOOL_DATA_<type>_<no>. Every Get reads a fresh
 * copy, and single-field edits go through Change. Missing data falls back to default own-school
 * data. On top of storage, it resolves which school plays on each side for the current game mode,
 * builds random schools for "leave it to me" sides and tournament fillers, and rebuilds schools
 * from the server's packed team string. leaveData and damyData are static and live only in memory.
 */
using System;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// 学校（チーム）のデータ。種類ごとの枠に1校ずつ PlayerPrefs へ保存する。
/// OWN 0〜3 は自分の学校、TOURNAMENT 0〜7 は大会の組み合わせ（8 は県大会決勝の相手）、
/// TOURNAMENT_OWN 0 は大会に出ている自分の学校、BATTLE_OPPONENT 0 は次の試合の相手、NETWORK_PROFILE 0 は全国遠征のプロフィール。
/// 選択枠は 0・1 が試合の両サイド、2 が編成・オンライン・大会で使う学校（4 は「おまかせ」）。
/// </summary>
public static class SchoolData
{
	/// <summary>データの種類</summary>
	public enum DataType { OWN, TOURNAMENT_OWN, TOURNAMENT, BATTLE_OPPONENT, NETWORK_PROFILE }
	/// <summary>学校名の取り方（NORMAL = INPUT_NAME + SCHOOL_TYPE）</summary>
	public enum SchoolNameType { NORMAL, INPUT_NAME, SCHOOL_TYPE }
	/// <summary>取得するデータの範囲</summary>
	public enum ParamType { ALL }

	/// <summary>選手のデータ</summary>
	[Serializable]
	public class CharacterData
	{
		public string name = "";
		public int uniformNumber;
		public int itemNo;

		public void Copy(CharacterData _src)
		{
			name = _src.name;
			uniformNumber = _src.uniformNumber;
			itemNo = _src.itemNo;
		}

		/// <summary>
		/// 値が同じか（_ignoreItem なら強化アイテムは比べない）
		/// </summary>
		public bool EqualsValue(CharacterData _data, bool _ignoreItem)
		{
			// Name and number are always compared; the item is compared only when _ignoreItem is
			// false.
			return name == _data.name && uniformNumber == _data.uniformNumber && (_ignoreItem || itemNo == _data.itemNo);
		}
	}

	/// <summary>チームステータス（4項目、各0〜10）</summary>
	[Serializable]
	public class TeamStatusData
	{
		public int[] statusParams = { 5, 5, 5, 5 };
	}

	/// <summary>1校分のデータ</summary>
	[Serializable]
	public class SchoolTeamData
	{
		public string schoolName = "";
		/// <summary>都道府県（OnlineUserData.AddressListの番号）</summary>
		public int prefectures;
		public int uniformNo;
		public int ballNo;
		public int formationNo;
		public int tacticsType;
		/// <summary>勝率0〜1（戦績がなければ−1）</summary>
		public float winningPercentage = -1f;
		public bool isUseTournament;
		public bool isUseNationalExpedition;
		public CharacterData[] characters;
		public TeamStatusData teamStatus = new TeamStatusData();

		public SchoolTeamData()
		{
			characters = new CharacterData[CHARACTER_NUM];
			// Each player starts with number i + 1, so 1 to 11, and an empty name.
			for (int i = 0; i < CHARACTER_NUM; i++) characters[i] = new CharacterData { uniformNumber = i + 1 };
		}

		/// <summary>
		/// コピーする（_withFlag なら大会・全国遠征の使用中フラグも）
		/// </summary>
		public void Copy(SchoolTeamData _src, bool _withFlag)
		{
			schoolName = _src.schoolName;
			prefectures = _src.prefectures;
			uniformNo = _src.uniformNo;
			ballNo = _src.ballNo;
			formationNo = _src.formationNo;
			tacticsType = _src.tacticsType;
			winningPercentage = _src.winningPercentage;
			// Players and status go through DeepCopyHelper so the copy does not hold _src's
			// arrays. The flags are copied only with _withFlag and otherwise keep this instance's
			// values.
			characters = DeepCopyHelper.DeepCopy(_src.characters);
			teamStatus = DeepCopyHelper.DeepCopy(_src.teamStatus);
			if (_withFlag)
			{
				isUseTournament = _src.isUseTournament;
				isUseNationalExpedition = _src.isUseNationalExpedition;
			}
		}
	}

	/// <summary>学校名の末尾（学校の種類）の候補</summary>
	public static string[] schoolNameTypeList = { "高校", "中学" };

	const int CHARACTER_NUM = 11;
	const string PREF_SCHOOL_DATA = "SCHOOL_DATA_";
	const string PREF_SELECT_SCHOOL_NO = "SELECT_SCHOOL_NO_";
	/// <summary>
	/// IncludeFields is needed because the data classes here use public fields, which
	/// System.Text.Json skips by default.
	/// </summary>
	static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true };
	/// <summary>
	/// One name per own slot. CHARACTER_NAME is read in blocks of 11 per slot by CreateDefaultData,
	/// so slots 0 to 3 use all 44 names.
	/// </summary>
	static readonly string[] OWN_SCHOOL_NAME = { "さくら高校", "ひまわり高校", "もみじ高校", "つばき高校" };
	/// <summary>
	/// Heads for random and filler schools, which all take the 高校 suffix.
	/// </summary>
	static readonly string[] SCHOOL_NAME_HEAD = { "北", "南", "東", "西", "中央", "青葉", "緑ヶ丘", "白鷺", "星城", "若草", "朝日", "光陵", "翔陽", "桜花", "大和", "港" };
	static readonly string[] CHARACTER_NAME = {
		"佐藤", "鈴木", "高橋", "田中", "伊藤", "渡辺", "山本", "中村", "小林", "加藤", "吉田",
		"山田", "佐々木", "山口", "松本", "井上", "木村", "林", "清水", "山崎", "森", "池田",
		"橋本", "阿部", "石川", "山下", "中島", "石井", "小川", "前田", "岡田", "長谷川", "藤田",
		"後藤", "近藤", "村上", "遠藤", "青木", "坂本", "斉藤", "福田", "太田", "西村", "藤井",
	};

	/// <summary>「おまかせ」を選んだサイドの学校（0・1）</summary>
	static SchoolTeamData[] leaveData = new SchoolTeamData[GlobalDefine.synchroMax];
	/// <summary>大会の穴埋め用に作った学校</summary>
	static SchoolTeamData damyData;

	// --------------------------------------------------
	// 保存と読み込み
	// --------------------------------------------------
	/// <summary>
	/// 1校分を読み込む（毎回新しいインスタンス）。保存がなければ初期データ
	/// </summary>
	public static SchoolTeamData GetSchoolData(int _no, DataType _type)
	{
		// For example, TOURNAMENT 3 reads key SCHOOL_DATA_2_3, since TOURNAMENT is enum value 2.
		string json = PlayerPrefs.GetString(PREF_SCHOOL_DATA + (int)_type + "_" + _no, "");
		// Non-OWN types fall back to own slot 0's defaults.
		return json == "" ? CreateDefaultData(_type == DataType.OWN ? _no : 0) : JsonSerializer.Deserialize<SchoolTeamData>(json, JSON_OPTIONS);
	}

	/// <summary>
	/// 1校分を保存する
	/// </summary>
	public static void SetSchoolData(SchoolTeamData _data, int _no, DataType _type, bool _save)
	{
		PlayerPrefs.SetString(PREF_SCHOOL_DATA + (int)_type + "_" + _no, JsonSerializer.Serialize(_data, JSON_OPTIONS));
		// With _save false, the change stays only in PlayerPrefs memory until something calls
		// PlayerPrefs.Save.
		if (_save) PlayerPrefs.Save();
	}

	/// <summary>
	/// 学校をまるごと別の枠へコピーする
	/// </summary>
	public static void SetSchoolData(int _srcNo, DataType _srcType, int _dstNo, DataType _dstType, bool _save)
	{
		// Copies through a load and a store, so the target gets the defaults when the source slot
		// is empty.
		SetSchoolData(GetSchoolData(_srcNo, _srcType), _dstNo, _dstType, _save);
	}

	static void Change(int _no, DataType _type, bool _save, Action<SchoolTeamData> _change)
	{
		// Read-modify-write on a fresh copy; the change only lasts because the same object is
		// written back.
		SchoolTeamData data = GetSchoolData(_no, _type);
		_change(data);
		SetSchoolData(data, _no, _type, _save);
	}

	// --------------------------------------------------
	// 取得
	// --------------------------------------------------
	public static string GetSchoolName(int _no, SchoolNameType _nameType, DataType _type)
	{
		return GetSchoolName(GetSchoolData(_no, _type).schoolName, _nameType);
	}

	static string GetSchoolName(string _name, SchoolNameType _nameType)
	{
		// The suffix is the first listed ending the name has, or empty. For example, さくら高校 gives
		// さくら for INPUT_NAME and 高校 for SCHOOL_TYPE. A name with neither ending gives itself and
		// an empty type.
		string suffix = Array.Find(schoolNameTypeList, s => _name.EndsWith(s)) ?? "";
		return _nameType == SchoolNameType.INPUT_NAME ? _name.Substring(0, _name.Length - suffix.Length) : _nameType == SchoolNameType.SCHOOL_TYPE ? suffix : _name;
	}

	/// <summary>
	/// Each getter loads and deserializes the whole school, so reading several fields means several
	/// loads.
	/// </summary>
	public static int GetUniformNo(int _no, DataType _type) { return GetSchoolData(_no, _type).uniformNo; }
	public static int GetBallNo(int _no, DataType _type) { return GetSchoolData(_no, _type).ballNo; }
	public static int GetFormationNo(int _no, DataType _type) { return GetSchoolData(_no, _type).formationNo; }
	public static int GetPrefectures(int _no, DataType _type) { return GetSchoolData(_no, _type).prefectures; }
	public static int GetTacticsType(int _no, DataType _type) { return GetSchoolData(_no, _type).tacticsType; }
	public static float GetWinningPercentage(int _no, DataType _type) { return GetSchoolData(_no, _type).winningPercentage; }
	public static bool IsUseTournament(int _no, DataType _type) { return GetSchoolData(_no, _type).isUseTournament; }
	public static bool IsUseNationalExpedition(int _no, DataType _type) { return GetSchoolData(_no, _type).isUseNationalExpedition; }
	/// <summary>
	/// These return objects from a fresh load, so changing them alters nothing stored unless they
	/// are passed back to SetSchoolData.
	/// </summary>
	public static TeamStatusData GetTeamStatusData(int _no, DataType _type) { return GetSchoolData(_no, _type).teamStatus; }
	public static CharacterData[] GetCharacters(int _no, DataType _type) { return GetSchoolData(_no, _type).characters; }
	public static string GetCharacterName(int _no, int _charaNo, DataType _type) { return GetCharacters(_no, _type)[_charaNo].name; }
	public static int GetCharacterItemNo(int _no, int _charaNo, DataType _type) { return GetCharacters(_no, _type)[_charaNo].itemNo; }

	// --------------------------------------------------
	// 設定
	// --------------------------------------------------
	public static void SetSchoolName(int _no, string _name, DataType _type, bool _save) { Change(_no, _type, _save, d => d.schoolName = _name); }
	public static void SetUniformNo(int _no, int _uniformNo, DataType _type, bool _save) { Change(_no, _type, _save, d => d.uniformNo = _uniformNo); }
	public static void SetBallNo(int _no, int _ballNo, DataType _type, bool _save) { Change(_no, _type, _save, d => d.ballNo = _ballNo); }
	public static void SetFormationNo(int _no, int _formationNo, DataType _type, bool _save) { Change(_no, _type, _save, d => d.formationNo = _formationNo); }
	/// <summary>
	/// Unlike most setters, this one never calls PlayerPrefs.Save.
	/// </summary>
	public static void SetPrefectures(int _no, int _pref, DataType _type) { Change(_no, _type, false, d => d.prefectures = _pref); }
	public static void SetIsUseTournament(int _no, bool _use, DataType _type, bool _save) { Change(_no, _type, _save, d => d.isUseTournament = _use); }
	public static void SetIsUseNationalExpedition(int _no, bool _use, DataType _type, bool _save) { Change(_no, _type, _save, d => d.isUseNationalExpedition = _use); }
	public static void SetTeamStatusParams(int _no, int[] _params, DataType _type, bool _save) { Change(_no, _type, _save, d => d.teamStatus.statusParams = (int[])_params.Clone()); }

	public static void SetCharacterData(int _no, int _charaNo, string _name, int _uniformNumber, int _itemNo, DataType _type, bool _save)
	{
		// _charaNo must be 0 to 10; the whole player entry is replaced.
		Change(_no, _type, _save, d => d.characters[_charaNo] = new CharacterData { name = _name, uniformNumber = _uniformNumber, itemNo = _itemNo });
	}

	// --------------------------------------------------
	// 選択枠
	// --------------------------------------------------
	public static int GetSelectSchoolNo(int _slot)
	{
		// Unset slots read as 0, the first own school.
		return PlayerPrefs.GetInt(PREF_SELECT_SCHOOL_NO + _slot, 0);
	}

	public static void SetSelectSchoolNo(int _schoolNo, int _slot, bool _save)
	{
		PlayerPrefs.SetInt(PREF_SELECT_SCHOOL_NO + _slot, _schoolNo);
		if (_save) PlayerPrefs.Save();
	}

	// --------------------------------------------------
	// 試合で使うチーム（チーム0が自分側）
	// --------------------------------------------------
	/// <summary>
	/// 試合のチームのデータ。NONEなら今のモード。
	/// シングル：0＝サイド0の選択、1＝BATTLE_OPPONENT 0 ／ マルチ：各サイドの選択 ／ 大会：0＝TOURNAMENT_OWN 0、1＝BATTLE_OPPONENT 0 ／
	/// それ以外：0＝選択枠2の学校、1＝BATTLE_OPPONENT 0
	/// </summary>
	public static SchoolTeamData GetCommonSchoolData(int _teamNo, ParamType _paramType, GameSaveData.MainGameMode _mode)
	{
		// NONE is replaced by the saved game mode before choosing.
		if (_mode == GameSaveData.MainGameMode.NONE) _mode = GameSaveData.GetSelectMainGameMode();
		switch (_mode)
		{
			case GameSaveData.MainGameMode.SINGLE:
				return _teamNo == 0 ? GetTeam(GetSelectSchoolNo(0), 0) : GetSchoolData(0, DataType.BATTLE_OPPONENT);
			case GameSaveData.MainGameMode.MULTI:
				// Each side uses its own select slot, and "leave it to me" sides each keep their
				// own random school.
				return GetTeam(GetSelectSchoolNo(_teamNo), _teamNo);
			case GameSaveData.MainGameMode.TOURNAMENT:
				return GetSchoolData(0, _teamNo == 0 ? DataType.TOURNAMENT_OWN : DataType.BATTLE_OPPONENT);
			default:
				return _teamNo == 0 ? GetTeam(GetSelectSchoolNo(2), 0) : GetSchoolData(0, DataType.BATTLE_OPPONENT);
		}
	}

	/// <summary>
	/// 自分の学校（4以上はサイドの「おまかせ」の学校）
	/// </summary>
	static SchoolTeamData GetTeam(int _schoolNo, int _side)
	{
		// Numbers 4 and above use a random school per side, made on first use and kept until
		// CreateLeaveData replaces it.
		if (_schoolNo < 4) return GetSchoolData(_schoolNo, DataType.OWN);
		if (leaveData[_side] == null) leaveData[_side] = CreateRandomData();
		return leaveData[_side];
	}

	public static string GetCommonSchoolName(int _teamNo, bool _inputName = false, GameSaveData.MainGameMode _mode = GameSaveData.MainGameMode.NONE)
	{
		return GetSchoolName(GetCommonSchoolData(_teamNo, ParamType.ALL, _mode).schoolName, _inputName ? SchoolNameType.INPUT_NAME : SchoolNameType.NORMAL);
	}

	public static string GetCommonCharacterName(int _teamNo, int _charaNo, GameSaveData.MainGameMode _mode)
	{
		return GetCommonSchoolData(_teamNo, ParamType.ALL, _mode).characters[_charaNo].name;
	}

	public static int GetCommonCharacterUniformNumber(int _teamNo, int _charaNo, GameSaveData.MainGameMode _mode)
	{
		return GetCommonSchoolData(_teamNo, ParamType.ALL, _mode).characters[_charaNo].uniformNumber;
	}

	public static float GetCommonWinningPercentage(int _teamNo, GameSaveData.MainGameMode _mode)
	{
		return GetCommonSchoolData(_teamNo, ParamType.ALL, _mode).winningPercentage;
	}

	// --------------------------------------------------
	// 作成
	// --------------------------------------------------
	/// <summary>
	/// 「おまかせ」の学校を、サイド0〜(_num−1)の分作り直す
	/// </summary>
	public static void CreateLeaveData(int _num)
	{
		// Stops at leaveData's length, so a larger _num only refreshes the existing sides.
		for (int i = 0; i < _num && i < leaveData.Length; i++) leaveData[i] = CreateRandomData();
	}

	/// <summary>
	/// シングルの対戦相手を BATTLE_OPPONENT 0 に作る（_schoolNo が−1ならサイド1の選択）
	/// </summary>
	public static void CreateEnemyData(int _schoolNo)
	{
		// The choice goes through GetTeam for side 1, so a "leave it to me" pick copies side 1's
		// random school; the write is not saved.
		SetSchoolData(GetTeam(_schoolNo < 0 ? GetSelectSchoolNo(1) : _schoolNo, 1), 0, DataType.BATTLE_OPPONENT, false);
	}

	/// <summary>
	/// 大会の穴埋め用の学校を、TOURNAMENT の枠 _no に入れるために作る（枠 1〜(_no−1) は今回入れた学校）。
	/// 県は今読み込む大会の地域（県大会はプロフィールの県、地方大会はその地方、全国大会はどこでも）から、まだ組み合わせにない県を先に選ぶ
	/// （地方大会の組み合わせは1・2試合目に同じ県の学校を並べないので、同じ県ばかりでは組めない）。名前は組み合わせと自分の学校にない名前にする
	/// </summary>
	public static void CreateTournamentDamySchoolData(int _no)
	{
		damyData = CreateRandomData();
		// The home prefecture is the one stored in the online profile.
		int own = GetPrefectures(0, DataType.NETWORK_PROFILE);
		// The area below covers every prefecture for NATIONAL_COMPE and the home region for
		// REGIONAL_COMPE, with 東北 added when home is 0. Otherwise it is home alone.
		GameSaveData.TournamentType type = GameSaveData.CheckNeedTournamentOpponent(SingletonCustom<NiftyNetwork>.Instance.GetClock());
		// 北海道の地方大会は「北海道東北大会」なので、東北の県も入る
		int[] area = Enumerable.Range(0, OnlineUserData.AddressList.Length).Where(p => p == own || type == GameSaveData.TournamentType.NATIONAL_COMPE
			|| type == GameSaveData.TournamentType.REGIONAL_COMPE && (GameDataParams.GetRegionalName(p) == GameDataParams.GetRegionalName(own) || own == 0 && GameDataParams.GetRegionalName(p) == "東北")).ToArray();
		// _no must be at least 1; for 1 the bracket is empty.
		SchoolTeamData[] bracket = Enumerable.Range(1, _no - 1).Select(i => GetSchoolData(i, DataType.TOURNAMENT)).ToArray();
		// Free prefectures exclude home and any already placed. For example, a regional area of 6
		// with home and 3 distinct placed ones leaves 2. If none are free, the pick falls back to
		// the whole area, home included.
		int[] free = area.Where(p => p != own && !bracket.Any(d => d.prefectures == p)).ToArray();
		damyData.prefectures = free.Length > 0 ? free[UnityEngine.Random.Range(0, free.Length)] : area[UnityEngine.Random.Range(0, area.Length)];
		// Names to avoid are the bracket, all four own slots and TOURNAMENT_OWN 0.
		string[] names = bracket.Select(d => d.schoolName).Concat(Enumerable.Range(0, 4).Select(i => GetSchoolData(i, DataType.OWN).schoolName)).Append(GetSchoolData(0, DataType.TOURNAMENT_OWN).schoolName).ToArray();
		// A head is kept only if head + 高校 is not one of those names.
		string[] heads = SCHOOL_NAME_HEAD.Where(h => !names.Contains(h + schoolNameTypeList[0])).ToArray();
		damyData.schoolName = heads[UnityEngine.Random.Range(0, heads.Length)] + schoolNameTypeList[0];
	}

	public static SchoolTeamData GetTournamentDamySchoolData()
	{
		// Null until CreateTournamentDamySchoolData has run; each run replaces it.
		return damyData;
	}

	/// <summary>
	/// サーバーのデータから学校を作って保存する。
	/// teamData は「名前,背番号,アイテム」を11人分「/」でつなぎ、「|」のあとにチームステータス4つを「,」でつないだもの。読めない部分は作った値のまま
	/// </summary>
	public static void RestoreServerDatas(int _no, string _schoolName, int _uniformNo, int _formationNo, string _teamData, int _foundationDay, int _address, int _tactics, int _totalWin, int _totalLose, int _totalDraw, DataType _type)
	{
		// Starts from a random school, so anything the string lacks keeps a random value.
		SchoolTeamData data = CreateRandomData();
		data.schoolName = _schoolName;
		data.uniformNo = _uniformNo;
		data.formationNo = _formationNo;
		data.prefectures = _address;
		data.tacticsType = _tactics;
		int total = _totalWin + _totalLose + _totalDraw;
		// For example, 6 wins, 3 losses and 1 draw give 0.6; no games give −1.
		data.winningPercentage = total > 0 ? (float)_totalWin / total : -1f;
		// Null is read as empty, which gives one empty player entry and no status part.
		string[] part = (_teamData ?? "").Split('|');
		string[] chara = part[0].Split('/');
		for (int i = 0; i < CHARACTER_NUM && i < chara.Length; i++)
		{
			string[] v = chara[i].Split(',');
			// An entry needs exactly three comma parts with a numeric number and item; otherwise
			// that player keeps the random values. Entries after the eleventh are ignored.
			if (v.Length == 3 && int.TryParse(v[1], out int number) && int.TryParse(v[2], out int item))
			{
				data.characters[i] = new CharacterData { name = v[0], uniformNumber = number, itemNo = item };
			}
		}
		string[] status = part.Length > 1 ? part[1].Split(',') : new string[0];
		for (int i = 0; i < data.teamStatus.statusParams.Length && i < status.Length; i++)
		{
			// A value that fails to parse becomes 0, as TryParse writes 0 on failure; missing
			// values stay random.
			int.TryParse(status[i], out data.teamStatus.statusParams[i]);
		}
		// Stored without PlayerPrefs.Save.
		SetSchoolData(data, _no, _type, false);
	}

	/// <summary>
	/// 自分の学校の初期データ（ユニフォームとフォーメーションは枠番号と同じ）
	/// </summary>
	static SchoolTeamData CreateDefaultData(int _no)
	{
		// For example, slot 2 gets もみじ高校, uniform 2, formation 2 and CHARACTER_NAME entries 22 to
		// 32.
		SchoolTeamData data = new SchoolTeamData { schoolName = OWN_SCHOOL_NAME[_no], uniformNo = _no, formationNo = _no };
		for (int i = 0; i < CHARACTER_NUM; i++) data.characters[i].name = CHARACTER_NAME[_no * CHARACTER_NUM + i];
		return data;
	}

	/// <summary>
	/// ランダムな学校
	/// </summary>
	static SchoolTeamData CreateRandomData()
	{
		// Uniform and formation are drawn below the counts their list managers report.
		SchoolTeamData data = new SchoolTeamData {
			schoolName = SCHOOL_NAME_HEAD[UnityEngine.Random.Range(0, SCHOOL_NAME_HEAD.Length)] + schoolNameTypeList[0],
			prefectures = UnityEngine.Random.Range(0, OnlineUserData.AddressList.Length),
			uniformNo = UnityEngine.Random.Range(0, SingletonCustom<UniformListManager>.Instance.GetNum()),
			formationNo = UnityEngine.Random.Range(0, SingletonCustom<FormationListManager>.Instance.GetNum()),
			tacticsType = UnityEngine.Random.Range(0, OnlineUserData.TacticsList.Length),
		};
		// Names are drawn independently, so a team can repeat a name.
		for (int i = 0; i < CHARACTER_NUM; i++) data.characters[i].name = CHARACTER_NAME[UnityEngine.Random.Range(0, CHARACTER_NAME.Length)];
		// Status items are 2 to 8, since integer Random.Range excludes the upper bound.
		for (int i = 0; i < data.teamStatus.statusParams.Length; i++) data.teamStatus.statusParams[i] = UnityEngine.Random.Range(2, 9);
		return data;
	}
}
