/// <summary>
/// One row of the guild activity reward table, indexed from 0 (row n holds id n + 1).
/// condition[0] and condition[1] are the low and high bound of conditionKind. Four rewards: the
/// master's row gives 0-1 to the master and 2-3 to a worshipper.
/// </summary>
public struct GuildActivityRewardData
{
	public ushort Id;
	public byte open;
	public EGuildRewardConditionKind conditionKind;
	[myatt(2)]
	public uint[] condition;
	[myatt(4)]
	public RewardData[] rewardData;
	public uint rewardString;
	public ushort icon;

	public bool isOpen()
	{
		return open != 0;
	}
}
