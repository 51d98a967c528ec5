/*
 * Handles one slot in the head icon or head frame picker. Setting RecordID moves the slot under
 * the scroll view, resets its scale, shows the icon from HeadIconData and activates the slot.
 * CheckIconLockState then reads the unlock flag for that record, and CheckGenderiCON picks a
 * record by type.
 */
using UnityEngine;

/// <summary>
/// 頭像或頭像框選單中的一格. 指定 RecordID 時把自己放進選單的捲動區並換上圖示.
/// </summary>
public class MIconComponent : MonoBehaviour
{
	public UIScrollView m_ScrollViewParent;
	public UISprite m_IconSprite;
	public GameObject m_LockObj;

	public bool IsUnlock;

	private byte m_RecordID;

	/// <summary>HeadIconData 的 ID.</summary>
	public byte RecordID
	{
		get { return m_RecordID; }
		set
		{
			m_RecordID = value;
			transform.parent = m_ScrollViewParent.transform;
			// Reparenting keeps the world scale, so the local scale is reset to one after the
			// move.
			transform.localScale = Vector3.one;
			m_IconSprite.spriteName = Singleton<Data>.Inst.m_HeadIconData[value].IconNo.ToString();
			gameObject.SetActive(true);
		}
	}

	/// <summary>Limit 是解鎖的旗標, 0 表示一開始就能用.</summary>
	public void CheckIconLockState()
	{
		uint limit = Singleton<Data>.Inst.m_HeadIconData[m_RecordID].Limit;
		// A nonzero Limit is the index of a flag in the role's flag array. The slot is unlocked
		// only when that flag is set.
		IsUnlock = limit == 0 || Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)limit);
		m_LockObj.SetActive(!IsUnlock);
	}

	/// <summary>預設頭像依性別: 換成 iType(2 男, 3 女) 的第一個頭像.</summary>
	public void CheckGenderiCON(byte iType)
	{
		// The first match in dictionary enumeration order is used. When no record has that type,
		// RecordID keeps its current value.
		foreach (HeadIconDataType data in Singleton<Data>.Inst.m_HeadIconData.Values)
		{
			if (data.Type == iType)
			{
				RecordID = data.ID;
				return;
			}
		}
	}
}
