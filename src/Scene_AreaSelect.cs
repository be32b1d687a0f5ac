/*
 * Drives the area-select screen. On enable it ensures menu music, registers its layer-close
 * callback, resets the selection to area 0 and shows ads. Each frame it syncs the page number and
 * arrow buttons to the scroll manager. Click handlers act only while this screen's callback is the
 * current layer's, store the chosen area, and either return to the previous scene or start the
 * game after a native ad load.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_AreaSelect : MonoBehaviour {

	#region SerializeField

	[SerializeField,Header("エリアセレクトボタンリスト")] AreaSelectButton[] selectBtnList = null;

	[SerializeField,Header("選択フレーム")] Transform selectFrameAnchor = null;

	[SerializeField,Header("現在ページ")] tk2dSpriteController nowPage = null;
	[SerializeField,Header("矢印ボタン")] tk2dButtonController arrowBtn = null;
	[SerializeField,Header("ページ矢印ボタン")] tk2dButtonController[] pageArrowBtn = null;

	[SerializeField,Header("スクロールマネージャー")] ScrollManager scrollManager = null;
	#endregion

	/// <summary>
	/// Mirrors the scroll manager's anchor index; the arrow logic treats 0 as the first page and 2
	/// or higher as the last.
	/// </summary>
	private int nowPageNo;

	//-----------

	void OnEnable(){
		// Music is restarted only when menu music isn't already playing, so coming back from a
		// nearby menu doesn't restart it.
		if(!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU)){
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM,true);
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU,true,0.0f,0.75f);
		}
		OpenLayer();

		DataSetting();

		AdManager.Instance.ShowFullScreen(0);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
	}

	/// <summary>
	/// Runs when the layer closes; it stays put while a native ad is showing.
	/// </summary>
	void LayerEnd(SceneManager.LayerCloseType _closeType){
		if(!AdManager.Instance.IsShowNativeAd(0)){
			ReturnScene();
		}
	}

	void OpenLayer(){
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	bool IsActive(){
		// Delegate equality matches both target and method, so once another layer registers its
		// own callback, every handler here is ignored.
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
	}

	//-----------

	void Start(){
		for(int i = 0;i < selectBtnList.Length;i++){
			selectBtnList[i].SetData(i,ClickAreaBtn,true);
		}

		nowPageNo = 0;
		// Page 0 is the first page, so the left arrow starts hidden.
		if(nowPageNo == 0){ pageArrowBtn[0].gameObject.SetActive(false); }
		else{ pageArrowBtn[1].gameObject.SetActive(false); }
	}

	//-----------

	void Update(){
		// The page sprite uses 1-based names, so anchor 1 shows texture "2". The left arrow hides
		// on the first page, the right on the last, and both while scrolling.
		if(nowPageNo != scrollManager.GetNowAnchorNo()){
			nowPageNo = scrollManager.GetNowAnchorNo();
			nowPage.TextureName = (nowPageNo + 1).ToString();
			if(nowPageNo == 0){
				pageArrowBtn[0].gameObject.SetActive(false);
				if(!scrollManager.IsScrollFlg()){ pageArrowBtn[1].gameObject.SetActive(true); }
				else{ pageArrowBtn[1].gameObject.SetActive(false); }
			}else if(nowPageNo == 1){
				if(!scrollManager.IsScrollFlg()){
					pageArrowBtn[0].gameObject.SetActive(true);
					pageArrowBtn[1].gameObject.SetActive(true);
				}else{
					pageArrowBtn[0].gameObject.SetActive(false);
					pageArrowBtn[1].gameObject.SetActive(false);
				}
			}else{
				if(!scrollManager.IsScrollFlg()){ pageArrowBtn[0].gameObject.SetActive(true); }
				else{ pageArrowBtn[0].gameObject.SetActive(false); }
				pageArrowBtn[1].gameObject.SetActive(false);
			}
		}else{
			// The same visibility rule is applied every frame, so arrows reappear once scrolling
			// stops on an unchanged page.
			if(scrollManager.IsScrollFlg()){
				pageArrowBtn[0].gameObject.SetActive(false);
				pageArrowBtn[1].gameObject.SetActive(false);
			}else{
				if(nowPageNo == 0){
					pageArrowBtn[0].gameObject.SetActive(false);
					if(!scrollManager.IsScrollFlg()){ pageArrowBtn[1].gameObject.SetActive(true); }
					else{ pageArrowBtn[1].gameObject.SetActive(false); }
				}else if(nowPageNo == 1){
					if(!scrollManager.IsScrollFlg()){
						pageArrowBtn[0].gameObject.SetActive(true);
						pageArrowBtn[1].gameObject.SetActive(true);
					}else{
						pageArrowBtn[0].gameObject.SetActive(false);
						pageArrowBtn[1].gameObject.SetActive(false);
					}
				}else{
					if(!scrollManager.IsScrollFlg()){ pageArrowBtn[0].gameObject.SetActive(true); }
					else{ pageArrowBtn[0].gameObject.SetActive(false); }
					pageArrowBtn[1].gameObject.SetActive(false);
				}
			}
		}
	}

	//-----------

	void DataSetting(){
		// The selection resets to area 0 on each enable; the frame is parented under that button
		// with zero offset and unit scale so it overlays it.
		GameSaveData.SetSelectArea(0);
		selectFrameAnchor.transform.parent = selectBtnList[GameSaveData.GetSelectArea()].Button().transform;
		selectFrameAnchor.transform.SetLocalPosition(0,0,0);
		selectFrameAnchor.transform.SetLocalScale(1,1,1);
	}

	//-----------

	public void ClickAreaBtn(int _areaNo){
		if(!IsActive()){ return; }
		if(scrollManager.IsScrollMove()){ return; }
		// A button indexed one past the last stage picks a random area: Random.Range with ints
		// excludes its maximum, so with 5 stages button 5 yields 0–4. Other indices are clamped,
		// so button 7 with 5 stages stores 4.
		if(_areaNo == SingletonCustom<StageListManager>.Instance.GetStageNum()){
			int ranArea = Random.Range(0,_areaNo);
			GameSaveData.SetSelectArea(ranArea);
		}else{
			GameSaveData.SetSelectArea(Mathf.Min(_areaNo,SingletonCustom<StageListManager>.Instance.GetStageNum() - 1));
		}
		// The frame follows the clicked button even when the stored area is random or clamped.
		selectFrameAnchor.transform.parent = selectBtnList[_areaNo].Button().transform;
		selectFrameAnchor.transform.SetLocalPosition(0,0,0);
		selectFrameAnchor.transform.SetLocalScale(1,1,1);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//-----------

	public void ClickLockBtn(int _no){
		if(!IsActive()){ return; }
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//-----------

	private void ReturnScene(){
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT);
	}

	//-----------

	public void ClickLeftArrowBtn(){
		if(!IsActive()){ return; }
		// Arrows are ignored during a scroll so a second move can't start mid-scroll.
		if(scrollManager.IsScrollFlg() || scrollManager.IsScrollMove()){ return; }
		// Left goes from page 1 to 0 and from any other page to 1; right goes from 0 to 1 and
		// otherwise to 2.
		if(nowPageNo == 1){ scrollManager.ForcingMove(0); }
		else{ scrollManager.ForcingMove(1); }
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//-----------

	public void ClickRightArrowBtn(){
		if(!IsActive()){ return; }
		if(scrollManager.IsScrollFlg() || scrollManager.IsScrollMove()){ return; }
		if(nowPageNo == 0){ scrollManager.ForcingMove(1); }
		else{ scrollManager.ForcingMove(2); }
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//-----------

	public void ClickDecisionBtn(){
		if(!IsActive()){ return; }
		// The load is handed StartCallBack, which hides the loading text and moves to the main
		// game.
		AdManager.Instance.ShowNativeAd(0);
		AdManager.Instance.NativeLoadStart(StartCallBack);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//-----------

	public void ClickReturnBtn(){
		if(!IsActive()){ return; }
		ReturnScene();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//-----------

	private void StartCallBack(){
		SingletonCustom<SceneManager>.Instance.HideLoadingText();
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME);
	}
}
