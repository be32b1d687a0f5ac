/*
 * Spins a vertical roulette that decides which side attacks first. StartRoulette picks the labels
 * and stacks them. It then starts an iTween value whose updates slow the scroll and whose end
 * calls StartRouletteStop to choose the winner. Update scrolls the items each frame until the
 * chosen item wraps to the bottom.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TurnOrderRouletteManager : MonoBehaviour {

	[SerializeField][Header("１人用先行後攻表示")] Transform[] singleAttackAnchor;
	[SerializeField][Header("対戦先行後攻表示")] Transform[] battleAttackAnchor;
	/// <summary>
	/// Rebuilt on each StartRoulette in circular order; the item at bottomRouletteNo is lowest and
	/// the rest follow it upward.
	/// </summary>
	[SerializeField][Header("１人用先行後攻表示")] List<Transform> rouletteObj;
    [System.Serializable]
    public struct RouletteSpeedSeed
    {
        public float min;
        public float max;
        public RouletteSpeedSeed(float _min, float _max)
        {
            this.min = _min;
            this.max = _max;
        }
    }
	private float ROULETTE_TIME = 3.0f;
	float rouletteTime = 0.0f;
	bool isRoulette = false;
	[SerializeField][Header("項目の間の空間")]private float ITEM_SPACE = 78.0f;
    /// <summary>
    /// Range for the random starting speed in units per second; max also caps each frame's step at
    /// 1500 × 0.015 = 22.5.
    /// </summary>
    private RouletteSpeedSeed ROULETTE_SPEED_SEED = new RouletteSpeedSeed (1000.0f, 1500.0f);
	float rouletteSpeed;
	float nowRouletteSpeed;
	bool isRouletteStop;
	int stopRouletteNo;
	int bottomRouletteNo;
	public static string FIRST_PLAY = "FIRST_PLAY";

	public void StartRoulette(float rouletteTime)
    {
		ROULETTE_TIME = rouletteTime;
        rouletteSpeed = UnityEngine.Random.Range(ROULETTE_SPEED_SEED.min, ROULETTE_SPEED_SEED.max);
        rouletteObj.Clear ();
        // SINGLE, TOURNAMENT and NETWORK modes use the single-player labels; every other mode uses
        // the versus labels.
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE) || GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT) || GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
			for (int i = 0; i < battleAttackAnchor.Length; i++) {
                battleAttackAnchor [i].gameObject.SetActive (false);
            }
			for (int i = 0; i < singleAttackAnchor.Length; i++) {
                singleAttackAnchor [i].gameObject.SetActive (true);
                rouletteObj.Add (singleAttackAnchor [i]);
            }
		}else
        {
			for (int i = 0; i < singleAttackAnchor.Length; i++) {
                singleAttackAnchor [i].gameObject.SetActive (false);
            }
			for (int i = 0; i < battleAttackAnchor.Length; i++) {
                battleAttackAnchor [i].gameObject.SetActive (true);
                rouletteObj.Add (battleAttackAnchor [i]);
            }
		}
		for (int i = 0; i < rouletteObj.Count; i++) {
			rouletteObj [i].SetLocalPositionY (ITEM_SPACE * i);
		}
        isRoulette = true;
		isRouletteStop = false;
		iTween.Stop (gameObject);
		// The value stops at 0.9, so the speed only falls to a tenth of its start, for example
		// from 1200 to 120 per second.
		iTween.ValueTo(gameObject, iTween.Hash(iTween.PARAM_LIST.FROM, 0, iTween.PARAM_LIST.TO, 0.9f, iTween.PARAM_LIST.TIME, ROULETTE_TIME * 0.9f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic, iTween.PARAM_LIST.CALL_UPDATE_METHOD, (Action<object>)((object value) => {
			UpdateRouletteSpeed ((float)value);
		}), iTween.PARAM_LIST.CALL_END_METHOD, (Action)StartRouletteStop));
		bottomRouletteNo = 0;
	}

	void Update () 
	{
        if (isRoulette) {
            Roulette();
		}
	}

	void Roulette()
	{
		// When the lowest item is a full slot below zero, it jumps above the top item (the one
		// before it in circular order), and the next item becomes lowest.
		if (rouletteObj [bottomRouletteNo].localPosition.y <= -ITEM_SPACE) {
			SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.073f);
			rouletteObj [bottomRouletteNo].SetLocalPositionY (rouletteObj [(bottomRouletteNo - 1 < 0 ? rouletteObj.Count - 1 : bottomRouletteNo - 1)].localPosition.y + ITEM_SPACE);
			bottomRouletteNo = (bottomRouletteNo + 1) % rouletteObj.Count;
			// The stop is only checked at a wrap, so the wheel keeps turning slowly until the
			// chosen item is lowest.
			if (isRouletteStop && bottomRouletteNo == stopRouletteNo) {
				isRoulette = false;
				rouletteObj [stopRouletteNo].SetLocalPositionY (0.0f);
				for (int i = 1; i < rouletteObj.Count; i++) {
					rouletteObj [(bottomRouletteNo + i) % rouletteObj.Count].SetLocalPositionY (rouletteObj [bottomRouletteNo].localPosition.y + ITEM_SPACE * i);
				}
				return;
			}
		}
		// Only the lowest item is moved; the others are re-laid above it each frame, which keeps
		// the spacing exact.
		rouletteObj [bottomRouletteNo].AddLocalPositionY (-Mathf.Min (nowRouletteSpeed * Time.deltaTime, ROULETTE_SPEED_SEED.max * 0.015f));
		for (int i = 1; i < rouletteObj.Count; i++) {
			rouletteObj [(bottomRouletteNo + i) % rouletteObj.Count].SetLocalPositionY (rouletteObj [bottomRouletteNo].localPosition.y + ITEM_SPACE * i);
		}
	}

	public void UpdateRouletteSpeed(float _time)
	{
		nowRouletteSpeed = rouletteSpeed * (1.0f - _time);
	}

	public void StartRouletteStop()
	{
		isRouletteStop = true;
		// On the first play, with no FIRST_PLAY key saved, index 0 wins; after that, the integer
		// Random.Range gives 0 or 1.
		if (PlayerPrefs.GetInt (FIRST_PLAY, 0) == 0) {
			stopRouletteNo = 0;
			PlayerPrefs.SetInt (FIRST_PLAY, 1);
		}else{
			stopRouletteNo = UnityEngine.Random.Range (0, 2);
		}
		// Index 0 winning means the first player attacks first.
		GameSaveData.SetFirstPlayerFirstAttack (stopRouletteNo == 0);
	}

	public int GetStopRouletteNo()
	{
		return stopRouletteNo;
	}
}
