/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public static class EPacketHead
{
	public const byte Common = 1;
	public const byte Platform = 2;
	public const byte City = 4;
	public const byte Activity = 20;
}
