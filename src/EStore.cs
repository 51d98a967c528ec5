/// <summary>
/// Stores that links open UIMall on, in EMallType's numbering.
/// </summary>
public enum EStore : byte
{
	Dou = (byte)EMallType.BattleAchievement,
	Lilian = (byte)EMallType.Expedition
}
