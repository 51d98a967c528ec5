/*
 * Shows one required material with owned and needed counts from the bag. Init must run first to
 * find the item frame under the child named Material, and only then can SetMaterialInfo fill it
 * and show the row.
 */
using UnityEngine;

/// <summary>
/// 合成介面的一個素材: 子物件 "Material" 上的道具框與持有/需要數量.
/// </summary>
public class UIMaterialItem : MonoBehaviour
{
	public UILabel m_NumLabel;			// 持有/需要
	public GameObject m_BaseMark;		// 基本素材(合成的第一項)

	private UIItemFrame m_ItemFrame;

	public void Init()
	{
		m_ItemFrame = transform.Find("Material").GetComponent<UIItemFrame>();
	}

	public void SetMaterialInfo(MaterialData iData, bool iIsBase)
	{
		m_ItemFrame.SetMaterialItem(iData);
		int count = Singleton<Bag>.Inst.GetItemCount(iData.materialID);
		m_NumLabel.text = count + "/" + iData.num;
		// Red marks a shortfall; owning exactly the needed number stays white.
		m_NumLabel.color = count < iData.num ? Color.red : Color.white;
		m_BaseMark.SetActive(iIsBase);
		gameObject.SetActive(true);
	}
}
