/*
 * Scrolls a title horizontally as a ticker when its preferred width exceeds its rect. After
 * START_INTERVAL seconds it moves left at SCROLL_SPEED. Once it has shifted by its own width, it
 * jumps to the rect's right edge and continues. A text change or re-enable resets the position and
 * the delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeAdTextScroll : MonoBehaviour
{
	[SerializeField]
	[Header("タイトルテキスト")]
	private Text mText;          // 広告タイトルテキスト

	[SerializeField]
	[Header("スクロール速度")]
	private float SCROLL_SPEED;     // スクロールスピード

	[SerializeField]
	[Header("初期遅延時間")]
	private float START_INTERVAL;   // スクロール開始時間

	private float mTextLength;          // テキスト配置
	private float mPosXDef;
	private float mStartInterval;
	private string mShowText;

    private void Awake()
    {
		// Read once, so the home x is the layout position at load.
		mPosXDef = mText.rectTransform.localPosition.x;
	}
    private void OnEnable()
    {
		mStartInterval = START_INTERVAL;
		mShowText = mText.text;

		mText.rectTransform.localPosition = new Vector3( mPosXDef, 0.0f, mText.rectTransform.localPosition.z );

	}

    void Update()
	{
	
		if( mShowText != mText.text )
		{
			mStartInterval = START_INTERVAL;
			mShowText = mText.text;
			mText.rectTransform.localPosition = new Vector3( mPosXDef, 0.0f, mText.rectTransform.localPosition.z );

			return;
		}

		if(  mText.preferredWidth < mText.rectTransform.rect.width )
		{
			return;
		}

		if( mStartInterval >= 0.0f )
		{
			mStartInterval -= Time.deltaTime;
		}
		else
		{
			mText.rectTransform.Translate( -SCROLL_SPEED * Time.deltaTime, 0.0f , 0.0f );

			// テキストの長さ分スクロールしたら画面外にいったので折り返し位置へもどす
			if ( mText.rectTransform.localPosition.x - mPosXDef <= -mText.preferredWidth )
			{
				mText.rectTransform.localPosition = new Vector3( mPosXDef + mText.rectTransform.rect.width, 0.0f, mText.rectTransform.localPosition.z );
			}
		}
	}

}
