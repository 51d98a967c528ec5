/// <summary>
/// 新手任務介面在新手引導中的代號
/// </summary>
public enum ERRookieMission : byte
{
	MissionList,
	GetReward,
	StartMission,
}
