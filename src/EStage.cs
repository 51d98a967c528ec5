/// <summary>
/// Byte stage kinds with seven and eleven unused; Main aliases Quest at two, and CreateRole is 255.
/// </summary>
public enum EStage : byte
{
	None,
	Town,
	Quest,
	Dungeon,
	Activity_AtkCity,
	Outskirt,
	NewHand,
	ChipPlunder = 8,
	WorldBoss,
	WorldRandomEvent,
	Arena = 12,
	GuildChallenge,
	Activity_BattleWL,
	Activity_Expedition,
	Activity_Master,
	Activity_Matreial,
	RealPVP,
	CreateRole = 255,
	Main = Quest
}
