/// <summary>
/// NotInFightTime one, InFightTime two, FightTimeEnd three; zero names no member.
/// </summary>
public enum EWorldBossEventStatusType
{
	NotInFightTime = 1,
	InFightTime,
	FightTimeEnd
}
