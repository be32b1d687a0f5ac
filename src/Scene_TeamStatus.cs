/*
 * Lets the player spread team status points over four gauges. OnEnable makes sure the team-edit
 * music is playing, registers LayerEnd with SceneManager, loads the saved values through ResetData
 * and shows ads. Free points are the saved total minus the loaded values. Each click handler moves
 * the same amount between a gauge and the free pool in opposite directions. Return and layer close
 * save the snapshot taken at load, and Decision saves the edited values. Reads and writes go
 * through GetSelectTeamStatus and SetSelectTeamStatus, which pick the school-edit, single-mode or
 * multi-mode save slot.
 */
using UnityEngine;

public class Scene_TeamStatus : MonoBehaviour
{
    // 初期化用.
	private int[] TeamStatusParamTemp = new int[4];
    /// <summary>
    /// Working values for the four gauges, changed by the click handlers and saved by
    /// ClickDecisionBtn. Its length bounds the loop in ResetData, so teamStatusParamGauge needs at
    /// least four entries.
    /// </summary>
    private int[] teamStatusParam = new int[4];
    /// <summary>
    /// Unspent points. Example: a saved total of 30 with loaded values 5, 5, 5, 5 leaves 10.
    /// </summary>
    private int teamStatusPoint = 0;

	[SerializeField,Header("ゲージリスト")]
	private TeamStatusParamGauge[] teamStatusParamGauge = null;

	[SerializeField,Header("チームステータスポイントテキスト")]
	private TMPro.TextMeshPro teamStatusPointText = null;

	[SerializeField,Header("学校名テキスト")]
	private TMPro.TextMeshPro schoolNameText = null;

    /// <summary>
    /// 無効.
    /// </summary>
	private void OnDisable() {
		// Stops any Invoke pending on this component when it is disabled.
		base.CancelInvoke ();
	}

	private void LayerEnd(SceneManager.LayerCloseType _closeType) {
		this.ReturnScene ();
	}

	private void OpenLayer() {
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack (this.LayerEnd);
	}

