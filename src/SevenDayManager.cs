/*
 * Keeps the client state of the seven-day purchase activity and handles three requests and their
 * replies. The total-data reply stores day configs in a dictionary keyed by day ID, and
 * SetVirtualLuckyBag then sorts them into a list, takes the activity period from the first entry
 * and builds the bag array. That reply then sends the inquiry. The inquiry reply sets the current
 * day, today's goal and today's spending, and refreshes the seven-day panel when the activity is
 * running. The reward reply opens the obtain window with the rewards it carries.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 7日活動管理器
/// </summary>

public class SevenDayManager : Singleton<SevenDayManager>
{
    /// <summary>m_PurchaseState 的值: 1 未達成, 2 已達成可領, 3 今日已領</summary>
    public enum eSevenDay
    {
        No,
        Can_Not,
        Can,
        Completed,
    }

    // 當前天數
    public byte m_CurrentDay;
    // 總天數
    public byte m_TotalDay;
    // 是否開啟活動
    public bool m_IsActivityActive = true;
    // 福袋狀態
    public byte m_PurchaseState;
    // 更新UI狀態
    public bool m_IsUpdateUI = false;
    // 活動時間
    public DateTime m_StartTime;
    public DateTime m_EndTime;
    // 今日消費目標, 今日當前消費金額
    public uint m_TodayPurchaseGoal;
    public uint m_CurrentPurchaseAmount;

    // 虛擬福袋資料
    public VirtualLuckyBag[] m_TotalChestData = new VirtualLuckyBag[7];

    // 活動資料
    public List<SevenDayData> m_List_SevenDayTotalData = new List<SevenDayData>();
    /// <summary>
    /// The dictionary is the store the replies write to. SetVirtualLuckyBag rebuilds the list from
    /// it in ID order.
    /// </summary>
    public Dictionary<byte, SevenDayData> m_Dictionary_SevenDayTotalData = new Dictionary<byte, SevenDayData>();

    public void Reset()
    {
        m_CurrentDay = 0;
        m_TotalDay = 0;
        m_PurchaseState = 0;
        // GetActivityPeriodString treats this placeholder year as meaning no period is known yet.
        m_StartTime = new DateTime(2000, 1, 1);
        m_EndTime = new DateTime(2000, 1, 1);
        m_TodayPurchaseGoal = 0;
        m_CurrentPurchaseAmount = 0;

        m_IsActivityActive = true;

        // Collections are replaced with new instances, not cleared.
        m_TotalChestData = new VirtualLuckyBag[7];

        m_List_SevenDayTotalData = new List<SevenDayData>();
        m_Dictionary_SevenDayTotalData = new Dictionary<byte, SevenDayData>();
    }

    #region Send

    /// <summary>
    /// 詢問七日活動資料
    /// </summary>
    public void SendSevenDayInquireRequest()
    {
        ClientSocket.Send((byte)ServerType.Welfare, (byte)EWelfare.SevenDayDataRequest, camp: true, encode: true);
    }

    /// <summary>
    /// 領取七日活動獎勵
    /// </summary>
    public void SendSevenDayGetRewardRequest()
    {
        ClientSocket.Send((byte)ServerType.Welfare, (byte)EWelfare.SevenDayGetReward, camp: false, encode: true);
    }

    /// <summary>
    /// 請求七日活動總資料
    /// </summary>
    public void SendSevenDayTotalDataRequest(bool iIsUpdateUI = false)
    {
        // The flag stays set until the next call, and ReceiveSevenDayInquireResult checks it
        // before refreshing the panel.
        m_IsUpdateUI = iIsUpdateUI;
        ClientSocket.Send((byte)ServerType.Event, (byte)SEvent.SevenDayData, camp: true, encode: true);
    }

    #endregion Send

    #region Recive

    /// <summary>
    /// 接收七日活動資料
    /// </summary>
    public void ReceiveSevenDayInquireResult(Packet iPacket)
    {
        // Fields are read in a fixed order: state, error code, then day. The error code is read
        // but not used.
        byte state = iPacket.Get<byte>((byte)0);
        ushort error = iPacket.Get<ushort>((ushort)0);

        byte day = iPacket.Get<byte>((byte)0);
        m_CurrentDay = (byte)day;
        SevenDayData tSevenDayData;
        // An unknown day returns before the state is checked, so nothing is refreshed until total
        // data for that day has arrived.
        if (m_Dictionary_SevenDayTotalData.TryGetValue(day, out tSevenDayData))
        {
            m_CurrentPurchaseAmount = GetCurrentPurchase();
            m_TodayPurchaseGoal = (uint)tSevenDayData.PurchaseGoal;
        }
        else
        {
            return;
        }

        switch (state)
        {
            // Success
            case 1:
                UIWelfare_Surprise tUIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>() as UIWelfare_Surprise;
                if (tUIWelfare_Surprise != null && tUIWelfare_Surprise.isVisible == true)
                {
                    // The panel refreshes only when the welfare window is visible, the activity is
                    // within its period and the last total-data request asked for a UI update. The
                    // panel is activated first if it is hidden.
                    if (IsProcessing() == true)
                    {
                        if (m_IsUpdateUI)
                        {
                            if (Welfare_Surprise.Inst.m_SevenDay.gameObject.activeSelf == false)
                            {
                                Welfare_Surprise.Inst.m_SevenDay.gameObject.SetActive(true);
                            }

                            Welfare_Surprise.Inst.m_SevenDay.UpdateUI();
                        }
                    }
                }

                break;
        }
    }

    /// <summary>
    /// 接收七日活動獎勵
    /// </summary>
    public void ReceiveSevenDayGetRewardResult(Packet iPacket)
    {
        byte state = iPacket.Get<byte>((byte)0);
        ushort error = iPacket.Get<ushort>((ushort)0);

        byte day = iPacket.Get<byte>((byte)0);
        byte rewardNum = iPacket.Get<byte>((byte)0);

        // A rewardNum of 0 gives an empty array and reads no rewards.
        RewardData[] tRewardData = new RewardData[rewardNum];
        for (int i = 0; i < rewardNum; ++i)
        {
            tRewardData[i] = iPacket.Get<RewardData>(default(RewardData));
        }
        m_CurrentDay = (byte)day;

        // On success the obtain window always opens, but both panels refresh only if the seven-day
        // panel is already active. Every other state does nothing further.
        switch (state)
        {
            // Success
            case 1:
                UIs.OpenUI<UIObtain>(tRewardData, UIObtain.EIntent.GetReward);

                UIWelfare_Surprise tUIWelfare_Surprise = UIs.GetUI<UIWelfare_Surprise>() as UIWelfare_Surprise;
                if (tUIWelfare_Surprise != null && tUIWelfare_Surprise.isVisible == true)
                {
                    if (Welfare_Surprise.Inst.m_SevenDay.gameObject.activeSelf == true)
                    {
                        Welfare_Surprise.Inst.m_SevenDay.UpdateUI();
                        tUIWelfare_Surprise.UpdateUI();
                    }
                }
                break;
            // Closed
            case 4:
                break;
        }
    }

    /// <summary>
    /// 接收七日活動總資料
    /// </summary>
    public void ReceiveSevenDayTotalData(Packet iPacket)
    {
        byte state = iPacket.Get<byte>((byte)0);

        switch (state)
        {
            // No New Data
            case 1:
                // State 1 reads nothing else from the packet.
                D.Log("No New Data");
                break;
            // Has New Data
            default:
                // The new version number is saved to Setting before the day entries are read.
                Singleton<Setting>.Inst.SevenDayDataVersion = iPacket.Get<int>(0);
                Singleton<Setting>.Inst.Save();

                ushort sevenDayNum = iPacket.Get<ushort>((ushort)0);

                SevenDayData tSevenDayData = new SevenDayData();
                for (int i = 0; i < sevenDayNum; ++i)
                {
                    // Each entry is read as ID, start and end as OLE Automation dates, the goal,
                    // and then exactly four rewards.
                    tSevenDayData.ID = iPacket.Get<byte>((byte)0);
                    tSevenDayData.StartTime = DateTime.FromOADate(iPacket.Get<double>(0d));
                    tSevenDayData.EndTime = DateTime.FromOADate(iPacket.Get<double>(0d));
                    tSevenDayData.PurchaseGoal = iPacket.Get<ushort>((ushort)0);
                    tSevenDayData.RewardData = new RewardData[4];
                    for (int j = 0; j < tSevenDayData.RewardData.Length; ++j)
                    {
                        tSevenDayData.RewardData[j] = iPacket.Get<RewardData>(default(RewardData));
                    }

                    // An existing ID is overwritten and a new one is added.
                    if (m_Dictionary_SevenDayTotalData.ContainsKey(tSevenDayData.ID) == true)
                    {
                        m_Dictionary_SevenDayTotalData[tSevenDayData.ID] = tSevenDayData;
                    }
                    else
                    {
                        m_Dictionary_SevenDayTotalData.Add(tSevenDayData.ID, tSevenDayData);
                    }
                }
                // The list and bags are rebuilt first, so the inquiry reply looks up the current
                // day in the new data.
                SetVirtualLuckyBag();

                SendSevenDayInquireRequest();
                break;
        }
    }

    /// <summary>
    /// 測試假資料
    /// </summary>
    public void FakeData()
    {
        // state is fixed at 0, so the default branch always runs. It builds IDs 1 to 7 with goals
        // 41 to 47 and four rewards each, and unlike the real reply it sends no inquiry.
        byte state = 0;
        switch (state)
        {
            // No New Data
            case 1:
                D.Log("No New Data");
                break;
            // Has New Data
            default:
                Singleton<Setting>.Inst.SevenDayDataVersion = 12345;
                Singleton<Setting>.Inst.Save();

                ushort sevenDayNum = 7;

                SevenDayData tSevenDayData = new SevenDayData();
                for (int i = 0; i < sevenDayNum; ++i)
                {
                    tSevenDayData.ID = (byte)(i + 1);
                    tSevenDayData.StartTime = new DateTime(2016, 8, 24, 9, 0, 0);
                    tSevenDayData.EndTime = new DateTime(2016, 12, 24, 9, 0, 0);
                    tSevenDayData.PurchaseGoal = (ushort)(41 + i);
                    tSevenDayData.RewardData = new RewardData[4];
                    for (int j = 0; j < tSevenDayData.RewardData.Length; ++j)
                    {
                        tSevenDayData.RewardData[j] = new RewardData((EReward)(byte)10, (uint)(j + 33009), (uint)((i + j) + 1));
                    }

                    if (m_Dictionary_SevenDayTotalData.ContainsKey(tSevenDayData.ID) == true)
                    {
                        m_Dictionary_SevenDayTotalData[tSevenDayData.ID] = tSevenDayData;
                    }
                    else
                    {
                        m_Dictionary_SevenDayTotalData.Add(tSevenDayData.ID, tSevenDayData);
                    }
                }
                SetVirtualLuckyBag();
                break;
        }
    }

    #endregion Recive

    /// <summary>
    /// 設定虛擬福袋資料
    /// </summary>
    void SetVirtualLuckyBag()
    {
        m_List_SevenDayTotalData.Clear();

        foreach (KeyValuePair<byte, SevenDayData> value in m_Dictionary_SevenDayTotalData)
        {
            m_List_SevenDayTotalData.Add(value.Value);
        }
        // Sorting by ascending ID puts list index 0 at the lowest day ID.
        m_List_SevenDayTotalData.Sort(delegate (SevenDayData x, SevenDayData y)
        {
            return x.ID.CompareTo(y.ID);
        });

        for (int i = 0; i < m_List_SevenDayTotalData.Count; ++i)
        {
            // The activity period is taken only from the lowest-ID entry.
            if (i == 0)
            {
                m_StartTime = m_List_SevenDayTotalData[i].StartTime;
                m_EndTime = m_List_SevenDayTotalData[i].EndTime;
            }

            // Only the first seven entries fill the bag array. Index 6 gets rare value 5 and the
            // others get 4.
            if (i < 7)
            {
                m_TotalChestData[i] = new VirtualLuckyBag();
                m_TotalChestData[i].VirtualKind = ELuckyBag.GetAll;
                m_TotalChestData[i].VirtualIcon = 3219;
                m_TotalChestData[i].VirtualRare = (byte)((i == 6) ? 5 : 4);
                m_TotalChestData[i].VirtualName = 80098;
                m_TotalChestData[i].VirtualDescription = 80112;
                // The bag holds the same reward array object as the day entry, because arrays are
                // assigned by reference.
                m_TotalChestData[i].RewardDataArray = m_List_SevenDayTotalData[i].RewardData;
            }
        }
    }

    /// <summary>
    /// 是否進行中
    /// </summary>
    /// <returns></returns>
    public bool IsProcessing()
    {
        // Both spans are the target time minus server time. The activity is running when the flag
        // is set, the start span is negative because the start has passed, and the end span is
        // positive.
        TimeSpan passStartTime = m_StartTime - Singleton<Role>.Inst.serverDateTime;
        TimeSpan behindEndTime = m_EndTime - Singleton<Role>.Inst.serverDateTime;

        if (m_IsActivityActive == true
            && passStartTime.TotalSeconds < 0
            && behindEndTime.TotalSeconds > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 活動結束倒數計時文字
    /// </summary>
    /// <returns></returns>
    public string GetActivityOverdueCountingString()
    {
        TimeSpan behindEndTime = m_EndTime - Singleton<Role>.Inst.serverDateTime;

        // With under 86400 seconds left the text shows hours, minutes and seconds. Otherwise it
        // shows days, hours and minutes, e.g. 90000 seconds gives 1 day, 1 hour and 0 minutes.
        if (behindEndTime.TotalSeconds > 0)
        {
            // 活動剩餘24小時
            if (behindEndTime.TotalSeconds < 86400)
            {
                return string.Format(Text.Get(80111), behindEndTime.Hours, behindEndTime.Minutes, behindEndTime.Seconds);
            }
            else
            {
                return string.Format(Text.Get(80110), behindEndTime.Days, behindEndTime.Hours, behindEndTime.Minutes);
            }
        }

        // Once the end time has passed, the template is filled with four zeros.
        return string.Format(Text.Get(518049), 0, 0, 0, 0);
    }

    /// <summary>
    /// 活動期間文字
    /// </summary>
    public string GetActivityPeriodString()
    {
        // The period text appears only when both years differ from the placeholder year set by
        // Reset.
        if (m_StartTime.Year != 2000
            && m_EndTime.Year != 2000)
        {
            return string.Format(Text.Get(80101), m_StartTime.Year, m_StartTime.Month, m_StartTime.Day, m_EndTime.Year, m_EndTime.Month, m_EndTime.Day);
        }

        return string.Empty;
    }

    /// <summary>
    /// 今日消費金額
    /// </summary>
    public uint GetCurrentPurchase()
    {
        uint gold;
        // TryGetValue sets gold to 0 when the flag is missing, so a missing entry reads as no
        // spending.
        if (!Singleton<Role>.Inst.m_DicActionFlag.TryGetValue((ushort)EActionFlag.DailyLimitSevendayGold, out gold))
        {
            // 沒有接到資料帶0
        }
        return gold;
    }
}
