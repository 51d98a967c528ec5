/// <summary>
/// Sub-protocols of EIndex.BattleSystem; the answers arrive as 033_003 and 033_005.
/// </summary>
public enum BattleIndex : byte
{
	Other = 3,
	RequestRankingData = 5,
}
