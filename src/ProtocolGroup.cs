/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum ProtocolGroup : byte
{
	Flag = 3,
}
