/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EHead : byte
{
	Hunt_s = 6,
}
