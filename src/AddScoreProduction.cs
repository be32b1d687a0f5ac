/*
 * Shows a popup when a team scores. ShowAddScoreObj writes both school names and lays out each
 * team's new score, and that score minus one, as up to two digit sprites. RotAddScore then turns
 * the scoring team's digits gold and flips its old-score group away and its new-score group into
 * view. A coroutine hides the popup three seconds later.
 */
using UnityEngine;
using System.Collections;

public class AddScoreProduction : MonoBehaviour 
{
	[SerializeField][Header("加点時のスコアオブジェクト")] GameObject addScoreObj;
	[SerializeField][Header("ハイフン")] tk2dSpriteController hyphen;
	/// <summary>
	/// Stays false until the first RotAddScore has run, so the first popup leaves the old-score
	/// digits untinted; on later calls they turn gold too.
	/// </summary>
	bool isChangeScoreColor = false;
	int[] score;
	[SerializeField][Header("加点時の学校名テキスト")] TMPro.TextMeshPro[] addScoreSchoolNameText = new TMPro.TextMeshPro[2];
	[SerializeField][Header("加点時のスコアグループ")] GameObject[] addScoreGroup = new GameObject[2];
	/// <summary>
	/// Index 0 is the ones digit and index 1 the tens digit; the same holds for the other digit
	/// arrays.
	/// </summary>
	[SerializeField][Header("加点時のプレイヤー0スコア")]tk2dSpriteController[] addScorePlayer0 = new tk2dSpriteController[2];
	[SerializeField][Header("加点時のプレイヤー1スコア")]tk2dSpriteController[] addScorePlayer1 = new tk2dSpriteController[2];
	[SerializeField][Header("加点前のスコアグループ")] GameObject[] addBeforeScoreGroup = new GameObject[2];
	[SerializeField][Header("加点前のプレイヤー0スコア")]tk2dSpriteController[] addBeforeScorePlayer0 = new tk2dSpriteController[2];
	[SerializeField][Header("加点前のプレイヤー1スコア")]tk2dSpriteController[] addBeforeScorePlayer1 = new tk2dSpriteController[2];

