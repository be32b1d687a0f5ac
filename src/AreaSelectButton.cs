/*
 * Wraps a frame button so a click reports this button's index to a supplied callback.
 */
using UnityEngine;

public class AreaSelectButton : MonoBehaviour {

	public delegate void ButtonCallBack(int _no);

	[SerializeField,Header("フレーム")] tk2dButtonController frame = null;

	int buttonNo = 0;

	//----------

	public void SetData(int _no,ButtonCallBack _buttonCallBack,bool _unlock){
		buttonNo = _no;
		// Relese Setting
		frame.RemoveClickEvent(null);
		// Add Setting
		frame.AddClickEvent(
			delegate( ){
				// The number is read from the field when the click happens, so a later SetData
				// call changes what earlier-added handlers report.
				_buttonCallBack(buttonNo);
			});
	}

	//----------

	public tk2dButtonController Button(){
		return frame;
	}
}
