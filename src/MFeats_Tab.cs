using UnityEngine;

/// <summary>
/// 成就介面的主頁籤.
/// </summary>
public class MFeats_Tab : MonoBehaviour
{
	public UIFeats.ETab m_Tab;
	public GameObject m_Obj_Tab;			// 選中時的頁籤圖
	public GameObject m_Obj_Red;			// 紅點
	public UIFeats.DataIndex m_FirstIndex;	// 頁籤中第一個可領的成就, 沒有時為 null
}
