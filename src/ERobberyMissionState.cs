/// <summary>
/// 劫鏢獎勵格的狀態
/// </summary>
public enum ERobberyMissionState : byte
{
	CanRewarding = 1,
}
