/*
 * Drives the screen for editing one owned school: its name and type suffix, uniform, formation,
 * team status and eleven player plates. SchoolDataSettings runs on every enable and loads saved
 * data only when arriving from the school select, match time select or online battle scenes, so
 * edits made here survive trips to the uniform, formation, item, team status and position check
 * scenes. Before each trip a Click method puts the working values into GameSaveData and sets
 * editType; on return SchoolDataSettings reads back the pick for that editType and resets it to
 * NONE. SchoolData is only written in ClickDecisionBtn, and most button handlers return early
 * unless this screen's layer is on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Scene_SchoolEdit : MonoBehaviour
{
    public enum EDIT_TIMING
    {
        BEFOR,
        AFTER,
    }

    /// <summary>
    /// Records which edit is pending. The sub-scene kinds are set just before leaving and are read
    /// by SchoolDataSettings on re-entry; POSITION_TYPE is the only one handled in place, as the
    /// first half of a two-tap player swap.
    /// </summary>
    public enum EDIT_TYPE
    {
        NONE,
        POSITION_TYPE,
        UNIFORM,
        ITEM,
        FORMATION,
        TEAM_STATUS,
        POSITION_TYPE_CHECK,
    }

    /// <summary>
    /// Cleared at the start of every SchoolDataSettings call.
    /// </summary>
    public static List<int> tempUniformNumberList = new List<int>();
    /// <summary>
    /// PlayerPrefs key that receives the current school name text on each settings load and after
    /// each name input completes.
    /// </summary>
    public static string PREF_TEMP_SCHOOL_NAME = "PREF_TEMP_SCHOOL_NAME";

    private EDIT_TYPE editType;
    /// <summary>
    /// Vertical gap between player plates; plate i sits at local y = -i * 155, so plate 3 is at
    /// -465.
    /// </summary>
    private float BUTTON_SPACE = 155f;
    private int changeCnt;

    /// <summary>
    /// One plate per player slot; the index is the slot, and the slot's position type comes from
    /// the formation, not from the player data.
    /// </summary>
    private CharacterDataPlate[] characterDataPlates = new CharacterDataPlate[11];

    /// <summary>
    /// Plate index that the pending edit applies to: the first-tapped plate of a swap, or the
    /// player whose item is being chosen.
    /// </summary>
    private int editCharacterNo;
    [SerializeField][Header("選択フレーム(前後)")]
    private Transform selectFrame;
    [SerializeField][Header("スクロールマネージャー")]
    private ScrollManager scrollManager;
    [SerializeField][Header("ユニフォームキャラ")]
    private CharaUniform charaUniform;
    /// <summary>
    /// Captured only when data is loaded from save, and used after saving to decide which scene to
    /// go to.
    /// </summary>
    private SceneManager.SceneType prevSceneType;
    [SerializeField][Header("タッチでチェンジ説明")]
    private tk2dSpriteController touchChangeDesc;
    private bool isInit;
    private int schoolNo;
    [SerializeField][Header("学校名")]
    private InputFieldCustom schoolName;
    private string schoolNameBackUp;
    [SerializeField][Header("キャラデータ素")]
    private CharacterDataPlate characterDataPlatePref;
    private int uniformNo;
    private int ballNo;
    private int formationNo;

    /// <summary>
    /// Scratch holder so the first plate's values survive while it is overwritten during a swap.
    /// </summary>
    private SchoolData.CharacterData characterDataTemp = new SchoolData.CharacterData();
    /// <summary>
    /// Working copy of the team status; saved values are copied in on load, and the array is
    /// replaced by the one from GameSaveData on return from the team status scene.
    /// </summary>
    private int[] teamStatusParams = new int[4];
    /// <summary>
    /// Number of swap tweens still running; nonzero blocks plate buttons and scrolling.
    /// </summary>
    private int replaceAnimationCount;

    [SerializeField][Header("学校名プルダウン")]
    private GameObject[] schoolNamePulldownList;
    [SerializeField][Header("学校名編集不可フェード")]
    private GameObject schoolNameLockFade;
    [SerializeField][Header("学校タイプテキスト")]
    private TextMeshPro schoolTypeText;

    private bool isShowSchoolNamePulldown = false;
    /// <summary>
    /// Target offsets for the name pulldown: [0] is the first item's y, [1] the step between items,
    /// both taken from the scene layout at init.
    /// </summary>
    private float[] pulldownSpace = new float[2];

    /// <summary>
    /// True while a pulldown open or close is in progress; ShowSchoolNamePulldown refuses new
    /// requests until it clears.
    /// </summary>
    private bool isAnimationPulldown;
    private float PULLDOWN_ANI_TIME = 0.5f;

    void OnDisable()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Closing this layer from outside goes straight to ReturnScene, without the unsaved-changes
    /// dialog that ClickReturnBtn shows.
    /// </summary>
    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        ReturnScene();
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// True only when this screen's LayerEnd is the current top close callback, so any layer opened
    /// over it makes this false.
    /// </summary>
    bool IsActive()
    {
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    void OnEnable()
    {
        // The edit track is left running when already playing, so coming back from a sub-scene
        // does not restart it.
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TEAM_EDIT))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop();
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TEAM_EDIT, true, 0f, 0.75f, 1f);
        }

        OpenLayer();

        SchoolDataSettings();

        // Ads are shown only on entry from the school select or online battle scenes, not on
        // return from a sub-scene.
        if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT) || SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.ONLINE_BATTLE))
        {
            AdManager.Instance.ShowFullScreen(AdManager.REPEAT_SCENE.SCHOOL_EDIT_SELECT);
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
        }
    }

    IEnumerator _HideTouchChangeDesc()
    {
        // Waits until the help shown at first init is closed, then fades the hint to transparent
        // over one second after a two-second delay.
        while (SingletonCustom<Scene_Help>.Instance.IsOpen())
        {
            yield return null;
        }
        iTween.ColorTo(touchChangeDesc.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, new Color(1f, 1f, 1f, 0f), iTween.PARAM_LIST.TIME, 1f, iTween.PARAM_LIST.DELAY, 2f));
    }

    public void SchoolDataSettings()
    {
        // Runs on every enable; the first block builds the screen once, the load block runs only
        // when entering from outside, and the rest re-applies working values and the result of any
        // pending sub-scene.
        tempUniformNumberList.Clear();

        if (!isInit)
        {
            // The plates are created in a column starting at the scroll object's position, each
            // 155 lower and 50 further toward the camera than the last; they are re-laid out in
            // local space further down anyway.
            CalcManager.mCalcVector3 = scrollManager.GetScrollObj().position;
            for (int i = 0; i < characterDataPlates.Length; i++)
            {
                characterDataPlates[i] = Instantiate(characterDataPlatePref, CalcManager.mCalcVector3, Quaternion.identity, scrollManager.GetScrollObj()) as CharacterDataPlate;
                CalcManager.mCalcVector3.y -= BUTTON_SPACE;
                CalcManager.mCalcVector3.z -= 50f;
                // Each plate gets this screen's handlers for its number, position type, item and
                // name taps, plus the handler for a locked name.
                characterDataPlates[i].Init(i, ClickUniformNumberBtn, ClickPositionTypeBtn, ClickItemBtn, StartEditCharacterName, DontEditCharacterName);
            }

            pulldownSpace[0] = schoolNamePulldownList[0].transform.localPosition.y;
            // Negated gap from item 0 to item 1; with items laid out at y -60 and -120 it gives
            // -60, so the open list goes to -60, -120, -180 and so on.
            pulldownSpace[1] = -(pulldownSpace[0] - schoolNamePulldownList[1].transform.localPosition.y);

            schoolName.OnInputStart = OnInputStart;
            schoolName.OnInputComplete = OnInputComplete;
            schoolName.OnInputOpenCancel = DontEditSchoolName;

            // The help and the hint fade run only on the first enable, not on returns from
            // sub-scenes.
            SingletonCustom<Scene_Help>.Instance.ShowHelp(Scene_Help.HelpType.SCHOOL_EDIT_MODE, null, true);
            StartCoroutine(_HideTouchChangeDesc());

            isInit = true;
        }

        // Loads from save only when entering from these scenes; returning from a selection scene
        // skips this so unsaved edits in the fields and plates are kept.
        schoolNo = SchoolData.GetSelectSchoolNo(2);

        if ((SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT) || SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.MATCH_TIME_SELECT) || SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.ONLINE_BATTLE)))
        {
            for (int i = 0; i < characterDataPlates.Length; i++)
            {
                characterDataPlates[i].SetCharacterData(schoolNo, SchoolData.DataType.OWN);
            }

            uniformNo = SchoolData.GetUniformNo(schoolNo, SchoolData.DataType.OWN);
            ballNo = SchoolData.GetBallNo(schoolNo, SchoolData.DataType.OWN);

            formationNo = SchoolData.GetFormationNo(schoolNo, SchoolData.DataType.OWN);
            // Seeds the formation selection value so it matches the school's saved formation.
            GameSaveData.SetSchoolEditSelectFormationNo(formationNo);

            schoolName.Text = SchoolData.GetSchoolName(schoolNo, SchoolData.SchoolNameType.INPUT_NAME, SchoolData.DataType.OWN);
            schoolTypeText.text = SchoolData.GetSchoolName(schoolNo, SchoolData.SchoolNameType.SCHOOL_TYPE, SchoolData.DataType.OWN);


            // Copied into the existing array, so the working values do not alias the saved status
            // array.
            SchoolData.GetTeamStatusData(schoolNo, SchoolData.DataType.OWN).statusParams.CopyTo(teamStatusParams, 0);

            prevSceneType = SingletonCustom<SceneManager>.Instance.GetPrevScene();

            scrollManager.MovePos();
        }

        // Stops any swap tween cut off by leaving the scene and snaps every plate back to its
        // slot; replaceAnimationCount is zeroed to match, since the stopped tweens never call
        // back.
        for (int i = 0; i < characterDataPlates.Length; i++)
        {
            iTween.Stop(characterDataPlates[i].gameObject);
            characterDataPlates[i].transform.SetLocalPositionY(-i * BUTTON_SPACE);
            characterDataPlates[i].transform.SetLocalPositionZ(-i * 50f);
        }

        replaceAnimationCount = 0;

        // Applies the sub-scene result only when the previous scene is the one that editType
        // expects; otherwise the working value is kept as it was.
        switch (editType)
        {
            case EDIT_TYPE.UNIFORM:
                if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.UNIFORM_SELECT))
                {
                    uniformNo = GameSaveData.GetSchoolEditSelectUniformNo();
                }
                break;

            case EDIT_TYPE.FORMATION:
                if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.FORMATION_SELECT))
                {
                    formationNo = GameSaveData.GetSchoolEditSelectFormationNo();
                }
                break;

            case EDIT_TYPE.TEAM_STATUS:
                if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.TEAM_STATUS))
                {
                    teamStatusParams = GameSaveData.GetSchoolEditTeamStatus();
                }
                break;

            case EDIT_TYPE.ITEM:
                if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.ITEM_SELECT))
                {
                    // Only the plate that opened the item scene is updated.
                    characterDataPlates[editCharacterNo].UpdateItemData(GameSaveData.GetSchoolEditSelectItemNo());
                    Debug.Log("更新 : 強化アイテムNo." + characterDataPlates[0].GetCharacterData().itemNo);
                }
                break;

            case EDIT_TYPE.POSITION_TYPE_CHECK:
                if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.POSITION_TYPE_CHECK))
                {
                    // Name, number and item are applied from a deep copy of the array returned
                    // from the position check scene, slot by slot.
                    SchoolData.CharacterData[] characterDatas = DeepCopyHelper.DeepCopy(GameSaveData.GetSchoolEditSelectCharaData());

                    for (int i = 0; i < characterDataPlates.Length; i++)
                    {
                        characterDataPlates[i].UpdateCharacterData(characterDatas[i].name, characterDatas[i].uniformNumber, characterDatas[i].itemNo);
                    }
                }
                break;
        }
        // Pending edit and target plate are reset, so a later re-entry cannot apply the same
        // result twice.
        editType = EDIT_TYPE.NONE;
        editCharacterNo = 0;

        charaUniform.SetUniform(uniformNo);

        for (int i = 0; i < characterDataPlates.Length; i++)
        {
            // Re-applied every time because a formation change alters each slot's position type.
            characterDataPlates[i].SetPositionType(formationNo, i);
        }

        // Collapses the school name pulldown items onto y 0 and clears its flags, so it always
        // starts closed.
        for (int i = 0; i < schoolNamePulldownList.Length; i++)
        {
            schoolNamePulldownList[i].transform.SetLocalPositionY(0f);
        }

        isShowSchoolNamePulldown = false;
        isAnimationPulldown = false;

        // A school entered in the national expedition or a tournament gets its school name and
        // player names locked, with a fade over the name field; the unlock branch matters because
        // the same component is reused for other schools.
        if (SchoolData.IsUseNationalExpedition(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN)
            || SchoolData.IsUseTournament(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN))
        {
            schoolName.DisableFlg = true;
            for (int i = 0; i < 11; i++)
            {
                characterDataPlates[i].LockEditCharacterName(true);
            }
            schoolNameLockFade.SetActive(true);
        }
        else
        {
            schoolName.DisableFlg = false;
            for (int i = 0; i < 11; i++)
            {
                characterDataPlates[i].LockEditCharacterName(false);
            }
            schoolNameLockFade.SetActive(false);
        }

        // Marks an edit as in progress; ReturnScene and ClickDecisionBtn clear it.
        GameSaveData.SetEditSchoolData(true);
        PlayerPrefs.SetString(Scene_SchoolEdit.PREF_TEMP_SCHOOL_NAME, schoolName.Text);
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame: scrolling stops while another layer is on top or a swap is
        // animating, and text input is also disabled while the list scrolls.
        scrollManager.SetDisableFlg(!IsActive() || replaceAnimationCount > 0);
        InputFieldCustom.AllDisableFlg = !IsActive() || scrollManager.IsScrollMove() || replaceAnimationCount > 0;

        // A touch release outside the pulldown items closes it; when it is not open the call does
        // nothing.
        if (!IsTouchPulldown() && SingletonCustom<TouchManager>.Instance.CheckTouchUp())
        {
            ShowSchoolNamePulldown(false);
        }
    }

    public void OnInputStart()
    {
        // Kept so that invalid input can be undone in OnInputComplete.
        schoolNameBackUp = schoolName.Text;
    }

    public void OnInputComplete(string _text)
    {
        // Text with disallowed characters or only blanks is replaced by the text from before input
        // began, and a dialog is opened whose callback reopens the keyboard.
        if (schoolName.IsCanNotUseCharcterIncude)
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "使用できない文字が" + Environment.NewLine + "入力されています" + Environment.NewLine + "(例:絵文字、特殊な記号等)", DM.PARAM_LIST.CALL_BACK, (Action)ReopenNameInput);
            schoolName.Text = schoolNameBackUp;
        }
        else if (schoolName.CheckBlankOnly(_text))
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "空白文字以外の文字を" + Environment.NewLine + "入力してください", DM.PARAM_LIST.CALL_BACK, (Action)ReopenNameInput);
            schoolName.Text = schoolNameBackUp;
        }

        // Runs for valid and rejected input alike, so the key always holds the name now shown.
        PlayerPrefs.SetString(Scene_SchoolEdit.PREF_TEMP_SCHOOL_NAME, schoolName.Text);
    }

    public void ReopenNameInput()
    {
        // Update sets this flag while the dialog covers the screen, so it is cleared here to let
        // the keyboard open; Update recomputes it on the next frame.
        InputFieldCustom.AllDisableFlg = false;
        schoolName.OpenKeyboard();
    }

    public void ClickUniformBtn()
    {
        if (!IsActive()) return;

        GameSaveData.ResetUniformUseNumList();
        // Builds the uniform in use for each school 0–3; the edited school gives its unsaved
        // working value rather than the saved one, so the selection scene sees the current choice.
        for (int j = 0; j < 4; j++)
        {
            if (j == schoolNo)
            {
                GameSaveData.AddUniformUseNumList(j, uniformNo);
            }
            else
            {
                GameSaveData.AddUniformUseNumList(j, SchoolData.GetUniformNo(j, SchoolData.DataType.OWN));
            }
        }

        GameSaveData.SetSchoolEditSelectUniformNo(uniformNo);

        // Set before switching scene so SchoolDataSettings reads the chosen uniform on return.
        editType = EDIT_TYPE.UNIFORM;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.UNIFORM_SELECT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickFormationBtn()
    {
        if (!IsActive()) return;

        GameSaveData.ResetFormationUseNumList();
        // Same as the uniform list: formations per school, with this school's unsaved formation in
        // its own entry.
        for (int i = 0; i < 4; i++)
        {
            if (i == schoolNo)
            {
                GameSaveData.AddFormationUseNumList(i, formationNo);
            }
            else
            {
                GameSaveData.AddFormationUseNumList(i, SchoolData.GetFormationNo(i, SchoolData.DataType.OWN));
            }
        }

        GameSaveData.SetSchoolEditSelectFormationNo(formationNo);

        editType = EDIT_TYPE.FORMATION;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.FORMATION_SELECT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickTeamStatusBtn()
    {
        if (!IsActive()) return;

        // The working status goes into GameSaveData, and SchoolDataSettings takes the edited array
        // back from there on return.
        GameSaveData.SetSchoolEditTeamStatus(teamStatusParams);

        editType = EDIT_TYPE.TEAM_STATUS;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TEAM_STATUS);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickOpenPulldownBtn()
    {
        if (!IsActive()) return;

        // A locked name shows the locked message instead of opening the pulldown.
        if (schoolName.DisableFlg)
        {
            DontEditSchoolName();
        }
        else
        {
            ShowSchoolNamePulldown(true);
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        }
    }

    public void ClickPulldownBtn(int _no)
    {
        if (!IsActive()) return;

        // The school type text changes only when a close animation actually starts, so taps while
        // it is closed or still animating change nothing.
        if (ShowSchoolNamePulldown(false))
        {
            Debug.Log("学校タイプ文字設定");
            schoolTypeText.text = SchoolData.schoolNameTypeList[_no];
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// Returns true only when it starts an open or close tween. While a tween runs, or when asked
    /// to open something already open or to close something already closed, it does nothing and
    /// returns false.
    /// </summary>
    bool ShowSchoolNamePulldown(bool _show)
    {
        if (isAnimationPulldown) return false;

        if (_show && !isShowSchoolNamePulldown)
        {
            Debug.Log("学校名プルダウン表示");
            CalcManager.mCalcFloat = 0f;
            // Accumulates the target y: item 0 goes to pulldownSpace[0] and each later item one
            // step further, all tweened over PULLDOWN_ANI_TIME.
            for (int i = 0; i < schoolNamePulldownList.Length; i++)
            {
                iTween.Stop(schoolNamePulldownList[i]);
                if (i == 0)
                {
                    CalcManager.mCalcFloat += pulldownSpace[0];
                }
                else
                {
                    CalcManager.mCalcFloat += pulldownSpace[1];
                }
                iTween.MoveTo(schoolNamePulldownList[i], iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, CalcManager.mCalcFloat, iTween.PARAM_LIST.TIME, PULLDOWN_ANI_TIME));
                // Started once per item; each coroutine sets the same two flags to the same
                // values.
                StartCoroutine(_ShowCompSchoolNamePulldown(true));
            }
            isAnimationPulldown = true;
            return true;
        }
        else if (isShowSchoolNamePulldown)
        {
            Debug.Log("学校名プルダウン閉じる");
            for (int i = 0; i < schoolNamePulldownList.Length; i++)
            {
                iTween.Stop(schoolNamePulldownList[i]);
                // Closing tweens every item back to y 0, stacking them behind the first.
                iTween.MoveTo(schoolNamePulldownList[i], iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, 0, iTween.PARAM_LIST.TIME, PULLDOWN_ANI_TIME));
                StartCoroutine(_ShowCompSchoolNamePulldown(false));
            }
            isAnimationPulldown = true;
            return true;
        }

        return false;
    }

    IEnumerator _ShowCompSchoolNamePulldown(bool _show)
    {
        // The shown flag flips and input unlocks halfway through the 0.5 s tween, so the pulldown
        // accepts taps before it has finished moving.
        yield return new WaitForSeconds(PULLDOWN_ANI_TIME * 0.5f);
        isShowSchoolNamePulldown = _show;
        isAnimationPulldown = false;
    }

    bool IsTouchPulldown()
    {
        for (int i = 0; i < schoolNamePulldownList.Length; i++)
        {
            // True when the current touch hits any pulldown item; Update uses it to keep taps on
            // the items from closing the list.
            if (SingletonCustom<TouchManager>.Instance.CheckHitObject(schoolNamePulldownList[i]))
            {
                return true;
            }
        }
        return false;
    }

    public void FinishReplaceAnimation()
    {
        // Called once by each of the two swap tweens; buttons and scrolling resume when it reaches
        // 0.
        replaceAnimationCount--;
    }

    public void ClickUniformNumberBtn(int _characterNo)
    {
        if (!IsButtonActive()) return;

        Debug.Log(_characterNo + "番の背番号ボタンを押したとき");

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickPositionTypeBtn(int _characterNo)
    {
        if (!IsButtonActive()) return;

        Debug.Log(_characterNo + "番のポジションボタンを押したとき");

        // Position swap is two taps: the first selects a plate and shows the frame on it, the
        // second either swaps with another plate or, on the same plate, just deselects.
        if (editType != EDIT_TYPE.POSITION_TYPE)
        {
            editCharacterNo = _characterNo;
            selectFrame.parent = characterDataPlates[editCharacterNo].GetPositionTypeAnchor();
            selectFrame.SetLocalPosition(0f, 0f, 0f);
            selectFrame.gameObject.SetActive(true);

            editType = EDIT_TYPE.POSITION_TYPE;
        }
        else
        {
            if (editCharacterNo != _characterNo)
            {
                // Name, number and item are exchanged between the two plates; the plates stay in
                // place, so each slot keeps its position type. The temp copy is needed because the
                // first plate is overwritten before the second is written.
                characterDataTemp.Copy(characterDataPlates[editCharacterNo].GetCharacterData());
                characterDataPlates[editCharacterNo].UpdateCharacterData(characterDataPlates[_characterNo].GetCharacterData().name, characterDataPlates[_characterNo].GetCharacterData().uniformNumber, characterDataPlates[_characterNo].GetCharacterData().itemNo);
                characterDataPlates[_characterNo].UpdateCharacterData(characterDataTemp.name, characterDataTemp.uniformNumber, characterDataTemp.itemNo);

                // MoveFrom animates each plate from the other's y back to its own; swapping plates
                // 1 (y -155) and 4 (y -620) makes plate 1 slide up from -620 and plate 4 down from
                // -155.
                CalcManager.mCalcFloat = characterDataPlates[editCharacterNo].transform.localPosition.y;
                iTween.MoveFrom(characterDataPlates[editCharacterNo].gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, characterDataPlates[_characterNo].transform.localPosition.y, iTween.PARAM_LIST.TIME, 0.75f, iTween.PARAM_LIST.CALL_END_METHOD, (Action)(() => FinishReplaceAnimation()), iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuart, iTween.PARAM_LIST.DELAY, 0.2f));
                iTween.MoveFrom(characterDataPlates[_characterNo].gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, CalcManager.mCalcFloat, iTween.PARAM_LIST.TIME, 0.75f, iTween.PARAM_LIST.CALL_END_METHOD, (Action)(() => FinishReplaceAnimation()), iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuart, iTween.PARAM_LIST.DELAY, 0.2f));
                // Two tweens are started, and each end callback takes one away.
                replaceAnimationCount = 2;
            }
            selectFrame.gameObject.SetActive(false);

            editType = EDIT_TYPE.NONE;
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickItemBtn(int _characterNo)
    {
        if (!IsButtonActive()) return;

        Debug.Log(_characterNo + "番の強化アイテムボタンを押したとき");

        editCharacterNo = _characterNo;

        GameSaveData.ResetItemUseNumList();
        // Records every player's item for schools 0–3, 11 each; the edited school uses the plates'
        // unsaved items so the item scene sees current choices.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 11; j++)
            {
                if (i == schoolNo)
                {
                    GameSaveData.SetItemUseNumList(i, characterDataPlates[j].GetCharacterData().itemNo);
                }
                else
                {
                    GameSaveData.SetItemUseNumList(i, SchoolData.GetCharacterItemNo(i, j, SchoolData.DataType.OWN));
                }
            }
        }

        // The tapped player's current item goes to the item scene, and editCharacterNo tells the
        // return path which plate to update.
        GameSaveData.SetSchoolEditSelectItemData(characterDataPlates[_characterNo].GetCharacterData().itemNo);

        editType = EDIT_TYPE.ITEM;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ITEM_SELECT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void StartEditCharacterName(int _characterNo)
    {
        if (!IsButtonActive()) return;

        Debug.Log(_characterNo + "番の名前を編集");

        editCharacterNo = _characterNo;
        // Starting a name edit cancels any half-done position swap and hides its frame.
        editType = EDIT_TYPE.NONE;
        selectFrame.gameObject.SetActive(false);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void DontEditCharacterName(int _characterNo)
    {
        // Taps during a scroll are ignored; otherwise the message appears only while the school is
        // in an expedition or tournament.
        if (scrollManager.IsScrollMove()) return;

        if (SchoolData.IsUseNationalExpedition(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN)
            || SchoolData.IsUseTournament(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN))
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "イベント参加中のため" + Environment.NewLine + "選手名を変更できません");
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        }
    }

    public void DontEditSchoolName()
    {
        if (scrollManager.IsScrollMove()) return;

        if (SchoolData.IsUseNationalExpedition(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN)
            || SchoolData.IsUseTournament(SchoolData.GetSelectSchoolNo(2), SchoolData.DataType.OWN))
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "イベント参加中のため" + Environment.NewLine + "学校名を変更できません");
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        }
    }

    bool IsButtonActive()
    {
        // Plate buttons need the screen on top, no swap tween running and the list not scrolling.
        return replaceAnimationCount == 0 && IsActive() && !scrollManager.IsScrollMove();
    }

    public void ClickHelpBtn()
    {
        if (!IsActive()) return;

        SingletonCustom<Scene_Help>.Instance.ShowHelp(Scene_Help.HelpType.SCHOOL_EDIT_MODE, null, false);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickReturnBtn()
    {
        if (!IsActive()) return;

        // Unsaved changes ask for confirmation first, and only the yes answer leaves; with no
        // changes it leaves at once.
        if (CheckEditSchoolData())
        {
            SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "編集した内容が" + Environment.NewLine + "反映されませんが" + Environment.NewLine + "よろしいですか？", DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"), DM.PARAM_LIST.CALL_BACK, DM.List((Action)OkReturnScene, (Action)CnacelReturnScene));
        }
        else
        {
            ReturnScene();
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void OkReturnScene()
    {
        ReturnScene();
    }

    void CnacelReturnScene()
    {

    }

    public void ClickDecisionBtn()
    {
        if (!IsActive()) return;

        // The stored name is the input text with the school type text appended, the same form
        // CheckEditSchoolData compares against.
        SchoolData.SetSchoolName(schoolNo, schoolName.Text + schoolTypeText.text, SchoolData.DataType.OWN, false);

        SchoolData.SetUniformNo(schoolNo, uniformNo, SchoolData.DataType.OWN, false);
        SchoolData.SetBallNo(schoolNo, ballNo, SchoolData.DataType.OWN, false);
        SchoolData.SetFormationNo(schoolNo, formationNo, SchoolData.DataType.OWN, false);
        // Each setter gets false as its last argument, and PlayerPrefs.Save runs once after all of
        // them.
        for (int i = 0; i < characterDataPlates.Length; i++)
        {
            SchoolData.SetCharacterData(schoolNo, i, characterDataPlates[i].GetCharacterData().name, characterDataPlates[i].GetCharacterData().uniformNumber, characterDataPlates[i].GetCharacterData().itemNo, SchoolData.DataType.OWN, false);
        }
        SchoolData.SetTeamStatusParams(schoolNo, teamStatusParams, SchoolData.DataType.OWN, false);

        // For a school in a tournament the saved data is copied into the tournament own slot 0 and
        // the tournament slot at TournamentPtNo, so the tournament uses the new edits.
        if (SchoolData.IsUseTournament(schoolNo, SchoolData.DataType.OWN))
        {
            SchoolData.SetSchoolData(schoolNo, SchoolData.DataType.OWN, 0, SchoolData.DataType.TOURNAMENT_OWN, false);
            SchoolData.SetSchoolData(schoolNo, SchoolData.DataType.OWN, Scene_Tournament.TournamentPtNo, SchoolData.DataType.TOURNAMENT, false);
        }

        PlayerPrefs.Save();

        GameSaveData.SetEditSchoolData(false);

        SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "変更が保存されました", DM.PARAM_LIST.CALL_BACK, (Action)CallBackCompleteChange);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void CallBackCompleteChange()
    {
        // prevSceneType is set only on entry from the school select, match time select or online
        // battle scenes; entry from match time select falls to the last branch, which loads a
        // native ad and goes to the main game from StartCallBack.
        if (prevSceneType == SceneManager.SceneType.SCHOOL_EDIT_SELECT)
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT);
        }
        else if (prevSceneType == SceneManager.SceneType.ONLINE_BATTLE)
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
        }
        else
        {
            AdManager.Instance.ShowNativeAd(AdManager.NATIVE_SIZE.SMALL, true);
            AdManager.Instance.NativeLoadStart(StartCallBack);
        }
    }

    bool CheckEditSchoolData()
    {
        // Compares each working value to the saved one in order and returns true at the first
        // difference. The name is compared as input plus type text against the NORMAL form of the
        // saved name.
        if (schoolName.Text + schoolTypeText.text != SchoolData.GetSchoolName(schoolNo, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.OWN))
        {
            Debug.Log("学校名編集");
            return true;
        }
        if (uniformNo != SchoolData.GetUniformNo(schoolNo, SchoolData.DataType.OWN))
        {
            Debug.Log("ユニフォーム編集");
            return true;
        }
        if (ballNo != SchoolData.GetBallNo(schoolNo, SchoolData.DataType.OWN))
        {
            Debug.Log("ボール編集");
            return true;
        }
        if (formationNo != SchoolData.GetFormationNo(schoolNo, SchoolData.DataType.OWN))
        {
            Debug.Log("フォーメーション編集");
            return true;
        }
        for (int i = 0; i < characterDataPlates.Length; i++)
        {
            if (!SchoolData.GetCharacters(schoolNo, SchoolData.DataType.OWN)[i].EqualsValue(characterDataPlates[i].GetCharacterData(), false))
            {
                Debug.Log("選手データ編集[" + i + "] : ");
                return true;
            }
        }
        // Loops over the saved status length and indexes the working array with the same index.
        for (int i = 0; i < SchoolData.GetTeamStatusData(schoolNo, SchoolData.DataType.OWN).statusParams.Length; i++)
        {
            if (SchoolData.GetTeamStatusData(schoolNo, SchoolData.DataType.OWN).statusParams[i] != teamStatusParams[i])
            {
                Debug.Log("チームステータス編集[" + i + "] : ");
                return true;
            }
        }
        return false;
    }

    public void ClickPositionTypeCheckBtn()
    {
        if (!IsActive()) return;

        // The plates' current player data goes to GameSaveData, and the check scene's result is
        // applied back slot by slot on return.
        SchoolData.CharacterData[] characterDatas = new SchoolData.CharacterData[characterDataPlates.Length];
        for (int i = 0; i < characterDataPlates.Length; i++)
        {
            characterDatas[i] = characterDataPlates[i].GetCharacterData();
        }

        GameSaveData.SetSchoolEditSelectCharaData(characterDatas);

        editType = EDIT_TYPE.POSITION_TYPE_CHECK;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.POSITION_TYPE_CHECK);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ReturnScene()
    {
        // The destination follows the selected main game mode; the in-progress flag is cleared
        // whichever branch is taken.
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SCHOOL_EDIT))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT);
        }
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
        }
        GameSaveData.SetEditSchoolData(false);
    }

    void StartCallBack()
    {
        // Native ad load callback: removes the loading text and starts the main game.
        SingletonCustom<SceneManager>.Instance.HideLoadingText();
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME);
    }
}
