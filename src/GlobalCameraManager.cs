/*
 * Fits a 750x1334 design resolution to the screen once at startup, producing a centred viewport
 * rect and setting the tk2d camera's native width to match. Awake passes the screen size and the
 * scene's tk2dCamera to SetInit, which stores them and runs ViewSetting. Other code reads the rect
 * with GetGlobalRect or applies it with SetCameraGlobalRect. The window-size getters measure world
 * distance between two anchor transforms, and GetMainCamera returns the stored tk2dCamera or its
 * cached Camera.
 */
using UnityEngine;

public class GlobalCameraManager : SingletonCustom<GlobalCameraManager>
{
    private int mScreenWidth;
    private int mScreenHeight;
    /// <summary>
    /// Set by the first SetInit call; later calls return early, so the rect and native width are
    /// computed only once.
    /// </summary>
    private bool mSreenInitFlg;
    private Rect mGlobalRect;
    private Vector2 STANDARD_RESOLUTION = new Vector2(750, 1334);
    private tk2dCamera mMainCameraTk2d;

    public Transform mLeftBottomAnchor;
    public Transform mRightTopAnchor;

    public bool SHOW_WINDOW_SIZE;
    public tk2dTextMesh mWindowWidthText;
    public tk2dTextMesh mWindowHeightText;

    private Camera mMainCamera;

    private bool isVerticalFull;

    public GlobalCameraManager()
    {
    }

    public void Awake()
    {
        SetInit(Screen.width, Screen.height, FindObjectOfType<tk2dCamera>());
        if (SHOW_WINDOW_SIZE)
        {
            mWindowWidthText.gameObject.SetActive(true);
            mWindowHeightText.gameObject.SetActive(true);
            // These values are world-space distances between the anchors, not pixel counts.
            mWindowWidthText.text  = "Width   : " + GetWindowWidth();
            mWindowHeightText.text = "Height : " + GetWindowHeight();
        }
    }

    //================================================================================
    // Global Camera Rect set
    //================================================================================

    public void SetInit(int _width, int _heiht, tk2dCamera _camera)
    {
        if (mSreenInitFlg)
        {
            return;
        }

        mMainCameraTk2d   = _camera;
        mScreenWidth  = _width;
        mScreenHeight = _heiht;

        mSreenInitFlg = true;

        ViewSetting(_camera);
    }

    private void ViewSetting(tk2dCamera _camera)
    {
        mGlobalRect = new Rect(0, 0, 1, 1);

        float changeWidthRetio  = (float)mScreenWidth / STANDARD_RESOLUTION.x;
        float changeHeightRetio = (float)mScreenHeight / STANDARD_RESOLUTION.y;

        // The axis with the smaller scale limits the fit: a larger width ratio means height fills
        // the screen and width is derived from it.
        if (changeWidthRetio <= changeHeightRetio)
        {
            isVerticalFull = false;
        }
        else
        {
            isVerticalFull = true;
        }

        float changeRatio = isVerticalFull ? changeHeightRetio : changeWidthRetio;

        float width;
        if (isVerticalFull)
        {
            // Width is capped at 1000 design units. Example 1080x1334: ratios 1.44 and 1.0, so
            // changeRatio is 1, width is min(1080,1000)=1000, and the rect width is
            // 1000/1080≈0.926 at x≈0.037.
            width = System.Math.Min(mScreenWidth / changeRatio, 1000);
            _camera.nativeResolutionWidth = (int) width;
            width *= changeRatio;
        }
        else
        {
            // Example 1125x2436: ratios 1.5 and about 1.826, so width is 1125, height is
            // 1334*1.5=2001, and the rect height is about 0.821 at y≈0.089.
            width = STANDARD_RESOLUTION.x * changeRatio;
            _camera.nativeResolutionWidth = (int) STANDARD_RESOLUTION.x;
        }
        float height   = STANDARD_RESOLUTION.y * changeRatio;

        float rectWidthRatio  = width / mScreenWidth;
        float rectHeightRatio = height / mScreenHeight;

        // The rect is in viewport units from 0 to 1, and leftover space is split equally on both
        // sides so the view stays centred.
        mGlobalRect = new Rect((1 - rectWidthRatio) / 2f, (1 - rectHeightRatio) / 2f, rectWidthRatio, rectHeightRatio);

    }

    public void SetCameraGlobalRect(Camera _camera)
    {
        _camera.rect = mGlobalRect;
    }

    /// <summary>
    /// Only replaces the stored rect; cameras that already received the old rect keep it until
    /// SetCameraGlobalRect is called again.
    /// </summary>
    public void SetGlobalRect(Rect _rect)
    {
        mGlobalRect = _rect;
    }

    public Rect GetGlobalRect()
    {
        return mGlobalRect;
    }

    //================================================================================
    // Window size
    //================================================================================

    public Vector3 GetWindowSize()
    {
        // Requires both anchor transforms to be assigned.
        return mRightTopAnchor.position - mLeftBottomAnchor.position;
    }

    public float GetWindowWidth()
    {
        return mRightTopAnchor.position.x - mLeftBottomAnchor.position.x;
    }

    public float GetWindowHeight()
    {
        return mRightTopAnchor.position.y - mLeftBottomAnchor.position.y;
    }

    public float GetWidth()
    {
        return STANDARD_RESOLUTION.x;
    }

    public float GetNativeWidth()
    {
    	return mMainCameraTk2d.nativeResolutionWidth;
    }

    public float GetHeight()
    {
        return STANDARD_RESOLUTION.y;
    }

    public float GetNativeHeight()
    {
    	return mMainCameraTk2d.nativeResolutionHeight;
    }

    //================================================================================
    // Tk2dCamera
    //================================================================================

    public T GetMainCamera<T>()
    {
        // tk2dCamera けってい
        if (typeof(T) == typeof(tk2dCamera))
        {
            // Any T other than tk2dCamera gets the Unity Camera on the same object, looked up once
            // and then cached.
            return (T) System.Convert.ChangeType(mMainCameraTk2d, typeof(T));
        }

        if (mMainCamera == null)
        {
            mMainCamera = mMainCameraTk2d.GetComponent<Camera>();
        }

        return (T) System.Convert.ChangeType(mMainCamera, typeof(T));
    }
}
