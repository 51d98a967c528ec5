using UnityEngine;

/// <summary>
/// A player character: its actor, the model it shows now and the weapon it holds.
/// </summary>
public class CObjectPlayer : MonoBehaviour
{
	public CObjectActor ModelActor;
	public GameObject m_CurrentModel;
	public GameObject m_WeaponObject;
	public EWeaponAttribute m_WeaponAttribute;

	public GameObject GetCurrentModel()
	{
		return m_CurrentModel;
	}

	public GameObject GetWeaponObject()
	{
		return m_WeaponObject;
	}

	public void SetWeapon(EWeaponAttribute attribute)
	{
		m_WeaponAttribute = attribute;
	}

	/// <summary>
	/// Main-thread step of CObject_Equipment.AddEffectThread: objarr holds the player, the two
	/// weapon parts, the blade colour, the swing sound and the weapon's animation path. The parts
	/// go under the current model; the first is the weapon the player holds.
	/// </summary>
	public void AddEffectWeapon(params object[] objarr)
	{
		GameObject model = GetCurrentModel() ?? gameObject;
		for (int i = 1; i <= 2; i++)
		{
			Component part = objarr[i] as Component;
			if (part == null)
				continue;
			part.transform.parent = model.transform;
			foreach (Renderer renderer in part.GetComponentsInChildren<Renderer>())
				renderer.material.color = (Color)objarr[3];
			if (i == 1)
				m_WeaponObject = part.gameObject;
		}
	}
}
