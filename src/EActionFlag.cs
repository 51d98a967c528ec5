/// <summary>
/// Keys of Role.m_DicActionFlag, the daily counters the server keeps per player: above 3000, as
/// 2/3 block 51 keeps a key up to 3000 as a flag bit and block 50 skips an event id 0.
/// </summary>
public enum EActionFlag : ushort
{
	DailyLimitGuildBuildAccumulate = 3001,
	DailyLimitSevendayGold,
	guild_up_times,
	GuildPraiseCource,
	hp,
}
