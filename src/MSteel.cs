using UnityEngine;

/// <summary>
/// 百煉成鋼的一個方塊: 等級 n 的方塊數字是 2 的 n 次方, 0 是空格.
/// </summary>
public class MSteel : MonoBehaviour
{
	public UILabel m_LabelNum;
	public UISprite m_SpriteCube;

	public byte m_Level;

	public void SetNum(byte iLevel)
	{
		m_Level = iLevel;
		m_LabelNum.text = iLevel == 0 ? string.Empty : (1u << iLevel).ToString();
		m_SpriteCube.spriteName = "Steel_" + iLevel.ToString("00");
	}
}
