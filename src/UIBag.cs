/*
 * Shows the bag's items for one tab as a grid of item frames. OnOpenUI reads whether the bag was
 * opened from chat and which tab to show. UpdateScrollView then fetches that tab's items, reuses
 * the existing frames, adds only the ones missing and hides the rest. In chat mode a frame's click
 * goes to OnClick_ChatItem, which finds the item from the frame's name, closes the bag and posts
 * the item to chat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 背包. OpenUI 參數: [0] bool 從聊天開啟(點道具就把它貼到聊天), [1] int EBagTable 要開的分頁.
/// 一般點道具時由 UIItemFrame 自己開道具說明.
/// </summary>
public class UIBag : UIController
{
    public UIGrid m_Grid;
    public GameObject m_ItemSample;     // 有 UIItemFrame 的格子
    public UIScrollView m_ScrollView;
    public UILabel m_Lab_Count;         // 道具數/背包上限

    /// <summary>背包資料在畫面隱藏時重讀過, 下次開啟要重建.</summary>
    public bool m_IsNeedInit = true;

    private bool m_IsForChat;
    private EBagTab m_Tab = EBagTab.All;
    private List<UIItemFrame> m_Frames = new List<UIItemFrame>();
    private List<MyBagItem> m_Items = new List<MyBagItem>();

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Parameters are read by position. With none, chat mode is off and the tab stays as it was
        // last time.
        m_IsForChat = paramList.Length >= 1 && (bool)paramList[0];
        if (paramList.Length >= 2)
        {
            // Only the shard table maps to the hero tab; any other table gives All.
            m_Tab = (EBagTable)(int)paramList[1] == EBagTable.Shard ? EBagTab.Hero : EBagTab.All;
        }
        UpdateScrollView(true);
        base.OnOpenUI(callByPrevius, paramList);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // 從公會開的背包, 關掉時回到公會.
        if (Singleton<Society>.Inst.m_IsOpenBagFromGuild)
        {
            Singleton<Society>.Inst.m_IsOpenBagFromGuild = false;
            Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Info, EWhereToGuild.Main);
        }
        return base.OnCloseUI(paramList);
    }

    // 分頁按鈕的名字是 EBagTab 的數值.
    public void OnClick_Tab(GameObject iObj)
    {
        // For example, a button named 2 selects the tab whose value is 2.
        m_Tab = (EBagTab)byte.Parse(iObj.name);
        UpdateScrollView(true);
    }

    /// <summary>依目前的分頁重排格子; iResetPosition 時捲回最上面.</summary>
    public void UpdateScrollView(bool iResetPosition)
    {
        // The grid is rebuilt here, so no rebuild is pending.
        m_IsNeedInit = false;
        m_Items = Singleton<Bag>.Inst.GetBagTabItem(m_Tab);
        // Frames are only ever added. With 10 frames and 6 items, 4 are hidden; with 12 items, 2
        // more are created.
        for (int i = m_Frames.Count; i < m_Items.Count; i++)
        {
            m_Frames.Add(NGUITools.AddChild(m_Grid.gameObject, m_ItemSample).GetComponent<UIItemFrame>());
        }
        for (int i = 0; i < m_Frames.Count; i++)
        {
            m_Frames[i].gameObject.SetActive(i < m_Items.Count);
            if (i >= m_Items.Count)
            {
                continue;
            }
            // The name is the item's index in m_Items, which OnClick_ChatItem parses back.
            m_Frames[i].name = i.ToString();
            // 聊天時由背包處理點擊; 否則清掉, 讓 UIItemFrame 掛上自己的.
            UIEventListener.Get(m_Frames[i].gameObject).onClick = m_IsForChat ? OnClick_ChatItem : (UIEventListener.VoidDelegate)null;
            m_Frames[i].SetBagItem(m_Items[i], m_ScrollView);
        }
        m_Grid.Reposition();
        if (iResetPosition)
        {
            m_ScrollView.ResetPosition();
        }
        // The count covers the whole bag, not only the shown tab.
        m_Lab_Count.text = Singleton<Bag>.Inst.bags.Count + "/" + Singleton<Bag>.Inst.bagLimit;
    }

    private void OnClick_ChatItem(GameObject iObj)
    {
        // The item is read before the bag closes; it reaches chat only if the chat screen exists.
        ItemSaveData item = m_Items[int.Parse(iObj.name)].item;
        UIs.CloseUI<UIBag>();
        if (UIs.GetUI<UIChat>() != null)
        {
            UIs.GetUI<UIChat>().Chat_ItemInfo(item);
        }
    }

    public void OnClick_SellJunk()
    {
        if (Singleton<Bag>.Inst.IsBagHasGarbage())
        {
            UIs.OpenUI<UISellJunk>();
        }
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIBag>();
    }
}
