/*
 * Tracks beginner missions tied to guide lessons, and decides for each one whether it is
 * unavailable, ready to start, ready to claim or done. It shows one mission at a time through
 * UIRookieMission. Each check reads two sources: lesson progress from RookieGuideMgr and the claim
 * bit in the role's flag bytes. Init fills m_MissionCache with every mission that is not yet
 * complete. Later refreshes by mission flag drop completed entries, and CheckMission only ever
 * looks at the head of that list. A lesson is matched to its mission by comparing the guide's
 * LessonFlagID with the mission's LessonFlag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>新手任務管理器</summary>
public class RookieMissionMgr : Singleton<RookieMissionMgr>
{
    /// <summary>新手任務轉換規則</summary>
    public enum ERGMissionState : int
    {
        /// <summary>
        /// None is also the result when the lesson is neither complete nor currently triggerable.
        /// </summary>
        None = 0,           	// 無新手任務
        CanTake = 1,            // 可以開始進行新手任務
        GetPrize = 2,           // 可以完成領取獎勵
        Complete = 3,           // 已完成
    }

    /// <summary>目前要顯示的新手任務</summary>
    private List<RookieMissionDataType> m_MissionCache;

    /// <summary>正確初始化Cache</summary>
    protected override void Init()
    {
        // Only this call and the reset path allocate m_MissionCache, so CheckMission and a
        // non-reset refresh depend on Init having run first.
        RefrreshMissionCacheArrays(true);
    }

    /// <summary>獲取新手任務狀態</summary>
    public ERGMissionState CheckMissionState(RookieMissionDataType iMissionData)
    {
        // Lesson completion is tested first. A completed lesson whose MissionFlag bit is set is
        // Complete, and one whose bit is clear is GetPrize. Only an unfinished lesson that
        // RookieGuideMgr reports as triggerable becomes CanTake.
        if (Singleton<RookieGuideMgr>.Inst.IsCompleteLesson(iMissionData.LessonID))
        {
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iMissionData.MissionFlag))
                return ERGMissionState.Complete;
            else
                return ERGMissionState.GetPrize;
        }
        else if (Singleton<RookieGuideMgr>.Inst.CheckTriggerLesson(iMissionData.LessonID, 0, 0, false, true, false))
            return ERGMissionState.CanTake;

        return ERGMissionState.None;
    }

    /// <summary>獲取新手任務狀態</summary>
    public ERGMissionState CheckMissionState(ushort iLessonID)
    {
        // An unknown lesson ID gives None, and so does a lesson that no mission points to.
        if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            // The first mission in dictionary enumeration order whose LessonFlag equals the
            // lesson's LessonFlagID decides the state.
            foreach (RookieMissionDataType pMissionData in Singleton<Data>.Inst.m_RookieMissionData.Values)
            {
                if (pMissionData.LessonFlag == Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonFlagID)
                    return CheckMissionState(pMissionData);
            }
        }

        return ERGMissionState.None;
    }

    /// <summary>更新Cache Array</summary>
    public void RefrreshMissionCacheArrays(bool iReset = false, ushort iMissionFlag = 0)
    {
        // With iReset the cache is rebuilt from scratch. Otherwise only the cached mission whose
        // MissionFlag equals iMissionFlag is re-evaluated, and it is removed once Complete.
        if (iReset)
        {
            m_MissionCache = new List<RookieMissionDataType>();

            foreach (RookieMissionDataType pMissionInfo in Singleton<Data>.Inst.m_RookieMissionData.Values)
            {
                // A mission whose LessonID is absent from the guide data is logged and left out of
                // the cache.
                if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(pMissionInfo.LessonID))
                {
                    if (CheckMissionState(pMissionInfo) != ERGMissionState.Complete)
                        m_MissionCache.Add(pMissionInfo);
                }
                else
                    D.LogError("錯誤!!!新手任務找不到對應的新手引導INDEX：{0}", pMissionInfo.LessonID);
            }
        }
        else
        {
            foreach (RookieMissionDataType pMissionInfo in m_MissionCache)
            {
                if (pMissionInfo.MissionFlag == iMissionFlag)
                {
                    if (CheckMissionState(pMissionInfo) == ERGMissionState.Complete)
                    {
                        // Removing from the list being enumerated works here only because the loop
                        // breaks right after. The open mission window is closed as well.
                        m_MissionCache.Remove(pMissionInfo);
                        UIs.CloseUI<UIRookieMission>();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>檢查新手任務</summary>
    public void CheckMission(object[] iParam = null)
    {
        // Nothing is shown while the cache is empty or a UILink is opening, and only the first
        // cached mission is examined per call.
        if (m_MissionCache.Count <= 0)
            return;

        if (Singleton<UILink>.Inst.UILinkOpening)
            return;

        ERGMissionState pMissionState = CheckMissionState(m_MissionCache[0]);

        if (pMissionState == ERGMissionState.None)
            return;

        // A head entry that is already Complete is logged and dropped, and the next mission
        // appears only on a later call. Otherwise the window opens with the mission's LessonID,
        // plus true when the reward can be claimed.
        if (pMissionState == ERGMissionState.Complete)
        {
            D.LogError("錯誤!!未正確清除新手任務Cache");
            m_MissionCache.RemoveAt(0);
        }
        else
            UIs.OpenUI<UIRookieMission>(m_MissionCache[0].LessonID, pMissionState == ERGMissionState.GetPrize);
    }

    /// <summary>傳送任務目標flag到Server</summary>
    public void SendMissionFlagToServer(ushort iLessonID)
    {
        RookieMissionDataType pMissionInfo;
        // Nothing is sent when no mission matches the lesson. The packet carries only the matched
        // mission's MissionFlag.
        if (GetLessonPrizeInfo(iLessonID,out pMissionInfo))
        {
            Packet _packet = new Packet();
            _packet.Add(pMissionInfo.MissionFlag);
            ClientSocket.Send((byte)ERGameSystem.RookieMission, (byte)ERGRookieMission.FinishMission, _packet, true);
        }
    }

    /// <summary>獲取lesoon獎勵資訊</summary>
    public bool GetLessonPrizeInfo(ushort iLessonID, out RookieMissionDataType iRes)
    {
        // Uses the same first-match rule on LessonFlagID as CheckMission(ushort).
        if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            foreach (RookieMissionDataType pMissionInfo in Singleton<Data>.Inst.m_RookieMissionData.Values)
            {
                if (Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonFlagID == pMissionInfo.LessonFlag)
                {
                    iRes = pMissionInfo;
                    return true;
                }
            }
        }
        // On failure iRes is a fresh RookieMissionDataType rather than a matched mission, and the
        // false return tells callers to ignore it.
        iRes = new RookieMissionDataType();
        return false;
    }

    /// <summary>
    /// Hides only a window that is currently visible and unhides only one that was hidden through
    /// IsHide. The call does nothing when the UI is not loaded.
    /// </summary>
    public void SetMissionVisible(bool iVisible)
    {
        UIRookieMission pUI = UIs.GetUI<UIRookieMission>();
        if (pUI == null) return;
        if (!iVisible)
        {
            if (pUI.isVisible)
                pUI.IsHide = true;
        }
        else
        {
            if (pUI.IsHide)
                pUI.IsHide = false;
        }
    }
}
