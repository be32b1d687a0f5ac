/*
 * Counts frames to show a frames-per-second reading and free debug text, and only runs while the
 * debug flag is set.
 */
using UnityEngine;

public class DebugTool : SingletonCustom<DebugTool> {
	
	public bool mDebugTool = false;

	float mOldTime = 0;

	int mFrame = 0;

	const float INTERVAL = 0.5f;

	public tk2dTextMesh mFPS;
	public tk2dTextMesh mDebugText;

	//--------------

	void Start(){
		// With the flag off, the whole object is deactivated, so Update stops being called.
		gameObject.SetActive(mDebugTool);
		mFPS.gameObject.SetActive(mDebugTool);
		mDebugText.gameObject.SetActive(mDebugTool);
		mOldTime = Time.realtimeSinceStartup;
	}

	//--------------

	void Update(){
		if(!mDebugTool){ return; }
		mFrame++;
		// Rate is frames divided by elapsed real time, refreshed every half second or more; 30
		// frames in 0.5 seconds shows 60.
		float nowTime = Time.realtimeSinceStartup - mOldTime;
		if(nowTime >= INTERVAL){
			mFPS.text = "FPS : " + ((float)mFrame/nowTime).ToString();
			mOldTime = Time.realtimeSinceStartup;
			mFrame = 0;
		}
	}

	//--------------

	public void SetDebugText(string _text){
		mDebugText.text = _text;
	}
}
