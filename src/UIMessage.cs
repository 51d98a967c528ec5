/*
 * Runs three message channels on one panel, all paused while the panel's alpha is 0. Centre popups
 * are queued in two string queues, own messages first, and shown one at a time through six
 * rotating MCenterMsgData slots, with a gap that shrinks as the backlog grows. Top banner messages
 * are kept sorted by type then arrival and run through a state machine: drop down, stay, rotate to
 * the next text, and rise when none remain, with tween end callbacks moving it between states.
 * Scrolling comment lines come from a pool of MDanMU objects on random lanes, and Fighting plays a
 * short effect showing a warrior's fighting value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UIMessage : UIController
{
    // ----------------------------------------- Data -------------------------------------------
    // 数据
    public enum ETopMsgState : int
    {
        Idle = 0,
        Down = 1,
        Stay = 2,
        Rotation = 3,
        Up = 4
    }
    /// <summary>
    /// Backing value for m_TopMsgState; writing it through the property also starts the matching
    /// tween.
    /// </summary>
    ETopMsgState TopMsgState = 0;

    // 界面
    [SerializeField]
    private UIPanel m_Panel;

    /// <summary>
    /// Serial counter passed by ref into each TopMsgData, which increments it so every message gets
    /// a distinct arrival number.
    /// </summary>
    int m_SerialNum = 0;

    /// <summary>
    /// Base gap in seconds between two centre popups, scaled by m_CenterMsgSpeed.
    /// </summary>
    private const float DistanceTime = 0.55f;

    // 顶端
    [SerializeField]
    private UILabel m_Label_TopMsg;
    [SerializeField]
    private UISprite m_Sprite_TopMsg;

    // 数据
    public enum ETopMsgType : int
    {
        System = 0,
        LuckyBag_Self = 1,
        LuckyBag_Other = 2,
        Achievement_Self = 3,
        Achievement_Other = 4,
        Mission_Self = 5,
        Mission_Other = 6,
        /// <summary>
        /// Implicitly 7, and Other is 8.
        /// </summary>
        Mine,
        Other,
    }
    public class TopMsgData
    {
        public ETopMsgType m_Type;
        public int m_ID;
        public string m_Str;
        public float m_RotationTime;
        public TopMsgData(ETopMsgType iType, string iStr, ref int iIndex)
        {
            m_Type = iType;
            // Type takes the ten-thousands place and arrival the rest, so sorting by ID orders by
            // type first: a System message with serial 7 gets ID 7 and sorts before a Mission_Self
            // message with serial 3, which gets ID 50003.
            m_ID = 10000 * (int)iType + iIndex;
            m_Str = iStr;

            switch (iType)
            {
                case ETopMsgType.System:
                    {
                        m_RotationTime = 3f;
                    }
                    break;
                case ETopMsgType.LuckyBag_Self:
                    {
                        m_RotationTime = 3f;
                    }
                    break;
                case ETopMsgType.LuckyBag_Other:
                    {
                        m_RotationTime = 2;
                    }
                    break;
                case ETopMsgType.Achievement_Self:
                    {
                        m_RotationTime = 2f;
                    }
                    break;
                case ETopMsgType.Achievement_Other:
                    {
                        m_RotationTime = 3f;
                    }
                    break;
                case ETopMsgType.Mission_Self:
                    {
                        m_RotationTime = 1;
                    }
                    break;
                case ETopMsgType.Mission_Other:
                    {
                        m_RotationTime = 1f;
                    }
                    break;
                default:
                    {
                        m_RotationTime = 1f;
                    }
                    break;
            }
            // Advances the caller's counter, which is why it is passed by ref.
            iIndex++;
        }
    }
    public class TopMsgDataComparer : IComparer<TopMsgData>
    {
        public TopMsgDataComparer() { }

        /// <summary>
        /// A null item sorts before any non-null one; otherwise the lower m_ID comes first.
        /// </summary>
        public int Compare(TopMsgData iX, TopMsgData iY)
        {
            if (iX == null)
            {
                if (iY == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (iY == null)
                {

                    return 1;
                }
                else
                {
                    if (iX.m_ID < iY.m_ID)
                    {

                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }
    }

    TopMsgDataComparer m_Comparer = new TopMsgDataComparer();
    /// <summary>
    /// Pending top messages, re-sorted after each add so index 0 is always the next to show.
    /// </summary>
    List<TopMsgData> m_TopMsgList = new List<TopMsgData>();

    /// <summary>
    /// Tells TweenPostionEnd_TopMsg that the position tween just finished rising, not dropping, so
    /// it returns to Idle instead of Stay.
    /// </summary>
    bool m_IsTopMsgEnd = false;
    public TweenPosition m_TPTopMsg;
    public TweenRotation m_TRTopMsg;

    /// <summary>
    /// Seconds the banner stays before switching text or rising: 5 for System messages and 2 for
    /// the rest, set when a message is taken.
    /// </summary>
    float StayTime = 2;
    float m_ComeUpTime = 0;
    /// <summary>
    /// Current gap between centre popups, recomputed each time one is shown.
    /// </summary>
    float m_CurDistanceTime = DistanceTime;

    // 中心
    [SerializeField]
    private MCenterMsgData m_CenterMsgTmp;

    /// <summary>
    /// Replaced by 6 in OnLoadComplete, which also fills m_CenterMsgAy with that many slots.
    /// </summary>
    byte MaxCenterMsgCount = 1;
    MCenterMsgData[] m_CenterMsgAy;

    Queue<string> m_CenterMsgQueue_Self = new Queue<string>();
    Queue<string> m_CenterMsgQueue_Other = new Queue<string>();
    /// <summary>
    /// True when the next centre popup may be shown; cleared on each show and set again after the
    /// gap elapses.
    /// </summary>
    bool m_IsCenterMsgReady = true;
    float m_CenterReadyTime = 0f;
    /// <summary>
    /// Counts popups shown since the queues last ran dry; picks the slot (modulo 6) and the depth
    /// step.
    /// </summary>
    int m_CenterMsgIndex = 0;

    /// <summary>
    /// Scales the popup gap by the total number waiting: up to 5 gives 1, 6 to 10 gives 0.75, 11 to
    /// 20 gives 0.5, more gives 0.1. With 8 waiting the gap is 0.55 × 0.75 = 0.4125 s.
    /// </summary>
    public float m_CenterMsgSpeed
    {
        get
        {
            int Count = m_CenterMsgQueue_Other.Count + m_CenterMsgQueue_Self.Count;
           if ( Count > 5 && Count <= 10) {
                return (0.75f);
            }else if (Count > 10 && Count <= 20){
                return (0.5f);
            }
            else if (Count > 20)
            {
                return (0.1f);
            }else{
                return (1);
            }
        }
    }
    #region fireWork
    public Transform m_Effects;
    #endregion
    #region DamMU
    public GameObject m_TmpDanMU;
    /// <summary>
    /// Incremented for each added comment and decremented as each finishes; also numbers new
    /// objects' names.
    /// </summary>
    public int m_UseSomkeCount = 0;
    public Transform m_DanMuGroup;
    /// <summary>
    /// Items in use are kept in start order, and TweenCallBack removes whichever item has
    /// finished.
    /// </summary>
    Queue<MDanMU> m_StackDanMuUse = new Queue<MDanMU>();
    /// <summary>
    /// Finished comment objects kept hidden for reuse, capped at 10 by TweenCallBack.
    /// </summary>
    Stack<MDanMU> m_StackDanMukFree = new Stack<MDanMU>();
    DateTime m_DanmuTime = DateTime.Now;
    /// <summary>
    /// Thirteen lane heights from 200 down to -280 in steps of 40.
    /// </summary>
    float[] m_Posy = new float[]{200,160,120,80,40,0,-40,-80,-120,-160,-200,-240,-280};

    #endregion
    ETopMsgState m_TopMsgState
    {
        get
        {
            return TopMsgState;
        }

        set
        {
            TopMsgState = value;
            // Each state starts its own animation; Idle only records the state.
            switch (TopMsgState)
            {
                case ETopMsgState.Idle:
                    {
                    }
                    break;
                case ETopMsgState.Down:
                    {
                        // The position tween is enabled before playing, as it may have been
                        // disabled when it last finished.
                        m_TPTopMsg.enabled = true;
                        m_TPTopMsg.Play();
                    }
                    break;
                case ETopMsgState.Stay:
                    {
                        // Restarts the stay timer whenever the banner settles, whether after
                        // dropping or after rotating.
                        m_ComeUpTime = 0;
                    }
                    break;
                case ETopMsgState.Rotation:
                    {
                        // Reset first so each text change plays the full rotation again.
                        m_TRTopMsg.ResetToBeginning();
                        m_TRTopMsg.Play();
                    }
                    break;
                case ETopMsgState.Up:
                    {
                        m_TPTopMsg.enabled = true;
                        // Reversing the same position tween moves the banner back the way it came
                        // down.
                        m_TPTopMsg.PlayReverse();
                    }
                    break;
            }
        }
    }

    // ------------------------------------------ Accessor ------------------------------------------

    public string SelfCenterStr
    {
        // Setting this property queues an own-message popup; there is no getter.
        set
        {
            ShowSelfCenterMessage(value);
        }
    }

    public string CenterStr
    {
        set
        {
            ShowCenterMessage(value);
        }
    }

    // ---------------------------------------- Unity lifecycle------------------------------------

    void Update()
    {
        // Nothing advances while the panel is fully transparent.
        if (m_Panel.alpha == 0)
        {
            return;
        }
        TopMgr();
    }

    void FixedUpdate()
    {
        // Centre popups and comments run on the fixed step, so they stop while the time scale is
        // 0.
        if (m_Panel.alpha == 0)
        {
            return;
        }
        CenterMgr();
        DanmuMsg();
    }
    // 生命周期
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

    }

    protected override void OnLoadComplete()
    {
        // 中心
        m_CenterMsgTmp.transform.localPosition = new Vector3(0,0, -700);
        // Six slots: the template itself at index 0 plus five clones.
        MaxCenterMsgCount = 6;
        m_CenterMsgAy = new MCenterMsgData[MaxCenterMsgCount];
        // Starts at 1 because slot 0 is the template, assigned after the loop; each clone copies
        // the template's position and starts hidden.
        for (int index = 1; index < MaxCenterMsgCount; index++)
        {
            m_CenterMsgAy[index] = (Instantiate(m_CenterMsgTmp.gameObject) as GameObject).GetComponent<MCenterMsgData>();

            gameObject.AddChild(m_CenterMsgAy[index].gameObject);
            m_CenterMsgAy[index].gameObject.LocalScale(Vector3.one);
            m_CenterMsgAy[index].transform.localPosition = new Vector3(m_CenterMsgTmp.transform.localPosition.x,
                                                                       m_CenterMsgTmp.transform.localPosition.y,
                                                                       m_CenterMsgTmp.transform.localPosition.z);
            m_CenterMsgAy[index].SetActive(false);
        }
        m_CenterMsgAy[0] = m_CenterMsgTmp;
        m_CenterMsgAy[0].SetActive(false);




        base.OnLoadComplete();
    }
    /// <summary>
    /// 自己的中心信息
    /// </summary>
    /// <param name="iStr"></param>
    void ShowSelfCenterMessage(string iStr)
    {
        // Opens this interface if needed so the queue gets drained by FixedUpdate.
        if (isVisible == false)
        {

            UIs.OpenUI<UIMessage>();
        }
        m_CenterMsgQueue_Self.Enqueue(iStr);
    }

    /// <summary>
    /// 别人的中心信息
    /// </summary>
    /// <param name="iStr"></param>
    void ShowCenterMessage(string iStr)
    {
        if (isVisible == false)
        {

            UIs.OpenUI<UIMessage>();
        }
        m_CenterMsgQueue_Other.Enqueue(iStr);
    }

    void CenterMgr()
    {
        // Own messages always drain before others; only one popup starts per call.
        if(m_IsCenterMsgReady)
        {
            if (m_CenterMsgQueue_Self.Count > 0)
            {
                ShowCenterMsg(ref m_CenterMsgQueue_Self);
            }
            else if (m_CenterMsgQueue_Other.Count > 0)
            {
                ShowCenterMsg(ref m_CenterMsgQueue_Other);
            }
            else
            {
                // 没得显示呢
            }
        }
        else
        {
            // Time.deltaTime inside FixedUpdate is the fixed step length.
            m_CenterReadyTime += Time.deltaTime;
            if(m_CenterReadyTime>= m_CurDistanceTime)
            {
                m_CenterReadyTime = 0;
                m_IsCenterMsgReady = true;
                // Resetting the index only when both queues are empty restarts slot rotation and
                // depths from the base once a burst ends.
                if(m_CenterMsgQueue_Self.Count==0&& m_CenterMsgQueue_Other.Count==0)
                {
                    // 队列中没有弹窗时，可以真重新开始
                    m_CenterMsgIndex = 0;
                } 
            }
        }
    }

    /// <summary>
    /// Takes one message from the given queue and shows it in the next slot; the queue must not be
    /// empty.
    /// </summary>
    void ShowCenterMsg(ref Queue<string> iQueue)
    {
        
        // The speed is read before Dequeue, so the backlog count includes the message being shown.
        m_CurDistanceTime = DistanceTime * m_CenterMsgSpeed;
        m_IsCenterMsgReady = false;
        // Slot rotates through the six popups; the unreduced index goes to Show for depth, so
        // index 7 uses slot 1 with label depth 26.
        m_CenterMsgAy[m_CenterMsgIndex% MaxCenterMsgCount].Show(iQueue.Dequeue(),m_CenterMsgIndex);
        m_CenterMsgIndex+=1;
    }

    public void TweenEnd_CenterMsg()
    {
        UITweener tween = UITweener.current;
        // Hides the parent of the finished tween's object, which is the popup that finished.
        tween.transform.parent.gameObject.SetActive(false);

        // With the time scale at 0 FixedUpdate does not run, so the gap is skipped and the next
        // popup is started directly.
        if (Time.timeScale == 0)
        {
            m_IsCenterMsgReady = true;
            CenterMgr();
        }
    }

    // 顶端
    public void ShowTopSysMessage(string iStr, ETopMsgType iType = ETopMsgType.System)
    {
        if (isVisible == false)
        {

            UIs.OpenUI<UIMessage>();
        }
        // The constructor increments m_SerialNum through the ref.
        m_TopMsgList.Add(new TopMsgData(iType, iStr, ref m_SerialNum));

        m_TopMsgList.Sort(m_Comparer);
    }

    /// <summary>
    /// Only Idle and Stay are handled here; Down, Rotation and Up wait for their tween callbacks to
    /// move the state on.
    /// </summary>
    void TopMgr()
    {
        if (m_TopMsgState == ETopMsgState.Idle)
        {
            if (m_TopMsgList.Count > 0)
            {
                // Setting Down starts the drop tween before the text is set, within the same
                // frame.
                m_TopMsgState = ETopMsgState.Down;
                m_Label_TopMsg.text = m_TopMsgList[0].m_Str;
                if (m_TopMsgList[0].m_Type == ETopMsgType.System)
                {
                    StayTime = 5f;
                }
                else
                {
                    StayTime = 2;
                }
                m_TopMsgList.RemoveAt(0);

                // The background is resized to the new text plus 30.
                m_Sprite_TopMsg.width = m_Label_TopMsg.width + 30;
            }
        }
        else if (m_TopMsgState == ETopMsgState.Stay)
        {
            // While the time scale is 0, unscaled time keeps the banner moving on.
            if (Time.timeScale == 0)
            {
                m_ComeUpTime += RealTime.deltaTime;
            }
            else
            {
                m_ComeUpTime += Time.deltaTime;
            }

            if (m_ComeUpTime >= StayTime)
            {
                m_ComeUpTime = 0;
                // Another message waiting means rotating to its text instead of rising; the
                // rotation callback then returns to Stay.
                if (m_TopMsgList.Count > 0)
                {
                    m_TopMsgState = ETopMsgState.Rotation;
                    m_Label_TopMsg.text = m_TopMsgList[0].m_Str;
                    if (m_TopMsgList[0].m_Type == ETopMsgType.System)
                    {
                        StayTime = 5f;
                    }
                    else
                    {
                        StayTime = 2f;
                    }

                    m_TopMsgList.RemoveAt(0);

                    m_Sprite_TopMsg.width = m_Label_TopMsg.width + 30;
                }
                else
                {
                    // Raising the end flag makes the rise's finish callback go to Idle.
                    m_TopMsgState = ETopMsgState.Up;
                    m_IsTopMsgEnd = true;
                }
            }

        }

    }

    public void TweenPostionEnd_TopMsg()
    {
        // One callback serves both the drop and the rise of the same position tween; the flag
        // tells them apart.
        if (m_IsTopMsgEnd)
        {
            m_TopMsgState = ETopMsgState.Idle;

            m_IsTopMsgEnd = false;

        }
        else
        {
            m_TopMsgState = ETopMsgState.Stay;

        }
    }

    public void TweenRotationEnd_TopMsg()
    {
        m_TopMsgState = ETopMsgState.Stay;
    }

    /// <summary>
    /// Only pending popups are dropped; any popup already on screen finishes its animation.
    /// </summary>
    public void ClearCenterMsg()
    {
        m_CenterMsgQueue_Self.Clear();
        m_CenterMsgQueue_Other.Clear();

    }

    public void ClearTopMsg()
    {
        m_TopMsgList.Clear();
    }
    void DanmuMsg()
    {
        // Counts down a shared interval; each time it hits zero it is reset to 1, so the check
        // runs about once a second.
        if (Singleton<MTenshaDanData>.Inst.m_BoradTime > 0)
        {
            Singleton<MTenshaDanData>.Inst.m_BoradTime -= Time.deltaTime;
            if (Singleton<MTenshaDanData>.Inst.m_BoradTime <= 0)
            {
                Singleton<MTenshaDanData>.Inst.m_BoradTime = 1;
                if (Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.Count == 0)
                {
                    return;
                }
                // With subtitles enabled, the saved comments are not handed on while CheckCanSave
                // returns true.
                if (Singleton<Setting>.Inst.ShowSubtitle)
                {
                    if (Singleton<MTenshaDanData>.Inst.CheckCanSave())
                    {
                        return;
                    }
                }
                // Passes a copy of the saved list as an array.
                Singleton<MTenshaDanData>.Inst.GiveMeDamMu(Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.ToArray());
            }
        }
    }

    public void AddDanMu(string iString)
    {
        TimeSpan iTime = DateTime.Now - m_DanmuTime;
        // After more than 9 seconds without a new comment, every in-use object is destroyed
        // instead of recycled.
        if (iTime.TotalSeconds > 9)
        {
            while (m_StackDanMuUse.Count > 0)
            {
                for (int i = 0; i < m_StackDanMuUse.Count; i++)
                {
                    Destroy(m_StackDanMuUse.Dequeue().gameObject);
                }
            }
        }
        m_DanmuTime = DateTime.Now;
        m_UseSomkeCount++;
        // When the pool is empty a new object is built; the template is activated only for the
        // copy so the clone starts active.
        if (m_StackDanMukFree.Count == 0)
        {
            m_TmpDanMU.SetActive(true);
           GameObject Obj = Instantiate(m_TmpDanMU.gameObject) as GameObject;
            m_TmpDanMU.SetActive(false);
            Obj.name = "DamMu" + m_UseSomkeCount.ToString();
            MDanMU DanMu = Obj.GetComponent<MDanMU>();
            DanMu.Init(Obj.transform.localPosition.x, m_DanMuGroup);
            // Each object reports its finish to TweenCallBack, which returns it to the pool.
            DanMu.m_Tween.SetOnFinished(TweenCallBack);
            m_StackDanMukFree.Push(DanMu);
        }
        m_StackDanMuUse.Enqueue(m_StackDanMukFree.Pop());
        // The just-added object is the last in the queue.
        MDanMU dammu = m_StackDanMuUse.ToArray()[m_StackDanMuUse.Count - 1];
        if (m_StackDanMuUse.Count > 1)
        {
            float m_posyUse = 0;
            float m_posyGive = 0;
            // The lane of the comment started just before, used to avoid putting two consecutive
            // comments on the same height.
            m_posyUse = m_StackDanMuUse.ToArray()[m_StackDanMuUse.Count - 2].m_Tween.to.y;
            do
            {
                // Rerolls until the lane differs from the previous one; the integer Range excludes
                // its upper bound, so all 13 lanes can be drawn.
                m_posyGive = m_Posy[UnityEngine.Random.Range(0, m_Posy.Length)];
            } while (m_posyUse == m_posyGive);
            // Integer Range gives durations of 5 to 9 seconds.
            dammu.PlayDanMu(iString, m_posyGive, UnityEngine.Random.Range(5, 10));
        }
        else
        {
            dammu.PlayDanMu(iString, m_Posy[UnityEngine.Random.Range(0, m_Posy.Length)], UnityEngine.Random.Range(5, 10));
        }
    }
    void TweenCallBack()
    {
        MDanMU done = null;
        int useCount = m_StackDanMuUse.Count;
        // Rotates the whole queue once, pulling out the first item whose tween just finished and
        // putting every other item back in its previous order.
        for (int i = 0; i < useCount; i++)
        {
            MDanMU item = m_StackDanMuUse.Dequeue();
            if (done == null && item.m_Tween == UITweener.current)
            {
                done = item;
            }
            else
            {
                m_StackDanMuUse.Enqueue(item);
            }
        }
        // If none matched, the oldest item is taken instead.
        if (done == null)
        {
            done = m_StackDanMuUse.Dequeue();
        }
        // Up to 10 objects are kept hidden for reuse; any beyond that are destroyed.
        if (m_StackDanMukFree.Count < 10)
        {
            m_StackDanMukFree.Push(done);
            m_StackDanMukFree.Peek().gameObject.SetActive(false);
        }else
        {
            Destroy(done.gameObject);
        }
        m_UseSomkeCount--;
    }
    public void DestroyAllDammu()
    {
        // Stops every running play routine before the objects they drive are destroyed.
        for (int i = Singleton<MTenshaDanData>.Inst.m_ListPlayIenrator.Count - 1; i >= 0; i--)
        {
            Singleton<MTenshaDanData>.Inst.m_ListPlayIenrator[i].Stop();
        }

        // Destroys every child of the group, which includes pooled objects, so both pools are
        // cleared after.
        for (int i = m_DanMuGroup.childCount - 1; i >= 0; i--)
        {
            Destroy(m_DanMuGroup.GetChild(i).gameObject);
        }
        Singleton<MTenshaDanData>.Inst.m_ListPlayIenrator.Clear();
        Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.Clear();
        m_StackDanMukFree.Clear();
        m_StackDanMuUse.Clear();
    }

    /// <summary>
    /// Fills the fighting value of the warrior with this ID; iPos is not read here.
    /// </summary>
    public void Fighting(ushort iID, Vector3 iPos = new Vector3())
    {
        WarriorSaveData iData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iID));

        m_Effects.GetComponent<UILabel>("PARTICLE_05143/Num_Label").text = iData.Fighting.ToString();

        // Slides the effect from x 690 to x 445 at y 183 in 0.3 s; the first key has out tangent
        // 2, so it starts fast.
        TweenPosition tspos = TweenPosition.Begin(m_Effects.FindChild("PARTICLE_05143").gameObject, 0.3f, new Vector3(690f, 183, 0));
        tspos.from = new Vector3(690f, 183, 0);
        tspos.to = new Vector3(445f, 183, 0);
        tspos.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1));
        tspos.enabled = true;
        // Alphas are set back to 1 first so a replay starts visible.
        tspos.transform.FindChild("Background").GetComponent<UISprite>().alpha = 1;
        tspos.transform.FindChild("Label").GetComponent<UILabel>().alpha = 1;
        tspos.transform.FindChild("Num_Label").GetComponent<UILabel>().alpha = 1;
        // Fades children 1 to 3 from 1 to 0 over 0.5 s on the same curve.
        for (int i = 1; i < 4; i++)
        {
            TweenAlpha ts = (TweenAlpha.Begin(tspos.transform.GetChild(i).gameObject, 0.5f, 1));
            ts.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1));
            ts.from = (1);
            ts.to = (0);
            ts.enabled = true;
        }

        m_Effects.SetActive(true);
        Audio.PlaySound(3005, null, 0);
        // Invoked by method name, so renaming FightingEnd breaks the hide after 3 seconds.
        Invoke("FightingEnd", 3f);



    }

    void FightingEnd()
    {
        m_Effects.SetActive(false);
    }
}
