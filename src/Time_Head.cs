/*
 * Counts a synced match clock down from matchTime on each TrueSync update. At zero it stops the
 * clock and passes the losing goal to GameEndHandler. The text shows whole seconds, rounded up.
 */
using UnityEngine;
using TrueSync;
using TMPro;

/// <summary>
/// 1対1対戦の試合時間：キックオフから数え、時間切れで多く失点した側の負け（同点は引き分け）
/// </summary>
public class Time_Head : TrueSyncBehaviour
{
	[SerializeField, Header("試合時間（秒）")]
	private float matchTime = 60f;
	[SerializeField]
	private TextMeshProUGUI timeText;
	[SerializeField]
	private GameEndHandler gameEndHandler;
	[SerializeField, Header("両ゴール")]
	private GoalBehavior[] goals;

	[AddTracking]
	private FP restTime;
	[AddTracking]
	private bool playFlg;

	private void Start()
	{
		restTime = matchTime;
		UpdateDisplay();
	}

	/// <summary>時計を動かす</summary>
	public void GameStart()
	{
		restTime = matchTime;
		playFlg = true;
	}

	/// <summary>時計が動いているか</summary>
	public bool IsPlay() { return playFlg; }

	public override void OnSyncedUpdate()
	{
		if (!playFlg) return;
		restTime -= TrueSyncManager.DeltaTime;
		if (restTime <= 0)
		{
			restTime = 0;
			playFlg = false;
			//ゴールの score はそのゴールの持ち主の失点
			GoalBehavior lose = goals[0].score >= goals[1].score ? goals[0] : goals[1];
			gameEndHandler.GoalScored(lose, goals[0].score == goals[1].score);
		}
		UpdateDisplay();
	}

	private void UpdateDisplay()
	{
		// Rounding up shows 0.2 seconds left as 1, so 0 appears only when time is up.
		timeText.text = Mathf.CeilToInt((float)restTime).ToString();
	}
}
