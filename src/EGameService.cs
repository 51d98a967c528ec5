/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EGameService : byte
{
	Exploit = 10,
}
