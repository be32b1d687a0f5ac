/*
 * Drags a target object along up to three local axes between a fixed start position and an end
 * position, with momentum, a soft overscroll margin, optional snap points (anchors) and an
 * optional scroll bar knob that either follows or drives the position. Start caches the range and
 * sets StateScrollCheck as the state. StateScrollCheck reads the knob and touch input each frame
 * and, once a drag is released and slow enough, switches via SetState to StateAutoScroll, which
 * eases toward autoScrollPos and then switches back. Update refreshes the nearest anchor index and
 * the knob value outside the states. CheckScrollArea and IsOutScrollArea share the same per-axis
 * range rules. The ForcingMove and MovePos overloads let other code start an eased move or jump
 * directly.
 */
using UnityEngine;
using System;

public class ScrollManager : StateBaseClass
{
    /// <summary>
    /// Edges of the touch rectangle as offsets from this component's world position;
    /// ScrollOperation turns them into a center and size, so the defaults (50, -50, -50, 50) give a
    /// 100 by 100 box centered on the transform.
    /// </summary>
    [Serializable]
    public struct ScrollTourchArea
    {
        public float top;
        public float bottom;
        public float left;
        public float right;

        public ScrollTourchArea(float _top, float _bottom, float _left, float _right)
        {
            top = _top;
            bottom = _bottom;
            left = _left;
            right = _right;
        }
    }

    /// <summary>
    /// Each non-zero value is a separate bit, so IsOutScrollArea can OR several into isOver; NONE
    /// turns an axis off. UP/DOWN apply to y, LEFT/RIGHT to x and FAR/NEAR to z. The chosen value
    /// fixes which side of the start the end lies on in CheckScrollArea, and the drag sign in
    /// ScrollOperation.
    /// </summary>
    public enum SCROLL_TYPE
    {
        NONE = 0,
        UP      = 1<<1,
        DOWN    = 1<<2,
        LEFT    = 1<<3,
        RIGHT   = 1<<4,
        NEAR    = 1<<5,
        FAR     = 1<<6,
    }

    /// <summary>
    /// Selects the axis for GetNowScrollPer and SetScrollPosPer: VERTIVAL is y, HORIZONTAL is x,
    /// BACK is z.
    /// </summary>
    public enum SCROLL_DIR
    {
        VERTIVAL = (1 << 1),
        HORIZONTAL = (1 << 2),
        BACK = (1 << 3),
    }

    //全スクロールの無効化フラグ
    private static bool isAllDisable = false;

    /// <summary>
    /// One setting per axis; by default only x scrolls, with the end at smaller x than the start
    /// (LEFT).
    /// </summary>
    public SCROLL_TYPE                scrollTypeVertical = SCROLL_TYPE.NONE;
    public SCROLL_TYPE                scrollTypeHorizon = SCROLL_TYPE.LEFT;
    public SCROLL_TYPE                scrollTypeDepth = SCROLL_TYPE.NONE;

    public GameObject                 scrollObj;                    //スクロールさせるオブジェクト
    private Transform                 scrollObjParent;              //スクロールさせるオブジェクトの親オブジェクト
    private Vector3                   scrollObjPosBuf;
    public GameObject                 endAnchor;                    //スクロールの終点アンカー
    /// <summary>
    /// Taken from scrollObj's local position in Start and never changed afterwards; every range
    /// check and percentage is measured from it.
    /// </summary>
    private Vector3                   startPos;             //スクロールの始点
    /// <summary>
    /// Can be set in the inspector, but Start overwrites it with the last anchor when anchors
    /// exist, or else with endAnchor's local position.
    /// </summary>
    public Vector3                    endPos;               //スクロールの終点
    /// <summary>
    /// Both components must be reached before a drag counts; with the default (10, 0) the y test
    /// passes for any y drag length of 0 or more.
    /// </summary>
    public  Vector2                   effectiveNeedLength = new Vector2(10,0);           //有効値（この長さ以下の場合は何も起こらない）
    /// <summary>
    /// Per-axis absolute distance between startPos and endPos, recomputed in Start and
    /// SetEndAnchorPos; e.g. start x 0 and end x -500 give x = 500.
    /// </summary>
    private Vector3                   maxScrollLength;      //最大スクロール長

    /// <summary>
    /// How far past either end a drag may carry the object; applied only when CheckScrollArea gets
    /// true, as ScrollOperation does each frame, while settling and MovePos clamp exactly.
    /// </summary>
    public Vector3                    scrollOverLength = new Vector3(10,0,0);       //オーバー部分の長さを入れてオーバー判定を柔軟にする

    public bool                       isAutoScrollAnchor;       //固定点で止まるようになる
    /// <summary>
    /// Set on release when anchors exist and cleared when StateAutoScroll arrives; selects anchor
    /// snapping over free settling in ScrollOperation.
    /// </summary>
    private bool                      isAutoScroll;             //動き続けているか
    /// <summary>
    /// Local positions; an empty array means free scrolling. Only the x coordinate is compared when
    /// choosing the snap direction.
    /// </summary>
    public Vector3[]                  autoScrollAnchor;         //固定点に自動スクロールさせる
    /// <summary>
    /// Scratch copies of the anchors with inactive axes replaced by the current position; must stay
    /// the same length as autoScrollAnchor.
    /// </summary>
    private Vector3[]                 autoScrollAnchorBuf;
    /// <summary>
    /// Target read by StateAutoScroll; set by release handling and by the ForcingMove and MovePos
    /// overloads.
    /// </summary>
    private Vector3                   autoScrollPos;            //自動スクロール場所
    /// <summary>
    /// Multiplied by DELTA_TIME to give the fraction of the remaining gap covered each frame in
    /// StateAutoScroll.
    /// </summary>
    public float                      autoScrollSpeed = 10.0f;  //自動スクロールのスピード

    /// <summary>
    /// x distance from the nearest anchor within which a release stops on that anchor instead of
    /// stepping to a neighbour.
    /// </summary>
    public float                      autoScrollNeedLength = 10.0f; //自動スクロールを発生させるための目標クリア条件