	private bool IsActive() {
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack () == this.LayerEnd;
	}

    
    private void OnEnable()
    {
        // Music is restarted only when the team-edit track is not already playing, so re-entering
        // this screen keeps it running.
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TEAM_EDIT))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TEAM_EDIT);
        }

        this.OpenLayer ();

        // Runs on every enable, so any unsaved edits from an earlier visit are replaced by the
        // saved values.
        this.ResetData();
		AdManager.Instance.ShowFullScreen (0);

        AdManager.Instance.ShowBanner (AdManager.BANNER_POS.BOTTOM , true);
    }

    /// <summary>
    /// データ初期化.
    /// </summary>
    private void ResetData()
    {
        this.teamStatusPoint = GameSaveData.GetTeamStatusPoint();

		for (int i = 0; i < this.teamStatusParam.Length; i++)
        {
            this.teamStatusParam[i] = this.GetSelectTeamStatus()[i];
            // Snapshot of the loaded value; ReturnScene writes it back unchanged, so leaving
            // without deciding restores it.
            this.TeamStatusParamTemp[i] = this.teamStatusParam[i];
            this.teamStatusPoint -= this.teamStatusParam[i];
			// Gives the gauge its index and the three handlers; their _gaugeNo argument indexes
			// both teamStatusParamGauge and teamStatusParam.
			this.teamStatusParamGauge[i].SetGaugeData(
				i,
				this.teamStatusParam[i],
                ClickLeftArrow,
                ClickRightArrow,
				ClickGaugeScaleBtn
			);
        }
		this.teamStatusPointText.text = this.teamStatusPoint.ToString();
		// The school name comes from a PlayerPrefs key owned by Scene_SchoolEdit and is empty if
		// the key is unset.
		this.schoolNameText.text = PlayerPrefs.GetString (Scene_SchoolEdit.PREF_TEMP_SCHOOL_NAME , string.Empty);
    }

    /// <summary>
    /// 左矢印ボタン.
    /// </summary>
    public void ClickLeftArrow(int _gaugeNo)
    {
		// Lower bound 0: at zero the press only plays the sound.
		if(this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue() > 0){
			this.teamStatusParamGauge[_gaugeNo].Reduce(1);
			this.teamStatusParam[_gaugeNo]--;
			this.teamStatusPoint++;
			this.teamStatusPointText.text = this.teamStatusPoint.ToString();
		}
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 右矢印ボタン.
    /// </summary>
    public void ClickRightArrow(int _gaugeNo)
    {
		// Upper bound 10, and the pool must be non-empty; otherwise the press only plays the
		// sound.
		if(this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue() < 10 && this.teamStatusPoint > 0){
			this.teamStatusParamGauge[_gaugeNo].Add(1);
			this.teamStatusParam[_gaugeNo]++;
			this.teamStatusPoint--;
			this.teamStatusPointText.text = this.teamStatusPoint.ToString();		
		}
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ゲージ押下時のボタン.
    /// </summary>
	public void ClickGaugeScaleBtn(int _gaugeNo,int _gaugeValue){
        
		// Tapping the gauge's current value changes nothing but still plays the sound below.
		if(this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue() != _gaugeValue){
			
			if(this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue() < _gaugeValue){
				// A raise happens only if the pool covers the whole difference, with no partial
				// raise. Example: gauge 3, tap 7, pool 2 needs 4 points, so nothing changes.
				if(this.teamStatusPoint >= (_gaugeValue - this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue()))
                {
					this.teamStatusPoint -= _gaugeValue - this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue();
					this.teamStatusParamGauge[_gaugeNo].SetGaugeScaleValue(_gaugeValue);
					this.teamStatusParam[_gaugeNo] = this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue();
					this.teamStatusPointText.text = this.teamStatusPoint.ToString();
				}
			}
			else if (this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue() > _gaugeValue){
				// Lowering always succeeds and refunds the difference; e.g. moving from 7 to 2
				// returns 5 points.
				this.teamStatusPoint += this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue() - _gaugeValue;
				this.teamStatusParamGauge[_gaugeNo].SetGaugeScaleValue(_gaugeValue);
				this.teamStatusParam[_gaugeNo] = this.teamStatusParamGauge[_gaugeNo].GetGaugeScaleValue();
				this.teamStatusPointText.text = this.teamStatusPoint.ToString();
			}
		}
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }

	/// <summary>
	/// チームステータスを設定する.
	/// </summary>
	/// <param name="_no">No.</param>
	private void SetSelectTeamStatus(int[] _no){
        //--- 学校編集 ---
		if(GameSaveData.IsEditSchoolData())
        {
			// チーム設定.
			GameSaveData.SetSchoolEditTeamStatus(_no);
		}
        //--- シングル ---
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            // Single mode uses -1 as the number, and GetSelectTeamStatus reads with the same -1,
            // so reads and writes hit the same slot.
            GameSaveData.SetTeamStatus(_no, -1, true);
        }
        //--- マルチ ---
        else
        {
            //しーど数指定.
            int seed = GameSaveData.GetTeamStatusSelectPlayrNo();

            // Multi mode keys the data by GetTeamStatusSelectPlayrNo, matching the read in
            // GetSelectTeamStatus.
            GameSaveData.SetTeamStatus(_no, seed, true);
        }
	}

	/// <summary>
	/// 選択チームステータスを取得する.
	/// </summary>
	/// <returns>The select school no.</returns>
    private int[] GetSelectTeamStatus()
    {
        //--- 学校編集 ---
        if (GameSaveData.IsEditSchoolData())
        {
            return GameSaveData.GetSchoolEditTeamStatus();
        }
        //--- シングル ---
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            return GameSaveData.GetTeamStatus(-1);
        }
        //--- マルチ ---
        else
        {
            //しーど数指定.
            int seed = GameSaveData.GetTeamStatusSelectPlayrNo();

            return GameSaveData.GetTeamStatus(seed);
        }
    }
    /// <summary>
    /// 戻るボタン.
    /// </summary>
	public void ClickReturnBtn () {
		// Ignores the button unless this screen's LayerEnd is SceneManager's current callback.
		if (!this.IsActive ()) {
			return;
		}
		this.ReturnScene ();
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	/// <summary>
	/// シーン戻る処理.
	/// </summary>
	private void ReturnScene(){
		// Saves the values loaded in ResetData rather than the edits, so both the return button
		// and a layer close discard changes.
		this.SetSelectTeamStatus (this.TeamStatusParamTemp);
		if(GameSaveData.IsEditSchoolData()){
			SingletonCustom<SceneManager>.Instance.NextScene (SceneManager.SceneType.SCHOOL_EDIT, LoadingManager.FADE_TYPE.OUT);
		}else{
			SingletonCustom<SceneManager>.Instance.NextScene (SceneManager.SceneType.ITEM_SELECT, LoadingManager.FADE_TYPE.OUT);
		}
	}
    /// <summary>
    /// 決定ボタン.
    /// </summary>
    public void ClickDecisionBtn()
    {
		if (!this.IsActive ()) {
			return;
		}
		this.SetSelectTeamStatus (this.teamStatusParam);
		if(GameSaveData.IsEditSchoolData()){
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT,LoadingManager.FADE_TYPE.OUT);
        }else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
			// In single mode the scene change is not requested here; it happens in StartCallBack,
			// which is handed to NativeLoadStart.
			AdManager.Instance.ShowNativeAd(0,true);
			AdManager.Instance.NativeLoadStart(StartCallBack);
        }else{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ITEM_SELECT,LoadingManager.FADE_TYPE.OUT);
        }
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ヘルプボタン.
    /// </summary>
    public void ClickHelpBtn()
    {
		if (!this.IsActive ()) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    /// <summary>
    /// ポイントを増やすボタン. ※デバック用
    /// </summary>
    public void ClickDebugPointBtn()
    {
		if (!this.IsActive ()) {
			return;
		}
        // Adds 40 points, then reloads this same scene so ResetData rebuilds the pool with the new
        // total.
        GameSaveData.AddTeamStatusPoint(40 ,true);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TEAM_STATUS,LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }



    private void StartCallBack()
    {
        // Hides the loading text before moving on to the main game.
        SingletonCustom<SceneManager>.Instance.HideLoadingText();
        // メインゲームシーンへ.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
    }
}
