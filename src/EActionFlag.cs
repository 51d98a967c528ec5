/// <summary>
/// Keys of Role.m_DicActionFlag, the daily counters the server keeps per player.
/// </summary>
public enum EActionFlag : ushort
{
	DailyLimitGuildBuildAccumulate,
	DailyLimitSevendayGold = 10455,
	guild_up_times = 2,
	GuildPraiseCource,
	hp,
}
