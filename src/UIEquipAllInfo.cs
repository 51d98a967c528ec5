/*
 * Shows one equipped item with its next-level item and merge info, and steps through the hero's
 * equipment list with two switch buttons, wrapping at both ends.
 */
using UnityEngine;

public class UIEquipAllInfo:MonoBehaviour
{
	public UIPropsWarrioHintSet m_NowEquipScript;
	public UINextEquipInfo m_NextEuuipScript;
	public UIMergeInfo m_MergeInfoScript;
	public Transform[] m_SwitchingBtn = new Transform[2];							// 東西變化按鈕
 
	void Start()
	{
	
	}

	void Update()
	{
	
	}									

	public void SetUpSingleEquipInfo( ushort iItemID , ushort iHeroID , int iIndex)
	{ 
		ItemData _Item =  Singleton<Data>.Inst.itemData[iItemID];
		// A next-level ID of 0 makes both the next-item and merge panels show the max icon.
		if (_Item.equipNextLevelItem != 0)
		{
			m_NextEuuipScript.SetUpInfo(_Item.equipNextLevelItem, iHeroID, iIndex);
			m_MergeInfoScript.SetMergeInfo(_Item.equipNextLevelItem);
		}
		else
		{
			m_NextEuuipScript.SetMaxIcon();
			m_MergeInfoScript.SetMaxIcon();
		}
	}

	/// <summary>
	/// 動態計算下一個last裝備
	/// </summary>
	/// <param name="iObj"></param>
	public void OnSwitchingBtn(GameObject iObj)
	{
		// The list index is 1-based and wraps. For example, with length 6, 6 plus 1 becomes 1 and
		// 1 minus 1 becomes 6; any other object keeps the index unchanged.
		int count = 0;
		
		if (iObj == m_SwitchingBtn[(int)BtnType.ADD].gameObject)
		{
			count = 1;
		}
		else if (iObj == m_SwitchingBtn[(int)BtnType.SUB].gameObject)
		{
			count =  -1;
		}
		
		MEquipment info = UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo;
		info.m_EquipmentIndex += count;
		if (info.m_EquipmentIndex > info.m_Equipment.Length)
		{
			info.m_EquipmentIndex = 1;
		}
		else if (info.m_EquipmentIndex < 1)
		{
			info.m_EquipmentIndex = info.m_Equipment.Length;
		}
		
		// Subtracting one converts the 1-based index into an array position.
		UIItemFrame ItemInfo = Extension.GetComponent<UIItemFrame>(info.m_Equipment[info.m_EquipmentIndex - 1], "ItemFrameObj");	
		ItemData Item = Singleton<Data>.Inst.itemData[ItemInfo.ItemID];
		
		m_NowEquipScript.SetUpInfo(ItemInfo.ItemID ,ItemInfo.m_WarriorID,ItemInfo.m_Index);
		SetUpSingleEquipInfo(ItemInfo.ItemID, ItemInfo.m_WarriorID, ItemInfo.m_Index);
	}
	
}
