/*
 * Runs the in-game scoreboard UI for a two-team match. It keeps a display score capped at 99 next
 * to an uncapped real score, writes the totals to text, and shows two timed popups: a per-point
 * flip of the digits and a half-time summary. Init must run first. It zeroes the scores and caches
 * the school names that both popups reuse, and in MULTI mode it moves the UI under a separate
 * anchor. After AddScore, ShowAddScoreObj builds the before and after digit sprites and hands off
 * to RotAddScore, which animates them with iTween and hides the popup after 3 seconds through a
 * coroutine. The class also keeps per-side hit, home-run and strikeout tallies for other code to
 * read back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
///  ゲームUI管理クラス
/// </summary>
public class GameUiManager : SingletonCustom<GameUiManager>
{
	//---< inspector >--------------------

	[SerializeField, Header("学校名テキスト")]
	private TMPro.TextMeshPro[] schoolNameText = new TMPro.TextMeshPro[2];
	[SerializeField, Header("デバッグボタン")]
	private Transform debugBtn = null;
	[SerializeField, Header("落書きデバッグボタン")]
	private Transform deskGraffitiDebugBtn = null;
	[SerializeField, Header("ポーズボタン")]
	private Transform pauseBtn = null;
	[SerializeField, Header("プレイヤースコア")]
	private TMPro.TextMeshPro[] playerScore = new TMPro.TextMeshPro[2];
	[SerializeField, Header("表裏画像")]
	private tk2dSprite gameType = null;
	[SerializeField, Header("時間背景画像")]
	private tk2dSprite timeBack = null;
	
	[SerializeField, Header("UIオブジェクト")]
	private Transform uiObject = null;
	[SerializeField, Header("対戦用UIアンカー")]
	private Transform multiUiAnchor = null;

	[SerializeField, Header("プレイヤーマーク")]
	private GameObject[] playerMark = null;

	[SerializeField, Header("フェード")]
	private tk2dSpriteController fade = null;

	[SerializeField, Header("加点時のスコアオブジェクト")]
	private GameObject addScoreObj = null;
	[SerializeField, Header("加点時の学校名テキスト")]
	private TMPro.TextMeshPro[] addScoreSchoolNameText = new TMPro.TextMeshPro[2];
	[SerializeField, Header("加点時のスコアグループ")]
	private GameObject[] addScoreGroup = new GameObject[2];
	[SerializeField, Header("ハイフン")]
	private tk2dSpriteController hyphen = null;

	[SerializeField, Header("加点時のプレイヤー0スコア")]
	private tk2dSpriteController[] addScorePlayer0 = new tk2dSpriteController[2];
	[SerializeField, Header("加点時のプレイヤー1スコア")]
	private tk2dSpriteController[] addScorePlayer1 = new tk2dSpriteController[2];

	[SerializeField, Header("加点前のスコアグループ")]
	private GameObject[] addBeforeScoreGroup = new GameObject[2];
	
	[SerializeField, Header("加点前のプレイヤー0スコア")]
	private tk2dSpriteController[] addBeforeScorePlayer0 = new tk2dSpriteController[2];
	[SerializeField, Header("加点前のプレイヤー1スコア")]
	private tk2dSpriteController[] addBeforeScorePlayer1 = new tk2dSpriteController[2];

	[SerializeField, Header("ハーフタイム画像")]
	private tk2dSprite halfTimeTex = null;
	
	[SerializeField, Header("スコアオブジェクト")]
	private GameObject halfTimeScoreObj = null;
	[SerializeField, Header("ハーフタイムの学校名テキスト")]
	private TMPro.TextMeshPro[] halfTimeSchoolNameText = new TMPro.TextMeshPro[2];

	[SerializeField, Header("ハーフタイムのプレイヤー0スコア")]
	private tk2dSpriteController[] halfTimeScorePlayer0 = new tk2dSpriteController[2];
	[SerializeField, Header("ハーフタイムのプレイヤー1スコア")]
	private tk2dSpriteController[] halfTimeScorePlayer1 = new tk2dSpriteController[2];
	[SerializeField, Header("ハイフン")]
	private tk2dSpriteController halfTimeHyphen = null;

	[SerializeField, Header("制限時間")]
	private TimeLimitGauge timeLimitGauge = null;

	/// <summary>
	/// RotAddScore sets this to true on its first call, and no member here clears it. While it is
	/// false, the pre-score digits keep their plain sprites. After that, the scoring team's
	/// pre-score digits are gilded too.
	/// </summary>
	private bool isChangeScoreColor = false;

	// データ
	private int[] score = new int[2];
	/// <summary>
	/// Indexed by team 0 or 1 like score, but with no cap. score is what the UI shows and stops at
	/// 99, while this keeps the true count, which GetTotalScore(team, true) returns.
	/// </summary>
	private int[] realScore = new int[2];
	/// <summary>
	/// Full names from SchoolData, filled by SetSchoolName during Init. Both popups read these, so
	/// Init must run before ShowAddScoreObj or ShowHalfTime.
	/// </summary>
	private string[] schoolName = new string[2];

	/// <summary>
	/// Round tallies for the local side; the Enemy trio below holds the other side. They only grow
	/// through the Add methods, and InitScore leaves them untouched.
	/// </summary>
	private int roundMyHitNum = 0;  // 安打数
	private int roundMyHomerunNum = 0;  // 本塁打数
	private int roundMyStruckOutNum = 0;  // 三振数

	private int roundEnemyHitNum = 0;  // 安打数
	private int roundEnemyHomerunNum = 0;  // 本塁打数
	private int roundEnemyStruckOutNum = 0;  // 三振数

	//---< 関数 >-------------------------

	// 初期化
	public void Init()
	{
		// スコア初期化
		InitScore();

		// 学校名文字列セット
		SetSchoolName();

		// 加点時のスコアオブジェクト非表示
		addScoreObj.SetActive(false);

		// 対戦モードならUIの位置を変更
		if(IsMulti)
		{
			// Reparents the whole UI under the versus anchor and zeroes its local pose, so it
			// takes the anchor's placement.
			uiObject.SetParent(multiUiAnchor);
			uiObject.SetLocalPosition(0, 0, 0);
			uiObject.SetLocalEulerAngles(0, 0, 0);

			// Uses the negated local X of the anchor, so the pause button sits on the opposite
			// side at the anchor's height, then turns it a quarter turn.
			pauseBtn.SetLocalPosition(-multiUiAnchor.localPosition.x, multiUiAnchor.localPosition.y, pauseBtn.localPosition.z);
			pauseBtn.SetEulerAnglesZ(90.0f);

			// The debug button is first placed at the pause button's world position and then
			// offset 150 along its local Y, so it always ends up beside the pause button.
			debugBtn.position = pauseBtn.position;
			debugBtn.AddLocalPositionY(150);
			debugBtn.SetEulerAnglesZ(90.0f);

			foreach(GameObject mark in playerMark)
			{
				mark.SetActive(true);
			}

			// This manager and the ControllerManager are lowered by the same 60 units, so their
			// relative layout is kept.
			this.transform.AddLocalPositionY(-60.0f);
			SingletonCustom<ControllerManager>.Instance.transform.AddLocalPositionY(-60.0f);
		}

		// オンライン対戦ならポーズボタンを非表示にする
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
		{
			// Checked apart from IsMulti, so a network match hides the pause button whatever the
			// versus layout.
			pauseBtn.gameObject.SetActive(false);
		}

		// ゲームの種類を表すテキストを前半戦用テキストに
		gameType.SetSprite("text_first_half" + LanguageConvertValue);

		deskGraffitiDebugBtn.gameObject.SetActive(GameSaveData.GetSelectArea() == 1);
	}

	// 時間制限処理開始
	public void TimeLimitStart(TimeLimitGauge.TIME_LIMIT_TYPE _type, int _teamNo)
	{
		timeLimitGauge.TimeStart(_type, _teamNo, 4.0f);
	}

	// 時間制限処理終了
	public void TimeLimitFinish()
	{
		timeLimitGauge.Finish();
	}

	// 指定したチームの時間制限処理が終了か
	public bool IsTimeLimitFinish(int _teamNo)
	{
		return timeLimitGauge.IsFinish(_teamNo);
	}

	// スコア初期化
	public void InitScore()
	{
		for(int i = 0; i < score.Length; i++)
		{
			score[i] = 0;
			realScore[i] = 0;
		}

		// スコアUIを更新
		UpdateScoreDisplay();
	}

	// スコア加算
	public void AddScore(int _teamNo)
	{
		// _teamNo must be 0 or 1; any other index throws IndexOutOfRangeException on these arrays.
		score[_teamNo]++;	// 表示用スコア加算
		realScore[_teamNo]++;	// 真のスコア加算

		// 1チーム99点以上にはしない
		if(score[_teamNo] > 99)
		{
			// Only the displayed value is clamped, so two digit sprites always suffice. For
			// example, at 99 another point leaves score at 99 while realScore becomes 100.
			score[_teamNo] = 99;  // スコア上限
		}

		// スコアUIを更新
		UpdateScoreDisplay();

		// スコア獲得SEを再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GET_SCORE);
	}

	// スコア表示を更新
	public void UpdateScoreDisplay()
	{
		// プレイヤーのスコア反映
		for(int i = 0; i < playerScore.Length; i++)
		{
			// Shows the capped display score, not realScore.
			playerScore[i].text = GetTotalScore(i).ToString();
		}
	}

	// ゲームモード画像を変更
	public void ChangeGameTye(bool _additionalTime = false)
	{
		if(_additionalTime)
		{
			gameType.SetSprite("text_additional_time_small" + LanguageConvertValue);
		}
		else
		{
			// Outside added time, the label follows MainGameManager's current half.
			// LanguageConvertValue appends the locale suffix, giving for example
			// "text_latter_half_english" on a non-Japanese system.
			gameType.SetSprite(SingletonCustom<MainGameManager>.Instance.IsFirstHalf() ? "text_first_half" + LanguageConvertValue : "text_latter_half" + LanguageConvertValue);
		}
	}

	// 時間背景の色を変更
	public void ChangeTimeBackType(bool _additionalTime = false)
	{
		if(_additionalTime)
		{
			timeBack.SetSprite("play_time_back_red");
		}
		else
		{
			timeBack.SetSprite("play_time_back");
		}
	}

	// 点数取得
	public int GetTotalScore(int _teamNo, bool _real = false)
	{
		// 真のスコアか
		if(_real)
		{
			// Callers get the capped display value unless they pass _real; the two differ only
			// after a team passes 99.
			return realScore[_teamNo];
		}

		return score[_teamNo];
	}

	// ラウンドの点数取得
	public int GetScore(int _teamNo, int _inningNum, bool _real = false)
	{
		// 真のスコアか
		if(_real)
		{
			return realScore[_teamNo];
		}

		return score[_teamNo];
	}

	// 学校名文字列をセット
	private void SetSchoolName()
	{
		// 学校名を取得
		schoolName[0] = SchoolData.GetCommonSchoolName(0);
		schoolName[1] = SchoolData.GetCommonSchoolName(1);

		// 学校名をセット(末尾2文字を除く)
		schoolNameText[0].text = schoolName[0].Remove(schoolName[0].Length - 2, 2);
		// The scoreboard labels drop the last two characters of each name, while the popups show
		// the full name. A name shorter than two characters makes Remove throw
		// ArgumentOutOfRangeException.
		schoolNameText[1].text = schoolName[1].Remove(schoolName[1].Length - 2, 2);
	}

	// 加点時のスコアオブジェクトを表示
	public void ShowAddScoreObj(int _teamNo)
	{
		// 学校名をセット
		addScoreSchoolNameText[0].text = schoolName[0];
		addScoreSchoolNameText[1].text = schoolName[1];

		// If either team has two digits, both sides use the smaller 0.85 digit scale and the 0.6
		// hyphen, so the two scores stay the same size.
		bool isDouble = GetTotalScore(0) >= 10 || GetTotalScore(1) >= 10;

		// ハイフンの大きさを調整
		if(isDouble)
		{
			hyphen.SetScale(0.6f);
		}
		else
		{
			hyphen.SetScale(1.0f);
		}

		// スコア画像をセット
		for(int i = 0; i < addScorePlayer0.Length; i++)
		{
			// Digit i is shown once the score reaches 10^i, except the ones digit, which also
			// shows at 0. Its sprite is "point_" plus (score mod 10^(i+1)) / 10^i, truncated. For
			// 23: i=0 gives 23 % 10 = 3, and i=1 gives 23 % 100 / 10 = 2.3 → 2, so the sprites are
			// "point_3" and "point_2".
			addScorePlayer0[i].gameObject.SetActive(GetTotalScore(0) >= (int)Mathf.Pow(10, i) - ((i == 0) ? 1 : 0));
			if(addScorePlayer0[i].gameObject.activeSelf)
			{
				addScorePlayer0[i].TextureName = "point_" + ((int)((GetTotalScore(0) % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i))).ToString();
			}

			// 10点以上か
			if(GetTotalScore(0) >= 10)
			{
				// 2つに分けた動き
				addScorePlayer0[i].transform.SetLocalPositionX((i == 0) ? 78.3f : -78.3f);
			}
			else
			{
				// With two digits, the ones sprite (i = 0) moves to +78.3 and the tens sprite to
				// -78.3; a single digit stays centred at 0.
				addScorePlayer0[i].transform.SetLocalPositionX(0.0f);
			}

			if(isDouble)
			{
				addScorePlayer0[i].SetScale(0.85f);
			}
			else
			{
				addScorePlayer0[i].SetScale(1.0f);
			}

			// 加点前
			int preScore = GetTotalScore(0) - 1;

			// The same digit layout is built for the score before this point; these sprites form
			// the front face of the flip in RotAddScore.
			addBeforeScorePlayer0[i].gameObject.SetActive(preScore >= (int)Mathf.Pow(10, i) - ((i == 0) ? 1 : 0));
			if(addBeforeScorePlayer0[i].gameObject.activeSelf)
			{
				Debug.Log("数字 = " + (preScore % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i));
				addBeforeScorePlayer0[i].TextureName = "point_" + ((int)((preScore % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i))).ToString();
			}

			// 10点以上か
			if(preScore >= 10)
			{
				// 2つに分けた動き
				addBeforeScorePlayer0[i].transform.SetLocalPositionX((i == 0) ? 78.3f : -78.3f);
			}
			else
			{
				addBeforeScorePlayer0[i].transform.SetLocalPositionX(0.0f);
			}

			if(isDouble)
			{
				addBeforeScorePlayer0[i].SetScale(0.85f);
			}
			else
			{
				addBeforeScorePlayer0[i].SetScale(1.0f);
			}
		}

		for(int i = 0; i < addScorePlayer1.Length; i++)
		{
			// Team 1 repeats the team-0 layout with its own sprite arrays.
			addScorePlayer1[i].gameObject.SetActive(GetTotalScore(1) >= (int)Mathf.Pow(10, i) - ((i == 0)? 1 : 0));
			if(addScorePlayer1[i].gameObject.activeSelf)
			{
				addScorePlayer1[i].TextureName = "point_" + ((int)((GetTotalScore(1) % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i))).ToString();
			}

			// 10点以上か
			if(GetTotalScore(1) >= 10)
			{
				// 2つに分けた動き
				addScorePlayer1[i].transform.SetLocalPositionX((i == 0) ? 78.3f : -78.3f);
			}
			else
			{
				addScorePlayer1[i].transform.SetLocalPositionX(0.0f);
			}

			if(isDouble)
			{
				addScorePlayer1[i].SetScale(0.85f);
			}
			else
			{
				addScorePlayer1[i].SetScale(1.0f);
			}

			// 加点前
			int preScore = GetTotalScore(1) - 1;

			// 0以下にはしない
			if(preScore < 0)
			{
				// With the clamp, a team-1 score of 0 gives a pre-score of 0, so only the ones
				// digit shows, as "point_0".
				preScore = 0;
			}

			addBeforeScorePlayer1[i].gameObject.SetActive(preScore >= (int)Mathf.Pow(10, i) - ((i == 0) ? 1 : 0));
			if(addBeforeScorePlayer1[i].gameObject.activeSelf)
			{
				addBeforeScorePlayer1[i].TextureName = "point_" + ((int)((preScore % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i))).ToString();
			}

			// 10点以上か
			if(preScore >= 10)
			{
				// 2つに分けた動き
				addBeforeScorePlayer1[i].transform.SetLocalPositionX((i == 0) ? 78.3f : -78.3f);
			}
			else
			{
				addBeforeScorePlayer1[i].transform.SetLocalPositionX(0.0f);
			}

			if(isDouble)
			{
				addBeforeScorePlayer1[i].SetScale(0.85f);
			}
			else
			{
				addBeforeScorePlayer1[i].SetScale(1.0f);
			}
		}

		// 対戦モードなら上下に
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
		{
			addScoreObj.transform.SetLocalEulerAnglesZ(180.0f);
			addScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
		}
		else
		{
			addScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
		}
		
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) && _teamNo == 1)
		{
			// In versus mode, a team-1 point turns the popup upside down and raises it by 56.
			// Every other case sets the upright pose at Y 0, and this block decides the final
			// rotation.
			addScoreObj.transform.SetLocalEulerAnglesZ(180.0f);
			addScoreObj.transform.SetLocalPositionY(56.0f);
		}
		else
		{
			addScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
			addScoreObj.transform.SetLocalPositionY(0.0f);
		}

		addScoreObj.SetActive(true);

		// 表示回転
		RotAddScore(_teamNo);
	}

	// 表示回転
	private void RotAddScore(int _addTeamNo)
	{
		// Each call resets the faces: pre-score groups start at local Y 0 (face-on), and new-score
		// groups start at 90 (edge-on, so not visible).
		for(int i = 0; i < 2; i++)
		{
			// 表示を初期化
			addBeforeScoreGroup[i].transform.SetLocalEulerAnglesY(0.0f);
			addScoreGroup[i].transform.SetLocalEulerAnglesY(90.0f);

			// 加点してるチームが金色なら、それまでの点数も色を合わせる
			if(_addTeamNo == 0)
			{
				// The IndexOf test keeps "_gold" from being appended twice when a sprite name
				// already carries it.
				if(isChangeScoreColor && addBeforeScorePlayer0[i].TextureName.IndexOf("_gold") < 0)
				{
					addBeforeScorePlayer0[i].TextureName += "_gold";
				}

				if(addScorePlayer0[i].TextureName.IndexOf("_gold") < 0)
				{
					addScorePlayer0[i].TextureName += "_gold";
				}
			}
			else
			{
				if(isChangeScoreColor && addBeforeScorePlayer1[i].TextureName.IndexOf("_gold") < 0)
				{
					addBeforeScorePlayer1[i].TextureName += "_gold";
				}

				if(addScorePlayer1[i].TextureName.IndexOf("_gold") < 0)
				{
					addScorePlayer1[i].TextureName += "_gold";
				}
			}
		}
		
		// For the non-scoring team, the pre-score group is hidden and its new-score group is
		// turned straight to 0, so only the scorer's digits animate.
		if(_addTeamNo == 0)
		{
			addBeforeScoreGroup[0].SetActive(true);
			addBeforeScoreGroup[1].SetActive(false);

			addScoreGroup[1].transform.SetLocalEulerAnglesY(0.0f);
		}
		else
		{
			addBeforeScoreGroup[0].SetActive(false);
			addBeforeScoreGroup[1].SetActive(true);

			addScoreGroup[0].transform.SetLocalEulerAnglesY(0.0f);
		}

		//スコアを表の向きで回転
		iTween.Stop(addBeforeScoreGroup[_addTeamNo]);
		// First half of the flip: from 0° to 90° over 0.25 s, leaving the old digits edge-on.
		iTween.RotateAdd(addBeforeScoreGroup[_addTeamNo], iTween.Hash("y", 90.0f, "delay", 0.0f, "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.linear));

		//スコアを裏の向きで回転
		iTween.Stop(addScoreGroup[_addTeamNo]);
		// Starts as the first half ends. 90 + 270 = 360°, face-on again after 0.75 s, so the whole
		// flip takes 1 s.
		iTween.RotateAdd(addScoreGroup[_addTeamNo], iTween.Hash("y", 270.0f, "delay", 0.25f, "time", 0.75f, "islocal", true, "easetype", iTween.EaseType.linear));

		// 加点してる間は金色
		isChangeScoreColor = true;

		// Each call restarts the 3 s hide timer, so a point scored soon after another gets its full
		// display.
		StopCoroutine("_HideAddScoreObj");
		// Both calls use the string overload, because Unity's StopCoroutine(string) only stops
		// coroutines that were started by name.
		StartCoroutine("_HideAddScoreObj");
	}

	// 加点時のスコアオブジェクト非表示までの待機処理
	public IEnumerator _HideAddScoreObj()
	{
		// Hides only the popup; the gold sprite names stay on the digit objects until
		// ShowAddScoreObj rebuilds them.
		yield return new WaitForSeconds(3.0f);

		addScoreObj.SetActive(false);
	}

	// ハーフタイムを表示
	public void ShowHalfTime()
	{
		// 学校名をセット
		halfTimeSchoolNameText[0].text = schoolName[0];
		halfTimeSchoolNameText[1].text = schoolName[1];

		bool isDouble = GetTotalScore(0) >= 10 || GetTotalScore(1) >= 10;

		// ハイフンの大きさを調整
		if(isDouble)
		{
			halfTimeHyphen.SetScale(0.6f);
		}
		else
		{
			halfTimeHyphen.SetScale(1.0f);
		}

		// -1 on a tie, otherwise the index of the leading team. For example, 3-1 gives 0, so only
		// team 0's half-time digits get "_gold" sprites.
		int holdTeamNo = (GetTotalScore(0) == GetTotalScore(1)) ? -1 : ((GetTotalScore(0) > GetTotalScore(1)) ? 0 : 1);

		// スコア画像をセット
		for(int i = 0; i < halfTimeScorePlayer0.Length; i++)
		{
			halfTimeScorePlayer0[i].gameObject.SetActive(GetTotalScore(0) >= (int)Mathf.Pow(10, i) - ((i == 0) ? 1 : 0));
			if(halfTimeScorePlayer0[i].gameObject.activeSelf)
			{
				halfTimeScorePlayer0[i].TextureName = "point_" + ((int)((GetTotalScore(0) % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i))).ToString() + ((holdTeamNo == 0) ? "_gold" : string.Empty);
			}

			// 10点以上か
			if(GetTotalScore(0) >= 10)
			{
				// 2つに分けた動き
				halfTimeScorePlayer0[i].transform.SetLocalPositionX((i == 0) ? 78.3f : -78.3f);
			}
			else
			{
				halfTimeScorePlayer0[i].transform.SetLocalPositionX(0.0f);
			}

			if(isDouble)
			{
				halfTimeScorePlayer0[i].SetScale(0.85f);
			}
			else
			{
				halfTimeScorePlayer0[i].SetScale(1.0f);
			}
		}

		for(int i = 0; i < halfTimeScorePlayer1.Length; i++)
		{
			halfTimeScorePlayer1[i].gameObject.SetActive(GetTotalScore(1) >= (int)Mathf.Pow(10, i) - ((i == 0) ? 1 : 0));
			if(halfTimeScorePlayer1[i].gameObject.activeSelf)
			{
				halfTimeScorePlayer1[i].TextureName = "point_" + ((int)((GetTotalScore(1) % Mathf.Pow(10, i + 1)) / Mathf.Pow(10, i))).ToString() + ((holdTeamNo == 1) ? "_gold" : string.Empty);
			}

			// 10点以上か
			if(GetTotalScore(1) >= 10)
			{
				// 2つに分けた動き
				halfTimeScorePlayer1[i].transform.SetLocalPositionX((i == 0) ? 78.3f : -78.3f);
			}
			else
			{
				halfTimeScorePlayer1[i].transform.SetLocalPositionX(0.0f);
			}

			if(isDouble)
			{
				halfTimeScorePlayer1[i].SetScale(0.85f);
			}
			else
			{
				halfTimeScorePlayer1[i].SetScale(1.0f);
			}
		}

		// 対戦モードなら上下に
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
		{
			halfTimeScoreObj.transform.SetLocalEulerAnglesZ(180.0f);
			halfTimeScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
		}
		else
		{
			halfTimeScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
		}

		halfTimeTex.SetSprite("headline_half_time" + LanguageConvertValue);

		halfTimeScoreObj.SetActive(true);

		// Started by reference and never stopped, so each call hides the panel 3 s after itself,
		// even if another call came in between.
		StartCoroutine(_HideHalfTimeScoreObj());
	}

	// ハーフタイムオブジェクト非表示までの待機処理
	public IEnumerator _HideHalfTimeScoreObj()
	{
		yield return new WaitForSeconds(3.0f);

		halfTimeScoreObj.SetActive(false);
	}

	// フェード
	public void Fade(float _time, float _delay)
	{
		// Color is a struct, so col is a copy of the fade colour with alpha forced to 1. The
		// sprite itself is then made fully transparent and enabled.
		Color col = fade.Color;
		col.a = 1;

		fade.ColorA = 0.0f;
		fade.gameObject.SetActive(true);

		// The fade-in takes the first half of _time after _delay, and the fade-out below waits
		// until _delay + _time/2. For example, with _time 1 and _delay 0.5, the sprite is opaque
		// at 1.0 s and clear again at 1.5 s.
		iTween.ColorTo(fade.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, col, iTween.PARAM_LIST.TIME, (_time * 0.5f), iTween.PARAM_LIST.DELAY, _delay, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic));

		col.a = 0.0f;
		iTween.ColorTo(fade.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, col, iTween.PARAM_LIST.TIME, (_time * 0.5f), iTween.PARAM_LIST.DELAY, ((_time * 0.5f) + _delay), iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic, iTween.PARAM_LIST.CALL_END_METHOD, new System.Action(() =>
		{
			// When the fade-out ends, the sprite is reset to alpha 0 and disabled, ready for the
			// next call.
			fade.ColorA = 0.0f;
			fade.gameObject.SetActive(false);
		})));
	}

	// UIオブジェクトを取得
	public Transform GetUiObject()
	{
		return uiObject;
	}

	// 対戦モードか
	private bool IsMulti
	{
		get
		{
			return GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
		}
	}

	// ローカル言語が日本語以外か
	public bool IsNotJapanese
	{
		get
		{
			return Application.systemLanguage != SystemLanguage.Japanese;
		}
	}

	// ローカライズの名前の末尾の文字列
	public string LanguageConvertValue
	{
		get
		{
			// Any system language other than Japanese gets the "_english" sprite variant; Japanese
			// uses the base name.
			return IsNotJapanese ? "_english" : string.Empty;
		}
	}

	// 安打数を1加算
	public void AddHitNum(bool _myFlg)
	{
		// 自チームフラグが立っているか
		if(_myFlg)
		{
			// 世界プレイヤーの安打数加算
			roundMyHitNum++;				
		}
		else
		{
			// 敵プレイヤーの安打数加算
			roundEnemyHitNum++;				
		}
	}

	// 本塁打数を1加算
	public void AddHomerunNum(bool _myFlg)
	{
		// 自チームフラグが立っているか
		if(_myFlg)
		{
			// 世界プレイヤーの本塁打数加算
			roundMyHomerunNum++;			
		}
		else
		{
			// 敵プレイヤーの本塁打数加算
			roundEnemyHomerunNum++;		
		}
	}

	// 三振数を1加算
	public void AddStruckOutNum(bool _myFlg)
	{
		// 自チームフラグが立っているか
		if(_myFlg)
		{
			// 世界プレイヤーの三振数加算
			roundMyStruckOutNum++;
		}
		else
		{
			// 敵プレイヤーの三振数加算
			roundEnemyStruckOutNum++;
		}
	}


	// 安打数を取得
	public int GetHitNum(bool _myFlg)
	{
		// 自チームは世界プレイヤーの安打数
		if(_myFlg)
		{
			// 安打数を返す
			return roundMyHitNum;			
		}

		// 敵チームは敵プレイヤーの安打数
		else
		{
			// 安打数を返す
			return roundEnemyHitNum;		
		}
	}

	// 本塁打数を取得
	public int GetHomerunNum(bool _myFlg)
	{
		// 自チームは世界プレイヤーの本塁打数
		if(_myFlg)
		{	
			// 本塁打数を返す
			return roundMyHomerunNum;		
		}

		// 敵チームは敵プレイヤーの本塁打数
		else
		{
			// 本塁打数を返す
			return roundEnemyHomerunNum;	
		}
	}

	// 三振数を取得
	public int GetStruckOutNum(bool _myFlg)
	{
		// 自チームは世界のプレイヤーの三振数
		if(_myFlg)
		{			
			// 三振数
			return roundMyStruckOutNum;
		}

		// 敵チームは敵プレイヤーの三振数
		else
		{
			// A false _myFlg always reads the enemy tally, matching how the Add methods route the
			// same flag.
			return roundEnemyStruckOutNum;
		}
	}
}
