/// <summary>
/// Byte weapons None through Fist are zero to four, MAX five; Chinese-named members alias the four
/// weapons.
/// </summary>
public enum EWeapon : byte
{
	None,
	Sword,
	PoleWeapon,
	HeavyWeapon,
	Fist,
	MAX,
	劍 = Sword,
	軟兵 = PoleWeapon,
	重兵 = HeavyWeapon,
	拳腳 = Fist
}
