/*
 * Holds references for one treasure item entry: icon slot, name, description, red dot, frame and
 * select animation.
 */
using UnityEngine;

public class MTreasureItemComponent : MonoBehaviour {

	public UISprite m_SprItemPos;
	public UILabel m_LabItemName;
	public UILabel m_LabItemDesc;
	public GameObject m_RedDotObj;
	
	[HideInInspector]
	public UIItemFrame m_ItemFrame;
	
	[HideInInspector]
	public Animation m_SelectAnimation;
}
