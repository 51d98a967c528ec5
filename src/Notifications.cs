/*
 * Schedules local Android notifications through EtceteraAndroid and keeps their ids in a JSON file
 * so they can be cancelled later. Init loads the saved ids once and cancels them.
 * SetNotificationsTime cancels everything, then gathers candidate delay, title and text entries
 * from settings, role state and eatCookieData into the shared static mCompareList. It sorts them
 * by delay, schedules each one and saves the id map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Notifications {

    #region Notification Avatar
    /// <summary>
    /// One occurrence of a scheduled item, placed on the server's current day.
    /// </summary>
    public class GetNotificationsInfo {
        public DateTime Date;
        public string Content;
    }

    /// <summary>
    /// A pending notification before scheduling; seconds is the delay from now.
    /// </summary>
    public class NotificationsCompare {
        public long seconds;
        public string titleStr;
        public string contentStr;

        public NotificationsCompare (long iSeconds, string iTitleStr, string iContentStr) {
            this.seconds = iSeconds;
            this.titleStr = iTitleStr;
            this.contentStr = iContentStr;
        }
    }

    #endregion Notification Avatar

     #region CodeCs
    private const string mFileName = "NotificationsInfo.xml";
    /// <summary>
    /// Resolved once, when the class is first used.
    /// </summary>
    static string mTitle = Text.Get(601);
    static string mPhysicalMsg = Text.Get(611134);
    static string mEnergyMsg = Text.Get(611135);
    /// <summary>
    /// Makes the load-and-cancel step run once per process; later Init calls only reset the
    /// counters and the candidate list.
    /// </summary>
    public static bool init = false;
    static byte mIOSIconNumber = 0;

    /// <summary>
    /// Values match the kind field of eatCookieData entries.
    /// </summary>
    private enum eNotificationsKind : byte {
        EatCookieNoon = 1,
        PVPStart = 2,
        PVPLast30Minutes = 3,
        PVPLast10Minutes = 4,
        HeroBox = 5,
        LegendBox = 6,
        EatCookieEvening = 7,
        EatCookieNight = 8,
        GuildPVP = 9,
        BloodWar = 10,
        ChangeHeroOrder = 11,
    }

    public struct sNotifications {
        /// <summary>
        /// Idx is the id returned by scheduleNotification; DelayTime is the delay it was scheduled
        /// with.
        /// </summary>
        public int Idx;
        public long DelayTime;
    }

    static List<NotificationsCompare> mCompareList = new List<NotificationsCompare>();
    /// <summary>
    /// Scheduled notifications keyed by their id, persisted so notifications from earlier sessions
    /// can still be cancelled.
    /// </summary>
    static Dictionary<int, sNotifications> mNotificationsList = new Dictionary<int, sNotifications>();

    public static void Init () {
        Debug.Log("Notifications init = " + init);
        mIOSIconNumber = 0;
        mCompareList.Clear();
        if (init)
            return;

        LoadNotificationsData();
        ClearAllNotifications();
        init = true;
    }

    static void LoadNotificationsData () {
        // If no saved file exists, the current map is kept; a null result from deserialization
        // becomes an empty map.
        if(RMSGlobal.ChkSaveDataHaveAB(mFileName)) {
            string str = StringUtil.ToText(RMSGlobal.LoadFile(mFileName));
            mNotificationsList = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, sNotifications>>(str) ?? new Dictionary<int, sNotifications>();
            if(mNotificationsList != null)
                D.Log("mNotificationsListCount = " + mNotificationsList.Count);
            else
                D.Log("mNotificationsListCount = 0");
        }
        Debug.Log("mNotificationsList Count = " + mNotificationsList.Count);
    }

    static void SaveNotificationsData () {
        Debug.Log("mNotificationsList Count = " + mNotificationsList.Count);
        // Overwrites the file with the whole id map as indented JSON.
        RMSGlobal.SaveFile(
            StringUtil.ToBytes(Newtonsoft.Json.JsonConvert.SerializeObject(mNotificationsList, Newtonsoft.Json.Formatting.Indented)),
            mFileName,
            false
        );
    }

    /// <summary>
    /// Cancels every stored id with the Android plugin, then empties the map; the candidate list is
    /// cleared as well.
    /// </summary>
    static void ClearAllNotifications () {
        mIOSIconNumber = 0;
        mCompareList.Clear();

        if (mNotificationsList == null)
            return;

        sNotifications[] temp = mNotificationsList.Values.ToArray();
        for(int i = 0; i < temp.Length; ++i) {
            EtceteraAndroid.cancelNotification(temp[i].Idx);
        }
        mNotificationsList.Clear();
    }

    /// <summary>
    /// An id already in the map is not added again; a null map is recreated before adding.
    /// </summary>
    static void AddNotifications (long secondsFromNow, string title, string subtitle) {
        sNotifications iNotifications;
        iNotifications = new sNotifications();
        iNotifications.Idx = EtceteraAndroid.scheduleNotification(secondsFromNow, title, subtitle, subtitle, "");
        iNotifications.DelayTime = secondsFromNow;
        if(mNotificationsList != null) {
            if (!mNotificationsList.ContainsKey(iNotifications.Idx))
                mNotificationsList.Add(iNotifications.Idx, iNotifications);
        }
        else {
            mNotificationsList = new Dictionary<int, sNotifications>();
            mNotificationsList.Add(iNotifications.Idx, iNotifications);
        }
    }

    /// <summary>
    /// Each source is gated by its own setting. Cookie times share the GetPhysical flag, while
    /// GuildPVP has no setting check. When nothing ends up scheduled, the file is left unchanged.
    /// </summary>
    public static void SetNotificationsTime () {
        ClearAllNotifications();

        if(Singleton<Setting>.Inst.GetNotification(ENotifications.GetPhysical)) {
            GetNotificationsTime((byte)eNotificationsKind.EatCookieNoon);
            GetNotificationsTime((byte)eNotificationsKind.EatCookieEvening);
            GetNotificationsTime((byte)eNotificationsKind.EatCookieNight);
        }

        GetPhysicalTime();
        GetEnergyTime();

        if(Singleton<Setting>.Inst.GetNotification(ENotifications.BattleRank)) {
            GetNotificationsTime((byte)eNotificationsKind.PVPLast30Minutes);
        }

        GetHeroBoxTime();
        GetLegendBoxTime();
        GetNotificationsTime((byte)eNotificationsKind.GuildPVP);

        if(Singleton<Setting>.Inst.GetNotification(ENotifications.BloodyOctagon)) {
            GetNotificationsTime((byte)eNotificationsKind.BloodWar);
        }

        GetChangeHeroOrderTime();

        // Soonest first, so notifications are scheduled in order of delay.
        mCompareList.Sort((NotificationsCompare x, NotificationsCompare y) => {
            return x.seconds.CompareTo(y.seconds);
        });

        for(var i = 0; i< mCompareList.Count; ++i) {
            AddNotifications(mCompareList[i].seconds, mCompareList[i].titleStr, mCompareList[i].contentStr);
        }

        if(mNotificationsList.Count > 0)
            SaveNotificationsData();
    }

    /// <summary>
    /// Skipped when physical is already at its limit; the delay comes from RecoverHintTime.
    /// </summary>
    static void GetPhysicalTime () {
        if(!Singleton<Setting>.Inst.GetNotification(ENotifications.Physical))
            return;

        if(Singleton<Role>.Inst.roleData.physical >= Singleton<Role>.Inst.roleData.physicalLimit)
            return;

        mCompareList.Add(new NotificationsCompare(Singleton<RecoverHintTime>.Inst.PhysicalAllTime, mTitle, mPhysicalMsg));
    }

    static void GetEnergyTime () {
        if(!Singleton<Setting>.Inst.GetNotification(ENotifications.Energy))
            return;

        if(Singleton<Role>.Inst.roleData.energy >= Singleton<Role>.Inst.roleData.energyLimit)
            return;

        mCompareList.Add(new NotificationsCompare(Singleton<RecoverHintTime>.Inst.EnergyAllTime, mTitle, mEnergyMsg));
    }

    /// <summary>
    /// BoxTime[1] is used here and BoxTime[0] by the legend box. The delay is the whole seconds
    /// until that time, and it is zero when the times are equal.
    /// </summary>
    static void GetHeroBoxTime () {
        if(!Singleton<Setting>.Inst.GetNotification(ENotifications.HeroBox))
            return;

        if(Singleton<Role>.Inst.serverDateTime > Singleton<Role>.Inst.BoxTime[1])
            return;

        mCompareList.Add(
            new NotificationsCompare(
                (int)Singleton<Role>.Inst.BoxTime[1].Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds,
                mTitle,
                GetUniqueNotificationString((byte)eNotificationsKind.HeroBox)
            )
        );
    }

    static void GetLegendBoxTime () {
        if(!Singleton<Setting>.Inst.GetNotification(ENotifications.VipBox))
            return;

        if(Singleton<Role>.Inst.serverDateTime > Singleton<Role>.Inst.BoxTime[0])
            return;

        mCompareList.Add(
            new NotificationsCompare(
                (int)Singleton<Role>.Inst.BoxTime[0].Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds,
                mTitle,
                GetUniqueNotificationString((byte)eNotificationsKind.LegendBox)
            )
        );
    }

    static void GetChangeHeroOrderTime () {
        if(!Singleton<Setting>.Inst.GetNotification(ENotifications.Support))
            return;
        
        // Skipped once the server time has passed m_PlzSupTime.
        if(Singleton<Role>.Inst.serverDateTime > Singleton<Society>.Inst.m_PlzSupTime)
            return;

        mCompareList.Add(
            new NotificationsCompare(
                (int)Singleton<Society>.Inst.m_PlzSupTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds,
                mTitle,
                GetUniqueNotificationString((byte)eNotificationsKind.ChangeHeroOrder)
            )
        );
    }

    /// <summary>
    /// Returns the text of the first eatCookieData entry with this kind, or an empty string if
    /// there is none.
    /// </summary>
    static string GetUniqueNotificationString(byte iKind) {
        string str = string.Empty;
        if(Array.Exists(Singleton<Data>.Inst.eatCookieData, Item => Item.kind == iKind))
            str = Text.Get(Array.Find(Singleton<Data>.Inst.eatCookieData, Item => Item.kind == iKind).stringID);

        return str;
    }

    /// <summary>
    /// Each open entry of this kind whose dayFlag includes today (DayOfWeek + 1, Sunday = 1) gets a
    /// time today. That time takes startTime as the hour, endTime as the minute and the current
    /// second. At 11:40:15 with 12 and 0 this gives 12:00:15, queued as 1200 seconds. Times not
    /// later than now are dropped. A null eatCookieData adds nothing.
    /// </summary>
    static void GetNotificationsTime(byte iKind) {
        DateTime tmpDate = Singleton<Role>.Inst.serverDateTime;

        GetNotificationsInfo tmpInfo;
        List<GetNotificationsInfo> tmpInfoList = new List<GetNotificationsInfo>();

        if (Singleton<Data>.Inst.eatCookieData != null) {

            for (int i = 0; i < Singleton<Data>.Inst.eatCookieData.Length; ++i) {

                if (Singleton<Data>.Inst.eatCookieData[i].kind != iKind)
                    continue;

                if (Singleton<Data>.Inst.eatCookieData[i].isOpen == 0)
                    continue;

                if (Function.GetFlag(Singleton<Data>.Inst.eatCookieData[i].dayFlag, (int)tmpDate.DayOfWeek + 1)) {
                    var tmpNewDate = new DateTime(tmpDate.Year,
                                                   tmpDate.Month,
                                                   tmpDate.Day,
                                                   Singleton<Data>.Inst.eatCookieData[i].startTime,
                                                   Singleton<Data>.Inst.eatCookieData[i].endTime,
                                                   tmpDate.Second);

                    tmpInfo = new GetNotificationsInfo();
                    tmpInfo.Date = tmpNewDate;
                    tmpInfo.Content = Text.Get(Singleton<Data>.Inst.eatCookieData[i].stringID);

                    tmpInfoList.Add(tmpInfo);
                }
            }

            for (int i = 0; i < tmpInfoList.Count; ++i) {
                if (tmpInfoList[i].Date > tmpDate) {
                    mCompareList.Add(new NotificationsCompare((int)tmpInfoList[i].Date.Subtract(tmpDate).TotalSeconds, mTitle, tmpInfoList[i].Content));
                }
            }
        }
    }
    #endregion CodeCs




}
