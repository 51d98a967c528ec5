/*
 * Fills an equipment hint box. UIPropsItem.SetHintPos places the box; then the item frame, colored
 * name and localized description are set from the item table. The next-tier label shows that
 * item's name and color, or stays empty when the next tier ID is 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 裝備說明框. OpenUI 參數與 UIPropsItem 相同: [0] 點到的物件, [1] int 道具 ID, [2..5] 指定的位置(可省略).
/// </summary>
public class UIPropsEquip : UIController
{
    public Transform m_HintRoot;
    public UIItemFrame m_ItemFrame;
    public UILabel m_NameLabel;
    public UILabel m_DescriptionLabel;
    public UILabel m_NextLevelLabel;    // 下一階的裝備, 最高階時是空的

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        UIPropsItem.SetHintPos(m_HintRoot, paramList, 0);
        // Index 1 must hold a boxed int; it is narrowed to ushort after unboxing.
        ushort itemID = (ushort)(int)paramList[1];
        ItemData data = Singleton<Data>.Inst.itemData[itemID];
        m_ItemFrame.SetEquipItem(itemID);
        m_NameLabel.SetItemLabelName(data);
        m_NameLabel.SetItemLabelColor(data);
        m_DescriptionLabel.text = Text.Get(data.description);
        m_NextLevelLabel.text = data.equipNextLevelItem == 0 ? string.Empty : ItemUtil.SetItemNameAndColor(data.equipNextLevelItem);
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIPropsEquip>();
    }
}
