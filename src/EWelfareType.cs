/// <summary>
/// Declaration order differs from values: Daily zero, Levelup two through Spend seven; one is
/// unused.
/// </summary>
public enum EWelfareType
{
	Daily,
	Mission = 4,
	FightUp = 3,
	Levelup = 2,
	Deposit = 6,
	Spend,
	Discount = 5
}
