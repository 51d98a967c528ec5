/// <summary>
/// Byte values zero to eight; Max is nine, the count of members before it.
/// </summary>
public enum ENotifications : byte
{
	GetPhysical,
	Physical,
	Energy,
	BattleRank,
	Shake,
	HeroBox,
	VipBox,
	Support,
	BloodyOctagon,
	Max
}
