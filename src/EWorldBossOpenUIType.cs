/// <summary>
/// None is zero and default; WorldMap is one, StageInfo two.
/// </summary>
public enum EWorldBossOpenUIType
{
	None,
	WorldMap,
	StageInfo
}
