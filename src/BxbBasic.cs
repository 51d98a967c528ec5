/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum BxbBasic : byte
{
	Robbery = 18,
}
