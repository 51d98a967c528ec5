/// <summary>
/// 開服福利的條件種類 (MallEventData.TargetKind), 與 EWelfareType 相同
/// </summary>
public enum WelfareKind : byte
{
	Daily = 0,
	RoleLevel = 2,
	HeroFighting = 3,
	MapID = 4,
	TakeOver = 5,
	Pay = 6,
	Spend = 7,
}
