/*
 * Shows the eleven players of the chosen formation on a field and lets the user swap two of them
 * by tapping one and then another. ResetData copies the saved character list into nowCharaData and
 * draws the field. Each swap updates that copy, animates the two markers and blocks further taps
 * until the tween ends. The return button writes nowCharaData back to GameSaveData and leaves for
 * school edit or item select, while the back key leaves without saving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PositionCheckPlayerData : MonoBehaviour
{
	[SerializeField][Header("選手テクスチャ")] public tk2dSprite playerTex;
	[SerializeField][Header("名前テキスト")] public TextMeshPro nameText;
	[SerializeField][Header("背番号テキスト")] public TextMeshPro uniformNumberText;
}

public class Scene_PositionTypeCheck : MonoBehaviour
{
	[SerializeField][Header("フィールド左下アンカー")] Transform fieldLowerLeftAnchor;
	[SerializeField][Header("フィールド右上アンカー")] Transform fieldUpperRightAnchor;
	[SerializeField][Header("選手のオブジェクト")] PositionCheckPlayerData[] playerObj;
	[SerializeField][Header("選択枠")] GameObject[] selectFrame;

	[SerializeField][Header("名前背景の色")] Color[] nameBackColor;

	/// <summary>
	/// Duration in seconds of the swap tween; taps are re-enabled only when it completes.
	/// </summary>
	private const float PLAYER_CHANGE_MOVE_TIME = 0.25f;
	SchoolData.CharacterData characterDataTemp = new SchoolData.CharacterData();
	/// <summary>
	/// -1 means nothing is selected; otherwise this is the slot index of the first tap.
	/// </summary>
	private int selectPlayerNo = -1;
	/// <summary>
	/// Working copy changed by swaps; it is written to GameSaveData only in ClickReturnBtn.
	/// </summary>
	private SchoolData.CharacterData[] nowCharaData = new SchoolData.CharacterData[11];

	private bool isCanChangePlayer = true;

	private void OnDisable()
	{
		// Also cancels the pending PlayTutorial Invoke if the object is disabled within 0.1
		// seconds of being enabled.
		CancelInvoke();
	}

	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		// The back-key path leaves without saving nowCharaData.
		ReturnScene();
	}

	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	private bool IsActive()
	{
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
	}

	private void OnEnable()
	{
		//シーン切り替えでタイトルのBGMとは違うBGMが再生されてたら再生する
		if (SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TEAM_EDIT) == false)
		{
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TEAM_EDIT, true, 0, 0.75f, 1, 0);
		}

		OpenLayer();

		ResetData();

		AdManager.Instance.ShowFullScreen(0);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
		Invoke(nameof(PlayTutorial), 0.1f);
	}

	void ResetData()
	{
		ShowField();

		// A deep copy, so swaps made here leave the saved array untouched until ClickReturnBtn
		// stores it.
		nowCharaData = DeepCopyHelper.DeepCopy(GameSaveData.GetSchoolEditSelectCharaData());
		selectPlayerNo = -1;
		isCanChangePlayer = true;

		for (int i = 0; i < selectFrame.Length; i++)
		{
			selectFrame[i].SetActive(false);
		}
	}

	private void PlayTutorial()
	{
	}

	//フィールドに選手を映す
	private void ShowField()
	{
		// The loop reads indexes 0 to 10 of this, playerObj and the saved character list, so each
		// must hold at least eleven entries.
		var pos = SingletonCustom<FormationListManager>.Instance.GetPlayerData(GameSaveData.GetSchoolEditSelectFormationNo());

		for (int i = 0; i < 11; i++)
		{
			// Sprite and name-plate colour follow the slot's position type: GK, DF, MF and FW map
			// to nameBackColor 0 to 3.
			if (pos[i].posType == GameDataParams.PositionType.GK)
			{
				playerObj[i].playerTex.SetSprite("formation_player_gk");
				playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = nameBackColor[0];
			}
			else if (pos[i].posType == GameDataParams.PositionType.DF)
			{
				playerObj[i].playerTex.SetSprite("formation_player_df");
				playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = nameBackColor[1];
			}
			else if (pos[i].posType == GameDataParams.PositionType.MF)
			{
				playerObj[i].playerTex.SetSprite("formation_player_mf");
				playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = nameBackColor[2];
			}
			else if (pos[i].posType == GameDataParams.PositionType.FW)
			{
				playerObj[i].playerTex.SetSprite("formation_player_fw");
				playerObj[i].nameText.transform.parent.GetComponent<tk2dSprite>().color = nameBackColor[3];
			}
			// pos is normalised to the field: x = left + (right - left) * pos.x; with anchors at x
			// -4 and 4 and pos.x 0.25, the marker goes to -2, and y works the same way.
			playerObj[i].transform.SetPositionX((fieldUpperRightAnchor.position.x - fieldLowerLeftAnchor.position.x) * pos[i].pos.x + fieldLowerLeftAnchor.position.x);
			playerObj[i].transform.SetPositionY((fieldUpperRightAnchor.position.y - fieldLowerLeftAnchor.position.y) * pos[i].pos.y + fieldLowerLeftAnchor.position.y);
			// Labels come from the saved data, not from nowCharaData, which ResetData fills only
			// after this call.
			playerObj[i].nameText.text = GameSaveData.GetSchoolEditSelectCharaData()[i].name;
            playerObj[i].uniformNumberText.text = GameSaveData.GetSchoolEditSelectCharaData()[i].uniformNumber.ToString();
		}
	}

	/// <summary>
	/// The first tap selects a slot and attaches frame 0 to it, a tap on the same slot cancels, and
	/// a tap on another slot swaps the two; taps are ignored while isCanChangePlayer is false.
	/// </summary>
	public void ClickPlayer(int _no)
	{
		if (selectPlayerNo == -1)
		{
			if (isCanChangePlayer)
			{
				selectPlayerNo = _no;
				selectFrame[0].SetActive(true);
				selectFrame[0].transform.parent = playerObj[_no].transform;
				selectFrame[0].transform.SetLocalPosition(0, 0, 2);

				Debug.Log(_no + "をタッチ");
			}
		}
		else
		{
			if (isCanChangePlayer)
			{

				if (selectPlayerNo != _no)
				{
					Debug.Log(_no + "をタッチ");
					Debug.Log(selectPlayerNo + "と" + _no + "を入れ替え");

					// The copy keeps both original entries, because the first assignment
					// overwrites the selected slot before the second one reads it.
					SchoolData.CharacterData[] tempCharaData = DeepCopyHelper.DeepCopy(nowCharaData);
					nowCharaData[selectPlayerNo] = nowCharaData[_no];
					nowCharaData[_no] = tempCharaData[selectPlayerNo];


					// The markers jump to each other's spot here and the tweens below slide them
					// back, so each marker ends in its own slot showing the other player.
					Vector3 tempPos = playerObj[selectPlayerNo].transform.localPosition;
					playerObj[selectPlayerNo].transform.localPosition = playerObj[_no].transform.localPosition;
					playerObj[_no].transform.localPosition = tempPos;

					// Sprites are swapped now and swapped back by DelayChangeSprite 2.5/60 seconds
					// later, so each slot ends with the sprite of its own position type.
					int tempSpriteNo = playerObj[selectPlayerNo].playerTex.spriteId;
					playerObj[selectPlayerNo].playerTex.SetSprite(playerObj[_no].playerTex.spriteId);
					playerObj[_no].playerTex.SetSprite(tempSpriteNo);
					StartCoroutine(DelayChangeSprite(selectPlayerNo, _no));

					// Names and numbers are set to the swapped players now, and the delayed
					// coroutines set the same values again.
					playerObj[selectPlayerNo].nameText.text = tempCharaData[_no].name;
					playerObj[_no].nameText.text = tempCharaData[selectPlayerNo].name;
					StartCoroutine(DelayChangeName(selectPlayerNo, _no, tempCharaData[selectPlayerNo].name,tempCharaData[_no].name));

					playerObj[selectPlayerNo].uniformNumberText.text = tempCharaData[_no].uniformNumber.ToString();
					playerObj[_no].uniformNumberText.text = tempCharaData[selectPlayerNo].uniformNumber.ToString();
					StartCoroutine(DelayChangeUniformNumber(selectPlayerNo, _no,tempCharaData[selectPlayerNo].uniformNumber, tempCharaData[_no].uniformNumber));

					// Targets are read after the swap above, so each tween heads to its marker's
					// original local position.
					iTween.MoveTo(playerObj[selectPlayerNo].gameObject, iTween.Hash("time", PLAYER_CHANGE_MOVE_TIME, "position", playerObj[_no].transform.localPosition, "islocal", true));

					// Only this tween calls back, on this gameObject, to release the lock.
					iTween.MoveTo(playerObj[_no].gameObject, iTween.Hash("time", PLAYER_CHANGE_MOVE_TIME, "position", playerObj[selectPlayerNo].transform.localPosition, "islocal", true, "oncomplete", nameof(OnCompleteMovePlayer), "oncompletetarget", gameObject));

					selectFrame[1].SetActive(true);
					selectFrame[1].transform.parent = playerObj[_no].transform;
					selectFrame[1].transform.SetLocalPosition(0, 0, 2);
					selectPlayerNo = -1;
					// Taps stay locked until OnCompleteMovePlayer; frame 0 stays on the first slot
					// and frame 1 on the second until then.
					isCanChangePlayer = false;
					SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);
				}
				else
				{
					selectPlayerNo = -1;
					selectFrame[0].SetActive(false);

					Debug.Log("選択取り消し");
				}
			}
		}
	}

	private IEnumerator DelayChangeSprite(int _no1, int _no2)
	{
		yield return new WaitForSeconds(2.5f / 60);
		int tempSpriteNo = playerObj[_no1].playerTex.spriteId;
		playerObj[_no1].playerTex.SetSprite(playerObj[_no2].playerTex.spriteId);
		playerObj[_no2].playerTex.SetSprite(tempSpriteNo);
	}

	private IEnumerator DelayChangeName(int _no1, int _no2,string _name1,string _name2)
	{
		yield return new WaitForSeconds(2.5f / 60);
		playerObj[_no1].nameText.text = _name2;
		playerObj[_no2].nameText.text = _name1;
	}

	private IEnumerator DelayChangeUniformNumber(int _no1, int _no2,int _number1, int _number2)
	{
		yield return new WaitForSeconds(2.5f / 60);
		playerObj[_no1].uniformNumberText.text = _number2.ToString();
		playerObj[_no2].uniformNumberText.text = _number1.ToString();
	}

	private void OnCompleteMovePlayer()
	{
		isCanChangePlayer = true;
		for (int i = 0; i < selectFrame.Length; i++)
		{
			selectFrame[i].SetActive(false);
		}
	}

	public void ClickReturnBtn()
	{
		//レイヤー外からクリック出来なくする
		if (IsActive() == false)
		{
			return;
		}

		// Saves the swapped order before leaving; the back-key path through LayerEnd skips this.
		GameSaveData.SetSchoolEditSelectCharaData(nowCharaData);

		ReturnScene();

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);
	}

	private void ReturnScene()
	{
		// Returns to school edit when a school is being edited, otherwise to item select.
		if (GameSaveData.IsEditSchoolData())
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT, LoadingManager.FADE_TYPE.OUT, false, 0);
		}
		else
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ITEM_SELECT, LoadingManager.FADE_TYPE.OUT, false, 0);
		}
	}

	private void StartCallBack()
	{
		SingletonCustom<SceneManager>.Instance.HideLoadingText();
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false, 0);
	}

	/// <summary>
	/// フォーメーションを全て解放する(テスト)
	/// </summary>
	public void ClickAllUnlockFormationBtn()
	{
		//フォーメーションを全て解放する
		for (int i = 0; i < SingletonCustom<FormationListManager>.Instance.GetNum(); i++) { GameSaveData.AddFormationHaveNum(i, 1); }
		PlayerPrefs.Save();
		// Reloads the current scene after adding one of each formation.
		SingletonCustom<SceneManager>.Instance.NextScene(SingletonCustom<SceneManager>.Instance.GetNowScene(), LoadingManager.FADE_TYPE.OUT, false, 0);
	}
}
