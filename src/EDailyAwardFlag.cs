/// <summary>
/// Bit indexes (1-based, for Function.GetFlag) of RoleData.dailyAwardFlag.
/// </summary>
public enum EDailyAwardFlag
{
	IsVisit = 1
}
