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
}
