/*
 * Keeps the client-side state of the arena activity and fills it from server replies on message
 * group 31. Send methods issue requests, and the matching ProtocolBack methods read the replies
 * field by field in a fixed order. Reward, enemy and rank arrays are sized by the number of arena
 * rows in the activity table and indexed by the reply's 1-based arena index. SendProtocol_31_006
 * sets a counter that ProtocolBack_31_006 counts down, and the arena hall is refreshed once it
 * reaches zero. The structs below hold decoded records and build DateTime values from byte fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CArenaData : Singleton<CArenaData>
{
    private List<ActivityData> m_TableDataList;
    /// <summary>
    /// Rebuilt on every read from CatchTableData, so it follows the arena rows in the activity
    /// table, for example 3 when there are three arena rows.
    /// </summary>
    private int m_DataCount { get { return CatchTableData().Count; } }
    public SArenaRankData[] m_RankData;
    public SArenaEnemyData[] m_EnemyData;

    /// <summary>
    /// Number of 31_006 replies still outstanding. It is set by SendProtocol_31_006 and decremented
    /// in ProtocolBack_31_006.
    /// </summary>
    private int m_SaveSendProtocolCount;
    public SArenaPlayerData m_LastEnemyInfo = new SArenaPlayerData();
    public CArenaReward[] m_ShowReward;
    public byte m_AwardIndex;
    public ushort m_ScenesID;
    public SArenaFireData[] m_FireInfoData;
    public SArenaFireHeroInfo[][] m_FireInfoMyHeroData;
    public SArenaFireHeroInfo[][] m_FireInfoMCompetitorHeroData;

    public bool m_IsFireReddot = false;
    public uint m_DataRoleID = 0;

    /// <summary>
    /// Reward reply for arena iIndex, which is 1-based, so index 1 writes slot 0. The reply holds a
    /// UInt16 rank, a byte count, then count pairs of UInt16 item ID and byte amount, then a uint
    /// role ID. The reads must stay in this order to match the packet.
    /// </summary>
    public void ProtocolBack_31_002(Packet iPacket, byte iIndex)
    {
        if (null == m_ShowReward)
            m_ShowReward = new CArenaReward[m_DataCount];

        m_AwardIndex = iIndex;
        m_ShowReward[iIndex - 1] = new CArenaReward();
        CArenaReward showReward = m_ShowReward[iIndex - 1];
        showReward.m_NowRank        = iPacket.Get<System.UInt16>();
        showReward.m_RewardCount    = iPacket.Get<System.Byte>();
        showReward.m_RewardData     = new CArenaReward.SArenaRewardItem[showReward.m_RewardCount]; 
        for (byte iLoop = 0; iLoop < showReward.m_RewardCount; ++iLoop)
        {
            showReward.m_RewardData[iLoop].m_ItemID     = iPacket.Get<System.UInt16>();
            showReward.m_RewardData[iLoop].m_ItemCount  = iPacket.Get<System.Byte>();
        }
        showReward.m_PlayerRoleID = iPacket.Get<uint>();
        // With at least one reward and a nonzero first item ID, the award UI opens for this arena.
        // With zero rewards, the loss stage plays instead. With rewards whose first ID is 0,
        // neither happens.
        if (showReward.m_RewardCount > 0 && showReward.m_RewardData[0].m_ItemID > 0)
            UIs.OpenUI<UIArena_Award>(iIndex);
        else if (showReward.m_RewardCount <= 0)
        {
            Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, EStageInfoType.Arena_Lose, UIStageAward.EAwardType.Lose_PVP);
        }
    }
    /// <summary>
    /// Opponent list for arena iIndex. Each entry starts with a kind byte, a UInt16 rank and a
    /// UInt32 total. Players then send a name string and a byte head ID. NPCs send a UInt16 NPC ID
    /// and a UInt16 head ID, and their name comes from the rank. A UInt16 level follows, and for
    /// players only, a UInt32 role ID.
    /// </summary>
    public void ProtocolBack_31_004(Packet iPacket, byte iIndex)
    {
        if (null == m_EnemyData)
            m_EnemyData = new SArenaEnemyData[m_DataCount];
        SArenaEnemyData enemyData = m_EnemyData[iIndex - 1];
        enemyData.m_EnemyCount = iPacket.Get<System.Byte>();
        enemyData.m_EnemyInfo = new SArenaPlayerData[enemyData.m_EnemyCount];
        for (byte iLoop = 0; iLoop < enemyData.m_EnemyCount; ++iLoop)
        {
			// The entry is filled into a local copy and stored back into the array at the end of
			// the loop body.
			SArenaPlayerData enemyPlayerData	= enemyData.m_EnemyInfo[iLoop];
            enemyPlayerData.m_TeamKind			= iPacket.Get<System.Byte>();
            enemyPlayerData.m_Rank				= iPacket.Get<System.UInt16>();
            enemyPlayerData.m_TotalFire			= iPacket.Get<System.UInt32>();
            if (enemyPlayerData.m_TeamKind == (byte)EArenaRivalType.Player)
            {
                enemyPlayerData.m_PlayerName    = iPacket.Get<System.String>(string.Empty);
                enemyPlayerData.m_NpcId         = 0;
                enemyPlayerData.m_RoleHeadId    = iPacket.Get<System.Byte>();
                enemyPlayerData.m_NPCRoleHeadId = 0;
            }
            else if (enemyPlayerData.m_TeamKind == (byte)EArenaRivalType.Npc)
            {
                enemyPlayerData.m_NpcId = iPacket.Get<System.UInt16>();
                enemyPlayerData.m_PlayerName = Function.GetArenaName(enemyPlayerData.m_Rank);
                enemyPlayerData.m_NPCRoleHeadId = iPacket.Get<System.UInt16>();
                enemyPlayerData.m_RoleHeadId = 0;
            }
			enemyPlayerData.m_RoleLv			= iPacket.Get<System.UInt16>();
            if (enemyPlayerData.m_TeamKind == (byte)EArenaRivalType.Player)
                enemyPlayerData.m_RoleID = iPacket.Get<System.UInt32>();
            else if (enemyPlayerData.m_TeamKind == (byte)EArenaRivalType.Npc)
                enemyPlayerData.m_RoleID = 0;
            // The enemy record is likewise stored back into its slot after the loop.
            enemyData.m_EnemyInfo[iLoop] = enemyPlayerData;
        }
        m_EnemyData[iIndex - 1] = enemyData;
    }
    /// <summary>
    /// Reads the whole rank record for arena iIndex with one Get call. When this reply brings the
    /// outstanding counter to zero, the hall UI reopens its contents. For example, with three
    /// arenas the third reply triggers the refresh.
    /// </summary>
    public void ProtocolBack_31_006(Packet iPacket, byte iIndex)
    {
        if (null == m_RankData)
            m_RankData = new SArenaRankData[m_DataCount];
        m_RankData[iIndex - 1] = new SArenaRankData();
        m_RankData[iIndex - 1] = iPacket.Get<SArenaRankData>();

        --m_SaveSendProtocolCount;
        if (m_SaveSendProtocolCount == 0)
            UIs.GetUI<UIArena_Hall>().EveryOpenUp();
    }
    /// <summary>
    /// Battle report list. For each report the reply holds the report record, a byte count with
    /// that many of the player's hero records, then a byte count with that many opponent hero
    /// records. The outer arrays are replaced on every reply, and the history UI opens at the end.
    /// </summary>
    public void ProtocolBack_31_007(Packet iPacket)
    {
        byte iCount = iPacket.Get<System.Byte>();
        m_FireInfoData = new SArenaFireData[iCount];
        m_FireInfoMyHeroData = new SArenaFireHeroInfo[iCount][];
        m_FireInfoMCompetitorHeroData = new SArenaFireHeroInfo[iCount][];
        for (byte iLoop = 0; iLoop < iCount; ++iLoop)
        {
            m_FireInfoData[iLoop] = new SArenaFireData();
            // Both strings are set before the record is passed to Get as the value to read into.
            m_FireInfoData[iLoop].m_CompetitorName  = "";
            m_FireInfoData[iLoop].m_LeaveMsg        = "";
            m_FireInfoData[iLoop] = iPacket.Get<SArenaFireData>(m_FireInfoData[iLoop]);
            // The opponent's message is passed through the word filter before it is stored.
            m_FireInfoData[iLoop].m_LeaveMsg        = Text.ParseDirtyWord(m_FireInfoData[iLoop].m_LeaveMsg);
            byte byMyHeroCount = iPacket.Get<System.Byte>();
            m_FireInfoMyHeroData[iLoop] = new SArenaFireHeroInfo[byMyHeroCount];
            for (byte i = 0; i < byMyHeroCount; ++i)
            {
                m_FireInfoMyHeroData[iLoop][i] = new SArenaFireHeroInfo();
                m_FireInfoMyHeroData[iLoop][i] = iPacket.Get<SArenaFireHeroInfo>(new SArenaFireHeroInfo());
            }
            byte byMCompetitorCount = iPacket.Get<System.Byte>();
            m_FireInfoMCompetitorHeroData[iLoop] = new SArenaFireHeroInfo[byMCompetitorCount];
            for (byte i = 0; i < byMCompetitorCount; ++i)
            {
                m_FireInfoMCompetitorHeroData[iLoop][i] = new SArenaFireHeroInfo();
                m_FireInfoMCompetitorHeroData[iLoop][i] = iPacket.Get<SArenaFireHeroInfo>(new SArenaFireHeroInfo());
            }
        }
        UIs.OpenUI<UIBattle_History>();
    }

    /// <summary>
    /// Server time minus iIntoTime, so the result is positive for moments in the past. For example,
    /// a challenge ten minutes ago gives 00:10:00.
    /// </summary>
    public TimeSpan m_DifferentNowTime(DateTime iIntoTime)
    {
        DateTime nowTime = Singleton<Role>.Inst.serverDateTime;
        TimeSpan differentTime = nowTime - iIntoTime;
        return differentTime;
    }
    public void SendProtocol_31_004(byte iIndex = 0)
    {
        Packet packet = new Packet();
        packet.Add(iIndex);
        ClientSocket.Send(31, 4, packet);
        D.Log("C:31_4 <競技場-取得資訊> +競技索引:" + iIndex);
    }
    /// <summary>
    /// Index 0 requests the record of every arena, sending indices 1 to m_DataCount in turn. Each
    /// request carries kind 2 after the index.
    /// </summary>
    public void SendProtocol_31_006(byte iIndex = 0)
    {
        // Set before sending, so ProtocolBack_31_006 counts down from the number of arenas.
        m_SaveSendProtocolCount = m_DataCount;
        Packet packet = new Packet();
        if (iIndex <= 0)
        {
            for (byte iLoop = 0; iLoop < m_DataCount; ++iLoop)
            {
                packet = new Packet();
                packet.Add((byte)(iLoop + 1));
                packet.Add((byte)2);
                ClientSocket.Send(31, 6, packet);
                D.Log("C:31_6 <競技場-取得資訊> +競技索引:" + (iLoop + 1) + " +kind: 2");
            }
        }
        else
        {
            packet.Add(iIndex);
            packet.Add((byte)2);
            ClientSocket.Send(31, 6, packet);
            D.Log("C:31_6 <競技場-取得資訊> +競技索引:" + iIndex + " +kind: 2");
        }
    }
    /// <summary>
    /// Marks the battle reports as read and clears the red dot in both this data and the arena UI.
    /// </summary>
    public void SendProtocol_31_008()
    {
        ClientSocket.Send(31, 8, false, true);
        m_IsFireReddot = false;
        UIs.GetUI<UIArena>().FireRedDot(false);
        D.Log("C:31_8 <競技場-已讀戰報>");
    }
    /// <summary>
    /// 競技場類型資料表
    /// </summary>
    /// <returns>[0]<3人競技場> [1]<6人競技場> [2]<9人競技場></returns>
    public List<ActivityData> CatchTableData()
    {
        // Returns the stored list if one has been set. Otherwise it builds a fresh list on each
        // call.
        if (null != m_TableDataList)
            return m_TableDataList;
        
        List<ActivityData> iList = new List<ActivityData>();
        // Walks activity keys 1 through the table's count and keeps only Arena rows in key order.
        // The loop stops at the first missing key and returns what it has so far.
        for (byte iLoop = 1; iLoop <= Singleton<Data>.Inst.m_DactivityData.Count; ++iLoop)
        {
            if(!Singleton<Data>.Inst.m_DactivityData.ContainsKey(iLoop))
                return iList;
            ActivityData datBattle = Singleton<Data>.Inst.m_DactivityData[iLoop];
            if (Singleton<Data>.Inst.m_DactivityData[iLoop].activityKind != EActivityTag.Arena)
                continue;//如果表的類型不是競技場,跳下一個.
            else
                iList.Add(datBattle);
        }
        return iList;
    }
    /// <summary>
    /// 競技場類型資料表
    /// </summary>
    /// <param name="Iindex">使用陣列索引</param>
    /// <returns></returns>
    public ActivityData CatchTableData(int Iindex)
    {
        // Index is 0-based into the filtered list, unlike the 1-based indices in the protocol
        // methods.
        return CatchTableData()[Iindex];
    }
    /// <summary>
    /// 0:3人 1:6人 2:9人
    /// </summary>
    public int ArenaRedDot(EActivityType iEKind = EActivityType.None)
    {
        // If the player has fewer warriors than the mode's team size, the result is 0. For
        // example, Arena6 with 5 warriors returns 0. Otherwise the role's red-point count is read
        // at the enum value minus 1.
        int numberOfWarrior = Singleton<Warrior>.Inst.warriors.Count;
        switch (iEKind)
        {
            case EActivityType.Arena3:
                if (numberOfWarrior < 3) return 0;
                break;
            case EActivityType.Arena6:
                if (numberOfWarrior < 6) return 0;
                break;
            case EActivityType.Arena9:
                if (numberOfWarrior < 9) return 0;
                break;
        }
        return Singleton<Role>.Inst.ActivityRedPoint[(byte)iEKind - 1];
    }
    public string m_StrArenaMsg(bool iIsWin = true)
    {
        string strArenaMsgNull = Text.Get(80086);
        // The message comes from the last account in the settings list. Win or loss picks the
        // field, and an empty field falls back to text 80086.
        AccountData accountData = Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count - 1];
        string strArenaMsg = iIsWin ? accountData.m_ArenaMsg : accountData.m_LoseMsg;
        if (strArenaMsg != string.Empty)
            return strArenaMsg;
        else
            return strArenaMsgNull;
    }
}

/// <summary>
/// Rank record read as a whole from a 31_006 reply. Year bytes are offsets added to 2000.
/// </summary>
public struct SArenaRankData
{
    public UInt16 m_LastRank;
    public UInt16 m_NowRank;
    public byte m_LastChallengeYear;
    public byte m_LastChallengeMonth;
    public byte m_LastChallengeDay;
    public byte m_LastChallengeHour;
    public byte m_LastChallengeMin;
    public byte m_LastChallengeSec;
    public byte m_LastResetEnemyYear;
    public byte m_LastResetEnemyMonth;
    public byte m_LastResetEnemyDay;
    public byte m_LastResetEnemyHour;
    public byte m_LastResetEnemyMin;
    public byte m_LastResetEnemySec;
    [myatt(9)]
    public UInt16[] m_ArenaTeam;

    public DateTime m_LastChallengeTime
    {
        get
        {
            // A zero year, month or day means no time is set. The getter then returns a fixed time
            // on the first of January of the year before the local current year, so it compares as
            // older than any recent time.
            if (TimeException(m_LastChallengeYear, m_LastChallengeMonth, m_LastChallengeDay))
            {
                DateTime returnValue = new DateTime(DateTime.Now.Year - 1, 1, 1, 1, 1, 1);
                return returnValue;
            }
            DateTime dt = new DateTime(m_LastChallengeYear + 2000, m_LastChallengeMonth, m_LastChallengeDay, m_LastChallengeHour, m_LastChallengeMin, m_LastChallengeSec);
            return dt;
        }
    }
    public DateTime m_LastResetEnemyTime
    {
        get
        {
            if (TimeException(m_LastResetEnemyYear, m_LastResetEnemyMonth, m_LastResetEnemyDay))
            {
                DateTime returnValue = new DateTime(DateTime.Now.Year - 1, 1, 1, 1, 1, 1);
                return returnValue;
            }
            DateTime dt = new DateTime(m_LastResetEnemyYear + 2000, m_LastResetEnemyMonth, m_LastResetEnemyDay, m_LastResetEnemyHour, m_LastResetEnemyMin, m_LastResetEnemySec);
            return dt;
        }
    }

    /// <summary>
    /// Only checks for zeros, so a month above 12 still reaches the DateTime constructor.
    /// </summary>
    private bool TimeException(byte iYear, byte iMonth, byte iDay)
    {
        if (iYear == 0) return true;
        if (iMonth == 0) return true;
        if (iDay == 0) return true;

        return false;
    }
    public TimeSpan m_DifferentNowTime(DateTime iIntoTime)
    {
        DateTime nowTime = Singleton<Role>.Inst.serverDateTime;
        TimeSpan differentTime = nowTime - iIntoTime;
        return differentTime;
    }
}
public class CArenaSocialData
{
    public byte m_BuildKind;
    public byte m_BuildLv;
    public uint m_BuildExp;
}
public class CArenaReward
{
    public struct SArenaRewardItem
    {
        public ushort m_ItemID;
        public byte m_ItemCount;
    }
    public ushort m_NowRank;
    public byte m_RewardCount;
    public SArenaRewardItem[] m_RewardData;
    public uint m_PlayerRoleID;

}
/// <summary>
/// Battle report record read from a 31_007 reply. Its time uses the same 2000-based bytes and zero
/// fallback as the rank record.
/// </summary>
public struct SArenaFireData
{
    public byte m_ArenaKind;
    public uint m_CompetitorID;
    public ushort m_CompetitorLv;
    public byte m_CompetitorHeadNum;
    public byte m_CompetitorHeadBoxNum;
    public string m_CompetitorName;
    public byte m_FireResult;
    public ushort m_VaryRank;
    public string m_LeaveMsg;

    public byte m_FireChallengeYear;
    public byte m_FireChallengeMonth;
    public byte m_FireChallengeDay;
    public byte m_FireChallengeHour;
    public byte m_FireChallengeMin;
    public byte m_FireChallengeSec;

    public DateTime m_FireChallengeTime
    {
        get
        {
            if (TimeException(m_FireChallengeYear, m_FireChallengeMonth, m_FireChallengeDay))
            {
                DateTime returnValue = new DateTime(DateTime.Now.Year - 1, 1, 1, 1, 1, 1);
                return returnValue;
            }
            DateTime dt = new DateTime(m_FireChallengeYear + 2000, m_FireChallengeMonth, m_FireChallengeDay, m_FireChallengeHour, m_FireChallengeMin, m_FireChallengeSec);
            return dt;
        }
    }

    private bool TimeException(byte iYear, byte iMonth, byte iDay)
    {
        if (iYear == 0) return true;
        if (iMonth == 0) return true;
        if (iDay == 0) return true;

        return false;
    }
}
/// <summary>
/// Per-hero line of a battle report. Init sets every field to zero.
/// </summary>
public struct SArenaFireHeroInfo
{
    public ushort m_HeroID;
    public byte m_HeorStar;
    public byte m_HeroLv;
    public uint m_HeroGetHurt;
    public uint m_HeroHP;
    public uint m_HeroMaxHP;
    public void Init()
    {
        m_HeroID = 0;
        m_HeorStar = 0;
        m_HeroLv = 0;
        m_HeroGetHurt = 0;
        m_HeroHP = 0;
        m_HeroMaxHP = 0;
    }
}
