/// <summary>
/// Keys of Role.m_DicActionFlag, the daily counters the server keeps per player.
/// </summary>
public enum EActionFlag : ushort
{
	DailyLimitGuildBuildAccumulate,
	DailyLimitSevendayGold,
	guild_up_times,
	GuildPraiseCource,
	hp,
}
