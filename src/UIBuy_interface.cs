/*
 * Lets the player buy one resource kind a limited number of times. The kind comes from the first
 * open parameter. The buys left are the allowance minus the count in Mall's consumer data, and a
 * buy is sent only while that number is above zero. The protocol callbacks refresh the count and
 * price. For silver they also list each purchase's spend, crit and amount.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 購買體力、精力、銀兩的介面. OpenUI 的參數 [0] 是要購買的 EUISell.
/// </summary>
public class UIBuy_interface : UIController
{
    public UILabel m_Lab_Times;     // 今日剩餘次數/可購買次數
    public UILabel m_Lab_Price;     // 下次購買的價格
    public UILabel m_Lab_Result;    // 銀兩購買的結果(花費、暴擊、得到)

    private EUISell m_Kind = EUISell.None;

    /// <summary>Without a kind the screen is only built (Main.ToLogin opens and closes it so).</summary>
    public override bool CanOpenUI(params object[] paramList)
    {
        return paramList.Length >= 1;
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        if (paramList.Length >= 1)
        {
            m_Kind = (EUISell)paramList[0];
        }
        m_Lab_Result.text = string.Empty;
        UpdateInfo();
        base.OnOpenUI(callByPrevius, paramList);
    }

    private int LastTimes()
    {
        Mall.UIConsumerData data;
        // A kind with no consumer record counts as not used yet.
        int used = Singleton<Mall>.Inst.uiConsumer.TryGetValue(m_Kind, out data) ? data.count : 0;
        return Singleton<Buy_interface>.Inst.m_BuyTimes(m_Kind) - used;
    }

    private void UpdateInfo()
    {
        // The shown remainder never drops below 0; an allowance of 5 with 7 used shows 0/5.
        m_Lab_Times.text = Math.Max(LastTimes(), 0) + "/" + Singleton<Buy_interface>.Inst.m_BuyTimes(m_Kind);
        m_Lab_Price.text = Singleton<Mall>.Inst.GetUISellPrice(m_Kind).ToString();
    }

    public void OnClick_Buy()
    {
        if (LastTimes() <= 0)
        {
            UIs.AddCenterMessage(Text.Get(21053));
            return;
        }
        // The reset flag stays false while a purchase is pending; 5-98 sets it back to true.
        Singleton<Buy_interface>.Inst.m_IsUIReset = false;
        Singleton<Mall>.Inst.Send_UIConsume(m_Kind);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIBuy_interface>();
    }

    /// <summary>體力、精力購買成功</summary>
    public void ProtocolBack_5_90()
    {
        UpdateInfo();
    }

    /// <summary>購買後的次數與價格查詢回來了; 銀兩另有 5-92 的購買結果</summary>
    public void ProtocolBack_5_98()
    {
        Singleton<Buy_interface>.Inst.m_IsUIReset = true;
        UpdateInfo();
        // Other kinds have no purchase result to list.
        if (m_Kind != EUISell.BuySilver)
        {
            return;
        }
        StringBuilder result = new StringBuilder();
        List<Buy_interface_Panel> list = Singleton<Buy_interface>.Inst.m_GetDataList;
        for (int i = 0; i < list.Count; i++)
        {
            // Each purchase gets its own line of spend, crit and amount gained.
            result.AppendFormat("{0}  x{1}  +{2}\n", list[i].m_SpentAurea, list[i].m_CritAmount, list[i].m_GetAmount);
        }
        m_Lab_Result.text = result.ToString();
    }
}
