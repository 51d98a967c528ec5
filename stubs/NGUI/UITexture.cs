// Stand-in for NGUI's UITexture: keeps the texture it shows.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture m_Texture;

	public override Texture mainTexture
	{
		get { return m_Texture; }
		set { m_Texture = value; }
	}
}
