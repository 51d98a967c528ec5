/*
 * Lets the player give permanent-stat items from the bag to one hero. OnOpenUI picks the hero from
 * the first parameter, or the first hero of the first saved team, and then InitSet rebuilds the
 * grid. Frames are cloned from the sample only when the list grows, and surplus frames are hidden.
 * Each frame's name is its index into m_Items, so a click sends a use request for one of that item
 * on the chosen hero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 永丹: 把背包中永久增加屬性的丹藥(Consts.Item_RedID)給一位俠客吃.
/// OpenUI 參數: [0] int 俠客 ID, [1] int 俠客在總覽列表中的位置(可省略). 沒有參數時用第一隊的第一位.
/// </summary>
public class UIPermanentRed : UIController
{
    public UIHeroFrame m_HeroFrame;
    public UIGrid m_Grid;
    public GameObject m_ItemFrameSample;    // 有 UIItemFrame 的格子
    public UIScrollView m_ScrollView;

    private ushort m_RoleID;
    private List<MyBagItem> m_Items = new List<MyBagItem>();
    private List<UIItemFrame> m_ItemFrames = new List<UIItemFrame>();

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // The parameter is unboxed as int before narrowing, so a boxed ushort or byte passed here
        // throws.
        m_RoleID = paramList.Length >= 1 ? (ushort)(int)paramList[0] : (ushort)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0];
        InitSet();
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>依現在的背包重排丹藥.</summary>
    public void InitSet()
    {
        m_HeroFrame.SetOnlyHeroIcon((byte)m_RoleID);
        m_Items = Singleton<Bag>.Inst.GetPermanent();
        // Starting at the current frame count means frames are created once and reused by later
        // calls.
        for (int i = m_ItemFrames.Count; i < m_Items.Count; i++)
        {
            UIItemFrame frame = NGUITools.AddChild(m_Grid.gameObject, m_ItemFrameSample).GetComponent<UIItemFrame>();
            frame.name = i.ToString();
            m_ItemFrames.Add(frame);
        }
        for (int i = 0; i < m_ItemFrames.Count; i++)
        {
            m_ItemFrames[i].gameObject.SetActive(i < m_Items.Count);
            if (i < m_Items.Count)
            {
                UIEventListener.Get(m_ItemFrames[i].gameObject).onClick = OnClick_Item;
                m_ItemFrames[i].SetBagItem(m_Items[i], m_ScrollView);
            }
        }
        m_Grid.Reposition();
    }

    private void OnClick_Item(GameObject iObj)
    {
        // The frame name set in InitSet maps the click back to its bag item.
        Singleton<Bag>.Inst.SendUseBagItem(m_Items[int.Parse(iObj.name)].item.itemId, 1, m_RoleID);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIPermanentRed>();
    }
}
