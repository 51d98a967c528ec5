/*
 * Keeps the server's purchase results and answers a sell kind's daily buy limit from the VIP or
 * sell-price data.
 */
using System;
using System.Collections.Generic;

/// <summary>購買體力、精力、銀兩的介面資料</summary>
public class Buy_interface : Singleton<Buy_interface>
{
	/// <summary>5-92 下發的購買結果(花費、暴擊、得到)</summary>
	public List<Buy_interface_Panel> m_GetDataList = new List<Buy_interface_Panel>();

	/// <summary>購買介面已重置, 等待新的回應時為 false</summary>
	public bool m_IsUIReset = true;

	/// <summary>今日可購買次數: 體力、精力、銀兩依 VIP 等級, 其他依售價表</summary>
	public byte m_BuyTimes(EUISell iKind)
	{
		VipData vip;
		bool hasVip = Singleton<Data>.Inst.vipData.TryGetValue((ushort)Singleton<Role>.Inst.roleData.vip, out vip);
		switch (iKind)
		{
			// A missing VIP row gives 0 here; these three kinds never fall through to the
			// sell-price table.
			case EUISell.BuyPhysical: return hasVip ? vip.buyWLFlagCount : (byte)0;
			case EUISell.BuyEnergy: return hasVip ? vip.buyEnergyCount : (byte)0;
			case EUISell.BuySilver: return hasVip ? vip.buyCoinCount : (byte)0;
		}
		UISellData sell;
		// Any other kind without a sell-price row gets 0.
		return Singleton<Data>.Inst.uiSellData.TryGetValue(iKind, out sell) ? sell.buyLimit : (byte)0;
	}
}
