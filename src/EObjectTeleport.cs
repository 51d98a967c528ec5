/// <summary>
/// Byte values: None zero, Skill one, StartPoint two, WalkObstacle three.
/// </summary>
public enum EObjectTeleport : byte
{
	None,
	Skill,
	StartPoint,
	WalkObstacle
}
