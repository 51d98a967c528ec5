/// <summary>
/// Byte values Role one and Position two; zero names no member.
/// </summary>
public enum ETargetKind : byte
{
	Role = 1,
	Position
}
