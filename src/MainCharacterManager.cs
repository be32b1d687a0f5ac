/*
 * Builds two teams of eleven CharacterScript objects in Init and drives them from UpdateMethod
 * while the game manager reports play. Each frame every team picks one chaser, then every
 * character takes exactly one role in priority order: restart kicker, human-controlled chaser,
 * keeper, CPU dribbler, CPU chaser, or formation runner. The restartChara field is set by
 * SetRestart and cleared by EndRestart or ClearRestart, and while it is set there are no ball
 * contests.
 */
using UnityEngine;

/// <summary>
/// 試合中のキャラクターの管理
/// 両チーム11人をフォーメーションで並べ、プレイヤーのチームは一番ボールに近いキャラをスティックとタップで動かす
/// それ以外（観戦モードでは両チーム）はCPUが動かす：一番近いキャラがボールを追い、持ったら相手ゴールへ運んでシュート
/// </summary>
public class MainCharacterManager : SingletonCustom<MainCharacterManager>
{
	public const int TEAM_MEMBER_NUM = 11;
	/// <summary>ボールに触れる距離</summary>
	private const float TOUCH_LENGTH = 1.0f;
	/// <summary>キーパーがキャッチできる距離</summary>
	private const float CATCH_LENGTH = 1.8f;
	/// <summary>キーパーがキャッチに成功する割合</summary>
	private const float CATCH_RATE = 0.35f;
	/// <summary>キーパーがキャッチできるゴールラインからの距離（ペナルティエリア）</summary>
	private const float PENALTY_AREA_LENGTH = 16.5f;
	/// <summary>ボールを持つ相手から1秒あたりに奪える割合</summary>
	private const float STEAL_RATE = 1.5f;
	/// <summary>CPUがシュートするゴールまでの距離</summary>
	private const float SHOOT_LENGTH = 22.0f;
	/// <summary>CPUがリスタートで蹴るまでの時間</summary>
	private const float RESTART_CPU_TIME = 1.0f;
	/// <summary>タップのキックの強さ（最小と、1秒長押しで足される分）</summary>
	private const float KICK_POWER_MIN = 14.0f;
	private const float KICK_POWER_ADD = 16.0f;

	/// <summary>選手の能力（チームステータスの4項目の順。守備はアイテムだけで上がる）</summary>
	public enum Param { SPEED, KICK, AIM, CATCH, DEFENCE, MAX_NUM }
	/// <summary>チームステータスの標準の値（倍率1になる値）</summary>
	private const int STATUS_BASE = 5;
	/// <summary>チームステータス・アイテムの1ポイントで上がる能力の倍率</summary>
	private const float PARAM_RATE = 0.05f;
	/// <summary>全能力が上がるアイテム</summary>
	private const int ITEM_ALL = (int)Param.MAX_NUM;
	/// <summary>
	/// アイテム番号ごとに上がる能力（ItemListManager の説明：キック力・シュート力はキック力、パス精度は狙い、セービングはキャッチ。
	/// スタミナ・ヘディングは試合にないので −1）。上がるポイントはレア度で小1・中2・大3
	/// </summary>
	private static readonly int[] ITEM_PARAM = {
		-1, (int)Param.KICK, (int)Param.DEFENCE, -1, -1, (int)Param.SPEED, -1, -1, (int)Param.AIM, (int)Param.SPEED, (int)Param.AIM,
		(int)Param.CATCH, (int)Param.DEFENCE, (int)Param.KICK, (int)Param.KICK, (int)Param.AIM, -1, (int)Param.KICK, (int)Param.SPEED, (int)Param.KICK, ITEM_ALL,
	};
	/// <summary>CPUの戦術ごとにフォーメーションから前へ出る距離（BALANCE, ATTACK, DEFENSE, TECHNIQUE）</summary>
	private static readonly float[] TACTICS_FORWARD = { 0.0f, 8.0f, -8.0f, 0.0f };

	/// <summary>観戦モード（CPU同士）</summary>
	private static bool isGameWatchingMode;

	/// <summary>
	/// Indexed by team, then formation slot. The inner arrays exist only after Init, and every
	/// per-frame method relies on that.
	/// </summary>
	private CharacterScript[][] charas = new CharacterScript[2][];
	/// <summary>チームがフォーメーションから前へ出る距離</summary>
	private float[] teamForward = new float[2];
	/// <summary>リスタートで蹴るキャラ（リスタート中でなければ null）</summary>
	private CharacterScript restartChara;
	private float restartTime;

	public static void SetGameWatchingMode(bool _flg) {
		isGameWatchingMode = _flg;
	}

