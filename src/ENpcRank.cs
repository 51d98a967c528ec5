/// <summary>
/// Byte ranks from None at zero to Mission at thirteen; MAX is fourteen.
/// </summary>
public enum ENpcRank : byte
{
	None,
	Portal,
	Soldier,
	Captain,
	Colonel,
	General,
	Exchange,
	Guard,
	Adornment,
	Outskirt,
	Appraiser,
	Chest,
	Protect,
	Mission,
	MAX
}
