/// <summary>
/// Makes the statuses that skills, triggers and the server put on roles.
/// </summary>
public static class StatusFactory
{
	/// <summary>
	/// A status ID with no data gives a status with ID 0, which no role accepts. bLog writes the
	/// new status to the battle log.
	/// </summary>
	public static Status Get(ushort iStatusID, ushort iLevel, bool bLog = true)
	{
		Status s = new Status(iStatusID, iLevel);
		if (bLog && UIDebug.battleLog)
		{
			D.Log("Status[{0}] Level[{1}] Duration: {2}, EffectTimes: {3}", s.ID, iLevel, s.DurationSecs, s.EffectTimes);
		}
		return s;
	}
}
