/*
 * Displays one guide lesson at a time as a dimmed mask with a single clickable hole. On top of it
 * sits one of five presentations chosen by the lesson's GuideKind: arrow dialogs, two speaking
 * character models, a ping-pong arrow or a looping arrow. Opening reads a lesson ID, a delay and
 * an optional callback, and builds the character models on first use. SetLessonInfo then looks up
 * the lesson, lays out the mask, blocks clicks for the delay and fills in the chosen presentation.
 * m_DisableColider is the shared lock: it is set while waiting and whenever everything is hidden,
 * and cleared once the delay ends. Only a click on the hole reaches RookieGuideMgr.OnPressAnyKey,
 * after an optional press delay.
 */
using UnityEngine;
using System.Collections;

/// <summary>介面進行動作的Controller</summary>
public class UIRookieGuide : UIController
{
    /// <summary>顯示中的Lesson</summary>
    private RookieGuideDataType m_NowLessonData;

    /// <summary>箭頭指引的模式</summary>
    public MRookieGuideDialog[] m_ArrowDialog;

    /// <summary>女孩子講話的模式</summary>
    public MRookieGuideDialog m_MGrilDialog;

    /// <summary>小女孩講話的模式</summary>
    public MRookieGuideDialog m_LGrilDialog;

    /// <summary>箭頭指引的模式(乒乓)</summary>
    public MRookieGuideDialog m_ArrowPingPong;
    /// <summary>箭頭指引的模式(環形)</summary>
    public MRookieGuideDialog m_ArrowLoop;

    /// <summary>完全屏蔽時顯示的關閉提示</summary>
    public GameObject m_CloseInfo;

    /// <summary>NGUI互動區塊</summary>
    public UISprite m_TriggerCollider;
    /// <summary>
    /// MaskSetting lays out entries 0 to 3 around the trigger hole, so this array needs at least
    /// four sprites. Any further entries are only recolored and resized.
    /// </summary>
    public UISprite[] m_MaskCollider;

    /// <summary>是否已經解除所有區塊的鎖定了</summary>
    private bool m_DisableColider;

    /// <summary>委派詢問是否可以繼續的function</summary>
    private UIRookieGuideCallback m_Callback;

    /// <summary>回應委派function</summary>
    public delegate void UIRookieGuideCallback();

    /// <summary>點擊後的延遲時間</summary>
    public float m_DelayPressSeconds;

    /// <summary>註冊UI上的可點擊物件</summary>
    protected override void OnLoadComplete()
    {
        // The mask pieces and the trigger share one click handler. OnClickColider ignores
        // everything but the trigger, so clicks on the mask do nothing.
        for (int i = 0; i < m_MaskCollider.Length; i++)
        {
            UIEventListener.Get(m_MaskCollider[i].GetComponent<BoxCollider>().gameObject).onClick = OnClickColider;
        }
        UIEventListener.Get(m_TriggerCollider.GetComponent<BoxCollider>().gameObject).onClick = OnClickColider;
    }

    /// <summary>是否鎖定所有畫面上可操作的物件</summary>
    public bool IsDisablePressAnyKey { get { return m_DisableColider; } }

    /// <summary>開啟UI呼叫的委派</summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Parameters are positional: the lesson ID as a boxed ushort, the delay as a boxed float
        // and the callback as UIRookieGuideCallback. The unboxing casts need those exact types; a
        // boxed int for the ID throws InvalidCastException. Missing entries default to 0, 0 and
        // null.
        ushort iLessonID = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
        float iDelaySeconds = paramList.Length >= 2 ? (float)paramList[1] : 0.0f;

