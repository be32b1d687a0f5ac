/*
 * Shows a dialog over a faded background when the component starts, and hides it again, animating
 * both with iTween on unscaled time. Open registers LayerEnd with SceneManager, so a layer close
 * reaches ClickReturnButton. ClickReturnButton closes only while this instance's LayerEnd is the
 * callback SceneManager reports, the dialog is open and no animation is running. isDialogAnimation
 * is set when a transition starts and cleared by the iTween end callbacks OpenComplete and
 * CloseComplete. CloseComplete also hides the background and light, then calls
 * SceneManager.CloseComplete.
 */
using UnityEngine;

public class ApologyDialog : MonoBehaviour {

    [SerializeField, Header("背景")]
    private tk2dSpriteController backGround = null;

    [SerializeField, Header("ダイアログ")]
    private GameObject dialog = null;

    /// <summary>
    /// Scratch color for the fades: copied from the background's SpriteColor with only alpha
    /// replaced, so the tween keeps the sprite's RGB.
    /// </summary>
    private Color colorTemp = default(Color);
    /// <summary>
    /// True from the start of Open or Close until the matching end callback; ClickReturnButton
    /// drops presses while it is set.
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
    	// An active background means the dialog is already open, so LayerEnd is not registered a
    	// second time.
    	if (this.IsOpen ()) {
    		return;
    	}

        this.OpenLayer ();

        this.isDialogAnimation = true;

        //== 背景フェード表示 ==
        iTween.Stop(this.backGround.gameObject);

        this.colorTemp = this.backGround.SpriteColor;
        this.colorTemp.a = FADE_ALPHA;

        this.backGround.gameObject.SetActive(true);

        iTween.ColorTo(this.backGround.gameObject, iTween.Hash(
            iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
            iTween.PARAM_LIST.COLOR, this.colorTemp,
            iTween.PARAM_LIST.TIME, this.OPEN_TIME * 0.5f
        ));

        //== ダイアログ表示  ==
        iTween.Stop(this.dialog);

        // Scale starts at 0 on X and Y, with Z kept at 1, so easeOutBack grows it to full size.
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

        this.directionalLight.SetActive(true);
    }

    public void OpenComplete()
    {
        this.isDialogAnimation = false;
        Debug.Log("OpenComplete");
    }

    public void ClickReturnButton()
    {
		if (!this.IsActive ()) {
			return;
		}
        if(!this.IsOpen() || this.isDialogAnimation){
            return;
        }
        this.Close();
    }

    public void Close()
    {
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

        // Resetting to full scale makes the shrink always run from 1 to 0, even if the open tween
        // was stopped partway.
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
        this.directionalLight.SetActive(false);

		// Runs after the background is deactivated, so IsOpen already reports false when
		// SceneManager is told.
		SingletonCustom<SceneManager>.Instance.CloseComplete ();
    }

    public bool IsOpen() {
    	// Open state is the background's flag; the dialog object itself is never deactivated in
    	// this class.
    	return this.backGround.gameObject.activeSelf;
    }

}
