/// <summary>
/// Screen identifiers from RGU_None at zero through RGU_RealTimePVP at twenty-four, all
/// consecutive; RGU_Max is twenty-five, the count of members before it.
/// </summary>
public enum ERGUI
{
	RGU_None,
	RGU_RookMission,
	RGU_Puzzle,
	RGU_StageInfo,
	RGU_Gashapon,
	RGU_GetHero,
	RGU_Team,
	RGU_Obtain,
	RGU_MyRoles,
	RGU_RoleMoreInfo,
	RGU_Map,
	RGU_Activity,
	RGU_DailyMission,
	RGU_MysteryScroll,
	RGU_ArenaHall,
	RGU_Arean,
	RGU_Guild,
	RGU_ExpPill,
	RGU_Indiana,
	RGU_EquipGem,
	RGU_Sophisticated,
	RGU_Enchanting,
	RGU_Expedition,
	RGU_Transport,
	RGU_RealTimePVP,
	RGU_Max
}
