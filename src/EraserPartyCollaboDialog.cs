/*
 * Shows a collaboration dialog over a faded background as soon as the component starts. Open
 * registers LayerEnd with SceneManager, fades the background in, scales the dialog up with iTween
 * on unscaled time and turns on the light if one is assigned. ClickReturnButton, also reached
 * through LayerEnd, closes only when the dialog is open and no transition is running; it does not
 * compare SceneManager's current callback. Close plays the button sound and reverses both tweens,
 * and CloseComplete hides the background and light before calling SceneManager.CloseComplete. Four
 * buttons open URLs supplied by HouseAdManager.
 */
using UnityEngine;

public class EraserPartyCollaboDialog : MonoBehaviour {

    [SerializeField, Header("背景")]
    private tk2dSpriteController backGround = null;

    [SerializeField, Header("ダイアログ")]
    private GameObject dialog = null;

    private Color colorTemp = default(Color);
    /// <summary>
    /// True between the start of a transition and its iTween end callback; while set,
    /// ClickReturnButton ignores presses.
    /// </summary>
    private bool isDialogAnimation = false;

    [SerializeField,Header("ライト")]
    private GameObject directionalLight = null;

    [SerializeField, Header("ヘルプ開閉時間")]
    private float OPEN_TIME = 0.5f;

    [SerializeField, Header("背景フェードAlpha値")]
    private float FADE_ALPHA = 0.5f;

    void Start(){
        this.Open ();
    }


	private void LayerEnd(SceneManager.LayerCloseType _closeType) {
		this.ClickReturnButton ();
	}

	private void OpenLayer() {
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack (this.LayerEnd);
	}

	private bool IsActive() {
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack () == this.LayerEnd;
	}

    public void Open()
    {
    	// Open state is the background's active flag, so a second Open while shown returns before
    	// registering LayerEnd again.
    	if (this.IsOpen ()) {
    		return;
    	}

        this.OpenLayer ();

        this.isDialogAnimation = true;

        //== 背景フェード表示 ==
        iTween.Stop(this.backGround.gameObject);

        this.colorTemp = this.backGround.SpriteColor;
        this.colorTemp.a = FADE_ALPHA;

        // Activated before the fade starts and left active until CloseComplete, which is what
        // IsOpen reads.
        this.backGround.gameObject.SetActive(true);

        iTween.ColorTo(this.backGround.gameObject, iTween.Hash(
            iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
            iTween.PARAM_LIST.COLOR, this.colorTemp,
            iTween.PARAM_LIST.TIME, this.OPEN_TIME * 0.5f
        ));

        //== ダイアログ表示  ==
        iTween.Stop(this.dialog);

        // Scale starts at 0 on X and Y with Z at 1, so the easeOutBack tween grows the dialog to
        // full size.
        this.dialog.transform.SetLocalScale(0,0,1);
        this.dialog.SetActive(true);

        iTween.ScaleTo(this.dialog, iTween.Hash(
            iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
            iTween.PARAM_LIST.X, 1.0f,
            iTween.PARAM_LIST.Y, 1.0f,
            iTween.PARAM_LIST.TIME, this.OPEN_TIME,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack,
            iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject,
            iTween.PARAM_LIST.CALL_END_METHOD, "OpenComplete"
        ));

		// The light is optional here; both Open and CloseComplete skip it when it is unassigned.
		if(this.directionalLight != null){
			this.directionalLight.SetActive(true);
		}
    }

    public void OpenComplete()
    {
        this.isDialogAnimation = false;
        Debug.Log("OpenComplete");
    }

    public void ClickReturnButton()
    {
        // A press during the open or close animation is dropped, not queued.
        if(!this.IsOpen() || this.isDialogAnimation){
            return;
        }
        this.Close();
    }

    public void Close()
    {
		// The sound plays on every Close call, including direct calls that bypass
		// ClickReturnButton.
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
        this.isDialogAnimation = true;

        //== 背景フェード非表示 ==
        iTween.Stop(this.backGround.gameObject);

        this.colorTemp = this.backGround.SpriteColor;
        this.colorTemp.a = 0;

        iTween.ColorTo(this.backGround.gameObject, iTween.Hash(
            iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
            iTween.PARAM_LIST.COLOR, this.colorTemp,
            iTween.PARAM_LIST.TIME, this.OPEN_TIME
        ));

        //== ダイアログ非表示 ==
        iTween.Stop(this.dialog);

        // Starting from full scale makes the shrink run from 1 to 0 even if the open tween was
        // stopped partway.
        this.dialog.transform.SetLocalScale(1.0f, 1.0f, 1.0f);

        iTween.ScaleTo(this.dialog, iTween.Hash(
        	iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
            iTween.PARAM_LIST.X, 0f,
            iTween.PARAM_LIST.Y, 0f,
            iTween.PARAM_LIST.TIME, this.OPEN_TIME,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack,
            iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject,
            iTween.PARAM_LIST.CALL_END_METHOD, "CloseComplete"
        ));
    }

    private void CloseComplete()
    {
    	this.backGround.gameObject.SetActive(false);
        this.isDialogAnimation = false;
		if (this.directionalLight != null) {
			this.directionalLight.SetActive (false);
		}

		// Called last, after the background is inactive, so IsOpen already reports false when
		// SceneManager is notified.
		SingletonCustom<SceneManager>.Instance.CloseComplete ();
    }

    public bool IsOpen()
    {
    	return this.backGround.gameObject.activeSelf;
    }
    
    public void ClickDLRugby(){
        // Each download button passes one HouseAdType to GetAppUrl and opens the returned URL with
        // Application.OpenURL.
        Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.RUGBY_ON_DESK));
    }

    public void ClickDLBadminton(){
        Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.BADOMINTON_ON_DESK));
    }

    public void ClickDLSki(){
        Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.SKIJUMP_ON_DESK));
    }


    public void ClickDLLINE(){
        Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl(HouseAdManager.HouseAdType.LORMERIO_LINE));
        // The LINE button also calls PresentLineFriendRegister right after opening the URL.
        SingletonCustom<HouseAdManager>.Instance.PresentLineFriendRegister();
    }

}