        m_Callback = paramList.Length >= 3 ? (UIRookieGuideCallback)paramList[2] : null;

        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None);
        base.OnOpenUI(callByPrevius, paramList);

        //0號不合法LessonID
        if (iLessonID == 0)
        {
            D.LogError("RookieGuide ID Error!!!");
            // Lesson ID 0 logs an error and closes the UI immediately.
            UIs.CloseUI<UIRookieGuide>();
            return;
        }

        // Stops any dialog voice from the previous lesson before the new lesson may play its own.
        Audio.StopDialogSound();

        //模型尚未Create
        if (m_LGrilDialog.ModelController.Animator == null || m_MGrilDialog.ModelController.Animator == null)
            CoroutineMgr.StartCoroutineEx(CreateModel(iLessonID, iDelaySeconds, m_Callback));
        else
            CoroutineMgr.StartCoroutineEx(SetLessonInfo(iLessonID, iDelaySeconds, m_Callback));
    }

    /// <summary>關閉UI呼叫的委派</summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        Audio.StopDialogSound();
        HideAllComponent();
        return base.OnCloseUI(paramList);
    }

    /// <summary>創建模型</summary>
    IEnumerator CreateModel(ushort iLessonID, float iDelaySeconds, UIRookieGuideCallback iCallback)
    {
        // The two models load one after the other, and the lesson is laid out only after both are
        // ready.
        yield return CoroutineMgr.StartCoroutineEx(m_LGrilDialog.CreateUIModel()).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(m_MGrilDialog.CreateUIModel()).coroutine;

        CoroutineMgr.StartCoroutineEx(SetLessonInfo(iLessonID, iDelaySeconds, iCallback));
        yield return true;
    }

    /// <summary>重置lesson所有顯示資訊</summary>
    public IEnumerator SetLessonInfo(ushort iLessonID, float iDelaySeconds, UIRookieGuideCallback iCallback)
    {
        // An unknown lesson closes the UI, and the coroutine ends after yielding false.
        if (!Singleton<Data>.Inst.m_RookieGuideData.TryGetValue(iLessonID, out m_NowLessonData))
        {
            D.LogError("查無此筆新手引導串檔");
            UIs.CloseUI<UIRookieGuide>();
            yield return false;
            yield break;
        }
        
        // The mask goes up before the wait, and clicks stay locked until iDelaySeconds have
        // passed.
        MaskSetting(m_NowLessonData.Mask);
        m_DisableColider = true;

        yield return new WaitForSeconds(iDelaySeconds);

        m_DisableColider = false;
        MaskReset();

        // Only the component matching GuideKind is activated. The arrow dialogs are switched
        // together through their shared parent.
        m_ArrowDialog[0].gameObject.transform.parent.SetActive(m_NowLessonData.GuideKind == ERGuideKind.ArrowDialog);
        m_MGrilDialog.gameObject.SetActive(m_NowLessonData.GuideKind == ERGuideKind.MGirlDialog);
        m_LGrilDialog.gameObject.SetActive(m_NowLessonData.GuideKind == ERGuideKind.LGirlDialog);
        m_ArrowPingPong.SetActive(m_NowLessonData.GuideKind == ERGuideKind.ArrowPingPong);
        m_ArrowLoop.SetActive(m_NowLessonData.GuideKind == ERGuideKind.ArrowLoop);

        // The voice plays only when RookieGuideMgr allows sound for this lesson.
        if (Singleton<RookieGuideMgr>.Inst.IsPlaySound(m_NowLessonData.LessonID))
            Audio.PlayDialogSound(m_NowLessonData.SoundID);

        switch (m_NowLessonData.GuideKind)
        {
            case ERGuideKind.LGirlDialog:
                m_LGrilDialog.SetContextDetial(m_NowLessonData.DialogIfo[0].Context);
                m_LGrilDialog.PlayModleMotion(m_NowLessonData.MotionID);
                break;
            case ERGuideKind.MGirlDialog:
                m_MGrilDialog.SetArrowDetial(m_NowLessonData.DialogIfo[0].Arrow);
                m_MGrilDialog.SetContextDetial(m_NowLessonData.DialogIfo[0].Context);
                m_MGrilDialog.PlayModleMotion(m_NowLessonData.MotionID);
                break;
            case ERGuideKind.ArrowPingPong:
                m_ArrowPingPong.SetArrowDetial(m_NowLessonData.DialogIfo[0].Arrow);
                break;
            case ERGuideKind.ArrowLoop:
                m_ArrowLoop.SetArrowDetial(m_NowLessonData.DialogIfo[0].Arrow);
                break;
            case ERGuideKind.ArrowDialog:

                // Each arrow dialog slot is shown only when its DialogIfo entry has a nonzero
                // ContextID. Because slot i reads DialogIfo[i], DialogIfo must have at least as
                // many entries as m_ArrowDialog.
                for (int i = 0; i < m_ArrowDialog.Length; i++)
                {
                    m_ArrowDialog[i].gameObject.SetActive(m_NowLessonData.DialogIfo[i].Context.ContextID == 0 ? false : true);
                    if (m_ArrowDialog[i].gameObject.activeSelf)
                    {
                        m_ArrowDialog[i].SetArrowDetial(m_NowLessonData.DialogIfo[i].Arrow);
                        m_ArrowDialog[i].SetContextDetial(m_NowLessonData.DialogIfo[i].Context);
                    }
                }

                break;
        }

        // Invokes the m_Callback field stored by OnOpenUI, after the content has been filled.
        if (m_Callback != null)
            m_Callback.Invoke();
    }

    /// <summary>將所有顯示介面全都Hide起來</summary>
    public void HideAllComponent()
    {
        for (int i = 0; i < m_ArrowDialog.Length; i++)
            m_ArrowDialog[i].gameObject.transform.parent.SetActive(false);

        m_MGrilDialog.gameObject.SetActive(false);
        m_LGrilDialog.gameObject.SetActive(false);
        m_ArrowPingPong.SetActive(false);
        m_ArrowLoop.SetActive(false);

        
        // The trigger and mask sprites drop to a near-zero alpha. Mask piece 0 returns to a fixed
        // 1044 by 596 rectangle at (-10,-10), and the lock is set so no click responds until a
        // lesson finishes its delay.
        m_TriggerCollider.color = new Color(m_TriggerCollider.color.r,
                                            m_TriggerCollider.color.g,
                                            m_TriggerCollider.color.b, 0.0039f);
        for (int i = 0; i < m_MaskCollider.Length; i++)
            m_MaskCollider[i].color = m_TriggerCollider.color;

        m_MaskCollider[0].transform.localPosition = new Vector3(-10,-10);
        m_MaskCollider[0].SetDimensions(1044,596);
        m_MaskCollider[0].ResizeCollider();

        m_CloseInfo.SetActive(false);
        m_DisableColider = true;
    }

    /// <summary>設定遮罩顯示圖</summary>
    public void MaskSetting(RGMaskInfo iInfo)
    {
        //完全屏蔽
        if (iInfo.Width == 0 && iInfo.Height == 0)
        {
            // Width and Height both 0 means full block: the hole moves to a fixed 121 by 48
            // rectangle at (896,479) and the close hint is shown.
            m_TriggerCollider.transform.localPosition = new Vector3(896, 479);
            m_TriggerCollider.SetDimensions(121, 48);
            m_CloseInfo.gameObject.SetActive(true);
        }
        else
        {
            m_TriggerCollider.transform.localPosition = new Vector3(iInfo.Left, iInfo.Top);
            m_TriggerCollider.SetDimensions(iInfo.Width, iInfo.Height);
            m_CloseInfo.gameObject.SetActive(false);
        }
        m_TriggerCollider.color = new Color(m_TriggerCollider.color.r, m_TriggerCollider.color.g, m_TriggerCollider.color.b, 0.0039f);
        m_TriggerCollider.ResizeCollider();

        //設定四邊框框
        m_MaskCollider[0].transform.localPosition = new Vector3(-10, -10);
        // The four pieces are chained from the hole's position and size. For example, Left 100,
        // Top 200, Width 50 and Height 40 give piece 0 at (-10,-10) sized 111 by 596, piece 1 at
        // (101,239) sized 49 by 347, piece 2 at (150,-10) sized 884 by 596, and piece 3 at
        // (101,-10) sized 49 by 211.
        m_MaskCollider[0].SetDimensions((int)m_TriggerCollider.transform.localPosition.x + 11, 596);
        
        m_MaskCollider[1].transform.localPosition = new Vector3(m_MaskCollider[0].transform.localPosition.x + m_MaskCollider[0].width, m_TriggerCollider.transform.localPosition.y + m_TriggerCollider.height - 1);
        m_MaskCollider[1].SetDimensions((int)m_TriggerCollider.transform.localPosition.x + m_TriggerCollider.width - m_MaskCollider[0].width + 10, 586 - (int)m_MaskCollider[1].transform.localPosition.y);
        
        m_MaskCollider[2].transform.localPosition = new Vector3(m_MaskCollider[1].transform.localPosition.x + m_MaskCollider[1].width, -10);
        m_MaskCollider[2].SetDimensions(1034 - (int)m_MaskCollider[2].transform.localPosition.x, 596);
        
        m_MaskCollider[3].transform.localPosition = new Vector3(m_MaskCollider[1].transform.localPosition.x, -10);
        m_MaskCollider[3].SetDimensions(m_MaskCollider[1].width, (int)m_TriggerCollider.transform.localPosition.y + 11);

        for (int i = 0; i < m_MaskCollider.Length; i++)
        {
            // An Alpha of 0 falls back to 0.4. Any other value becomes Alpha/256, so 128 gives
            // 0.5.
            m_MaskCollider[i].color = new Color(m_MaskCollider[i].color.r, m_MaskCollider[i].color.g, m_MaskCollider[i].color.b, iInfo.Alpha == 0 ? 0.4f : (float)iInfo.Alpha / 256.0f);
            m_MaskCollider[i].ResizeCollider();
        }

        MaskVisible(true);
    }

    /// <summary>設定所有親點顯示與否</summary>
    public void MaskVisible(bool iVisible)
    {
        m_TriggerCollider.gameObject.SetActive(iVisible);

        for (int i = 0; i < m_MaskCollider.Length; i++)
            m_MaskCollider[i].gameObject.SetActive(iVisible);

        // Hiding also runs HideAllComponent, which resets the mask and re-locks clicks.
        if (!iVisible)
            HideAllComponent();
    }

    /// <summary>重置所有親點顯示與否</summary>
    public void MaskReset()
    {
        // Re-applies each sprite's current position and size unchanged, then rebuilds its collider
        // to match.
        m_TriggerCollider.transform.localPosition = new Vector3(m_TriggerCollider.transform.localPosition.x, m_TriggerCollider.transform.localPosition.y);
        m_TriggerCollider.SetDimensions(m_TriggerCollider.width, m_TriggerCollider.height);
        m_TriggerCollider.ResizeCollider();

        for (int i = 0; i < m_MaskCollider.Length; i++)
        {
            m_MaskCollider[i].transform.localPosition = new Vector3(m_MaskCollider[i].transform.localPosition.x, m_MaskCollider[i].transform.localPosition.y);
            m_MaskCollider[i].SetDimensions(m_MaskCollider[i].width, m_MaskCollider[i].height);
            m_MaskCollider[i].ResizeCollider();
        }
    }

    /// <summary>點擊任意方塊</summary>
    public void OnClickColider(GameObject iObj)
    {
        // While the lock is set every click is ignored. Otherwise only the trigger starts the
        // press.
        if (m_DisableColider) return;
        if (iObj == m_TriggerCollider.gameObject)
            CoroutineMgr.StartCoroutineEx(DealyPress());
    }

    private IEnumerator DealyPress()
    {
        // Ping-pong and looping arrows advance at once, while other kinds first wait
        // m_DelayPressSeconds. The lesson ID is read after the wait, so it belongs to whichever
        // lesson is current by then.
        if (m_NowLessonData.GuideKind != ERGuideKind.ArrowPingPong &&
            m_NowLessonData.GuideKind != ERGuideKind.ArrowLoop)
            yield return new WaitForSeconds(m_DelayPressSeconds);

        Singleton<RookieGuideMgr>.Inst.OnPressAnyKey(m_NowLessonData.LessonID, false);
    }
}
