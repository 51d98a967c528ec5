/// <summary>
/// Byte values: None zero, then Self, Vector, Position and Role one to four.
/// </summary>
public enum ESkillActiveTarget : byte
{
	None,
	Self,
	Vector,
	Position,
	Role
}
