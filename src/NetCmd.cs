/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum NetCmd : byte
{
	SendClientRequest = 30,
	RankMatch = 31,
}
