/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum SystemMessage : byte
{
	Welfare = 9,
}
