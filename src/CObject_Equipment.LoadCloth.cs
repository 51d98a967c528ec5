using UnityEngine;

public partial class CObject_Equipment
{
	/// <summary>
	/// The owner whose AddClothTextureComplete gets the cloth textures on the main thread.
	/// </summary>
	public object obj = null;

	CFileMng _fileMng = new CFileMng();

	/// <summary>
	/// clothTextures holds the cloth textures by sex (0 male, 1 female, as AddClothTextureThread
	/// makes them); the one in slot goes on the main texture of every renderer under target.
	/// </summary>
	public void AddClothTexture(GameObject target, object clothTextures, int slot)
	{
		Texture2D texture = ((Texture2D[])clothTextures)[slot];
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
			renderer.material.SetTexture("_MainTex", texture);
	}

	Texture2D[] m_ClothTextures;

	/// <summary>
	/// Loader-thread step: paramList holds the player and the clothes number; the textures by sex
	/// are kept for LoadClothComplete.
	/// </summary>
	public void LoadClothThread(params object[] paramList)
	{
		int clothId = (int)paramList[1];
		Texture2D[] textures = new Texture2D[2];
		CUtilityManager.CloneTexture(CUtilityManager.GetClothIDResource((ECLOTH_ID)CUtilityManager.g_WeaponRootIdx[clothId].m_iClothIDMale), ref textures[0]);
		if (CUtilityManager.ConvertClothEType(clothId) == ECLOTH_SEX.CS_GIRL)
			CUtilityManager.CloneTexture(CUtilityManager.GetClothIDResource((ECLOTH_ID)CUtilityManager.g_WeaponRootIdx[clothId].m_iClothIDFemale), ref textures[1]);
		else
			textures[1] = textures[0];
		m_ClothTextures = textures;
	}

	/// <summary>
	/// Main-thread step after LoadClothThread: the player's model takes the cloth of its sex.
	/// </summary>
	public void LoadClothComplete(params object[] paramList)
	{
		CObjectPlayer player = (CObjectPlayer)paramList[0];
		int slot = CUtilityManager.ConvertClothEType((int)paramList[1]) == ECLOTH_SEX.CS_GIRL ? 1 : 0;
		AddClothTexture(player.GetCurrentModel() ?? player.gameObject, m_ClothTextures, slot);
	}
}
