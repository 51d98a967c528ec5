/*
 * One guild member: list index, guild career and player record.
 */
using System;

/// <summary>公會成員</summary>
public class GuildMemberData
{
	public byte Index;

	public EGuildCareer GuildCareer;

	public FriendSaveData FriendData;
}
