/*
 * Sways the object 0.15 local units right of its start and back forever, each leg lasting time
 * seconds.
 */
using UnityEngine;

public class SeaWaveSwingAnim : MonoBehaviour {

	[SerializeField]
	[Header("揺れ時間")]
	private float time = 0.0f;

	void Start () {
		iTween.MoveTo (this.gameObject, iTween.Hash (
			"x", 		this.transform.localPosition.x + 0.15f,
			"time", 	time,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine,
			"islocal",  true
		));
	}
}
