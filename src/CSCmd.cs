/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum CSCmd : byte
{
	CAsk = 6,
}