	public void ShowAddScoreObj(int _teamNo, string[] _schoolName, int[] _score)
	{
		addScoreSchoolNameText [0].text = _schoolName [0];
		addScoreSchoolNameText [1].text = _schoolName [1];
		score = new int[_score.Length];
		for (int i = 0; i < score.Length; i++) {
			score [i] = _score [i];
		}
		// If either team has two digits, the hyphen and every digit are shrunk so both scores fit.
		bool isWide = (score [0] >= 10 || score [1] >= 10);
		if (isWide) {
			hyphen.SetScale (0.6f);
		} else {
			hyphen.SetScale (1.0f);
		}
		for (int i = 0; i < addScorePlayer0.Length; i++) {
			// Slot 0 is always shown (threshold 10^0 - 1 = 0) and slot 1 only from 10 up; for 13,
			// slot 0 gets 13 % 10 = 3 and slot 1 gets floor(13 % 100 / 10) = 1.
			addScorePlayer0 [i].gameObject.SetActive (score [0] >= Mathf.Pow (10.0f, (float)i) - (i == 0 ? 1 : 0));
			if (addScorePlayer0 [i].gameObject.activeSelf) { 
				addScorePlayer0 [i].TextureName = "point_" + Mathf.FloorToInt (score [0] % Mathf.Pow (10.0f, (float)(i + 1)) / Mathf.Pow (10.0f, (float)i));
			}
			// Two digits sit 78.3 either side of centre with the ones digit on the right; a single
			// digit is centred.
			if (score [0] >= 10) {
				addScorePlayer0[i].transform.SetLocalPositionX (i == 0 ? 78.3f : -78.3f);
			} else {
				addScorePlayer0[i].transform.SetLocalPositionX (0.0f);
			}
			if (isWide) {
				addScorePlayer0 [i].SetScale (0.85f);
			} else {
				addScorePlayer0 [i].SetScale (1.0f);
			}
			// The old score is one lower, so the flip starts from the previous value: a new score
			// of 10 flips from a centred 9.
			int beforeScore = score [0] - 1;
			addBeforeScorePlayer0 [i].gameObject.SetActive (beforeScore >= Mathf.Pow (10.0f, (float)i) - (i == 0 ? 1 : 0));
			if (addBeforeScorePlayer0 [i].gameObject.activeSelf) { 
				addBeforeScorePlayer0 [i].TextureName = "point_" + Mathf.FloorToInt (beforeScore % Mathf.Pow (10.0f, (float)(i + 1)) / Mathf.Pow (10.0f, (float)i));
			}
			if (beforeScore >= 10) {
				addBeforeScorePlayer0[i].transform.SetLocalPositionX (i == 0 ? 78.3f : -78.3f);
			} else {
				addBeforeScorePlayer0[i].transform.SetLocalPositionX (0.0f);
			}
			if (isWide) {
				addBeforeScorePlayer0 [i].SetScale (0.85f);
			} else {
				addBeforeScorePlayer0 [i].SetScale (1.0f);
			}
		}
		for (int i = 0; i < addScorePlayer1.Length; i++) {
			addScorePlayer1 [i].gameObject.SetActive (score [1] >= Mathf.Pow (10.0f, (float)i) - (i == 0 ? 1 : 0));
			if (addScorePlayer1 [i].gameObject.activeSelf) { 
				addScorePlayer1 [i].TextureName = "point_" + Mathf.FloorToInt (score [1] % Mathf.Pow (10.0f, (float)(i + 1)) / Mathf.Pow (10.0f, (float)i));
			}
			if (score [1] >= 10) {
				addScorePlayer1[i].transform.SetLocalPositionX (i == 0 ? 78.3f : -78.3f);
			} else {
				addScorePlayer1[i].transform.SetLocalPositionX (0.0f);
			}
			if (isWide) {
				addScorePlayer1 [i].SetScale (0.85f);
			} else {
				addScorePlayer1 [i].SetScale (1.0f);
			}
			int beforeScore = score [1] - 1;
			// Clamped so that a team 1 score of 0 also shows 0 as its old score.
			if (beforeScore < 0) { 
				beforeScore = 0;
			}
			addBeforeScorePlayer1 [i].gameObject.SetActive (beforeScore >= Mathf.Pow (10.0f, (float)i) - (i == 0 ? 1 : 0));
			if (addBeforeScorePlayer1 [i].gameObject.activeSelf) { 
				addBeforeScorePlayer1 [i].TextureName = "point_" + Mathf.FloorToInt (beforeScore % Mathf.Pow (10.0f, (float)(i + 1)) / Mathf.Pow (10.0f, (float)i));
			}
			if (beforeScore >= 10) {
				addBeforeScorePlayer1[i].transform.SetLocalPositionX (i == 0 ? 78.3f : -78.3f);
			} else {
				addBeforeScorePlayer1[i].transform.SetLocalPositionX (0.0f);
			}
			if (isWide) {
				addBeforeScorePlayer1 [i].SetScale (0.85f);
			}else {
				addBeforeScorePlayer1 [i].SetScale (1.0f);
			}
		}
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            addScoreObj.transform.SetLocalEulerAnglesZ(180.0f);
            addScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
        }else
        {
            addScoreObj.transform.SetLocalEulerAnglesZ(0.0f);
        }
        addScoreObj.SetActive (true);
        RotAddScore(_teamNo);
	}

	private void RotAddScore(int _addTeamNo)
	{
		// Both teams start in the same pose: old-score groups face on at Y 0 and new-score groups
		// edge on at Y 90.
		for (int i = 0; i < 2; i++) {
			addBeforeScoreGroup [i].transform.SetLocalEulerAnglesY (0.0f);
			addScoreGroup [i].transform.SetLocalEulerAnglesY (90.0f);
			if (_addTeamNo == 0) {
				if (isChangeScoreColor) {
					// The IndexOf check stops the suffix being added twice, because a hidden digit
					// keeps its texture name from an earlier call.
					if (addBeforeScorePlayer0 [i].TextureName.IndexOf ("_gold") < 0) {
						addBeforeScorePlayer0 [i].TextureName += "_gold";
					}
				}
				if (addScorePlayer0 [i].TextureName.IndexOf ("_gold") < 0) {
					addScorePlayer0 [i].TextureName += "_gold";
				}
			} else {
				if (isChangeScoreColor) {
					if (addBeforeScorePlayer1 [i].TextureName.IndexOf ("_gold") < 0) {
						addBeforeScorePlayer1 [i].TextureName += "_gold";
					}
				}
				if (addScorePlayer1 [i].TextureName.IndexOf ("_gold") < 0) {
					addScorePlayer1 [i].TextureName += "_gold";
				}
			}
		}
		// Only the scoring team flips; the other team shows its new-score group face on at once,
		// with its old-score group hidden.
		if (_addTeamNo == 0) {
			addBeforeScoreGroup [0].SetActive (true);
			addBeforeScoreGroup [1].SetActive (false);
			addScoreGroup [1].transform.SetLocalEulerAnglesY (0.0f);
		} else {
			addBeforeScoreGroup [0].SetActive (false);
			addBeforeScoreGroup [1].SetActive (true);
			addScoreGroup [0].transform.SetLocalEulerAnglesY (0.0f);
		}
		// Stopping first keeps repeated calls from stacking rotations on a tween that is still
		// running.
		iTween.Stop (addBeforeScoreGroup [_addTeamNo]);
		iTween.RotateAdd (addBeforeScoreGroup [_addTeamNo], iTween.Hash (
			"y", 90.0f,
			"delay", 0.0f,
			"time", 0.25f,
			"islocal", true,
			"easetype", iTween.EaseType.linear));
		iTween.Stop (addScoreGroup [_addTeamNo]);
		// Starts once the old group is edge on and turns 90 + 270 = 360, ending face on.
		iTween.RotateAdd (addScoreGroup [_addTeamNo], iTween.Hash (
			"y", 270.0f,
			"delay", 0.25f,
			"time", 0.75f,
			"islocal", true,
			"easetype", iTween.EaseType.linear));
		isChangeScoreColor = true;
		// The string form of StopCoroutine only stops coroutines that were started with the same
		// string, so both calls use the name.
		StopCoroutine ("_HideAddScoreObj");
		StartCoroutine ("_HideAddScoreObj");
	}

	/// <summary>
	/// Each call restarts the 3 s timer.
	/// </summary>
	public IEnumerator _HideAddScoreObj()
	{
		yield return new WaitForSeconds (3.0f);
		addScoreObj.SetActive (false);
	}
}
