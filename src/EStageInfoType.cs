/// <summary>
/// Story aliases Puzzle at zero; members continue past Max at four, and Activity is ten.
/// </summary>
public enum EStageInfoType
{
	Puzzle,
	Story = Puzzle,
	Activity_AtkCity,
	Activity_BattleWL,
	Arena_Lose,
	Max,
	MergeInfo,
	Matraial,
	Expedition_Win,
	Expedition_Lose,
	Activity = 10,
}
