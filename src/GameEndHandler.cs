/*
 * Runs the end of a match. GoalScored starts a coroutine that waits out any goal effect still
 * playing, picks win, lose or draw, and sets the static RESULT flag. It then reports the result to
 * Scene_RandomMatch and plays the end effect and whistles before opening the result panel.
 * GoalBehavior restarts goalEffectTime on each goal and stops scoring once RESULT is true.
 */
using System.Collections;
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class GameEndHandler : TrueSyncBehaviour {

	public int winScore;
	EndGameEffect_Head endGameEffect = null;
	public Transform effectAnchor;
	/// <summary>
	/// Static, so a value would survive a scene reload; Start sets it back to false each time.
	/// </summary>
	public static bool RESULT = false;
	public ResultManager_Head resultManager = null;
	private Scene_RandomMatch.RESULT _result;
	/// <summary>
	/// Seconds of goal effect left; GoalBehavior sets it to 3 and Update counts it down to 0.
	/// </summary>
	public float goalEffectTime;
	GoalBehavior workGoal;
	bool drawFlg;

	// Use this for initialization
	void Start () {
		resultManager.gameObject.SetActive( false );
		RESULT = false;
	}

	void Update()
	{
		if( 0 < goalEffectTime )
		{
			goalEffectTime -= Time.deltaTime;
		}
		else
		{
			goalEffectTime = 0;
		}
	}

	public void GoalScored( GoalBehavior _goal, bool _drawFlg )
	{
		workGoal = _goal;
		drawFlg = _drawFlg;
		// The goal and the draw flag go into fields because a coroutine started by name takes no
		// arguments.
		StartCoroutine ( "_GoalScored" );
	}

	IEnumerator _GoalScored()
	{
		// Reads the countdown once; for example, a goal 1 s earlier leaves about 2 s to wait.
		yield return new WaitForSeconds( goalEffectTime );

		if ( drawFlg )
		{
			_result = Scene_RandomMatch.RESULT.DRAW;
		}
		else
		{
			// A goal whose player differs from the local player's gives WIN, the same test that
			// plays CHEER_JOY in GoalBehavior.
			if ( (int)Scene_RandomMatch.playerNum != (int)workGoal.playerNum )
			{
				_result = Scene_RandomMatch.RESULT.WIN;
			}
			else
			{
				_result = Scene_RandomMatch.RESULT.LOSE;
			}
		}

		ShowMessageScreen();

		Scene_RandomMatch.Result( _result );

		GameObject go = Instantiate( Resources.Load("EndGameEffect_Head") ,
									effectAnchor.position ,
									effectAnchor.transform.rotation ,
									effectAnchor ) as GameObject;
		endGameEffect = go.GetComponent<EndGameEffect_Head>();

		// 3,2,1, whistle 音
		SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.TIME_UP , false , 0f ,1f,1f,0f, false );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.WHISTLE_LONG , false , 0.5f ,1f,1f,0f );
		// Whistles sound at 0, 1 and 2 s; the panel opens 2 s after the last one.
		yield return new WaitForSeconds( 1f );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.WHISTLE_LONG , false , 0.5f ,1f,1f,0f );
		yield return new WaitForSeconds( 1f );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.WHISTLE_LONG , false , 0f ,1f,1f,0f );
		Invoke ( "Result", 2f );
	}

	void Result()
	{
		resultManager.gameObject.SetActive( true );
		resultManager.Open( _result );
	}

	void ShowMessageScreen()
	{
		RESULT = true;
	}

	public void ClickMenu()
	{
		PhotonNetwork.LoadLevel( "Scene_Soccer" );
	}

}
