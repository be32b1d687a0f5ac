/*
 * Counts goals for one side. A ball hitting or entering this goal raises score unless
 * GameEndHandler.RESULT is already true, or unless the ball has resetFlg set when it enters as a
 * trigger. Each goal spawns an effect and plays audience and sound cues, cheering when this goal's
 * player differs from the local player. Each goal also restarts the 3 s goalEffectTime that delays
 * GameEndHandler's end sequence. The shown number trails score: dispScore is copied one second
 * into a spin of the text.
 */
using System.Collections;
using System.Collections.Generic;
using TrueSync;
using UnityEngine;
using TMPro;

public class GoalBehavior : TrueSyncBehaviour {

	public PlayerNum playerNum;
	[AddTracking]
	public int score;
	/// <summary>
	/// The value on screen; it lags score by the one-second wait in _UpdateScore.
	/// </summary>
	int dispScore;

	public TextMeshProUGUI scoreText = null;
	public GameEndHandler gameEndHandler = null;
	public AudienceManager_Head audienceManager;
	GoalEffect_Head goalEffect = null;
	public Transform effectAnchor;

	// Use this for initialization
	void Start () {
		scoreText.text = dispScore.ToString();
	}

	public enum PlayerNum{
		NONE,
		PLAYER_1,
		PLAYER_2,
	}



	public void OnSyncedCollisionEnter(TSCollision2D otherBody)
	{
		if( otherBody.gameObject.tag == "ball" )
		{
			if( GameEndHandler.RESULT == true ){ return; }
			score++;
			audienceManager.Goal();
			UpdateScore();
			GameObject go = Instantiate( Resources.Load("GoalEffect_Head") ,
										effectAnchor.position ,
										effectAnchor.transform.rotation ,
										effectAnchor ) as GameObject;
			goalEffect = go.GetComponent<GoalEffect_Head>();
			SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.GOAL_0 , false , 0f ,1f,1f,0f, false );
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GET_SCORE , false , 0f ,1f,1f,0f );
			if( (int)Scene_RandomMatch.playerNum != (int)playerNum )
			{
				SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER_JOY , false , 0f ,1f,1f,0f );
			}
			else
			{
				SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER_DEPRESS , false , 0f ,1f,1f,0f );
			}
			// Sets rather than adds, so two quick goals wait 3 s from the later one.
			gameEndHandler.goalEffectTime = 3f;
		}
	}

	public void OnSyncedTriggerEnter(TSCollision2D otherBody)
	{

		if( otherBody.gameObject.tag == "ball" )
		{
			// A ball flagged resetFlg passes through the trigger without scoring.
			if( otherBody.gameObject.GetComponent<BallBehavior>().resetFlg ){ return; }
			if( GameEndHandler.RESULT == false )
			{
				score++;
				audienceManager.Goal();
				UpdateScore();
				GameObject go = Instantiate( Resources.Load("GoalEffect_Head") ,
											effectAnchor.position ,
											effectAnchor.transform.rotation ,
											effectAnchor ) as GameObject;
				goalEffect = go.GetComponent<GoalEffect_Head>();
				SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.GOAL_0 , false , 0f ,1f,1f,0f, false );
				SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GET_SCORE , false , 0f ,1f,1f,0f );
				// Same test as the WIN check in GameEndHandler, so joy plays exactly for goals the
				// local player would win on.
				if( (int)Scene_RandomMatch.playerNum != (int)playerNum )
				{
					SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER_JOY , false , 0f ,1f,1f,0f );
				}
				else
				{
					SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER_DEPRESS , false , 0f ,1f,1f,0f );
				}
				gameEndHandler.goalEffectTime = 3f;
			}
		}
	}

	void UpdateScore()
	{
		// Each goal starts its own coroutine; every one copies the current score, so the text ends
		// on the latest count.
		StartCoroutine("_UpdateScore");
	}

	IEnumerator _UpdateScore()
	{
		// スコア表示
		iTween.RotateAdd(scoreText.gameObject, iTween.Hash (
			"y", 360,
			"isLocal",true,
			"time", 2f, // 所要時間
			"easeType", iTween.EaseType.easeOutQuad // イージングのタイプ
		));

		// Text changes halfway through the 2 s spin, with a second GET_SCORE sound.
		yield return new WaitForSeconds( 1f );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GET_SCORE , false , 0f ,1f,1f,0f );
		dispScore = score;
		scoreText.text = dispScore.ToString();
	}


}
