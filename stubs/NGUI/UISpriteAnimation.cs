// Stand-in for NGUI's UISpriteAnimation: steps the UISprite on its object through the sprites of
// its atlas whose names start with namePrefix, framesPerSecond times a second.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;

	[SerializeField] string m_Prefix = "";
	List<string> m_Names;
	int m_Index;
	float m_Delta;

	public string namePrefix
	{
		get { return m_Prefix; }
		set
		{
			if (m_Prefix == value)
				return;
			m_Prefix = value;
			m_Names = null;
			m_Index = 0;
		}
	}

	void Update()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null || framesPerSecond <= 0)
			return;
		if (m_Names == null)
		{
			m_Names = new List<string>();
			if (sprite.atlas != null)
				foreach (UISpriteData sd in sprite.atlas.spriteList)
					if (string.IsNullOrEmpty(m_Prefix) || sd.name.StartsWith(m_Prefix))
						m_Names.Add(sd.name);
			m_Names.Sort();
		}
		if (m_Names.Count < 2)
			return;
		m_Delta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (m_Delta >= rate)
		{
			m_Delta -= rate;
			if (m_Index + 1 >= m_Names.Count && !loop)
			{
				enabled = false;
				return;
			}
			m_Index = (m_Index + 1) % m_Names.Count;
			sprite.spriteName = m_Names[m_Index];
		}
	}
}
