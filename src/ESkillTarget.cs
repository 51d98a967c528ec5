/// <summary>
/// Byte values: None zero, Self one, Friend two, Enemy three.
/// </summary>
public enum ESkillTarget : byte
{
	None,
	Self,
	Friend,
	Enemy
}
