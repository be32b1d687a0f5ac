/*
 * Runs a gacha scene as a chain of states, each set with SetState as an init method plus a
 * per-frame method. Resume registers the layer-close callback, starts the gacha BGM and calls
 * ResetScene, which sends the characters walking on random looping paths and assigns their names
 * and uniforms. It then waits for a button press. ClickGachBtn spends points and rolls the prize
 * type and prize. The chain then runs character walk, an optional rare cut-in, kick, pocket
 * detection, capsule opening and result display. The field pushBtnNo is shared by all of these and
 * indexes the button, character, capsule, name label and move anchor arrays in parallel. If points
 * are short, the dialog and ad callbacks are kept in fields and run later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_Gacha : StateBaseClass
{
    public const string TAG_GACHA_BOX = "GachaBox";
    public const string TAG_GACHA_PIN = "GachaPin";
    public const string TAG_GACHA_ROTOR = "GachaRotor";
    public static readonly string TAG_GACHA_POCKET = "GachaPocket";

    public enum CapsuleColorType
    {
        NORMAL,
        RARE,
    }
    private CapsuleColorType capsuleColorType;

    [SerializeField, Header("リザルト")]
    private GachaResult result = null;

    /// <summary>
    /// Index into ItemListManager picked by SelectGetItemData and added to the save data.
    /// </summary>
    public int getItemNo;

    /// <summary>
    /// Index into UniformListManager picked by SelectGetUniformData and added to the save data.
    /// </summary>
    public int getUniformNo;

    /// <summary>
    /// Index into FormationListManager picked by SelectGetFormationData and added to the save data.
    /// </summary>
    public int getFormationNo;

    public enum GetItemType
    {
        ITEM,
        UNIFORM,
        FORMATION,
        MAX,
    }
    /// <summary>
    /// Prize category rolled in ClickGachBtn before the matching Select method runs;
    /// CheckGetItemType and GetGetItemType read it.
    /// </summary>
    private GetItemType getItemType;



    #region 変数パラメータ

    /// <summary>
    /// Points needed for one play; ClickGachBtn compares it with GameSaveData.GetHavePoint and
    /// deducts it only when PLAY_FREE is false.
    /// </summary>
    public const int PLAY_POINT = 500;
    public bool PLAY_FREE = false;

    /// <summary>
    /// Written only by SelectGetItemData; uniform and formation rolls leave it unchanged, so
    /// GetRarity returns the value from the most recent item roll.
    /// </summary>
    private GameDataParams.Rarity rarity;

    /// <summary>
    /// Scratch color reused for every button, so each fade tween gets the button's own color with
    /// only the alpha changed.
    /// </summary>
    private Color colorTemp;

    [SerializeField, Header("カメラ")]
    private Camera stageCamera = null;
    [SerializeField, Header("キャラオブジェクト")]
    private GachaCharacter[] charaObj = null;
    [SerializeField, Header("キーパーキャラオブジェクト")]
    private GameObject keeperCharaObj = null;

    [SerializeField, Header("選択キャラ移動アンカー")]
    private Transform selectCharaMoveAnchor = null;
    [SerializeField, Header("キャラ移動アンカー")]
    private Transform[] charaMoveAnchor = null;

    [SerializeField, Header("煌めきエフェクト")]
    private ParticleSystem shineEffect = null;

    [SerializeField, Header("シュートターゲット")]
    private Transform[] shootTarget = null;
    /// <summary>
    /// Degrees per second about the X axis in RotCapsule; at 60 fps that is about 200 × 0.0167 ≈
    /// 3.3 degrees per frame.
    /// </summary>
    private float CAPSULE_ROT_SPEED = 200.0f;

    [SerializeField, Header("キャラ移動パス")]
    private GachaCharaMovePath[] charaMovePath = null;

    /// <summary>
    /// Set to true by the item and uniform rolls. After the walk it picks the rare cut-in state
    /// instead of going straight to the shot, and it is passed to the kick animation and selects
    /// the rare shot effects.
    /// </summary>
    private bool isRareDecision = false;

    [SerializeField, Header("ガチャオブジェクトアンカー")]
    private GameObject gachaObjAnchor = null;
    private Vector3 gachaObjAnchorPos;
    private float GACHA_EXPAND_TIME = 2.0f;
    private float GACHA_EXPAND_DELAY = 1.0f;

    /// <summary>
    /// Walk time of the characters that were not chosen, and the slide time of the lower buttons
    /// and the prompt text.
    /// </summary>
    private float CHARA_MOVE_TIME = 2.0f;
    /// <summary>
    /// Walk time of the chosen character. _CharaMove also waits this long before turning that
    /// character and changing state.
    /// </summary>
    private float SELECT_CHARA_MOVE_TIME = 1.0f;
    private float CHARA_ROT_TIME = 0.1f;
    /// <summary>
    /// Pause between the button fade-out starting and the walk tweens starting.
    /// </summary>
    private float CHARA_MOVE_DELAY = 0.25f;

    /// <summary>
    /// Time between starting the kick animation and applying the impulse to the capsule.
    /// </summary>
    private float BALL_SHOOT_DELAY = 1.0f;
    /// <summary>
    /// Multiplier on the kick direction vector given to AddForce as an impulse.
    /// </summary>
    private float SHOOT_POWER = 1.7f;

    [SerializeField, Header("ガチャボタンオブジェクト")]
    private GameObject pleasePushBtnText = null;
    [SerializeField, Header("ガチャボタンリスト")]
    private tk2dButtonController[] gachaBtnList = null;

    [SerializeField, Header("所持ポイント")]
    private HavePointDisplay havePointDisplay = null;

    [SerializeField, Header("下のボタン群アンカー")]
    private GameObject[] underButtonAcnhor = null;

    [SerializeField, Header("カプセルオブジェクト")]
    private GachaCapsule[] capsuleObj = null;

    /// <summary>
    /// Index of the pressed button. It selects charaObj, capsuleObj and the result anchors, so
    /// those arrays must line up with gachaBtnList index for index.
    /// </summary>
    private int pushBtnNo = 0;

    /// <summary>
    /// Stored by OpenNotEnoughPointDialog and GetPoint so that the argument-less dialog actions
    /// (PlayVideoAd, OnNotEnoughPointDialogYes) can use them later.
    /// </summary>
    AdManager.CompleteVideoAdCallBack completeVideoAd;
    System.Action updateHavePoint;

    [SerializeField, Header("ポイント獲得ボタン")]
    private tk2dButtonController getPointBtn = null;
    private float getPointBtnUpdateTime = 0.0f;

    /// <summary>
    /// Resting local Y of each gacha button, captured in ResetScene and used as the base of the
    /// bobbing tween.
    /// </summary>
    private float[] gachaBtnInitPosY = null;

    [SerializeField, Header("レアカットインのマスク")]
    private GameObject[] rareCutinMask = null;
    /// <summary>
    /// On-screen local Y of the two cut-in masks, captured before ResetScene parks them off screen
    /// at ±240.
    /// </summary>
    private float[] cutinMaskMovePosY = new float[2];

    [SerializeField, Header("レアカットインのキャラ")]
    private CharaUniform charaUniform = null;

    [SerializeField, Header("選手名テキスト")]
    private TMPro.TextMeshPro[] charaNameText = null;
    [SerializeField, Header("キーパー名テキスト")]
    private TMPro.TextMeshPro charaKeeperNameText = null;

    #endregion

    /// <summary>
    /// Entry point when this state becomes current. Every entry resets the scene; the appear state
    /// runs only when arriving from another scene.
    /// </summary>
    public override void Resume()
    {
        // Registers LayerEnd so that closing this layer returns to the title scene; IsActive
        // relies on the same callback being current.
        OpenLayer();

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.GACHA))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.GACHA, true, 0.0f);
        }

        havePointDisplay.UpdateDisplay();

        ResetScene();

        // On a return from the gacha scene itself the 1-second appear wait is skipped.
        if(!SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.GACHA))
        {
            SetState(StateAppearGachaInit, StateAppearGacha);
        }
        else
        {
            Debug.Log("ボタン押し待ちへ移行");
            SetState(StatePushWaitInit, StatePushWait);
        }
    }

    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        ReturnScene();
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// True only while LayerEnd is the current layer's close callback, so any layer registered on
    /// top makes the buttons ignore clicks through IsBtnActive.
    /// </summary>
    public bool IsActive()
    {
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    private void ReturnScene()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false, 0.0f);
    }

    private void Start()
    {
        getPointBtn.TextureName = "btn_pointget";
    }

    /// <summary>
    /// Hides the base Update with new, so it calls base.Update explicitly before the per-frame
    /// capsule spin and label tracking.
    /// </summary>
    private new void Update()
    {
        base.Update();

        RotCapsule();

        MoveCharaName();
    }

    private void ResetScene()
    {
        // Each button's current local Y is stored as its new base, its tweens are stopped, and it
        // is made fully transparent so StatePushWaitInit can fade it in.
        gachaBtnInitPosY = new float[gachaBtnList.Length];
        for (int i = 0; i < gachaBtnList.Length; i++)
        {
            gachaBtnInitPosY[i] = gachaBtnList[i].transform.localPosition.y;
            iTween.Stop(gachaBtnList[i].gameObject);
            gachaBtnList[i].transform.SetLocalPositionY(gachaBtnInitPosY[i]);
            gachaBtnList[i].ColorA = 0.0f;
        }

        // Undoes the slide to -500 that _CharaMove applies to the lower button anchors.
        for (int i = 0; i < underButtonAcnhor.Length; i++) { underButtonAcnhor[i].transform.SetLocalPositionY(0); }

        int rand = 0;
        Vector3[] path;
        List<int> unique = new List<int>();
        // Gives each character a different path by drawing again until the index is unused. This
        // needs at least as many paths as characters, or the do-while never ends.
        for (int i = 0; i < charaObj.Length; i++)
        {
            do
            {
                rand = Random.Range(0, charaMovePath.Length);
            } while (unique.Contains(rand));
            unique.Add(rand);

            // The path object is moved onto the character before its waypoint positions are read,
            // so waypoints that follow the path's transform are measured from where the character
            // stands.
            charaMovePath[rand].transform.position = charaObj[i].transform.position;
            path = new Vector3[charaMovePath[rand].GetPath().Length];
            // A coin flip reverses the waypoint order. For example, with 5 waypoints and rightPath
            // true, path[0] is waypoint 4 and path[4] is waypoint 0.
            bool rightPath = CalcManager.GetHalfProbability();
            for (int j = 0; j < charaMovePath[rand].GetPath().Length; j++)
            {
                path[j] = charaMovePath[rand].GetPath()[rightPath ? charaMovePath[rand].GetPath().Length - 1 - j : j].position;
            }
            // Snaps the character to the first point so the looping tween starts without a jump.
            charaObj[i].transform.position = path[0];
            // A random duration from 2.0 to 3.5 seconds per character keeps the walkers out of
            // step; the loop runs until _CharaMove stops it.
            iTween.MoveTo
            (
                charaObj[i].gameObject,
                iTween.Hash
                (
                    "time", Random.Range(2.0f, 3.5f),
                    "path", path,
                    "easetype", iTween.EaseType.linear,
                    "orienttopath", true,
                    "loopType", iTween.LoopType.loop
                )
            );
        }

        // The masks' current positions become the slide-in targets for the rare cut-in, then the
        // masks are parked at ±240.
        cutinMaskMovePosY[0] = rareCutinMask[0].transform.localPosition.y;
        cutinMaskMovePosY[1] = rareCutinMask[1].transform.localPosition.y;
        rareCutinMask[0].transform.SetLocalPositionY(240);
        rareCutinMask[1].transform.SetLocalPositionY(-240);

        //ユニフォーム設定、被らないよう調整
        int[] duplicate = new int[10];
        // Fills 1..10 and swaps each slot with a random slot. The first charaObj.Length entries
        // are therefore distinct name indices, which needs at most 10 characters. The keeper uses
        // index 0, so it cannot share a name index with a field player.
        for (int i = 0; i < 10; i++) { duplicate[i] = i + 1; }
        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, 10);
            int tmp = duplicate[i];
            duplicate[i] = duplicate[r];
            duplicate[r] = tmp;
        }
        for (int i = 0; i < charaObj.Length; i++)
        {
            // Character i wears the uniform of own-team slot i; its label gets the shuffled name
            // index.
            charaObj[i].GetComponent<CharaUniform>().SetUniform(SchoolData.GetUniformNo(i,  SchoolData.DataType.OWN));
            charaNameText[i].text = SchoolData.GetCharacterName(i, duplicate[i], SchoolData.DataType.OWN);
        }
        //キーパー用
        int keeper = Random.Range(0, charaObj.Length);
        keeperCharaObj.GetComponent<CharaUniform>().SetUniform(SchoolData.GetUniformNo(keeper, SchoolData.DataType.OWN), SingletonCustom<UniformListManager>.Instance.GetMaterial(SchoolData.GetUniformNo(keeper, SchoolData.DataType.OWN), true));
        charaKeeperNameText.text = SchoolData.GetCharacterName(keeper, 0, SchoolData.DataType.OWN);
    }

    private void RotCapsule()
    {
        // Capsules spin only until the shot state begins; from the kick onward the chosen capsule
        // is left to physics.
        if (IsState(StateAppearGacha) || IsState(StatePushWait) || IsState(StateCharaMove))
        {
            for (int i = 0; i < capsuleObj.Length; i++)
            {
                capsuleObj[i].transform.Rotate(Vector3.right, CAPSULE_ROT_SPEED * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Keeps the name labels over the characters by converting each world position to the stage
    /// camera's screen point and then to a world point of the main camera.
    /// </summary>
    private void MoveCharaName()
    {
        if (IsState(StateAppearGacha) || IsState(StatePushWait) || IsState(StateCharaMove) || IsState(StateShoot))
        {
            for (int i = 0; i < charaObj.Length; i++)
            {
                charaNameText[i].transform.position = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(stageCamera.WorldToScreenPoint(charaObj[i].transform.position));
                // Local Z is forced to 150 after the conversion, and the label is raised by 100
                // local units, or lowered by 80 during the shot.
                charaNameText[i].transform.SetLocalPositionZ(150);
                if (IsState(StateShoot) || IsState(StateRareGachaProduction))
                {
                    charaNameText[i].transform.AddLocalPositionY(-80);
                }
                else
                {
                    charaNameText[i].transform.AddLocalPositionY(100);
                }
            }
            charaKeeperNameText.transform.position = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(stageCamera.WorldToScreenPoint(keeperCharaObj.transform.position));
            charaKeeperNameText.transform.SetLocalPositionZ(150);
            charaKeeperNameText.transform.AddLocalPositionY(100);
        }
    }

    public void StateAppearGachaInit()
    {
        Debug.Log("StateAppearGachaInit");

        StartCoroutine(_AppearGacha());
    }
    public void StateAppearGacha()
    { 

    }
    /// <summary>
    /// Holds the appear state for one second before the buttons are shown.
    /// </summary>
    IEnumerator _AppearGacha()
    {
        yield return new WaitForSeconds(1.0f);
        SetState(StatePushWaitInit, StatePushWait);
    }

    public void StatePushWaitInit()
    {
        Debug.Log("StatePushWaitInit");

        // Each button fades to full alpha over one second and bobs between its base Y and 20 units
        // below it in a 0.5-second ping-pong.
        for (int i = 0; i < gachaBtnList.Length; i++)
        {
            colorTemp = gachaBtnList[i].Color;
            colorTemp.a = 1.0f;
            iTween.ColorTo
            (
                gachaBtnList[i].gameObject,
                iTween.Hash(
                    iTween.PARAM_LIST.COLOR, colorTemp,
                    iTween.PARAM_LIST.TIME, 1.0f
                )
            );
            iTween.MoveTo
            (
                gachaBtnList[i].gameObject,
                iTween.Hash(
                    iTween.PARAM_LIST.IS_LOCAL, true,
                    iTween.PARAM_LIST.Y, gachaBtnInitPosY[i] - 20.0f,
                    iTween.PARAM_LIST.TIME, 0.5f,
                    iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInOutQuad,
                    iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.pingPong
                )
            );
        }
    }

    /// <summary>
    /// Each frame, button i's parent is moved onto character i's name label and raised 100 units,
    /// so the bobbing child button follows that walking character.
    /// </summary>
    public void StatePushWait()
    {
        for (int i = 0; i < gachaBtnList.Length; i++)
        {
            gachaBtnList[i].transform.parent.SetPositionX(charaNameText[i].transform.position.x);
            gachaBtnList[i].transform.parent.SetPositionY(charaNameText[i].transform.position.y);
            gachaBtnList[i].transform.parent.AddLocalPositionY(100);
        }
    }

    public void StateCharaMoveInit()
    {
        Debug.Log("StateCharaMoveInit");

        // The buttons fade out in 0.2 seconds so they vanish before the walk begins.
        for (int i = 0; i < gachaBtnList.Length; i++)
        {
            colorTemp = gachaBtnList[i].Color;
            colorTemp.a = 0.0f;
            iTween.ColorTo
            (
                gachaBtnList[i].gameObject,
                iTween.Hash(
                    iTween.PARAM_LIST.COLOR, colorTemp,
                    iTween.PARAM_LIST.TIME, 0.2f
                )
            );
        }

        StartCoroutine(_CharaMove());
    }
    IEnumerator _CharaMove()
    {
        yield return new WaitForSeconds(CHARA_MOVE_DELAY);

        // The lower buttons slide down to -500 and the prompt text up to 500; ResetScene moves the
        // lower buttons back.
        for (int i = 0; i < underButtonAcnhor.Length; i++)
        {
            iTween.MoveTo
            (
                underButtonAcnhor[i].gameObject,
                iTween.Hash(
                    iTween.PARAM_LIST.IS_LOCAL, true,
                    iTween.PARAM_LIST.Y, -500,
                    iTween.PARAM_LIST.TIME, CHARA_MOVE_TIME
                )
            );
        }
        iTween.MoveTo
        (
            pleasePushBtnText,
            iTween.Hash(
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.Y, 500,
                iTween.PARAM_LIST.TIME, CHARA_MOVE_TIME
            )
        );
        for (int i = 0; i < charaObj.Length; i++)
        {
            // Stopping the looping path tween first lets the new MoveTo take over from the
            // character's current spot.
            iTween.Stop(charaObj[i].gameObject);

            // The chosen character walks to the shared select anchor in SELECT_CHARA_MOVE_TIME.
            // The others walk to their own charaMoveAnchor[i] in CHARA_MOVE_TIME, so there must be
            // an anchor for every character.
            if (pushBtnNo == i)
            {
                charaObj[i].transform.LookAt(selectCharaMoveAnchor);
                iTween.MoveTo
                (
                    charaObj[i].gameObject,
                    iTween.Hash(
                        "time", SELECT_CHARA_MOVE_TIME,
                        "position", selectCharaMoveAnchor.transform.position,
                        "easetype", iTween.EaseType.easeOutQuad
                    )
                );
            }
            else
            {
                charaObj[i].transform.LookAt(charaMoveAnchor[i]);
                iTween.MoveTo
                (
                    charaObj[i].gameObject,
                    iTween.Hash(
                        "time", CHARA_MOVE_TIME,
                        "position", charaMoveAnchor[i].transform.position,
                        "easetype", iTween.EaseType.easeOutQuad
                    )
                );
            }
        }

        // The camera rig moves and the camera tilts to 50 degrees on X, both in 0.5 seconds.
        iTween.MoveTo
        (
            stageCamera.transform.parent.gameObject,
            iTween.Hash(
                "time", 0.5f,
                "position", new Vector3(0.0f, 13.86f, 5.63f),
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );
        iTween.RotateTo
        (
            stageCamera.gameObject,
            iTween.Hash(
                "time", 0.5f,
                "x", 50.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );

        // Waits until the chosen character arrives. The others may still be walking when the next
        // state begins, since their walk lasts twice as long.
        yield return new WaitForSeconds(SELECT_CHARA_MOVE_TIME);

        // Turns the chosen character to local Y 0. _BallShoot takes its kick direction from this
        // facing.
        iTween.RotateTo
        (
            charaObj[pushBtnNo].gameObject,
            iTween.Hash(
                "time", 0.2f,
                "y", 0,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );

        if (isRareDecision)
        {
            SetState(StateRareGachaProductionInit, StateRareGachaProduction);
        }
        else
        {
            SetState(StateShootInit, StateShoot);
        }
    }
    public void StateCharaMove()
    { 

    }



    /// <summary>
    /// Starts the aura on the chosen capsule and dresses the cut-in figure in the chosen
    /// character's uniform.
    /// </summary>
    public void StateRareGachaProductionInit()
    {
        Debug.Log("StateRareGachaProductionInit");

        capsuleObj[pushBtnNo].PlayRareAuraEffect();

        charaUniform.SetUniform(SchoolData.GetUniformNo(pushBtnNo, SchoolData.DataType.OWN));

        StartCoroutine(_RareGachaProduction());
    }
    /// <summary>
    /// The cut-in starts 1.5 seconds in. The masks close in 0.3 seconds, and three chained tweens
    /// on the figure run by delay: to x 50 by 0.25 s, to x -50 by 1.25 s, then to x -800 by 1.5 s.
    /// The second 1.5-second wait covers that chain before the masks reopen.
    /// </summary>
    IEnumerator _RareGachaProduction()
    {
        yield return new WaitForSeconds(1.5f);

        //カットインマスクを下から上へ移動
        iTween.MoveTo
        (
            rareCutinMask[0],
            iTween.Hash(
                "time", 0.3f,
                "y", cutinMaskMovePosY[0],
                "islocal", true,
                "easetype", iTween.EaseType.linear
            )
        );
        iTween.MoveTo
        (
            rareCutinMask[1],
            iTween.Hash(
                "time", 0.3f,
                "y", cutinMaskMovePosY[1],
                "islocal", true,
                "easetype", iTween.EaseType.linear
            )
        );

        //カットキャラを右から左へ移動
        iTween.MoveTo
        (
            charaUniform.gameObject,
            iTween.Hash(
                "time", 0.25f,
                "x", 50.0f,
                "islocal", true,
                "easetype", iTween.EaseType.linear
            )
        );
        iTween.MoveTo
        (
            charaUniform.gameObject,
            iTween.Hash(
                "delay", 0.25f,
                "time", 1.0f,
                "x", -50.0f,
                "islocal", true,
                "easetype", iTween.EaseType.linear
            )
        );
        iTween.MoveTo
        (
            charaUniform.gameObject,
            iTween.Hash(
                "delay", 1.25f,
                "time", 0.25f,
                "x", -800f,
                "islocal", true,
                "easetype", iTween.EaseType.linear
            )
        );

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_CUTIN);

        yield return new WaitForSeconds(1.5f);

        //カットインマスクを上から下へ移動
        iTween.MoveTo
        (
            rareCutinMask[0],
            iTween.Hash(
                "time", 0.2f,
                "y", 240.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );
        iTween.MoveTo
        (
            rareCutinMask[1],
            iTween.Hash(
                "time", 0.2f,
                "y", -240.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );

        //その後処理へ
        SetState(StateShootInit, StateShoot);
    }
    public void StateRareGachaProduction()
    { 

    }

    public void StateShootInit()
    {
        Debug.Log("StateShootInit");

        // The kick animation starts now, and the coroutine applies the impulse BALL_SHOOT_DELAY
        // seconds later.
        StartCoroutine(_BallShoot());
        charaObj[pushBtnNo].PlayKickAnimation(true, 0.75f, false);
    }
    IEnumerator _BallShoot()
    {
        yield return new WaitForSeconds(BALL_SHOOT_DELAY);

        charaObj[pushBtnNo].PlayKickAnimation(false, 0.0f, isRareDecision);

        // Moves the capsule one level up the hierarchy and clears isKinematic, so the rigidbody
        // responds to the impulse.
        capsuleObj[pushBtnNo].transform.parent = capsuleObj[pushBtnNo].transform.parent.parent;
        capsuleObj[pushBtnNo].Rigid.isKinematic = false;

        // Only the facing's Z part is kept, because X and Y are overwritten. For a facing of
        // (0,0,1) the impulse is (0.2,0.25,1) × 1.7 = (0.34,0.425,1.7).
        Vector3 dir = charaObj[pushBtnNo].transform.forward;
        dir.x = 0.2f;
        dir.y = 0.25f;
        capsuleObj[pushBtnNo].Rigid.AddForce(dir * SHOOT_POWER, ForceMode.Impulse);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.KICK);

        KeeperDiving();

        if (isRareDecision)
        {
            capsuleObj[pushBtnNo].StopRareAuraEffect();
            capsuleObj[pushBtnNo].PlayRareShootEffect();
        }
    }
    /// <summary>
    /// Polls every frame until the capsule reports it is in the pocket, then freezes it and moves
    /// to the expand state.
    /// </summary>
    public void StateShoot()
    {
        if(capsuleObj[pushBtnNo].IsPocketIn())
        {
            capsuleObj[pushBtnNo].Freeze();
            SetState(StateCapsuleExpandInit, StateCapsuleExpand, 0.5f);
        }
    }

    /// <summary>
    /// Side and start delay are random, from 0.1 to 0.2 seconds. The keeper rolls ±90 degrees on Z
    /// in 0.2 seconds while sliding to X ∓2 in 0.5 seconds, and both tweens use the same delay.
    /// </summary>
    private void KeeperDiving()
    {
        bool isRight = CalcManager.GetHalfProbability();
        float delay = Random.Range(0.1f, 0.2f);

        iTween.RotateTo
        (
            keeperCharaObj,
            iTween.Hash(
                "delay", delay,
                "time", 0.2f,
                "z", isRight ? -90.0f : 90.0f,
                "islocal", true,
                "easetype", iTween.EaseType.linear
            )
        );
        iTween.MoveTo
        (
            keeperCharaObj,
            iTween.Hash(
                "delay", delay,
                "time", 0.5f,
                "x", isRight ? -2.0f : 2.0f,
                "y", 0.342f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );
    }

    public void StateCapsuleExpandInit()
    {
        Debug.Log("StateCapsuleExpandInit");
        // The capsule's open sequence calls OpenCapsule when it ends, and that moves to the state
        // that shows the result.
        capsuleObj[pushBtnNo].Open(OpenCapsule);
    }
    public void StateCapsuleExpand()
    {
    }

    public void OpenCapsule()
    {
        SetState(StateOpenCapsuleInit, StateOpenCapsule);
    }

    public void StateOpenCapsuleInit()
    {
        Debug.Log("StateOpenCapsuleInit(");

        result.Show();
    }

    public void StateOpenCapsule()
    { 
    
    }

    public void CloseScreenShotDialog()
    {
        StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
    }

    /// <summary>
    /// The first roll of 0..99 is at most 10 on 11 values, an 11% chance, and gives SUPER_RARE with
    /// the cut-in. Otherwise a second roll gives SUPER_RARE below 10, RARE below 30, else NORMAL.
    /// Overall that is about 19.9% super rare, 17.8% rare and 62.3% normal.
    /// </summary>
    public void SelectGetItemData()
    {
        int rand = Random.Range(0, 100);
        if (rand <= 10)
        {
            isRareDecision = true;
            rarity = GameDataParams.Rarity.SUPER_RARE;
        }
        else
        {
            rand = Random.Range(0, 100);
            if (rand < 10)
            {
                rarity = GameDataParams.Rarity.SUPER_RARE;
            }
            else if (rand < 30)
            {
                rarity = GameDataParams.Rarity.RARE;
            }
            else
            {
                rarity = GameDataParams.Rarity.NORMAL;
            }
        }
        switch (rarity)
        {
            case GameDataParams.Rarity.NORMAL:

                break;
            case GameDataParams.Rarity.RARE:

                break;
            case GameDataParams.Rarity.SUPER_RARE:

                break;
        }
        Debug.Log("rarity = " + rarity);

        // Only items of the rolled rarity that are not in ITEM_REWORD_UNLOCK_DESC are candidates.
        // An empty list makes the indexer throw.
        List<int> rareList = new List<int>();
        for (int i = 0; i < SingletonCustom<ItemListManager>.Instance.GetNum(); i++)
        {
            if (SingletonCustom<ItemListManager>.Instance.GetData(i).rarity == rarity && !GameDataParams.ITEM_REWORD_UNLOCK_DESC.ContainsKey(i))
            {
                rareList.Add(i);
            }
        }
        getItemNo = rareList[Random.Range(0, rareList.Count)];

        Debug.Log("強化アイテム解放-----------------");
        GameSaveData.AddItemHaveNum(getItemNo, 1, true);
    }

    public void SelectGetUniformData()
    {
        // Values 0..30 are 31 of 100, so about 31% of uniform prizes play the rare cut-in.
        int rand = Random.Range(0, 100);
        //レアか普通かを選別
        if (rand <= 30)
        {
            isRareDecision = true;
        }

        //レアリティ決定
        int rare = Random.Range(0, 100);
        if (rare <= 80)
        {
        }

        // Any index from 4 up that is not in one of the three unlock tables is a candidate, with
        // equal chance. An empty list makes the indexer throw.
        List<int> rareList = new List<int>();
        for (int i = 0; i < SingletonCustom<UniformListManager>.Instance.GetNum(); i++)
        {
            //序盤スタート用4つか特殊解放されてるのはスキップ
            if (i >= 4 && !GameDataParams.UNIFORM_UNLOCK_DESC.ContainsKey(i) && !GameDataParams.UNIFORM_1VS1_UNLOCK_DESC.ContainsKey(i) && !GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_DESC.ContainsKey(i))
            {
                rareList.Add(i);
            }
        }
        getUniformNo = rareList[Random.Range(0, rareList.Count)];

        Debug.Log("ユニフォーム解放-----------------");
        GameSaveData.AddUniformHaveNum(getUniformNo, 1, true);

        // Sets the capsule's second move anchor to the height of the result's uniform display,
        // presumably so the opened capsule lines up with it.
        capsuleObj[pushBtnNo].GetMoveAnchor(1).SetPositionY(result.GetUniformObj().transform.parent.position.y);
    }

    /// <summary>
    /// Formation prizes leave isRareDecision and rarity as they were.
    /// </summary>
    public void SelectGetFormationData()
    {
        int rand = Random.Range(0, 100);

        //レアリティ決定
        int rare = Random.Range(0, 100);
        if (rare <= 80)
        {
        }

        List<int> rareList = new List<int>();
        // Any index from 4 up that is not in either formation unlock table is a candidate. An
        // empty list makes the indexer throw.
        for (int i = 0; i < SingletonCustom<FormationListManager>.Instance.GetNum(); i++)
        {
            //序盤スタート用4つか特殊解放されてるのはスキップ
            if (i >= 4 && !GameDataParams.FORMATION_UNLOCK_DESC.ContainsKey(i) && !GameDataParams.FORMATION_TOURNAMENT_UNLOCK_DESC.ContainsKey(i))
            {
                rareList.Add(i);
            }   
        }
        getFormationNo = rareList[Random.Range(0, rareList.Count)];

        Debug.Log("フォーメーション解放-----------------");
        GameSaveData.AddFormationHaveNum(getFormationNo, 1, true);

        // Sets the capsule's second move anchor to the height of the result's formation display.
        capsuleObj[pushBtnNo].GetMoveAnchor(1).SetPositionY(result.GetFormationObj().transform.parent.position.y);
    }

    public bool CheckGetItemType(GetItemType _type)
    {
        return getItemType == _type;
    }

    public GetItemType GetGetItemType()
    {
        return getItemType;
    }

    public void ClickGachBtn(int _no)
    {
        // This check only logs; the IsBtnActive test below also requires IsActive and is the one
        // that returns.
        if(!IsActive())
        {
            Debug.Log("レイヤー違い");
        }
        if (!IsBtnActive()) { return; }
        if (!IsState(StatePushWait)) { return; }
        // The index is stored before the affordability check, so it also changes when the point
        // dialog opens instead.
        pushBtnNo = _no;

        // Points are deducted before the prize is chosen and granted.
        if (PLAY_POINT <= GameSaveData.GetHavePoint() || PLAY_FREE)
        {
            if (!PLAY_FREE) { GameSaveData.ReduceHavePoint(PLAY_POINT); }

            // Values 0..55 (56%) give an item, 56..85 (30%) a uniform and 86..99 (14%) a
            // formation.
            int rand = Random.Range(0, 100);
            if (rand <= 55) { getItemType = GetItemType.ITEM; }
            else if (rand <= 85) { getItemType = GetItemType.UNIFORM; }
            else { getItemType = GetItemType.FORMATION; }

            if (getItemType == GetItemType.ITEM) { SelectGetItemData(); }
            else if (getItemType == GetItemType.UNIFORM) { SelectGetUniformData(); }
            else { SelectGetFormationData(); }

            havePointDisplay.UpdateDisplay();

            SetState(StateCharaMoveInit, StateCharaMove);
        }
        else
        {
            OpenNotEnoughPointDialog(CompleteVideoAd, UpdateHavePoint);
        }
    }

    //動画広告を見てポイントが足りないダイアログ表示
    public void OpenNotEnoughPointDialog(AdManager.CompleteVideoAdCallBack _completeVideoAd, System.Action _updateHavePoint)
    {
        //広告受け取り成功時に呼ばれるコールバック関数をセット
        completeVideoAd = _completeVideoAd;
        updateHavePoint = _updateHavePoint;

        // On Android the yes button goes through OnNotEnoughPointDialogYes to the point-get
        // dialog. Elsewhere it plays a video ad, and only if one can play; otherwise the dialog
        // just shows the message. The no button has a null action.
        if (AdManager.Instance.IsAndroid())
        {
            SingletonCustom<DM>.Instance.OpenDialog
            (
                DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + System.Environment.NewLine + "無料でポイントを" + System.Environment.NewLine + "獲得しますか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List(new string[] { "はい", "いいえ" }),
                DM.PARAM_LIST.CALL_BACK, DM.List(new System.Action[] { OnNotEnoughPointDialogYes, null })
            );
        }
        else
        {
            if (AdManager.Instance.IsCanPlayVideoAds(false))
            {
                SingletonCustom<DM>.Instance.OpenDialog
                (
                    DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + System.Environment.NewLine + "動画を見てポイントを" + System.Environment.NewLine + "獲得しますか？",
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List(new string[] { "はい", "いいえ" }),
                    DM.PARAM_LIST.CALL_BACK, DM.List(new System.Action[] { PlayVideoAd, null })
                );
            }
            else
            {
                SingletonCustom<DM>.Instance.OpenDialog
                (
                    DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません"
                );
            }
        }
    }

    //広告を見るダイアログの確定ボタン
    public void OnNotEnoughPointDialogYes()
    {
        // Passes on the callbacks that OpenNotEnoughPointDialog stored.
        GetPoint(completeVideoAd, updateHavePoint);
    }

    //広告を再生
    private void PlayVideoAd()
    {
        // Uses the stored completion callback, which ClickGachBtn and ClickGetPointBtn both set to
        // CompleteVideoAd.
        AdManager.Instance.PlayVideoAds(completeVideoAd, false);
    }

    //動画広告受け取り成功
    private void CompleteVideoAd(bool _success)
    {
        if (_success)
        {
            GameSaveData.AddHavePoint(100);
            havePointDisplay.UpdateDisplay();

            //ポイント入手演出再生
            SingletonCustom<PointGetProduction>.Instance.Play(100);

            Debug.Log("視聴成功");
        }
        else
        {
            Debug.Log("視聴失敗");
        }


        //ガチャキャラが歩き出す
        for (int i = 0; i < charaObj.Length; i++)
        {
            charaObj[i].SetRunSePlayFlg(true);
        }
    }

    //戻るボタン
    public void ClickReturnBtn()
    {
        if (!IsBtnActive()) { return; }

        ReturnScene();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //ポイント獲得ボタン
    public void ClickGetPointBtn()
    {
        if (!IsBtnActive()) { return; }

        GetPoint(CompleteVideoAd, UpdateHavePoint);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //ポイント獲得ダイアログ表示
    public void GetPoint(AdManager.CompleteVideoAdCallBack _completeVideoAd, System.Action _updateHavePoint)
    {
        //広告受け取り成功時に呼ばれるコールバック関数をセット
        completeVideoAd = _completeVideoAd;
        updateHavePoint = _updateHavePoint;

        SingletonCustom<PointGetManager>.Instance.OpenDialog(_updateHavePoint);
    }

    //ポイント獲得のコールバック関数
    public void UpdateHavePoint()
    {
        Debug.Log("所持ポイント表示更新");
        havePointDisplay.UpdateDisplay();
    }

    /// <summary>
    /// Every button handler requires this scene's layer to be on top and the push-wait state to be
    /// current.
    /// </summary>
    private bool IsBtnActive()
    {
        return IsActive() && IsState(StatePushWait);
    }

    public GameDataParams.Rarity GetRarity()
    {
        return rarity;
    }

}
