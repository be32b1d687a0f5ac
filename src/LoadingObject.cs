/*
 * Whenever the object is enabled, it shows one of five loading sprites chosen at random with
 * weighted odds.
 */
using UnityEngine;

public class LoadingObject : MonoBehaviour {
	[SerializeField] tk2dSpriteController mSprite;
	int mCreateRand = 0;
	int[] CREATE_PERCENT = {70, 80, 85, 88, 100};

	void Start() {
	}
	
	void OnEnable(){
		mCreateRand = Random.Range (0, 100);
		Debug.Log ("mCreateRand = " + mCreateRand);

		for (int i=0; i<CREATE_PERCENT.Length; i++) {
			// The first threshold at or above the roll wins: a roll of 75 passes 80, giving sprite
			// 1.
			if (mCreateRand <= CREATE_PERCENT[i]) {
				Debug.Log("Create No = " + i);
				mSprite.TextureName = "loading_obj_" + i;
				break;
			}
		}

	}
}
