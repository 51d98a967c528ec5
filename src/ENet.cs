/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum ENet : byte
{
	Req = 2,
}
