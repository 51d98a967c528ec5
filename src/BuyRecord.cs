using System;

/// <summary>商店每日限購的已購次數, 以 MallData.limitDayBuyFlag - 1 為索引</summary>
public class BuyRecord
{
	public const int COUNT = 100;

	[myatt(COUNT)]
	public byte[] items = new byte[COUNT];
}
