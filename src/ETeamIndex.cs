/// <summary>
/// Stage through Expedition are zero to three; MAX four equals the count.
/// </summary>
public enum ETeamIndex
{
	Stage,
	AtkCity,
	BattleWL,
	Expedition,
	MAX
}
