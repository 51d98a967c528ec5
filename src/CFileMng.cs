using UnityEngine;

/// <summary>
/// Loads prefabs under Resources and copies parts of them.
/// </summary>
public class CFileMng
{
	/// <summary>
	/// Copies the prefab's child number part and takes the weapon on the copy; weapon is null when
	/// the prefab or the part is missing. The copy is named after the slot.
	/// </summary>
	public void CloneMeshPart(ref IWeapon weapon, string path, EEquipItem equip, int part)
	{
		weapon = default(IWeapon);
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null || part >= prefab.transform.childCount)
			return;

		GameObject clone = (GameObject)Object.Instantiate(prefab.transform.GetChild(part).gameObject);
		clone.name = equip.ToString();
		weapon = clone.GetComponent<IWeapon>();
	}
}
