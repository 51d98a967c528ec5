/*
 * Drives a shop window that shows one of the Mall singleton's store lists in a fixed pool of item
 * slots. The slots are laid out two per column inside a horizontally scrolling panel.
 * OnLoadComplete builds the slot pool, wires the button handlers and loads a 3D model. OnOpenUI
 * then picks the store type from its first parameter, points m_NowShowMallDataList at the matching
 * store list and redraws the tabs, countdown, page buttons and slots, with UpdateGoods filling
 * slots from the chosen list. m_NowBtnType is the shared state that tab clicks, the per-frame
 * countdowns and the Rec* handlers all consult. The refresh buttons open a confirmation dialog
 * whose callback sends a paid refresh or uses an item.
 */
#define DEBUG_LEVEL_LOG
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// 商城-UIController
/// </summary>

public class UIMall : UIController
{
    #region '常用變數'
    // 常數
    //--------------------------------------
    private const int ITEM_PAGE_NUM = 6;    // 一頁六個道具
    /// <summary>
    /// Items stacked in each column; CheckPageBtn and OnNextPageBtnClicked divide the item count by
    /// it, rounding up, to get the column count.
    /// </summary>
    private const int ITEM_COLUMN_NUM = 2;    // 一列2個
    /// <summary>
    /// Slots start here in the scroll panel's local space; InitItemObj steps right by ITEM_GAP_X
    /// per column and down by ITEM_GAP_Y for the second row.
    /// </summary>
    private const int ITEM_START_X = -290;  // 道具起始座標X
    private const int ITEM_START_Y = 100;   // 道具起始座標Y
    /// <summary>
    /// Also serves as the width of one column when the page math computes content width as
    /// ITEM_GAP_X times the column count.
    /// </summary>
    private const int ITEM_GAP_X = 265;     // 道具間隔X
    private const int ITEM_GAP_Y = 200;     // 道具間隔Y
    // 視窗控制
    //--------------------------------------
    public UIButton[] m_TabBtnAy;
    /// <summary>
    /// Parallel to m_TabBtnAy: UpdateBtnBGAlpha colors the label at the same index as its tab.
    /// </summary>
    public UILabel[] m_TabLabelAy;
    public Transform m_3DModelParent;//金幣
    public GameObject m_CloseBtnObj;
    public GameObject m_RefreshBtnObj;
    public GameObject m_PrePageBtnObj;
    public GameObject m_NextPageBtnObj;
    public GameObject m_PVPRefreshBtnObj;
    public GameObject m_WorldMallRefreshBtnObj;
    public GameObject m_ExpeditionRefreshBtnObj;
    public GameObject m_QuestionObj;
    /// <summary>
    /// Its clipOffset.x is the scroll position that the page buttons read and move by one view
    /// width.
    /// </summary>
    public UIPanel m_ScrollPanel;
    public UIScrollView m_ItemParent;
    /// <summary>
    /// Template cloned once per slot in InitItemObj.
    /// </summary>
    public GameObject m_ItemBak;
    public UILabel m_RefreshTimeLabel;
    public UILabel m_RefreshSpendLabel;
    public UILabel m_PVPRefreshTimeLabel;
    public UILabel m_WorldMallRefreshTimeLabel;
    public UILabel m_ExpeditionRefreshTimeLabel;
    public UILabel m_MallTitleLabel;
    // 視窗內容儲存
    //--------------------------------------
    private List<UIMallItem> m_ItemScriptList; // 道具腳本陣列

    // 使用者操作
    //--------------------------------------
    private EMallType m_NowBtnType; // 現在按鈕狀態
    private float m_CountTime; // 倒數時間

    /// <summary>
    /// Holds a reference to one of Mall's store lists, not a copy, so later redraws see changes
    /// made to that same list object; it starts empty so the page checks have a list before any
    /// opening.
    /// </summary>
    private List<MallData> m_NowShowMallDataList = new List<MallData>(); // 現正列出的商品列表   
    public GameObject m_BannerObj;
    public GameObject m_CountTimeObj;
    public GameObject m_PVPCountTimeObj;
    public GameObject m_WorldMallCountTimeObj;
    public GameObject m_SecretMallRedDotObj;
    public GameObject m_ExpeditionCountTimeObj;
    #endregion

    //==============================================
    #region '視窗操作'
    //==============================================

    /// <summary>
    /// 當載入完畢時
    /// </summary>
    protected override void OnLoadComplete()
    {
        // 呼叫原方法
        base.OnLoadComplete();

        // 初始化道具物件
        InitItemObj();

        // 建立按鈕事件
        InitBtnEvent();

        // 初始化3D模型
        CoroutineMgr.StartCoroutineEx(Init3DModel());
    }

    /// <summary>
    /// 當開啟時
    /// </summary>
    /// <param name="callByPrevius">是否為之前的UI呼叫紀錄</param>
    /// <param name="paramList">參數列</param>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        //收商店
        Singleton<Mall>.Inst.CollectShop();