    /// <summary>
    /// Length of accele at or below which anchor snapping starts; free scrolling settles only at a
    /// tenth of it, 3.
    /// </summary>
    readonly float                    startAutoScrollSpeed = 30;      //自動スクロールを発生させる条件速度
    /// <summary>
    /// StateAutoScroll snaps exactly onto the target and ends once within this distance.
    /// </summary>
    readonly float                    stopAutoScrollLength = 1;   //自動スクロールを停止させる条件距離

    /// <summary>
    /// Overwritten by each CheckScrollArea call with either scrollOverLength or zero.
    /// </summary>
    private Vector3                   scrollOverLengthTemp;     //オーバー部分で止めるか否かの切り替えで使う
    public ScrollTourchArea           scrollTourchArea = new ScrollTourchArea(50, -50, -50, 50);         //指をスクロールする場所
    /// <summary>
    /// True from a touch-down inside the touch rectangle until the next touch-up.
    /// </summary>
    private bool                      isTouch;

    /// <summary>
    /// Per-frame movement in local units: set from the pointer delta while dragging, damped by 0.9
    /// each frame, and zeroed at the range ends or on release when anchors exist.
    /// </summary>
    private Vector3                   accele;

    private bool                      isDisable;                  //スクロールの無効化

    /// <summary>
    /// Set once a drag passes effectiveNeedLength and cleared only when StateAutoScroll finishes.
    /// </summary>
    private bool                      isScroll;                 //スクロールしているフラグ
    private Vector3                   scrollTouchAreaCenterBuf;
    private Vector3                   scrollTouchAreaSizeBuf;

    /// <summary>
    /// OR of SCROLL_TYPE bits rebuilt by IsOutScrollArea; 0 means inside the range.
    /// </summary>
    private int                       isOver;

    /// <summary>
    /// Index of the nearest anchor, refreshed every Update; stays 0 when there are no anchors.
    /// </summary>
    private int                       nowAnchorNo;
    private int                       nowAnchorNoTemp;            //CheckNowScrollAnchorNo関数内で使用
    /// <summary>
    /// Nearest anchor at touch-down or knob grab; if the nearest anchor has changed by release,
    /// ScrollOperation snaps to the new one instead of stepping.
    /// </summary>
    private int                       anchorNoWhenTouch;       //今タッチしているアンカー
    private float                     autoScrollAnchorDistance;   //CheckNowScrollAnchorNo内で使用

    /// <summary>
    /// Reference point for IsScrollMove and GetScrollLength; set in Start and on each touch-down.
    /// </summary>
    private Vector3                   touchDownObjPos;              //触れた時点のスクロールしているオブジェクト座標

    public bool                       isShowTouchArea = true;
    public bool                       isScrollTouchAreaEdit;      //スクロールするためのエリアを編集
    private Color                     gizmosColor = new Color(0.45f, 0.75f, 0.45f, 0.25f);
    private Color                     gizmosWireColor = new Color(0.55f, 0.95f, 0.55f, 1.0f);
    public bool                       isShowScrollEndPos = true;

    public bool                       isScrollBar;
    public ScrollBarManager           scrollBarManager;
    /// <summary>
    /// Knob state from the previous StateScrollCheck call. ScrollBarOperation reads it before
    /// refreshing it, so the frame in which the knob is grabbed does not move the object yet.
    /// </summary>
    private bool                      isTouchScrollBarKnob;
    private System.Action scrollCompleteCallBack;


    /// <summary>
    /// Order matters here: startPos must be captured before maxScrollLength is derived from it.
    /// endPos comes from the last anchor first, then endAnchor, and otherwise stays at the
    /// inspector value.
    /// </summary>
    public void Start()
    {
        //スクロールオブジェクトが空だった場合
        if (scrollObj == null)
        {
            // Without an explicit target, the object carrying this component scrolls itself.
            scrollObj = gameObject;
        }
        scrollObjParent = scrollObj.transform.parent;

        //メンバ変数初期化
        touchDownObjPos = startPos = scrollObj.transform.localPosition;
        if (autoScrollAnchor.Length > 0)
        {
            endPos = autoScrollAnchor[autoScrollAnchor.Length - 1];
        }
        else if (endAnchor != null)
        {
            endPos = endAnchor.transform.localPosition;
        }
        // Range per axis; an axis where end and start match gets 0, which GetNowScrollPer treats
        // as 1 to avoid dividing by zero.
        maxScrollLength.x = Mathf.Abs(endPos.x - startPos.x);
        maxScrollLength.y = Mathf.Abs(endPos.y - startPos.y);
        maxScrollLength.z = Mathf.Abs(endPos.z - startPos.z);

        isTouch                 = false;
        isAutoScroll            = false;
        isDisable               = false;
        isScroll                = false;

        //各種配列初期化
        autoScrollAnchorBuf = new Vector3[autoScrollAnchor.Length];

        //フラグ
        isOver = 0;
        nowAnchorNo = 0;

        if (isScrollBar)
        {
            scrollBarManager.SetKnobValue(0);
        }

        // Input handling starts in StateScrollCheck; StateAutoScroll is entered only on release or
        // through ForcingMove or MovePos.
        SetState(StateScrollCheck, 0, false);
    }

    /// <summary>
    /// base.Update runs first, then the nearest anchor index and the knob are refreshed from the
    /// resulting position.
    /// </summary>
    private new void Update()
    {
        base.Update();

        nowAnchorNo = CheckNowScrollAnchorNo();

        //スクロールバーのつまみの値を更新
        if (isScrollBar && !isTouchScrollBarKnob)
        {
            // When several axes are active, each call overwrites the knob value, so depth wins
            // over horizontal and horizontal wins over vertical.
            if (scrollTypeVertical == SCROLL_TYPE.UP || scrollTypeVertical == SCROLL_TYPE.DOWN)
            {
                scrollBarManager.SetKnobValue(GetNowScrollPer(SCROLL_DIR.VERTIVAL, scrollTypeVertical));
            }
            if (scrollTypeHorizon == SCROLL_TYPE.LEFT || scrollTypeHorizon == SCROLL_TYPE.RIGHT)
            {
                scrollBarManager.SetKnobValue(GetNowScrollPer(SCROLL_DIR.HORIZONTAL, scrollTypeHorizon));
            }
            if (scrollTypeDepth == SCROLL_TYPE.FAR || scrollTypeDepth == SCROLL_TYPE.NEAR)
            {
                scrollBarManager.SetKnobValue(GetNowScrollPer(SCROLL_DIR.BACK, scrollTypeDepth));
            }
        }
    }


