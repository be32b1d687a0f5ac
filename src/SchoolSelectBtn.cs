/// <summary>
/// 学校選択ボター
/// </summary>
using UnityEngine;
using UnityEngine.Events;

public class SchoolSelectBtn : MonoBehaviour
{
	/// <summary>
	/// Callback signature for both buttons; it receives the school number given to SetData.
	/// </summary>
	public delegate void ButtonCallBack (int _no);

	[SerializeField,Header("フレーム")]
	private tk2dButtonController frame = null;

	/// <summary>
	/// School number of the current row, set by UpdateData and used for the uniform and name
	/// lookups.
	/// </summary>
	private int buttonNo = 0;

	[SerializeField,Header("学校名")]
	private TMPro.TextMeshPro schoolName = null;

	[SerializeField,Header("ユニフォームキャラ")]
	private CharaUniform charaUniform = null;

	[SerializeField,Header("参加中表示")]
	private GameObject[] joinObj = null;

	[SerializeField,Header("選択ボタン")]
	private tk2dButtonController selectBtn = null;

    [SerializeField,Header("選択ボタン文字")]
    private TMPro.TextMeshPro selectBtnText = null;


    /// <summary>有効.</summary>
    private void OnEnable()
    {
        // The label is optional. It shows the first text in school-edit mode and the second
        // otherwise, and is refreshed on each enable.
        if (selectBtnText != null)
        {
            if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT))
            {
                selectBtnText.text = "編成";
            }
            else
            {
                selectBtnText.text = "選択";
            }
        }
    }

    /// <summary>
    /// 設定処理
    /// </summary>
    /// <param name="_no">学校番号</param>
    public void SetData(int _no, ButtonCallBack _selectBtnCallBack , ButtonCallBack _detailsBtnBack , bool _unlock
                        ,bool _isUseNationalExpedition,bool isUseTournament)
    {
        // Display is refreshed before the click handlers are rebound.
        this.UpdateData(_no, _unlock, _isUseNationalExpedition,isUseTournament);

		if(this.frame != null){
			this.frame.RemoveClickEvent ();
            // The lambda captures _no, so the detail callback receives this call's school number.
            frame.AddClickEvent(delegate { _detailsBtnBack(_no); });
        }

		if(this.selectBtn != null){
			this.selectBtn.RemoveClickEvent ();
            // As with the frame, the old click event is removed first and the new handler captures
            // this call's _no.
            selectBtn.AddClickEvent(delegate { _selectBtnCallBack(_no); });
        }
    }

	private void UpdateData(int _no, bool _unlock
                            ,bool _isUseNationalExpedition,bool isUseTournament){
		this.buttonNo = _no;

		//ユニフォーム設定.
		this.charaUniform.SetUniform(SchoolData.GetUniformNo(
			this.buttonNo ,
			SchoolData.DataType.OWN
		));

        // 学校名.
        this.schoolName.text = SchoolData.GetSchoolName(
            this.buttonNo,
            SchoolData.SchoolNameType.NORMAL ,
            SchoolData.DataType.OWN
        );

        // 参加中を非表示.
        for (int i = 0; i < this.joinObj.Length; i++)
        {
			// All markers are hidden first, so at most one is visible after the branches below.
			this.joinObj [i].SetActive (false);
		}

        // 選択中を表示.
        if(_isUseNationalExpedition && isUseTournament){
            // Index 2 marks both uses, 0 national expedition only and 1 tournament only, so
            // joinObj needs at least three entries.
            this.joinObj[2].SetActive(true);
        }
        else if (_isUseNationalExpedition)
        {
			this.joinObj [0].SetActive (true);
		}
        else if (isUseTournament)
        {
            this.joinObj[1].SetActive(true);
        }
    }

    /// <summary>解禁か.</summary>
    public bool IsUnlock()
    {
		// Always returns true, whatever the row's data.
		return true;
    }
}
