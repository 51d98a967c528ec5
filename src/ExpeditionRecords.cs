/*
 * COUNT sizes the id array and its myatt attribute alike.
 */
using System;

/// <summary>探勘商店的商品ID, 依陳列順序 (固定8格)</summary>
public class ExpeditionRecords
{
	public const int COUNT = 8;

	[myatt(COUNT)]
	public ushort[] items = new ushort[COUNT];
}
