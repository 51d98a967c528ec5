/*
 * Holds the client-side state for transport and robbery missions as a shared singleton. The packet
 * handlers GetTransportData, GetRobberyData and UpdateIsRobbery read server packets in a fixed
 * field order into the mission, team and record lists, refresh the visible UITransport window by
 * m_CurStep and the current tabs, then update the main-screen dot. Query methods read those lists
 * for red dots, 30-entry capacity checks, sorted views and hero-busy checks. The Send_ methods
 * build _TAG_TRANSPORT packets from the four-slot m_CurTransportTeam, where slot 0 is the leader
 * and 0 marks an empty slot. CalculateEnemyRate turns leader and member fighting power into a
 * percentage chance of being attacked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Accessed through Singleton&lt;Transport&gt;.Inst; several methods reach their own fields through
/// that instance rather than through this.
/// </summary>
public class Transport : Singleton<Transport>
{
    //------------ 押镖亂數文字ID
    const int RANDOM_WORD_COUNT = 10;

    /// <summary>
    /// First string id of the transport words; InitRandomWordData assigns RANDOM_WORD_COUNT
    /// consecutive ids starting here.
    /// </summary>
    const uint START_TRANSPORT_WORD_ID = 550084;

    /// <summary>
    /// First string id of the robbery words, used the same way as START_TRANSPORT_WORD_ID.
    /// </summary>
    const uint START_ROBBERY_WORD_ID = 550103;


    //======================================================================
    //===================== 公用數值 =======================================

    /// <summary>
    ///  菜單流程
    /// </summary>
    public EStep m_CurStep;
    /// <summary>
    /// Read by the packet handlers to pick which list the UITransport window reloads after new data
    /// arrives.
    /// </summary>
    public ETansporTopTab m_CurClickTopTab;
    /// <summary>
    /// GetTransportData reloads its lists only while this is the Transport tab, and UpdateIsRobbery
    /// redraws the record list only while it is NameList.
    /// </summary>
    public ETansportLeftTab m_CurClickLeftTab;

    /// <summary>
    /// Never assigned here, so it keeps the default 0; GetCurEditTeamEmptyIndex searches for this
    /// value to find an empty edit slot.
    /// </summary>
    ushort m_Empty;

    /// <summary>
    /// 目前被點選英雄編號
    /// </summary>
    public int m_CurSeletIndex;
    /// <summary>
    /// Public flag that is neither read nor written by this class.
    /// </summary>
    public bool m_IsInitOpen = true;

    /// <summary>
    /// 目前正在詢問的任務編號
    /// </summary>
    public ushort m_CurClickTransportId;

    /// <summary>
    /// Passed to the UI by SetHeroOnEditTeam when the CanAccept top tab is showing.
    /// </summary>
    public TransportData m_CurClickTransportData;
    /// <summary>
    /// Passed to the UI by SetHeroOnEditTeam when any other top tab is showing.
    /// </summary>
    public RobberyMissionData m_CurClickRobberyMissionData;

    /// <summary>
    /// 目前隊伍成員
    /// </summary>
    public ushort[] m_CurTransportTeam = new ushort[4];

    /// <summary>
    /// 队員整理選團隊
    /// </summary>
    public ushort[] m_CurEditTeam = new ushort[4];

    /// <summary>
    /// 打開整理隊伍介面
    /// </summary>
    public bool m_IsOpenTeamUI;

    /// <summary>
    /// 次数
    /// </summary>
    public byte m_TransportCount;

    /// <summary>
    /// Public id that is neither read nor written by this class.
    /// </summary>
    public ushort m_RecordId;

    /// <summary>
    /// 押镖任務號碼
    /// </summary>
    public List<ushort> m_MissionIdList = new List<ushort>();

    /// <summary>
    /// 押镖隊伍編號
    /// </summary>
    public List<ushort> m_TransportTeamIdList = new List<ushort>();

    /// <summary>
    /// 押镖隊伍列表
    /// </summary>
    public List<TransportTeamData> m_TransportTeamList = new List<TransportTeamData>();

    /// <summary>
    /// 次數
    /// </summary>
    public byte m_RobberyCount;

    /// <summary>
    /// 一般任務列表
    /// </summary>
    public List<RobberyMissionData> m_RobberyNormalList = new List<RobberyMissionData>();

    /// <summary>
    /// 仇恨任務列表
    /// </summary>
    public List<RobberyMissionData> m_RobberyHateList = new List<RobberyMissionData>();

    /// <summary>
    /// 我的劫鏢列表
    /// </summary>
    public List<RobberyTeamData> m_RobberyTeamList = new List<RobberyTeamData>();

    /// <summary>
    /// 任務紀錄
    /// </summary>
    public List<RobberyMeRecordData> m_RobberyMeRecordList = new List<RobberyMeRecordData>();

    /// <summary>
    /// 可否更新任務
    /// </summary>
    public bool m_IsCanUpdateRobbery;
    /// <summary>
    /// Set from an OLE Automation date in GetRobberyData; IsCanUpdate compares it with the server
    /// clock.
    /// </summary>
    public DateTime m_RobberyUpdateTime;
    /// <summary>
    /// While true, GetRobberyData skips reloading the CanRobbery or CanRevenge list.
    /// </summary>
    public bool m_IsRunning;
    /// <summary>
    /// UpdateIsRobbery sets this to false when a new record arrives while the record list is not on
    /// screen, so the UI can show it as unread.
    /// </summary>
    public bool IsReadRecordList;
    /// <summary>
    /// 檢查是否為我執行的押镖任務
    /// </summary>
    public bool m_IsMySendTranprot;

    /// <summary>
    /// 檢查是否為我執行的劫鏢任務
    /// </summary>
    public bool m_IsMySendRobbery;

    /// <summary>
    /// 押镖、劫鏢 目前使用到的武將編號
    /// </summary>
    public List<ushort> m_RecordUseHeroIdList = new List<ushort>();

    /// <summary>
    /// Public hero id that is neither read nor written by this class.
    /// </summary>
    public ushort m_CurPointHeroId;

    /// <summary>
    /// 長度 10
    /// </summary>
    private Dictionary<int, RandomWordData> m_RandomTransportWordList = new Dictionary<int, RandomWordData>();

    /// <summary>
    /// 長度 10
    /// </summary>
    private Dictionary<int, RandomWordData> m_RandomRobberyWordList = new Dictionary<int, RandomWordData>();


    /// <summary>
    /// Holds the m_Sec value for each of the 10 words; index i here goes with word key i + 1 in
    /// both word dictionaries.
    /// </summary>
    private float[] m_WordSecAry = new float[10] { 50, 60, 30, 30, 90, 50, 60, 90, 60, 30 };


    //======================================================================
    //===================== 排序過數值 =======================================
    public List<ushort> m_TransportTeamIdListF = new List<ushort>();

    /// <summary>
    /// Public sorted view of the teams that no method of this class fills.
    /// </summary>
    public Dictionary<ushort, TransportTeamData> m_TransportTeamDicF = new Dictionary<ushort, TransportTeamData>();

    //======================================================================
    //===================== 狀態關連數據 =======================================
    /// <summary>
    /// 押镖己使用編號
    /// </summary>
    public List<ushort> m_RecordUsingTransportIdList = new List<ushort>();
    /// <summary>
    /// 劫鏢己使用編號
    /// </summary>

    public List<ushort> m_RecordUsingRobberyIdList = new List<ushort>();

    //======================================================================
    //================= 函式 ===============================================
    public bool IsCanUpdate
    { get { return m_RobberyUpdateTime < Singleton<Role>.Inst.serverDateTime; } }

    /// <summary>
    /// Uses the same empty-list test as IsHaveRobberyHateData; IsCanRobbery needs either one to be
    /// true.
    /// </summary>
    public bool IsHaveRobberyNormaData
    { get { return (!(m_RobberyNormalList.Count == 0)); } }
    /// <summary>
    /// True once the last GetRobberyData packet held at least one hate mission.
    /// </summary>
    public bool IsHaveRobberyHateData
    { get { return (!(m_RobberyHateList.Count == 0)); } }

    /// <summary>
    /// The count comes from the last byte of the GetTransportData packet, and any non-zero value
    /// counts as available.
    /// </summary>
    public bool IsHaveTransportCount()
    {
        return (!(m_TransportCount == 0));
    }

    /// <summary>
    /// Returns true only when a team has the given state and is also finished; a team in that state
    /// that is still running does not count. IsHaveReddot calls this with SuccessNotGain.
    /// </summary>
    public bool IsHaveStateInTeamList(ETransportState iState)
    {
        // Stays false for an empty team list.
        bool isHave = false;

        // Stops at the first match, so the result shows only whether a match exists, not how many.
        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].eState == iState)
            {
                if (m_TransportTeamList[i].IsFinish)
                {
                    isHave = true;
                    break;
                }
            }
        }

        return isHave;
    }
    /// <summary>
    /// 是否有押镖
    /// </summary>
    /// <returns></returns>
    public bool IsHaveOnTransport()
    {
        bool isHave = false;

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (!m_TransportTeamList[i].IsFinish)
            {
                isHave = true;
                break;
            }
        }
        return isHave;
    }

    /// <summary>
    /// 可否讓我有之行任務次數
    /// </summary>
    /// <returns></returns>
    public bool IsHaveRobberyCount()
    {
        // The count comes from the byte read near the end of GetRobberyData.
        return (!(m_RobberyCount == 0));
    }

    /// <summary>
    /// 是否可以執行搶劫
    /// </summary>
    /// <returns></returns>
    public bool IsCanRobbery()
    {
        if (IsHaveRobberyCount())
        {
            if (IsHaveRobberyNormaData || IsHaveRobberyHateData)
            {
                return true;
            }
            else return false;
        }
        else return false;
    }

    /// <summary>
    /// Requires a non-zero transport count and at least one mission id from the last
    /// GetTransportData packet.
    /// </summary>
    public bool IsCanTransport()
    {
        if (IsHaveTransportCount())
        {
            if (m_MissionIdList.Count != 0)
            {
                return true;
            }
            else return false;
        }
        else return false;
    }



    /// <summary>
    /// 我的劫镖是否到時間
    /// </summary>
    /// <returns></returns>
    public bool IsHaveRobberyFinish()
    {
        bool isHave = false;

        for (int i = 0; i < m_RobberyTeamList.Count; i++)
        {
            if (m_RobberyTeamList[i].eState == ETransportState.SuccessNotGain)
            {
                if (m_RobberyTeamList[i].IsFinish)
                {
                    isHave = true;
                    break;
                }
            }
        }
        return isHave;
    }

    /// <summary>
    /// True when UpdateIsRobbery or GetRobberyData has left at least one record in
    /// m_RobberyMeRecordList.
    /// </summary>
    public bool IsHaveRecordData()
    {
        return (!(m_RobberyMeRecordList.Count == 0));
    }

    /// <summary>
    /// Below role level 44 no dot is shown at all. Otherwise any one of four conditions turns it
    /// on: transport count left, a finished transport awaiting its reward, a robbery that can be
    /// started, or a finished robbery awaiting its reward.
    /// </summary>
    public bool IsHaveReddot()
    {
        if (Singleton<Role>.Inst.roleData.level < 44) return false;

        return (IsHaveTransportCount() || IsHaveStateInTeamList(ETransportState.SuccessNotGain) ||
                IsCanRobbery() || IsHaveRobberyFinish());
    }

    /// <summary>
    /// Counts the transport teams that still take a slot: every unfinished team, plus finished
    /// teams in SuccessNotGain whose reward has not been claimed. The list is full at 30 such
    /// teams; for example, 28 running and 2 unclaimed gives true.
    /// </summary>
    public bool IsTransintingFull()
    {
        byte count = 0;

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {

            // The second clause only adds the finished-and-unclaimed case, because unfinished
            // teams are already counted by the first clause.
            if (!m_TransportTeamList[i].IsFinish ||
                (m_TransportTeamList[i].IsFinish && m_TransportTeamList[i].eState == ETransportState.SuccessNotGain))
            {
                count++;
            }
        }

        return (count >= 30);
    }

    /// <summary>
    /// Uses the same rule as IsTransintingFull: an unfinished team always counts, and a finished
    /// team counts only while it is in SuccessNotGain. Thirty or more such teams means full.
    /// </summary>
    public bool IsRobberyFull()
    {
        byte count = 0;

        for (int i = 0; i < m_RobberyTeamList.Count; i++)
        {
            // For a finished team the inner IsFinish test never fires, so only the state check
            // decides whether the team is skipped.
            if (m_RobberyTeamList[i].IsFinish)
            {
                if (!m_RobberyTeamList[i].IsFinish)
                {
                    continue;
                }

                if (m_RobberyTeamList[i].eState != ETransportState.SuccessNotGain)
                {
                    continue;
                }
            }

            count++;

        }

        return (count >= 30);
    }


    /// <summary>
    /// 檢查這個武將是否在己執行任務中
    /// </summary>
    /// <param name="iHeroId"></param>
    /// <returns></returns>

    public bool IsThisHeroBusy(ushort iHeroId)
    {
        bool isHave = m_RecordUseHeroIdList.Exists(delegate(ushort item)
        {
            return item == iHeroId;
        });

        return isHave;
    }

    /// <summary>
    /// 設定隊伍陣形
    /// </summary>
    /// <param name="iTeamAty"></param>
    public void SetTransportTeamData(ushort[] iTeamAty)
    {
        m_CurTransportTeam = iTeamAty;
    }

    /// <summary>
    /// 把人安插在队员编辑区
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iHeroId"></param>
    public void SetHeroOnTeam(int iIndex, ushort iHeroId)
    {
        if (iIndex > 3)
        {
            return;
        }
        m_CurTransportTeam[iIndex] = iHeroId;
    }

    /// <summary>
    /// Has no index check, unlike SetHeroOnTeam. After storing the hero it asks a visible
    /// UITransport to redo its enemy preview. The CanAccept tab passes the edit team and the
    /// transport mission data; other tabs pass only the robbery mission data.
    /// </summary>
    public void SetHeroOnEditTeam(int iIndex, ushort iHeroId)
    {
        m_CurEditTeam[iIndex] = iHeroId;

        UITransport instance = UIs.GetUI<UITransport>();

        if (instance != null && instance.isVisible)
        {
            if(instance.m_CurClickTopTab == ETansporTopTab.CanAccept)
            instance.UpdateEnemyForEditTeam(m_CurEditTeam, m_CurClickTransportData);
            else
            instance.UpdateEnemyForEditTeam(m_CurClickRobberyMissionData);
        }

    }

    /// <summary>
    /// 清掉当前选人栏的豪杰
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iHeroId"></param>
    public void ClearHeroOnTeam(int iIndex, ushort iHeroId)
    {
        if (iIndex > 3)
        {
            return;
        }
        m_CurTransportTeam[iIndex] = 0;
    }

    /// <summary>
    /// Slot 0 is the leader; 0 means no leader has been placed.
    /// </summary>
    public ushort GetCurLeaderHeroId()
    {
        return m_CurTransportTeam[0];
    }

    /// <summary>
    /// Zeros the array in place, so an array handed in by SetTransportTeamData is cleared as well.
    /// </summary>
    public void ClearCurTeam()
    {
        for (int i = 0; i < m_CurTransportTeam.Length; i++)
        {
            m_CurTransportTeam[i] = 0;
        }

    }

    public void ClearEfitTeam()
    {
        for (int i = 0; i < m_CurEditTeam.Length; i++)
        {
            m_CurEditTeam[i] = 0;
        }
    }
    /// <summary>
    /// GetCurEditTeamEmptyIndex
    /// </summary>
    /// <returns></returns>
    public int GetCurEditTeamEmptyIndex()
    {
        int index = 0;
        index = Array.IndexOf(m_CurEditTeam, m_Empty);

        if (index < 0)
        {
            return Singleton<Transport>.Inst.m_CurSeletIndex;
        }

        Singleton<Transport>.Inst.m_CurSeletIndex = index;
        return index;
    }

    /// <summary>
    /// 初始化隨機文字
    /// </summary>
    public void InitRandomWordData()
    {
        m_RandomTransportWordList.Clear();

        RandomWordData tmpData;

        for (int i = 0; i <= RANDOM_WORD_COUNT - 1; i++)
        {
            tmpData = new RandomWordData();

            tmpData.m_StrId = START_TRANSPORT_WORD_ID + (uint)i;
            tmpData.m_Sec = m_WordSecAry[i];

            m_RandomTransportWordList.Add(i + 1, tmpData);
        }

        m_RandomRobberyWordList.Clear();

        for (int i = 0; i <= RANDOM_WORD_COUNT - 1; i++)
        {
            tmpData = new RandomWordData();

            tmpData.m_StrId = START_ROBBERY_WORD_ID + (uint)i;
            tmpData.m_Sec = m_WordSecAry[i];

            m_RandomRobberyWordList.Add(i + 1, tmpData);
        }
    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so tmp is 1 to 10, the
    /// same as the table keys. If InitRandomWordData has not run, the key is missing and a default
    /// RandomWordData is returned instead of null.
    /// </summary>
    public RandomWordData GetRandomTransportWord()
    {
        int tmp = 0;

        tmp = UnityEngine.Random.Range(1, RANDOM_WORD_COUNT + 1);

        RandomWordData tmpData = new RandomWordData();

        if (m_RandomTransportWordList.ContainsKey(tmp))
        {
            tmpData = m_RandomTransportWordList[tmp];
        }

        return tmpData;
    }

    /// <summary>
    /// Same as GetRandomTransportWord, but draws from the robbery table.
    /// </summary>
    public RandomWordData GetRandomRobberyWord()
    {
        int tmp = 0;

        tmp = UnityEngine.Random.Range(1, RANDOM_WORD_COUNT + 1);

        RandomWordData tmpData = new RandomWordData();

        if (m_RandomRobberyWordList.ContainsKey(tmp))
        {
            tmpData = m_RandomRobberyWordList[tmp];
        }

        return tmpData;
    }



    //======================================================================
    //================== 接收訊息 =================================
    /// <summary>
    /// 接收訊息 -- 押镖
    /// </summary>
    /// <param name="iPacket"></param>
    public void GetTransportData(Packet iPacket)
    {
        m_MissionIdList.Clear();
        // The hero-busy list is emptied here but not rebuilt; it stays empty until
        // UpdateUsingHeroId runs.
        m_RecordUseHeroIdList.Clear();
        m_TransportTeamIdList.Clear();
        m_TransportTeamList.Clear();


        TransportTeamData tmpData;

        //------ 可出發任務ID列表

        byte count = iPacket.Get<byte>((byte)0);

        for (int i = 0; i < count; i++)
        {
            ushort id = iPacket.Get<ushort>((ushort)0);

            m_MissionIdList.Add(id);
        }

        //------- 押镖隊伍
        count = iPacket.Get<byte>((byte)0);

        for (int i = 0; i < count; i++)
        {
            tmpData = iPacket.Get<TransportTeamData>(new TransportTeamData());

            m_TransportTeamIdList.Add(tmpData.TransportId);
            m_TransportTeamList.Add(tmpData);
        }

        //-------- 任務進行數值

        m_TransportCount = iPacket.Get<byte>((byte)0);

        // The refresh runs only while the window is visible; the main-screen dot below is updated
        // either way.
        UITransport instance = UIs.GetUI<UITransport>();

        if (instance != null && instance.isVisible)
        {
            instance.UpdateRedDot();
            instance.UpdateCount(ETansportLeftTab.Transport);

            switch (m_CurStep)
            {
                // With no sub-step open, only the CanAccept and Tansporting lists are reloaded,
                // and only when the Transport left tab is selected.
                case EStep.Non:
                    {
                        if (m_CurClickLeftTab == ETansportLeftTab.Transport)
                        {
                            if (m_CurClickTopTab == ETansporTopTab.CanAccept)
                            {
                                instance.UpdateLoop(ETansporTopTab.CanAccept);
                            }
                            else if (m_CurClickTopTab == ETansporTopTab.Tansporting)
                            {
                                instance.UpdateLoop(ETansporTopTab.Tansporting);
                            }
                            else if (m_CurClickTopTab == ETansporTopTab.TansportFinish)
                            {
                            }
                        }
                    }
                    break;

                // The mission detail view is closed by resetting the window to the Transport tab's
                // CanAccept list.
                case EStep.TransportInfo:
                    {
                        instance.InitUI(ETansportLeftTab.Transport, ETansporTopTab.CanAccept, EStep.Non);
                    }
                    break;

                case EStep.EditTeam:
                    {

                    }
                    break;

            }

        }

        UIMain uiMain = UIs.GetUI<UIMain>();

        if (uiMain != null)
        {
            uiMain.UpdateTransportDot();
        }

    }

    /// <summary>
    /// 接收訊息 -- 劫鏢
    /// </summary>
    /// <param name="iPacket"></param>
    public void GetRobberyData(Packet iPacket)
    {
        m_RobberyNormalList.Clear();
        m_RobberyHateList.Clear();
        m_RobberyTeamList.Clear();
        m_RobberyMeRecordList.Clear();

        //------ 一般任務列表

        byte count = iPacket.Get<byte>((byte)0);

        RobberyMissionData tmpMission;

        for (int i = 0; i < count; i++)
        {
            tmpMission = new RobberyMissionData();

            // Each mission is read as: index byte, transport id, name, four team hero ids, and
            // total fight power as UInt32. The hate list below uses the same layout.
            tmpMission.RobberyIndex = iPacket.Get<byte>((byte)0);
            tmpMission.TransportId = iPacket.Get<ushort>((ushort)0);
            tmpMission.Name = iPacket.Get<string>(String.Empty);
            tmpMission.TeamAry = new ushort[4];

            for (int j = 0; j < tmpMission.TeamAry.Length; j++)
            {
                tmpMission.TeamAry[j] = iPacket.Get<ushort>((ushort)0);
            }

            tmpMission.TotalFightPoint = iPacket.Get<UInt32>((UInt32)0);

            m_RobberyNormalList.Add(tmpMission);
        }

        //------- 仇恨任務列表
        count = iPacket.Get<byte>((byte)0);

        for (int i = 0; i < count; i++)
        {
            tmpMission = new RobberyMissionData();

            tmpMission.RobberyIndex = iPacket.Get<byte>((byte)0);
            tmpMission.TransportId = iPacket.Get<ushort>((ushort)0);
            tmpMission.Name = iPacket.Get<string>(String.Empty);
            tmpMission.TeamAry = new ushort[4];

            for (int j = 0; j < tmpMission.TeamAry.Length; j++)
            {
                tmpMission.TeamAry[j] = iPacket.Get<ushort>((ushort)0);
            }

            tmpMission.TotalFightPoint = iPacket.Get<UInt32>((UInt32)0);
            m_RobberyHateList.Add(tmpMission);
        }

        //--- 我的刼镖列表        

        count = iPacket.Get<byte>((byte)0);

        RobberyTeamData tmpTeam;

        for (int i = 0; i < count; i++)
        {
            tmpTeam = new RobberyTeamData();

            tmpTeam.Index = iPacket.Get<byte>((byte)0);
            tmpTeam.TransportId = iPacket.Get<ushort>((ushort)0);
            tmpTeam.TeamAry = new ushort[4];

            for (int j = 0; j < tmpTeam.TeamAry.Length; j++)
            {
                tmpTeam.TeamAry[j] = iPacket.Get<ushort>((ushort)0);
            }
            // Times arrive as OLE Automation dates (doubles) and are turned into DateTime with
            // FromOADate.
            tmpTeam.FinishTime = DateTime.FromOADate(iPacket.Get<double>((double)0));
            tmpTeam.StateId = iPacket.Get<byte>((byte)0);
            tmpTeam.SortTime = DateTime.FromOADate(iPacket.Get<double>((double)0));
            tmpTeam.Name = iPacket.Get<string>(String.Empty);

            m_RobberyTeamList.Add(tmpTeam);
        }

        //-------------自我關聯紀錄
        count = iPacket.Get<byte>((byte)0);

        RobberyMeRecordData tmpMeRecord;

        for (int i = 0; i < count; i++)
        {
            // Each record is read as: name, level (ushort), VIP level, head picture id, head frame
            // id, then mission id. UpdateIsRobbery reads the same layout after its header.
            tmpMeRecord = new RobberyMeRecordData();


            tmpMeRecord.RobberyMePlayerData = new RobberyMePlayerData();

            tmpMeRecord.RobberyMePlayerData.Name = iPacket.Get<string>(String.Empty);
            tmpMeRecord.RobberyMePlayerData.Level = iPacket.Get<ushort>((ushort)0);
            tmpMeRecord.RobberyMePlayerData.VipLevel = iPacket.Get<byte>((byte)0);
            tmpMeRecord.RobberyMePlayerData.HeadPicId = iPacket.Get<byte>((byte)0);
            tmpMeRecord.RobberyMePlayerData.HeadFrameId = iPacket.Get<byte>((byte)0);

            tmpMeRecord.MissionId = iPacket.Get<ushort>((ushort)0);

            m_RobberyMeRecordList.Add(tmpMeRecord);
        }


        count = iPacket.Get<byte>((byte)0);

        m_RobberyCount = count;

        m_RobberyUpdateTime = DateTime.FromOADate(iPacket.Get<double>((double)0));

        // Any update permission is reset whenever a new robbery list arrives.
        m_IsCanUpdateRobbery = false;

        UITransport instance = UIs.GetUI<UITransport>();
        if (instance != null && instance.isVisible)
        {
            instance.UpdateRedDot();
            instance.UpdateCount(ETansportLeftTab.Robbery);
            // Shows the next update time in a debug label.
            instance.m_LabDebugUpdateTime.text = "下次更新時間 : " + m_RobberyUpdateTime.ToString();

            switch (m_CurStep)
            {
                case EStep.Non:
                    {
                        if (m_CurClickTopTab == ETansporTopTab.CanRobbery)
                        {
                            if (!m_IsRunning)
                            {
                                instance.UpdateLoop(ETansporTopTab.CanRobbery);
                            }
                        }
                        else if (m_CurClickTopTab == ETansporTopTab.CanRevenge)
                        {

                            if (!m_IsRunning)
                            {
                                instance.UpdateLoop(ETansporTopTab.CanRevenge);
                            }
                        }
                    }
                    break;

                case EStep.TransportInfo:
                    {
                        instance.InitUI(ETansportLeftTab.Robbery, m_CurClickTopTab, EStep.Non);
                    }
                    break;

                // While a team is being edited, the method returns here, which also skips the
                // main-screen dot update at the end.
                case EStep.EditTeam:
                    return;

            }
        }


        UIMain uiMain = UIs.GetUI<UIMain>();

        if (uiMain != null)
        {
            uiMain.UpdateTransportDot();
        }
    }

    /// <summary>
    /// 接收訊息 -- 劫鏢檢查是否被劫
    /// </summary>
    /// <param name="iPacket"></param>
    public void UpdateIsRobbery(Packet iPacket)
    {
        IsRobberyUpdate err = iPacket.Get<IsRobberyUpdate>((IsRobberyUpdate)new IsRobberyUpdate());
        RobberyMeRecordData upData;

        {
            upData = new RobberyMeRecordData();
            
            upData.RobberyMePlayerData = new RobberyMePlayerData();

            upData.RobberyMePlayerData.Name = iPacket.Get<string>(String.Empty);
            upData.RobberyMePlayerData.Level = iPacket.Get<ushort>((ushort)0);
            upData.RobberyMePlayerData.VipLevel = iPacket.Get<byte>((byte)0);
            upData.RobberyMePlayerData.HeadPicId = iPacket.Get<byte>((byte)0);
            upData.RobberyMePlayerData.HeadFrameId = iPacket.Get<byte>((byte)0);

            upData.MissionId = iPacket.Get<ushort>((ushort)0);

            m_RobberyMeRecordList.Add(upData);
        }


        // Every transport team whose Index equals the header's TransportIndex gets the new
        // IsRobberyCount.
        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].Index == err.TransportIndex)
            {
                m_TransportTeamList[i].IsRobberyCount = err.IsRobberyCount;
            }
        }

        UITransport instnace = UIs.GetUI<UITransport>();

        if (instnace != null && instnace.isVisible)
        {
            // While the record list is on screen it is redrawn right away; otherwise the records
            // are marked unread and only the red dot is updated.
            if (m_CurClickLeftTab == ETansportLeftTab.NameList)
            {
                instnace.UpdateRecordLoop();
            }
            else
            {
                Singleton<Transport>.Inst.IsReadRecordList = false;

                instnace.UpdateRecordRedDot();
            }
        }
    }

    /// <summary>
    /// 記錄運镖結束失敗的任務武將
    /// </summary>
    /// <returns></returns>
    public List<ushort> GetTransportIsFinishFailHeroId()
    {

        List<ushort> heroIdList = new List<ushort>();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].IsFinish && (m_TransportTeamList[i].eState == ETransportState.Fail))
            {
                for (int j = 0; j < m_TransportTeamList[i].TeamAry.Length; j++)
                {
                    if (m_TransportTeamList[i].TeamAry[j] != 0)
                    {
                        heroIdList.Add(m_TransportTeamList[i].TeamAry[j]);
                    }
                }
            }
        }

        return heroIdList;
    }

    /// <summary>
    /// 記錄完成任務，並獲得 or 被劫的武將
    /// </summary>
    /// <returns></returns>
    public List<ushort> GetRobberyIsFinishFailHeroId()
    {
        List<ushort> heroIdList = new List<ushort>();

        for (int i = 0; i < m_RobberyTeamList.Count; i++)
        {
            if ((m_RobberyTeamList[i].IsFinish && m_RobberyTeamList[i].eState == ETransportState.Fail)
                || (m_RobberyTeamList[i].eState == ETransportState.GainEnd))
            {
                for (int j = 0; j < m_RobberyTeamList[i].TeamAry.Length; j++)
                {
                    if (m_RobberyTeamList[i].TeamAry[j] != 0)
                    {
                        heroIdList.Add(m_RobberyTeamList[i].TeamAry[j]);
                    }
                }
            }
        }

        return heroIdList;
    }


    /// <summary>
    /// 紀錄正在使用押镖的武將編號
    /// </summary>
    public void RecoredUsingTransportHeroId()
    {
        m_RecordUsingTransportIdList.Clear();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            for (int j = 0; j < m_TransportTeamList[i].TeamAry.Length; j++)
            {
                if (!m_TransportTeamList[i].IsFinish || m_TransportTeamList[i].eState == ETransportState.SuccessNotGain)
                {
                    if (m_TransportTeamList[i].TeamAry[j] != 0)
                    {
                        m_RecordUsingTransportIdList.Add(m_TransportTeamList[i].TeamAry[j]);
                    }
                }

            }
        }
    }

    /// <summary>
    /// 紀錄正在使用劫鏢的武將編號
    /// </summary>
    public void RecoredUsingRobberyHeroId()
    {
        m_RecordUsingRobberyIdList.Clear();

        for (int i = 0; i < m_RobberyTeamList.Count; i++)
        {
            for (int j = 0; j < m_RobberyTeamList[i].TeamAry.Length; j++)
            {
                if (!m_RobberyTeamList[i].IsFinish || m_RobberyTeamList[i].eState == ETransportState.SuccessNotGain)
                {
                    if (m_RobberyTeamList[i].TeamAry[j] != 0)
                    {
                        m_RecordUsingRobberyIdList.Add(m_RobberyTeamList[i].TeamAry[j]);
                    }
                }

            }
        }
    }

    /// <summary>
    /// 更新正在使用的武將編號
    /// </summary>
    public void UpdateUsingHeroId()
    {
        m_RecordUseHeroIdList.Clear();

        for (int i = 0; i < m_RecordUsingTransportIdList.Count; i++)
        {
            m_RecordUseHeroIdList.Add(m_RecordUsingTransportIdList[i]);
        }

        for (int i = 0; i < m_RecordUsingRobberyIdList.Count; i++)
        {
            m_RecordUseHeroIdList.Add(m_RecordUsingRobberyIdList[i]);
        }

    }




    //=====================================================
    //==================== 送出訊息 =======================

    /// <summary>
    /// 要求開始運镖
    /// </summary>
    /// <param name="iTransportId">任務編號</param>
    /// <param name="iTeamAry">隊伍</param>
    public void Send_Request_Transport(ushort iTransportId, ushort[] iTeamAry)
    {
        if (iTeamAry == null || iTeamAry[0] == 0)
        {
            return;
        }

        if (iTransportId == 0)
        {
            D.Log("任務ID錯誤, Id = " + iTransportId);
            return;
        }

        Packet packet = new Packet();
        packet.Add(iTransportId);
        for (int i = 0; i < Singleton<Transport>.Inst.m_CurTransportTeam.Length; i++)
        {
            packet.Add(Singleton<Transport>.Inst.m_CurTransportTeam[i]);
        }

        ClientSocket.Send(ClientSocket.OpcodeIA._TAG_TRANSPORT, 1, packet, true, true);
    }

    /// <summary>
    /// 發送要求劫镖
    /// </summary>
    /// <param name="iRobberyKind">1 - 一般  2 - 仇恨</param>
    ///  <param name="iRobbertIndex">選擇搶劫對象的index / 0 - 刷新任務</param>
    public void Send_Request_Robbery(byte iRobberyKind, byte iRobbertIndex, ushort[] iTeamAry)
    {
        if (iTeamAry == null || iTeamAry[0] == 0)
        {
            return;
        }

        D.Log("C:18_6 <要求劫鏢> kind = " + iRobberyKind + ", RobbertIndex = " + iRobbertIndex);

        Packet packet = new Packet();
        packet.Add(iRobberyKind);
        packet.Add(iRobbertIndex);
        for (int i = 0; i < Singleton<Transport>.Inst.m_CurTransportTeam.Length; i++)
        {
            packet.Add(Singleton<Transport>.Inst.m_CurTransportTeam[i]);
        }

        ClientSocket.Send(ClientSocket.OpcodeIA._TAG_TRANSPORT, 6, packet, true, true);
    }

    /// <summary>
    /// 要求領取劫鏢獎勵
    /// </summary>
    /// <param name="iRobberyIndex"></param>
    public void Send_GetRobberyReward(byte iRobberyIndex)
    {
        D.Log(" C:18_07 <要求領取劫鏢獎勵>  iRobberyIndex = " + iRobberyIndex);

        Packet packet = new Packet();
        packet.Add(iRobberyIndex);

        ClientSocket.Send(ClientSocket.OpcodeIA._TAG_TRANSPORT, 7, packet, true, true);
    }

    /// <summary>
    /// 要求領取押镖獎勵
    /// </summary>
    /// <param name="iId"></param>
    public void Send_GetTransportReward(ushort iId)
    {
        Packet packet = new Packet();
        packet.Add(iId);

        ClientSocket.Send(ClientSocket.OpcodeIA._TAG_TRANSPORT, 2, packet, true, true);
    }


    /// <summary>
    /// 要求更新刼镖任務列表
    /// </summary>
    public void Send_UpdateRobberyList()
    {

        if (!m_IsCanUpdateRobbery)
        {
            D.Log("可更新時間 = " + m_RobberyUpdateTime);
        }

    }


    /// <summary>
    /// 取得押镖獎勵描述物品
    /// </summary>
    /// <param name="iId"></param>
    /// <returns></returns>
    public List<RewardData> GetTransportRewardList(ushort iId)
    {
        TransportData tmpData;
        List<RewardData> RewardItemList = new List<RewardData>();

        if (Singleton<Data>.Inst.m_TansportData.ContainsKey(iId))
        {
            tmpData = Singleton<Data>.Inst.m_TansportData[iId];


            for (int i = 0; i < tmpData.RewardDataAry.Length; i++)
            {
                if (tmpData.RewardDataAry[i].itemId != 0)
                {
                    RewardItemList.Add(tmpData.RewardDataAry[i]);
                }
            }

        }

        return RewardItemList;
    }

    /// <summary>
    /// 取得 我的押镖列表 By 是否結束
    /// </summary>
    /// <param name="iIsFinish">是否結束</param>
    /// <param name="iIsSort">是否要排序</param>
    /// <returns></returns>
    public List<TransportTeamData> GetTransportTeamList(bool iIsFinish = false, bool iIsSort = false)
    {
        List<TransportTeamData> tmpList = new List<TransportTeamData>();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].IsFinish == iIsFinish)
            {
                tmpList.Add(m_TransportTeamList[i]);
            }
        }

        if (iIsSort)
        {
            tmpList.Sort(SortByFinishData);
        }

        return tmpList;
    }

    /// <summary>
    /// Returns only finished teams, unclaimed ones (IsNotGain) first and claimed ones after. Each
    /// group is sorted by SortTime, newest first. Unfinished teams are not included.
    /// </summary>
    public List<TransportTeamData> GetTransportTeamListVer2()
    {
        List<TransportTeamData> tmpAll = new List<TransportTeamData>();

        List<TransportTeamData> tmpFinish = new List<TransportTeamData>();

        List<TransportTeamData> tmpUnFinish = new List<TransportTeamData>();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].IsFinish)
            {
                tmpAll.Add(m_TransportTeamList[i]);

            }
        }

        for (int i = 0; i < tmpAll.Count; i++)
        {
            if (tmpAll[i].IsNotGain)
            {

                tmpFinish.Add(tmpAll[i]);
            }
        }



        tmpFinish.Sort(SortByTransportFinishData);

        for (int i = 0; i < tmpAll.Count; i++)
        {
            if (!tmpAll[i].IsNotGain)
            {

                tmpUnFinish.Add(tmpAll[i]);
            }
        }

        tmpUnFinish.Sort(SortByTransportFinishData);

        for (int i = 0; i < tmpUnFinish.Count; i++)
        {
            tmpFinish.Add(tmpUnFinish[i]);
        }

        return tmpFinish;
    }

    /// <summary>
    /// Builds the same two-group, newest-first ordering as GetTransportTeamListVer2, but from the
    /// robbery teams.
    /// </summary>
    public List<RobberyTeamData> GetRobberyTeamListVer2()
    {
        List<RobberyTeamData> tmpAll = new List<RobberyTeamData>();

        List<RobberyTeamData> tmpFinish = new List<RobberyTeamData>();

        List<RobberyTeamData> tmpUnFinish = new List<RobberyTeamData>();

        for (int i = 0; i < m_RobberyTeamList.Count; i++)
        {
            if (m_RobberyTeamList[i].IsFinish)
            {
                tmpAll.Add(m_RobberyTeamList[i]);

            }
        }

        for (int i = 0; i < tmpAll.Count; i++)
        {
            if (tmpAll[i].IsNotGain)
            {

                tmpFinish.Add(tmpAll[i]);
            }
        }

        tmpFinish.Sort(SortByRobberyFinishData);

        for (int i = 0; i < tmpAll.Count; i++)
        {
            if (!tmpAll[i].IsNotGain)
            {

                tmpUnFinish.Add(tmpAll[i]);
            }
        }

        tmpUnFinish.Sort(SortByRobberyFinishData);

        for (int i = 0; i < tmpUnFinish.Count; i++)
        {
            tmpFinish.Add(tmpUnFinish[i]);
        }

        return tmpFinish;
    }

    /// <summary>
    /// 獲取劫鏢列表
    /// </summary>
    /// <param name="iIsFinish"></param>
    /// <param name="iIsSort"></param>
    /// <returns></returns>
    public List<RobberyTeamData> GetRobberyTeamList(bool iIsFinish = false, bool iIsSort = false)
    {
        List<RobberyTeamData> tmpList = new List<RobberyTeamData>();

        for (int i = 0; i < m_RobberyTeamList.Count; i++)
        {
            if (m_RobberyTeamList[i].IsFinish == iIsFinish)
            {
                tmpList.Add(m_RobberyTeamList[i]);
            }
        }

        return tmpList;
    }

    /// <summary>
    /// Puts IsNotGain teams ahead of the others. It returns 0 for any two teams with the same flag,
    /// so it gives no order within a group.
    /// </summary>
    private int SortByFinishData(TransportTeamData iDataA, TransportTeamData iDataB)
    {
        if (iDataA.IsNotGain && !iDataB.IsNotGain)
        {
            return -1;
        }
        else if (!iDataA.IsNotGain && iDataB.IsNotGain)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Compares in descending order, so the later SortTime comes first; for example, a team sorted
    /// at 12:00 goes before one at 11:00.
    /// </summary>
    private int SortByTransportFinishData(TransportTeamData iDataA, TransportTeamData iDataB)
    {
        if (iDataA.SortTime > iDataB.SortTime)
        {
            return -1;
        }
        else if (iDataA.SortTime < iDataB.SortTime)
        {
            return 1;
        }

        return 0;
    }

    private int SortByRobberyFinishData(RobberyTeamData iDataA, RobberyTeamData iDataB)
    {
        if (iDataA.SortTime > iDataB.SortTime)
        {
            return -1;
        }
        else if (iDataA.SortTime < iDataB.SortTime)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// 取得正在運镖中的編號
    /// </summary>

    public List<ushort> GetTransportingIdList()
    {
        List<ushort> tmpList = new List<ushort>();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (!m_TransportTeamList[i].IsFinish)
            {
                tmpList.Add(m_TransportTeamList[i].TransportId);
            }
        }

        return tmpList;
    }

    /// <summary>
    /// 取得正在運镖中的編號
    /// </summary>

    public List<ushort> GetTransportingIdListVer2()
    {
        List<ushort> tmpList = new List<ushort>();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].FinishTime > Singleton<Role>.Inst.serverDateTime)
            {
                tmpList.Add(m_TransportTeamList[i].TransportId);
            }
        }

        return tmpList;
    }

    /// <summary>
    /// 取得已結束的運镖編號
    /// </summary>
    /// <returns></returns>
    public List<ushort> GetFinishIdListVer2()
    {
        List<ushort> tmpList = new List<ushort>();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].FinishTime < Singleton<Role>.Inst.serverDateTime)
            {
                tmpList.Add(m_TransportTeamList[i].TransportId);
            }
        }

        return tmpList;
    }

    /// <summary>
    /// 依編號取得 管理的運镖列表--with 編號
    /// </summary>
    /// <param name="iId"></param>
    /// <returns></returns>
    public TransportTeamData GetTransportTeamData(ushort iId)
    {
        TransportTeamData iData = new TransportTeamData();

        if (m_TransportTeamList.Exists(delegate(TransportTeamData item) { return item.TransportId == iId; }))
        {
            iData = m_TransportTeamList.Find(delegate(TransportTeamData item) { return item.TransportId == iId; });
        }

        return iData;
    }

    /// <summary>
    /// 依編號取得結束 管理的運镖列表--with 編號
    /// </summary>
    /// <param name="iId"></param>
    /// <returns></returns>
    public TransportTeamData GetTransportTeamOnFinish(ushort iId)
    {
        TransportTeamData iData = new TransportTeamData();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].TransportId == iId)
            {
                if (m_TransportTeamList[i].FinishTime > Singleton<Role>.Inst.serverDateTime)
                {
                    iData = m_TransportTeamList[i];
                }

            }
        }

        return iData;
    }

    /// <summary>
    /// 依編號取得進行中 管理的運镖列表--with 編號
    /// </summary>
    /// <param name="iId"></param>
    /// <returns></returns>
    public TransportTeamData GetTransportTeamOnING(ushort iId)
    {
        TransportTeamData iData = new TransportTeamData();

        for (int i = 0; i < m_TransportTeamList.Count; i++)
        {
            if (m_TransportTeamList[i].TransportId == iId)
            {
                if (m_TransportTeamList[i].FinishTime < Singleton<Role>.Inst.serverDateTime)
                {
                    iData = m_TransportTeamList[i];
                }
            }
        }

        return iData;
    }


    public List<ushort> GetFinishIdList()
    {
        List<ushort> tmpList = new List<ushort>();


        return tmpList;
    }

    /// <summary>
    /// 隊長特別加成文字敘述
    /// </summary>
    public string GetLeaderAddition(ushort iLeaderId)
    {
        string txt = String.Empty;

        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarriorByID((ushort)iLeaderId);

        AttributeEffect[] iEffect = new AttributeEffect[2];

        if (Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iLeaderId))
        {
            Singleton<Data>.Inst.m_HeroData[(byte)iLeaderId].GetCaptainEffect(ref iEffect, warrior.star);

            txt = Extension.GetAttributeText(iEffect[0], "[FCFAD2]");

            if (warrior.star >= 4)
            {
                txt += " ; " + Extension.GetAttributeText(iEffect[1], "[FCFAD2]");
            }
        }

        return txt;
    }



    /// <summary>
    /// 匹配目前隊長是否跟組隊提示編號一致
    /// </summary>
    /// <param name="iPointHeroId"></param>
    /// <returns></returns>

    public bool IsLeaderPointHero(ushort iPointHeroId)
    {
        bool isCheck = false;

        if (iPointHeroId == m_CurTransportTeam[0])
        {
            isCheck = true;
        }

        return isCheck;
    }

    /// <summary>
    /// 計算 除隊長外 是否有其他隊員
    /// </summary>
    /// <param name="iCurTeamAry"></param>
    /// <returns></returns>
    private bool IsHaveMember(ushort[] iCurTeamAry)
    {
        bool isHave = false;

        for (int i = 1; i < iCurTeamAry.Length; i++)
        {
            if (iCurTeamAry[i] != 0)
            {
                isHave = true;
                break;
            }

        }

        return isHave;
    }

    /// <summary>
    /// 計算被攻擊的機率
    /// </summary>
    /// <param name="iCurTeamAry">組隊武將陣形</param>
    /// <param name="iTransportData">任務管理設定</param>
    /// <returns></returns>
    public byte CalculateEnemyRate(ushort[] iCurTeamAry, TransportData iTransportData)
    {
        if (iCurTeamAry == null)
        {
            return 0;
        }

        byte firstRate = 0;

        ushort captainId = iCurTeamAry[0];

        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarriorByID(captainId);

        //================== 隊長勝率計算 ======================

        if (iCurTeamAry[0] == iTransportData.PointHeroId)
        {
            // When the leader is the mission's point hero and at or under the suggested FP, the
            // rate is 50 to 80. For example, FP 800 against a suggestion of 1000 gives
            // 800/1000*30+50 = 74.
            if (warrior.Fighting <= iTransportData.PointSuggestFP)
            {
                firstRate = (byte)((float)warrior.Fighting / (float)iTransportData.PointSuggestFP * 30f + 50f);
            }
            else
            {
                // Above the suggestion, the rate climbs from 80 toward 95 as FP nears PointMaxFP,
                // and is capped at 100. For example, FP 1200 with suggest 1000 and max 2000 gives
                // 200/1000*15+80 = 83.
                firstRate = (byte)((float)(warrior.Fighting - iTransportData.PointSuggestFP) / (float)(iTransportData.PointMaxFP - iTransportData.PointSuggestFP) * 15f + 80f);

                if (firstRate > 100)
                {
                    firstRate = 100;
                }
            }
        }
        else
        {
            // Any other leader is measured against twice the suggestion and capped at 40. For
            // example, FP 1000 against suggest 1000 gives 1000/2000*40 = 20.
            firstRate = (byte)((float)warrior.Fighting / (iTransportData.PointSuggestFP * 2) * 40f);

            if (firstRate > 40)
            {
                firstRate = 40;
            }
        }



        //============= 隊員勝率加成計算=======================

        UInt32 totalPoint = 0;

        if (IsHaveMember(iCurTeamAry))
        {
            WarriorSaveData tmpdata;

            byte rate2 = 0;

            for (int i = 1; i < 4; i++)
            {
                if (iCurTeamAry[i] != 0)
                {
                    tmpdata = Singleton<Warrior>.Inst.GetWarriorByID(iCurTeamAry[i]);

                    totalPoint += tmpdata.Fighting;
                }
            }


            // Member FP is measured against four times the suggestion, plus 0.05, times 20, and
            // capped at 20. For example, a member total of 2000 with suggest 1000 gives
            // (0.5+0.05)*20 = 11, so a leader rate of 74 becomes 85.
            rate2 = (byte)(((float)totalPoint / (iTransportData.PointSuggestFP * 4) + 0.05) * 20);

            if (rate2 > 20)
            {
                rate2 = 20;
            }

            firstRate += rate2;

            if (firstRate > 100)
            {
                firstRate = 100;
            }
        }

        // With a win rate of 85 the result is 15; a win rate of 100 gives 0.
        return (byte)(100 - firstRate);
    }
}