        //渲染模式
        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);

        // Each of the four checks compares server time with that store's next refresh time and
        // sends a refresh request once it has passed; this opening still draws the list as it
        // stands now.
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextRefreshTime)
        {
            Singleton<Mall>.Inst.SendRefreshSecretShop(false);
        }
        
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextPVPRefreshTime)
        {
            ClientSocket.Send(31, 5, true);
        }
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextWorldMallRefreshTime)
        {
            ClientSocket.Send(33, 06, true);
        }
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextExpeditionRefreshTime)
        {
            ClientSocket.Send(5, 85, true);
        }
        // The store type defaults to Cash when no parameter is given.
        Byte iMallType = (Byte)EMallType.Cash;
        if (paramList.Length > 0)
        {
            // Unboxing with (Byte) requires the caller to pass a boxed byte; a boxed int or
            // EMallType value throws InvalidCastException here.
            iMallType = (Byte)paramList[0];
        }
        //顯示橫幅
        m_BannerObj.SetActive(true);

        //倒數示意
        m_CountTimeObj.SetActive(true);

        //看見金幣
        Extension.SetActive(m_3DModelParent, true);

        //商城title
        m_MallTitleLabel.text = Text.Get(610001);

        // Re-enables banner buttons Btn_1 through Btn_3 under Slide/Object02 on every opening.
        for (Byte iAdxNum = 1; iAdxNum <= 3; ++iAdxNum)
        {
            Extension.FindChild(m_BannerObj, "Slide/Object02/Btn_" + iAdxNum).gameObject.SetActive(true);
        }

        // A type with no case below leaves m_NowShowMallDataList pointing at whatever list it held
        // before.
        m_NowBtnType = (EMallType)iMallType;
        switch (m_NowBtnType)
        {
            case EMallType.Cash:
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_CashStore;
                break;
            case EMallType.Gold:
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_GoldStore;
                break;
            case EMallType.Secret:
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_SecretStore;
                break;
            // Society hides both the banner and the coin model, while PVP hides only the banner.
            case EMallType.Society:
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_SocietyStore;
                m_BannerObj.SetActive(false);
                //不需要看見金幣。
                Extension.SetActive(m_3DModelParent, false);
                break;
            case EMallType.PVP:
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_PVPStore;
                m_BannerObj.SetActive(false);
                break;
            // BattleAchievement and Expedition replace the title and hide the tab and tutorial
            // buttons; OnCloseUI shows them again and resets the title.
            case EMallType.BattleAchievement:
                m_MallTitleLabel.text = Text.Get(310010);
                UpdateTabBtnGroupDisplay(false);
                UpdateTutorialBtnDisplay(false);
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_BattleAchievementStore;
                UIs.GetUI<UIMain_interface>().TopStatus((int)EMain_InterfaceChildType.Battle_Achievement, EMain_InterfaceStatusType.HideArrow);
                break;
            case EMallType.Expedition:
                m_MallTitleLabel.text = Text.Get(2435);
                UpdateTabBtnGroupDisplay(false);
                UpdateTutorialBtnDisplay(false);
                m_NowShowMallDataList = Singleton<Mall>.Inst.m_Expedition;
                UIs.GetUI<UIMain_interface>().TopStatus((int)EMain_InterfaceChildType.ExpeditionStore, EMain_InterfaceStatusType.HideTaiChi);
                break;
        }
        // Tab colors and countdown visibility depend on m_NowBtnType, and the page and scroll
        // checks read the list just chosen; UpdateGoods then fills the slots and ends by calling
        // CheckScrollView again.
        UpdateBtnBGAlpha(); // 按鈕顏色更新
        UpdateRefreshLabel();
        CheckPageBtn();
        CheckScrollView();
        UpdateGoods(); // 道具更新
        SetUpRedDot();
        // UI燈光顏色
        UIs.current.m_UILightController.SetUILight(m_3DModelParent, 0.75f, 0f, 200f, 0.5f, Consts.UILightColor_Yellow);

        // Depends on enum order: the junk-selling window opens only for types whose numeric value
        // is above Secret's, and only when the bag holds junk.
        if (m_NowBtnType > EMallType.Secret)
            if (Singleton<Bag>.Inst.IsBagHasGarbage())
                UIs.OpenUI<UISellJunk>();

        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// 正在執行關閉時
    /// </summary>
    /// <param name="paramList">參數</param>
    protected override bool OnCloseUI(params object[] paramList)
    {
        // Undoes the BattleAchievement and Expedition layout changes so that the next opening
        // starts from the default title, tabs and tutorial button.
        m_MallTitleLabel.text = Text.Get(610001);
        UpdateTabBtnGroupDisplay(true);
        UpdateTutorialBtnDisplay(true);
        return base.OnCloseUI(paramList);
    }
    #endregion

    #region '視窗方法'
    /// <summary>
    /// 初始化道具物件
    /// </summary>
    public void InitItemObj()
    {
        // Creates the whole slot pool once, sized by the Mall's maximum store size; UpdateGoods
        // later hides slots that have no data instead of destroying them.
        m_ItemScriptList = new List<UIMallItem>();

        int iSecretItemNum = Singleton<Mall>.Inst.GetMaxStoreItemNum();
        for (int iCntNum = 0; iCntNum < iSecretItemNum; iCntNum++)
        {
            GameObject ItemObj = Instantiate(m_ItemBak, Vector3.zero, Quaternion.identity) as GameObject;
            ItemObj.transform.parent = m_ItemParent.transform;
            ItemObj.transform.localScale = Vector3.one;
            // Slots fill each column top then bottom: index n goes to column n / 2 and row n % 2.
            // For n = 3, x = -290 + 1 * 265 = -25 and y = 100 - 1 * 200 = -100.
            ItemObj.transform.localPosition =
                new Vector3(
                ITEM_START_X + ((iCntNum / 2) * ITEM_GAP_X),
                ITEM_START_Y - ((iCntNum % 2) * ITEM_GAP_Y),
                m_ItemBak.transform.localPosition.z);
            Extension.SetActive(Extension.FindChild(ItemObj, "Animation"), true);
            // Every slot shares OnItemClicked, which identifies the item from the clicked object's
            // UIMallItem.
            UIEventListener.Get(ItemObj).onClick = OnItemClicked;

            UIMallItem ItemScript = ItemObj.GetComponent<UIMallItem>(); // 取得道具腳本
            ItemScript.Init();
            ItemObj.SetActive(true);

            m_ItemScriptList.Add(ItemScript);
        }
    }

    /// <summary>
    /// 刪除道具物件
    /// </summary>
    public void DestoryAllItemObj()
    {
        // Deactivating first hides each slot at once, since Unity's Destroy only removes the
        // object at the end of the frame.
        for (int iLoop = 0; iLoop < m_ItemScriptList.Count; ++iLoop)
        {
            ((MonoBehaviour)m_ItemScriptList[iLoop]).SetActive(false);
            Destroy(m_ItemScriptList[iLoop].gameObject);
        }
        // The pool is empty after this, so InitItemObj must run again before UpdateGoods can show
        // anything.
        m_ItemScriptList.Clear();
    }

    /// <summary>
    /// 按鈕事件初始化
    /// </summary>
    private void InitBtnEvent()
    {
        UIEventListener.Get(m_CloseBtnObj).onClick = OnCloseBtnClicked; // 關閉按鈕
        UIEventListener.Get(m_RefreshBtnObj).onClick = OnRefreshBtnClicked; // 刷新按鈕
        UIEventListener.Get(m_PVPRefreshBtnObj).onClick = OnPVPRefreshBtnClicked; // PVP刷新按鈕
        UIEventListener.Get(m_WorldMallRefreshBtnObj).onClick = OnClickRefreshWorldMall;
        UIEventListener.Get(m_ExpeditionRefreshBtnObj).onClick = OnExpeditionRefreshBtnClicked;
        // Only three tabs get handlers, so m_TabBtnAy needs at least three entries; the other
        // store types are reached only through OnOpenUI's parameter.
        UIEventListener.Get(m_TabBtnAy[0].gameObject).onClick = OnCashBtnClicked; // 功能1按鈕
        UIEventListener.Get(m_TabBtnAy[1].gameObject).onClick = OnGoldBtnClicked; // 功能2按鈕
        UIEventListener.Get(m_TabBtnAy[2].gameObject).onClick = OnSecretBtnClicked; // 功能3按鈕
        UIEventListener.Get(m_PrePageBtnObj).onClick = OnPrePageBtnClicked; // 前一頁按鈕
        UIEventListener.Get(m_NextPageBtnObj).onClick = OnNextPageBtnClicked; // 下一頁按鈕
        // Re-checks the page buttons when a drag ends.
        m_ItemParent.onDragFinished = OnScrollViewDragFinished;
    }

    /// <summary>
    /// 初始化3D模型
    /// </summary>
    /// <returns></returns>
    IEnumerator Init3DModel()
    {
        GameObject _CombineModel = null;

        // 捏臉
        Appearance _Appearance = new Appearance(0, EModelKind.Npc, 5002);
        // The model is requested by the name built from this appearance, and the result arrives in
        // _RmsObj.data once the combine coroutine finishes.
        string _CombinedName = CombineManager.GetCombineName(_Appearance);
        RMSUnityObject _RmsObj = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(CombineManager.GetCombineModel(_CombinedName, _Appearance, _RmsObj)).coroutine;
        // The cast assumes the combine stored a GameObject in data.
        _CombineModel = (GameObject)_RmsObj.data;
        _CombineModel.name = "Npc";

        _CombineModel.transform.parent = m_3DModelParent;
        // The model is scaled by 200 and turned 180 degrees about Y; layer 5 is Unity's default UI
        // layer.
        _CombineModel.transform.localScale = new Vector3(200, 200, 200);
        _CombineModel.transform.localPosition = Vector3.zero;
        _CombineModel.transform.localRotation = Quaternion.Euler(0, 180F, 0F);
        Function.SetLayer(_CombineModel.transform, 5);

        _CombineModel.SetActive(true);
    }


    #endregion

    //==============================================
    #region '事件'
    //==============================================

    #region '按鈕事件'
    public void OnCloseBtnClicked(GameObject iObj)
    {
        // Restores the main interface's top bar to its normal state for the child type the window
        // was entered from, then closes, which runs OnCloseUI.
        if (UIs.GetUI<UIMain_interface>().GetOutType != EMain_InterfaceChildType.Null)
        {
            UIs.GetUI<UIMain_interface>().TopStatus((byte)UIs.GetUI<UIMain_interface>().GetOutType, EMain_InterfaceStatusType.None);
        }
        UIs.CloseUI<UIMall>();
    }
    /// <summary>
    /// 刷新按鈕事件
    /// <para>刷新神秘商店</para>
    /// <para>檢查神秘商店刷物券數量或是神秘商店購買鑽石的刷新數量</para>
    /// </summary>
    public void OnRefreshBtnClicked(GameObject iObj)
    {
        // Set when item 33035 must or can pay instead of cash; at the end it decides which
        // confirmation dialog opens.
        bool iBoolCheckItem = false;
        VipData iMyVipData = new VipData();
        // If the player's VIP level has no data entry, the click is only logged.
        if (Singleton<Data>.Inst.vipData.ContainsKey(Singleton<Role>.Inst.roleData.vip))
        {
            iMyVipData = Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip];
        }
        else
        {
            D.Log("Player VIP level can't find in data");
            return;
        }
        //檢查道具數量有沒有超過本月可以刷新的次數。
        if (Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].refreshSecretShopCount == 0)
        {
            if (Singleton<Bag>.Inst.GetItemCount(33035) > 0)
            {
                iBoolCheckItem = true;

            }
            else
            {
                UIs.AddCenterMessage(Text.Get(610026));
                return;
            }
        }
        else
        {
            // Otherwise the used count in uiConsumer is compared with the allowance; once the
            // allowance is reached the item is required, and below it the flow goes on with the
            // flag still false.
            if (Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.RefreshSecretShop))
            {
                // With an allowance of 3, a used count of 3 needs the item, while a used count of
                // 2 continues to the cash price.
                if (Singleton<Mall>.Inst.uiConsumer[EUISell.RefreshSecretShop].count >= Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].refreshSecretShopCount)
                {
                    if (Singleton<Bag>.Inst.GetItemCount(33035) > 0)
                    {
                        iBoolCheckItem = true;
                    }
                    else
                    {
                        UIs.AddCenterMessage(Text.Get(610025));
                        return;
                    }
                }
            }
            else
            {
                D.Log("Can't find EUISell.RefreshSecretShop in data");
                return;
            }
        }
        //本月可刷新的次數大於現實刷新次數。
        uint iPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.RefreshSecretShop);
        // The cash check runs before the ticket choice and applies only when no ticket is held,
        // since a held ticket is used instead of cash.
        if (Singleton<Bag>.Inst.GetItemCount(33035) == 0 && !Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, iPrice))
            return;
        //檢查道具。
        string iCheckBoxMessage = string.Empty;
        // A zero price shows text 610024 and keeps the earlier flag; a nonzero price switches to
        // the item whenever one is held. For allowance 3, used 1, price 50 and 2 items held, the
        // item dialog opens.
        if (iPrice == 0)
        {
            iCheckBoxMessage = Text.Get(610024);
        }
        else
        {
            if (Singleton<Bag>.Inst.GetItemCount(33035) > 0)
            {
                iBoolCheckItem = true;
            }
            iCheckBoxMessage = string.Format(Text.Get(610019), iPrice);
        }
        //刷新神秘商店。
        if (iBoolCheckItem)
        {
            // The item dialog's message is formatted with the literal count 1, the single item
            // that RefreshShopByTicket uses.
            UIs.OpenUI<UICheckBox>(Text.Get(610020), string.Format(Text.Get(610021), string.Empty + 1), Text.Get(111), Text.Get(112), string.Empty, (UICheckBox.CheckCallback)RefreshShopByTicket);
        }
        else
        {
            // The price passed here comes back boxed in iParam to RefreshShopByMoney.
            UIs.OpenUI<UICheckBox>(Text.Get(610020), iCheckBoxMessage, Text.Get(111), Text.Get(112), string.Empty, (UICheckBox.CheckCallback)RefreshShopByMoney, iPrice);
        }
    }
    /// <summary>
    /// Item-path callback: it closes the dialog and, only on True, asks the bag to use one item
    /// 33035; False and Cancel only close.
    /// </summary>
    public void RefreshShopByTicket(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                Singleton<Bag>.Inst.SendUseBagItem(33035, 1);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }
    /// <summary>
    /// Cash-path callback: on True it unboxes iParam as uint, so the opener must pass a uint price,
    /// and it sends a consume request for quantity 1.
    /// </summary>
    public void RefreshShopByMoney(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.RefreshSecretShop, 1, (uint)iParam);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }

    public void OnPVPRefreshBtnClicked(GameObject iObj)
    {
        // Unlike the world and expedition refreshes, this path checks cash first and shows no
        // dialog if the check fails.
        uint iPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.ArenaMallReset);
        if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, iPrice))
            return;
        string iCheckBoxMessage = string.Empty;
        // A zero price uses text 610024; otherwise the price is formatted into text 610019.
        if (iPrice == 0)
        {
            iCheckBoxMessage = Text.Get(610024);
        }
        else
        {
            iCheckBoxMessage = string.Format(Text.Get(610019), iPrice);
        }
        UIs.OpenUI<UICheckBox>(Text.Get(610020), iCheckBoxMessage, Text.Get(111), Text.Get(112), string.Empty, (UICheckBox.CheckCallback)PVPRefreshShop, iPrice);
    }

    /// <summary>
    /// Closes the dialog and sends the PVP reset only on True, unboxing the uint price from iParam.
    /// </summary>
    public void PVPRefreshShop(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.ArenaMallReset, 1, (uint)iParam);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }

    /// <summary>
    /// 世界BOSS商店刷新。
    /// </summary>
    /// <param name="iObj"></param>
    public void OnClickRefreshWorldMall(GameObject iObj)
    {
        // There is no cash check here, and the dialog shows the formatted price even when it is 0.
        uint iPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BloodyOctagon_RefreshBAShop);
        string iCheckBoxMessage = string.Format(Text.Get(610019), iPrice);
        UIs.OpenUI<UICheckBox>(Text.Get(610020), iCheckBoxMessage, Text.Get(111), Text.Get(112), string.Empty, (UICheckBox.CheckCallback)CheckBoxReact_RefreshWorldMall, iPrice, string.Empty, false, true);
    }

    /// <summary>
    /// Logs the result and closes the dialog; the consume request goes out only on True, with the
    /// price unboxed as uint.
    /// </summary>
    private void CheckBoxReact_RefreshWorldMall(UICheckBox.ECheckResult iClick, object iParam, bool iExtraCheck)
    {
        D.Log("CheckBoxReact_RefreshWorldMall - 玩家 CheckBox 操作結果：" + iClick);
        UIs.CloseUI<UICheckBox>();

        if (iClick == UICheckBox.ECheckResult.True)
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.BloodyOctagon_RefreshBAShop, 1, (uint)iParam);
        }
    }

    public void OnExpeditionRefreshBtnClicked(GameObject iObj)
    {
        // Same flow as the world shop refresh, using the expedition refresh price.
        uint iPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.RefreshExpeditionShop);
        string iCheckBoxMessage = string.Format(Text.Get(610019), iPrice);
        UIs.OpenUI<UICheckBox>(Text.Get(610020), iCheckBoxMessage, Text.Get(111), Text.Get(112), string.Empty, (UICheckBox.CheckCallback)CheckBoxReact_RefreshExpeditionMall, iPrice, string.Empty, false, true);
    }

    private void CheckBoxReact_RefreshExpeditionMall(UICheckBox.ECheckResult iClick, object iParam, bool iExtraCheck)
    {
        D.Log("CheckBoxReact_RefreshExpeditionMall - 玩家 CheckBox 操作結果：" + iClick);
        UIs.CloseUI<UICheckBox>();

        if (iClick == UICheckBox.ECheckResult.True)
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.RefreshExpeditionShop, 1, (uint)iParam);
    }
    /// <summary>
    /// Each tab handler ignores a click on the tab already shown, then updates the type, tab
    /// colors, countdown group and slots; UpdateGoods resets the scroll through CheckScrollView,
    /// and Update re-checks the page buttons.
    /// </summary>
    public void OnCashBtnClicked(GameObject iObj)
    {
        if (m_NowBtnType == EMallType.Cash)
        {
            return;
        }

        m_NowBtnType = EMallType.Cash;
        UpdateBtnBGAlpha();
        UpdateRefreshLabel();

        m_NowShowMallDataList = Singleton<Mall>.Inst.m_CashStore;
        UpdateGoods();
    }

    public void OnGoldBtnClicked(GameObject iObj)
    {
        if (m_NowBtnType == EMallType.Gold)
        {
            return;
        }

        m_NowBtnType = EMallType.Gold;
        UpdateBtnBGAlpha();
        UpdateRefreshLabel();

        m_NowShowMallDataList = Singleton<Mall>.Inst.m_GoldStore;
        UpdateGoods();
    }

    public void OnSecretBtnClicked(GameObject iObj)
    {
        // The refresh requests go out before the same-tab check, so clicking Secret while it is
        // already shown still requests stock when the red-dot flag is set or the refresh time has
        // passed.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)EFlag.Mall_SecretNavigationRedPoint))
        {
            Singleton<Mall>.Inst.SendRefreshSecretShop(true);
        }
        else if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextRefreshTime)
        {
            Singleton<Mall>.Inst.SendRefreshSecretShop(true);
        }

        if (m_NowBtnType == EMallType.Secret)
        {
            return;
        }
        // Hides the red dot at once; SetUpRedDot sets it from the flag again when
        // RecUpdateSecretShop runs.
        m_SecretMallRedDotObj.SetActive(false);
        m_NowBtnType = EMallType.Secret;
        UpdateBtnBGAlpha();
        UpdateRefreshLabel();

        m_NowShowMallDataList = Singleton<Mall>.Inst.m_SecretStore;
        UpdateGoods();
    }




    public void OnItemClicked(GameObject iObj)
    {
        // m_ShopItemID keys Data.mallData, and m_SecretItemIndex is the 1-based list position that
        // UpdateGoods gives Secret and Expedition slots.
        ushort iItemID = iObj.GetComponent<UIMallItem>().m_ShopItemID;
        int iSecretItem = iObj.GetComponent<UIMallItem>().m_SecretItemIndex;

        bool iIsSellOut = false;
        MallData iMyShopData = Singleton<Data>.Inst.mallData[iItemID];
        // Returns silently when the listed item has no item data.
        if (!Singleton<Data>.Inst.itemData.ContainsKey((ushort)iMyShopData.itemId))
            return;
        ItemData iMyItemData = Singleton<Data>.Inst.itemData[(ushort)iMyShopData.itemId];
        // 判段背包是否已滿
        if (Singleton<Bag>.Inst.IsBagFull())
        {
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }

        // 道具是否超出可堆疊數量
        if (Singleton<Bag>.Inst.GetItemCount((ushort)iMyShopData.itemId) + iMyShopData.itemNum > iMyItemData.stackLimit)
        {
            // Refuses a purchase that would pass the stack limit: holding 95 with a limit of 99, a
            // bundle of 10 gives 105 and is refused.
            UIs.AddCenterMessage(Text.Get(612007));
            return;
        }

        // 道具是否購買過
        if (Singleton<Data>.Inst.mallData.ContainsKey(iItemID))
        {
            if (Singleton<Data>.Inst.mallData[iItemID].limitedType == EMallLimitType.Secret ||
                Singleton<Data>.Inst.mallData[iItemID].limitedType == EMallLimitType.Expedition)
            {
                // Secret and Expedition goods pass the slot's list position along with the data to
                // the sold-out check; other goods pass the data only.
                iIsSellOut = MallUtil.IsGoodsSoldOut(Singleton<Data>.Inst.mallData[iItemID], iSecretItem); // 判斷售出
            }
            else
            {
                iIsSellOut = MallUtil.IsGoodsSoldOut(Singleton<Data>.Inst.mallData[iItemID]); // 判斷售出
            }
            
            if (!iIsSellOut)
            {
                // 公會商城售出判段等級限制
                if (!MallUtil.IsGuildLevelReach(Singleton<Data>.Inst.mallData[iItemID]))
                {
                    // Shows buyLimitLevel in message 516018 when MallUtil.IsGuildLevelReach fails.
                    UIs.AddCenterMessage(string.Format(Text.Get(516018), Singleton<Data>.Inst.mallData[iItemID].buyLimitLevel.ToString()));
                }
                else
                {
                    // Opens the buy window with the mall id and the list position.
                    UIs.OpenUI<UIBuyFrame>(iItemID, iSecretItem);
                }
            }
            else
            {
                UIs.AddCenterMessage(Text.Get(610017));
            }
        }

    }

    public void OnPrePageBtnClicked(GameObject iObj)
    {
        float curValueX = m_ScrollPanel.clipOffset.x;
        // Steps back one view width and clamps at 0: from offset 400 with a 530-wide view, the
        // target is 0.
        if (curValueX - m_ScrollPanel.GetViewSize().x <= 0.0f)
        {
            curValueX = 0.0f;
        }
        else
        {
            curValueX -= m_ScrollPanel.GetViewSize().x;
        }
        // The panel moves to the negated clip offset, hence the factor of -1; the returned
        // SpringPanel's strength is then set to 8.
        SpringPanel.Begin(m_ScrollPanel.gameObject, new Vector3(curValueX * -1, 0.0f, 0.0f), 13.0f).strength = 8.0f;
    }

    public void OnNextPageBtnClicked(GameObject iObj)
    {
        int iMaxCount = 0;

        float curValueX = m_ScrollPanel.clipOffset.x;
        // The column count is the item count divided by 2, rounded up.
        if (m_NowShowMallDataList.Count % 2 == 0)
        {
            iMaxCount = m_NowShowMallDataList.Count / ITEM_COLUMN_NUM;
        }
        else
        {
            iMaxCount = m_NowShowMallDataList.Count / ITEM_COLUMN_NUM + 1;
        }
        // Moves one view width right but stops where the last column's right edge meets the
        // view's. With 9 items (5 columns, 1325 wide) and a 530 view, offset 0 moves to 530, and
        // 530 clamps to 795.
        if (curValueX + m_ScrollPanel.GetViewSize().x >= ((float)ITEM_GAP_X) * iMaxCount - m_ScrollPanel.GetViewSize().x)
        {
            curValueX = ((float)ITEM_GAP_X) * iMaxCount - m_ScrollPanel.GetViewSize().x;
        }
        else
        {
            curValueX += m_ScrollPanel.GetViewSize().x;
        }
        SpringPanel.Begin(m_ScrollPanel.gameObject, new Vector3(curValueX * -1, 0.0f, 0.0f), 13.0f).strength = 8.0f;
    }
    #endregion

    #region '滑動欄事件'
    public void OnScrollViewDragFinished()
    {
        CheckPageBtn();
    }
    #endregion

    #region '每幀檢查'
    /// <summary>
    /// Runs every frame: the page buttons follow the scroll position, and only the countdown for
    /// the store shown is refreshed.
    /// </summary>
    void Update()
    {
        CheckPageBtn();
        if (m_NowBtnType == EMallType.Secret)
        {
            UpdateCountTime();
        }
        if (m_NowBtnType == EMallType.PVP)
        {
            UpdatePVPCountTime();
        }
        if (m_NowBtnType == EMallType.BattleAchievement)
        {
            UpdateWorldMallCountTime();
        }
        if (m_NowBtnType == EMallType.Expedition)
        {
            UpdateExpeditionMallCountTime();
        }
    }

    /// <summary>
    /// Shows zeros once server time passes the refresh time; otherwise it shows the Hours, Minutes
    /// and Seconds components as two digits each. The other three countdowns work the same way on
    /// their own times and labels.
    /// </summary>
    public void UpdateCountTime()
    {
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextRefreshTime)
        {
            m_RefreshTimeLabel.text = string.Format(Text.Get(611061), "00:00:00");
            return;
        }
        TimeSpan iTimeSpan = Singleton<Mall>.Inst.nextRefreshTime - Singleton<Role>.Inst.serverDateTime;
        m_RefreshTimeLabel.text = string.Format(Text.Get(611061), string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds));
    }

    public void UpdatePVPCountTime()
    {
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextPVPRefreshTime)
        {
            m_PVPRefreshTimeLabel.text = string.Format(Text.Get(611061), "00:00:00");
            return;
        }
        TimeSpan iTimeSpan = Singleton<Mall>.Inst.nextPVPRefreshTime - Singleton<Role>.Inst.serverDateTime;
        m_PVPRefreshTimeLabel.text = string.Format(Text.Get(611061), string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds));
    }

    public void UpdateWorldMallCountTime()
    {
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextWorldMallRefreshTime)
        {
            m_WorldMallRefreshTimeLabel.text = string.Format(Text.Get(611061), "00:00:00");
            return;
        }
        TimeSpan iTimeSpan = Singleton<Mall>.Inst.nextWorldMallRefreshTime - Singleton<Role>.Inst.serverDateTime;
        m_WorldMallRefreshTimeLabel.text = string.Format(Text.Get(611061), string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds));
    }

    public void UpdateExpeditionMallCountTime()
    {
        if (Singleton<Role>.Inst.serverDateTime > Singleton<Mall>.Inst.nextExpeditionRefreshTime)
        {
            m_ExpeditionRefreshTimeLabel.text = string.Format(Text.Get(611061), "00:00:00");
            return;
        }
        TimeSpan iTimeSpan = Singleton<Mall>.Inst.nextExpeditionRefreshTime - Singleton<Role>.Inst.serverDateTime;
        m_ExpeditionRefreshTimeLabel.text = string.Format(Text.Get(611061), string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds));
    }
    #endregion
    #endregion

    //==============================================
    #region '視窗功能'
    //==============================================
    /// <summary>
    ///  設置按鈕背景透明度
    /// </summary>
    private void UpdateBtnBGAlpha()
    {
        for (int iLoop = 0; iLoop < m_TabBtnAy.Length; iLoop++)
        {
            // Tab i is highlighted when i equals the type's numeric value minus 1; a type with no
            // matching tab leaves every tab dimmed.
            if (iLoop == (((byte)m_NowBtnType) - 1))
            {
                m_TabBtnAy[iLoop].defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                m_TabBtnAy[iLoop].hover = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                // The highlighted tab's color tween is switched off and its sprite set to opaque
                // white.
                m_TabBtnAy[iLoop].tweenTarget.GetComponent<TweenColor>().enabled = false;
                m_TabBtnAy[iLoop].tweenTarget.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                m_TabLabelAy[iLoop].color = Color.white;
            }
            else
            {
                // The other tabs get transparent backgrounds and a brown label color.
                m_TabBtnAy[iLoop].defaultColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                m_TabBtnAy[iLoop].hover = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                m_TabLabelAy[iLoop].color = new Color32(139, 109, 79, 255);
            }
        }
    }
    /// <summary>
    /// 更新刷新時間標籤。
    /// </summary>
    private void UpdateRefreshLabel()
    {
        // Hides all four countdown groups, then shows only the current type's group; for Secret it
        // also shows how many of item 33035 are held.
        m_CountTimeObj.SetActive(false);
        m_PVPCountTimeObj.SetActive(false);
        m_WorldMallCountTimeObj.SetActive(false);
        m_ExpeditionCountTimeObj.SetActive(false);
        if (m_NowBtnType == EMallType.Secret)
        {
            m_RefreshSpendLabel.text = "x" + Singleton<Bag>.Inst.GetItemCount(33035);
            m_CountTimeObj.SetActive(true);
        }
        if (m_NowBtnType == EMallType.PVP)
        {
            m_PVPCountTimeObj.SetActive(true);
        }
        if (m_NowBtnType == EMallType.BattleAchievement)
        {
            m_WorldMallCountTimeObj.SetActive(true);
        }
        if (m_NowBtnType == EMallType.Expedition)
        {
            m_ExpeditionCountTimeObj.SetActive(true);
        }
    }

    /// <summary>
    /// 檢查 Page 按鈕
    /// </summary>
    private void CheckPageBtn()
    {
        int iMaxCount = 0;

        // Six or fewer items fit on one page, so both page buttons are hidden.
        if (m_NowShowMallDataList.Count <= ITEM_PAGE_NUM)
        {
            m_PrePageBtnObj.SetActive(false);
            m_NextPageBtnObj.SetActive(false);
            return;
        }
        m_PrePageBtnObj.SetActive(true);
        m_NextPageBtnObj.SetActive(true);
        // Previous is hidden at the left edge, and next is hidden once the offset reaches content
        // width minus view width.
        if (m_ScrollPanel.clipOffset.x <= 0.0f)
        {
            m_PrePageBtnObj.SetActive(false);
        }
        if (m_NowShowMallDataList.Count % 2 == 0)
        {
            iMaxCount = m_NowShowMallDataList.Count / ITEM_COLUMN_NUM;
        }
        else
        {
            iMaxCount = m_NowShowMallDataList.Count / ITEM_COLUMN_NUM + 1;
        }
        // With 9 items the content is 5 * 265 = 1325 wide, so a 530 view hides next from offset
        // 795 on.
        if (m_ScrollPanel.clipOffset.x >= ((float)ITEM_GAP_X) * iMaxCount - m_ScrollPanel.GetViewSize().x)
        {
            m_NextPageBtnObj.SetActive(false);
        }
    }

    /// <summary>
    /// 檢查滾動列開關
    /// </summary>
    private void CheckScrollView()
    {
        // Counts the items that pass the buyLimitType 1 VIP check; the level check and the id 0
        // skip from UpdateGoods are not applied here.
        int iItemCnt = 0;
        for (int iItemIdx = 0; iItemIdx < m_NowShowMallDataList.Count; ++iItemIdx)
        {
            if (m_NowShowMallDataList[iItemIdx].buyLimitType == 1)
            {
                if (Singleton<Role>.Inst.roleData.vip < m_NowShowMallDataList[iItemIdx].buyLimitLevel)
                {
                    continue;
                }
            }
            iItemCnt++;
        }

        // Dragging is enabled only when more than six items are counted.
        if (iItemCnt > ITEM_PAGE_NUM)
        {
            m_ItemParent.enabled = true;
        }
        else
        {
            m_ItemParent.enabled = false;
        }
        // Springs the panel back to the first page, so every redraw through UpdateGoods returns
        // the scroll to the start.
        SpringPanel.Begin(m_ScrollPanel.gameObject, Vector3.zero, 13.0f).strength = 8.0f;
    }

    /// <summary>
    /// 更新商品欄位
    /// </summary>
    public void UpdateGoods()
    {
        // Uses two cursors: iGoodsDataIdx walks the list and iGoodsItemIdx walks the slots. A
        // skipped entry decrements the slot index before continuing, so the next entry lands in
        // the same slot.
        int iGoodsDataIdx = 0;
        for (int iGoodsItemIdx = 0; iGoodsItemIdx < m_ItemScriptList.Count; iGoodsItemIdx++)
        {
            if (iGoodsDataIdx < m_NowShowMallDataList.Count)
            {
                // For entries A (VIP 5 required), B and C with a VIP 3 player, slot 0 shows B,
                // slot 1 shows C, and the remaining slots are hidden.
                if (m_NowShowMallDataList[iGoodsDataIdx].buyLimitType == 1)
                {
                    if (Singleton<Role>.Inst.roleData.vip < m_NowShowMallDataList[iGoodsDataIdx].buyLimitLevel)
                    {
                        iGoodsItemIdx--;
                        iGoodsDataIdx++;

                        continue;
                    }
                }
                // buyLimitType 2 compares the player's level instead of VIP.
                if (m_NowShowMallDataList[iGoodsDataIdx].buyLimitType == 2)
                {
                    if (Singleton<Role>.Inst.roleData.level < m_NowShowMallDataList[iGoodsDataIdx].buyLimitLevel)
                    {
                        iGoodsItemIdx--;
                        iGoodsDataIdx++;

                        continue;
                    }
                }
                // Entries with id 0 are skipped the same way as locked ones.
                if (m_NowShowMallDataList[iGoodsDataIdx].id == 0)
                {
                    iGoodsItemIdx--;
                    iGoodsDataIdx++;

                    continue;
                }

                // Secret and Expedition slots get their 1-based position in the full list,
                // counting skipped entries; OnItemClicked passes it back for the sold-out check.
                if (m_NowShowMallDataList[iGoodsDataIdx].limitedType == EMallLimitType.Secret || m_NowShowMallDataList[iGoodsDataIdx].limitedType == EMallLimitType.Expedition)
                {
                    m_ItemScriptList[iGoodsItemIdx].SetItemInfo(m_NowShowMallDataList[iGoodsDataIdx], iGoodsDataIdx + 1);
                }
                else
                {
                    m_ItemScriptList[iGoodsItemIdx].SetItemInfo(m_NowShowMallDataList[iGoodsDataIdx]);
                }
               
                m_ItemScriptList[iGoodsItemIdx].gameObject.SetActive(true);
            }
            else
            {
                // Once the data runs out, each remaining slot is hidden.
                m_ItemScriptList[iGoodsItemIdx].gameObject.SetActive(false);
            }
            // Advances the data cursor after a filled or hidden slot; skipped entries advance it
            // before their continue.
            iGoodsDataIdx++;
        }
        CheckScrollView();
    }

    /// <summary>
    /// 顯示/隱藏 TAB BTN
    /// </summary>
    /// <param name="iIsShow">是否要顯示</param>
    private void UpdateTabBtnGroupDisplay(bool iIsShow)
    {
        // Shows or hides every tab in the array.
        for (int i = 0; i < m_TabBtnAy.Length; i++)
        {
            Extension.SetActive((MonoBehaviour)m_TabBtnAy[i], iIsShow);
        }
    }

    /// <summary>
    /// 顯示/隱藏商城教學按鈕
    /// </summary>
    /// <param name="iIsShow"></param>
    private void UpdateTutorialBtnDisplay(bool iIsShow)
    {
        m_QuestionObj.SetActive(iIsShow);
    }
    public void SetUpRedDot()
    {
        // Mirrors the red-dot flag onto the Secret tab's marker.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)EFlag.Mall_SecretNavigationRedPoint))
        {
            m_SecretMallRedDotObj.SetActive(true);
        }
        else
        {
            m_SecretMallRedDotObj.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// 收到購物相關封包了，更新商品狀態。
    /// </summary>
    public void RecBuyRecordUpdate()
    {
        // Only active slots refresh their purchase state.
        for (int i = 0; i < m_ItemScriptList.Count; ++i)
        {
            if (m_ItemScriptList[i].gameObject.activeSelf)
            {
                m_ItemScriptList[i].UpdateAction();
            }
        }
    }

    public void RecUpdateSecretShop()
    {
        // Each Rec* handler redraws only when its store is the one shown, rereading the list
        // reference chosen when that store was selected.
        if (m_NowBtnType != EMallType.Secret)
            return;

        UpdateGoods();
        UpdateRefreshLabel();
        // The Secret handler also syncs the red dot with its flag again.
        SetUpRedDot();
    }
    public void RecUpdatePVPShop()
    {
        if (m_NowBtnType != EMallType.PVP)
            return;

        UpdateGoods();
        UpdateRefreshLabel();
    }
    public void RecUpdateWorldBossShop()
    {
        if (m_NowBtnType != EMallType.BattleAchievement)
            return;

        UpdateGoods();
        UpdateRefreshLabel();
    }
    public void RecUpdateIExpeditionShop()
    {
        if (m_NowBtnType != EMallType.Expedition)
            return;
        UpdateGoods();
        UpdateRefreshLabel();
    }
}
