/*
 * Holds inn progress counters, hot spring times keyed by byte, and equipped beauty slots.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections.Generic;
using LZ4;

public class InnInfoData
{
	public byte Level;

	public byte TitleLevel;

	public uint Develope;

	public byte GetCustomCount;

	public ushort[] WineCount;

	public ushort[] EatCount;

	public byte HotSpringCount;

	public Dictionary<byte, DateTime> HotSpring;

	public List<BeautySlot> EquipBeauty;

	public byte CostHotSpringCount;

    public byte VisitFriendCount;
    /// <summary>
    /// WineCount and EatCount get three entries each, and the collections start empty rather than
    /// null; CostHotSpringCount and VisitFriendCount are not set and keep their default 0.
    /// </summary>
    public InnInfoData()
	{
		this.Level = 0;
		this.TitleLevel = 0;
		this.Develope = 0u;
		this.GetCustomCount = 0;
		this.WineCount = new ushort[3];
		this.EatCount = new ushort[3];
        this.HotSpringCount = 0;
        this.HotSpring = new Dictionary<byte, DateTime>();
        this.EquipBeauty = new List<BeautySlot>();
	}
}
