/*
 * Shows one integer as a row of sprites and forwards its arrow and segment buttons to callbacks
 * tagged with its gauge number. The value fills the first gaugeScaleValue sprites with gaugeColor
 * and greys the rest. The owner calls SetGaugeData first; until then clicks do nothing because the
 * callbacks are null. The value is never clamped, so values above the sprite count fill every
 * sprite and values at or below zero fill none.
 */
using UnityEngine;

public class TeamStatusParamGauge : MonoBehaviour
{
	//========================================
	// 定数
	//========================================

	//========================================
	// シリアライズ変数
	//========================================
	[SerializeField][Header("ゲージ目盛りオブジェクト")]			private tk2dSprite[] 	gaugeScale = null;

	[SerializeField][Header("ゲージ目盛り色")]						private Color	gaugeColor = Color.white;

	//========================================
	// メンバ変数
	//========================================
	private int				gaugeScaleValue	= default;	//現在値
	private System.Action<int>	callBackLeftArrowBtn	= default;
	private System.Action<int>	callBackRightArrowBtn	= default;
	private System.Action<int, int>	callBackGaugeScaleBtn	= default;

	private int				gaugeNo	= default;	//ゲージ番号

	private Color	noneGaugeColor	= new Color( 0.45f, 0.45f, 0.45f, 1f );

	//========================================
	// プロパティ
	//========================================
	
	//========================================
	// デリゲート
	//========================================

	//========================================
	// パブリック関数
	//========================================
	public void SetGaugeData( int _no, int _gaugeScaleValue,
		System.Action<int> _callBackLeftArrowBtn, 
		System.Action<int> _callBackRightArrowBtn, 
		System.Action<int,int> _callBackGaugeScaleBtn )
	{
		gaugeNo = _no;
		gaugeScaleValue = _gaugeScaleValue;

		// The sprites are redrawn before the callbacks are stored, so this method works even when
		// null callbacks are passed.
		UpdateGauge();

		callBackLeftArrowBtn = _callBackLeftArrowBtn;
		callBackRightArrowBtn = _callBackRightArrowBtn;
		callBackGaugeScaleBtn = _callBackGaugeScaleBtn;
	}

	public void SetGaugeScaleValue( int _value )
	{
		gaugeScaleValue = _value;
		UpdateGauge();
	}

	public int GetGaugeScaleValue()
	{
		return gaugeScaleValue;
	}

	/// <summary>
	/// Neither Add nor Reduce checks bounds; callers such as the settings dialog check the value
	/// before they call.
	/// </summary>
	public void Add( int _value = 1 )
	{
		gaugeScaleValue += _value;

		UpdateGauge();
	}

	public void Reduce( int _value = 1 )
	{
		gaugeScaleValue -= _value;

		UpdateGauge();
	}

	//========================================
	// プライベート関数
	//========================================
	private void UpdateGauge()
	{
		for( int _i = 0; _i < gaugeScale.Length; _i ++ )
		{
			// Example: value 3 with five sprites colors indices 0–2 and greys 3–4.
			if( _i < gaugeScaleValue )
			{
				//ゲージの色を塗る
				gaugeScale[_i].color = gaugeColor;
			}
			else
			{
				//ゲージの色を塗らない
				gaugeScale[_i].color = noneGaugeColor;
			}
		}
	}

	//========================================
	// コルーチン
	//========================================

	//========================================
	// イベント関数
	//========================================
	public void ClickLeftArrow()
	{
		if( callBackLeftArrowBtn != null )
		{
			callBackLeftArrowBtn( gaugeNo );
		}
	}

	public void ClickRightArrow()
	{
		if( callBackRightArrowBtn != null )
		{
			callBackRightArrowBtn( gaugeNo );
		}
	}

	public void ClickGaugeScaleBtn( int _gaugeValue )
	{
		if( callBackGaugeScaleBtn != null )
		{
			// The owner receives the gauge number and the clicked target value, for example (2, 4)
			// to set gauge 2 to four segments.
			callBackGaugeScaleBtn( gaugeNo, _gaugeValue );
		}
	}
}
