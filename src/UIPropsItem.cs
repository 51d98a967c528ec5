/*
 * Shows the general item hint box: it positions the box, then fills the frame, the colored name,
 * the localized description and the owned count from the bag. UIPropsEquip and UIPropsFudai share
 * SetHintPos, each passing the index where its own clicked-object parameter sits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具說明框. OpenUI 參數: [0] 點到的物件, [1] int 道具 ID, [2] bool 用 [3..5] 的位置(可省略).
/// 沒有指定位置時框放在點到的物件上. 點背景關閉.
/// </summary>
public class UIPropsItem : UIController
{
    public Transform m_HintRoot;
    public UIItemFrame m_ItemFrame;
    public UILabel m_NameLabel;
    public UILabel m_DescriptionLabel;
    public UILabel m_CountLabel;        // 背包中的數量

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        SetHintPos(m_HintRoot, paramList, 0);
        ushort itemID = (ushort)(int)paramList[1];
        ItemData data = Singleton<Data>.Inst.itemData[itemID];
        m_ItemFrame.SetCommonInfoItem(itemID);
        m_NameLabel.SetItemLabelName(data);
        m_NameLabel.SetItemLabelColor(data);
        m_DescriptionLabel.text = Text.Get(data.description);
        m_CountLabel.text = Singleton<Bag>.Inst.GetItemCount(itemID).ToString();
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// 說明框的位置: paramList[iFirst] 是點到的物件, 之後的 bool 為 true 時改用接著的三個 int 當 localPosition.
    /// </summary>
    public static void SetHintPos(Transform iHintRoot, object[] iParamList, int iFirst)
    {
        // The override needs six entries from iFirst (object, ID, flag, x, y, z) plus a true flag;
        // with iFirst 1 that means at least 7 parameters. Otherwise the box moves to the clicked
        // object's world position.
        if (iParamList.Length >= iFirst + 6 && (bool)iParamList[iFirst + 2])
        {
            // The coordinates must be boxed ints, and they are applied in local space, unlike the
            // world-space fallback.
            iHintRoot.localPosition = new Vector3((int)iParamList[iFirst + 3], (int)iParamList[iFirst + 4], (int)iParamList[iFirst + 5]);
        }
        else
        {
            iHintRoot.position = ((GameObject)iParamList[iFirst]).transform.position;
        }
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIPropsItem>();
    }
}
