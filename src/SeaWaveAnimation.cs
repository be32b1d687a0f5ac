/*
 * Loops the wave sprite's height from 168 to 110 and back with sine easing, each leg taking
 * animTime, while the width stays 1024.
 */
using UnityEngine;

public class SeaWaveAnimation : MonoBehaviour {

	[SerializeField]
	[Header("波スプライト")]
	private tk2dSlicedSprite waveSprite = null;

	[SerializeField]
	[Header("アニメーション時間")]
	private float animTime = 0.0f;

	void Start () {
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from",	168.0f,
			"to",	110.0f,
			"time",	animTime,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "OnUpdateAnim",
			"onupdatetarget", this.gameObject
		));
	}

	private void OnUpdateAnim(float _value) {
		// iTween calls this on every update with the tweened height.
		this.waveSprite.dimensions = new Vector2 (1024.0f, _value);
	}
}
