/*
 * Builds lists of login reward IDs from the shared reward table, decides whether the reward red
 * dot should show, and sends the daily and continuous login requests. Init fills the lists through
 * CollactionAward, and IsOpenRedDot and SendContinueLoginAction read them later, so they reflect
 * the server time and login-day count seen at the last collection. Daily rewards are chosen by a
 * 30-day window taken from the role's daily login count. Continuous rewards are chosen when the
 * server date lies strictly between a reward's start and end dates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoginAward : Singleton<LoginAward>
{
    const int RECYCLE_DAYS = 30;
    const int MOD_NUM = 31;

    public List<UInt16> m_DailyAwardIDList;  // 每日登入 ID 清單
    public List<UInt16> m_ContinueAwardIDList;  // 連續登入 ID 清單
    public List<UInt16> m_OnlineAwardIDList;  // 在線禮 ID清單
    public List<UInt16> m_ActivityAwardIDList;  // 活動 ID清單

    /// <summary>
    /// The lists must exist before CollactionAward clears and fills them, so they are created
    /// first.
    /// </summary>
    protected override void Init()
    {
        m_DailyAwardIDList = new List<UInt16>();
        m_ContinueAwardIDList = new List<UInt16>();
        m_OnlineAwardIDList = new List<UInt16>();
        m_ActivityAwardIDList = new List<ushort>();

        CollactionAward();
        base.Init();
    }

    /// <summary>建立各獎勵 ID清單</summary>
    /// <remarks>
    /// 收集獎勵前先 CollactionAward();
    /// 排序
    /// </remarks>
    public void CollactionAward()
    {
        m_DailyAwardIDList.Clear();
        m_ContinueAwardIDList.Clear();
        m_OnlineAwardIDList.Clear();
        m_ActivityAwardIDList.Clear();
        foreach (var iLoginRewareData in Singleton<Data>.Inst.loginRewareData)
        {
            switch (iLoginRewareData.Value.kind)
            {
                case ELoginreward.DailyLogin:
                    {
                        // The window covers days begin+1 to end: with GetMonth() returning 1,
                        // begin is 30 and end 60, so rewards with days 31 to 60 are kept.
                        int begin = GetMonth() * RECYCLE_DAYS;   // 起始日(加31 時歸0)
                        int end = begin + RECYCLE_DAYS;
                        if (iLoginRewareData.Value.days > begin && iLoginRewareData.Value.days <= end)
                            m_DailyAwardIDList.Add(iLoginRewareData.Value.Id);
                        break;
                    }
                case ELoginreward.ContinueLogin:
                    {
                        // Both comparisons are strict, so a reward is left out when the server
                        // time equals its start or end date exactly.
                        if (Singleton<Role>.Inst.serverDateTime > iLoginRewareData.Value.startDate)
                            if (Singleton<Role>.Inst.serverDateTime < iLoginRewareData.Value.endDate)
                                m_ContinueAwardIDList.Add(iLoginRewareData.Value.Id);
                        break;
                    }
            }
        }
    }

    public bool IsOpenRedDot()
    {
        bool ba = false;
        LoginRewareData data = null;

        // The daily index wraps every 30 days, so dailyLoginDays 35 looks up list entry 5. An
        // unset flag 1 lights the dot, and an unset flag 2 lights it only when that reward has a
        // nonzero vipLevel.
        if (Singleton<Data>.Inst.loginRewareData.TryGetValue(m_DailyAwardIDList[Singleton<Role>.Inst.roleData.dailyLoginDays % 30], out data))
        {
            if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
            {
                ba = true;
            }
            if (data.vipLevel != 0 && !Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 2))
            {
                ba = true;
            }
        }

        // Flag 3 is checked only when some continuous reward was active at the last collection.
        if (m_ContinueAwardIDList.Count != 0)
        {
            if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 3))
            {
                ba = true;
            }
        }
        return ba;
    }

    /// <summary>發送每日登入行動</summary>
    public void SendDailyLoginAction()
    {
        // The daily login request carries an empty packet, so only the category and action bytes
        // identify it.
        Packet iPacket = new Packet();
        ClientSocket.Send((byte)Package.EPackageKind.ACTIVITY, (byte)Package.Activity.DAILY_LOGIN, iPacket);
    }
    /// <summary>發送連續登入行動</summary>
    public void SendContinueLoginAction()
    {
        // Only the first listed reward whose days equals continueLoginDays + 1 is sent. For
        // example, two recorded days match a reward with days 3. Nothing is sent when no reward
        // matches.
        foreach (var idx in Singleton<LoginAward>.Inst.m_ContinueAwardIDList)
        {
            LoginRewareData data = null;
            if (Singleton<Data>.Inst.loginRewareData.TryGetValue(idx, out data))
            {
                if (data.days == Singleton<Role>.Inst.roleData.continueLoginDays + 1)
                {
                    Packet iPacketContinue = new Packet();
                    iPacketContinue.Add((UInt16)data.Id);
                    iPacketContinue.Add(data.kind);
                    ClientSocket.Send((byte)Package.EPackageKind.ACTIVITY, (byte)Package.Activity.CONTINUE_LOGIN, iPacketContinue);
                    break;
                }
            }
        }
    }
    /// <summary>取得目前跑馬燈的月份, (每次加30, 超過則歸0並回傳月份</summary>
    private int GetMonth()
    {
        int month = 0;
        // Counts how many times 30 can be taken off days+1 while the value is still at least 31.
        // Examples: days 29 gives 0; days 30 gives 1 (31 becomes 1); days 60 gives 2 (61 becomes
        // 31, then 1).
        for (int i = Singleton<Role>.Inst.roleData.dailyLoginDays + 1; (i / MOD_NUM) > 0; i -= 30)
        {
            month++;
        }
        return month;
    }
}
