/*
 * Compact record of another player, built by AnalysePacket. AnalysePacket reads the fields in a
 * fixed order, and that order must match the packet layout field for field, or every later field
 * is misread.
 */
using System;

/// <summary>其他玩家的簡要資料(好友、申請、推薦、黑名單、公會成員、助戰)</summary>
public class FriendSaveData
{
	public uint roleId;

	public string name = string.Empty;

	public byte headId;

	public byte headFrameId;

	public ushort level;

	/// <summary>領隊俠客(一位)</summary>
	public LeaderHeroData[] LeaderHero = new LeaderHeroData[1];

	/// <summary>離線日期, 年份自2000起算; 全為0表示在線</summary>
	public byte offlineYear;

	public byte offlineMonth;

	public byte offlineDay;

	/// <summary>
	/// Online when either month or day is zero; the year byte plays no part in the check.
	/// </summary>
	public bool isOnline
	{
		get { return offlineMonth == 0 || offlineDay == 0; }
	}

	public static void AnalysePacket(Packet iPacket, out FriendSaveData oData)
	{
		// Each call creates a new record, so an existing object is never updated in place.
		oData = new FriendSaveData();
		oData.roleId = iPacket.Get<uint>();
		oData.name = iPacket.Get<string>();
		oData.headId = iPacket.Get<byte>();
		oData.headFrameId = iPacket.Get<byte>();
		oData.level = iPacket.Get<ushort>();
		oData.LeaderHero[0].HeroLv = iPacket.Get<ushort>();
		oData.LeaderHero[0].HeroID = iPacket.Get<byte>();
		oData.LeaderHero[0].HeroGrade = iPacket.Get<byte>();
		oData.offlineYear = iPacket.Get<byte>();
		oData.offlineMonth = iPacket.Get<byte>();
		oData.offlineDay = iPacket.Get<byte>();
	}
}
