/*
 * Holds inspector-set references to a scroll entry's ink sprite, index label and name label.
 */
using UnityEngine;

public class MRecordScrollInfo : MonoBehaviour {

	public UISprite m_Sprite_ScrollInk;

	public UILabel m_Label_ScrollIndex;

	public UILabel m_Label_ScrollName;
}
