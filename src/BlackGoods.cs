using System;

/// <summary>秘密商店的商品ID, 依陳列順序 (基本6格加上 VIP 額外格)</summary>
public class BlackGoods
{
	public const int COUNT = 12;

	[myatt(COUNT)]
	public ushort[] items = new ushort[COUNT];
}
