/*
 * Holds the state of one timed sale event taken from the login packet and decides whether its
 * entry is available. SetSaleData reads the event kind and an expiry timestamp. It then fills the
 * goal, trigger level, reward bag and worth text from Consts arrays indexed by the kind minus one,
 * and refreshes UISale and the UIMain button if they are showing. IsAllowEnter and GetRemainTime
 * compare the expiry with the role's server time. ReceiveGetReward handles the server's answer to
 * SendGetRewardRequest, and Reset returns every field to its empty value.
 */
using UnityEngine;
using System;

public class SaleManager : Singleton<SaleManager>
{
    /// <summary>活動種類 (m_SaleState 的值); Consts.Sale_* 以此值 - 1 為索引</summary>
    public static class eSale
    {
        /// <summary>
        /// Every Consts.Sale_* lookup uses m_SaleState - 1, so the real kinds start at 1 and None
        /// must never reach those lookups.
        /// </summary>
        public const byte None = 0;
        public const byte Rookie = 1;
        public const byte Normal = 2;
        public const byte GnC = 3;
        public const byte SuperDiscount = 4;
    }

    /// <summary>m_PurchaseState 的值</summary>
    public enum eOpenLuckyBag
    {
        No,
        Can_Not,
        Can,
        Completed,
    }

    /// <summary>當前活動狀態</summary>
    public byte m_SaleState;
    
    /// <summary>活動购买状态</summary>
    public byte m_PurchaseState;

    /// <summary>截至时间</summary>
    public DateTime m_SaleOverdueTime;

    /// <summary>星夜幻境自选礼包</summary>
    public LuckyBagData m_LuckyBagData;

    /// <summary>购买条件累计金额</summary>
    public int m_PurchaseGoal;
    
    /// <summary>触发条件等级</summary>
    public int m_TriggerLv;

    /// <summary>SellID</summary>
    public int m_SellID;

    /// <summary>礼包的总价值</summary>
    public string m_TotalWorth;

    /// <summary>WhileUIMain是否需要显示</summary>
    public bool m_IsShowWhileUIMain;

    #region Public

    /// <summary>Load()调用，被通知重置状态</summary>
    public void Reset()
    {
        // After a reset the default DateTime lies before any server time and the kind is None, so
        // IsAllowEnter returns false.
        m_SaleState = 0;
        m_PurchaseState = 0;
        m_SaleOverdueTime = new DateTime();
        m_LuckyBagData = new LuckyBagData();
        m_PurchaseGoal = 0;
        m_TriggerLv = 0;
        m_SellID = 0;
        m_TotalWorth = string.Empty;
        m_IsShowWhileUIMain = false;        
    }

    /// <summary>登入包帶活動資訊</summary>
    public void SetSaleData(Packet iPacket)
    {
        // All seven bytes are read before any early return, so the packet always advances past
        // this block even when no sale is active.
        m_SaleState = iPacket.Get<byte>();
        byte _Year = iPacket.Get<byte>();
        byte _Month = iPacket.Get<byte>();
        byte _Day = iPacket.Get<byte>();
        byte _Hour = iPacket.Get<byte>();
        byte _Minute = iPacket.Get<byte>();
        byte _Second = iPacket.Get<byte>();

        if (m_SaleState == 0)
            return;
        // Bytes cannot be negative, so the sum is zero only when every date field is zero. In that
        // case the previous expiry and data stay unchanged.
        if ((_Year + _Month + _Day + _Hour + _Minute + _Second) <= 0)
            return;

        // The year byte is an offset added to 2000. A combination such as month 0 makes the
        // DateTime constructor throw.
        m_SaleOverdueTime = new DateTime(2000 + _Year, _Month, _Day, _Hour, _Minute, _Second);

        // Kind Rookie (1) reads index 0 of each Consts.Sale_* array. If the bag ID is missing,
        // TryGetValue writes the default value into m_LuckyBagData and the remaining fields keep
        // their old values.
        if (!Singleton<Data>.Inst.luckyBagData.TryGetValue(Consts.Sale_LuckyBagID[m_SaleState - 1], out m_LuckyBagData))
            return;

        m_TriggerLv = Consts.Sale_TriggerLv[m_SaleState - 1];
        m_PurchaseGoal = Consts.Sale_PurchaseGoal[m_SaleState - 1];
        m_TotalWorth = Text.Get(Consts.Sale_TotalWorthTextID[m_SaleState - 1]);

        // Open windows are refreshed only after every field has been set.
        if (UIs.Visible<UISale>())
            UIs.GetUI<UISale>().SetUIData();

        UIMain pUIMain = UIs.GetUI<UIMain>();
        if (pUIMain && pUIMain.isVisible && pUIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.Sale))
            pUIMain.m_FeaturesBtn[EFunctionColumns.Sale].SetActive(IsAllowEnter());
    }
    /// <summary>取得星夜幻境剩余时间(hh:mm:ss)</summary>
    public string GetRemainTime()
    {
        // Only the Hours component is printed, so whole days are dropped. For example, 1 day 2 h 3
        // min left prints 02:03:00, and a zero or negative span prints 00:00:00.
        TimeSpan _RemainingTime = m_SaleOverdueTime - Singleton<Role>.Inst.serverDateTime;

        if (_RemainingTime.TotalSeconds > 0)
            return string.Format("{0:00}:{1:00}:{2:00}", _RemainingTime.Hours, _RemainingTime.Minutes, _RemainingTime.Seconds);
        return "00:00:00";
    }

    /// <summary>進入活動條件</summary>
    public bool IsAllowEnter()
    {
        // Entry needs an unexpired sale, a real kind and a clear purchase flag bit. Because &&
        // short-circuits, m_SaleState - 1 is only used as an index after the kind has been checked
        // as nonzero.
        return (m_SaleOverdueTime - Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0 && 
                m_SaleState != 0 && 
                !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.Sale_PurchaseFlag[m_SaleState - 1]);
    }

    /// <summary>送出領取獎勵Request</summary>
    public void SendGetRewardRequest()
    {
        ClientSocket.Send((byte)ERGameSystem.Sale, (byte)ERGSale.GetReward);
    }

    /// <summary>接收领取资讯反馈</summary>
    public void ReceiveGetReward(Packet iPacket)
    {
        byte _Result = iPacket.Get<byte>();

        switch (_Result)
        {
            case (byte)ESaleResult.Disable:
                //尚未達成購買條件
                break;
            case (byte)ESaleResult.Success:
                //成功領取
                if (UIs.Visible<UISale>())
                    UIs.CloseUI<UISale>();
                // Shows the rewards of the lucky bag that SetSaleData loaded.
                UIs.OpenUI<UIObtain>(m_LuckyBagData.rewards, UIObtain.EIntent.GetReward);
                break;
            case (byte)ESaleResult.BagFull:
                //背包已滿
                Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                break;
            case (byte)ESaleResult.Outdate:
                //活動已過期
                if (!SaleManager.Inst.IsAllowEnter())
                    UIs.AddCenterMessage(Text.Get(622266));
                break;
        }
    }

    #endregion
}
