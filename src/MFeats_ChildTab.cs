using UnityEngine;

/// <summary>
/// 成就介面的次頁籤.
/// </summary>
public class MFeats_ChildTab : MonoBehaviour
{
	public byte m_byte_ChildTab;
	public UISprite m_Sprite_ChildTab;
	public UILabel m_Label_ChildTab;
	public GameObject m_Obj_Red;
	public UIFeats.DataIndex m_FirstIndex;	// 次頁籤中第一個可領的成就, 沒有時為 null
}
