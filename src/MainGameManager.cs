/*
 * Runs one match: Init sets the half length from the saved match-time choice and kicks off at
 * once. UpdateMethod must then run every frame to advance the clock, switch halves and call the
 * end callback. Goal, GoalLineOut and TouchLineOut are called when the ball leaves play. They
 * record goals and hand the ball to a team through StartRestart, which also starts the UI time
 * limit and the referee sounds. isFirstHalf decides which z direction each team attacks. waitTime
 * stops the clock between a goal or half time and the next kick-off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 試合の進行の管理。時計、前後半とハーフタイム、キックオフ、ゴール、ライン外のリスタート、試合終了
/// </summary>
public class MainGameManager : SingletonCustom<MainGameManager>
{
	/// <summary>ゴールの記録</summary>
	public class GoalData
	{
		public bool isFirstHalf;
		/// <summary>前後半の中の時間（分）</summary>
		public float time;
		/// <summary>オウンゴールか</summary>
		public bool isOwn;
		/// <summary>最後に蹴ったキャラ</summary>
		public CharacterScript chara;
	}

	/// <summary>試合時間の番号ごとの前後半それぞれの長さ（秒）</summary>
	private static readonly float[] HALF_TIME = { 30.0f, 60.0f, 90.0f };
	/// <summary>前後半それぞれの表示上の長さ（分）</summary>
	private const float HALF_MINUTES = 45.0f;
	/// <summary>ゴールとハーフタイムの後、キックオフまでの時間</summary>
	private const float WAIT_TIME = 3.0f;

	private Action endCallback;
	private float halfTime;
	private float time;
	private bool isFirstHalf;
	private bool isEnd;
	/// <summary>
	/// Seconds left before the pending kick-off. While this is above zero the clock does not run
	/// and IsInPlay returns false.
	/// </summary>
	private float waitTime;
	/// <summary>
	/// Kept so that the second half can be started by the other team.
	/// </summary>
	private int firstKickOffTeam;
	/// <summary>
	/// Team that takes the pending kick-off when waitTime runs out; Goal and the half-time branch
	/// set it.
	/// </summary>
	private int kickOffTeam;
	/// <summary>
	/// Index 0 and 1 hold the goals credited to each team, own goals included.
	/// </summary>
	private List<GoalData>[] goalDataList = { new List<GoalData>(), new List<GoalData>() };

	public void Init(Action _endCallback)
	{
		endCallback = _endCallback;
		// Example: index 1 gives 60 real seconds per half, which goal records scale to 45 minutes.
		halfTime = HALF_TIME[GameSaveData.GetSelectMatchTimeIndex()];
		isFirstHalf = true;
		// 先攻後攻ルーレットで先攻になった側がキックオフ
		firstKickOffTeam = GameSaveData.IsFirstPlayerFirstAttack() ? 0 : 1;
		KickOff(firstKickOffTeam);
	}

	public void UpdateMethod()
	{
		if (isEnd) { return; }

		// The kick-off fires on the frame the countdown crosses zero, and that frame still returns
		// without adding match time.
		if (waitTime > 0.0f) {
			waitTime -= Time.deltaTime;
			if (waitTime <= 0.0f) {
				KickOff(kickOffTeam);
			}
			return;
		}

		time += Time.deltaTime;
		if (time < halfTime) { return; }

		// Both half time and full time first clear the pending restart and its on-screen time
		// limit.
		SingletonCustom<MainCharacterManager>.Instance.ClearRestart();
		SingletonCustom<GameUiManager>.Instance.TimeLimitFinish();
		if (isFirstHalf) {
			// ハーフタイム：後半は陣地を替えて、前半にキックオフしなかった側から
			isFirstHalf = false;
			time = 0.0f;
			SingletonCustom<GameUiManager>.Instance.ShowHalfTime();
			SingletonCustom<GameUiManager>.Instance.ChangeGameTye();
			// Example: if team 0 kicked off first, team 1 kicks off the second half. GetAttackDir
			// flips from here on because isFirstHalf is now false.
			kickOffTeam = 1 - firstKickOffTeam;
			waitTime = WAIT_TIME;
			PlayReferee(AudioManager.SE_INDEX.WHISTLE_LONG, AudioManager.VOICE_GIRL_INDEX.END_FIRST_HALF);
		} else {
			// Set before the callback so later UpdateMethod calls return at once, and the callback
			// runs only once.
			isEnd = true;
			PlayReferee(AudioManager.SE_INDEX.WHISTLE_LONG, AudioManager.VOICE_GIRL_INDEX.TIME_UP);
			endCallback();
		}
	}

	/// <summary>
	/// 試合が動いているか（ゴール・ハーフタイムの後の待ちと試合終了の後は止まる）
	/// </summary>
	public bool IsInPlay()
	{
		return !isEnd && waitTime <= 0.0f;
	}

	public bool IsFirstHalf()
	{
		return isFirstHalf;
	}

	/// <summary>
	/// チームが攻める向き（z、前半はチーム0が+）
	/// </summary>
	public int GetAttackDir(int _teamNo)
	{
		// Team 0 gets +1 in the first half and -1 in the second; team 1 gets the reverse.
		return ((_teamNo == 0) == isFirstHalf) ? 1 : -1;
	}

	/// <summary>
	/// チームが取ったゴールの記録
	/// </summary>
	public GoalData[] GetGoalDataListTeam(int _teamNo)
	{
		return goalDataList[_teamNo].ToArray();
	}

	/// <summary>
	/// Every kick-off, including those after goals and half time, resets player positions and puts
	/// the ball on the centre point.
	/// </summary>
	private void KickOff(int _teamNo)
	{
		SingletonCustom<MainCharacterManager>.Instance.SetKickOffPos();
		SingletonCustom<BallManager>.Instance.SetPos(Vector3.zero);
		StartRestart(TimeLimitGauge.TIME_LIMIT_TYPE.KICK_OFF, _teamNo, Vector3.zero, null);
	}

	/// <summary>
	/// リスタート：キャラにボールを持たせ、制限時間を出す
	/// </summary>
	public void StartRestart(TimeLimitGauge.TIME_LIMIT_TYPE _type, int _teamNo, Vector3 _pos, CharacterScript _chara)
	{
		SingletonCustom<MainCharacterManager>.Instance.SetRestart(_teamNo, _pos, _chara);
		SingletonCustom<GameUiManager>.Instance.TimeLimitStart(_type, _teamNo);
		// 審判の笛と声（キーパーがキャッチした後のパントキックは鳴らない）
		switch (_type) {
		case TimeLimitGauge.TIME_LIMIT_TYPE.KICK_OFF:
			PlayReferee(AudioManager.SE_INDEX.WHISTLE_SHORT, AudioManager.VOICE_GIRL_INDEX.KICK_OFF);
			break;
		case TimeLimitGauge.TIME_LIMIT_TYPE.GOAL_KICK:
			PlayReferee(AudioManager.SE_INDEX.WHISTLE_SHORT, AudioManager.VOICE_GIRL_INDEX.GOAL_KICK);
			break;
		case TimeLimitGauge.TIME_LIMIT_TYPE.THROW_IN:
			PlayReferee(AudioManager.SE_INDEX.WHISTLE_SHORT, AudioManager.VOICE_GIRL_INDEX.THROW_IN);
			break;
		case TimeLimitGauge.TIME_LIMIT_TYPE.CORNER_KICK:
			PlayReferee(AudioManager.SE_INDEX.WHISTLE_SHORT, AudioManager.VOICE_GIRL_INDEX.CORNER_KICK);
			break;
		}
	}

	/// <summary>
	/// 審判の笛と声
	/// </summary>
	private void PlayReferee(AudioManager.SE_INDEX _whistle, AudioManager.VOICE_GIRL_INDEX _voice)
	{
		SingletonCustom<AudioManager>.Instance.SePlay(_whistle);
		SingletonCustom<AudioManager>.Instance.VoicePlay(_voice);
	}

	/// <summary>
	/// ゴール（_end は入ったゴールのzの向き）。蹴ったのが守る側ならオウンゴール
	/// </summary>
	public void Goal(int _end, CharacterScript _chara)
	{
		// The scorer is the team attacking the goal that was entered. Example: in the first half
		// with _end = +1, GetAttackDir(0) is +1, so team 0 scores; the same goal in the second
		// half counts for team 1.
		int teamNo = (GetAttackDir(0) == _end) ? 0 : 1;
		// Real time is scaled to a 45-minute half: 30 s into a 60 s half records 22.5. The goal is
		// an own goal when the last kicker is not on the scoring team.
		goalDataList[teamNo].Add(new GoalData { isFirstHalf = isFirstHalf, time = time / halfTime * HALF_MINUTES, isOwn = _chara.TeamNo != teamNo, chara = _chara });
		SingletonCustom<GameUiManager>.Instance.AddScore(teamNo);
		SingletonCustom<GameUiManager>.Instance.ShowAddScoreObj(teamNo);
		// The conceding team kicks off after the WAIT_TIME pause, which UpdateMethod counts down.
		kickOffTeam = 1 - teamNo;
		waitTime = WAIT_TIME;
	}

	/// <summary>
	/// ゴールラインの外へ出た：守る側が最後に触ればコーナーキック、そうでなければゴールキック
	/// </summary>
	public void GoalLineOut(int _end, Vector3 _pos, CharacterScript _chara)
	{
		// The defending team is the one not attacking the end the ball crossed.
		int defenceTeam = (GetAttackDir(0) == _end) ? 1 : 0;
		if (_chara.TeamNo == defenceTeam) {
			// The attackers take the corner at the flag on the side the ball left. Mathf.Sign
			// returns +1 for x = 0, so a centred ball goes to the +x corner.
			StartRestart(TimeLimitGauge.TIME_LIMIT_TYPE.CORNER_KICK, 1 - defenceTeam, new Vector3(Mathf.Sign(_pos.x) * FieldManager.HALF_WIDTH, 0.0f, _end * FieldManager.HALF_LENGTH), null);
		} else {
			// The defenders' keeper takes the goal kick, centred 5.5 units in from the goal line.
			StartRestart(TimeLimitGauge.TIME_LIMIT_TYPE.GOAL_KICK, defenceTeam, new Vector3(0.0f, 0.0f, _end * (FieldManager.HALF_LENGTH - 5.5f)), SingletonCustom<MainCharacterManager>.Instance.GetKeeper(defenceTeam));
		}
	}

	/// <summary>
	/// タッチラインの外へ出た：最後に触った側の相手のスローイン
	/// </summary>
	public void TouchLineOut(Vector3 _pos, CharacterScript _chara)
	{
		// The throw is placed on the touchline on the side the ball crossed, at the z where it
		// went out.
		StartRestart(TimeLimitGauge.TIME_LIMIT_TYPE.THROW_IN, 1 - _chara.TeamNo, new Vector3(Mathf.Sign(_pos.x) * FieldManager.HALF_WIDTH, 0.0f, _pos.z), null);
	}
}
