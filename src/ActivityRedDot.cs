/*
 * Keeps the activity menu's red-dot counters: a total, a count per activity tag, a flag per
 * activity, and the per-activity figures written into Role's ActivityRedPoint. UpActivityRedDot
 * clears all of them, then for each configured activity filters by level, availability and used-up
 * tries. It checks either the server-day window or the weekday and time-of-day window, and passes
 * the activities that pass to RedCount. IsRemoveActivity separates general activities, which count
 * while tries remain, from special ones that compute their own figure and call AddRed themselves.
 * RedDotTimeKind adjusts one activity at a time using the flags a full refresh leaves behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>活動紅點顯示方式</summary>
public class ActivityRedDot : Singleton<ActivityRedDot>
{
    #region 可改參數

    #endregion

    #region 自訂參數
    /// <summary>
    /// Hour at which IsActivityOpen moves to the next weekday. Before this hour, the previous day's
    /// week flag is still used.
    /// </summary>
    const byte m_ChangeDataTime = 5;
    #endregion

    #region 自訂變數 
    /// <summary>紅點計數</summary>
    public byte m_RedDot;
    /// <summary>
    /// Count of lit activities per activity tag, indexed by activityKind minus 1.
    /// </summary>
    public System.Byte[] m_AllKindDot = new byte[9];
    /// <summary>
    /// Flag per activity, indexed by activity Id minus 1. AddRed sets it, SubRed clears it, and
    /// RedDotTimeKind reads it to decide which of the two to call.
    /// </summary>
    public bool[] m_IsActivity = new bool[50];
    /// <summary>
    /// Cached server day number. A value of 0 means it has not been computed yet, which makes
    /// UpActivityRedDot fill it.
    /// </summary>
    public int m_ServerStartD;
    #endregion

    #region 自訂函式
    public int m_ServerStartDays
    {
        get{ 
            // Counts whole days elapsed plus one, so the opening day is day 1. For example, a
            // start at 00:00 on the 10th and a current time of 03:00 on the 12th give 2 days + 1 =
            // 3.
            return new System.TimeSpan(Singleton<Role>.Inst.serverDateTime.Ticks - Singleton<Role>.Inst.serverStartTime.Ticks).Days + 1;
        }
    }
    public void UpActivityRedDot(bool iNextDay = false, EActivityType iActivityKind = EActivityType.None)
    {
        // The day number is only refreshed on a day change or the first call. Between those calls,
        // day-window checks use the cached value even as serverDateTime advances.
        if (iNextDay || m_ServerStartD == 0)
            m_ServerStartD = m_ServerStartDays;
        for (byte i = 0; i < m_AllKindDot.Length; i++)
            m_AllKindDot[i] = 0;
        for (byte i = 0; i < m_IsActivity.Length; i++)
            m_IsActivity[i] = false;
        m_RedDot = 0;
        #region 開始比對活動開啟時間
        // Activity i is read from key i + 1, so the data is expected to be keyed 1..Count. The
        // same i indexes Role.activityTimes, Role.ActivityRedPoint and m_IsActivity.
        for (byte i = 0; i < Singleton<Data>.Inst.m_DactivityData.Count; i++)
        {
            m_IsActivity[i] = false;
            // Before any filtering, the slot is set to the generic remaining tries (timesLimit
            // minus used). Special activities overwrite it later, and skipped ones keep it.
            ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)(i + 1)];
            // 紅點
            Singleton<Role>.Inst.ActivityRedPoint[i] = (byte)(mDataTemp.timesLimit - Singleton<Role>.Inst.activityTimes[i]);
            if (Singleton<Role>.Inst.roleData.level < (ushort)mDataTemp.requireLv)
                continue;

            if (mDataTemp.available == 0)
                continue;

            //活動有開就拿紅點
            if (Singleton<Role>.Inst.activityTimes[i] >= (byte)mDataTemp.timesLimit && IsRemoveActivity(mDataTemp, false))
                continue;
            // 計算有幾天活動，假如 0 就是不用算天或第幾天 ， 假如是 2010/10/10 00:00 - 2010/10 /20 00:00
            if (mDataTemp.startDays <= m_ServerStartD && m_ServerStartD <= mDataTemp.durationDays + mDataTemp.startDays)
            {
                // This branch runs when the cached day lies in startDays..startDays+durationDays
                // inclusive; for example, startDays 3 and durationDays 4 light days 3 to 7.
                // Used-up activities were skipped above only when IsRemoveActivity(…, false)
                // returned true, which happens only for general ones. Special ones still reach
                // RedCount and compute their own figure.
                RedCount(mDataTemp);
            }else if (mDataTemp.startDays == 0 && m_isYMD(i))// 單日 ， 又有時分
            {
                /* 要計算星期幾 要用到的參數有 
 活動開始的時分 活動開始的時分，要拿來計算之後比對要長涌的時間
 星期幾
 活動開始的時分，要拿來計算之後比對要長涌的時間
 */ 
                if (!Function.GetFlag(mDataTemp.weekFlag.flag, (int)Singleton<Role>.Inst.serverDateTime.DayOfWeek + 1))
                    continue;
                // The weekday bit checked above is DayOfWeek + 1, so Sunday is bit 1 and Saturday
                // is bit 7. Windows that cross midnight need a separate test from same-day
                // windows.
                if (m_isOverDay(i))
                {
                    if (m_isOverDayOpen(i))
                        RedCount(mDataTemp);
                    else
                        continue;//不算紅點
                }
                else
                {
                    if (m_isOpen(i))
                        RedCount(mDataTemp);         
                    else
                        continue;//不算紅點
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Same-day time window in minutes from midnight, inclusive at both ends.
    /// </summary>
    bool m_isOpen(byte iIndex)
    {
        ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)(iIndex + 1)];
        int mStartTime = mDataTemp.startHour * 60 + mDataTemp.startMinute; // 開始時間
        int mEndTime   = mDataTemp.endHour * 60 + mDataTemp.endMinute;// 0 代表24.00PM=1440分鐘
        // An end of 00:00 means the end of the day. For example, 20:00–00:00 becomes 1200..1440.
        if (mEndTime == 0)
            mEndTime = 1440;
        int mNowTime    = Singleton<Role>.Inst.serverDateTime.Hour * 60 + Singleton<Role>.Inst.serverDateTime.Minute;// 現在時間
        // Example: for 12:30–14:00, the start is 750 and the end is 840, so 14:00 (840) is still
        // open.
        if (mStartTime <= mNowTime && mNowTime <= mEndTime)
            return true;
        return false;
    }
    /// <summary>
    /// Window that crosses midnight. It is closed only in the gap from the end time (inclusive) up
    /// to the start time.
    /// </summary>
    bool m_isOverDayOpen(byte iIndex)
    {
        ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)(iIndex + 1)];
        int mStartTime = mDataTemp.startHour * 60 + mDataTemp.startMinute; // 開始時間
        int mEndTime = mDataTemp.endHour * 60 + mDataTemp.endMinute;
        int mNowTime = Singleton<Role>.Inst.serverDateTime.Hour * 60 + Singleton<Role>.Inst.serverDateTime.Minute;// 現在時間
        // Example: for 22:00–02:00, the start is 1320 and the end is 120. At 01:59 (119) it is
        // open, at 02:00 (120) it is closed, and at 22:00 (1320) it is open again.
        if (mEndTime <= mNowTime && mNowTime < mStartTime)//只有跨日才有可能不開放
            return false;
        return true;

    }
    /// <summary>
    /// Decides whether an activity's daily window wraps past midnight, which selects
    /// m_isOverDayOpen instead of m_isOpen.
    /// </summary>
    bool m_isOverDay(byte iIndex)
    {
        ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)(iIndex + 1)];
        byte mEndHour = mDataTemp.endHour;
        // An end of 00:00 is treated as hour 24, so a window such as 20:00–00:00 is not counted as
        // crossing midnight.
        if (mEndHour == 0 && mDataTemp.endMinute == 0)
            mEndHour = 24;
        // Example: 23:30–23:10 has the same hour and a larger start minute, so it crosses
        // midnight. 22:00–02:00 crosses because 22 > 2.
        if (mDataTemp.startHour > mEndHour || 
            (mDataTemp.startHour == mDataTemp.endHour && mDataTemp.startMinute > mDataTemp.endMinute))
            return true;
        return false;
    }
    bool m_isYMD(byte iIndex)
    {
        // An end date of all zeros means there is no date limit. Otherwise the current server time
        // must fall inside the activity's date window, measured against m_BaseYear.
        ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)(iIndex + 1)];
        if (mDataTemp.endYear == 0 && mDataTemp.endMonth == 0 && mDataTemp.endDay == 0)
            return true;
        // Years are stored as offsets from m_BaseYear, so 24 means 2024; a zero year, month or day
        // means any, and the window may span months and years.
        if (!mDataTemp.InDateWindow(Singleton<Role>.Inst.serverDateTime, m_BaseYear))
            return false;
        return true;
    }
    void RedCount(ActivityData iDataTemp)
    {
        // General activities return true here and are counted. Special activities add their own
        // dot inside IsRemoveActivity and return false, so they are never added twice on this
        // path.
        if (IsRemoveActivity(iDataTemp, true))
            AddRed(iDataTemp);
    }
    /// <summary>
    /// AddRed and SubRed move all three counters together. The tag index is activityKind minus 1,
    /// and the flag index is Id minus 1.
    /// </summary>
    void AddRed(ActivityData iDataTemp)
    {
        m_AllKindDot[(byte)iDataTemp.activityKind - 1]++;
        m_RedDot++;
        m_IsActivity[iDataTemp.Id - 1] = true;
    }
    void SubRed(ActivityData iDataTemp)
    {
        m_AllKindDot[(byte)iDataTemp.activityKind - 1]--;
        m_RedDot--;
        m_IsActivity[iDataTemp.Id - 1] = false;
    }
    /// <summary>
    /// Updates one activity after its try count changes, without a full refresh. The data is looked
    /// up by the type's numeric value, while the Role arrays and flags use that value minus 1.
    /// </summary>
    void RedDotTimeKind(EActivityType iActivityKind)
    {
        ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)iActivityKind];
        int mPointIndex = (byte)mDataTemp.activityKind - 1;
        int mTypeIndex = (byte)iActivityKind - 1;
        // If the activity was lit and its tries are now used up, it is removed. If it was unlit
        // and tries remain, it is added.
        if (m_IsActivity[mTypeIndex])
        {
            if (Singleton<Role>.Inst.activityTimes[mTypeIndex] >= mDataTemp.timesLimit)
                SubRed(mDataTemp);
        }
        else
        {
            if (Singleton<Role>.Inst.activityTimes[mTypeIndex] < mDataTemp.timesLimit) {
                AddRed(mDataTemp);
            }
        }
        // 紅點
        if (IsRemoveActivity(mDataTemp))
            Singleton<Role>.Inst.ActivityRedPoint[mTypeIndex] = (byte)(mDataTemp.timesLimit - Singleton<Role>.Inst.activityTimes[mTypeIndex]);
    }

    #region 獨特紅點
    /// <summary>true    = 一般狀況，長連計算
    /// false           = 獨特活動，需計算一次</summary>
    bool IsRemoveActivity(ActivityData iDataTemp, bool iIsCalculate = true)
    {
        // Returns true for general activities, which callers then count by tries. Returns false
        // for the special ones listed. With iIsCalculate false, special ones return immediately
        // without side effects. With true, each writes its own ActivityRedPoint figure and calls
        // AddRed when that figure is positive.
        EActivityType theActivityNum = (EActivityType)(byte)System.Enum.ToObject(typeof(EActivityType), iDataTemp.Id);
        switch (theActivityNum)
        {
            #region 攻城掠地﹑單挑爭雄
            case EActivityType.AtkCity:
            case EActivityType.BattleWL:
                #region Code
                if (iIsCalculate == false)
                    return false;
                // Remaining attacks are timesLimit minus attacks already made. Remaining purchases
                // are parameter[2] minus purchases made.
                byte mAlreadyCount      = Singleton<Role>.Inst.m_ASDataAy[iDataTemp.Id - 1].m_AlreadyCount; // 已攻打
                byte mCurCount          = (byte)(iDataTemp.timesLimit - mAlreadyCount);         // 目前剩下攻打次數
                byte mResetCount        = Singleton<Role>.Inst.m_ASDataAy[iDataTemp.Id - 1].m_ResetCount;  // 購買次數
                UInt16 mMaxBuyCount     = (UInt16)(iDataTemp.parameter[2] - mResetCount);          // 最大購買次數
                UInt16 mPresentLv       = iDataTemp.parameter[1];// 現在最大等級
                // The player's effective level is the current level plus parameter[0] minus 1.
                // Once it reaches parameter[1], remaining attacks are free and no longer counted.
                UInt16 mPlayerLv        = (UInt16)(Singleton<Role>.Inst.m_ASDataAy[iDataTemp.Id - 1].m_Level_Cur + iDataTemp.parameter[0] - 1);// 玩家最大等級 +變數
                bool   mIsCountFree     = mPlayerLv >= mPresentLv;// 打完前10的人  掃蕩不用吃
                byte mSumCount = 0;
                #region 公式2
                // Convert.ToInt16 turns the bool into 1 or 0. Example: timesLimit 5 with 2 used
                // gives 3; parameter[2] 3 with 1 bought gives 2. The sum is 5 when not free and 2
                // when free.
                mSumCount = (byte)(mMaxBuyCount + (mCurCount * System.Convert.ToInt16(!mIsCountFree)));
                #endregion  
                Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = mSumCount;
                if (mSumCount > 0)
                    AddRed(iDataTemp);
                return false;
                #endregion
            #endregion

            case EActivityType.Indiana:
                #region Code
                if (iIsCalculate == false)
                    return false;
                // 第一個判斷第二個參數如果夠就+1
                if (IsCheckItemCount(iDataTemp.ActivityNeed.kind, iDataTemp.ActivityNeed.parameters[1], false))
                {
                    UInt16 mSumTimes = 0;
                    try
                    {
                        // Entries possible is energy divided by the per-entry cost, truncated. If
                        // the cost is 0, the division throws and the count becomes 0.
                        mSumTimes = (UInt16)(Singleton<Role>.Inst.roleData.energy / iDataTemp.ActivityNeed.parameters[1]);
                    }
                    catch (System.DivideByZeroException)
                    {
                        mSumTimes = 0;
                    }
                    // The dot is decided before the cap, and only the displayed figure is capped.
                    // Example: energy 130 at cost 12 gives 10; energy 250 gives 20, shown as 10.
                    if (mSumTimes > 0) AddRed(iDataTemp);
                    if (mSumTimes > 10)
                        mSumTimes = 10;
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = (byte)mSumTimes;
                }else
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                return false;
                #endregion

            case EActivityType.Arena3:
            case EActivityType.Arena6:
            case EActivityType.Arena9:
                #region Code
                if (iIsCalculate == false)
                    return false;
                byte mKingTimes = Singleton<Role>.Inst.activityTimes[iDataTemp.Id - 1];             // 次數
                // The count is the VIP level's extra PVP count minus the tries already used today,
                // and 0 once they are all used.
                byte mSumKingPointCount = (byte)Math.Max(0, Singleton<Data>.Inst.vipData[(ushort) Singleton<Role>.Inst.roleData.vip].PVPExtraCount - mKingTimes);
                byte mKingPointSum = 0;
                // Outside the weekday and time window, the figure is zeroed and no dot is added,
                // whatever tries remain.
                if (IsActivityOpen(iDataTemp) == false)
                {
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                    return false;
                }
                mKingPointSum = mSumKingPointCount;
                Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = mKingPointSum;// 魔防紅點
                if (mKingPointSum > 0)
                    AddRed(iDataTemp);
                return false;
                #endregion

            case EActivityType.Expedition:
                #region Code
                if (iIsCalculate == false)
                    return false;
                if (IsActivityOpen(iDataTemp) == false)
                {
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                    return false;
                }
                // With no resets left and every hero dead, nothing is actionable. Otherwise the
                // figure is pending rewards plus remaining resets.
                if (Singleton<MExpedition_Manager>.Inst.m_Schedule.ResetCount == 0 &&
                    Singleton<MExpedition_Manager>.Inst.IsHeroAllDead)
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                else
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = (byte)(Singleton<MExpedition_Manager>.Inst.RedDot_CheckReward() + Singleton<MExpedition_Manager>.Inst.m_Schedule.ResetCount);
                if (Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] > 0)
                    AddRed(iDataTemp);
                return false;
                #endregion

            case EActivityType.Salary:
                #region Code
                if (iIsCalculate == false)
                    return false;
                // Without a guild, the method returns early and leaves the ActivityRedPoint slot
                // as it was. During a full refresh, that slot keeps the generic remaining count.
                // The guild cases below follow the same pattern.
                if (Singleton<Society>.Inst.m_IsHaveGuild == false)
                    return false;

                if (Singleton<Society>.Inst.m_Salary.RedPointTip() > 0)
                {
                    // Guild figures are shown as 1 or 0, not as a count.
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 1;
                    AddRed(iDataTemp);
                }else
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                return false;
                #endregion

            case EActivityType.GiveOtherMoney:
                #region Code
                if (iIsCalculate == false)
                    return false;
                if (Singleton<Society>.Inst.m_IsHaveGuild == false)
                    return false;

                if (Singleton<Society>.Inst.m_GiveOtherMoney.RedPiointTip() > 0)
                {
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 1;
                    AddRed(iDataTemp);
                }
                else
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                return false;
                #endregion
                
            case EActivityType.MasterTeachMe:
                #region Code
                if (iIsCalculate == false)
                    return false;
                if (Singleton<Society>.Inst.m_IsHaveGuild == false)
                    return false;
                // Once the period has ended, neither the slot nor the counters are touched.
                if (Singleton<Society>.Inst.m_MasterTeachMe.CheckTimeIsOver() == false)
                {
                    if (Singleton<Society>.Inst.m_MasterTeachMe.RedPointTip() > 0)
                    {
                        Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 1;
                        AddRed(iDataTemp);
                    }
                    else
                        Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                }
                return false;
                #endregion

            case EActivityType.GatherGroundOfPeople:
                #region Code
                if (iIsCalculate == false)
                    return false;
                if (Singleton<Society>.Inst.m_IsHaveGuild == false)
                    return false;

                if (Singleton<Society>.Inst.m_GatherGroundOfPeople.RedPointTip() > 0)
                {
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 1;
                    AddRed(iDataTemp);
                }
                else
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                return false;
                #endregion
             
            case EActivityType.SupHero:
                #region Code
                if (iIsCalculate == false)
                    return false;
                if (Singleton<Society>.Inst.m_IsHaveGuild == false)
                    return false;

                if (Singleton<Society>.Inst.GetSupHeroRedDot() > 0)
                {
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 1;
                    AddRed(iDataTemp);
                }
                else
                    Singleton<Role>.Inst.ActivityRedPoint[iDataTemp.Id - 1] = 0;
                return false;
                #endregion

            default: return true;
        }
    }
    /// <summary>是否有足夠的道具數量</summary>
    public bool IsCheckItemCount(EReward ieKind, uint iItemCount, bool iIsShowMsg = true)
    {
        // Only energy is checked, and any other reward kind reports not enough. When iIsShowMsg is
        // set, a shortfall also shows a center message and the no-energy panel.
        switch (ieKind)
        {
            case EReward.Energy:
                if (Singleton<Role>.Inst.roleData.energy < iItemCount)
                {
                    if (iIsShowMsg)
                    {
                        UIs.AddCenterMessage(Text.Get(307), false);
                        UIObtain.Show_NoEnergy();
                    }
                    return false;
                }
                return true;
        }
        return false;
    }
  
    public bool IsActivityOpen(ActivityData iDataTemp)
    {

        #region 是否為周期內開啟
        int mTheAddDay = 0;
        // Sets the offset added to DayOfWeek to pick the week-flag bit. From 05:00 the offset is
        // +1, matching UpActivityRedDot. Before 05:00, Sunday gets +7 (bit 7, Saturday) and other
        // days get +0. Example: Tuesday (2) at 03:00 checks bit 2, Monday's bit; at 06:00 it
        // checks bit 3.
        if ((Singleton<Role>.Inst.serverDateTime.Hour >= m_ChangeDataTime && Singleton<Role>.Inst.serverDateTime.Second >= 0))
            mTheAddDay = 1;
        else if (Singleton<Role>.Inst.serverDateTime.Hour < m_ChangeDataTime && Singleton<Role>.Inst.serverDateTime.DayOfWeek == 0)
            mTheAddDay = 7;
        
        // 判斷開啟時間 //星期型態是否符合
        if (!Function.GetFlag(iDataTemp.weekFlag.flag, (int)Singleton<Role>.Inst.serverDateTime.DayOfWeek + mTheAddDay))
            return false;
        // Id minus 1 is passed because the time helpers read key index + 1, which is the same
        // activity again.
        if (m_isOverDay((byte)(iDataTemp.Id - 1)))
        {
            if (m_isOverDayOpen((byte)(iDataTemp.Id - 1)))
                return true;
            else
                return false;
        }
        else
        {
            if (m_isOpen((byte)(iDataTemp.Id - 1)))
                return true;
            else
                return false;
        }
        #endregion
    }

    /// <summary>活動開放等級</summary>
    public ushort ActivityOpenLv(EActivityType iActivityKind = EActivityType.None)
    {
        // The None sentinel logs a warning and reports level 0.
        if (iActivityKind == EActivityType.None)
        {
            D.LogWarning("沒給參數");
            return 0;
        }
        return Singleton<Data>.Inst.m_DactivityData[(byte)iActivityKind].requireLv;
    }
    /// <summary>活動開放等級</summary>
    public ushort ActivityTagOpenLv(EActivityTag iActivityTag= EActivityTag.None )
    {
        if (iActivityTag == EActivityTag.None)
        {
            D.LogWarning("沒給參數");
            return 0;
        }
        // Cached per tag, where 0 means not yet computed. The first uncached request fills every
        // tag at once.
        if (m_ActivityTagMinLv[(byte)iActivityTag] > 0)
            return m_ActivityTagMinLv[(byte)iActivityTag];
        foreach (System.Collections.Generic.KeyValuePair<byte, ActivityData> itr in Singleton<Data>.Inst.m_DactivityData)
        {
            if (itr.Value.available <= 0)
                continue;
            // Keeps the lowest requireLv among available activities of each tag. Example: a tag
            // with activities requiring 20 and 15 stores 15. A tag that ends at 0 is rescanned on
            // every call.
            if (m_ActivityTagMinLv[(byte)itr.Value.activityKind] > itr.Value.requireLv ||
                m_ActivityTagMinLv[(byte)itr.Value.activityKind] <= 0)
                m_ActivityTagMinLv[(byte)itr.Value.activityKind] = itr.Value.requireLv;
        }
        return m_ActivityTagMinLv[(byte)iActivityTag];
    }
    /// <summary>
    /// Base year passed to the date-window check in m_isYMD.
    /// </summary>
    private ushort m_BaseYear = 2000;
    /// <summary>
    /// Cache of the minimum open level per tag. Unlike m_AllKindDot, it is indexed by the raw tag
    /// value.
    /// </summary>
    private ushort[] m_ActivityTagMinLv = new ushort[9];
    public ushort ActivityOpenLv(byte iAvtivityID=0)
    {
        return ActivityOpenLv((EActivityType)iAvtivityID);
    }
    /// <summary>ieTag 同一種類型, ieType資料，兩個都必須有參數</summary>
    public bool IsActivityKind(EActivityTag ieTag = EActivityTag.None, EActivityType ieType = EActivityType.None)
    {
        // Both arguments are required. A None in either one yields false.
        if (ieTag == EActivityTag.None || ieType == EActivityType.None)
            return false;
        if (ieTag == Singleton<Data>.Inst.m_DactivityData[(byte)ieType].activityKind)
            return true;
        return false;
    }
    /// <summary> 活動TimesLimit更新 </summary>
    public void UpdateActivtiyTimes(EActivityType ieType, byte iTimes)
    {
        ActivityData mDataTemp = Singleton<Data>.Inst.m_DactivityData[(byte)ieType];
        switch (mDataTemp.activityKind)
        {
            // Material activities with the same parameter[0] share a single try count, so one
            // update is copied to all of them.
            case EActivityTag.MAterial:
                SameActivityTagSaveTimes(EActivityTag.MAterial, mDataTemp.parameter[0], iTimes);
                break;
            default:
                Singleton<Role>.Inst.activityTimes[(byte)(ieType) - 1] = iTimes;
                break;
        }
    }
    void SameActivityTagSaveTimes(EActivityTag ieTag, UInt16 iSameSaveTag, byte iTimes)
    {
        // Walks keys 1..Count and skips any missing key. Each match in both tag and parameter[0]
        // gets the new count at its Id-minus-1 slot.
        for (byte i = 1; i <= Singleton<Data>.Inst.m_DactivityData.Count; i++)
        {
            if (Singleton<Data>.Inst.m_DactivityData.ContainsKey(i))
            {
                if (Singleton<Data>.Inst.m_DactivityData[i].activityKind == ieTag && Singleton<Data>.Inst.m_DactivityData[i].parameter[0] == iSameSaveTag)
                    Singleton<Role>.Inst.activityTimes[i - 1] = iTimes;
            }
        }
    }
    /// <summary>傳回素材關卡首頁</summary>
    public ushort GetPageForMatreial()
    {
        // Result of the scan: the smallest parameter[0] among material activities that are open
        // now, level-eligible, available and not used up.
        ushort mType= 0;
        foreach (System.Collections.Generic.KeyValuePair<byte, ActivityData> itr in Singleton<Data>.Inst.m_DactivityData)
        {
            if (itr.Value.activityKind == EActivityTag.MAterial)
            {
                if (IsActivityOpen(itr.Value))
                {
                    if (Singleton<Role>.Inst.roleData.level >= itr.Value.requireLv)
                    {
                        if (itr.Value.timesLimit > Singleton<Role>.Inst.activityTimes[itr.Value.Id-1])
                        {
                            if (itr.Value.available == 0)
                                continue;
                            if (mType > 0)
                            {
                                // A later candidate replaces the current pick only if its
                                // parameter[0] is smaller. Example: open candidates 3 then 2 give
                                // 2.
                                if (mType <= itr.Value.parameter[0])
                                    continue;
                            }
                            mType = itr.Value.parameter[0];
                        }
                    }
                }
            }
        }
        // With no eligible material activity, the first page (1) is returned.
        if (mType <= 0)
            mType = 1;
        return mType;
    }
    #endregion
    #endregion
}
