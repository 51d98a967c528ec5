/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EActivityID : byte
{
	ARENA = 31,
}
