/*
 * Holds one player's detail as public fields; the strings start empty and LeaderHero starts as an
 * empty array, so none of them start null.
 */
using System;

/// <summary>玩家詳細資料(武林), 見協定 15-33</summary>
public class PlayerDetailInfo
{
	public uint RoleId;

	public string Name = string.Empty;

	public byte Sex;

	public byte HeadId;

	public byte HeadFrameId;

	public ushort Level;

	public string GuildName = string.Empty;

	public byte VipLv;

	public uint FightPoint;

	public byte HeroCount;

	public LeaderHeroData[] LeaderHero = new LeaderHeroData[0];

	/// <summary>離線月日; 為0表示在線</summary>
	public byte OfflineMon;

	public byte OfflineDay;

	public bool isOnline
	{
		// Counts as online when either the month or the day is zero.
		get { return OfflineMon == 0 || OfflineDay == 0; }
	}
}
