/*
 * Shows one equipped item of a hero. SetUpInfo stores the hero, slot and item data and reads the
 * slot's bag entry for its enhancement value. It then fills the labels and shows both the box and
 * its background collider, which Awake wires to hide them again. FoundryBack re-reads the same
 * slot after forging and shows it again.
 */
using UnityEngine;

/// <summary>
/// 俠客身上一件裝備的說明框: 道具框、名稱與強化等級. 點背景關閉.
/// </summary>
public class UIPropsWarrioHintSet : MonoBehaviour
{
	public UIItemFrame m_ItemFrame;
	public UILabel m_NameLabel;
	public UILabel m_IntensifyLabel;
	public GameObject m_WarriorColliderBG;	// 點這裡關閉

	public ushort m_WarriorID;
	public int m_Index;						// 裝備欄位, 從 1 起
	public WarriorBagData m_BagData;
	public ItemData m_ItemData;

	void Awake()
	{
		UIEventListener.Get(m_WarriorColliderBG).onClick = OnWarriorBGClicked;
	}

	public void SetUpInfo(ushort iItemID, ushort iWarriorID, int iIndex)
	{
		m_WarriorID = iWarriorID;
		m_Index = iIndex;
		m_ItemData = Singleton<Data>.Inst.itemData[iItemID];
		// GetWarriorBag takes a zero-based slot, so the one-based m_Index is reduced by one.
		m_BagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(iWarriorID), iIndex - 1);
		m_ItemFrame.SetWarriorEquipInfo(iWarriorID, iItemID, iIndex);
		m_NameLabel.SetItemLabelName(m_ItemData);
		m_NameLabel.SetItemLabelColor(m_ItemData);
		m_IntensifyLabel.text = "+" + m_BagData.IntensifyVal1;
		m_WarriorColliderBG.SetActive(true);
		gameObject.SetActive(true);
	}

	public void OnWarriorBGClicked(GameObject iObj)
	{
		m_WarriorColliderBG.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>合成/升階結束回來: 依身上現在的裝備重新顯示.</summary>
	public void FoundryBack()
	{
		WarriorBagData bag = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(m_WarriorID), m_Index - 1);
		// An empty slot (ID 0) falls back to the item shown before.
		SetUpInfo(bag.Id != 0 ? (ushort)bag.Id : m_ItemData.Id, m_WarriorID, m_Index);
	}
}
