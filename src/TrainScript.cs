/*
 * Runs a train that waits a random time and then crosses between local z -30 and 30 at a fixed
 * speed. On arrival it resets to a randomly chosen end. While it moves, iTween shakes the train
 * object, and a sound plays two seconds after it sets off.
 */
using UnityEngine;
using System;

public class TrainScript : MonoBehaviour {

	[SerializeField]
	[Header("電車のオブジェクト")]
	private GameObject trainObj = null;

	[SerializeField]
	[Header("電車メッシュ")]
	private MeshRenderer[] trainMesh = { };

	[SerializeField]
	[Header("電車マテリアル")]
	private Material[] trainMaterial = { };

	/// <summary>
	/// 移動フラグ
	/// </summary>
	private bool	isMoveTrain		= false;
	private float	intervalCount	= 0.0f;
	private int		intervalTime	= 0;

	private Vector3 trainPos		= Vector3.zero;
	private float[] initPos			= new float[2];

	private Dir		dirType			= Dir.LEFT;

	private bool	isChangeColor	= false;

	private const float TRAIN_SPEED = 5.0f;

	void Start () {
		// Indexed by Dir: a LEFT train starts at -30 and moves toward +z, and a RIGHT train starts
		// at 30.
		this.initPos[(int)Dir.LEFT]		= -30.0f;
		this.initPos[(int)Dir.RIGHT]	= 30.0f;

		// The integer Range excludes 2, so num is 0 or 1 and also picks the direction.
		int num = UnityEngine.Random.Range (0, 2);

		this.transform.SetLocalPositionZ (this.initPos[num]);
		this.trainPos = this.transform.localPosition;

		// The first wait is 5 to 10 seconds; later waits are 10 to 20.
		intervalTime = UnityEngine.Random.Range (5, 11);

		dirType = (Dir)num;
	}

	void Update () {
		if (isMoveTrain) {
			this.trainPos = this.transform.localPosition;

			if (this.dirType == Dir.LEFT) {
				// At 5 units per second, the 60-unit crossing takes about 12 seconds.
				this.trainPos.z += TRAIN_SPEED * Time.deltaTime;
			} else {
				this.trainPos.z -= TRAIN_SPEED * Time.deltaTime;
			}

			this.transform.localPosition = this.trainPos;

			if ((this.transform.localPosition.z >= initPos [(int)Dir.RIGHT] && this.dirType == Dir.LEFT) ||
			   (this.transform.localPosition.z <= initPos [(int)Dir.LEFT] && this.dirType == Dir.RIGHT)) {

				dirType = (Dir)UnityEngine.Random.Range (0, 2);
				isMoveTrain = false;

				this.transform.SetLocalPositionZ (this.initPos[(int)dirType]);

				intervalTime = UnityEngine.Random.Range (10, 21);

				// Stops the shake tweens and zeroes x and y, so the next run starts from rest.
				iTween.Stop (this.trainObj);
				this.trainObj.transform.SetLocalPositionY (0.0f);
				this.trainObj.transform.SetLocalPositionX (0.0f);
			}
		} else {
			intervalCount += Time.deltaTime;

			if (intervalCount >= intervalTime) {
				isMoveTrain = true;
				intervalCount = 0.0f;

				Invoke ("DelaySE", 2.0f);

				iTween.MoveTo (this.trainObj, iTween.Hash (
					"y", 		0.04f,
					"time",		0.1f,
					"islocal",  true,
					"looptype", iTween.LoopType.pingPong,
					"easetype", iTween.EaseType.linear));

				iTween.MoveAdd (this.trainObj, iTween.Hash (
					"x", 		0.06f,
					"time",		0.12f,
					"islocal",  true,
					"looptype", iTween.LoopType.pingPong,
					"easetype", iTween.EaseType.linear
				));

				// There is a 10% chance of material 1, never on two departures in a row;
				// trainMaterial needs at least two entries.
				int num = (UnityEngine.Random.Range (0, 100) < 10) ? 1 : 0;

				if (isChangeColor && num == 1) { num = 0; }

				for (int i = 0; i < trainMesh.Length; i++) {
					this.trainMesh [i].material = this.trainMaterial [num];
				}

				isChangeColor = (num == 0) ? false : true;
			}
		}
	}

	private void DelaySE() {
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.TRAIN, false);
	}

	enum Dir {
		LEFT,
		RIGHT
	}
}
