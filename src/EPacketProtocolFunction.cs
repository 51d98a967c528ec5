/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EPacketProtocolFunction : byte
{
	Friend = 15,
}
