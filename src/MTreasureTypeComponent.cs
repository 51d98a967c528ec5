/*
 * Holds the label and button of one treasure type entry.
 */
using UnityEngine;

public class MTreasureTypeComponent : MonoBehaviour {

	public UILabel m_Label;
	public UIButton m_UIButton;
	
}
