/*
 * Fills one friend list row from a FriendSaveData and shows only the buttons that suit the current
 * tab. SetData stores the index and data, writes the name, level and an offline date, then sets
 * each button's visibility from the tab. CloseApplyBtn later hides the apply button and leaves the
 * other buttons as they are.
 */
using System;
using UnityEngine;

/// <summary>
/// 好友介面的一列: 一位玩家的資料與該頁籤的按鈕.
/// </summary>
public class MFriendData : MonoBehaviour
{
	public UILabel m_Lab_Name;
	public UILabel m_Lab_Level;
	public UILabel m_Lab_Online;
	public GameObject m_Btn_Apply;		// 推薦、搜尋: 申請好友
	public GameObject m_Btn_Accept;		// 申請: 同意
	public GameObject m_Btn_Deny;		// 申請: 拒絕
	public GameObject m_Btn_Remove;		// 好友: 刪除
	public GameObject m_Btn_Black;		// 好友: 列入黑名單; 黑名單: 解除

	public byte m_Index;
	public FriendSaveData m_Data;

	public void SetData(byte iIndex, FriendSaveData iData, EFriendTab iTab)
	{
		m_Index = iIndex;
		m_Data = iData;
		m_Lab_Name.text = iData.name;
		m_Lab_Level.text = iData.level.ToString();
		// An online player gets an empty label. An offline one shows the date, with the year
		// stored as an offset from 2000 and the month and day written without padding.
		m_Lab_Online.text = iData.isOnline ? string.Empty : string.Format("{0}/{1}/{2}", 2000 + iData.offlineYear, iData.offlineMonth, iData.offlineDay);
		bool canApply = iTab == EFriendTab.Recommend || iTab == EFriendTab.SearchResult;
		// The apply button needs all three conditions: a Recommend or SearchResult tab, the player
		// not yet a friend, and no application to that player on record.
		m_Btn_Apply.SetActive(canApply && !Singleton<Friends>.Inst.IsFriend(iData.roleId) && !Singleton<Friends>.Inst.IsHaveInRecordApply(iData.roleId));
		m_Btn_Accept.SetActive(iTab == EFriendTab.Apply);
		m_Btn_Deny.SetActive(iTab == EFriendTab.Apply);
		m_Btn_Remove.SetActive(iTab == EFriendTab.Friend);
		m_Btn_Black.SetActive(iTab == EFriendTab.Friend || iTab == EFriendTab.Black);
	}

	/// <summary>已申請過或已是好友: 不能再申請.</summary>
	public void CloseApplyBtn()
	{
		m_Btn_Apply.SetActive(false);
	}
}
