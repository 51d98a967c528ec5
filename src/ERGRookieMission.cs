/// <summary>
/// 新手任務 (主協定 12) 的子協定
/// </summary>
public enum ERGRookieMission : byte
{
	FinishMission = 2,
	GetReward = 3,
}
