/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public static class CmdID
{
	public const byte Obsolete = 2;
	public const byte Gift = 2;
}
