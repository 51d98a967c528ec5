/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum ServerType : byte
{
	Welfare = 20,
	Event = 44,
}
