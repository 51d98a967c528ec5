/// <summary>
/// BossInWeekday five and BossInWeekend six, matching EWorldStageType's world boss values.
/// </summary>
public enum EWorldBossOccurrenceType
{
	BossInWeekday = 5,
	BossInWeekend
}
