/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum CommandType : byte
{
	WELFARE = 9,
}
