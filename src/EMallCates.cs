/// <summary>
/// Store pages UIMall opens on, in EMallType's numbering.
/// </summary>
public enum EMallCates : byte
{
	MALL_BLOODYCASH = (byte)EMallType.BattleAchievement
}
