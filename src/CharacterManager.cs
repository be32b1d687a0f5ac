/*
 * Controls one 2D navigator sprite and its speech balloon as a singleton. Show places and scales
 * the sprite and picks its texture from the character number and face. ShowWord fills the balloon,
 * and Hide turns off both sprite and balloon.
 */
using UnityEngine;

/// <summary>
/// ナビゲーターキャラクター（2D）と吹き出しの管理
/// </summary>
public class CharacterManager : SingletonCustom<CharacterManager>
{
	public enum FaceType {
		NORMAL,
		SP_0,
		SP_1,
		SP_2,
		SP_3,
	}
	private const int CHARA_NUM = 2;

	[SerializeField, Header("キャラクター")]
	private tk2dSpriteController chara;
	[SerializeField, Header("吹き出し")]
	private GameObject wordBalloon;
	[SerializeField, Header("吹き出しのテキスト")]
	private TextMesh wordText;
	[SerializeField, Header("エフェクト")]
	private GameObject effect;

	private int charaNo;

	/// <summary>
	/// タイトル用にランダムなキャラクターを選ぶ
	/// </summary>
	public void SetRandomChara() {
		// Integer Random.Range excludes CHARA_NUM, so this picks 0 or 1.
		charaNo = Random.Range(0, CHARA_NUM);
	}

	/// <summary>
	/// 表示中のキャラクターをタイトル用の見た目にする
	/// </summary>
	public void ChangeTitleVer() {
		// Appends to whatever texture name is current, so it has to follow Show, and calling it
		// twice appends the suffix twice.
		chara.TextureName += "_title";
	}

	/// <summary>
	/// キャラクターを表示
	/// </summary>
	public void Show(int _charaNo, Vector3 _pos, FaceType _face, float _scale, bool _isAnim = true, float _delay = 0.0f, int _uniformNo = -1) {
		charaNo = _charaNo;
		chara.gameObject.SetActive(true);
		chara.transform.position = _pos;
		chara.transform.SetLocalScale(_scale, _scale, 1.0f);
		// For example, character 0 with FaceType.SP_1 gives "chara_0_sp_1".
		chara.TextureName = "chara_" + _charaNo + "_" + _face.ToString().ToLower();
	}

	/// <summary>
	/// キャラクターを隠す
	/// </summary>
	public void Hide(float _delay = 0.0f, bool _isAnim = false, float _time = 0.0f) {
		chara.gameObject.SetActive(false);
		HideWord();
	}

	/// <summary>
	/// 吹き出しでしゃべる
	/// </summary>
	public void ShowWord(string _word, float _delay = 0.0f) {
		wordBalloon.SetActive(true);
		wordText.text = _word;
		Debug.Log("Navigator: " + _word.Replace("\n", " "));
	}

	public void HideWord() {
		wordBalloon.SetActive(false);
		wordText.text = "";
	}

	public void SetEffectVisible(bool _visible) {
		effect.SetActive(_visible);
	}
}
