using TMPro;
using UnityEngine;

/// <summary>
/// 選手1人分のデータ表示
/// </summary>
public class CharacterDataPlate : MonoBehaviour
{
	public delegate void CallBack(int _no);

	[SerializeField, Header("名前")]
	private TextMeshPro characterName;

	private int mNo;

	/// <summary>
	/// 初期化（何人目か）
	/// </summary>
	public void Init(int _no, CallBack _uniformNumberCallBack = null) {
		mNo = _no;
	}

	/// <summary>
	/// 学校の選手データを表示
	/// </summary>
	public void SetCharacterData(int _schoolNo, SchoolData.DataType _dataType) {
		SchoolData.CharacterData data = SchoolData.GetCharacters(_schoolNo, _dataType)[mNo];
		characterName.text = data.uniformNumber + " " + data.name;
	}
}
