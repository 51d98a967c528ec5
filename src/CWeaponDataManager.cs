using System.Collections.Generic;

/// <summary>
/// Weapon rows: attribute rows by weapon attribute, and prefab rows by their index.
/// </summary>
public class CWeaponDataManager
{
	Dictionary<EWeaponAttribute, WeaponData> m_WeaponData = new Dictionary<EWeaponAttribute, WeaponData>();
	List<NewWeaponData> m_NewWeaponData = new List<NewWeaponData>();

	public static CWeaponDataManager GetInst()
	{
		return Singleton<CWeaponDataManager>.Inst;
	}

	/// <summary>
	/// Null when the attribute has no row.
	/// </summary>
	public WeaponData GetWeaponData(EWeaponAttribute attribute)
	{
		WeaponData data;
		m_WeaponData.TryGetValue(attribute, out data);
		return data;
	}

	/// <summary>
	/// Null past the last row.
	/// </summary>
	public NewWeaponData GetWeaponByIndex(ushort index)
	{
		return index < m_NewWeaponData.Count ? m_NewWeaponData[index] : null;
	}
}
