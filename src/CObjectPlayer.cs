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
}
