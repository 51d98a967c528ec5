/// <summary>
/// Byte reward codes with gaps, such as Cash at nine, Vip twenty-seven, TaiChi fifty-one.
/// </summary>
public enum EReward : byte
{
	None,
	Exp,
	Money,
	Cash = 9,
	Item,
	Achieve = 14,
	GuildDevelop = 22,
	Vip = 27,
	ClientItem = 36,
	GuildMoney,
	WarriorExp,
	Physical = 40,
	Energy,
	GangCallPeople,
	PVPMoney,
	Arrow = 45,
	TaiChi = 51
}
