/*
 * Fills a dialog with one school's name, uniform material and player data plates, all read through
 * SchoolData with one school number and data set (OWN by default), and only then opens it, so it
 * appears already filled. The close handler closes the dialog and plays the common button sound
 * only while the base class reports the buttons as active.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// ユーザー学校ダイアログ
/// </summary>
public class UserSchoolDetailsDialog : SimpleDialogBase
{
	[System.Serializable]
	public struct PitchTypeParam {
		public tk2dSprite[] param;
		public GameObject none;
	}

    [SerializeField, Header("選手データ")]
    private CharacterDataPlate[] characterDataPlate;
    [SerializeField, Header("学校名")]
    private TextMeshPro schoolName;
    [SerializeField, Header("ユニフォーム")]
    private MeshRenderer uniformImage;
    [SerializeField, Header("球種")]
    private PitchTypeParam[] pitchTypeParamList = default;

    tk2dSprite sprite;
    private Color[] gaugeColor = new Color[]{
        new Color( 0.996f, 0.961f, 0.000f, 1.0f ),
        new Color( 1.000f, 0.682f, 0.000f, 1.0f ),
        new Color( 1.000f, 0.498f, 0.000f, 1.0f ),
        new Color( 1.000f, 0.376f, 0.054f, 1.0f ),
        new Color( 1.000f, 0.141f, 0.000f, 1.0f ),
    };

    public void OpenDialog(int _schoolNo, SchoolData.DataType _dataType = SchoolData.DataType.OWN)
    {
        //学校名
        schoolName.text = SchoolData.GetSchoolName(_schoolNo, SchoolData.SchoolNameType.NORMAL, _dataType);
        uniformImage.material = SingletonCustom<UniformListManager>.Instance.GetMaterial(SchoolData.GetUniformNo(_schoolNo, _dataType));

        //選手データ
        for (int i = 0; i < characterDataPlate.Length; ++i) {
            // Each plate gets its own array index and a null second argument, then loads from the
            // same school number and data set; the index is the only value that tells the plates
            // apart here.
            characterDataPlate[i].Init(i, null);
            characterDataPlate[i].SetCharacterData(_schoolNo, _dataType);
        }

        Open();
    }

    public void ClickCloseBtn()
    {
        // When IsBtnActive returns false the click is dropped entirely: the dialog stays open and
        // no sound plays.
        if (!IsBtnActive()) return;

		Close();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
}