    //移動状態
    public void StateScrollCheck()
    {
        //スクロールが無効化されているならスルー
        if (isDisable || isAllDisable)
        {
            // Disabling stops only input handling; an auto scroll already running in
            // StateAutoScroll continues, and Update still syncs the knob.
            return;
        }

        //スクロールバー処理
        ScrollBarOperation();

        //スクロール処理
        ScrollOperation();
    }


    //スクロールバー操作
    private void ScrollBarOperation()
    {
        //スクロールバー未使用ならスルー
        if(!isScrollBar)
        {
            return;
        }

        //スクロールバーをドラッグ中か？
        if (isTouchScrollBarKnob)
        {
            //バーの値からスクロールの位置を決める
            if (scrollTypeVertical == SCROLL_TYPE.UP || scrollTypeVertical == SCROLL_TYPE.DOWN)
            {
                // Drives the object straight from the knob value on every active axis; all axes
                // share the same value.
                SetScrollPosPer(SCROLL_DIR.VERTIVAL, scrollBarManager.GetScrollValue());
            }
            if (scrollTypeHorizon == SCROLL_TYPE.LEFT || scrollTypeHorizon == SCROLL_TYPE.RIGHT)
            {
                SetScrollPosPer(SCROLL_DIR.HORIZONTAL, scrollBarManager.GetScrollValue());
            }
            if (scrollTypeDepth == SCROLL_TYPE.FAR || scrollTypeDepth == SCROLL_TYPE.NEAR)
            {
                SetScrollPosPer(SCROLL_DIR.BACK, scrollBarManager.GetScrollValue());
            }

            //タッチアップ時処理
            if (TouchManager.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP))
            {
                // Releasing the knob settles like releasing a touch drag: on an anchor when
                // anchors exist, otherwise back inside the exact range.
                scrollObjPosBuf = scrollObj.transform.localPosition;

                //オートスクロールの固定位置があった場合
                if (autoScrollAnchor.Length > 0)
                {
                    //掴んだアンカー位置付近なら即時停止
                    if (Mathf.Abs(scrollObj.transform.localPosition.x - autoScrollAnchor[nowAnchorNo].x) <= autoScrollNeedLength)
                    {
                        // Stops on the nearest anchor when the x distance is within
                        // autoScrollNeedLength.
                        ForcingMove(nowAnchorNo);
                    }
                    //アンカー位置よりも前の場合
                    else if (scrollObj.transform.localPosition.x < autoScrollAnchor[nowAnchorNo].x)
                    {
                        // Steps to the next index, clamped to the last one; e.g. anchors at x 0,
                        // -100, -200 and x = -130: nearest is 1, 30 exceeds 10, and -130 < -100,
                        // so the target is index 2.
                        ForcingMove(Mathf.Max(0, Mathf.Min(nowAnchorNo + 1, autoScrollAnchor.Length - 1)));
                    }
                    else
                    {
                        // Otherwise steps to the previous index, clamped to 0.
                        ForcingMove(Mathf.Min(autoScrollAnchor.Length - 1, Mathf.Max(nowAnchorNo - 1, 0)));
                    }
                }
                else
                {
                    //最終的に止まるであろう場所に補正を書ける
                    autoScrollPos = CheckScrollArea(false);

                    // Without anchors, eases to the current position clamped exactly into range,
                    // which undoes any overscroll.
                    SetState(StateAutoScroll, 0, false);
                }
            }
            else if (TouchManager.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.MOVE))
            {
                scrollObjPosBuf = scrollObj.transform.localPosition;
            }
        }

        // Only the transition into a grab records the anchor; letting go leaves anchorNoWhenTouch
        // unchanged.
        if(isTouchScrollBarKnob != scrollBarManager.GetIsKnobTouch())
        {
            if(scrollBarManager.GetIsKnobTouch())
            {
                anchorNoWhenTouch = nowAnchorNo;
            }
        }


        //スクロールボタンをタッチしているか
        isTouchScrollBarKnob = scrollBarManager.GetIsKnobTouch();
    }


    /// <summary>
    /// スクロール処理
    /// </summary>
    private void ScrollOperation()
    {
        // Touch-down anywhere records the start of a possible drag, even outside the touch
        // rectangle.
        if( TouchManager.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN))
        {
            touchDownObjPos = scrollObj.transform.localPosition;
            anchorNoWhenTouch = nowAnchorNo;

            //スクロールするためのエリアをタッチしているか
            if (!isTouch)
            {
                //スクロールエリアと画面のの位置関係を調整
                scrollTouchAreaCenterBuf.x = transform.position.x + scrollTourchArea.right - (scrollTourchArea.right - scrollTourchArea.left) * 0.5f;
                // The center is the transform position plus the midpoint of the edges, e.g. left
                // -50 and right 50 put the x center on transform.position.x; the size is right
                // minus left by top minus bottom, with zero depth.
                scrollTouchAreaCenterBuf.y = transform.position.y + scrollTourchArea.top - (scrollTourchArea.top - scrollTourchArea.bottom) * 0.5f;
                scrollTouchAreaCenterBuf.z = transform.position.z;
                scrollTouchAreaSizeBuf.x = scrollTourchArea.right - scrollTourchArea.left;
                scrollTouchAreaSizeBuf.y = scrollTourchArea.top - scrollTourchArea.bottom;
                scrollTouchAreaSizeBuf.z = 0;
                //スクロールエリアないをタッチした場合
                if (TouchManager.Instance.CheckTouchInArea(scrollTouchAreaCenterBuf, scrollTouchAreaSizeBuf))
                {
                    isTouch = true;
                }
            }
        }

        //タッチアップで、スクロールするためのエリアのタッチフラグを無効
        if (TouchManager.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP))
        {
            // Touch-up ends the drag even when it started outside the area.
            isTouch = false;
        }
        else if (TouchManager.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.MOVE))
        {
            if (isTouch)
            {
                if(!isScroll)
                {
                    //一定量以上ドラッグしているならスクロールしていると判定
                    if (TouchManager.Instance.MoveVec2Length().x >= effectiveNeedLength.x && TouchManager.Instance.MoveVec2Length().y >= effectiveNeedLength.y)
                    {
                        // Momentum only starts past this threshold, so taps inside the area do not
                        // scroll.
                        isScroll = true;
                        scrollObjPosBuf = scrollObj.transform.localPosition;
                    }
                }
            }
        }

        //スクロール停止
        if (TouchManager.Instance.CheckTouchUp() && autoScrollAnchor.Length > 0)
        {
            // With anchors, a release drops all momentum, so the snap below runs in the same frame
            // with a speed of 0.
            isAutoScroll = true;
            accele *= 0;
        }

        //加速度絡みの処理
        if (isTouch && isScroll)
        {
            // The pointer delta replaces accele on each active axis; DOWN, RIGHT and NEAR flip the
            // sign, and the depth axis follows vertical pointer motion.
            if (scrollTypeVertical == SCROLL_TYPE.UP)
            {
                accele.y = TouchManager.Instance.GetMouseDeltaPos().y;
            }
            else if (scrollTypeVertical == SCROLL_TYPE.DOWN)
            {
                accele.y = -TouchManager.Instance.GetMouseDeltaPos().y;
            }

            if (scrollTypeHorizon == SCROLL_TYPE.LEFT)
            {
                accele.x = TouchManager.Instance.GetMouseDeltaPos().x;
            }
            else if (scrollTypeHorizon == SCROLL_TYPE.RIGHT)
            {
                accele.x = -TouchManager.Instance.GetMouseDeltaPos().x;
            }

            if (scrollTypeDepth == SCROLL_TYPE.FAR)
            {
                accele.z = TouchManager.Instance.GetMouseDeltaPos().y;
            }
            else if (scrollTypeDepth == SCROLL_TYPE.NEAR)
            {
                accele.z = -TouchManager.Instance.GetMouseDeltaPos().y;
            }
        }

        //加速度を減らしていく
        accele *= 0.9f;
        //移動量加算
        scrollObj.transform.Translate(accele);

        //移動可能範囲内でのみ移動させる
        scrollObj.transform.localPosition = CheckScrollArea(true);


        //範囲外になっている場合、加速度を強制的に0に
        if (IsOutScrollArea())
        {
            // Reaching or passing either end kills momentum, so a flick cannot keep pushing into
            // the overscroll margin.
            accele *= 0;
        }


        //スクロールしていてタッチしていない場合
        if (!isTouch && isScroll)
        {
            // After release, accele shrinks by 0.9 per frame, e.g. 40 becomes 36, then 32.4, until
            // it falls to the threshold that starts settling.
            if (isAutoScroll)
            {
                //スクロール速度がstartAutoScrollSpeed以下なら
                if (TouchManager.Instance.Length(new Vector3(0,0,0),accele) <= startAutoScrollSpeed)
                {
                    //掴んだアンカー位置付近なら即時停止
                    if (Mathf.Abs(scrollObj.transform.localPosition.x - autoScrollAnchor[nowAnchorNo].x) <= autoScrollNeedLength ||
                        nowAnchorNo != anchorNoWhenTouch)
                    {
                        // Snaps to the nearest anchor when close on x, or when the drag has
                        // already reached a different anchor than the one touched.
                        ForcingMove(nowAnchorNo);
                    }
                    //アンカー位置よりも前の場合
                    else if (scrollObj.transform.localPosition.x < autoScrollAnchor[nowAnchorNo].x)
                    {
                        // Same stepping rule as knob release: a position below the nearest
                        // anchor's x moves on to the next index.
                        ForcingMove(Mathf.Max(0, Mathf.Min(nowAnchorNo + 1, autoScrollAnchor.Length - 1)));
                    }
                    else
                    {
                        ForcingMove(Mathf.Min(autoScrollAnchor.Length - 1, Mathf.Max(nowAnchorNo - 1, 0)));
                    }
                }
            }
            else
            {
                //スクロール速度が一定以下なら
                if (TouchManager.Instance.Length(new Vector3(0, 0, 0), accele) <= startAutoScrollSpeed * 0.1f)
                {
                    //最終的に止まるであろう場所に補正を書ける
                    autoScrollPos = CheckScrollArea(false);

                    // Free scrolling settles once speed is at most 3, easing back inside the exact
                    // range.
                    SetState(StateAutoScroll, 0, false);
                }
            }
        }
    }


    //オート移動状態
    public void StateAutoScroll()
    {
        // Keeps the target component of each active axis and pins the other components to the
        // current position.
        if (scrollTypeVertical == SCROLL_TYPE.UP || scrollTypeVertical == SCROLL_TYPE.DOWN)
        {
            //現在座標が移動先になる
            autoScrollPos.x = scrollObj.transform.localPosition.x;
            autoScrollPos.z = scrollObj.transform.localPosition.z;
        }

        if (scrollTypeHorizon == SCROLL_TYPE.LEFT || scrollTypeHorizon == SCROLL_TYPE.RIGHT)
        {
            //現在座標が移動先になる
            autoScrollPos.y = scrollObj.transform.localPosition.y;
            autoScrollPos.z = scrollObj.transform.localPosition.z;
        }

        if (scrollTypeDepth == SCROLL_TYPE.FAR || scrollTypeDepth == SCROLL_TYPE.NEAR)
        {
            //現在座標が移動先になる
            autoScrollPos.x = scrollObj.transform.localPosition.x;
            autoScrollPos.y = scrollObj.transform.localPosition.y;
        }

        //移動させて
        scrollObj.transform.localPosition += (autoScrollPos - scrollObj.transform.localPosition) * autoScrollSpeed * DELTA_TIME;

        //移動終了
        if (TouchManager.Instance.Length(scrollObj.transform.localPosition, autoScrollPos) <= stopAutoScrollLength)
        {
            // Ends with an exact snap, returns to StateScrollCheck and clears the drag state. E.g.
            // with autoScrollSpeed 10 and a frame time of 1/60, each frame covers a sixth of the
            // gap, so 120 becomes 100, then about 83, until within 1.
            scrollObj.transform.localPosition = autoScrollPos;
            isAutoScroll = false;

            SetState(StateScrollCheck, 0, false);

            isScroll = false;
            accele *= 0;
        }
    }




    /// <summary>
    /// スクロール範囲外かどうかを調べるフラグ
    /// </summary>
    private bool IsOutScrollArea()
    {
        // Rebuilds isOver from scratch; only ScrollOperation calls this, so the flags keep their
        // last value during StateAutoScroll.
        isOver = 0;

        TouchManager.Instance.mCalcVector3 = scrollObj.transform.localPosition;

        // Comparisons are inclusive, so resting exactly at the start or end also sets a bit.
        // Reaching the end sets the opposite direction's bit, and sitting at or behind the start
        // sets the axis's own bit; for UP, y at or above the end gives DOWN and y at or below the
        // start gives UP.
        if (scrollTypeVertical == SCROLL_TYPE.UP)
        {
            if (scrollObj.transform.localPosition.y >= GetEndAnchorLocalPos().y)
            {
                isOver |= (int)SCROLL_TYPE.DOWN;
            }
            else if (scrollObj.transform.localPosition.y <= startPos.y)
            {
                isOver |= (int)SCROLL_TYPE.UP;
            }
        }
        else if (scrollTypeVertical == SCROLL_TYPE.DOWN)
        {
            if (scrollObj.transform.localPosition.y <= GetEndAnchorLocalPos().y)
            {
                isOver |= (int)SCROLL_TYPE.UP;
            }
            else if (scrollObj.transform.localPosition.y >= startPos.y)
            {
                isOver |= (int)SCROLL_TYPE.DOWN;
            }
        }


        if (scrollTypeHorizon == SCROLL_TYPE.LEFT)
        {
            if (scrollObj.transform.localPosition.x <= GetEndAnchorLocalPos().x)
            {
                isOver |= (int)SCROLL_TYPE.RIGHT;
            }
            else if (scrollObj.transform.localPosition.x >= startPos.x)
            {
                isOver |= (int)SCROLL_TYPE.LEFT;
            }
        }
        else if (scrollTypeHorizon == SCROLL_TYPE.RIGHT)
        {
            if (scrollObj.transform.localPosition.x >= GetEndAnchorLocalPos().x)
            {
                isOver |= (int)SCROLL_TYPE.LEFT;
            }
            else if (scrollObj.transform.localPosition.x <= startPos.x)
            {
                isOver |= (int)SCROLL_TYPE.RIGHT;
            }
        }


        if (scrollTypeDepth == SCROLL_TYPE.FAR)
        {
            if (scrollObj.transform.localPosition.z >= GetEndAnchorLocalPos().z)
            {
                isOver |= (int)SCROLL_TYPE.NEAR;
            }
            else if (scrollObj.transform.localPosition.z <= startPos.z)
            {
                isOver |= (int)SCROLL_TYPE.FAR;
            }
        }
        else if (scrollTypeDepth == SCROLL_TYPE.NEAR)
        {
            if (scrollObj.transform.localPosition.z <= GetEndAnchorLocalPos().z)
            {
                isOver |= (int)SCROLL_TYPE.FAR;
            }
            else if (scrollObj.transform.localPosition.z >= startPos.z)
            {
                isOver |= (int)SCROLL_TYPE.NEAR;
            }
        }

        return (isOver != 0);
    }

    /// <summary>
    /// スクロールの表示範囲だけに切り抜きします
    /// </summary>
    private Vector3 CheckScrollArea(bool _overFlg = false)
    {
        // Clamps the object's current local position.
        return CheckScrollArea(scrollObj.transform.localPosition, _overFlg);
    }

    /// <summary>
    /// スクロールの表示範囲だけに切り抜きします
    /// pos座標を切り抜きます
    /// </summary>
    private Vector3 CheckScrollArea(Vector3 _pos, bool _overFlg = false)
    {
        //オーバー長さ長　= オーバー時の判定が柔軟になる
        //オーバー長さ短なら　= 終点でオーバー判定取りにくい
        if (_overFlg)
        {
            // With true, the range is widened by scrollOverLength on both ends; with false it is
            // exact.
            scrollOverLengthTemp = scrollOverLength;
        }
        else
        {
            scrollOverLengthTemp.x = 0;
            scrollOverLengthTemp.y = 0;
            scrollOverLengthTemp.z = 0;
        }

        // Works in TouchManager.Instance.mCalcVector3 and returns it by value, since Vector3 is a
        // struct.
        TouchManager.Instance.mCalcVector3 = _pos;
        // For UP the end is the upper bound; e.g. start y 0, end y 400, margin 10: y 420 becomes
        // 410 and y -30 becomes -10, or 400 and 0 without the margin.
        if (scrollTypeVertical == SCROLL_TYPE.UP)
        {
            if (TouchManager.Instance.mCalcVector3.y > GetEndAnchorLocalPos().y + scrollOverLengthTemp.y)
            {
                TouchManager.Instance.mCalcVector3.y = GetEndAnchorLocalPos().y + scrollOverLengthTemp.y;
            }
            else if(TouchManager.Instance.mCalcVector3.y < startPos.y - scrollOverLengthTemp.y)
            {
                TouchManager.Instance.mCalcVector3.y = startPos.y - scrollOverLengthTemp.y;
            }
        }
        else if (scrollTypeVertical == SCROLL_TYPE.DOWN)
        {
            if (TouchManager.Instance.mCalcVector3.y < GetEndAnchorLocalPos().y - scrollOverLengthTemp.y)
            {
                TouchManager.Instance.mCalcVector3.y = GetEndAnchorLocalPos().y - scrollOverLengthTemp.y;
            }
            else if (TouchManager.Instance.mCalcVector3.y > startPos.y + scrollOverLengthTemp.y)
            {
                TouchManager.Instance.mCalcVector3.y = startPos.y + scrollOverLengthTemp.y;
            }
        }

        // For LEFT the end is the lower bound; e.g. start x 0, end x -500, margin 10: x -520
        // becomes -510 and x 15 becomes 10.
        if (scrollTypeHorizon == SCROLL_TYPE.LEFT)
        {
            if (TouchManager.Instance.mCalcVector3.x < GetEndAnchorLocalPos().x - scrollOverLengthTemp.x)
            {
                TouchManager.Instance.mCalcVector3.x = GetEndAnchorLocalPos().x - scrollOverLengthTemp.x;
            }
            else if (TouchManager.Instance.mCalcVector3.x > startPos.x + scrollOverLengthTemp.x)
            {
                TouchManager.Instance.mCalcVector3.x = startPos.x + scrollOverLengthTemp.x;
            }
        }
        else if (scrollTypeHorizon == SCROLL_TYPE.RIGHT)
        {
            if (TouchManager.Instance.mCalcVector3.x > GetEndAnchorLocalPos().x + scrollOverLengthTemp.x)
            {
                TouchManager.Instance.mCalcVector3.x = GetEndAnchorLocalPos().x + scrollOverLengthTemp.x;
            }
            else if (TouchManager.Instance.mCalcVector3.x < startPos.x - scrollOverLengthTemp.x)
            {
                TouchManager.Instance.mCalcVector3.x = startPos.x - scrollOverLengthTemp.x;
            }
        }

        if (scrollTypeDepth == SCROLL_TYPE.FAR)
        {
            if (TouchManager.Instance.mCalcVector3.z > GetEndAnchorLocalPos().z + scrollOverLengthTemp.z)
            {
                TouchManager.Instance.mCalcVector3.z = GetEndAnchorLocalPos().z + scrollOverLengthTemp.z;
            }
            else if (TouchManager.Instance.mCalcVector3.z < startPos.z - scrollOverLengthTemp.z)
            {
                TouchManager.Instance.mCalcVector3.z = startPos.z - scrollOverLengthTemp.z;
            }
        }
        else if (scrollTypeDepth == SCROLL_TYPE.NEAR)
        {
            if (TouchManager.Instance.mCalcVector3.z < GetEndAnchorLocalPos().z - scrollOverLengthTemp.z)
            {
                TouchManager.Instance.mCalcVector3.z = GetEndAnchorLocalPos().z - scrollOverLengthTemp.z;
            }
            else if (TouchManager.Instance.mCalcVector3.z > startPos.z + scrollOverLengthTemp.z)
            {
                TouchManager.Instance.mCalcVector3.z = startPos.z + scrollOverLengthTemp.z;
            }
        }

        return TouchManager.Instance.mCalcVector3;
    }


    /// <summary>
    /// スクロールの固定位置をセットするための補助関数
    /// </summary>
    /// <param name="_checkObj"></param>
    public void SetAutoScrollAnchor(Transform[] _checkObj)
    {
        // Copies the local positions and resizes the buffer with them so CheckNowScrollAnchorNo
        // indexes both alike; endPos and maxScrollLength keep their current values.
        autoScrollAnchor = new Vector3[_checkObj.Length];
        autoScrollAnchorBuf = new Vector3[autoScrollAnchor.Length];
        for (int i = 0; i < autoScrollAnchor.Length; i++)
        {
            autoScrollAnchor[i] = _checkObj[i].transform.localPosition;
        }
    }
    /// <summary>
    /// スクロールの固定位置をセットするための補助関数
    /// </summary>
    /// <param name="_checkPos"></param>
    public void SetAutoScrollAnchor(Vector3[] _checkPos)
    {
        autoScrollAnchor = new Vector3[_checkPos.Length];
        autoScrollAnchorBuf = new Vector3[autoScrollAnchor.Length];
        for (int i = 0; i < autoScrollAnchor.Length; i++)
        {
            autoScrollAnchor[i] = _checkPos[i];
        }
    }
    /// <summary>
    /// _checkPos must hold at least _num entries; only the first _num are used.
    /// </summary>
    public void SetAutoScrollAnchor(Vector3[] _checkPos,int _num)
    {
        autoScrollAnchor = new Vector3[_num];
        autoScrollAnchorBuf = new Vector3[_num];
        for (int i = 0; i < autoScrollAnchor.Length; i++)
        {
            autoScrollAnchor[i] = _checkPos[i];
        }
    }


    /// <summary>
    /// 現在位置から近いアンカーを取得
    /// </summary>
    private int CheckNowScrollAnchorNo()
    {
        //自スクロール方向以外を無視した配列に入れ替える
        for (int i = 0; i < autoScrollAnchor.Length; i++)
        {
            // Anchors are local positions, the same ones used as move targets.
            autoScrollAnchorBuf[i] = autoScrollAnchor[i];

            // Inactive axes take the current position's value, so distances count only along the
            // scrolled axes.
            if (scrollTypeVertical == SCROLL_TYPE.NONE)
            {
                autoScrollAnchorBuf[i].y = scrollObj.transform.localPosition.y;
            }
            if (scrollTypeHorizon == SCROLL_TYPE.NONE)
            {
                autoScrollAnchorBuf[i].x = scrollObj.transform.localPosition.x;
            }
            if (scrollTypeDepth == SCROLL_TYPE.NONE)
            {
                autoScrollAnchorBuf[i].z = scrollObj.transform.localPosition.z;
            }
        }

        nowAnchorNoTemp = nowAnchorNo;

        //距離を最大距離にセットして
        autoScrollAnchorDistance = maxScrollLength.magnitude;
        // Starts at the full range length, so anchors farther away are ignored and the previous
        // index is kept, as with an empty array; ties go to the later index through <=. E.g. x
        // -130 with anchors at 0, -100, -200 gives distances 130, 30, 70 and index 1.
        for (int i = 0; i < autoScrollAnchor.Length; i++)
        {
            if ((autoScrollAnchorBuf[i] - scrollObj.transform.localPosition).magnitude <= autoScrollAnchorDistance)
            {
                autoScrollAnchorDistance = (autoScrollAnchorBuf[i] - scrollObj.transform.localPosition).magnitude;
                nowAnchorNoTemp = i;
            }
        }

        return nowAnchorNoTemp;
    }

    /// <summary>
    /// 外部からスクロール割合を取得
    /// </summary>
    public float GetNowScrollPer(SCROLL_DIR _dir, SCROLL_TYPE _type)
    {
        // Signed fraction of travel from the start, not clamped: LEFT with start x 0 and range 500
        // gives 0.5 at x -250 and -0.02 at x 10, inside the overscroll margin. Any type other than
        // LEFT, UP or FAR uses the opposite sign on its axis.
        switch(_dir)
        {
            case SCROLL_DIR.HORIZONTAL:
                if(_type == SCROLL_TYPE.LEFT)
                {
                    return (startPos.x - scrollObj.transform.localPosition.x) / (maxScrollLength.x == 0 ? 1 : maxScrollLength.x);
                }
                else
                {
                    return (scrollObj.transform.localPosition.x - startPos.x) / (maxScrollLength.x == 0 ? 1 : maxScrollLength.x);
                }
            case SCROLL_DIR.VERTIVAL:
                if (_type == SCROLL_TYPE.UP)
                {
                    return (scrollObj.transform.localPosition.y - startPos.y) / (maxScrollLength.y == 0 ? 1 : maxScrollLength.y);
                }
                else
                {
                    return (startPos.y - scrollObj.transform.localPosition.y) / (maxScrollLength.y == 0 ? 1 : maxScrollLength.y);
                }
            case SCROLL_DIR.BACK:
                if (_type == SCROLL_TYPE.FAR)
                {
                    return (scrollObj.transform.localPosition.z - startPos.z) / (maxScrollLength.z == 0 ? 1 : maxScrollLength.z);
                }
                else
                {
                    return (startPos.z - scrollObj.transform.localPosition.z) / (maxScrollLength.z == 0 ? 1 : maxScrollLength.z);
                }
        }

        // Reached only for a _dir outside the three values.
        return 0;
    }

    /// <summary>
    /// 外部からスクロールの位置を強制移動させる
    /// </summary>
    public void SetScrollPosPer(SCROLL_DIR _dir,float _percent)
    {
        // Inverse of GetNowScrollPer without clamping, applied only when the axis's configured
        // type matches; e.g. LEFT, start x 0, range 500 and 0.5 set x to -250.
        switch (_dir)
        {
            case SCROLL_DIR.HORIZONTAL:
                if (scrollTypeHorizon == SCROLL_TYPE.LEFT)
                {
                    scrollObj.transform.SetLocalPositionX(startPos.x - (maxScrollLength.x * _percent));
                }
                else if (scrollTypeHorizon == SCROLL_TYPE.RIGHT)
                {
                    scrollObj.transform.SetLocalPositionX(startPos.x + (maxScrollLength.x * _percent));
                }
                break;
            case SCROLL_DIR.VERTIVAL:
                if (scrollTypeVertical == SCROLL_TYPE.UP)
                {
                    scrollObj.transform.SetLocalPositionY(startPos.y + (maxScrollLength.y * _percent));
                }
                else if (scrollTypeVertical == SCROLL_TYPE.DOWN)
                {
                    scrollObj.transform.SetLocalPositionY(startPos.y - (maxScrollLength.y * _percent));
                }
                break;
            case SCROLL_DIR.BACK:
                if (scrollTypeDepth == SCROLL_TYPE.FAR)
                {
                    scrollObj.transform.SetLocalPositionZ(startPos.z + (maxScrollLength.z * _percent));
                }
                else if (scrollTypeDepth == SCROLL_TYPE.NEAR)
                {
                    scrollObj.transform.SetLocalPositionZ(startPos.z - (maxScrollLength.z * _percent));
                }
                break;
        }
    }


    /// <summary>
    /// 強制的に移動要求するための処理 指定座標
    /// </summary>
    public void ForcingMove(Vector3 _pos)
    {
        // No range clamp here, unlike MovePos; StateAutoScroll still pins the components of the
        // axes that do not scroll.
        autoScrollPos.Set(_pos.x, _pos.y, _pos.z);
        SetState(StateAutoScroll, 0, false);
    }
    /// <summary>
    /// 強制的に移動要求するための処理 指定座標
    /// </summary>
    public void ForcingMove(float _x, float _y, float _z)
    {
        autoScrollPos.x = _x;
        autoScrollPos.y = _y;
        autoScrollPos.z = _z;
        SetState(StateAutoScroll, 0, false);
    }
    /// <summary>
    /// 強制的に移動要求するための処理 指定アンカーに移動
    /// </summary>
    public void ForcingMove(int _anchorNo)
    {
        // Out-of-range indices are logged, then clamped to the nearest valid one, e.g. 7 with four
        // anchors goes to 3. Needs at least one anchor: with none, the clamp gives -1 and the
        // array access throws.
        if (_anchorNo < 0 || _anchorNo >= autoScrollAnchor.Length)
        {
            Debug.Log("アンカーがありません");
        }

        _anchorNo = Mathf.Min(Mathf.Max(_anchorNo, 0), autoScrollAnchor.Length - 1);
        autoScrollPos = autoScrollAnchor[_anchorNo];
        SetState(StateAutoScroll, 0, false);
    }

    /// <summary>
    /// 強制的に移動するための処理 指定座標
    /// </summary>
    public void MovePos(Vector3 _pos)
    {
        // Clamps with no overscroll margin before easing there.
        autoScrollPos = _pos;
        //最終的に止まるであろう場所に補正を書ける
        autoScrollPos = CheckScrollArea(autoScrollPos);
        SetState(StateAutoScroll, 0, false);
    }
    /// <summary>
    /// 強制的に移動するための処理 指定座標
    /// </summary>
    public void MovePos(float _x, float _y, float _z)
    {
        // Sets the clamped position at once and also stores it in autoScrollPos, so an auto scroll
        // already running finishes at the same spot.
        autoScrollPos.x = _x;
        autoScrollPos.y = _y;
        autoScrollPos.z = _z;

        //最終的に止まるであろう場所に補正を書ける
        autoScrollPos = CheckScrollArea(autoScrollPos);

        //座標を直に指定
        scrollObj.transform.localPosition = autoScrollPos;
    }
    /// <summary>
    /// 強制的に移動するための処理 始点に直に移動
    /// </summary>
    public void MovePos() { MovePos(startPos.x, startPos.y, startPos.z); }
    /// <summary>
    /// 強制的に移動するための処理 指定アンカーに直に移動
    /// </summary>
    public void MovePos(int _anchorNo)
    {
        // Index handling matches ForcingMove(int), but the anchor is placed directly, with no
        // clamp into the scroll range.
        if (_anchorNo < 0 || _anchorNo >= autoScrollAnchor.Length)
        {
            Debug.Log("アンカーがありません");
        }

        _anchorNo = Mathf.Min(Mathf.Max(_anchorNo, 0), autoScrollAnchor.Length - 1);
        autoScrollPos = autoScrollAnchor[_anchorNo];

        //座標を直に指定
        scrollObj.transform.localPosition = autoScrollPos;
    }



    /// <summary>
    /// スクロールの無効化
    /// </summary>
    public void SetDisableFlg(bool _flg)
    {
        isDisable = _flg;
    }

    /// <summary>
    /// Static, so it pauses input on every ScrollManager at once, on top of each instance's own
    /// flag.
    /// </summary>
    public static void SetAllDisableFlg(bool _flg)
    {
        isAllDisable = _flg;
    }

    /// <summary>
    /// スクロール中かどうか
    /// </summary>
    public bool IsScrollFlg()
    {
        return isScroll;
    }
    /// <summary>
    ///スクロールバーをドラッグ中か 
    /// </summary>
    public bool IsTouchScrollBarKnob()
    {
        return isTouchScrollBarKnob;
    }

    /// <summary>
    /// ドラッグしているかどうか
    /// </summary>
    public bool IsScrollMove()
    {
        // Local distance since the last touch-down; 50 units or more counts as having dragged.
        return TouchManager.Instance.Length(touchDownObjPos, scrollObj.transform.localPosition) >= 50;
    }
    /// <summary>
    /// 表示範囲外にドラッグしている
    /// </summary>
    public bool IsOverScroll(SCROLL_TYPE _flg)
    {
        // _flg may hold one or more SCROLL_TYPE bits; NONE always gives false. Reflects the last
        // IsOutScrollArea call.
        return ((isOver & (int)_flg) != 0);
    }

    public int IsOverScrollFlg()
    {
        return isOver;
    }

    /// <summary>
    /// 現在位置にあるアンカー位置
    /// </summary>
    public int GetNowAnchorNo()
    {
        return nowAnchorNo;
    }

    public float GetScrollLength()
    {
        return TouchManager.Instance.Length(touchDownObjPos, scrollObj.transform.localPosition);
    }

    public void SetEndAnchorPos(Vector3 _localPos)
    {
        SetEndAnchorPos(_localPos.x, _localPos.y, _localPos.z);
    }

    /// <summary>
    /// With an endAnchor, the anchor is moved and endPos is read back from it; otherwise endPos is
    /// set directly. The knob is reset to 0 whatever the position, and Update sets it again on the
    /// next frame unless the knob is held.
    /// </summary>
    public void SetEndAnchorPos(float _localx,float _localy,float _localz = 0)
    {
        if (endAnchor != null)
        {
            endAnchor.transform.SetLocalPosition(_localx, _localy, _localz);
            endPos = endAnchor.transform.localPosition;
        }
        else
        {
            endPos.x = _localx;
            endPos.y = _localy;
            endPos.z = _localz;
        }

        maxScrollLength.x = Mathf.Abs(endPos.x - startPos.x);
        maxScrollLength.y = Mathf.Abs(endPos.y - startPos.y);
        maxScrollLength.z = Mathf.Abs(endPos.z - startPos.z);


        if (isScrollBar)
        {
            scrollBarManager.SetKnobValue(0);
        }
    }

    /// <summary>
    /// スクロールの終点アンカー座標を取得
    /// </summary>
    public Vector3 GetEndAnchorLocalPos()
    {
        // After Start this is the last anchor when anchors exist, which need not match endAnchor's
        // position.
        return endPos;
    }

    /// <summary>
    /// スクロールオブジェクトの座標を取得
    /// </summary>
    public Transform GetScrollObj()
    {
        return scrollObj.transform;
    }
    /// <summary>
    /// スクロールオブジェクトの親座標を取得
    /// </summary>
    public Transform GetScrollObjParent()
    {
        // Cached in Start, so a later reparenting is not reflected.
        return scrollObjParent;
    }

    /// <summary>
    /// スクロールオブジェクトのの親の現在座標を取得
    /// </summary>
    public Vector3 GetScrollObjRootPos()
    {
        // Needs scrollObj to have a parent; at the scene root the cached parent is null.
        return scrollObjParent.position;
    }


    /// <summary>
    /// 最初のスクロール位置設定
    /// </summary>
    private void SettingsScrollPos()
    {
    }

    /// <summary>
    /// タイムを絶対時間にする
    /// </summary>
    public void SetIsUnscaledDeltaTime(bool _isUnscale)
    {
        mIsUnscaledDeltaTime = _isUnscale;
    }

    /// <summary>
    /// スクロール終了時のコールバック
    /// </summary>
    public void SetScrollCompleteCallBack(System.Action _callBack)
    {
    }


    //デバッグモード時(ゲーム中には非アクティブ)にシーン内でギズモを表示
    void OnDrawGizmos()
    {
        //タッチ用のエリアを表示
        if (isShowTouchArea)
        {
            // Same box math as ScrollOperation, in the same buffers, which ScrollOperation
            // recomputes before each use.
            scrollTouchAreaCenterBuf.x = transform.position.x + scrollTourchArea.right - (scrollTourchArea.right - scrollTourchArea.left) * 0.5f;
            scrollTouchAreaCenterBuf.y = transform.position.y + scrollTourchArea.top - (scrollTourchArea.top - scrollTourchArea.bottom) * 0.5f;
            scrollTouchAreaCenterBuf.z = transform.position.z;
            scrollTouchAreaSizeBuf.x = scrollTourchArea.right - scrollTourchArea.left;
            scrollTouchAreaSizeBuf.y = scrollTourchArea.top - scrollTourchArea.bottom;
            scrollTouchAreaSizeBuf.z = 0;

            Gizmos.color = gizmosColor;
            Gizmos.DrawCube(scrollTouchAreaCenterBuf, scrollTouchAreaSizeBuf);

            Gizmos.color = gizmosWireColor;
            Gizmos.DrawWireCube(scrollTouchAreaCenterBuf, scrollTouchAreaSizeBuf);
        }

        //スクロールの終端を表示
        if (isShowScrollEndPos)
        {
            if (endAnchor != null)
            {
                Gizmos.DrawSphere(endAnchor.transform.position, 10.0f);
            }
            else if (scrollObj != null)
            {
                // Without endAnchor, endPos is a local position added as an offset to scrollObj's
                // world position; each sphere has radius 10.
                Gizmos.DrawSphere(scrollObj.transform.position + endPos, 10.0f);
            }
            else
            {
                Gizmos.DrawSphere(transform.position + endPos, 10.0f);
            }
        }
    }
}
