/*
 * Opens the world map as a chain of registered UIs shown one after another. A RequestOpenUI
 * message records the requested type and its parameters, then opens the first registered UI.
 * RequestOpenUI messages that arrive during the chain open the named UI, passing the stored
 * parameters only to the requested type. Each DoneDisplayUI message opens the next registered UI.
 * After the last one, the request is cleared, the stage waiting panel is closed, the joystick is
 * opened and the status returns to Idle.
 */
#define DEBUG_LEVEL_LOG

using System;
using System.Collections.Generic;
using UnityEngine;


public class WorldMapMgr : Singleton<WorldMapMgr>
{
    public EWorldMapMgrStatusType m_CurrStatus;
    /// <summary>
    /// The open parameters are copied into this object's own list, so later changes to the caller's
    /// array do not change the stored request.
    /// </summary>
    class RequestRestore
    {
        public System.Type UIType;
        public List<object> OpenParamList = new List<object>();
        public RequestRestore(Type iUIType, object[] iOpenParamList)
        {
            UIType = iUIType;

            OpenParamList.Clear();
            for (int i = 0; i < iOpenParamList.Length; i++)
                OpenParamList.Add(iOpenParamList[i]);
        }
    }

    RequestRestore m_CurrRequest;
    System.Collections.Generic.List<System.Type> m_RegisterTypeList;
    private int m_Counter;

    /// <summary>
    /// Registration order is the opening order. The boss HUD is added only if the event was active
    /// when the singleton was built.
    /// </summary>
    public WorldMapMgr()
    {
        m_RegisterTypeList = new System.Collections.Generic.List<System.Type>();

        m_RegisterTypeList.Add(typeof(UIWorldMap));
        m_RegisterTypeList.Add(typeof(UIWorldStageHUD));
        m_RegisterTypeList.Add(typeof(UIWorldRandomEventHUD));

        if (BloodyOctagonSetting.Inst.IsEventActivated)
            m_RegisterTypeList.Add(typeof(UIWorldBossHUD));
    }

    public void CloseWorldMapUI()
    {
        for (int i = 0; i < m_RegisterTypeList.Count; i++)
        {
            UIs.CloseUI(m_RegisterTypeList[i]);
        }
    }

    public void CloseAddOnUI()
    {
        for (int i = 0; i < m_RegisterTypeList.Count; i++)
        {
            UIController uiController = UIs.GetUIByType(m_RegisterTypeList[i]);
            if (!uiController.havePrevious)
            {
                UIs.CloseUI(m_RegisterTypeList[i]);
            }
        }
    }

    public void ResetWorldMapUI()
    {
        for (int i = 0; i < m_RegisterTypeList.Count; i++)
        {
            UIs.FreeUI(m_RegisterTypeList[i]);
        }
        // Clearing the request makes the next RequestOpenUI start a new chain from index 0.
        CleanRequest();
    }

    void CleanRequest()
    {
        m_Counter = 0;
        m_CurrRequest = null;
    }

    void AdjustWorldMapFellowUI()
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Stage);
        UIs.OpenUI<UIJoystick>();
    }

    public void SendMessage(EWorldMapMgrMsgType iMsgType, System.Type iType, params object[] iParamList)
    {
        Action<Type, object[]> aAction = null;

        switch (iMsgType)
        {
            case EWorldMapMgrMsgType.RequestOpenUI:
                aAction = new Action<Type, object[]>(ReceiveRequest);
                break;
            case EWorldMapMgrMsgType.DoneDisplayUI:
                aAction = new Action<Type, object[]>(OpenNextUI);
                break;
        }

        if (aAction != null)
            aAction(iType, iParamList);
    }

    void StartRequest(Type iType, object[] iParamList)
    {
        m_CurrRequest = new RequestRestore(iType, iParamList);

        UIs.CloseUI(iType);
        m_Counter = 0;
        UIs.OpenUI(m_RegisterTypeList[m_Counter]);
    }

    void ReceiveRequest(Type iType, object[] iParamList)
    {
        // When no request is active, this call only starts one; OpenTargetUI runs only for
        // requests that arrive while a chain is in progress.
        bool bActive = (m_CurrRequest != null);
        if (!bActive)
        {
            m_CurrStatus = EWorldMapMgrStatusType.Working;
            StartRequest(iType, iParamList);
        }
        if (bActive)
            OpenTargetUI(iType);
    }

    void OpenTargetUI(Type iType)
    {
        IWorldMapUI UI = (IWorldMapUI)UIs.GetUIByType(iType);
        // Types are matched by their name strings.
        bool bActive = iType.ToString() == m_CurrRequest.UIType.ToString();

        if (!bActive)
            UI.OpenUI();
        if (bActive)
        {
            object[] aList = new object[m_CurrRequest.OpenParamList.Count];
            for (int i = 0; i < m_CurrRequest.OpenParamList.Count; i++)
                aList[i] = m_CurrRequest.OpenParamList[i];

            UI.OpenUI(aList);
        }
    }

    void OpenNextUI(Type iType, object[] iParamList)
    {
        // With three registered types, counters 0 and 1 open indexes 1 and 2, and the
        // DoneDisplayUI that arrives at counter 2 (2 + 1 == 3) ends the chain.
        bool bActive = (m_Counter + 1 == m_RegisterTypeList.Count);
        if (!bActive)
        {
            m_Counter++;
            UIs.OpenUI(m_RegisterTypeList[m_Counter]);
        }
        if (bActive)
        {
            CleanRequest();

            AdjustWorldMapFellowUI();
            m_CurrStatus = EWorldMapMgrStatusType.Idle;
        }
    }
}
