/*
 * Shows one button per random event, each with its time left, and it is opened through WorldMapMgr
 * in the same way as the world map. OpenUI reads the display setting from the parameters,
 * refreshes the buttons and, if the target is a random event, moves the map camera there. It then
 * reports done. Update refreshes the buttons about once a second. When an event is given up, the
 * camera moves to another open event, or the stage HUD opens on the role's current stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界地圖的隨機事件: 每種 ERandomEventType 一個按鈕(依數值順序), 顯示剩餘時間; 點擊開啟 UIWorldRandomEventInfo.
/// </summary>
public class UIWorldRandomEventHUD : UIController, IWorldMapUI
{
    public GameObject[] m_EventBtn;         // 依 ERandomEventType 順序, 第一個是 DailyLimited
    public UILabel[] m_Label_LeftTime;

    private WorldStageData m_DisplaySettingData;
    private float m_UpdateTime;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.RequestOpenUI, this.GetType(), paramList);
    }

    public void OpenUI(params object[] iParamList)
    {
        Singleton<WorldMapFunction>.Inst.Set_DisplaySetting(ref iParamList, out m_DisplaySettingData);
        UpdateEvents();
        if (m_DisplaySettingData.CameraTargetType == EWorldMapObjType.RandomEvent)
        {
            MoveTo((ushort)m_DisplaySettingData.TargetStageID);
        }
        DoneDisplayUI();
    }

    public void DoneDisplayUI()
    {
        Singleton<WorldMapMgr>.Inst.SendMessage(EWorldMapMgrMsgType.DoneDisplayUI, this.GetType());
    }

    void Update()
    {
        m_UpdateTime += Time.deltaTime;
        // Time adds up across frames, and any excess above one second is dropped. For example,
        // frames of 0.4 s give 0.4, 0.8 and 1.2, which triggers a refresh and resets the timer to
        // 0.
        if (m_UpdateTime >= 1f)
        {
            m_UpdateTime = 0f;
            UpdateEvents();
        }
    }

    private void UpdateEvents()
    {
        for (int i = 0; i < m_EventBtn.Length; i++)
        {
            // Button i stands for the event type DailyLimited + i, so index 2 is DailyLimited + 2.
            // m_Label_LeftTime must be at least as long as m_EventBtn.
            string leftTime = Query_EventLeftTime((ERandomEventType)(i + (int)ERandomEventType.DailyLimited));
            // An empty string, meaning no data or time run out, hides the button.
            m_EventBtn[i].SetActive(leftTime != string.Empty);
            m_Label_LeftTime[i].text = leftTime;
        }
    }

    private void MoveTo(ushort iEventID)
    {
        WorldData data;
        if (Singleton<Data>.Inst.WorldDataDic.TryGetValue(iEventID, out data))
        {
            UIs.GetUI<UIWorldMap>().MoveCameraTo(data);
        }
    }

    /// <summary>事件剩餘時間 "分:秒"; 事件已結束時是空字串.</summary>
    public string Query_EventLeftTime(ERandomEventType iEventType)
    {
        WorldRandomEventData data = Singleton<WorldMap>.Inst.Query_RandomEventData(iEventType);
        if (data == null)
        {
            return string.Empty;
        }
        TimeSpan ts = data.GetTimeSpan();
        // Minutes are not wrapped at 60, so 1 h 5 min 7 s shows as "65:07". A positive time under
        // one second still shows "00:00".
        return ts.TotalSeconds > 0 ? string.Format("{0:00}:{1:00}", (int)ts.TotalMinutes, ts.Seconds) : string.Empty;
    }

    /// <summary>放棄了一個事件: 鏡頭移到下一個還開著的事件, 沒有的話回到關卡.</summary>
    public void Receive_MoveToNextEvent()
    {
        UpdateEvents();
        WorldRandomEventData nextEvent;
        if (Singleton<WorldMap>.Inst.Query_HasAnyOpenEvent(out nextEvent))
        {
            MoveTo(nextEvent.EventID);
            return;
        }
        // With no open event left, the stage HUD opens, targeting the role's current stage.
        WorldStageData stageData = new WorldStageData();
        stageData.CameraTargetType = EWorldMapObjType.Stage;
        stageData.TargetStageID = Singleton<Role>.Inst.m_CurStageID;
        UIs.OpenUI<UIWorldStageHUD>(stageData);
    }

    public void OnClick_Event(GameObject iObj)
    {
        // Clicks are ignored while the world camera is still moving.
        if (Singleton<WorldMap>.Inst.m_IsWorldCameraMoving)
        {
            return;
        }
        int index = Array.IndexOf(m_EventBtn, iObj);
        WorldRandomEventData data = Singleton<WorldMap>.Inst.Query_RandomEventData((ERandomEventType)(index + (int)ERandomEventType.DailyLimited));
        // Both the camera move and the info screen need the event to still be open.
        if (data != null && Singleton<WorldMap>.Inst.Query_IsRandomEventOpen(data))
        {
            MoveTo(data.EventID);
            UIs.OpenUI<UIWorldRandomEventInfo>(data, EWorldBossOpenUIType.WorldMap);
        }
    }
}
