/// <summary>
/// guildActivityRewardData 的索引
/// </summary>
public enum GuildActivityIndexKind : byte
{
	GuildFundsFristDay = 21,
}
