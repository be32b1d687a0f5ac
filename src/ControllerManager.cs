/*
 * Turns raw multi-touch input from TouchManager into controller state for two players. Each player
 * has two touch slots: one slot can become the movement slot that drives a virtual stick, and a
 * lifted right-side touch becomes a tap. UpdateMethod must run once per frame. It realigns stored
 * finger indices when new touches arrive, ages and updates held slots, claims slots for new
 * touches and releases lifted ones, positions the sticks, closes the index gaps left by lifted
 * fingers, and finally shows or hides each stick. Init loads the saved stick visibility, and the
 * public getters read the state left by the latest UpdateMethod.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControllerManager : SingletonCustom<ControllerManager>
{
    /// <summary>
    /// One finger's slot. fingerNo is the TouchManager index being tracked, or -1 once freed.
    /// Positions come from TouchManager.GetTouchPos. isTouchLeft records whether the touch began in
    /// the player's movement half of the screen, which decides whether it can steer or tap.
    /// </summary>
    [System.Serializable]
    public struct TouchData
    {
        public int fingerNo;

        public Vector3 startPos;
        public Vector3 nowPos;
        public Vector3 prevPos;

        public float touchTime;
        public float touchTimeBk;
        public float touchTimeResetTime;

        public bool isTouch;
        public bool isTouchLeft;

        /// <summary>
        /// Scratch vector reused by GetDir and overwritten on every call.
        /// </summary>
        public Vector3 temp;
        public Vector3 GetDir()
        {
            // Maps the 2D drag onto the XZ plane: screen y becomes z and y is zeroed. A drag of
            // (30, 40) gives (0.6, 0, 0.8), and no drag gives the zero vector.
            temp = (nowPos - startPos).normalized;
            temp.z = temp.y;
            temp.y = 0.0f;
            return temp;
        }

        /// <summary>
        /// Drag distance from the start point, capped at FINGER_MOVE_MAX, so a 200-unit drag
        /// reports 85.
        /// </summary>
        public float GetLength()
        {
            return Mathf.Min(FINGER_MOVE_MAX, (nowPos - startPos).magnitude);
        }
    }

    /// <summary>
    /// Touch state for one player. isMove and isTap hold the index of the slot currently steering
    /// or just tapped, or -1 for none.
    /// </summary>
    [System.Serializable]
    public struct ControllerData
    {
        public TouchData[] touchData;

        public int isMove;
        public int isTap;

        /// <summary>
        /// Slots start zeroed, so fingerNo reads 0 until the first reset; isTouch being false keeps
        /// them idle until then.
        /// </summary>
        public ControllerData(int _touchCnt)
        {
            touchData = new TouchData[_touchCnt];
            isMove = -1;
            isTap = -1;
        }

        public Vector3 GetMoveDir()
        {
            if (IsMove())
            {
                return touchData[isMove].GetDir();
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Normalises the capped drag to 0..1: a 42.5-unit drag gives 0.5, and anything of 85 or
        /// more gives 1.
        /// </summary>
        public float GetMoveLength()
        {
            if (IsMove())
            {
                return Mathf.Min(1.0f, touchData[isMove].GetLength() / FINGER_MOVE_MAX);
            }

            return 0.0f;
        }

        /// <summary>
        /// Frees slot _no and drops it from isMove and isTap. touchTimeBk is cleared only when
        /// _bkReset is true, which lets the last hold time outlive the release for a while.
        /// </summary>
        public void ResetTouchData(int _no, bool _bkReset)
        {
            touchData[_no].isTouch = false;
            touchData[_no].touchTime = 0.0f;

            if (_bkReset)
                touchData[_no].touchTimeBk = 0.0f;

            touchData[_no].fingerNo = -1;

            if (isMove == _no)
                isMove = -1;

            if (isTap == _no)
                isTap = -1;
        }

        public bool IsMove()
        {
            return (isMove != -1);
        }

        public bool IsTap()
        {
            return (isTap != -1);
        }

        /// <summary>
        /// Clears the tapped slot and every slot that did not start in the movement half, so a
        /// steering touch stays alive.
        /// </summary>
        public void ResetTapData()
        {
            for (int i = 0; i < touchData.Length; i++)
            {
                if (isTap == i || !touchData[i].isTouchLeft)
                    ResetTouchData(i, true);
            }
        }
    }

    /// <summary>
    /// UI pieces of one player's stick. The stick transform is offset inside back, and back's
    /// active state shows or hides the whole stick.
    /// </summary>
    [System.Serializable]
    public struct StickObj
    {
        public Transform back;
        public Transform stick;
        public Transform button;
    }

    [SerializeField, Header("タッチエリア")]
    private GameObject touchArea;

    [SerializeField, Header("スティック")]
    private StickObj[] stickObj;

    /// <summary>
    /// PlayerPrefs key; the flag is stored as 1 for shown and 0 for hidden.
    /// </summary>
    private string PREF_IS_SHOW_VIRTUAL_STICK = "PREF_IS_SHOW_VIRTUAL_STICK";
    private bool isShowVirtualStick = true;
    public bool IsShowVirtualStick
    {
        get
        {
            return isShowVirtualStick;
        }

        // Writing persists the choice at once, so Init reads it back on the next run.
        set
        {
            PlayerPrefs.SetInt(PREF_IS_SHOW_VIRTUAL_STICK, value ? 1 : 0);
            isShowVirtualStick = value;
        }
    }

    int nowTouchCnt;

    //0でP1(左下隅)1でP2(右上隅)で動かしてるかどうか
    private int playerNoTemp;
    /// <summary>
    /// Scratch values for the touch being assigned in UpdateMethod, valid only within a single
    /// pass.
    /// </summary>
    private Vector3 touchPosTemp;

    /// <summary>
    /// Stick travel radius in stick-local units; GetMoveLength's 0..1 value is scaled by it.
    /// </summary>
    private static readonly float STICK_MOVE_MAX = 85.0f;
    /// <summary>
    /// Drag distance that counts as full stick deflection.
    /// </summary>
    private static readonly float FINGER_MOVE_MAX = 85.0f;
    /// <summary>
    /// One ControllerData per player, each with two touch slots. stickObj needs an entry for each
    /// player index, because the stick pass indexes it by player.
    /// </summary>
    private ControllerData[] controllerData = new ControllerData[] {
        new ControllerData(2),
        new ControllerData(2) } ;
    private int playerNum = 1;

    /// <summary>
    /// Must run before UpdateMethod for the saved setting to apply; a missing key defaults to
    /// shown.
    /// </summary>
    public void Init()
    {
        isShowVirtualStick = PlayerPrefs.GetInt(PREF_IS_SHOW_VIRTUAL_STICK, 1) == 1;
    }

    /// <summary>
    /// Order matters here. Releasing lifted slots comes before the stick pass, so a lifted steering
    /// finger recentres its stick in the same frame. Index compaction for lifted fingers comes
    /// last, so this frame's lookups still use the old indices.
    /// </summary>
    public void UpdateMethod()
    {
        //タッチの空きを作る
        for (int i = 0; i < TouchManager.TOUCH_MAX; i++)
        {
            //新しくタッチが来たら既存のタッチがずらされてないか調べる
            if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN, i))
            {
                // Example: a slot tracks finger 1 and a new touch arrives at index 1. The held
                // finger is taken to have moved to index 2, so every held slot with fingerNo 1 or
                // above is bumped by one.
                bool isCheck = false;
                //誰かしらが押してるIDを押していた場合、タッチ用のIDがずれている可能性あり
                for (int j = 0; j < controllerData.Length; j++)
                {
                    for (int k = 0; k < controllerData[j].touchData.Length; k++)
                    {
                        if (controllerData[j].touchData[k].fingerNo != i)
                            continue;

                        if(controllerData[j].touchData[k].isTouch)
                        {
                            isCheck = true;
                            break;
                        }
                    }
                }

                if(isCheck)
                {
                    //ずれてる分ずらす
                    for (int j = 0; j < controllerData.Length; j++)
                    {
                        for (int k = 0; k < controllerData[j].touchData.Length; k++)
                        {
                            if (controllerData[j].touchData[k].fingerNo < i)
                                continue;

                            if(controllerData[j].touchData[k].isTouch)
                                controllerData[j].touchData[k].fingerNo++;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < controllerData.Length; i++)
        {
            for (int j = 0; j < controllerData[i].touchData.Length; j++)
            {
                //動かしてるかチェック
                if (controllerData[i].touchData[j].isTouch)
                {
                    //押していたら
                    if (controllerData[i].touchData[j].fingerNo >= 0
                        && (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN, controllerData[i].touchData[j].fingerNo)
                        || SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.MOVE, controllerData[i].touchData[j].fingerNo)
                        || SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP, controllerData[i].touchData[j].fingerNo)))
                    {
                        //時間加算
                        controllerData[i].touchData[j].touchTime += Time.deltaTime;

                        //時間加算
                        controllerData[i].touchData[j].touchTimeBk += Time.deltaTime;

                        //1フレーム前の情報を保存
                        controllerData[i].touchData[j].prevPos = controllerData[i].touchData[j].nowPos;
                        //座標を変える
                        controllerData[i].touchData[j].nowPos = GetTouchPos(TouchManager.TOUCH_TYPE.MAX, controllerData[i].touchData[j].fingerNo);

                        //dirが0じゃない＋タッチしてほんの少し経ったら
                        if (!controllerData[i].IsMove() && controllerData[i].touchData[j].GetLength() >= 10.0f
                            && controllerData[i].touchData[j].isTouchLeft)
                        {
                            //空いてて最初に動かしたやつだったらtouchData番号を入れる
                            controllerData[i].isMove = j;

                            //バーチャルスティック用の表示
                            if(isShowVirtualStick)
                            {
                                // Recentres the knob when steering starts; the stick pass below
                                // then sets its real offset.
                                stickObj[i].stick.SetLocalPosition(0.0f, 0.0f, stickObj[i].stick.localPosition.z);
                            }
                        }

                        //動かしてる奴が違う＋動かしてるのがmax値より大きかったら
                        if(controllerData[i].isMove != j
                            && controllerData[i].touchData[j].GetLength() >= 75.0f
                            && !controllerData[i].touchData[j].isTouchLeft)
                        {
                            //タッチ情報をリセットしない
                            controllerData[i].touchData[j].isTouch = false;

                            continue;
                        }

                        continue;
                    }
                    
                    //押してなかったら
                    controllerData[i].touchData[j].isTouch = false;
                    continue;
                }

                //動いてないかつtimeResetの時間が過ぎてたら
                controllerData[i].ResetTouchData(j, controllerData[i].touchData[j].touchTimeResetTime >= 0.5f);
                controllerData[i].touchData[j].touchTimeResetTime += Time.deltaTime;
            }
        }

        //プレイヤー番号チェック＆タッチエリアチェック
        for (int i = 0; i < TouchManager.TOUCH_MAX; i++)
        {
            // A touch outside touchArea is ignored. If both of the player's slots are in use, the
            // new touch is dropped as well.
            if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN, i))
            {
                if (CanTouch(i))
                {
                    //タッチ座標取得
                    touchPosTemp = GetTouchPos(TouchManager.TOUCH_TYPE.DOWN, i);
                    //プレイヤー番号判定
                    playerNoTemp = CheckPlayerNo(touchPosTemp);
                    for (int j = 0; j < controllerData[playerNoTemp].touchData.Length; j++)
                    {
                        //使ってなかったら入れとく
                        if (!controllerData[playerNoTemp].touchData[j].isTouch)
                        {
                            //使ったからtrueに
                            controllerData[playerNoTemp].touchData[j].isTouch = true;
                            //さっき入力した奴だとわかる用
                            controllerData[playerNoTemp].touchData[j].fingerNo = i;
                            //時間初期化
                            controllerData[playerNoTemp].touchData[j].touchTime = 0.0f;
                            controllerData[playerNoTemp].touchData[j].touchTimeBk = 0.0f;

                            //最初の座標を今の座標にするため代入
                            controllerData[playerNoTemp].touchData[j].nowPos = controllerData[playerNoTemp].touchData[j].prevPos = controllerData[playerNoTemp].touchData[j].startPos = touchPosTemp;

                            //左タッチかどうか
                            controllerData[playerNoTemp].touchData[j].isTouchLeft = CheckLeftArea(playerNoTemp, controllerData[playerNoTemp].touchData[j].startPos);
                            break;
                        }
                    }
                }
                // A finger reporting DOWN is not checked for UP in this pass.
                continue;
            }

            //タップしていたら
            if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP, i))
            {
                //使用中ならば、入っていたら中止
                for (int j = 0; j < controllerData.Length; j++)
                {
                    for (int k = 0; k < controllerData[j].touchData.Length; k++)
                    {
                        if (controllerData[j].touchData[k].isTouch && i == controllerData[j].touchData[k].fingerNo)
                        {
                            // Only a right-side touch that was not steering counts as a tap. isTap
                            // stays set until the next UpdateMethod, whose reset pass clears it
                            // for the now idle slot.
                            if (controllerData[j].isMove != k)
                            {
                                if(!controllerData[j].touchData[k].isTouchLeft)
                                    controllerData[j].isTap = k;
                            }

                            // Restarts the countdown that decides when touchTimeBk is cleared.
                            controllerData[j].touchData[k].touchTimeResetTime = 0.0f;

                            controllerData[j].touchData[k].isTouch = false;
                            controllerData[j].touchData[k].fingerNo = -1;

                            if (controllerData[j].isMove == k)
                                controllerData[j].isMove = -1;
                        }
                    }
                }
            }
        }

        //スティックの処理色々
        for (int i = 0; i < controllerData.Length; i++)
        {
            // Uses the visibility set at the end of the previous UpdateMethod. Example: a drag of
            // (30, 40) has length 50, direction (0.6, 0, 0.8) and move length about 0.59, so the
            // knob sits at (30, 40). A drag of (60, 80) is capped and lands at (51, 68).
            if (stickObj[i].back.gameObject.activeSelf)
            {
                //もし2個押してた時のために大きい値で読み込み
                Transform stickCache = stickObj[i].stick;
                stickCache.SetLocalPosition(
                controllerData[i].GetMoveDir().x * controllerData[i].GetMoveLength() * STICK_MOVE_MAX,
                controllerData[i].GetMoveDir().z * controllerData[i].GetMoveLength() * STICK_MOVE_MAX,
                0.0f);
            }
        }

        //タッチの空きを作るようにする
        for (int i = 0; i < TouchManager.TOUCH_MAX; i++)
        {
            //もし上げてたら
            if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP, i))
            {
                // After finger i lifts, higher indices shift down by one; free slots keep -1,
                // since -1 is never above i. Example: lifting finger 0 turns a slot's fingerNo 2
                // into 1.
                for (int j = 0; j < controllerData.Length; j++)
                {
                    for (int k = 0; k < controllerData[j].touchData.Length; k++)
                    {
                        //タッチ情報が途中で切れていたら下げておく
                        if (controllerData[j].touchData[k].fingerNo > i)
                        {
                            controllerData[j].touchData[k].fingerNo--;
                        }
                    }
                }
            }
        }

        // In mini-game mode only player 0's stick can show; otherwise a stick shows for each
        // player in play. In both cases isShowVirtualStick must also be set.
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME))
        {
            for (int i = 0; i < stickObj.Length; i++)
            {
                stickObj[i].back.gameObject.SetActive((isShowVirtualStick && i == 0));
            }
        }
        else
        {
            for (int i = 0; i < stickObj.Length; i++)
            {
                stickObj[i].back.gameObject.SetActive((isShowVirtualStick && SingletonCustom<MainCharacterManager>.Instance.IsPlayer(i)));
            }
        }
    }

    private Vector3 GetTouchPos(TouchManager.TOUCH_TYPE _type, int _finger)
    {         
        return SingletonCustom<TouchManager>.Instance.GetTouchPos(_type, _finger);
    }

    private Vector3 GetTouchPosPrev(TouchManager.TOUCH_TYPE _type, int _finger)
    {
        return SingletonCustom<TouchManager>.Instance.GetTouchPosPrev(_type, _finger);
    }

    /// <summary>
    /// Mini-game mode sends every touch to player 0. Otherwise a touch at y of 667 or more goes to
    /// player 1, but only while player 1 is in play.
    /// </summary>
    private int CheckPlayerNo(Vector3 _pos)
    {
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME))
            return 0;

        if (SingletonCustom<MainCharacterManager>.Instance.IsPlayer(1))
        {
            if (_pos.y >= 667.0f)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Looks for two held slots tracking the same finger number and marks one of them idle,
    /// choosing which by the player number found for a touch position.
    /// </summary>
    private void BanTouchOverlapInsurance()
    {
        //安全装置
        for (int i = 0; i < controllerData.Length; i++)
        {
            for (int j = 0; j < controllerData[i].touchData.Length; j++)
            {
                if (!controllerData[i].touchData[j].isTouch)
                    continue;

                for (int k = 0; k < controllerData.Length; k++)
                {
                    for (int l = 0; l < controllerData[k].touchData.Length; l++)
                    {
                        if (!controllerData[k].touchData[l].isTouch)
                            continue;

                        if (i == k && j == l)
                            continue;

                        //動かす力が同じだったらどっちかを捨てる
                        if (controllerData[i].touchData[j].fingerNo == controllerData[k].touchData[l].fingerNo)
                        {
                            playerNoTemp = CheckPlayerNo(GetTouchPos(TouchManager.TOUCH_TYPE.MAX, i));
                            //1のマイナス分を入れて、両方行けない座標にあったら1を適応
                            if (i != playerNoTemp)
                            {
                                controllerData[i].touchData[j].isTouch = false;
                                break;
                            }

                            controllerData[k].touchData[l].isTouch = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a copy of the struct: changes to isMove or isTap on it stay local, but its touchData
    /// array is the manager's own array.
    /// </summary>
    public ControllerData GetTouchData(int _no)
    {
        return controllerData[_no];
    }

    public bool IsMove(int _no)
    {
        return controllerData[_no].IsMove();
    }

    public bool IsTap(int _no)
    {
        return controllerData[_no].IsTap();
    }

    public void ResetTapData(int _no)
    {
        controllerData[_no].ResetTapData();
    }

    /// <summary>
    /// Resets both slots of the player, matching the two slots created for each entry of
    /// controllerData.
    /// </summary>
    public void ResetTouchData(int _no, bool _bkReset)
    {
        controllerData[_no].ResetTouchData(0, _bkReset);
        controllerData[_no].ResetTouchData(1, _bkReset);
    }

    public Vector3 GetMoveDir(int _no)
    {
        return controllerData[_no].GetMoveDir();
    }

    public float GetMoveLength(int _no)
    {
        return controllerData[_no].GetMoveLength();
    }

    /// <summary>
    /// Hold time of the first slot that is neither steering nor in the movement half, or 0 when
    /// there is none. Right after a tap, before the next UpdateMethod resets that slot, this is the
    /// tapped finger's hold duration; once reset it reads 0.
    /// </summary>
    public float GetTapTime(int _no)
    {
        for (int i = 0; i < controllerData[_no].touchData.Length; i++)
        {
            if (i == controllerData[_no].isMove)
                continue;

            if (controllerData[_no].touchData[i].isTouchLeft)
                continue;

            return controllerData[_no].touchData[i].touchTime;
        }
        return 0.0f;
    }

    /// <summary>
    /// Treats two positions within 100 units of each other as the same touch.
    /// </summary>
    private bool CheckSameTouchPos(Vector3 _checkPos, Vector3 _touchPos)
    {
        if (CalcManager.Length(_checkPos, _touchPos) <= 100.0f)
            return true;

        return false;
    }

    /// <summary>
    /// Splits the screen at half the native width. For player 1 the test is mirrored so the right
    /// half counts, and a touch exactly on the midline counts for either player.
    /// </summary>
    public bool CheckLeftArea(int _playerNo, Vector3 _pos)
    {
        if(_playerNo == 0)
        {
            if (_pos.x <= SingletonCustom<GlobalCameraManager>.Instance.GetNativeWidth() * 0.5f)
                return true;

            return false;
        }
        else
        {
            if (_pos.x >= SingletonCustom<GlobalCameraManager>.Instance.GetNativeWidth() * 0.5f)
                return true;

            return false;
        }
    }

    /// <summary>
    /// With no touchArea assigned, every touch is accepted; otherwise the touch must hit that
    /// object according to TouchManager.
    /// </summary>
    private bool CanTouch(int _touchNo)
    {
        if (touchArea == null)
            return true;

        if (SingletonCustom<TouchManager>.Instance.CheckHitObject(touchArea, _touchNo))
            return true;

        return false;
    }

    /// <summary>
    /// Editor aid: gray circles mark each slot's start point and black ones its current point,
    /// drawn for free slots too.
    /// </summary>
    private void OnDrawGizmos()
    {
        for (int i = 0; i < controllerData.Length; i++)
        {
            for (int j = 0; j < controllerData[i].touchData.Length; j++)
            {
                Gizmos.color = ColorPalet.gray;
                Gizmos.DrawWireSphere(controllerData[i].touchData[j].startPos, 30.0f);
                Gizmos.color = ColorPalet.black;
                Gizmos.DrawWireSphere(controllerData[i].touchData[j].nowPos, 30.0f);
            }
        }
    }
}
