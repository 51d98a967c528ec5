/*
 * Lists the bag's junk items with the gold and experience they will give, asks for confirmation,
 * and on confirm sends the sell request through Bag and closes. The list is rebuilt each time the
 * window opens, while the button listeners are attached once on load.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISellJunk : UIController
{
    /// <summary>
    /// Content height above which the list can be dragged; shorter text stays fixed.
    /// </summary>
    private const int DRAG_ENABLE_HEIGHT = 180;

    public UILabel m_ContentLabel;
    public GameObject m_CancelBtnObj;
    public GameObject m_ConfirmBtnObj;
    public UIScrollView m_ScrollViewScript;

    protected override void OnLoadComplete()
    {
        Init();
    }

    /// <summary>
    /// The list is rebuilt on every open, so it matches the bag at that moment.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        SetUpSellInfo();
    }

    private void Init()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        UIEventListener.Get(m_CancelBtnObj).onClick = OnCancelBtnClicked;
        UIEventListener.Get(m_ConfirmBtnObj).onClick = OnConfirmBtnClicked;
    }

    public void OnCancelBtnClicked(GameObject iObj)
    {
        UIs.CloseUI<UISellJunk>();
    }

    /// <summary>
    /// The request is sent before closing; no local totals are passed with it.
    /// </summary>
    public void OnConfirmBtnClicked(GameObject iObj)
    {
        Singleton<Bag>.Inst.SendSellJunk();
        UIs.CloseUI<UISellJunk>();
    }

    private void SetUpSellInfo()
    {
        List<MyBagItem> _GarbageItems = Singleton<Bag>.Inst.GetAllGarbageItem();

        uint _TotalMoney = 0;
        int _TotalExp = 0;
        string _ItemStr = string.Empty;

        ItemData _Data;
        // Only the first effect of each item counts. A get_money item adds price times stack, so
        // price 5 with stack 3 adds 15, and an exp item adds effect value times stack.
        for (int i = 0; i < _GarbageItems.Count; i++)
        {
            if (Singleton<Data>.Inst.itemData.TryGetValue(_GarbageItems[i].item.itemId, out _Data))
            {
                switch (_Data.effects[0].kind)
                {
                    case (ushort)EItemEffect.get_money:
                        _TotalMoney += _Data.price * _GarbageItems[i].item.stackCount;
                        break;
                    case (ushort)EItemEffect.get_exp_to_character:
                        _TotalExp += _Data.effects[0].value * _GarbageItems[i].item.stackCount;
                        break;
                }
            }
            _ItemStr += Text.Get((uint)_Data.name) + " x " + _GarbageItems[i].item.stackCount;
            // Names are joined with "、", and a newline after the last one starts the totals line.
            if (i != _GarbageItems.Count - 1)
            {
                _ItemStr += "、";
            }
            else
            {
                _ItemStr += "\n";
            }
        }

        _ItemStr += Text.Get(700055);
        // Each total appears only when nonzero and is wrapped in a [FBEF66] color tag closed by
        // [-]. The exp part always starts with "、", even when no gold is shown.
        if (_TotalMoney != 0)
            _ItemStr += "[FBEF66]" + _TotalMoney + Text.Get(1027) + "[-]";

        if (_TotalExp != 0)
            _ItemStr += "、[FBEF66]" + _TotalExp + Text.Get(1029) + "[-]";

        m_ContentLabel.text = _ItemStr;

        SetScrollView();
    }

    private void SetScrollView()
    {
        // Dragging is enabled only for text taller than the threshold, and the spring then moves
        // the view back to the origin.
        m_ScrollViewScript.enabled = (m_ContentLabel.height > DRAG_ENABLE_HEIGHT);
        SpringPanel.Begin(m_ScrollViewScript.gameObject, Vector3.zero, 8f).strength = 13f;
    }
}
