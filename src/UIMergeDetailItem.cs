/*
 * Labels one source row with the mall type name when the item comes from a mall, otherwise with
 * the stage's localized name, and keeps the data in a public field.
 */
using UnityEngine;

/// <summary>
/// "哪裡獲得"列表的一列: 掉落的關卡或販售的商店.
/// </summary>
public class UIMergeDetailItem : MonoBehaviour
{
	public UILabel m_NameLabel;

	public DetailItemData m_DetailItemData;

	public void SetDetailInfo(DetailItemData iData)
	{
		m_DetailItemData = iData;
		m_NameLabel.text = iData.m_IsFromMall ? iData.m_MallType.ToString() : Text.Get(iData.m_StageData.m_Name);
	}
}
