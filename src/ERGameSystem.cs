/// <summary>
/// 主協定 (封包的 mainKind)
/// </summary>
public enum ERGameSystem : byte
{
	RookieMission = 12,
	Sale = 35,
}