	public static bool IsGameWatchingMode() {
		return isGameWatchingMode;
	}

	/// <summary>
	/// 両チームの選手を作る。学校のチームステータス、各選手のアイテムと試合前にそのチームが選んだアイテムで能力の倍率を決め、CPUの相手チームは戦術で前後する
	/// </summary>
	public void Init()
	{
		// Each team combines its formation, its school status and two item numbers: the
		// character's own item and the match item. The inner loop needs at least eleven entries in
		// both the formation data and the school characters.
		for (int i = 0; i < charas.Length; i++) {
			int matchItemNo = GetMatchItemNo(i);
			PlayerData[] data = SingletonCustom<FormationListManager>.Instance.GetPlayerData(SingletonCustom<FieldManager>.Instance.GetFormationNo(i));
			SchoolData.SchoolTeamData school = SchoolData.GetCommonSchoolData(i, SchoolData.ParamType.ALL, GameSaveData.MainGameMode.NONE);
			charas[i] = new CharacterScript[TEAM_MEMBER_NUM];
			for (int j = 0; j < TEAM_MEMBER_NUM; j++) {
				GameObject obj = new GameObject();
				obj.transform.SetParent(transform, false);
				charas[i][j] = obj.AddComponent<CharacterScript>();
				charas[i][j].Init(i, j, data[j], GetParamRate(school.teamStatus.statusParams, school.characters[j].itemNo, matchItemNo));
			}
			// Only team 1 under CPU control shifts by tactics; for example ATTACK adds 8 to every
			// base z and DEFENSE subtracts 8.
			teamForward[i] = (i == 1 && !IsPlayer(i)) ? TACTICS_FORWARD[(int)GameSaveData.GetCpuTacticsType()] : 0.0f;
		}
	}

	/// <summary>
	/// 選手の能力の倍率（Param の順）：チームステータスの標準からの差と、アイテムのポイント
	/// </summary>
	private float[] GetParamRate(int[] _status, params int[] _itemNo)
	{
		float[] rate = new float[(int)Param.MAX_NUM];
		for (int k = 0; k < rate.Length; k++) {
			// Status entries past the array end contribute nothing, and each matching item adds
			// its rarity value plus one. Example: a speed status of 7 gives 2 and a normal speed
			// item adds 1, so the SPEED rate is 1 + 3 * 0.05 = 1.15. Item 0 maps to -1 and never
			// matches.
			int point = (k < _status.Length) ? _status[k] - STATUS_BASE : 0;
			foreach (int item in _itemNo) {
				if (ITEM_PARAM[item] == k || ITEM_PARAM[item] == ITEM_ALL) {
					point += (int)SingletonCustom<ItemListManager>.Instance.GetData(item).rarity + 1;
				}
			}
			rate[k] = 1.0f + point * PARAM_RATE;
		}
		return rate;
	}

