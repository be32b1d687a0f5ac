/*
 * Fills a read-only detail dialog for one school: its name, eleven players placed on a field image
 * by formation, and team status gauges. One OpenDialog overload reads from SchoolData by school
 * number and data type. The other reads through GetCommonSchoolData by player number, with
 * ParamType.ALL and MainGameMode.NONE. Both set the name, call the base Open, then run ShowField
 * and ShowStatusParamGauge. ClickCloseBtn closes the dialog only when the base reports its buttons
 * as active.
 */
using UnityEngine;

// 学校の詳細ダイアログ.
public class SchoolDetailsDialog : SimpleDialogBase
{
    [System.Serializable]
    public struct PitchTypeParam
    {
        /// <summary>相性記号.</summary>
        public tk2dSprite[] param;

        /// <summary>×.</summary>
        public GameObject none;
    }

	[SerializeField,Header("学校名")]
	private TMPro.TextMeshPro schoolName = null;

	private tk2dSprite sprite = null;

	/// <summary>
	/// Together with the upper-right anchor, this defines the field rectangle that normalized
	/// player positions are mapped into.
	/// </summary>
	[SerializeField,Header("フィールド左下アンカー")]
	private Transform fieldLowerLeftAnchor = null;

	[SerializeField,Header("フィールド右上アンカー")]
	private Transform fieldUpperRightAnchor = null;

	[SerializeField,Header("選手のオブジェクト")]
	private PositionCheckPlayerData[] playerObj = null;

	[SerializeField,Header("ゲージリスト")]
	private TeamStatusParamGauge[] teamStatusParamGauge = null;

    /// <summary>名前背景の色リスト.</summary>
    [SerializeField,Header("名前背景の色")]
    private Color[] nameBackColor;

    /// <summary>
    /// 開く.
    /// </summary>
    public void OpenDialog(int _schoolNo, SchoolData.DataType _dataType)
    {
		// 学校名設定.
        this.schoolName.text = SchoolData.GetSchoolName(_schoolNo, SchoolData.SchoolNameType.NORMAL, _dataType);

        this.Open();

        //== フィールド表示 ==
        this.ShowField
            (
        	SchoolData.GetFormationNo(_schoolNo, _dataType),
            SchoolData.GetCharacters(_schoolNo, _dataType)
            );

		// チームステータス.
		this.ShowStatusParamGauge
        (
		SchoolData.GetTeamStatusData(_schoolNo, _dataType)
        );
        
    }
    public void OpenDialog(int _playerNo)
    {
        SchoolData.SchoolTeamData schoolData = SchoolData.GetCommonSchoolData(_playerNo, SchoolData.ParamType.ALL, GameSaveData.MainGameMode.NONE);

        // 学校名設定.
        this.schoolName.text = schoolData.schoolName;

        this.Open();

        //== フィールド表示 ==
        this.ShowField(schoolData.formationNo, schoolData.characters);

        // チームステータス.
        this.ShowStatusParamGauge(schoolData.teamStatus);

    }

    /// <summary>
    /// フィールド選手表示.
    /// </summary>
    /// <param name="_formationNo">フォーメーション番号</param>
    /// <param name="_charaData">キャラクターデータ</param>
    private void ShowField(int _formationNo, SchoolData.CharacterData[] _charaData)
    {
        // Formation layout from FormationListManager, giving each slot a position type and a
        // normalized position.
        PlayerData[] playerData = SingletonCustom<FormationListManager>.Instance.GetPlayerData(_formationNo);

        // The slot count is fixed at 11, so playerData, playerObj and _charaData each need at
        // least eleven entries.
        for (int i = 0; i < 11; i++)
        {
            // A position type outside these four leaves that slot's sprite and name color as they
            // were.
            if (playerData[i].posType == GameDataParams.PositionType.GK)
            {
                playerObj[i].playerTex.SetSprite("formation_player_gk");
                // Colors the sprite on the name text's parent, which serves as the name's
                // background.
                playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = this.nameBackColor[0];
            }
            else if (playerData[i].posType == GameDataParams.PositionType.DF)
            {
                playerObj[i].playerTex.SetSprite("formation_player_df");
                playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = this.nameBackColor[1];
            }
            else if (playerData[i].posType == GameDataParams.PositionType.MF)
            {
                playerObj[i].playerTex.SetSprite("formation_player_mf");
                playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = this.nameBackColor[2];
            }
            else if (playerData[i].posType == GameDataParams.PositionType.FW)
            {
                playerObj[i].playerTex.SetSprite("formation_player_fw");
                playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = this.nameBackColor[3];
            }

            // Linear mapping from the 0–1 position to the anchor rectangle. Example: anchors at x
            // −200 and 200 with pos.x 0.25 give 400 × 0.25 − 200 = −100.
            playerObj[i].transform.SetLocalPositionX((fieldUpperRightAnchor.localPosition.x - fieldLowerLeftAnchor.localPosition.x) * playerData[i].pos.x + fieldLowerLeftAnchor.localPosition.x);
            playerObj[i].transform.SetLocalPositionY((fieldUpperRightAnchor.localPosition.y - fieldLowerLeftAnchor.localPosition.y) * playerData[i].pos.y + fieldLowerLeftAnchor.localPosition.y);

            // Name and uniform number come from _charaData at the same index as the formation
            // slot.
            playerObj[i].nameText.text = _charaData[i].name;
            playerObj[i].uniformNumberText.text = _charaData[i].uniformNumber.ToString();
        }
    }

    /// <summary>
    /// チームステータスゲージデータ表示.
    /// </summary>
    private void ShowStatusParamGauge(SchoolData.TeamStatusData _teamStatusData)
    {
		for(int i = 0; i < this.teamStatusParamGauge.Length; i++){
			// Handlers are null, so the gauges only display values; statusParams needs as many
			// entries as there are gauges.
			this.teamStatusParamGauge[i].SetGaugeData(
				i,
				_teamStatusData.statusParams[i],
				null,
				null,
				null);
		}
    }

	// 閉じるボタン.
	public void ClickCloseBtn(){
		// The close request is ignored while the base class reports its buttons inactive.
		if(!this.IsBtnActive()){
			return;
		}
		this.Close();

		// The sound plays only when the close is accepted.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
}
