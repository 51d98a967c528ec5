/*
 * Holds references to the widgets of one achievement list row: title, achievement label and
 * sprite, condition, progress, the button with its label and sprite, and the reward slots. It has
 * no logic of its own.
 */
using UnityEngine;

/// <summary>
/// 成就列表的一列.
/// </summary>
public class MFeats_List : MonoBehaviour
{
	public UILabel m_Label_Title;
	public UILabel m_Label_Achievement;
	public UISprite m_Sprite_Achievement;
	public UISprite m_UISprite_Back;
	public UILabel m_Label_condition;
	public UILabel m_UILabel_Text;			// 進度
	public UILabel m_UILabel_Button;
	public UIButton m_UIButton_Button;
	public UISprite m_UISprite_Button;
	public GameObject[] m_Obj_Reward;		// 獎勵位置, UIFeats 換成道具框
}
