/*
 * Wraps PlayerPrefs under string keys made of a fixed prefix plus a number, so each kind of value
 * shares one prefix and differs only by item, player, type or match number. Getters pass defaults,
 * so a fresh save reads as 0 points, CPU strength WEAK and team status 5,5,5,5. The tournament
 * part models an eight-entry bracket through bit arithmetic on the player's entry number. Calls
 * given TournamentType.MAX or −1 resolve those values from the stored current type, round and
 * entry number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// セーブデータ。ポイント・所持数・選択・大会の状態は PlayerPrefs に書き、最後の引数 save が true の Setter はその場で PlayerPrefs.Save() する。
/// モード・編集中の値・使用数リストなど画面の間で受け渡す値はメモリだけに持つ。
/// プレイヤー番号 −1 はシングルプレイの枠、0 以上はマルチの各プレイヤーの枠。
/// </summary>
public static class GameSaveData
{
	/// <summary>ゲームモード</summary>
	public enum MainGameMode { NONE, SINGLE, MULTI, NETWORK, TOURNAMENT, SCHOOL_EDIT, RANDOM_MATCH, MINI_GAME }
	/// <summary>大会（県大会→地方大会→全国大会）。引数の MAX は「今の大会」</summary>
	public enum TournamentType { PREFECTURAL_COMPE, REGIONAL_COMPE, NATIONAL_COMPE, MAX }
	/// <summary>CPUの強さ（GameDataParams.AiStrength と同じ番号）</summary>
	public enum CpuStrenght { POOR, WEAK, NORMAL, STRONG, VERY_STRONG }

	/// <summary>初期のチームステータスポイント</summary>
	const int TEAM_STATUS_POINT_DEF = 20;
	/// <summary>最初から持っているユニフォーム・フォーメーションの数（0〜3）</summary>
	const int FIRST_HAVE_NUM = 4;
	/// <summary>大会の1サイクルの日数：開催日に県大会、翌日に地方大会、翌々日に全国大会、その次の日から新しい大会を始められる</summary>
	const int TOURNAMENT_CYCLE_DAYS = 3;

	// 画面の間で受け渡す値
	static MainGameMode mainGameMode;
	/// <summary>
	/// None of these statics is written to PlayerPrefs; they start from their initialisers each
	/// time the app's code loads.
	/// </summary>
	static bool isEditSchoolData;
	static int editUniformNo;
	static int editFormationNo;
	static int editItemNo;
	/// <summary>
	/// Four slots, matching the four comma-separated numbers that GetTeamStatus parses.
	/// </summary>
	static int[] editTeamStatus = new int[4];
	/// <summary>
	/// Starts as an empty array, so a read before any Set gives an empty copy instead of null.
	/// </summary>
	static SchoolData.CharacterData[] editCharaData = new SchoolData.CharacterData[0];
	/// <summary>
	/// These lists hold one entry per use, so a number's use count is how many times it appears.
	/// </summary>
	static List<int> uniformUseList = new List<int>();
	static List<int> formationUseList = new List<int>();
	static List<int> itemUseList = new List<int>();
	static bool isVsCpu;
	static bool isFirstPlayerFirstAttack;
	static int matchTimeIndex;
	static int tournamentBenchNo;
	static GameDataParams.AiTacticsType cpuTacticsType;

	/// <summary>
	/// Every integer read goes through here; _def is returned while the key has never been written.
	/// </summary>
	static int GetInt(string _key, int _def = 0) { return PlayerPrefs.GetInt(_key, _def); }
	static void SetInt(string _key, int _value, bool _save)
	{
		PlayerPrefs.SetInt(_key, _value);
		// SetInt only changes PlayerPrefs in memory. Save() writes all pending changes to disk,
		// including earlier ones made with _save false.
		if (_save) PlayerPrefs.Save();
	}

	// --------------------------------------------------
	// モード
	// --------------------------------------------------
	public static MainGameMode GetSelectMainGameMode() { return mainGameMode; }
	public static void SetSelectMainGameMode(MainGameMode _mode) { mainGameMode = _mode; }
	public static bool CheckSelectMainGameMode(MainGameMode _mode) { return mainGameMode == _mode; }

	// --------------------------------------------------
	// ポイント
	// --------------------------------------------------
	public static int GetHavePoint() { return GetInt("HAVE_POINT"); }
	/// <summary>
	/// A read-modify-write on one key; for example, adding 50 to a stored 120 writes 170.
	/// </summary>
	public static void AddHavePoint(int _point, bool _save = false) { SetInt("HAVE_POINT", GetHavePoint() + _point, _save); }
	/// <summary>
	/// Never saves and does not clamp, so subtracting more than the balance stores a negative
	/// value.
	/// </summary>
	public static void ReduceHavePoint(int _point) { SetInt("HAVE_POINT", GetHavePoint() - _point, false); }

	// --------------------------------------------------
	// 所持数（アイテム0「なし」は最初から1つ、ユニフォームとフォーメーションは0〜3を最初から1つずつ）
	// --------------------------------------------------
	public static int GetItemHaveNum(int _no) { return GetInt("ITEM_HAVE_NUM_" + _no, _no == 0 ? 1 : 0); }
	/// <summary>
	/// Item 0 defaults to 1, so the "none" item counts as owned on a fresh save.
	/// </summary>
	public static void AddItemHaveNum(int _no, int _num = 1, bool _save = false) { SetInt("ITEM_HAVE_NUM_" + _no, GetItemHaveNum(_no) + _num, _save); }
	/// <summary>
	/// Unlocked means a count above 0; the count itself can go higher than 1.
	/// </summary>
	public static bool IsUnlockItem(int _no) { return GetItemHaveNum(_no) > 0; }
	/// <summary>
	/// With FIRST_HAVE_NUM at 4, uniforms 0 to 3 read as 1 until a value is written, and uniforms 4
	/// and up read as 0.
	/// </summary>
	public static int GetUniformHaveNum(int _no) { return GetInt("UNIFORM_HAVE_NUM_" + _no, _no < FIRST_HAVE_NUM ? 1 : 0); }
	public static void AddUniformHaveNum(int _no, int _num = 1, bool _save = false) { SetInt("UNIFORM_HAVE_NUM_" + _no, GetUniformHaveNum(_no) + _num, _save); }
	public static bool IsUnlockUniform(int _no) { return GetUniformHaveNum(_no) > 0; }
	public static int GetFormationHaveNum(int _no) { return GetInt("FORMATION_HAVE_NUM_" + _no, _no < FIRST_HAVE_NUM ? 1 : 0); }
	public static void AddFormationHaveNum(int _no, int _num = 1, bool _save = false) { SetInt("FORMATION_HAVE_NUM_" + _no, GetFormationHaveNum(_no) + _num, _save); }
	public static bool IsUnlockFormation(int _no) { return GetFormationHaveNum(_no) > 0; }

	// --------------------------------------------------
	// 使用数リスト（自分の学校0〜3が使っている数。学校編成の前に作り直す）
	// --------------------------------------------------
	public static void ResetUniformUseNumList() { uniformUseList.Clear(); }
	public static void AddUniformUseNumList(int _schoolNo, int _uniformNo) { uniformUseList.Add(_uniformNo); }
	/// <summary>
	/// Counts by scanning the list; for example, after adding uniforms 2, 5 and 2, the count for 2
	/// is 2.
	/// </summary>
	public static int GetUniformUseNumList(int _uniformNo) { return uniformUseList.FindAll(n => n == _uniformNo).Count; }
	public static void ResetFormationUseNumList() { formationUseList.Clear(); }
	public static void AddFormationUseNumList(int _schoolNo, int _formationNo) { formationUseList.Add(_formationNo); }
	public static int GetFormationUseNumList(int _formationNo) { return formationUseList.FindAll(n => n == _formationNo).Count; }
	public static void ResetItemUseNumList() { itemUseList.Clear(); }
	/// <summary>1選手分を加える（アイテム0「なし」は数えない）</summary>
	public static void SetItemUseNumList(int _schoolNo, int _itemNo) { if (_itemNo != 0) itemUseList.Add(_itemNo); }
	/// <summary>
	/// For example, after SetItemUseNumList with items 3, 0 and 3, this gives 2 for item 3 and 0
	/// for item 0.
	/// </summary>
	public static int GetItemUseNum(int _itemNo) { return itemUseList.FindAll(n => n == _itemNo).Count; }

	// --------------------------------------------------
	// 学校編成中の値（配列は渡すときも受け取るときもコピー）
	// --------------------------------------------------
	public static void SetEditSchoolData(bool _edit) { isEditSchoolData = _edit; }
	public static bool IsEditSchoolData() { return isEditSchoolData; }
	public static int GetSchoolEditSelectUniformNo() { return editUniformNo; }
	public static void SetSchoolEditSelectUniformNo(int _no) { editUniformNo = _no; }
	public static int GetSchoolEditSelectFormationNo() { return editFormationNo; }
	public static void SetSchoolEditSelectFormationNo(int _no) { editFormationNo = _no; }
	public static int GetSchoolEditSelectItemNo() { return editItemNo; }
	public static void SetSchoolEditSelectItemData(int _itemNo) { editItemNo = _itemNo; }
	/// <summary>
	/// Getter and setter both clone, so editing either the returned array or the one passed in
	/// leaves the stored array unchanged.
	/// </summary>
	public static int[] GetSchoolEditTeamStatus() { return (int[])editTeamStatus.Clone(); }
	public static void SetSchoolEditTeamStatus(int[] _params) { editTeamStatus = (int[])_params.Clone(); }
	/// <summary>
	/// Copies through a JSON round trip in both directions, so every CharacterData is a new object
	/// and edits on one side never reach the other.
	/// </summary>
	public static SchoolData.CharacterData[] GetSchoolEditSelectCharaData() { return DeepCopyHelper.DeepCopy(editCharaData); }
	public static void SetSchoolEditSelectCharaData(SchoolData.CharacterData[] _data) { editCharaData = DeepCopyHelper.DeepCopy(_data); }

	// --------------------------------------------------
	// モード・プレイヤーごとの選択
	// --------------------------------------------------
	public static int GetSelectUniformNo(int _playerNo = -1) { return GetInt("SELECT_UNIFORM_NO_" + (_playerNo + 1)); }
	/// <summary>
	/// The key suffix is the player number plus 1: the single-play slot −1 uses suffix 0 and multi
	/// player 0 uses suffix 1. These setters never save.
	/// </summary>
	public static void SetSelectUniformNo(int _no, int _playerNo = -1) { SetInt("SELECT_UNIFORM_NO_" + (_playerNo + 1), _no, false); }
	public static int GetSelectFormationNo(int _playerNo = -1) { return GetInt("SELECT_FORMATION_NO_" + (_playerNo + 1)); }
	public static void SetSelectFormationNo(int _no, int _playerNo = -1) { SetInt("SELECT_FORMATION_NO_" + (_playerNo + 1), _no, false); }
	public static int GetSelectItemNo(int _playerNo = -1) { return GetInt("SELECT_ITEM_NO_" + (_playerNo + 1)); }
	public static void SetSelectItemNo(int _itemNo, int _playerNo = -1) { SetInt("SELECT_ITEM_NO_" + (_playerNo + 1), _itemNo, false); }

	/// <summary>マルチで選んでいるプレイヤー（この3画面は学校編成からしか開かれず、選ぶのはプレイヤー0）</summary>
	public static int GetUniformSelectPlayrNo() { return 0; }
	public static int GetFormationSelectPlayrNo() { return 0; }
	public static int GetTeamStatusSelectPlayrNo() { return 0; }

	/// <summary>チームステータス4項目</summary>
	public static int[] GetTeamStatus(int _playerNo)
	{
		// Parses a comma-joined string. With nothing saved it yields {5,5,5,5}, whose sum of 20
		// equals TEAM_STATUS_POINT_DEF; a non-numeric part makes int.Parse throw.
		return Array.ConvertAll(PlayerPrefs.GetString("SELECT_TEAM_STATUS_" + (_playerNo + 1), "5,5,5,5").Split(','), int.Parse);
	}

	public static void SetTeamStatus(int[] _params, int _playerNo, bool _save)
	{
		// Stored as text such as "6,4,5,5", with the order of the values kept.
		PlayerPrefs.SetString("SELECT_TEAM_STATUS_" + (_playerNo + 1), string.Join(",", _params));
		if (_save) PlayerPrefs.Save();
	}

	/// <summary>チームステータスに振り分けられるポイントの合計</summary>
	public static int GetTeamStatusPoint() { return GetInt("TEAM_STATUS_POINT", TEAM_STATUS_POINT_DEF); }
	/// <summary>
	/// Adds to the total pool; the default of 20 applies only until the first write.
	/// </summary>
	public static void AddTeamStatusPoint(int _point, bool _save) { SetInt("TEAM_STATUS_POINT", GetTeamStatusPoint() + _point, _save); }

	// --------------------------------------------------
	// 試合の設定
	// --------------------------------------------------
	public static void SetIsVsCpu(bool _vsCpu) { isVsCpu = _vsCpu; }
	/// <summary>人が操作するプレイヤーの数</summary>
	public static int GetPlayerNum() { return isVsCpu ? 1 : GlobalDefine.synchroMax; }
	/// <summary>
	/// Against the CPU, one slot is human and synchroMax − 1 slots are CPU; otherwise every slot is
	/// human and this returns 0.
	/// </summary>
	public static int GetCpuNum() { return GlobalDefine.synchroMax - GetPlayerNum(); }
	public static void SetFirstPlayerFirstAttack(bool _first) { isFirstPlayerFirstAttack = _first; }
	public static bool IsFirstPlayerFirstAttack() { return isFirstPlayerFirstAttack; }
	public static void SetSelectMatchTimeIndex(int _index) { matchTimeIndex = _index; }
	public static int GetSelectMatchTimeIndex() { return matchTimeIndex; }
	public static int GetSelectArea() { return GetInt("SELECT_AREA"); }
	public static void SetSelectArea(int _area, bool _save = false) { SetInt("SELECT_AREA", _area, _save); }
	public static int GetCpuStrength() { return GetInt("CPU_STRENGTH", (int)CpuStrenght.WEAK); }
	public static void SetCpuStrength(int _strength, bool _save) { SetInt("CPU_STRENGTH", _strength, _save); }
	/// <summary>
	/// Both overloads write the same key; this one casts the enum, relying on AiStrength and
	/// CpuStrenght sharing numbers.
	/// </summary>
	public static void SetCpuStrength(GameDataParams.AiStrength _strength, bool _save = false) { SetInt("CPU_STRENGTH", (int)_strength, _save); }
	public static void SetCpuTacticsType(GameDataParams.AiTacticsType _type) { cpuTacticsType = _type; }
	public static GameDataParams.AiTacticsType GetCpuTacticsType() { return cpuTacticsType; }

	// --------------------------------------------------
	// 大会の日程（日付はサーバー時計の日付で数える）
	// --------------------------------------------------
	public static DateTime GetTournamentOpenDay() { return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("TOURNAMENT_OPEN_DAY", "0"))); }
	/// <summary>
	/// Stored as the ToBinary long in string form. With nothing saved, "0" becomes
	/// DateTime.FromBinary(0), the minimum date, so elapsed days come out very large. The setter
	/// does not call Save.
	/// </summary>
	public static void SetTournamentOpenDay(DateTime _day) { PlayerPrefs.SetString("TOURNAMENT_OPEN_DAY", _day.ToBinary().ToString()); }

	/// <summary>開催日から何日たったか（大会の種類の番号の日がその大会の日）</summary>
	public static int CheckTournamentOpenElapsedDay(DateTime _clock) { return (_clock.Date - GetTournamentOpenDay().Date).Days; }

	/// <summary>今の大会の日が過ぎて、次の日になったか</summary>
	public static bool CheckNextTournamentOpenDay(DateTime _clock) { return CheckTournamentOpenElapsedDay(_clock) > (int)GetNowTournamentType(); }

	/// <summary>新しい大会を始められるか（前の大会の3日が終わった、または県大会の組み合わせをまだ作っていない）</summary>
	public static bool CheckStartTournamentOpenDay(DateTime _clock)
	{
		// For example, for a tournament opened on day D with its prefectural bracket made, day D+2
		// gives elapsed 2 < 3 and false, while D+3 gives true. A fresh save is true by both
		// clauses.
		return CheckTournamentOpenElapsedDay(_clock) >= TOURNAMENT_CYCLE_DAYS || !IsLoadTournamentOpponent(TournamentType.PREFECTURAL_COMPE);
	}

	/// <summary>新しい大会を始められるまでの日数（0以下なら今始められる、1なら明日）</summary>
	public static int CheckNextTournamentOpenDays(DateTime _clock)
	{
		// For example, elapsed 1 with the prefectural bracket already made gives 3 − 1 = 2 days to
		// wait; it returns 0 as soon as a new tournament can start.
		return CheckStartTournamentOpenDay(_clock) ? 0 : TOURNAMENT_CYCLE_DAYS - CheckTournamentOpenElapsedDay(_clock);
	}

	/// <summary>
	/// 今日プレイヤーが入る大会で、対戦相手を読み込む必要がある大会（なければ MAX）。
	/// 参加していなくて新しい大会を始められるなら県大会、参加中で今の大会に優勝し次の大会の日が来たならその大会（その日を過ぎていても、不戦敗の組み合わせを作るため）
	/// </summary>
	public static TournamentType CheckNeedTournamentOpponent(DateTime _clock)
	{
		// When not entered, only the prefectural tournament can be needed, and only once a new
		// cycle is allowed.
		if (!IsTournamentPt())
		{
			return CheckStartTournamentOpenDay(_clock) ? TournamentType.PREFECTURAL_COMPE : TournamentType.MAX;
		}
		TournamentType now = GetNowTournamentType();
		// Every part must hold: the player is not eliminated and not yet at the national stage.
		// The final (round 2, match 0) must already be reflected, with a decided winner (0 or 1,
		// not a draw or −1). The elapsed days must also be past the current stage's index. For
		// example, with the prefectural final decided, one day after opening gives elapsed 1 > 0,
		// so the regional tournament is returned.
		if (!IsTournamentLose() && now < TournamentType.NATIONAL_COMPE && IsTournamentBattled(2, 0) && CalcManager.CheckRange(GetTournamentBattleResult(2, 0), 0, 1)
			&& CheckTournamentOpenElapsedDay(_clock) > (int)now)
		{
			return now + 1;
		}
		return TournamentType.MAX;
	}

	// --------------------------------------------------
	// 大会の状態
	// --------------------------------------------------
	static int TypeNo(TournamentType _type) { return (int)(_type == TournamentType.MAX ? GetNowTournamentType() : _type); }

	/// <summary>
	/// Stored as the enum's int, so a fresh save reads 0, the prefectural tournament. TypeNo maps
	/// MAX to this value, so every MAX-keyed call depends on it.
	/// </summary>
	public static TournamentType GetNowTournamentType() { return (TournamentType)GetInt("TOURNAMENT_NOW_TYPE"); }
	public static void SetNowTournamentType(TournamentType _type, bool _save) { SetInt("TOURNAMENT_NOW_TYPE", (int)_type, _save); }
	public static bool CheckNowTournamentType(TournamentType _type) { return GetNowTournamentType() == _type; }
	/// <summary>大会に参加中か</summary>
	public static bool IsTournamentPt() { return GetInt("TOURNAMENT_PT") != 0; }
	/// <summary>
	/// Flags are stored as 1 or 0, and any non-zero value reads as true.
	/// </summary>
	public static void SetTournamentPt(bool _pt, bool _save) { SetInt("TOURNAMENT_PT", _pt ? 1 : 0, _save); }
	/// <summary>敗退したか</summary>
	public static bool IsTournamentLose() { return GetInt("TOURNAMENT_LOSE") != 0; }
	/// <summary>
	/// Never saves; the value reaches disk with the next saving call.
	/// </summary>
	public static void SetTournamentLose(bool _lose) { SetInt("TOURNAMENT_LOSE", _lose ? 1 : 0, false); }
	/// <summary>組み合わせを作ったか（作った組み合わせはその場で保存する）</summary>
	public static bool IsLoadTournamentOpponent(TournamentType _type) { return GetInt("TOURNAMENT_LOAD_OPPONENT_" + TypeNo(_type)) != 0; }
	/// <summary>
	/// Always saves, so a generated bracket survives a restart. The key uses the resolved type
	/// number.
	/// </summary>
	public static void SetLoadTournamentOpponent(bool _load, TournamentType _type) { SetInt("TOURNAMENT_LOAD_OPPONENT_" + TypeNo(_type), _load ? 1 : 0, true); }
	/// <summary>プレイヤーの参加番号0〜7（敗退後に組み合わせを作ったときは8）</summary>
	public static int GetTournamentPtNo(TournamentType _type = TournamentType.MAX) { return GetInt("TOURNAMENT_PT_NO_" + TypeNo(_type)); }
	/// <summary>
	/// The entry number's bits are read by ConvertPtNoToBenchNo and ConvertPtNoToBattleNo.
	/// </summary>
	public static void SetTournamentPtNo(int _no, TournamentType _type, bool _save) { SetInt("TOURNAMENT_PT_NO_" + TypeNo(_type), _no, _save); }
	/// <summary>勝ち上がった回戦数（今戦う回戦 0〜2）</summary>
	public static int GetTournamentBattleNum(TournamentType _type = TournamentType.MAX) { return GetInt("TOURNAMENT_BATTLE_NUM_" + TypeNo(_type)); }
	/// <summary>
	/// A read-modify-write, so adding 1 moves the stored round index forward by one.
	/// </summary>
	public static void AddTournamentBattleNum(TournamentType _type, int _num, bool _save) { SetInt("TOURNAMENT_BATTLE_NUM_" + TypeNo(_type), GetTournamentBattleNum(_type) + _num, _save); }
	/// <summary>今の試合でのプレイヤーの側（0＝組の前、1＝組の後）</summary>
	public static int ConvertPtNoToBenchNo() { return (GetTournamentPtNo() >> GetTournamentBattleNum()) & 1; }
	public static void SetTournamentBenchNo(int _benchNo) { tournamentBenchNo = _benchNo; }

	/// <summary>参加番号の学校がその回戦で戦う試合の番号（−1 は今のプレイヤー・今の回戦）</summary>
	public static int ConvertPtNoToBattleNo(int _ptNo = -1, int _battleNum = -1, TournamentType _type = TournamentType.MAX)
	{
		// −1 is resolved from values stored for _type, so these defaults only make sense once an
		// entry number and round have been saved.
		if (_ptNo < 0) _ptNo = GetTournamentPtNo(_type);
		if (_battleNum < 0) _battleNum = GetTournamentBattleNum(_type);
		// Each round halves the bracket, so dropping the low battleNum + 1 bits gives the match
		// number, while the bit at battleNum gives the side. For example, entry 5 (binary 101)
		// plays match 2 on side 1 in round 0, match 1 on side 0 in round 1, and match 0 on side 1
		// in round 2.
		return _ptNo >> (_battleNum + 1);
	}

	/// <summary>試合のキー（回戦 −1 は今の回戦、試合 −1 はプレイヤーの試合）</summary>
	static string MatchKey(ref int _battleNum, ref int _battleNo, TournamentType _type)
	{
		// The ref parameters pass the resolved round and match back to the caller, which
		// SetTournamentBattleResult uses afterwards.
		if (_battleNum < 0) _battleNum = GetTournamentBattleNum(_type);
		if (_battleNo < 0) _battleNo = ConvertPtNoToBattleNo(-1, _battleNum, _type);
		// For example, regional (1), round 0, match 3 gives "1_0_3"; each caller adds its own
		// prefix.
		return TypeNo(_type) + "_" + _battleNum + "_" + _battleNo;
	}

	/// <summary>試合の結果：0・1＝勝った側（組の前・後）、2＝引き分け、−1＝未決定</summary>
	public static int GetTournamentBattleResult(int _battleNum, int _battleNo, TournamentType _type = TournamentType.MAX)
	{
		// An unwritten key reads −1, which means undecided.
		return GetInt("TOURNAMENT_RESULT_" + MatchKey(ref _battleNum, ref _battleNo, _type), -1);
	}

	/// <summary>試合の得点（負なら未決定・不戦）</summary>
	public static int GetTournamentResultPoint(int _side, int _battleNum, int _battleNo, TournamentType _type)
	{
		// The side digit is joined straight to the prefix, as in TOURNAMENT_POINT0_0_1_0, matching
		// the keys that SetTournamentBattleResult writes.
		return GetInt("TOURNAMENT_POINT" + _side + "_" + MatchKey(ref _battleNum, ref _battleNo, _type), -1);
	}

	/// <summary>
	/// 試合の得点を記録し、勝った側を決める。得点の順は、敗退していないプレイヤーの試合（試合 −1 を含む）か _isPlayerPoint なら
	/// （プレイヤー, 相手）、それ以外は（組の前, 組の後）。不戦敗は（−2, −1）でプレイヤーの負け
	/// </summary>
	public static void SetTournamentBattleResult(int _point0, int _point1, int _battleNum, int _battleNo, TournamentType _type, bool _save, bool _isPlayerPoint = false)
	{
		// This check comes before MatchKey because MatchKey replaces a negative _battleNo with the
		// resolved match.
		bool playerPoint = _isPlayerPoint || _battleNo < 0;
		string key = MatchKey(ref _battleNum, ref _battleNo, _type);
		// The points are also read as player first when the resolved match is the player's own,
		// but only while the player has not lost.
		playerPoint |= !IsTournamentLose() && _battleNo == ConvertPtNoToBattleNo(-1, _battleNum, _type);
		// Player-first points are turned into front/back order: when the entry number's bit at
		// this round is 1, the player is on the back side and the two are swapped. For example,
		// entry 5 in round 0 scoring 3 to 1 stores point0 = 1 and point1 = 3, giving result 1, the
		// player's side.
		if (playerPoint && ((GetTournamentPtNo(_type) >> _battleNum) & 1) == 1)
		{
			int temp = _point0;
			_point0 = _point1;
			_point1 = temp;
		}
		// These two writes do not save; the SetInt below writes them to disk together with the
		// result when _save is true.
		PlayerPrefs.SetInt("TOURNAMENT_POINT0_" + key, _point0);
		PlayerPrefs.SetInt("TOURNAMENT_POINT1_" + key, _point1);
		// A higher point0 gives 0, a higher point1 gives 1, and equal points give 2.
		SetInt("TOURNAMENT_RESULT_" + key, _point0 > _point1 ? 0 : _point0 < _point1 ? 1 : 2, _save);
	}

	/// <summary>結果を組み合わせ表に反映したか（印はその場で保存する）</summary>
	public static bool IsTournamentBattled(int _battleNum, int _battleNo, TournamentType _type = TournamentType.MAX)
	{
		// An unset key reads 0, so a match counts as not reflected until SetTournamentBattled
		// writes 1.
		return GetInt("TOURNAMENT_BATTLED_" + MatchKey(ref _battleNum, ref _battleNo, _type)) != 0;
	}

	public static void SetTournamentBattled(bool _battled, int _battleNum, int _battleNo, TournamentType _type)
	{
		// Always saves immediately.
		SetInt("TOURNAMENT_BATTLED_" + MatchKey(ref _battleNum, ref _battleNo, _type), _battled ? 1 : 0, true);
	}

	/// <summary>試合中に棄権した（プレイヤーの試合を不戦敗にする）</summary>
	public static void TournamentRetire()
	{
		// Round −1 and match −1 select the player's current match, so the points are player first.
		// The player's −2 is lower than the opponent's −1 on either side, so the stored result
		// names the opponent as winner.
		SetTournamentBattleResult(-2, -1, -1, -1, TournamentType.MAX, true);
	}

	/// <summary>
	/// 大会の組み合わせと結果を消す。MAX ならすべての大会に加えて、今の大会を県大会に、参加・敗退を無しに戻す（開催日と優勝記録は残す）
	/// </summary>
	public static void ResetTournamentData(TournamentType _type)
	{
		// Goes through stored types 0 to 2 and, unless _type is MAX, skips every type but the one
		// asked for.
		for (int t = 0; t < (int)TournamentType.MAX; t++)
		{
			if (_type != TournamentType.MAX && t != (int)_type) continue;
			PlayerPrefs.DeleteKey("TOURNAMENT_LOAD_OPPONENT_" + t);
			PlayerPrefs.DeleteKey("TOURNAMENT_PT_NO_" + t);
			PlayerPrefs.DeleteKey("TOURNAMENT_BATTLE_NUM_" + t);
			// Deletes keys for rounds 0 to 2 and match numbers 0 to 4 of that type.
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					string key = t + "_" + i + "_" + j;
					PlayerPrefs.DeleteKey("TOURNAMENT_RESULT_" + key);
					PlayerPrefs.DeleteKey("TOURNAMENT_POINT0_" + key);
					PlayerPrefs.DeleteKey("TOURNAMENT_POINT1_" + key);
					PlayerPrefs.DeleteKey("TOURNAMENT_BATTLED_" + key);
				}
			}
		}
		// Only a full reset touches the current type and the entry and loss flags. No Save is
		// called anywhere in this method.
		if (_type == TournamentType.MAX)
		{
			SetNowTournamentType(TournamentType.PREFECTURAL_COMPE, false);
			SetTournamentPt(false, false);
			SetTournamentLose(false);
		}
	}

	// --------------------------------------------------
	// 優勝記録
	// --------------------------------------------------
	public static int GetTournamentVictoryNum(TournamentType _type) { return GetInt("TOURNAMENT_VICTORY_NUM_" + TypeNo(_type)); }
	/// <summary>
	/// Victory and consecutive-victory counts use their own keys per type, and ResetTournamentData
	/// does not delete them.
	/// </summary>
	public static void AddTournamentVictoryNum(int _num, TournamentType _type, bool _save) { SetInt("TOURNAMENT_VICTORY_NUM_" + TypeNo(_type), GetTournamentVictoryNum(_type) + _num, _save); }
	public static void AddTournamentContinuityVictoryNum(int _num, TournamentType _type, bool _save)
	{
		// The consecutive count grows by _num on each call until
		// ResetTournamentContinuityVictoryNum writes 0.
		SetInt("TOURNAMENT_CONTINUITY_VICTORY_NUM_" + TypeNo(_type), GetInt("TOURNAMENT_CONTINUITY_VICTORY_NUM_" + TypeNo(_type)) + _num, _save);
	}
	public static void ResetTournamentContinuityVictoryNum(TournamentType _type) { SetInt("TOURNAMENT_CONTINUITY_VICTORY_NUM_" + TypeNo(_type), 0, false); }
}
