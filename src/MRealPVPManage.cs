/*
 * Holds the client state for real-time PvP and derives it from static activity tables, server
 * packets and server time. GetActivityData filters the activity list once. DoSetActivityData then
 * rebuilds each activity's open window and walks forward over weekdays to choose the current
 * activity, its countdown and whether play is before opening or already open. ReceiveServerSocket
 * fills the record, fight roster and injury results that GetRewardText, GetPlayName and the PvP
 * screens read. Screens reach it through the singleton instance, and several fields are public so
 * they can read and change them directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class MRealPVPManage : Singleton<MRealPVPManage>
{
    #region 資料製作
    /// <summary>
    /// Mode of the current fight. It is set to Self only when a 16/100 packet arrives, and it
    /// selects which reward table and which RecordData entry GetRewardText uses.
    /// </summary>
    public enum sTypes : byte
    {
        None,
        Self,
        Team
    }
    private sTypes m_Types;

    public sTypes Types
    {
        get { return m_Types; }
    }

    public struct sHeroData
    {
        public ushort Id;
        public ushort Level;
        public byte Class;
    }

    public struct sUIData
    {
        public System.DateTime Time;
        public uint Score;
        public ushort Ranking;
        public sHeroData[] MyHeroData;
    }
    private sUIData m_UIData;

    public sUIData UIData
    {
        get { return m_UIData; }
    }
    /// <summary>
    /// Reused buffer returned by GetRewardText. Every call rewrites all five entries, so a caller
    /// holding an earlier result sees it change.
    /// </summary>
    private string[] m_RewardStr = new string[5];

    /// <summary>
    /// Filled by the 16/100 packet. The 16/201 packet then overwrites its entries in place by
    /// index, so the list must already hold at least as many entries as the ranks that packet
    /// reports.
    /// </summary>
    private List<sPlayerInjuryData> m_sPlayerInjuryData;

    public List<sPlayerInjuryData> PlayerInjuryData
    {
        get { return m_sPlayerInjuryData; }
    }

    private List<C_PlayerInjury> m_PlayerInjury;

    public List<C_PlayerInjury> PlayerInjury
    {
        get { return m_PlayerInjury; }
    }

    private sPVPRecord m_PVPRecord;

    public sPVPRecord PVPRecord
    {
        get { return m_PVPRecord; }
    }

    /// <summary>
    /// 開始戰鬥
    /// </summary>
    public System.DateTime StartFightTime;

    /// <summary>
    /// 結束戰鬥
    /// </summary>
    public System.DateTime StopFightTime;

    private Dictionary<byte, ArenaRewardData> PvPMixReward;

    private Dictionary<byte, ArenaRewardData> PvPTimeReward;

    /// <summary>
    /// Candidate activity types, in the order their data fills m_Timetablel, m_ActivityData,
    /// StartTime and StopTime.
    /// </summary>
    private static readonly EActivityType[] Timetable =
        new EActivityType[] { EActivityType.TimePvP, EActivityType.TimePvP2 };    

    /// <summary>
    /// Starts true and within this class is only ANDed, in SetActivityTime. Once any activity has a
    /// bounded window or lacks a weekday, it stays false for this instance.
    /// </summary>
    public bool FreeTime = true;

    private System.DateTime ServerTime
    {
        get { return Singleton<Role>.Inst.serverDateTime; }
    }

    /// <summary>
    /// 剩餘次數
    /// </summary>
    public byte LastPlayCount
    {
        get
        {
            // A zero Id means no activity has been chosen yet, so the window is recomputed before
            // counting.
            if (m_NowData.Id == 0)
            {
                DoSetActivityData();
            }
            // The remaining count is the activity's limit minus the role's count at index Id − 1,
            // so Id is used as one-based. Example: timesLimit 5 with 2 plays gives 3. An Id still
            // 0 after recomputing yields 0.
            return m_NowData.Id == 0 ? (byte)0 : (byte)(m_NowData.timesLimit - Singleton<Role>.Inst.activityTimes[m_NowData.Id - 1]);
        }
    }

    public bool Hide_interface;

    /// <summary>
    /// Time until the next boundary. It counts to opening when m_CurrentSituation is Start and to
    /// closing when it is Stop, and it is zero when play is unrestricted. UIRealTimePVP decrements
    /// it once a second.
    /// </summary>
    public System.TimeSpan m_LeftTime;

    private System.DateTime[] StartTime;
    private System.DateTime[] StopTime;
    public ActivityData m_NowData = new ActivityData();
    private ActivityData[] m_ActivityData;
    private EActivityType[] m_Timetablel;
    /// <summary>
    /// Days walked past the starting day in the current SetOpenTimeAndData search.
    /// </summary>
    private byte RecordDay;//紀錄天數
    /// <summary>
    /// True only while the walk is still on its first day. Once cleared, reaching m_StartWeek again
    /// ends the search.
    /// </summary>
    private bool RecordFirstOneData;
    private System.DayOfWeek m_StartWeek;

    /// <summary>
    /// 是否為這星期內的活動
    /// </summary>
    public eTimeStartORStop m_CurrentSituation;
    public enum eTimeStartORStop
    {
        None,

        /// <summary>
        /// 現在時間在"開始時間"之前
        /// </summary>
        Start,

        /// <summary>
        /// 現在時間在"開始時間"之後
        /// </summary>
        Stop
    }
    /// <summary>
    /// When set, the next SetOpenTimeAndData pass moves each StartTime one day forward before
    /// checking it.
    /// </summary>
    private bool m_TF;

    /// <summary>
    /// Runs the one-time activity filtering on first read, so the per-activity arrays are allocated
    /// before anyone uses them.
    /// </summary>
    private bool FinishFirstGetData
    {
        get
        {
            if (!m_FinishFirstGetData)
            {
                GetActivityData();
            }
            return m_FinishFirstGetData;
        }
    }
    private bool m_FinishFirstGetData;
    #endregion

    #region L01_抓取時段
    /// <summary>
    /// 計算並取得正確的時段資訊
    /// </summary>
    public void DoSetActivityData()
    {
        // Reading this property performs the one-time GetActivityData load.
        if (!FinishFirstGetData)
        {
            D.Log("資料尚未抓取!!");
            return;
        }

        // Window times are rebuilt from the tables on every call and use the server clock for any
        // zero field, so the result follows the current day.
        SetActivityTime();

        if (FreeTime)
        {
            m_LeftTime = new System.TimeSpan();
            D.Log("不限時段!!");
        }
        else
        {
            // Resets the walk state that SetOpenTimeAndData reads and changes. Stale values from
            // an earlier call would shift start times or end the search at once.
            m_CurrentSituation = eTimeStartORStop.None;
            RecordDay = 0;//紀錄天數
            RecordFirstOneData = true;
            m_TF = false;
            m_StartWeek = ServerTime.DayOfWeek;

            SetOpenTimeAndData(ServerTime.DayOfWeek);
        }
    }

    /// <summary>
    /// 取得活動資料
    /// </summary>
    private void GetActivityData()
    {
        #region 抓取當前可以選定的活動
        // Keeps only activities that are present in the data table and marked available. A missing
        // one is logged, and an unavailable one is skipped silently. With both present and
        // available, m_Timetablel is {TimePvP, TimePvP2}.
        List<EActivityType> _TimetableLcount = new List<EActivityType>();

        for (byte i = 0; i < Timetable.Length; i++)
        {
            if (Singleton<Data>.Inst.m_DactivityData.ContainsKey((byte)Timetable[i]))
            {
                if (Singleton<Data>.Inst.m_DactivityData[(byte)Timetable[i]].available == 0)
                {
                    continue;
                }
                _TimetableLcount.Add(Timetable[i]);
            }
            else
            {
                D.Log("1.活動串表無此 活動編號:" + (byte)Timetable[i]);
            }
        }

        m_Timetablel = new EActivityType[_TimetableLcount.Count];
        _TimetableLcount.CopyTo(m_Timetablel);

        #endregion

        // The three per-activity arrays share this length and index. Their contents are filled
        // later by SetActivityTime.
        m_ActivityData = new ActivityData[m_Timetablel.Length];
        StartTime = new System.DateTime[m_Timetablel.Length];
        StopTime = new System.DateTime[m_Timetablel.Length];
        m_FinishFirstGetData = true;
    }

    /// <summary>
    /// 設定活動時間(>1)
    /// </summary>
    private void SetActivityTime()
    {
        for (byte i = 0; i < m_Timetablel.Length; i++)
        {
            m_ActivityData[i] = Singleton<Data>.Inst.m_DactivityData[(byte)m_Timetablel[i]];

            // Each zero year, month, day or hour falls back to the server clock's value. The
            // minute always comes from the table, and seconds are 0. Example: a row with zero date
            // fields, hour 20 and minute 30 gives today at 20:30 server time. An impossible
            // combination, such as day 31 in a 30-day month, makes the DateTime constructor throw.
            StartTime[i] = new System.DateTime(m_ActivityData[i].startYear == 0 ? ServerTime.Year : m_ActivityData[i].startYear,
                m_ActivityData[i].startMonth == 0 ? ServerTime.Month : m_ActivityData[i].startMonth,
                m_ActivityData[i].startDay == 0 ? ServerTime.Day : m_ActivityData[i].startDay,
                m_ActivityData[i].startHour == 0 ? ServerTime.Hour : m_ActivityData[i].startHour,
                (int)m_ActivityData[i].startMinute,
                0);
            StopTime[i] = new System.DateTime(m_ActivityData[i].endYear == 0 ? ServerTime.Year : m_ActivityData[i].endYear,
                m_ActivityData[i].endMonth == 0 ? ServerTime.Month : m_ActivityData[i].endMonth,
                m_ActivityData[i].endDay == 0 ? ServerTime.Day : m_ActivityData[i].endDay,
                m_ActivityData[i].endHour == 0 ? ServerTime.Hour : m_ActivityData[i].endHour,
                (int)m_ActivityData[i].endMinute,
                0);

            // Unlimited only if every activity has equal start and stop times and sets all seven
            // week flags.
            if (FreeTime &= (StartTime[i] == StopTime[i]))
            {
                for (byte _Week = 0; _Week < 7; _Week++)
                {
                    // Weekday flags are read at positions 1 to 7, the same numbering
                    // SetOpenTimeAndData uses as DayOfWeek + 1, where Sunday is 1.
                    FreeTime &= (m_ActivityData[i].weekFlag.flag).GetFlag(_Week + 1);
                }
            }
        }
    }
    #endregion

    #region L02_活動開啟時間計算
    /// <summary>
    /// 使用遞迴推定出正確的開始時間 並且設定 m_NowData
    /// </summary>
    private void    SetOpenTimeAndData(System.DayOfWeek iWeek)
    {
        // Checks the activities in order for weekday iWeek and stops at the first one that gives
        // an answer. Before an activity's start it counts down to opening; inside its window it
        // counts down to closing. When the last activity is closed or not scheduled that day, the
        // method recurses with the next weekday.
        bool _EndRecord;
        for (byte i = 0; i < m_ActivityData.Length; i++)
        {
            _EndRecord = (i == m_ActivityData.Length - 1);//看看是不是最後比記錄了

            // Set on each step to the next day; pushes every activity's start one day ahead, to the
            // day now walked.
            if (m_TF)
            {
                // Because start times move forward a day at a time, ServerTime < StartTime holds
                // on a later day, and the countdown then measures from now to that day's opening.
                StartTime[i] += new System.TimeSpan(1, 0, 0, 0);
                m_TF = !_EndRecord;
            }

            //眼前星期為開放時間內的狀況
            if ((m_ActivityData[i].weekFlag.flag).GetFlag((int)iWeek + 1))
            {
                //1.
                if (ServerTime < StartTime[i])
                {
                    // Example: server time 18:00 and a start of 20:30 give a countdown of 2:30
                    // with situation Start.
                    m_LeftTime = StartTime[i] - ServerTime;
                    m_CurrentSituation = eTimeStartORStop.Start;
                    if(UIs.Visible<UIRealTimePVP>())
                    {
                        UIs.AddCenterMessage(Text.Get(21163), false);
                    }
                    m_NowData = m_ActivityData[i];
                    break;
                }

                //2.
                if (ServerTime > StopTime[i])
                {
                    // Once the walk has left the first day and wrapped back to m_StartWeek, every
                    // weekday has been tried, so it logs and stops. In that case m_NowData keeps
                    // its earlier value.
                    if (iWeek == m_StartWeek & !RecordFirstOneData)//防止無限迴圈!!!
                    {
                        D.Log("抓取開放時間資料異常!!!");
                        return;
                    }

                    if(_EndRecord)
                    {
                        // The weekday advance wraps from Saturday to Sunday (value 0). Example:
                        // starting on Friday with nothing open, the walk tries Saturday, Sunday
                        // and so on until Friday comes round again.
                        iWeek = iWeek + 1 <= System.DayOfWeek.Saturday ? iWeek + 1 : 0;
                        RecordDay++;
                        m_TF = true;
                        RecordFirstOneData = false;
                        SetOpenTimeAndData(iWeek);                        
                    }
                    // When this is not the last activity, the next activity gets its turn on the
                    // same day.
                    continue;
                }

                //3.
                m_LeftTime = StopTime[i] - ServerTime;
                m_CurrentSituation = eTimeStartORStop.Stop;
                m_NowData = m_ActivityData[i];
                break;
            }
            else
            {
                if (iWeek == m_StartWeek & !RecordFirstOneData)//防止無限迴圈!!!
                {
                    D.Log("抓取開放時間資料異常!!!");
                    return;
                }

                // Only the last activity moves the walk to the next day, so every activity is
                // tried for a weekday before any later day is.
                if(_EndRecord)
                {
                    iWeek = iWeek + 1 <= System.DayOfWeek.Saturday ? iWeek + 1 : 0;
                    RecordDay++;//紀錄超出當天幾天
                    m_TF = true;
                    RecordFirstOneData = false;
                    SetOpenTimeAndData(iWeek);
                }
            }
        }
    }

    #endregion

    #region L02_取得PVP獎勵列表
    /// <summary>
    /// 取得獎勵表(>1)
    /// </summary>
    private void GetRewardData()
    {
        // Rebuilds both tables from the reward data. ArenaMode 5 rows go to PvPMixReward and mode
        // 6 rows to PvPTimeReward, keyed by RankOn cast to byte; other modes are ignored. Two rows
        // of one mode with the same byte key make Dictionary.Add throw.
        PvPMixReward = new Dictionary<byte, ArenaRewardData>();
        PvPTimeReward = new Dictionary<byte, ArenaRewardData>();

        foreach (ArenaRewardData _Data in Singleton<Data>.Inst.m_DPVPReward.Values)
        {
            if(_Data.ArenaMode == 5)
            {
                PvPMixReward.Add((byte)_Data.RankOn, _Data);
            }

            if(_Data.ArenaMode == 6)
            {
                PvPTimeReward.Add((byte)_Data.RankOn, _Data);
            }
        }
    }
    #endregion

    #region L03_取得獎勵字串
    /// <summary>
    /// Builds the five reward lines for a rank and score, loading the reward tables on first use.
    /// Self reads the mode-5 table and Team the mode-6 table. An unknown rank, or type None, keeps
    /// the default-constructed reward values.
    /// </summary>
    public string[] GetRewardText(byte iRanking, ushort iScore)
    {
        if(PvPMixReward == null || PvPTimeReward == null)
        {
            GetRewardData();
        }

        ArenaRewardData _Data;
        _Data = new ArenaRewardData();
        switch (m_Types)
        {
            case sTypes.Self:
                if (PvPMixReward.ContainsKey(iRanking))
                {
                    PvPMixReward.TryGetValue(iRanking, out _Data);
                }
                else
                {
                    D.Log("無該名次獎勵資料!! 名次:" + iRanking);
                }
                
                break;
            case sTypes.Team:

                if (PvPTimeReward.ContainsKey(iRanking))
                {
                    PvPTimeReward.TryGetValue(iRanking, out _Data);
                }
                else
                {
                    D.Log("無該名次獎勵資料!! 名次:" + iRanking);
                }
                break;
        }

        // Any type other than Self, None included, reads RecordData[1].
        byte ContinueWinTime = m_Types == sTypes.Self ? m_PVPRecord.RecordData[0].ContinueWinTime : m_PVPRecord.RecordData[1].ContinueWinTime;

        // The stored win streak is reduced by one before display, and the arena-coin line shows
        // the reward only when the reduced value is nonzero. Example: a streak of 3 shows 2 with
        // coins; a streak of 1 shows 0 with a coin amount of 0.
        if (ContinueWinTime != 0)
        {
            ContinueWinTime -= 1;
        }

        m_RewardStr[0] = string.Format(Text.Get(21140), _Data.SilverCount);
        m_RewardStr[1] = string.Format(Text.Get(21141), _Data.CashCount);
        m_RewardStr[2] = string.Format(Text.Get(21142), ContinueWinTime != 0 ? _Data.ArenaCoinCount : 0);
        m_RewardStr[3] = string.Format(Text.Get(21146), ContinueWinTime);
        m_RewardStr[4] = string.Format(Text.Get(21143), iScore);

        return m_RewardStr;
    }
    #endregion

    #region L04_取得玩家名字

    /// <summary>
    /// 取得名單 主要是取得自身在陣列裡面的位置
    /// </summary>
    public string[] GetPlayName(out byte SelfIndex)
    {
        // Names keep the list order. SelfIndex ends as the last entry whose PlayID equals the role
        // id. When nothing matches, it is 0 with a log, which by value alone looks the same as a
        // match at the first entry.
        bool _TF = false;
        SelfIndex = 0;
        string[] _Name = new string[m_sPlayerInjuryData.Count];

        for (byte i = 0; i < _Name.Length; i++)
        {
            _Name[i] = m_sPlayerInjuryData[i].Name;

            if (Singleton<Role>.Inst.roleId == m_sPlayerInjuryData[i].PlayID)
            {
                SelfIndex = i;
                _TF = true;
            }
        }

        if (!_TF)
        {
            D.Log("查無玩家!!!");
        }

        return _Name;
    }
    #endregion

    #region 測試函式

    public void SetTestData()
    {
        // Fills exactly three hero slots. It uses the RealTime other team when that has entries;
        // otherwise it uses the first deployed team's hero ids, narrowed by uintToushort. Either
        // source needs at least three entries.
        m_UIData.MyHeroData = new sHeroData[3] ;

        for(byte i = 0;i < 3;i++)
        {

            WarriorSaveData NpcData = Singleton<Warrior>.Inst.GetWarriorByID(
                Singleton<Team>.Inst.GetOtherTeam(EOtherTeamIndex.RealTime).Length > 0 ?
                Singleton<Team>.Inst.GetOtherTeam(EOtherTeamIndex.RealTime)[i] :
                System.Array.ConvertAll(Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy, uintToushort)[i]);

            m_UIData.MyHeroData[i].Id = NpcData.npcId;
            m_UIData.MyHeroData[i].Level = NpcData.level;
            m_UIData.MyHeroData[i].Class = NpcData.star;
        }
    }

    #endregion

    #region S01_封包送出
    public void SendClientSocket(byte ivalue1, byte ivalue2, params object[] iparams)
    {
        Packet _Send = new Packet();
        // Only group 16 is sent. Sub-codes 1 and 2 carry a single value of 1, while 100 or any
        // other sub-code goes out with an empty packet.
        if (ivalue1 == 16)
        {
            switch (ivalue2)
            {
                case 1://個人比武
                    _Send.Add(1);
                        break;
                case 2://團隊竟技
                        _Send.Add(1);
                        break;
                case 100://滿足條件 自動上線
                    break; //沒有內涵
            }
            ClientSocket.Send(ivalue1, ivalue2, _Send, false, true);
        }
    }

    #endregion

    #region R01_封包接收
    public void ReceiveServerSocket(byte ivalue1, byte ivalue2, Packet packet, params byte[] icase)
    {
        // Group 2/3 with case byte 69 replaces the whole record. Packet reads here must follow the
        // field order the server wrote.
        if (ivalue1 == 2 && ivalue2 == 3)
        {
            byte _instruction = icase[0];
            switch (_instruction)
            {
                case 69://PVP 資訊回推
                    m_PVPRecord = packet.Get<sPVPRecord>(new sPVPRecord());
                    break;
            }
        }

        if (ivalue1 == 16)
        {
            switch (ivalue2)
            {
                case 3: //Tip 查詢排名
                    // Only the first ranking slot is updated, and the screen refreshes its label
                    // when visible.
                    m_PVPRecord.Ranking[0] = packet.Get<ushort>((ushort)0);
                    if (UIs.Visible<UIRealTimePVP>())
                    {
                        UIs.GetUI<UIRealTimePVP>().InfoRanking();
                    }
                    break;

                case 100://滿足條件 自動上線

                    m_Types = sTypes.Self;
                    // After the fight data, the reads run in a fixed order: two ushorts for the
                    // damage random index, then two doubles converted with FromOADate into the
                    // fight start and stop times.
                    BattleManager_ClientMixedVerify.SetOnlineFightData(packet, out m_sPlayerInjuryData);
                    DamageCalculate.SetRandomIndex(packet.Get<ushort>((ushort)0), packet.Get<ushort>((ushort)0));
                    StartFightTime = System.DateTime.FromOADate(packet.Get<double>(0));
                    StopFightTime =  System.DateTime.FromOADate(packet.Get<double>(0));
                    // Hides the waiting overlay and opens the team info screen.
                    UIs.GetUI<UIRealTimePVP>().OpeninfoUI();

                    break;

                case 201://戰鬥記錄回來了
                    byte _MixCharater = packet.Get<byte>((byte)0);
                    byte _RankCount = packet.Get<byte>((byte)0);
                    // A fresh result list is built for each packet, with one entry per reported
                    // rank.
                    m_PlayerInjury = new List<C_PlayerInjury>();

                    for (byte i = 0; i < _RankCount; i++)
                    {
                        // Each entry is copied out, filled from the packet and stored back at the
                        // same index. ResetIndexSort is not read here, so it keeps the value set
                        // by the earlier fight data and becomes the result's player index.
                        sPlayerInjuryData _temp = PlayerInjuryData[i];
                        _temp.PlayID = packet.Get<uint>(0);
                        _temp.Level = packet.Get<ushort>((ushort)0);
                        _temp.Name = packet.Get<string>(string.Empty);
                        _temp.Power = packet.Get<uint>(0);
                        _temp.TeamNumber = packet.Get<byte>((byte)0);
                        _temp.Ranking = (byte)(packet.Get<byte>((byte)0));
                        _temp.HeroNumber = (byte)(packet.Get<byte>((byte)0));
                        // The hero count from the packet sizes the array; a count of zero gives an
                        // empty array.
                        _temp.HeroInjuryDataAy = new sHeroInjuryData[_temp.HeroNumber];
                        for (byte j = 0; j < _temp.HeroInjuryDataAy.Length; j++)
                        {
                            _temp.HeroInjuryDataAy[j] = packet.Get<sHeroInjuryData>(new sHeroInjuryData());
                        }
                        this.PlayerInjuryData[i] = _temp;

                        C_PlayerInjury _Player = new C_PlayerInjury();
                        _Player.m_PlayerIndex = _temp.ResetIndexSort;
                        _Player.m_playerName = _temp.Name;
                        _Player.m_HeroInjuryData = _temp.HeroInjuryDataAy;
                        m_PlayerInjury.Add(_Player);
                    }

                    // The record that follows the ranks is read last and replaces m_PVPRecord
                    // before the end screen opens.
                    m_PVPRecord = packet.Get<sPVPRecord>(new sPVPRecord());

                    UIs.OpenUI<UIRealTimePVP_End>();
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Narrows by truncation: 70000 becomes 4464 (70000 − 65536).
    /// </summary>
    public ushort uintToushort(uint iValue)
    {
        return (ushort)iValue;
    }
}
