/*
 * Shows one beginner mission prompt with its title, prize item and a character model. Its button
 * either claims the reward or starts the mission's lesson. OnOpenUI takes a mission key and a
 * completed flag and looks the data up in m_RookieMissionData. It then creates the model once,
 * fills the labels after a short delay and tells RookieGuideMgr which mission step is on screen.
 * IsHide lets RookieMissionMgr hide and restore the window without closing it.
 */
using UnityEngine;
using System.Collections;

/// <summary>介面進行動作的Controller</summary>
public class UIRookieMission : UIController
{
    /// <summary>顯示的RookieMission Data</summary>
    private RookieMissionDataType m_Data;

    /// <summary>任務完成狀態</summary>
    private bool m_IsMissionComplete;

    /// <summary>是否隱藏UI(暫時的)</summary>
    private bool m_IsHide;

    /// <summary>Button上的文字</summary>
    public UILabel m_lbAction;

    /// <summary>獎勵物品</summary>
    private UIItemFrame m_PrizeItem;

    /// <summary>Promit Tilte</summary>
    public UILabel m_lbTitle;

    /// <summary>Promit Content</summary>
    public UILabel m_lbPrize;

    /// <summary>模型展示區</summary>
    public ModelController m_ModelController;

    /// <summary>是否達成完成條件</summary>    
    public bool IsMissionComplete { get { return m_IsMissionComplete; } }

    /// <summary>註冊PrizeItem</summary>
    protected override void OnLoadComplete()
    {
        // The prize slot is an item frame obtained from UIFrame and re-parented beside the title.
        // It is positioned and scaled once, at load.
        UIFrame pUIFrame = UIs.GetUI<UIFrame>();
        m_PrizeItem = pUIFrame.GetItemFrameObj().GetComponent<UIItemFrame>();
        m_PrizeItem.transform.parent = m_lbTitle.transform.parent;
        m_PrizeItem.transform.localPosition = new Vector3(-157, 18);
        m_PrizeItem.transform.localScale = new Vector3(0.7f, 0.7f);
        m_PrizeItem.SetActive(true);
    }

    /// <summary>開啟UI呼叫的委派</summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None);

        bool _Success = false;
        // paramList[0] must be a boxed ushort, used as the key into m_RookieMissionData. An empty
        // list or a missing entry closes the window.
        if (paramList.Length >= 1)
            _Success = Singleton<Data>.Inst.m_RookieMissionData.TryGetValue((ushort)paramList[0], out m_Data);

        //0號不合法
        if (!_Success)
        {
            D.LogError("RookieMission ID Error!!!");
            UIs.CloseUI<UIRookieMission>();
            return;
        }

        // Without a second parameter, m_IsMissionComplete keeps its value from the previous
        // opening.
        if (paramList.Length >= 2)
            m_IsMissionComplete = (bool)paramList[1];

        // After model creation the text is filled with no delay. The other path waits
        // SetMissionInfo's default 0.3 seconds.
        if (m_ModelController.Animator == null || m_ModelController.Animator == null)
            CoroutineMgr.StartCoroutineEx(CreateUIModel());
        else
            CoroutineMgr.StartCoroutineEx(SetMissionInfo());

        // Reports the GetReward or StartMission step under MissionList, so guide lessons triggered
        // by the mission window can start.
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.TriggerByMission, (ushort)ERRookieMission.MissionList, m_IsMissionComplete ? (ushort)ERRookieMission.GetReward : (ushort)ERRookieMission.StartMission);
    }

    /// <summary>關閉UI呼叫的委派</summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        return base.OnCloseUI(paramList);
    }

    /// <summary>重置lesson所有顯示資訊</summary>
    public IEnumerator SetMissionInfo(float iDelaySeconds = 0.3f)
    {
        yield return new WaitForSeconds(iDelaySeconds);

        //段落資訊
        m_lbAction.text = m_IsMissionComplete ? Text.Get(9334) : Text.Get(9333);
        m_PrizeItem.SetCommonInfoItem((ushort)m_Data.Prize.ID,false,m_Data.Prize.Value);
        m_lbTitle.text = Text.Get(m_Data.ContextID);
        m_lbPrize.text = string.Format("{0}{1}", Text.Get(9335), ItemUtil.SetItemNameAndColor((ushort)m_Data.Prize.ID));
    }

    /// <summary>創建模型</summary>
    public IEnumerator CreateUIModel()
    {
        // The model is built only once, and later calls go straight to filling the info.
        if (m_ModelController != null && m_ModelController.Animator == null)
        {
            Appearance m_Appearance = new Appearance(0, EModelKind.Npc, 5033);
            yield return CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(m_ModelController.gameObject.transform, m_Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 1.0f)).coroutine;
        }
        CoroutineMgr.StartCoroutineEx(SetMissionInfo(0));
    }

    /// <summary>改變模型動作</summary>
    public void PlayModleMotion(byte iMotionID)
    {
        m_ModelController.SetModelMotion(EModelMotionKind.RookieGuide, iMotionID, false);
    }

    /// <summary>Visible</summary>
    public bool IsHide
    {
        get { return m_IsHide; }
        // Setting the flag also deactivates or reactivates the whole UI object, while reading it
        // only returns the stored flag.
        set
        {
            m_IsHide = value;
            this.SetActive(!m_IsHide);
        }
    }


    /// <summary>領獎或進入任務</summary>
    public void OnClick_GO(GameObject iObj)
    {
        // A completed mission sends GetReward with the mission's LessonID. Otherwise the window
        // closes only if the lesson can be triggered now.
        if (m_IsMissionComplete)
        {
            Packet pPacket = new Packet();
            pPacket.Add(m_Data.LessonID);
            ClientSocket.Send((byte)ERGameSystem.RookieMission, (byte)ERGRookieMission.GetReward, pPacket, true);
        }
        else
        {
            if (Singleton<RookieGuideMgr>.Inst.CheckTriggerLesson(m_Data.LessonID, 0, 0, false, false, true))
            {
                UIs.CloseUI<UIRookieMission>();
            }
        }
    }
}
