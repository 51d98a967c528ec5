/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum ClientCmd : byte
{
	UInActCmd = 6,
	GuildIndication = 21,
}
