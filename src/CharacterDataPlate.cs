/*
 * Drives one row of the squad screen from the row's own copy of a player's data. SetCharacterData
 * copies a school's entry, the Update methods change fields, and every change redraws the name,
 * number and item text. Name edits arrive through the input field's callbacks, which keep a backup
 * so that a rejected name falls back to the previous one. Buttons forward to the callbacks given
 * to Init along with the row index mNo. Init must therefore run before SetCharacterData, which
 * uses mNo to pick the entry.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// 選手1人分のデータ表示（編成画面の1行）
/// 名前の入力欄と、背番号・ポジション・強化アイテムのボタンを持ち、押されるとその選手番号でコールバックを呼ぶ
/// </summary>
public class CharacterDataPlate : MonoBehaviour
{
	public delegate void CallBack(int _no);

	[SerializeField, Header("選手名")]
	private InputFieldCustom characterName;
	[SerializeField, Header("背番号")]
	private TextMeshPro uniformNumberText;
	[SerializeField, Header("ポジション")]
	private TextMeshPro positionTypeText;
	[SerializeField, Header("強化アイテム")]
	private TextMeshPro itemText;
	[SerializeField, Header("ポジションアンカー（選択フレームの親）")]
	private Transform positionTypeAnchor;

	private int mNo;
	private SchoolData.CharacterData mCharacterData = new SchoolData.CharacterData();
	private string mNameBackUp;
	private CallBack mUniformNumberCallBack;
	private CallBack mPositionTypeCallBack;
	private CallBack mItemCallBack;
	private CallBack mStartEditNameCallBack;
	private CallBack mLockedNameCallBack;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int _no, CallBack _uniformNumberCallBack = null, CallBack _positionTypeCallBack = null, CallBack _itemCallBack = null, CallBack _startEditNameCallBack = null, CallBack _lockedNameCallBack = null) {
		mNo = _no;
		mUniformNumberCallBack = _uniformNumberCallBack;
		mPositionTypeCallBack = _positionTypeCallBack;
		mItemCallBack = _itemCallBack;
		mStartEditNameCallBack = _startEditNameCallBack;
		mLockedNameCallBack = _lockedNameCallBack;
		characterName.OnInputStart = OnInputStart;
		characterName.OnInputComplete = OnInputComplete;
		// A cancelled opening of the name field is reported through the locked-name callback with
		// this row's index.
		characterName.OnInputOpenCancel = () => Call(mLockedNameCallBack);
	}

	/// <summary>
	/// 学校の選手データを読み込む
	/// </summary>
	public void SetCharacterData(int _schoolNo, SchoolData.DataType _dataType) {
		// mNo selects this row's entry from the school's list, and its values are copied into the
		// row's own object rather than that object being replaced.
		mCharacterData.Copy(SchoolData.GetCharacters(_schoolNo, _dataType)[mNo]);
		UpdateView();
	}

	/// <summary>
	/// 今の選手データ（名前の編集も反映済み）
	/// </summary>
	public SchoolData.CharacterData GetCharacterData() {
		// Returns the row's own object, not a copy, so later edits also show up through the
		// returned reference.
		return mCharacterData;
	}

	public void UpdateCharacterData(string _name, int _uniformNumber, int _itemNo) {
		mCharacterData.name = _name;
		mCharacterData.uniformNumber = _uniformNumber;
		mCharacterData.itemNo = _itemNo;
		UpdateView();
	}

	public void UpdateItemData(int _itemNo) {
		mCharacterData.itemNo = _itemNo;
		UpdateView();
	}

	/// <summary>
	/// フォーメーションでのポジション（GK/DF/MF/FW）を表示
	/// </summary>
	public void SetPositionType(int _formationNo, int _index) {
		positionTypeText.text = SingletonCustom<FormationListManager>.Instance.GetPlayerData(_formationNo)[_index].posType.ToString();
	}

	/// <summary>
	/// 名前の編集をロック（タップするとロック中のコールバック）
	/// </summary>
	public void LockEditCharacterName(bool _lock) {
		characterName.DisableFlg = _lock;
	}

	public Transform GetPositionTypeAnchor() {
		return positionTypeAnchor;
	}

	public void ClickUniformNumberBtn() {
		Call(mUniformNumberCallBack);
	}

	public void ClickPositionTypeBtn() {
		Call(mPositionTypeCallBack);
	}

	public void ClickItemBtn() {
		Call(mItemCallBack);
	}

	/// <summary>
	/// Null callbacks are skipped, so any of Init's optional callbacks can be left out.
	/// </summary>
	private void Call(CallBack _callBack) {
		if (_callBack != null) {
			_callBack(mNo);
		}
	}

	private void OnInputStart() {
		// Keeps the name as it was before editing so OnInputComplete can restore it.
		mNameBackUp = mCharacterData.name;
		Call(mStartEditNameCallBack);
	}

	/// <summary>
	/// 空白だけ・使用できない文字を含む名前は元に戻す
	/// </summary>
	private void OnInputComplete(string _text) {
		// For example, text that is only spaces, or text flagged as containing unusable
		// characters, brings back the backup; any other text becomes the new name.
		mCharacterData.name = characterName.IsCanNotUseCharcterIncude || characterName.CheckBlankOnly(_text) ? mNameBackUp : _text;
		UpdateView();
	}

	private void UpdateView() {
		characterName.Text = mCharacterData.name;
		uniformNumberText.text = mCharacterData.uniformNumber.ToString();
		// Item 0 shows an empty label; any other item number is looked up for its display name.
		itemText.text = mCharacterData.itemNo == 0 ? "" : SingletonCustom<ItemListManager>.Instance.GetData(mCharacterData.itemNo).name;
	}
}
