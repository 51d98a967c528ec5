/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public static class CommandID
{
	public const byte POWER_MSG = 6;
	public const byte CLIENT_SEARCH_EXPLORATION = 10;
}
