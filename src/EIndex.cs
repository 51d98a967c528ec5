/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum EIndex : byte
{
	BattleSystem = 33,
}
