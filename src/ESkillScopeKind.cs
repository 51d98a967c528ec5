/// <summary>
/// Byte values: None zero, Circle one, Rectangle two.
/// </summary>
public enum ESkillScopeKind : byte
{
	None,
	Circle,
	Rectangle
}
