/*
 * A dialog that spreads a point pool over up to five gauges and keeps each gauge's display, the
 * matching pitchTypeParam entry and the remaining point total in step. Gauges report clicks with
 * their index. ClickGaugeScaleBtn moves a gauge to the clicked value only if enough points remain,
 * and it refunds points when a gauge is lowered. When the base dialog finishes closing,
 * DialogCloseComplete passes the owner either the edited array or the buffered one, depending on
 * whether the return button was used.
 */
using UnityEngine;

public class TeamStatusParamsSetting : SimpleDialogBase
{
	//========================================
	// 定数
	//========================================

	//========================================
	// シリアライズ変数
	//========================================
	[SerializeField][Header("ゲージリスト")]			private TeamStatusParamGauge[]	pichTypeParamGauges = null;
	[SerializeField][Header("球種ポイントテキスト")]	private TMPro.TextMeshPro		pitchTypePointText = null;

	//========================================
	// メンバ変数
	//========================================
	private int[]			pitchTypeParamBuf	= new int[5];
	/// <summary>
	/// Holds the edited values; gauge numbers index it directly, so a sixth gauge would fall
	/// outside this five-slot array.
	/// </summary>
	private int[]			pitchTypeParam		= new int[5];
	private int				pitchTypePoint		= default;
	/// <summary>
	/// Set only by the return button; the decision button leaves it false, so the edited values are
	/// returned.
	/// </summary>
	private bool			isPitchTypeParamReset	= default;
	private System.Action<int[]>	callBackClose	= default;

	//========================================
	// プロパティ
	//========================================
	
	//========================================
	// デリゲート
	//========================================

	//========================================
	// パブリック関数
	//========================================
	public void Open( int[] _pitchTypeParam, System.Action<int[]> _callBackClose )
	{

	}

	public void ClickLeftArrow( int _gaugeNo )
	{
		if( !IsBtnActive() )
		{
			return;
		}

		// A gauge at zero stays at zero; otherwise one segment moves back into the point pool.
		if( pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() > 0 )
		{
			pichTypeParamGauges[_gaugeNo].Reduce();
			pitchTypeParam[_gaugeNo] --;
			pitchTypePoint ++;
			pitchTypePointText.text = pitchTypePoint.ToString();
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void ClickRightArrow( int _gaugeNo )
	{
		if( !IsBtnActive() )
		{
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void ClickGaugeScaleBtn( int _gaugeNo, int _gaugeValue )
	{
		if( !IsBtnActive() )
		{
			return;
		}

		if( pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() != _gaugeValue )
		{
			//増加の場合
			if( pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() < _gaugeValue )
			{
				// Example: gauge at 2, target 5, so 3 points are needed; with 4 points left the
				// pool drops to 1 and the gauge becomes 5, and with 2 points nothing changes but
				// the sound still plays.
				if( pitchTypePoint >= ( _gaugeValue - pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() ) )
				{
					pitchTypePoint -= ( _gaugeValue - pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() );
					pichTypeParamGauges[_gaugeNo].SetGaugeScaleValue( _gaugeValue );
					pitchTypeParam[_gaugeNo] = pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue();
					pitchTypePointText.text = pitchTypePoint.ToString();
				}
			}
			//減算の場合
			else if( pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() > _gaugeValue )
			{
				// Lowering from 5 to 1 refunds 4 points to the pool.
				pitchTypePoint += pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue() - _gaugeValue;
				pichTypeParamGauges[_gaugeNo].SetGaugeScaleValue( _gaugeValue );
				pitchTypeParam[_gaugeNo] = pichTypeParamGauges[_gaugeNo].GetGaugeScaleValue();
				pitchTypePointText.text = pitchTypePoint.ToString();
			}
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void ClickDecisionBtn()
	{
		if( !IsBtnActive() )
		{
			return;
		}

		Close();
	}

	public void ClickReturnButton()
	{
		if( !IsBtnActive() )
		{
			return;
		}

		isPitchTypeParamReset = true;
		Close();
	}

	//========================================
	// プライベート関数
	//========================================

	//========================================
	// コルーチン
	//========================================

	//========================================
	// イベント関数
	//========================================
	void Start()
	{
		// The base dialog calls this delegate once closing has finished, which is when the result
		// is handed back.
		OnCloseComplete = DialogCloseComplete;
	}

	private void DialogCloseComplete()
	{
		// The array object itself is passed, not a copy, so the receiver sees later writes the
		// dialog makes to it.
		callBackClose( isPitchTypeParamReset ? pitchTypeParamBuf : pitchTypeParam );
	}
}
