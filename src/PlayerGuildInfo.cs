/*
 * Holds a player's guild as public fields; strings and lists start empty, and GuildMemberCount and
 * BuildCount are set apart from the lists.
 */
using System;
using System.Collections.Generic;

/// <summary>玩家所屬公會的資料; 沒有公會時為空</summary>
public class PlayerGuildInfo
{
	public uint GuildId;

	public string GuildName = string.Empty;

	public ushort GuildLv;

	public uint GuildReputation;

	/// <summary>公告</summary>
	public string GuildAnnce = string.Empty;

	/// <summary>簡介</summary>
	public string GuildShortInfo = string.Empty;

	public ushort GuildMemberCount;

	public List<GuildMemberData> GuildMemberList = new List<GuildMemberData>();

	public byte BuildCount;

	public List<ServerBuildData> BuildDataList = new List<ServerBuildData>();
}
