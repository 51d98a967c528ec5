using System;

/// <summary>VIP 商品的已購次數, 以 MallData.limitDayBuyFlag - 1 為索引</summary>
public class VipBuyRecords
{
	public const int COUNT = 100;

	[myatt(COUNT)]
	public byte[] items = new byte[COUNT];
}
