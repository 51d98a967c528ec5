/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public static class EServer
{
	public const byte Main = 1;
}
