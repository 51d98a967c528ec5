using UnityEngine;

public static class CObjectCharacterDefine
{
	/// <summary>
	/// A character is controlable while it can both move and act.
	/// </summary>
	public static bool IsControlableCharacter(GameObject character)
	{
		return character.GetComponent<CObjectMove>() != null && character.GetComponent<CObjectAction>() != null;
	}
}
