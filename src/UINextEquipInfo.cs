/*
 * Shows either the next item tier or the top-tier mark. SetUpInfo shows the frame with the item's
 * name and color and hides the mark; SetMaxIcon hides the frame, clears the name and shows the
 * mark.
 */
using UnityEngine;

/// <summary>
/// 裝備的下一階: 道具框與名稱; 已是最高階時顯示最高階的標示.
/// </summary>
public class UINextEquipInfo : MonoBehaviour
{
	public UIItemFrame m_ItemFrame;
	public UILabel m_NameLabel;
	public GameObject m_MaxIcon;

	public void SetUpInfo(ushort iNextItemID, ushort iHeroID, int iIndex)
	{
		m_MaxIcon.SetActive(false);
		m_ItemFrame.gameObject.SetActive(true);
		m_ItemFrame.SetCommonInfoItem(iNextItemID);
		m_NameLabel.SetItemLabelName(iNextItemID);
		m_NameLabel.SetItemLabelColor(iNextItemID);
	}

	public void SetMaxIcon()
	{
		m_ItemFrame.gameObject.SetActive(false);
		m_NameLabel.text = string.Empty;
		m_MaxIcon.SetActive(true);
	}
}
