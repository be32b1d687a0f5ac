/*
 * Shows the two scores of one bracket match and lays highlight segments over the winning side's
 * bracket lines, either at once or grown one after another. SetData fills the scores and copies
 * each source line's position, rotation and size onto the matching segment; when animating, it
 * also records each segment's full length and shrinks it to zero. StartLineAnimation then tweens
 * the current segment back to full length, and each tween's end callback, CompAnimation, starts
 * the next segment until the array runs out. Reset hides everything and turns off the animation
 * flag until SetData is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class TournamentLine : MonoBehaviour
{
	[SerializeField, Header("１本目の線")]
	tk2dSlicedController[] firstLine;
	[SerializeField, Header("２本目の線")]
	tk2dSlicedController[] secondLine;
	[SerializeField, Header("３本目の線")]
	tk2dSlicedController thirdLine;
	[SerializeField, Header("アニメーション線")]
	tk2dSlicedController[] animationLine;
	/// <summary>
	/// Full DimensionsX of each segment, captured in SetData when animating so SetValue can grow
	/// the segment back to it.
	/// </summary>
	float[] animationLineLength;
	[SerializeField, Header("得点")]
	TextMeshPro[] pointText;
	Color32 defColor = new Color32(255, 234, 14, 255);
	Color32 ownColor = new Color32(0, 238, 11, 255);
	float ANIMATION_TIME = 1.0f;
	float animationTime;
	float animationDelayTime;
	int winPlayer;
	bool lineAnimation;
	int animationNo;
	Color colorTemp;

	public void SetData(int _firstPersonPoint, int _secondPersonPoint, bool _animation, bool _playerWin, float _delay = 0.0f )
	{
		animationLineLength = new float[animationLine.Length];
		animationDelayTime = _delay;
		// A negative score is shown as a dash instead of a number.
		pointText[0].text = _firstPersonPoint >= 0 ? _firstPersonPoint.ToString() : "-";
		pointText[1].text = _secondPersonPoint >= 0 ? _secondPersonPoint.ToString() : "-";

		for( int i = 0; i < pointText.Length; i++ ){
			// When animating, each score starts fully transparent and StartLineAnimation fades it
			// in.
			if (_animation) {
				colorTemp = pointText[i].color;
				colorTemp.a = 0;
				pointText[i].color = colorTemp;
			}
			pointText[i].gameObject.SetActive (true);
		}

		// A tie counts as a second-player win: 3 to 3 gives winPlayer 1, which selects the second
		// entry of firstLine and secondLine.
		winPlayer = _firstPersonPoint > _secondPersonPoint ? 0 : 1;

		animationNo = 0;
		if ( firstLine.Length > 0 && firstLine != null) {
			animationLine[0].transform.SetPosition (firstLine [winPlayer].transform.position.x, firstLine [winPlayer].transform.position.y, animationLine[0].transform.position.z);
			animationLine[0].transform.rotation = firstLine [winPlayer].transform.rotation;
			animationLine [0].Dimensions = firstLine[winPlayer].Dimensions;
			// The segment becomes longer by half its height and twice as tall, so a 100 by 4
			// source gives 102 by 8.
			animationLine [0].DimensionsX += animationLine[0].DimensionsY / 2.0f;
			animationLine [0].DimensionsY *= 2.0f;
		} else {
			// With no first-round lines, the chain starts from segment 1; an empty secondLine does
			// not skip a segment.
			animationNo++;
		}

		if ( secondLine.Length > 0 && secondLine != null) {
			animationLine [1].transform.SetPosition (secondLine [winPlayer].transform.position.x, secondLine [winPlayer].transform.position.y, animationLine[1].transform.position.z);
			animationLine[1].transform.rotation = secondLine [winPlayer].transform.rotation;
			animationLine [1].Dimensions = secondLine[winPlayer].Dimensions;
			animationLine [1].DimensionsX += animationLine[1].DimensionsY / 2.0f;
			animationLine [1].DimensionsY *= 2.0f;
		}

		if ( thirdLine != null) {
			animationLine [2].transform.SetPosition (thirdLine.transform.position.x, thirdLine.transform.position.y, animationLine[2].transform.position.z);
			animationLine[2].transform.rotation = thirdLine.transform.rotation;
			animationLine [2].Dimensions = thirdLine.Dimensions;
			animationLine [2].DimensionsX += thirdLine.DimensionsY / 2.0f;
			animationLine [2].DimensionsY *= 2.0f;
		}

		for (int i = 0; i < animationLine.Length; i++) {
			if (animationLine [i] != null) {
				if (!_animation) {
					animationLine [i].gameObject.SetActive (true);
				} else {
					animationLine [i].gameObject.SetActive (false);
					// The segment stays hidden at zero length until its turn in the chain.
					animationLineLength [i] = animationLine [i].DimensionsX;
					animationLine [i].DimensionsX = 0;
				}

				// ownColor is used when _playerWin is true and defColor otherwise.
				if (_playerWin ) {
					animationLine [i].Color = ownColor;
				} else {
					animationLine [i].Color = defColor;
				}
			}
		}
		lineAnimation = _animation;
	}

	public void Reset()
	{
		for (int i = 0; i < pointText.Length; i++) {
			pointText [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < animationLine.Length; i++) {
			if (animationLine [i] != null) {
				animationLine [i].gameObject.SetActive (false);
			}
		}
		lineAnimation = false;
	}

	public void StartLineAnimation()
	{
		if (lineAnimation) {

			// Only this first tween waits animationDelayTime; the tweens started in CompAnimation
			// begin as soon as the previous one ends.
			animationLine [animationNo].gameObject.SetActive (true);
			iTween.ValueTo (gameObject, iTween.Hash (
				iTween.PARAM_LIST.FROM, 0.0f,
				iTween.PARAM_LIST.TO, 1.0f,
				iTween.PARAM_LIST.TIME, ANIMATION_TIME,
				iTween.PARAM_LIST.CALL_UPDATE_METHOD, new Action<object>((value) => {
					SetValue((float)value);
				}),
				iTween.PARAM_LIST.CALL_END_METHOD, new Action(CompAnimation),
				iTween.PARAM_LIST.DELAY, animationDelayTime
			));

			// Scores fade to full alpha over half the line time, with the same delay as the first
			// segment.
			for (int i = 0; i < pointText.Length; i++) {
				colorTemp = pointText [i].color;
				colorTemp.a = 1;
				iTween.ColorTo (pointText [i].gameObject, iTween.Hash (
					iTween.PARAM_LIST.COLOR, colorTemp,
					iTween.PARAM_LIST.TIME, ANIMATION_TIME*0.5f,
					iTween.PARAM_LIST.DELAY, animationDelayTime
				));
			}
		}
	}

	public void SetValue( float _time )
	{
		// The tween value runs from 0 to 1, so with ANIMATION_TIME at 1.0 a value of 0.5 on a
		// stored length of 200 gives 100.
		animationLine[animationNo].DimensionsX = (_time / ANIMATION_TIME) * animationLineLength [animationNo];
	}

	public void CompAnimation()
	{
		// Moving past the last index ends the chain without starting another tween.
		animationNo++;
		if( animationNo >= animationLine.Length ){
			return;
		}

		animationLine [animationNo].gameObject.SetActive (true);
		iTween.ValueTo (gameObject, iTween.Hash (
			iTween.PARAM_LIST.FROM, 0.0f,
			iTween.PARAM_LIST.TO, 1.0f,
			iTween.PARAM_LIST.TIME, ANIMATION_TIME,
			iTween.PARAM_LIST.CALL_UPDATE_METHOD, new Action<object>((value) => {
				SetValue((float)value);
			}),
			iTween.PARAM_LIST.CALL_END_METHOD, new Action(CompAnimation)
		));

	}
}
