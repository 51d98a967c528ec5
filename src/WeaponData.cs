/// <summary>
/// Weapon attribute row; m_wWeaponEffectType indexes the weapon prefab rows (NewWeaponData).
/// </summary>
public class WeaponData
{
	public ushort m_wWeaponEffectType;
}
