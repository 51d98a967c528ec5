/// <summary>
/// Reuses EActionFlag.guild_up_times's value, 3003, so both name one counter.
/// </summary>
public enum EActionID : ushort
{
	guild_up_times = (ushort)EActionFlag.guild_up_times,
}
