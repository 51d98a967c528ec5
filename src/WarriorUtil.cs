/// <summary>
/// Looks up a saved hero's name by its npcId through Function.GetHeroName.
/// </summary>
public static class WarriorUtil
{
	public static string NpcName(WarriorSaveData iWarrior, bool iColor = false)
	{
		return Function.GetHeroName(iWarrior.npcId, iColor);
	}
}
