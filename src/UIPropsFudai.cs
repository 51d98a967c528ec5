/*
 * Opens a lucky-bag hint box for either a real bag item or a VirtualLuckyBag object passed at
 * index 2. A virtual bag supplies its own name, description and rewards and sets m_ItemID to 0. A
 * real item reads the item table and looks up its rewards in the lucky-bag table, using an empty
 * list when it has none. ShowRewards lays the rewards out in a pool of frames. The use button
 * appears only when the caller allows it and a real item is in the bag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 福袋說明框: 福袋裡的道具一格格排出, 點其中一格再開它的說明.
/// OpenUI 參數: [0] bool 可以打開(使用)這個福袋, [1] 點到的物件, [2] int 福袋道具 ID 或 VirtualLuckyBag, [3..6] 指定的位置(可省略).
/// </summary>
public class UIPropsFudai : UIController
{
    public Transform m_HintRoot;
    public UILabel m_NameLabel;
    public UILabel m_DescriptionLabel;
    public UIGrid m_Grid;
    public GameObject m_ItemFrameSample;    // 有 UIItemFrame 的格子
    public UIScrollView m_ScrollView;
    public GameObject m_UseBtn;

    private ushort m_ItemID;
    private List<UIItemFrame> m_ItemFrames = new List<UIItemFrame>();

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        UIPropsItem.SetHintPos(m_HintRoot, paramList, 1);
        RewardData[] rewards;
        // The as cast yields null for a real item's boxed int, which selects the else branch.
        VirtualLuckyBag virtualBag = paramList[2] as VirtualLuckyBag;
        if (virtualBag != null)
        {
            m_ItemID = 0;
            m_NameLabel.text = Text.Get(virtualBag.VirtualName);
            m_DescriptionLabel.text = Text.Get(virtualBag.VirtualDescription);
            rewards = virtualBag.RewardDataArray;
        }
        else
        {
            m_ItemID = (ushort)(int)paramList[2];
            ItemData data = Singleton<Data>.Inst.itemData[m_ItemID];
            m_NameLabel.SetItemLabelName(data);
            m_NameLabel.SetItemLabelColor(data);
            m_DescriptionLabel.text = Text.Get(data.description);
            LuckyBagData bag;
            rewards = Singleton<Data>.Inst.luckyBagData.TryGetValue(m_ItemID, out bag) ? bag.rewards : new RewardData[0];
        }
        // ID 0 marks a virtual bag, so its use button stays hidden.
        m_UseBtn.SetActive((bool)paramList[0] && m_ItemID != 0 && Singleton<Bag>.Inst.IsBagHasItem(m_ItemID));
        ShowRewards(rewards);
        base.OnOpenUI(callByPrevius, paramList);
    }

    private void ShowRewards(RewardData[] iRewards)
    {
        int count = 0;
        for (int i = 0; i < iRewards.Length; i++)
        {
            // Rewards with item ID 0 are skipped and take no frame.
            if (iRewards[i].itemId == 0)
            {
                continue;
            }
            // count reaches the pool size only when every pooled frame is in use, so at most one
            // frame is added per reward; 3 pooled frames and 5 rewards add 2.
            if (count == m_ItemFrames.Count)
            {
                m_ItemFrames.Add(NGUITools.AddChild(m_Grid.gameObject, m_ItemFrameSample).GetComponent<UIItemFrame>());
            }
            m_ItemFrames[count].gameObject.SetActive(true);
            m_ItemFrames[count].SetHintLuckBagIcon(iRewards[i], m_ScrollView);
            count++;
        }
        for (int i = count; i < m_ItemFrames.Count; i++)
        {
            m_ItemFrames[i].gameObject.SetActive(false);
        }
        m_Grid.Reposition();
        // ResetPosition after Reposition scrolls back to the start of the newly laid-out grid.
        m_ScrollView.ResetPosition();
    }

    public void OnClick_Use()
    {
        Singleton<Bag>.Inst.SendUseBagItem(m_ItemID);
        UIs.CloseUI<UIPropsFudai>();
    }

    public void OnClick_Close()
    {
        // Closes any open UIPropsItem box as well as this one.
        UIs.CloseUI<UIPropsItem>();
        UIs.CloseUI<UIPropsFudai>();
    }
}
