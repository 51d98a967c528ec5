using UnityEngine;

/// <summary>
/// A character's model side: its HP system and the helper object that carries its first-person
/// skill model, both made on Awake.
/// </summary>
public class CObjectActor : MonoBehaviour
{
	public CCharacterHPSystem m_CharacterHPSystem;
	public Transform m_ObjectHelper;

	void Awake()
	{
		m_CharacterHPSystem = gameObject.AddComponent<CCharacterHPSystem>();
		m_CharacterHPSystem.m_pObject = this;

		m_ObjectHelper = new GameObject("ObjectHelper").transform;
		m_ObjectHelper.SetParent(transform, false);
	}
}
