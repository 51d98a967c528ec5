/// <summary>
/// Stage is one; values two to four match ERandomEventType, five and six match
/// EWorldBossOccurrenceType.
/// </summary>
public enum EWorldStageType
{
	Stage = 1,
	DailyLimited,
	ChanceTrigger,
	TimeTrigger,
	WorldBossWeekday,
	WorldBossWeekend
}
