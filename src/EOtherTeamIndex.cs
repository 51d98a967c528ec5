/// <summary>
/// Non is zero; Max is fifteen, one past RealTime at fourteen.
/// </summary>
public enum EOtherTeamIndex
{
	Non,
	Arena3,
	Arena6,
	Arena9,
	Transport,
	WorldBoss_Team1,
	WorldBoss_Team2,
	WorldBoss_Team3,
	Expedition,
	MatreialActivity,
	Master_1,
	Master_2,
	Master_3,
	GuildBoss,
	RealTime,
	Max
}
