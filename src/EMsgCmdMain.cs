/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EMsgCmdMain : byte
{
	Taiko = 22,
}
