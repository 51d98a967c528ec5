/*
 * Runs the deposit screen, which has three parts: a pooled scroll list of top-up packs, a VIP
 * level browser with perks and two gift buttons, and progress toward the next VIP level.
 * OnLoadComplete builds the pack list, row pool, item frames and perk labels once, and OnOpenUI
 * queries the server and redraws for the player's current level. Clicking a pack either starts a
 * direct mobile purchase or, when the pack carries payment-channel bits, hands it to the
 * UIHKDepositType panel. m_IsDeposit links a pack click to the next UpdateAction, which refreshes
 * the screen and shows the deposit message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIDeposit : UIController
{


    public const byte NineCardNoShowStartID = 25;
    public const byte NineCardNoShowEndID = 29;
    /// <summary>
    /// Days left at or below which an owned month card may be bought again; UIDepositGoods also
    /// colours day counts below this red.
    /// </summary>
    public const int BUY_MONTHCARD_DAY = 3;

    /// <summary>
    /// Browsing range for m_NowShowVIPLevel; players below level 1 start browsing at level 1.
    /// </summary>
    private const byte MAX_VIP_LEVEL = 15;
    private const byte MIN_VIP_LEVEL = 1;
    public const int MAX_INFO_LABEL_NUM = 20;
    /// <summary>
    /// Page-flip animation: Update shifts the perk panel 15 units each frame until more than 0.1 s
    /// has passed, so the distance covered depends on the frame rate.
    /// </summary>
    public const float SCROLL_MOVE_TIME = 0.1f;
    public const int SCROLL_MOVE_DISTANCE = 15;
    private const int VIPBAG_POS_X = -104;
    private const int VIPBAG_POS_Y = 73;
    private const int DRAG_POS_X = 228;
    private const int DRAG_POS_Y = -39;
    private const int VIPINFO_SCROLL_HEIGHT_SET = 240;
    private const int NOW_VIPINFO_X = -145;
    private const int PRE_VIPINFO_X = -482;
    private const int NEXT_VIPINFO_X = 200;
    private const int VIPINFO_Y = 113;
    /// <summary>
    /// Vertical spacing between perk labels, so label i sits at y = 113 - 40 * i.
    /// </summary>
    private const int VIPINFO_GAP = 40;
    /// <summary>
    /// Descriptions with more lines than this turn on scrolling and the arrow.
    /// </summary>
    private const int VIPINFO_SCROLL_ENALBLE_NUM = 6;

    private UIItemFrame m_VIPBagItemScript;
    public GameObject m_VIPBagParentObj;
    private UIItemFrame m_VIPBuyItemScript;
    public GameObject m_VIPBuyParentObj;

    // Deposit
    public GameObject m_GoodsBak;
    public UIScrollViewEx m_ScrollViewEx;
    public List<UIDepositGoods> m_DepositGoodsList;
    public UIButton m_CloseBtn;
    public UILabel m_NextVIPLable;
    public UIButton m_PreVIPBtn;
    public UIButton m_NextVIPBtn;
    public UILabel m_VIPInfoNowVIPLabel;
    public UIButton m_VIPBuyBtn;
    public UIButton m_VIPAcceptBtn;
    public UILabel m_VIPAcceptBtnLabel;
    public UILabel m_VIPBuyBtnLabel;
    public UIScrollView m_VIPInfoScrollView;
    public UILabel m_VIPExpLabel;
    public UISlider m_VIPBarSlider;
    public UILabel m_BarNowVIPLabel;
    public GameObject m_VIPInfoDragObj;
    public GameObject m_ParticleObj;
    public GameObject m_ArrowObj;
    public UIHKDepositType m_HKCashTypeScript;
    /// <summary>
    /// VIP level whose perks and gifts are shown, kept within 1 to 15 by the arrow buttons; both
    /// gift buttons act on this level.
    /// </summary>
    private byte m_NowShowVIPLevel;
    private float m_CountTime;
    /// <summary>
    /// Set by the arrow buttons and consumed by Update, which animates in the direction held in
    /// m_AddOrMinusVIP and then redraws.
    /// </summary>
    private bool m_IsScrollMove;
    private EAddOrMinusVIP m_AddOrMinusVIP;
    public GameObject m_VIPInfoObj;
    /// <summary>
    /// Pool of 20 perk label objects created once; SetLabelInfo hides those past the description's
    /// line count.
    /// </summary>
    private List<GameObject> m_NowVIPInfoObjList;
    /// <summary>
    /// Packs shown in the list, filtered and sorted by GetItemDataList; the scroll view's data
    /// indices refer to this list.
    /// </summary>
    private List<IAGoldData> m_IAGoldDataList;
    /// <summary>
    /// Price of the VIP gift being confirmed, read by BuyVIPBag when the dialog returns.
    /// </summary>
    private int m_VIPBagPrice;
    /// <summary>
    /// True once a pack was clicked since the screen opened; UpdateAction clears it after showing
    /// the deposit message.
    /// </summary>
    private bool m_IsDeposit;
    private EUISell m_ClickUISellType;

    private enum EAddOrMinusVIP
    {
        None,
        Add,
        Minus,
    }

    /// <summary>
    /// The data list must exist before InitScrollView, which sizes the row pool from its count; the
    /// item frames and label pool created here are used by ChangeVIPLevelInfo.
    /// </summary>
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        InitParticle();
        InitParticleShader();
        GetItemDataList();
        InitScrollView();
        InitEvent();
        InitVIPBag();
        InitVIPInfoLabel();
        m_HKCashTypeScript.Init();
    }
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        if (UIs.GetUI<UIBuy_interface>() != null)
        {
           UIs.GetUI<UIBuy_interface>().havePrevious = false;
        }
        m_HKCashTypeScript.SetActive(false);
        base.OnOpenUI(callByPrevius, paramList);
        m_IsDeposit = false;
        // Requests fresh prepaid and VIP info; until replies arrive, the screen draws with the
        // values already held locally.
        ClientSocket.Send(CmdID.Obsolete, SubCmdIDC.QueryPrePaidInfo);
        Singleton<Item>.Inst.Send_QueryVipInfo();
        // A player with VIP 0 browses from level 1, because no level 0 page is shown.
        if (Singleton<Role>.Inst.roleData.vip < MIN_VIP_LEVEL)
        {
            m_NowShowVIPLevel = MIN_VIP_LEVEL;
        }
        else
        {
            m_NowShowVIPLevel = Singleton<Role>.Inst.roleData.vip;
        }
        
        m_CountTime = 0;
        m_IsScrollMove = false;
        m_AddOrMinusVIP = EAddOrMinusVIP.None;
        ChangeVIPLevelInfo();
        UpdateTopVIPInfo();
        m_ClickUISellType = EUISell.None;

        // Resets the row pool to the current pack count.
        m_ScrollViewEx.RsInit(m_IAGoldDataList.Count);

        // Closing the society screen is remembered in m_IsOpenBuyCash so OnCloseBtnClicked can
        // reopen it.
        if (UIs.Visible<UISociety>())
        {
            Singleton<Society>.Inst.m_IsOpenBuyCash = true;
            UIs.CloseUI<UISociety>();
        }
    }

    private void InitScrollView()
    {
        m_DepositGoodsList = new List<UIDepositGoods>();
        m_ScrollViewEx.InitGetComponent<UIDepositGoods>(1, 7, new Vector2(0, 140), m_GoodsBak.transform.localPosition,
                                                       m_IAGoldDataList.Count,
                                                       m_GoodsBak.transform,
                                                       OnSetData,
                                                       ref m_DepositGoodsList,
                                                       OnItemClicked);
    }

    private void InitEvent()
    {
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = OnCloseBtnClicked;
        UIEventListener.Get(m_PreVIPBtn.gameObject).onClick = OnPreVIPBtnClicked;
        UIEventListener.Get(m_NextVIPBtn.gameObject).onClick = OnNExtVIPBtnClicked;
        UIEventListener.Get(m_VIPBuyBtn.gameObject).onClick = OnVIPBuyBtnClicked;
        UIEventListener.Get(m_VIPAcceptBtn.gameObject).onClick = OnVIPAcceptBtnClicked;
    }

    /// <summary>
    /// Borrows two item frames from UIFrame, one for the free gift and one for the bought gift, and
    /// places both at the same local offset under their own parents.
    /// </summary>
    private void InitVIPBag()
    {
        UIFrame UIFrameScript = UIs.GetUI<UIFrame>();
        m_VIPBagItemScript = UIFrameScript.GetItemFrameObj().GetComponent<UIItemFrame>();
        m_VIPBagItemScript.transform.parent = m_VIPBagParentObj.transform;
        m_VIPBagItemScript.transform.localPosition = new Vector3(VIPBAG_POS_X, VIPBAG_POS_Y, -10);
        m_VIPBagItemScript.transform.localScale = Vector3.one;
        m_VIPBagItemScript.SetActive(true);
        m_VIPBuyItemScript = UIFrameScript.GetItemFrameObj().GetComponent<UIItemFrame>();
        m_VIPBuyItemScript.transform.parent = m_VIPBuyParentObj.transform;
        m_VIPBuyItemScript.transform.localPosition = new Vector3(VIPBAG_POS_X, VIPBAG_POS_Y, -10);
        m_VIPBuyItemScript.transform.localScale = Vector3.one;
        m_VIPBuyItemScript.SetActive(true);
    }

    private void InitVIPInfoLabel()
    {
        m_NowVIPInfoObjList = new List<GameObject>();
        // Stacks 20 copies of the label template, e.g. label 0 at y 113, label 1 at 73 and label
        // 19 at -647.
        for (int i = 0; i < MAX_INFO_LABEL_NUM; ++i)
        {
            GameObject VIPInfoLabel = UnityEngine.Object.Instantiate(m_VIPInfoObj, Vector3.zero, Quaternion.identity) as GameObject;
            VIPInfoLabel.transform.parent = m_VIPInfoScrollView.transform;
            VIPInfoLabel.transform.localScale = Vector3.one;
            VIPInfoLabel.transform.localPosition = new Vector3(NOW_VIPINFO_X, VIPINFO_Y - i * VIPINFO_GAP, 0);
            m_NowVIPInfoObjList.Add(VIPInfoLabel);
        }
    }
    
    private void InitParticle()
    {
        Effect.Play(EffectID.VIP_UI_RIGHT_FOG, true, RenderQueue.UI01, transform, new Vector3(300, 140, 0), 0, true);
        Effect.Play(EffectID.VIP_UI_LIGHT, true, RenderQueue.UI01, transform, new Vector3(140, 128, 0), 0, true);
    }

    /// <summary>
    /// Gives each particle child its own copy of its material with the clipping shader and a
    /// _PanelRect vector, so the original material is left unchanged.
    /// </summary>
    private void InitParticleShader()
    {
        Shader newShader = Shader.Find("Custom/UIClipUnlit");
        foreach (Transform obj in m_ParticleObj.transform)
        {
            Material m = new Material(obj.renderer.material);
            m.shader = newShader;
            m.SetVector("_PanelRect", new Vector4(0, 0, 1.0f, 0.8f));
            obj.renderer.material = m;
        }
    }

    /// <summary>
    /// Keeps every pack except the MyCardCash, NineCardCash and ForeverLeaf kinds, then orders by
    /// ascending sortOrder; List.Sort is not stable, so packs with equal sortOrder may come out in
    /// any order.
    /// </summary>
    private void GetItemDataList()
    {
        m_IAGoldDataList = new List<IAGoldData>();
        foreach (KeyValuePair<byte, IAGoldData> data in Singleton<Data>.Inst.iaGoldData)
        {
            if (data.Value.prePaidKind == (byte)PrePaidKind.MyCardCash
                || data.Value.prePaidKind == (byte)PrePaidKind.NineCardCash
                || data.Value.prePaidKind == (byte)PrePaidKind.ForeverLeaf)
            {
                continue;
            }
            m_IAGoldDataList.Add(data.Value);
        }

        m_IAGoldDataList.Sort((IAGoldData x, IAGoldData y) => { return x.sortOrder.CompareTo(y.sortOrder); });
    }

    /// <summary>
    /// Row callback from the scroll view; pool rows past the end of the data are hidden rather than
    /// filled.
    /// </summary>
    public void OnSetData(int iDataIndex, int iObjIndex)
    {
        if (iDataIndex < m_IAGoldDataList.Count)
        {
            m_DepositGoodsList[iObjIndex].SetItemInfo(m_IAGoldDataList[iDataIndex]);
            m_DepositGoodsList[iObjIndex].gameObject.SetActive(true);
        }
        else
        {
			m_DepositGoodsList[iObjIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Looks the pack up by the row's m_DepositID rather than by row position, so it still works
    /// with recycled rows.
    /// </summary>
    public void OnItemClicked(GameObject iObj)
    {
        IAGoldData goldData;
        byte tDepositID = iObj.GetComponent<UIDepositGoods>().m_DepositID;
        if (Singleton<Data>.Inst.iaGoldData.TryGetValue(tDepositID, out goldData))
        {
            if (goldData.prePaidKind == (byte)PrePaidKind.Month
                || goldData.prePaidKind == (byte)PrePaidKind.Life)
            {
                // A set bit buyFlag + 1 marks an owned card. A lifetime card can never be bought
                // again, and a month card can be renewed only when at most 3 days remain, e.g. 5.2
                // days left is refused and 2.8 is allowed.
                if (Function.GetFlag(Singleton<Role>.Inst.m_DepositBuyFlag, goldData.buyFlag + 1))
                {
                    if (goldData.prePaidKind == (byte)PrePaidKind.Life)
                    {
                        UIs.AddCenterMessage(Text.Get(610018), false);
                        return;
                    }
                    else if (goldData.prePaidKind == (byte)PrePaidKind.Month)
                    {
                        if ((Singleton<Role>.Inst.m_MonthDueDate - Singleton<Role>.Inst.serverDateTime).TotalDays > BUY_MONTHCARD_DAY)
                        {
                            UIs.AddCenterMessage(Text.Get(610018), false);
                            return;
                        }
                    }
                }
            }
            // Marks a purchase as started so the next UpdateAction shows the deposit message.
            m_IsDeposit = true;
            // A pack with payment channels (a bit each in CashFlowFlag) is paid through the one
            // chosen on the channel panel.
            if (goldData.CashFlowFlag != 0)
            {
                m_HKCashTypeScript.SetUpInfo(goldData);
                return;
            }
            // Without channel bits, the pack is bought directly through the mobile store; the item
            // list is indexed by deposit ID minus one, so ID 1 uses element 0.
            CashFlowManage.BuyMobileItem(Singleton<PluginManager>.Inst.mCashFlowItem[tDepositID - 1]);
        }
    }

    /// <summary>
    /// Asks for confirmation showing the mall price of m_ClickUISellType; the price is passed as
    /// the dialog parameter and comes back as iParam.
    /// </summary>
    public void BuyMonthOrLifeCard()
    {
        uint tPrice = Singleton<Mall>.Inst.GetUISellPrice(m_ClickUISellType, 1);
        UIs.OpenUI<UICheckBox>(Text.Get(622039), string.Format(Text.Get(621120), tPrice.ToString() ), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CheckCallback_BuyCard), tPrice);
    }

    /// <summary>
    /// Confirming sends the mall purchase with the returned price and closes the dialog, declining
    /// only closes it, and Cancel leaves it open.
    /// </summary>
    public void CheckCallback_BuyCard(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                Singleton<Mall>.Inst.Send_UIConsume(m_ClickUISellType, 1, (uint)iParam, null);
                UIs.CloseUI<UICheckBox>();
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }


    /// <summary>
    /// Closes the dialog for every result and, on confirm, opens the system screen.
    /// </summary>
    public void GoFBBind(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                UIs.OpenUI<UISystem>();
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }

    /// <summary>
    /// Closes this screen; if it was opened over the society screen, reopens that screen, clears
    /// the marker and refreshes the main UI when it is visible.
    /// </summary>
    public void OnCloseBtnClicked(GameObject iObj)
    {
        UIs.CloseUI<UIDeposit>();
        if (Singleton<Society>.Inst.m_IsOpenBuyCash)
        {
            UIs.OpenUI<UISociety>();
            Singleton<Society>.Inst.m_IsOpenBuyCash = false;
            if (UIs.Visible<UIMain>())
            {
                UIs.GetUI<UIMain>().UpdataUI(false, true);
            }
        }
    }

    /// <summary>
    /// Only steps the level and arms the animation; Update redraws the page when the animation
    /// ends. Does nothing at level 1.
    /// </summary>
    public void OnPreVIPBtnClicked(GameObject iObj)
    {
        if (m_NowShowVIPLevel == MIN_VIP_LEVEL)
        {
            return;
        }
        --m_NowShowVIPLevel;
        m_AddOrMinusVIP = EAddOrMinusVIP.Minus;
        m_IsScrollMove = true;
    }

    /// <summary>
    /// Mirror of OnPreVIPBtnClicked that stops at level 15.
    /// </summary>
    public void OnNExtVIPBtnClicked(GameObject iObj)
    {
        if (m_NowShowVIPLevel == MAX_VIP_LEVEL)
        {
            return;
        }
        ++m_NowShowVIPLevel;
        m_AddOrMinusVIP = EAddOrMinusVIP.Add;
        m_IsScrollMove = true;
    }

    /// <summary>
    /// Checks in order that the shown level has data, that the player has reached it, has enough
    /// cash for its gift price and has bag space; only then opens the confirmation that calls
    /// BuyVIPBag.
    /// </summary>
    public void OnVIPBuyBtnClicked(GameObject iObj)
    {
        VipData tVipData = new VipData();
        if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)m_NowShowVIPLevel))
        {
            tVipData = Singleton<Data>.Inst.vipData[(ushort)m_NowShowVIPLevel];
        }
        else
        {
            return;
        }

        if (Singleton<Role>.Inst.roleData.vip < m_NowShowVIPLevel)
        {
            UIs.AddCenterMessage(Text.Get(621080), false);
            return;
        }
        if (Singleton<Role>.Inst.roleData.cash < tVipData.buyGiftPrice)
        {
            UIs.AddCenterMessage(Text.Get(640076), false);
            return;
        }
        if (Singleton<Bag>.Inst.IsBagFull())
        {
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }

        if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)m_NowShowVIPLevel))
        {
            // Stores the price for BuyVIPBag, which sends it with the request.
            m_VIPBagPrice = Singleton<Data>.Inst.vipData[(ushort)m_NowShowVIPLevel].buyGiftPrice;
            UIs.OpenUI<UICheckBox>(Text.Get(621066), string.Format(Text.Get(621084), m_VIPBagPrice, m_NowShowVIPLevel), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(BuyVIPBag));
        }
    }

    /// <summary>
    /// Claims the shown level's free gift with no dialog. The packet holds the level, a type byte
    /// of 2 and a zero price, where BuyVIPBag sends type 1 and the price.
    /// </summary>
    public void OnVIPAcceptBtnClicked(GameObject iObj)
    {
        if (Singleton<Role>.Inst.roleData.vip < m_NowShowVIPLevel)
        {
            UIs.AddCenterMessage(Text.Get(621080), false);
            return;
        }
        if (Singleton<Bag>.Inst.IsBagFull())
        {
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }
        Packet tPacket = new Packet();
        tPacket.Add(m_NowShowVIPLevel);
        tPacket.Add((byte)2);
        tPacket.Add((uint)0);
        ClientSocket.Send(CmdID.Gift, SubCmdIDC.CsBuyVipGift, tPacket);
    }

    /// <summary>
    /// While armed, slides the perk panel 15 units per frame, right for a lower level and left for
    /// a higher one; once more than 0.1 s has passed, it snaps the panel back to its rest position
    /// and redraws for the new level.
    /// </summary>
    void Update()
    {
        if (m_IsScrollMove)
        {
            m_CountTime += Time.deltaTime;
            if (m_AddOrMinusVIP == EAddOrMinusVIP.Minus)
            {
                m_VIPInfoDragObj.transform.localPosition = new Vector3(m_VIPInfoDragObj.transform.localPosition.x + SCROLL_MOVE_DISTANCE, DRAG_POS_Y, 0);
            }
            else
            {
                m_VIPInfoDragObj.transform.localPosition = new Vector3(m_VIPInfoDragObj.transform.localPosition.x - SCROLL_MOVE_DISTANCE, DRAG_POS_Y, 0);
            }
            if (m_CountTime > SCROLL_MOVE_TIME)
            {
                m_CountTime = 0;
                m_IsScrollMove = false;
                m_VIPInfoDragObj.transform.localPosition = new Vector3(DRAG_POS_X, DRAG_POS_Y, 0);
                ChangeVIPLevelInfo();
            }
        }
    }

    /// <summary>
    /// Redraws the level page. All labels are re-enabled first because SetLabelInfo only hides
    /// those beyond the description, so lines hidden on a shorter page would otherwise stay hidden.
    /// vipData is indexed directly, so every level from 1 to 15 needs an entry or the lookup
    /// throws.
    /// </summary>
    private void ChangeVIPLevelInfo()
    {
        m_PreVIPBtn.gameObject.SetActive(true);
        m_NextVIPBtn.gameObject.SetActive(true);
        SetInfoLabel(m_NowVIPInfoObjList, true);
        VipData tVipData = Singleton<Data>.Inst.vipData[m_NowShowVIPLevel];
        SetLabelInfo(m_NowVIPInfoObjList, Text.Get(tVipData.description));
        m_VIPInfoNowVIPLabel.text = m_NowShowVIPLevel.ToString();
        m_VIPBagItemScript.SetCommonInfoItem(tVipData.freeGiftID, true,1);
        m_VIPBuyItemScript.SetCommonInfoItem(tVipData.buyGiftID, true,1);
        SetVIPGiftBtnLabel();
        SetChangeVIPInfoBtn();
        ResetScrollView();
    }

    /// <summary>
    /// Bit level + 1 of vipfreeFlag marks the free gift as claimed and disables its button;
    /// otherwise the label names the level and is green once the player has reached it.
    /// vippointFlag does the same for the bought gift's button.
    /// </summary>
    public void SetVIPGiftBtnLabel()
    {
        if (Function.GetFlag(Singleton<Item>.Inst.vipfreeFlag, m_NowShowVIPLevel + 1))
        {
            m_VIPAcceptBtnLabel.text = Text.Get(511032);
            m_VIPAcceptBtnLabel.color = new Color32((byte)251, (byte)249, (byte)209, (byte)255);
        }
        else
        {
            m_VIPAcceptBtnLabel.text = string.Format(Text.Get(621063), m_NowShowVIPLevel);
            if (m_NowShowVIPLevel <= Singleton<Role>.Inst.roleData.vip)
            {
                m_VIPAcceptBtnLabel.color = Color.green;
            }
            else
            {
                m_VIPAcceptBtnLabel.color = new Color32((byte)251, (byte)249, (byte)209, (byte)255);
            }
        }
        m_VIPAcceptBtn.isEnabled = !Function.GetFlag(Singleton<Item>.Inst.vipfreeFlag, m_NowShowVIPLevel + 1);

        if (Function.GetFlag(Singleton<Item>.Inst.vippointFlag, m_NowShowVIPLevel + 1))
        {
            m_VIPBuyBtnLabel.text = Text.Get(621076);
        }
        else
        {
            m_VIPBuyBtnLabel.text = Text.Get(621064);
        }
        m_VIPBuyBtn.isEnabled = !Function.GetFlag(Singleton<Item>.Inst.vippointFlag, m_NowShowVIPLevel + 1);
    }

    /// <summary>
    /// Fills one label per non-empty line of the description, e.g. a four-line text fills labels 0
    /// to 3, hides 4 to 19 and turns scrolling off. Lines beyond the 20th are not shown.
    /// </summary>
    private void SetLabelInfo(List<GameObject> iLabelList, string iInfo)
    {
        string[] tStrAy = iInfo.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < iLabelList.Count; ++i)
        {
            if (i < tStrAy.Length)
            {
                if (i < iLabelList.Count)
                {
                    iLabelList[i].FindChild("Label").GetComponent<UILabel>().text = tStrAy[i];
                }
            }
            else
            {
                iLabelList[i].SetActive(false);
            }
        }
        if (tStrAy.Length <= VIPINFO_SCROLL_ENALBLE_NUM)
        {
            m_VIPInfoScrollView.enabled = false;
            m_ArrowObj.SetActive(false);
        }
        else
        {
            m_VIPInfoScrollView.enabled = true;
            m_ArrowObj.SetActive(true);
        }

    }

    private void SetInfoLabel(List<GameObject> iLabelList, bool iEnable)
    {
        for (int i = 0; i < iLabelList.Count; ++i)
        {
            iLabelList[i].SetActive(iEnable);
        }
    }
    
    /// <summary>
    /// Shows both arrows, then hides whichever one would leave the 1 to 15 range.
    /// </summary>
    private void SetChangeVIPInfoBtn()
    {
        m_PreVIPBtn.gameObject.SetActive(true);
        m_NextVIPBtn.gameObject.SetActive(true);
        if (m_NowShowVIPLevel <= MIN_VIP_LEVEL)
        {
            m_PreVIPBtn.gameObject.SetActive(false);
        }
        if (m_NowShowVIPLevel >= MAX_VIP_LEVEL)
        {
            m_NextVIPBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Springs the perk panel back to its origin so a new page starts unscrolled.
    /// </summary>
    private void ResetScrollView()
    {
        SpringPanel.Begin(m_VIPInfoScrollView.gameObject, Vector3.zero, 13).strength = 8;
    }

    /// <summary>
    /// Below max, shows the stored value against the next level's requirement, e.g. VIP 3 with 500
    /// stored and a level 4 requirement of 1000 shows 500 / 1000 and a half-full bar. At max, it
    /// shows 14 to 15 with a full bar. VIP 0 uses level 1's requirement.
    /// </summary>
    public void UpdateTopVIPInfo()
    {
        if (Singleton<Role>.Inst.roleData.vip != MAX_VIP_LEVEL)
        {
            VipData tNowIdData = Singleton<Data>.Inst.vipData[(ushort)(Singleton<Role>.Inst.roleData.vip + 1)];
            m_BarNowVIPLabel.text = Singleton<Role>.Inst.roleData.vip.ToString();
            m_NextVIPLable.text = (Singleton<Role>.Inst.roleData.vip + 1).ToString();
            m_VIPExpLabel.text = Singleton<Item>.Inst.vipstoredValue + " / " + tNowIdData.require;
            m_VIPBarSlider.value = (float)Singleton<Item>.Inst.vipstoredValue / tNowIdData.require;
        }
        else if (Singleton<Role>.Inst.roleData.vip == MAX_VIP_LEVEL)
        {
            VipData tNowIdData = Singleton<Data>.Inst.vipData[(ushort)(Singleton<Role>.Inst.roleData.vip)];
            m_BarNowVIPLabel.text = (Singleton<Role>.Inst.roleData.vip - 1).ToString();
            m_NextVIPLable.text = Singleton<Role>.Inst.roleData.vip.ToString();
            m_VIPExpLabel.text = tNowIdData.require + " / " + tNowIdData.require;
            m_VIPBarSlider.value = 1;
        }
    }

    /// <summary>
    /// On confirm, sends the gift purchase with the level, type byte 1 and the price stored by
    /// OnVIPBuyBtnClicked; the dialog is closed for every result.
    /// </summary>
    public void BuyVIPBag(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                {
                    Packet tPacket = new Packet();
                    tPacket.Add(m_NowShowVIPLevel);
                    tPacket.Add((byte)1);
                    tPacket.Add((uint)m_VIPBagPrice);
                    ClientSocket.Send(CmdID.Gift, SubCmdIDC.CsBuyVipGift, tPacket);
                    break;
                }
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// Refreshes the progress bar, gift buttons and pack rows, which may have changed after a
    /// purchase; the deposit message is shown once per pack click, then the flag is cleared.
    /// </summary>
    public void UpdateAction()
    {
        UpdateTopVIPInfo();
        SetVIPGiftBtnLabel();
        m_ScrollViewEx.ReSetDataCount(m_IAGoldDataList.Count);
        if (m_IsDeposit)
        {
            m_IsDeposit = false;
            UIs.AddCenterMessage(Text.Get(640105), false);
        }
    }
}
