/// <summary>
/// Unsigned 16-bit ids: None is 200, Crusade 213, Trial 214, and MAX 300.
/// </summary>
public enum ESpecialStageID : ushort
{
	None = 200,
	SurpriseGift,
	FifteenGift,
	GameZone,
	BraveAndWise,
	DailyMission,
	VIPBag,
	LegendBag,
	FirstDeposit,
	EntertainCode,
	Achievement,
	SnatchScrap,
	DailyLogin,
	Crusade,
	Trial = 214,
	MAX = 300
}
