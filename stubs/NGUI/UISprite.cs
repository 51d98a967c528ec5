// Stand-in for NGUI's UISprite: keeps its atlas and sprite name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas m_Atlas;
	[SerializeField] string m_SpriteName;

	public UIAtlas atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public string spriteName
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value; }
	}

	// The sprite's entry in its atlas, or null without an atlas or such a sprite.
	public UISpriteData GetAtlasSprite()
	{
		return m_Atlas == null ? null : m_Atlas.GetSprite(m_SpriteName);
	}

	// Takes the size of the sprite in its atlas.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = GetAtlasSprite();
		if (sd != null && (m_Type == Type.Simple || m_Type == Type.Filled))
			SetDimensions(sd.width, sd.height);
	}
}
