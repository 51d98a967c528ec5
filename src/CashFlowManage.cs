using UnityEngine;

/// <summary>
/// 手機商店儲值: 把商品交給平台的商店購買. 成交後由伺服器更新儲值;
/// 這裡沒有平台商店, 購買不會成交.
/// </summary>
public static class CashFlowManage
{
	public static void BuyMobileItem(string iProductId)
	{
		Debug.Log("CashFlowManage.BuyMobileItem " + iProductId + ": no store, not paid");
	}
}
