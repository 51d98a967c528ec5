/// <summary>
/// Sword is 1 and HeavyWeapon 3, unlike ETradeSearchType; MAX is 5.
/// </summary>
public enum EWeapon : byte
{
	None,
	Sword,
	PoleWeapon,
	HeavyWeapon,
	Fist,
	MAX
}
