/*
 * One leaderboard entry that carries both NPC fields and player fields. LeaderboardType tells
 * which set applies, and the leader hero array starts empty.
 */
using System;

/// <summary>排行榜的一筆: 0 NPC, 1 玩家 (協定 19-3)</summary>
public class LeaderboardSaveData
{
	public byte LeaderboardType;

	public ushort NPCID;

	public ushort CaptainLv;

	public byte CaptainSex;

	public ushort CaptainIcon;

	public uint RoleId;

	public string PlayerName = string.Empty;

	public ushort PlayerLv;

	public byte PlayerSex;

	public byte PlayerIcon;

	public byte CaptainBoxIcon;

	public byte PlayerHeroCount;

	public LeaderHeroData[] LeaderHero = new LeaderHeroData[0];

	public uint parameter;

	public uint parameter2;
}
