/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EPro : byte
{
	Activity = 22,
}
