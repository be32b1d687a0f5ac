/*
 * Plays an intro animation for one area's preview and shows that area's artwork, name and text
 * sprites. Every part first has its running tweens stopped and is snapped to a start state. It
 * then eases in over 0.3 seconds, after an optional delay, so calling it again mid-animation
 * restarts cleanly. The name sprite is only faded, never moved.
 */
using UnityEngine;

public class AreaPreview : MonoBehaviour {

	[SerializeField] private tk2dSprite areaTable = null;
	[SerializeField] private tk2dSprite areaName = null;
	[SerializeField] private tk2dSprite areaNameFrame = null;
	[SerializeField] private tk2dSprite areaText = null;

	//----------

	public void ShowAreaPreview(int _num,float _waitTime = 0.0f){
		const float speed = 0.3f;

		// Only the moving parts have their "move" tweens stopped; stopping first keeps an older
		// tween from fighting the new one over the same position.
		iTween.Stop(areaTable.gameObject,"move");
		iTween.Stop(areaNameFrame.gameObject,"move");
		iTween.Stop(areaText.gameObject,"move");

		// Start offsets are local x of 150, -80 and 180 for table, frame and text, each sliding to
		// x = 0, so the text travels farthest at the same speed.
		areaTable.gameObject.transform.localPosition = new Vector3(150,0,0);
		iTween.MoveTo(areaTable.gameObject,iTween.Hash("x",0,"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));
		areaNameFrame.gameObject.transform.localPosition = new Vector3(-80,0,0);
		iTween.MoveTo(areaNameFrame.gameObject,iTween.Hash("x",0,"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));
		areaText.gameObject.transform.localPosition = new Vector3(180,0,0);
		iTween.MoveTo(areaText.gameObject,iTween.Hash("x",0,"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));

		// Alpha snaps to 0 and fades to 1; with a delay, parts stay invisible until their fade
		// begins.
		iTween.Stop(areaTable.gameObject,"color");
		iTween.Stop(areaName.gameObject,"color");
		iTween.Stop(areaNameFrame.gameObject,"color");
		iTween.Stop(areaText.gameObject,"color");

		areaTable.color = new Color(1,1,1,0);
		iTween.ColorTo(areaTable.gameObject,iTween.Hash("color",new Color(1,1,1,1),"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));
		areaName.color = new Color(1,1,1,0);
		iTween.ColorTo(areaName.gameObject,iTween.Hash("color",new Color(1,1,1,1),"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));
		areaNameFrame.color = new Color(1,1,1,0);
		iTween.ColorTo(areaNameFrame.gameObject,iTween.Hash("color",new Color(1,1,1,1),"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));
		areaText.color = new Color(1,1,1,0);
		iTween.ColorTo(areaText.gameObject,iTween.Hash("color",new Color(1,1,1,1),"time",speed,"islocal",true,"EaseType",iTween.EaseType.linear,iTween.PARAM_LIST.DELAY,_waitTime));

		// The number is zero-padded to two digits, so 3 becomes "03" and selects
		// "course_Illust_area03", "font_area03" and "text_area03"; sprites swap at once, while
		// still transparent.
		string numStr = _num.ToString("00");
		areaTable.SetSprite("course_Illust_area" + numStr);
		areaName.SetSprite("font_area" + numStr);
		areaText.SetSprite("text_area" + numStr);
	}
}
