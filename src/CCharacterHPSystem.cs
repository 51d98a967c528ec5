using UnityEngine;

/// <summary>
/// A character's HP; m_pObject is the actor it belongs to, and is cleared before the system goes.
/// </summary>
public class CCharacterHPSystem : MonoBehaviour
{
	public CObjectActor m_pObject;
}
