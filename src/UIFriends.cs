/*
 * Draws the friends screen from the lists held by the Friends singleton. ShowTab records the
 * current and last tab in Friends, then redraws the matching page. The Update methods redraw only
 * while their tab is current. Every page shares one pool of MFriendData rows that grows as needed
 * and hides the extra rows. Row buttons store the clicked row's role id or index in Friends, or
 * pass them to its Send methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好友介面: 好友、推薦、申請、黑名單與搜尋結果各一頁, 每頁是 Friends 中對應列表的一列列 MFriendData.
/// </summary>
public class UIFriends : UIController
{
    public UIGrid m_Grid;
    public GameObject m_RowSample;
    public UIScrollView m_ScrollView;
    public UIInput m_Input_Search;
    public UILabel m_Lab_FriendCount;

    private List<MFriendData> m_Rows = new List<MFriendData>();
    private FriendSaveData m_SearchResult;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Non means no tab has been chosen yet, so the screen opens on the friend list.
        if (Singleton<Friends>.Inst.m_CurTab == EFriendTab.Non)
        {
            Singleton<Friends>.Inst.m_CurTab = EFriendTab.Friend;
        }
        ShowTab(Singleton<Friends>.Inst.m_CurTab);
        base.OnOpenUI(callByPrevius, paramList);
    }

    // 頁籤按鈕的名字是 EFriendTab 的數值.
    public void OnClick_Tab(GameObject iObj)
    {
        ShowTab((EFriendTab)byte.Parse(iObj.name));
    }

    private void ShowTab(EFriendTab iTab)
    {
        // The outgoing tab is saved before the switch, so m_LastTab always holds the previous
        // page.
        Singleton<Friends>.Inst.m_LastTab = Singleton<Friends>.Inst.m_CurTab;
        Singleton<Friends>.Inst.m_CurTab = iTab;
        switch (iTab)
        {
            case EFriendTab.Friend: UpdateFriends(true); break;
            case EFriendTab.Recommend:
                // The recommend list is requested again on each visit, and the list already held
                // is drawn at once.
                ClientSocket.Send((byte)EPacketProtocolFunction.Friend, (byte)9);
                UpdataRecommend();
                break;
            case EFriendTab.Apply: UpdateApply(); break;
            case EFriendTab.Black: UpdateBlack(); break;
            case EFriendTab.SearchResult:
                // With no search result yet, the page is drawn empty.
                ShowRows(m_SearchResult == null ? new FriendSaveData[0] : new FriendSaveData[] { m_SearchResult }, null, true);
                break;
        }
    }

    /// <summary>好友列表有變. iResetPosition: 列表回到最上面.</summary>
    public void UpdateFriends(bool iResetPosition)
    {
        // The count label is updated on every call, even when another tab is showing.
        m_Lab_FriendCount.text = Singleton<Friends>.Inst.GetCurFriendCount() + "/" + Singleton<Friends>.Inst.GetMaxFriendCount();
        if (Singleton<Friends>.Inst.m_CurTab != EFriendTab.Friend)
        {
            return;
        }
        List<byte> keys = new List<byte>(Singleton<Friends>.Inst.m_FriendList.Keys);
        // Rows follow ascending key order, and each row's index is its key, not its position. Keys
        // {7, 2, 5} give rows with indexes 2, 5 and 7.
        keys.Sort();
        FriendSaveData[] datas = new FriendSaveData[keys.Count];
        byte[] indexes = keys.ToArray();
        for (int i = 0; i < keys.Count; i++)
        {
            datas[i] = Singleton<Friends>.Inst.m_FriendList[keys[i]].FriendData;
        }
        ShowRows(datas, indexes, iResetPosition);
    }

    public void UpdateApply()
    {
        if (Singleton<Friends>.Inst.m_CurTab == EFriendTab.Apply)
        {
            ShowRows(Singleton<Friends>.Inst.m_ApplyList.ToArray(), null, false);
        }
    }

    public void UpdateBlack()
    {
        if (Singleton<Friends>.Inst.m_CurTab == EFriendTab.Black)
        {
            ShowRows(Singleton<Friends>.Inst.m_BlackList.ToArray(), null, false);
        }
    }

    public void UpdataRecommend()
    {
        if (Singleton<Friends>.Inst.m_CurTab == EFriendTab.Recommend)
        {
            ShowRows(Singleton<Friends>.Inst.m_RecommendList.ToArray(), null, true);
        }
    }

    /// <summary>15-7 查到的玩家, 顯示在搜尋結果頁.</summary>
    public void SearchCallback(FriendSaveData iData)
    {
        m_SearchResult = iData;
        ShowTab(EFriendTab.SearchResult);
    }

    /// <summary>iIndexes 為 null 時, 列的索引就是列表中的位置.</summary>
    private void ShowRows(FriendSaveData[] iDatas, byte[] iIndexes, bool iResetPosition)
    {
        // The pool only grows: new rows are cloned from the sample and have their click handlers
        // attached once, here.
        for (int i = m_Rows.Count; i < iDatas.Length; i++)
        {
            MFriendData row = NGUITools.AddChild(m_Grid.gameObject, m_RowSample).GetComponent<MFriendData>();
            UIEventListener.Get(row.gameObject).onClick = OnClick_Head;
            UIEventListener.Get(row.m_Btn_Apply).onClick = OnClick_Apply;
            UIEventListener.Get(row.m_Btn_Accept).onClick = OnClick_Accept;
            UIEventListener.Get(row.m_Btn_Deny).onClick = OnClick_Deny;
            UIEventListener.Get(row.m_Btn_Remove).onClick = OnClick_Remove;
            UIEventListener.Get(row.m_Btn_Black).onClick = OnClick_Black;
            m_Rows.Add(row);
        }
        for (int i = 0; i < m_Rows.Count; i++)
        {
            // Rows beyond the data are hidden rather than destroyed, so a later, longer list can
            // reuse them.
            m_Rows[i].gameObject.SetActive(i < iDatas.Length);
            if (i < iDatas.Length)
            {
                m_Rows[i].SetData(iIndexes == null ? (byte)i : iIndexes[i], iDatas[i], Singleton<Friends>.Inst.m_CurTab);
            }
        }
        m_Grid.Reposition();
        if (iResetPosition)
        {
            m_ScrollView.ResetPosition();
        }
    }

    public void OnClick_Search()
    {
        // An empty search box sends nothing.
        if (m_Input_Search.value.Length > 0)
        {
            Singleton<Friends>.Inst.SendThisGuyEasyData(m_Input_Search.value);
        }
    }

    private void OnClick_Head(GameObject iObj)
    {
        // The head click comes from the row object itself, which carries the MFriendData. The role
        // id and index are stored in Friends before the detail request goes out.
        MFriendData row = iObj.GetComponent<MFriendData>();
        Singleton<Friends>.Inst.m_CurClickRoleId = row.m_Data.roleId;
        Singleton<Friends>.Inst.m_CurClickIndex = row.m_Index;
        Singleton<Friends>.Inst.SendGetDetailInfo(row.m_Data.roleId, EOpeningUI.Friend);
    }

    private void OnClick_Apply(GameObject iObj)
    {
        // The buttons are children of the row, so the row is found by searching their parents.
        MFriendData row = NGUITools.FindInParents<MFriendData>(iObj);
        // The row itself is kept alongside its role id, so Friends can reach it later.
        Singleton<Friends>.Inst.m_CurApplyData = row;
        Singleton<Friends>.Inst.m_CurApplyRoleId = row.m_Data.roleId;
        Singleton<Friends>.Inst.SendApplyFriend(row.m_Data.roleId);
    }

    private void OnClick_Accept(GameObject iObj)
    {
        MFriendData row = NGUITools.FindInParents<MFriendData>(iObj);
        Singleton<Friends>.Inst.SendAccept(row.m_Index, row.m_Data.roleId);
    }

    private void OnClick_Deny(GameObject iObj)
    {
        MFriendData row = NGUITools.FindInParents<MFriendData>(iObj);
        Singleton<Friends>.Inst.SendDany(row.m_Index, row.m_Data.roleId);
    }

    private void OnClick_Remove(GameObject iObj)
    {
        MFriendData row = NGUITools.FindInParents<MFriendData>(iObj);
        Singleton<Friends>.Inst.SendRemoveFriend(row.m_Index, row.m_Data.roleId);
    }

    private void OnClick_Black(GameObject iObj)
    {
        MFriendData row = NGUITools.FindInParents<MFriendData>(iObj);
        Singleton<Friends>.Inst.SendAddOrRemoveToBlack(row.m_Data.roleId);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIFriends>();
    }
}
