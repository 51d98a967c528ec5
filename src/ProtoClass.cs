/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum ProtoClass : byte
{
	competition = 19,
	guild = 21,
}
