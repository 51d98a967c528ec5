/// <summary>
/// Reuses EActionFlag.GuildPraiseCource's value, 3004, so both name one counter.
/// </summary>
public enum EActionFlagType : ushort
{
	GuildPraiseCource = (ushort)EActionFlag.GuildPraiseCource,
}
