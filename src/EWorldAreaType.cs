/// <summary>
/// Kinds of WorldData row.
/// </summary>
public enum EWorldAreaType : byte
{
	Stage,
	WorldBoss_Weekday,
	WorldBoss_Weekend
}
