/// <summary>
/// Text table ids of the merge and upgrade screen, the same texts the item and bag screens show
/// by number.
/// </summary>
public enum ETextID : uint
{
	SpendResources = 217,
	UI_JuanZhou_0019 = 200,
	UpgradeUnable = 700027,
	MoneyNotEnough = 700032,
	NotJoin = 700107,
	Revise = 700121,
	Upgrade = 700135,
	UpgradeNeed = 700137,
}
