/*
 * One step of the material path. Init hides the template. SetDragMaterialInfo fills the item frame
 * of the "DragMaterial" child and shows the arrow on every step but the first. SetSelect toggles
 * the highlight.
 */
using UnityEngine;

/// <summary>
/// 合成介面上方走過的素材路徑中的一格: 子物件 "DragMaterial" 上的道具框與選取框.
/// </summary>
public class UIDragMaterialItem : MonoBehaviour
{
	public GameObject m_SelectObj;
	public GameObject m_ArrowObj;		// 與前一格之間的箭頭, 第一格沒有

	/// <summary>範本本身不顯示, 只用來複製.</summary>
	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void SetSelect(bool iIsSelect)
	{
		m_SelectObj.SetActive(iIsSelect);
	}

	public void SetDragMaterialInfo(MaterialData iData, bool iIsFirst)
	{
		transform.Find("DragMaterial").GetComponent<UIItemFrame>().SetMaterialItem(iData);
		m_ArrowObj.SetActive(!iIsFirst);
	}
}
