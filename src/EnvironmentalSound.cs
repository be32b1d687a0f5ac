/*
 * Plays the chosen sound effect on start and stops it on destroy, if the audio manager still
 * exists.
 */
using UnityEngine;

public class EnvironmentalSound : MonoBehaviour {

	[SerializeField]
	[Header("効果音")]
	private AudioManager.SE_INDEX _seType = 0;

	void Start () {
		SingletonCustom<AudioManager>.Instance.SePlay (_seType, true);
	}

	private void OnDestroy() {
		if (SingletonCustom<AudioManager>.Instance != null) {
			SingletonCustom<AudioManager>.Instance.SeStop (_seType);
		}
	}
}
