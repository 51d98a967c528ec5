/// <summary>
/// Weapon prefab row: the prefab under Base/Prefab/Weapon/, its slot and its animation path.
/// </summary>
public class NewWeaponData
{
	public EEquipItem m_enEquipType;
	public string m_strPrefabName;
	public string m_strWeaponAniPath;
}
