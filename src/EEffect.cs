/// <summary>
/// Particle ids of the battle effects that RoleController plays itself.
/// </summary>
public enum EEffect : ushort
{
	ShowRange_1,
	ShowRange_3,
	ShowRange_2,
	ShowRange_4,
	RollingAxe,
	Dadoo,
	FlyingDadoo,
}