	/// <summary>
	/// 1人用・対戦の試合前のアイテム選択でそのチーム（プレイヤー・CPU）が選んだアイテム（1人用のプレイヤーは別の枠）。ほかのモードは無し
	/// </summary>
	private int GetMatchItemNo(int _teamNo)
	{
		if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE)) {
			// In single mode the player's team reads slot -1 and the CPU team reads its own
			// number. The 0 returned elsewhere is item 0, which adds nothing.
			return GameSaveData.GetSelectItemNo(_teamNo == 0 ? -1 : _teamNo);
		}
		return GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) ? GameSaveData.GetSelectItemNo(_teamNo) : 0;
	}

	/// <summary>
	/// 人が操作するチームか（対戦モードは両チーム、観戦モードはどちらも違う、それ以外はチーム0）
	/// </summary>
	public bool IsPlayer(int _playerNo)
	{
		if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI)) {
			return true;
		}
		return _playerNo == 0 && !isGameWatchingMode;
	}

	/// <summary>
	/// ボールをキープしているキャラ（いなければ null）
	/// </summary>
	public CharacterScript GetHaveBallChara()
	{
		return SingletonCustom<BallManager>.Instance.GetHaveChara();
	}

	public void UpdateMethod()
	{
		if (!SingletonCustom<MainGameManager>.Instance.IsInPlay()) { return; }

		BallManager ball = SingletonCustom<BallManager>.Instance;
		for (int i = 0; i < charas.Length; i++) {
			// 操作・ボールを追うのは、持っているキャラか一番近いキャラ（キーパー以外）
			CharacterScript chaser = (GetHaveBallChara() != null && GetHaveBallChara().TeamNo == i) ? GetHaveBallChara() : GetNearest(i, ball.GetPos());
			foreach (CharacterScript chara in charas[i]) {
				chara.UpdateTouchWait();
				// Branch order matters here. The restart kicker wins over everything. While a
				// restart is pending nobody else chases, dribbles or is player-controlled, so all
				// other characters fall through to keeper or formation positions.
				if (chara == restartChara) {
					UpdateRestart();
				} else if (restartChara == null && chara == chaser && IsPlayer(i)) {
					UpdatePlayer(chara);
				} else if (chara.PositionType == GameDataParams.PositionType.GK) {
					chara.MoveTo(GetKeeperPos(chara), 0.8f);
				} else if (restartChara == null && chara == GetHaveBallChara()) {
					UpdateCpuDribble(chara);
				} else if (restartChara == null && chara == chaser) {
					chara.MoveTo(ball.GetPos(), GetCpuSpeedRate());
				} else {
					chara.MoveTo(GetBasePos(chara, false), 0.6f);
				}
			}
		}

		// Ball contests are skipped during a restart, so the kicker cannot be robbed before
		// kicking.
		if (restartChara == null) {
			CheckTouchBall();
		}
	}

	/// <summary>
	/// プレイヤーの操作：スティックで走り、タップで向いている方へ蹴る（長押しほど強い）
	/// </summary>
	private void UpdatePlayer(CharacterScript _chara)
	{
		ControllerManager controller = SingletonCustom<ControllerManager>.Instance;
		int no = _chara.TeamNo;
		if (controller.IsMove(no)) {
			_chara.Move(controller.GetMoveDir(no), controller.GetMoveLength(no));
		}
		// The tap is consumed even when this character lacks the ball, so a press made away from
		// the ball is not kept for later.
		if (controller.IsTap(no)) {
			if (GetHaveBallChara() == _chara) {
				SingletonCustom<BallManager>.Instance.Kick(_chara, _chara.Dir, GetTapPower(no));
			}
			controller.ResetTapData(no);
		}
	}

	/// <summary>
	/// CPUのドリブル：相手ゴールへ運び、近づいたらシュート（弱いほど狙いがぶれる）
	/// </summary>
	private void UpdateCpuDribble(CharacterScript _chara)
	{
		Vector3 goal = new Vector3(0.0f, 0.0f, FieldManager.HALF_LENGTH * SingletonCustom<MainGameManager>.Instance.GetAttackDir(_chara.TeamNo));
		// Farther than 22 units from the goal centre, the CPU runs straight at it at CPU speed;
		// inside that range it shoots on the same frame.
		if (CalcManager.Length(_chara.GetPos(), goal) > SHOOT_LENGTH) {
			_chara.Move(goal - _chara.GetPos(), GetCpuSpeedRate());
			return;
		}
		// At strength 5 and aim rate 1 the target x stays within half the goal half-width; at
		// strength 0 it can reach 1.5 times the half-width, which is outside the goal. Shot power
		// is 20 plus 2 per strength level.
		goal.x = Random.Range(-1.0f, 1.0f) * FieldManager.GOAL_HALF_WIDTH * (1.5f - 0.2f * GameSaveData.GetCpuStrength()) / _chara.GetParamRate(Param.AIM);
		SingletonCustom<BallManager>.Instance.Kick(_chara, goal - _chara.GetPos(), 20.0f + 2.0f * GameSaveData.GetCpuStrength());
	}

	/// <summary>
	/// リスタートのキャラ：プレイヤーはスティックで向きを変えてタップで蹴る。CPUと、時間切れのプレイヤーは自動で蹴る
	/// </summary>
	private void UpdateRestart()
	{
		ControllerManager controller = SingletonCustom<ControllerManager>.Instance;
		CharacterScript chara = restartChara;
		int no = chara.TeamNo;
		restartTime += Time.deltaTime;
		// A human kicker turns with the stick and kicks on tap. Without a tap it waits until its
		// team's UI time limit runs out and then takes the automatic kick; the CPU waits one
		// second.
		if (IsPlayer(no)) {
			if (controller.IsMove(no)) {
				chara.SetPos(chara.GetPos(), controller.GetMoveDir(no));
			}
			if (controller.IsTap(no)) {
				EndRestart(chara.Dir, GetTapPower(no));
				controller.ResetTapData(no);
				return;
			}
			if (!SingletonCustom<GameUiManager>.Instance.IsTimeLimitFinish(no)) { return; }
		} else if (restartTime < RESTART_CPU_TIME) {
			return;
		}

		// 自動：キックオフは一番近い味方へ、それ以外は相手ゴールの方へ大きく蹴る
		int attackDir = SingletonCustom<MainGameManager>.Instance.GetAttackDir(no);
		CharacterScript mate = GetNearest(no, chara.GetPos(), chara);
		float limit = FieldManager.HALF_LENGTH - 11.0f;
		// The default target is 25 units upfield, clamped to 11 units short of either goal line,
		// with x randomly within half of HALF_WIDTH to either side. Within one unit of the centre
		// line the kicker passes to the nearest other outfield teammate instead.
		Vector3 target = new Vector3(Random.Range(-0.5f, 0.5f) * FieldManager.HALF_WIDTH, 0.0f, Mathf.Clamp(chara.GetPos().z + attackDir * 25.0f, -limit, limit));
		if (Mathf.Abs(chara.GetPos().z) < 1.0f) {
			target = mate.GetPos();
		}
		Vector3 dir = target - chara.GetPos();
		// Power equals the distance clamped to 10..25, so a 6-unit pass is kicked at 10 and a
		// 40-unit clearance at 25.
		EndRestart(dir, Mathf.Clamp(dir.magnitude, 10.0f, 25.0f));
	}

	private void EndRestart(Vector3 _dir, float _power)
	{
		SingletonCustom<BallManager>.Instance.Kick(restartChara, _dir, _power);
		restartChara = null;
		SingletonCustom<GameUiManager>.Instance.TimeLimitFinish();
	}

	/// <summary>
	/// ボールに触れる：空いているボールは一番近いキャラが持つ（キーパーはペナルティエリアでキャッチ）、持っている相手からは奪える
	/// </summary>
	private void CheckTouchBall()
	{
		BallManager ball = SingletonCustom<BallManager>.Instance;
		CharacterScript have = ball.GetHaveChara();
		CharacterScript touch = null;
		float nearest = float.MaxValue;
		foreach (CharacterScript[] team in charas) {
			foreach (CharacterScript chara in team) {
				// Skips characters that cannot touch the ball and everyone on the holder's team,
				// so teammates never take the ball from each other.
				if (!chara.CanTouch() || chara == have || (have != null && chara.TeamNo == have.TeamNo)) { continue; }
				float length = CalcManager.Length(chara.GetPos(), ball.GetPos());
				// A keeper inside its catch zone reaches 1.8 units instead of 1.0; the nearest
				// qualifying candidate wins.
				if (length < nearest && length <= (IsCatchKeeper(chara) ? CATCH_LENGTH : TOUCH_LENGTH)) {
					nearest = length;
					touch = chara;
				}
			}
		}
		if (touch == null) { return; }

		if (have != null) {
			// The steal chance is per frame, scaled by delta time: at 60 fps with defence rate 1
			// it is 1.5 / 60 = 0.025. On success the loser waits 0.5 s and the ball passes to the
			// stealer below.
			if (Random.value >= STEAL_RATE * touch.GetParamRate(Param.DEFENCE) * Time.deltaTime) { return; }
			have.SetTouchWait(0.5f);
		} else if (IsCatchKeeper(touch)) {
			// A catch succeeds with chance 0.35 times the keeper's catch rate. A miss makes the
			// keeper wait 0.5 s; a catch starts a punt-kick restart instead of handing over the
			// ball here.
			if (Random.value >= CATCH_RATE * touch.GetParamRate(Param.CATCH)) {
				touch.SetTouchWait(0.5f);
				return;
			}
			SingletonCustom<MainGameManager>.Instance.StartRestart(TimeLimitGauge.TIME_LIMIT_TYPE.PUNT_KICK, touch.TeamNo, touch.GetPos(), touch);
			return;
		}
		ball.SetHaveChara(touch);
	}

	/// <summary>
	/// キックオフの位置に並ぶ
	/// </summary>
	public void SetKickOffPos()
	{
		foreach (CharacterScript[] team in charas) {
			foreach (CharacterScript chara in team) {
				chara.SetPos(GetBasePos(chara, true), Vector3.forward * SingletonCustom<MainGameManager>.Instance.GetAttackDir(chara.TeamNo));
			}
		}
	}

	/// <summary>
	/// リスタート：キャラ（null なら一番近い味方）をその位置に置いてボールを持たせる
	/// </summary>
	public void SetRestart(int _teamNo, Vector3 _pos, CharacterScript _chara)
	{
		restartChara = (_chara != null) ? _chara : GetNearest(_teamNo, _pos);
		// 向きはフィールドの中央へ（中央ならば攻める向き）
		restartChara.SetPos(_pos, (_pos.sqrMagnitude > 1.0f) ? -_pos.normalized : Vector3.forward * SingletonCustom<MainGameManager>.Instance.GetAttackDir(_teamNo));
		SingletonCustom<BallManager>.Instance.SetHaveChara(restartChara);
		restartTime = 0.0f;
	}

	public void ClearRestart()
	{
		restartChara = null;
	}

	/// <summary>
	/// チームのフィールドプレイヤーで一番近いキャラ
	/// </summary>
	private CharacterScript GetNearest(int _teamNo, Vector3 _pos, CharacterScript _except = null)
	{
		CharacterScript nearest = null;
		foreach (CharacterScript chara in charas[_teamNo]) {
			if (chara == _except || chara.PositionType == GameDataParams.PositionType.GK) { continue; }
			// Ties keep the earlier slot. The result is null when no outfield player remains after
			// the exclusion.
			if (nearest == null || CalcManager.Length(chara.GetPos(), _pos) < CalcManager.Length(nearest.GetPos(), _pos)) {
				nearest = chara;
			}
		}
		return nearest;
	}

	/// <summary>
	/// チームのキーパー（フォーメーションの0番）
	/// </summary>
	public CharacterScript GetKeeper(int _teamNo)
	{
		return charas[_teamNo][0];
	}

	/// <summary>
	/// フォーメーションの位置（ボールの縦位置に合わせて上下する。キックオフは自陣に収める）
	/// </summary>
	private Vector3 GetBasePos(CharacterScript _chara, bool _kickOff)
	{
		int attackDir = SingletonCustom<MainGameManager>.Instance.GetAttackDir(_chara.TeamNo);
		// In the team's attacking frame, formation y 0 is the team's own goal line and 1 is the
		// halfway line; for y = 0.5, z starts at minus half of HALF_LENGTH before the tactics
		// offset.
		float z = -FieldManager.HALF_LENGTH + _chara.FormationPos.y * FieldManager.HALF_LENGTH + teamForward[_chara.TeamNo];
		// At kickoff z is capped at -1 so the character stays in its own half. In play the line
		// moves by half the ball's forward z for this team and is clamped to the field.
		z = _kickOff ? Mathf.Min(z, -1.0f) : Mathf.Clamp(z + SingletonCustom<BallManager>.Instance.GetPos().z * attackDir * 0.5f, -FieldManager.HALF_LENGTH, FieldManager.HALF_LENGTH);
		// Formation x from 0 to 1 spans 80% of the half-width on each side: x 0 maps to -0.8
		// HALF_WIDTH and x 1 to +0.8.
		return new Vector3((_chara.FormationPos.x - 0.5f) * 1.6f * FieldManager.HALF_WIDTH, 0.0f, z * attackDir);
	}

	/// <summary>
	/// キーパーはゴールの前でボールに合わせて横に動く
	/// </summary>
	private Vector3 GetKeeperPos(CharacterScript _chara)
	{
		int attackDir = SingletonCustom<MainGameManager>.Instance.GetAttackDir(_chara.TeamNo);
		float x = Mathf.Clamp(SingletonCustom<BallManager>.Instance.GetPos().x, -FieldManager.GOAL_HALF_WIDTH, FieldManager.GOAL_HALF_WIDTH);
		// The keeper stands one unit in front of its own goal line and tracks the ball's x,
		// clamped to the goal mouth.
		return new Vector3(x, 0.0f, -attackDir * (FieldManager.HALF_LENGTH - 1.0f));
	}

	private bool IsCatchKeeper(CharacterScript _chara)
	{
		// Measured by absolute z, so the zone covers the last 16.5 units before either goal line.
		return _chara.PositionType == GameDataParams.PositionType.GK && Mathf.Abs(_chara.GetPos().z) > FieldManager.HALF_LENGTH - PENALTY_AREA_LENGTH;
	}

	/// <summary>
	/// CPUの走る速さの倍率（強さで上がる）
	/// </summary>
	private float GetCpuSpeedRate()
	{
		return 0.8f + 0.05f * GameSaveData.GetCpuStrength();
	}

	/// <summary>
	/// Power is 14 plus 16 per second held, capped at one second: a half-second press gives 22, one
	/// second or more gives 30.
	/// </summary>
	private float GetTapPower(int _playerNo)
	{
		return KICK_POWER_MIN + Mathf.Min(SingletonCustom<ControllerManager>.Instance.GetTapTime(_playerNo), 1.0f) * KICK_POWER_ADD;
	}
}
