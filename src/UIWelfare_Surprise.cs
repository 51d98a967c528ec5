/*
 * Runs a tabbed welfare and reward window. On load it links the feature components held by the
 * Welfare_Surprise singleton and collects nine content pages. On each open it rebuilds the visible
 * tab buttons from server and role data and picks m_CurrentType, which nearly every other method
 * branches on. Tab clicks hide all content objects and show the one for the clicked button name;
 * the total and daily pay and spend pages share two recycled scroll views whose rows are filled
 * through the OnSetData callback. Red dots, banner texts and countdown labels are recomputed from
 * singleton state, and Update polls server time every frame for the energy-claim windows, the
 * money tree, the daily refresh and the seven-day tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UIWelfare_Surprise : UIController
{
    /// <summary>
    /// Iteration count of the tab-building loop in MainPageGroup. Btn_12 is handled inside the
    /// first iteration rather than at its own index, so it sits right after the first-pay tab in
    /// list order.
    /// </summary>
    private const int m_MainPageMax = 12;
    /// <summary>
    /// Number of Tab1..TabN children that UIPageInit collects. UpDateUIPage indexes the resulting
    /// list from 0 to 8, one page per tab kind.
    /// </summary>
    private const int m_PageKindMax = 9;
    /// <summary>
    /// Number of tabs that fit without scrolling. MainPageResetPos enables the tab scroll view only
    /// above this count, and GetScrollViewPos measures how many tabs overflow it.
    /// </summary>
    private const int m_MainPageNum = 6;
    /// <summary>
    /// Loop bound in Text_Explain. Index 0 is skipped, so only Label2 and Label3 are repositioned,
    /// each relative to the label before it.
    /// </summary>
    private const int m_SecPageMax = 3;
    /// <summary>
    /// Number of lucky-bag rewards copied for the first-pay page. They are laid out five per row,
    /// so ten fill exactly two rows.
    /// </summary>
    private const int m_FirstPayItemMax = 10;
    /// <summary>
    /// Energy granted by the noon claim. BtnGetErengy_OnClick allows the claim only while current
    /// physical is at most m_PhysicalMax minus this, 999 - 130 = 869.
    /// </summary>
    private const byte m_NoonGetphysical = 130;
    /// <summary>
    /// Night claim amount; the claim is allowed up to 999 - 70 = 929 physical.
    /// </summary>
    private const byte m_NightGetphysical = 70;
    /// <summary>
    /// Midnight claim amount; same 929 threshold as the night claim.
    /// </summary>
    private const byte m_MidnightGetphysical = 70;
    /// <summary>
    /// Physical cap used only to derive the claim thresholds above. The server request itself
    /// carries just the window code.
    /// </summary>
    private const ushort m_PhysicalMax = 999;
    /// <summary>
    /// Vertical step between stacked tabs: MainPageResetPos puts tab i at y = -80 * i, so the
    /// fourth tab (i = 3) lands at -240.
    /// </summary>
    private const float m_MainPage_X = -80;
    /// <summary>
    /// Row offset shared by the scroll view set-up and ReSetScrollViewPos, which scrolls to row n
    /// by moving 100 * (n - 1) units, e.g. row 3 gives 200.
    /// </summary>
    public const float m_ScrollViewPOS_Y = 100f;
    public GameObject m_SurpriseGiftUI;
    public UILabel m_Lab_SurpriseGift_Title;                       //UI2標題文字

    public GameObject m_MainPage;                                  //公用
    public UIScrollView m_MainPage_ScrollView;
    public GameObject m_MainDragUI;
    public UIPanel m_MainPanel;
    public UIButton m_Btn_Receive;
    public UIItemFrame m_ItemFrame;
    public UIButton m_Btn_Deposit_Daily;
    public UIButton m_Btn_Deposit_Total;
    public GameObject m_SpriteObj;
    public GameObject m_FirstPayObj;
    public GameObject m_TotalPayObj;
    public GameObject m_DailyPayObj;
    public GameObject m_MoneyTreeObj;
    public GameObject m_GrowingUpObj;
    public GameObject m_OnlineRewardObj;
    public GameObject m_PeopleWelfareObj;
    public GameObject m_GetPhysicalObj;
    public GameObject m_SevenDayObj;
    public ParticleSystem m_Particle_Up;
    public ParticleSystem m_Particle_Down;
 
    public UILabel m_Lab_TotalBanner;                              //總累充文字
    public GameObject m_BanTotalTitle1;
    public GameObject m_BanTotalTitle2;
    public GameObject m_BanTotalTitle3;
    public GameObject m_BanDailyTitle1;
    public GameObject m_BanDailyTitle2;
    public GameObject m_BanDailyTitle3;
    public GameObject m_BanGroup;
    public GameObject m_BanDailyTime;                              //日累充時間
    public GameObject m_BanDailyPay;

    public UIButton m_Btn_MainPhysical;                            //MainPhysical;
    public UILabel m_Lab_Physical;
    public UIButton m_Btn_GetPhysical;                             //領取精力Tag
    public UILabel m_Lab_PhysicalMain1;
    public UILabel m_Lab_PhysicalMain2;
    /// <summary>
    /// Red-dot child of the energy tab button, looked up once in the first UpdateUI.
    /// OnTime_GetPhysical and RedDot_GetPhysical toggle it, so they depend on that first UpdateUI
    /// having run.
    /// </summary>
    GameObject m_PhysicalRedDot;

    //==============累積充值 總消費單頁面==============
    public GameObject m_TotalPaySrcollViewObj;
    public UIScrollViewEx m_TotalScrollView;
    public GameObject m_TotalPayTmpObj;
    /// <summary>
    /// Set once InitTotalScrollView has built its rows. OnSetData returns early for every tab type,
    /// daily ones included, until this is true.
    /// </summary>
    bool m_IsTotalPayScrollInit = false;
    //==============每日充值 總消費單頁面==============
    public GameObject m_DailySrcollViewObj;
    public UIScrollViewEx m_DailyScrollView;
    public GameObject m_DailyTmpObj;
    /// <summary>
    /// Set once InitDailyScrollView has built its rows. OnSetData checks it before touching the
    /// daily row list.
    /// </summary>
    bool m_IsDailyAllScrollInit = false;
    //============================
    bool m_IsFirstPay;
    bool m_IsFirstPayInit = false;
    /// <summary>
    /// Guards the one-time set-up block in UpdateUI. ReSetScrollViewPos also does nothing while it
    /// is false.
    /// </summary>
    bool m_IsInit = false;
    /// <summary>
    /// Makes InitDailyScrollView create its rows only once; later calls only resize.
    /// </summary>
    bool m_IsDailyInit = false;
    /// <summary>
    /// Makes InitTotalScrollView create its rows only once; later calls only resize.
    /// </summary>
    bool m_IsTotalInit = false;

    public bool m_IsStrat;
    public bool m_IsBuyFund;
    /// <summary>
    /// Welfare id of the last row whose claim button was pressed. Receive_SystemMessage reads it
    /// back to list that row's rewards in chat.
    /// </summary>
    uint m_WelfareID;
    /// <summary>
    /// Code chosen by BtnGetErengy_OnClick. 1, 2 and 3 are sent to the server for the noon, night
    /// and midnight windows; 4 means the claim would pass the physical cap and 5 means the window
    /// was already claimed, and both only show a message; 0 shows the no-window message.
    /// </summary>
    byte m_Timetype;

    /// <summary>
    /// Max means no tab chosen yet. MainPageGroup then makes the first available tab current, and
    /// the other methods pick pages, banners, red dots and scroll views from this value.
    /// </summary>
    public EMallEventType m_CurrentType;                           //取得目前屬於哪個按鈕
    EMallEvent_SetActive m_TotalPay;                               //相關Object顯示flag
    EMallEvent_SetActive m_TotalSpend;
    EMallEvent_SetActive m_DailyPay;
    EMallEvent_SetActive m_DailySpend;
    
    bool IsTotalPay = false;
    bool IsTotalSpend = false;
    bool IsDailyPay = false;
    bool IsDailySpend = false;

    /// <summary>
    /// Recycled row components of the total scroll view, filled through the ref argument of
    /// InitGetComponent. OnSetData indexes it by the recycled object index, not by the data index.
    /// </summary>
    List<MWelfare_SurpriseData> m_TotalPayScrollViewList = new List<MWelfare_SurpriseData>();
    /// <summary>
    /// Recycled row components of the daily scroll view. They are shared by the daily pay and daily
    /// spend data lists.
    /// </summary>
    List<MWelfare_SurpriseData> m_DailyAllScrollViewList = new List<MWelfare_SurpriseData>();    
    /// <summary>
    /// Visible tab buttons in display order. Index 0 is the fallback tab that GetFirstMainPage
    /// parses, and UpdateColor only restyles buttons held here.
    /// </summary>
    List<GameObject> m_MainPageList = new List<GameObject>();
    List<GameObject> m_MainPageTipList = new List<GameObject>();
    /// <summary>
    /// Content roots Tab1..Tab9. From UpDateUIPage: 0 first pay, 1 total pay/spend, 2 daily
    /// pay/spend, 3 money tree, 4 growth fund, 5 energy, 6 online reward, 7 people welfare, 8 seven
    /// day.
    /// </summary>
    List<GameObject> m_UIPageList = new List<GameObject>();
    /// <summary>
    /// Rewards copied from the first-pay lucky bag. InitItemFrameObj builds one item frame per
    /// entry, and Receive_SystemMessage posts one chat line per entry.
    /// </summary>
    List<RewardData> m_FirstPayItemList = new List<RewardData>();
    /// <summary>
    /// Keeps ParticleSetActive_OnRelease from stacking coroutines; GetScrollViewPos clears it when
    /// the delayed check finishes.
    /// </summary>
    bool m_IsRun = false;
    /// <summary>
    /// Baseline for the tab scroll check: the drag root's local y minus the panel clip offset y,
    /// captured once on first UpdateUI.
    /// </summary>
    float m_StartPos;
    /// <summary>
    /// Height of one tab, taken from the first tab's background sprite. It is used as the per-tab
    /// step when judging how far the tab list has scrolled.
    /// </summary>
    int m_MainPageObj_Y;
    public UITexture m_Drawcard_FirstPay;
    public UITexture m_Drawcard_Total;
    public UITexture m_Drawcard_Daily;
    public UITexture m_Drawcard_MoneyTree;
    public UITexture m_Drawcard_GrowUp;
    public UITexture m_Drawcard_GetPhysical;
    UITexture m_TextureTip;

    /// <summary>
    /// Set after the daily refresh in Update has run. From then on that refresh no longer fires,
    /// and UpDateUIPage skips its banner and scroll re-initialisation for the list pages.
    /// </summary>
    bool m_IsReset = false;
    /// <summary>
    /// Minute of a banner end time as a two-digit string, e.g. 5 becomes "05", rebuilt every frame
    /// in Update.
    /// </summary>
    string m_TimeMin;

    public GameObject m_SevenDayEnterButton;
    public GameObject m_SevenDayRedDot;

    /// <summary>
    /// Must run before any tab logic. It hands the child feature components to the shared
    /// singleton, which other methods then reach through it, and sets the current type to Max so
    /// the next MainPageGroup chooses a tab. UIPageInit fills m_UIPageList, which MainPageGroup
    /// indexes directly.
    /// </summary>
    protected override void OnLoadComplete()
    {
        m_UIPageList.Clear();
        m_FirstPayItemList.Clear();
        Singleton<Welfare_Surprise>.Inst.m_MoneyTree = m_MoneyTreeObj.GetComponent<MMoneyTree>();
        Singleton<Welfare_Surprise>.Inst.m_Growing_Fund = m_GrowingUpObj.GetComponent<MGrowing_Fund>();
        Singleton<Welfare_Surprise>.Inst.m_OnlineReward = m_OnlineRewardObj.GetComponent<MOnlineReward>();
        Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare = m_PeopleWelfareObj.GetComponent<MPeopleWelfare>();
        Singleton<Welfare_Surprise>.Inst.m_SevenDay = m_SevenDayObj.GetComponent<MSevenDay>();
        m_IsStrat = Singleton<Welfare_Surprise>.Inst.m_MoneyTree.m_IsStrat;
        m_CurrentType = EMallEventType.Max;
        ReadMallEventData();
        UIPageInit();
    }

    /// <summary>
    /// Switches rendering to the UI 3D setting, then refreshes everything through UpdateUI. A
    /// character flagged by m_Is24Lv who is exactly level 25 is sent straight to the growth fund
    /// tab; OpenFund clears the flag so this happens once.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);
        base.OnOpenUI(callByPrevius, paramList);
        UpdateUI();

        if (Singleton<Welfare_Surprise>.Inst.m_Is24Lv == true)
        {
            if (Singleton<Role>.Inst.roleData.level == 25)
            {
                OpenFund();
            }
        }
    }

    #region Initial
    /// <summary>
    /// Full refresh: replays pending server welfare entries, rebuilds the tab list, performs
    /// one-time set-up on first use, then updates the first-pay label, scroll views, banner, the
    /// current feature page and all red dots.
    /// </summary>
    public void UpdateUI()
    {
        //===Banner 倒數時間
        if (Singleton<Welfare_Surprise>.Inst.m_IsHaveNewList == true)
        {
            // Each server entry is pushed through WelfareSurpriseID_OnChange before the banner
            // time is recomputed. The flag is cleared afterwards so the same list is applied only
            // once.
            for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Count; i++)
            {
                Singleton<Welfare_Surprise>.Inst.WelfareSurpriseID_OnChange(Singleton<Welfare_Surprise>.Inst.m_WelfareServerList[i]);
            }
            Singleton<Welfare_Surprise>.Inst.GetTotalBannerTime();
            Singleton<Welfare_Surprise>.Inst.m_IsHaveNewList = false;
        }
        //===頁籤
        MainPageGroup();
        if (m_IsInit == false)
        {
            TextureManager.Load("BG_8006", m_Drawcard_Total, ResourceManagement.ResAllocKind.OnDemand);
            m_PhysicalRedDot = m_Btn_MainPhysical.FindChild("Animation/Sprite_ChatTip").gameObject;

            // Captures the scroll baseline before any dragging, so GetScrollViewPos can measure
            // movement relative to the resting position.
            m_StartPos = m_MainDragUI.transform.localPosition.y - m_MainPanel.clipOffset.y;
            m_MainPageObj_Y = m_MainPageList[0].FindChild("Animation/Background").GetComponent<UISprite>().height;
            m_TotalPay = EMallEvent_SetActive.NotRight;
            m_TotalSpend = EMallEvent_SetActive.NotRight;
            m_DailyPay = EMallEvent_SetActive.NotRight;
            m_DailySpend = EMallEvent_SetActive.NotRight;
            m_Btn_MainPhysical.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(611009);
            m_Lab_SurpriseGift_Title.text = Text.Get(611001);
            m_Lab_PhysicalMain2.text = Text.Get(611057);
            m_Btn_GetPhysical.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(113);
            m_GetPhysicalObj.FindChild("Label1").GetComponent<UILabel>().text = Text.Get(611166);
            m_GetPhysicalObj.FindChild("Label2").GetComponent<UILabel>().text = Text.Get(611187);
            m_GetPhysicalObj.FindChild("Label3").GetComponent<UILabel>().text = Text.Get(611169);
            m_GetPhysicalObj.FindChild("Label4").GetComponent<UILabel>().text = Text.Get(611167);
            m_GetPhysicalObj.FindChild("Label5").GetComponent<UILabel>().text = Text.Get(611188);
            m_GetPhysicalObj.FindChild("Label6").GetComponent<UILabel>().text = Text.Get(611169);
            m_GetPhysicalObj.FindChild("Label7").GetComponent<UILabel>().text = Text.Get(611168);
            m_GetPhysicalObj.FindChild("Label8").GetComponent<UILabel>().text = Text.Get(611188);
            m_GetPhysicalObj.FindChild("Label9").GetComponent<UILabel>().text = Text.Get(611169);
            m_GetPhysicalObj.FindChild("Label10").GetComponent<UILabel>().text = Text.Get(611057);
            m_Lab_PhysicalMain1.text = Text.Get(611164);
            m_Lab_PhysicalMain2.text = Text.Get(611165);
            // Both init calls overwrite m_CurrentType, to TotalPay and then DailyPay, as a side
            // effect. UpdateCurrentType then re-derives the real current tab from the first
            // button's name.
            InitTotalScrollView();
            InitDailyScrollView();
            UpdateCurrentType();
            GameObject obj;
            // Highlights the first visible tab, which after UpdateCurrentType is the current one.
            obj = m_MainPageList[0].gameObject;
            UpdateColor(obj);
            m_IsInit = true;
        }

        // Once the first-deposit flag is set, the claim button shows the claim text in the receive
        // colour; otherwise it shows the deposit prompt text.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (uint)RoleDatabaseFlagS.FirstDeposit) == true)
        {
            m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(113);
            m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().color = Singleton<Welfare_Surprise>.Inst.m_ReceiveColor;
        }
        else
        {
            m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(611011);
        }

        UpdateScrollView();
        Banner_OnChanege();

        // Pages that hold their own state are refreshed here, since the generic steps above only
        // cover banners and list pages.
        if (m_CurrentType == EMallEventType.PeopleWelfare)
        {
            Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.FundBuyCount();
        }
        else if (m_CurrentType == EMallEventType.Growup || m_CurrentType == EMallEventType.GrowupEX)
        {
            Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.SetItemFrame();
        }		
		else if (m_CurrentType == EMallEventType.MoneyTree)
        {
            Singleton<Welfare_Surprise>.Inst.m_MoneyTree.GetPayValue();
        }

        RedTip_SetActive();
    }

    /// <summary>
    /// Fill callback passed to both scroll views. iDataIndex is the data row and iObjIndex the
    /// recycled row object. A data index at or past the current list's count hides the row, e.g.
    /// with 3 entries, index 5 is hidden. The total views use m_TotalPayScrollViewList and the
    /// daily views use m_DailyAllScrollViewList.
    /// </summary>
    public void OnSetData(int iDataIndex, int iObjIndex)
    {
        if (m_IsTotalPayScrollInit == false)
        {
            return;
        }
        if (m_CurrentType == EMallEventType.TotalPay)
        {
            if (iDataIndex < Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count)
            {
                m_TotalPayScrollViewList[iObjIndex].SetData(Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList[iDataIndex], iDataIndex);
                m_TotalPayScrollViewList[iObjIndex].gameObject.SetActive(true);
            }
            else
            {
                m_TotalPayScrollViewList[iObjIndex].gameObject.SetActive(false);
            }
        }

        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            if (iDataIndex < Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Count)
            {
                m_TotalPayScrollViewList[iObjIndex].SetData(Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList[iDataIndex], iDataIndex);
                m_TotalPayScrollViewList[iObjIndex].gameObject.SetActive(true);
            }
            else
            {
                m_TotalPayScrollViewList[iObjIndex].gameObject.SetActive(false);
            }
        }
        else
        {
            // Any type other than the two total types lands here, but only DailyPay and DailySpend
            // fill rows; other types change nothing.
            if (m_IsDailyAllScrollInit == false)
            {
                return;
            }
            if (m_CurrentType == EMallEventType.DailyPay)
            {
                if (iDataIndex < Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count)
                {
                    m_DailyAllScrollViewList[iObjIndex].SetData(Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList[iDataIndex], iDataIndex);
                    m_DailyAllScrollViewList[iObjIndex].gameObject.SetActive(true);
                }
                else
                {
                    m_DailyAllScrollViewList[iObjIndex].gameObject.SetActive(false);
                }
            }
            else if (m_CurrentType == EMallEventType.DailySpend)
            {
                if (iDataIndex < Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Count)
                {
                    m_DailyAllScrollViewList[iObjIndex].SetData(Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList[iDataIndex], iDataIndex);
                    m_DailyAllScrollViewList[iObjIndex].gameObject.SetActive(true);
                }
                else
                {
                    m_DailyAllScrollViewList[iObjIndex].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Sets the current type from the first tab's name. This relies on the number after the
    /// underscore equalling the enum value, as NowType and GetFirstMainPage also assume. A number
    /// that matches no listed case leaves m_CurrentType unchanged.
    /// </summary>
    void UpdateCurrentType()
    {
        string[] tmpName = m_MainPageList[0].gameObject.name.Split('_');
        if (tmpName.Length < 1)
        {
            return;
        }

        // Expects names shaped like Btn_<n>; int.Parse throws if the text after the underscore is
        // not a number.
        int index = int.Parse(tmpName[1]);
        if (index == (int)EMallEventType.FirstPay)
        {
            m_CurrentType = EMallEventType.FirstPay;
        }
        else if (index == (int)EMallEventType.TotalPay)
        {
            m_CurrentType = EMallEventType.TotalPay;
        }
        else if (index == (int)EMallEventType.TotalSpend)
        {
            m_CurrentType = EMallEventType.TotalSpend;
        }
        else if (index == (int)EMallEventType.DailyPay)
        {
            m_CurrentType = EMallEventType.DailyPay;
        }
        else if (index == (int)EMallEventType.DailySpend)
        {
            m_CurrentType = EMallEventType.DailySpend;
        }
        else if (index == (int)EMallEventType.MoneyTree)
        {
            m_CurrentType = EMallEventType.MoneyTree;
        }
        else if (index == (int)EMallEventType.Growup)
        {
            m_CurrentType = EMallEventType.Growup;
        }
        else if (index == (int)EMallEventType.OnLineReward)
        {
            m_CurrentType = EMallEventType.OnLineReward;
        }
        else if (index == (int)EMallEventType.PeopleWelfare)
        {
            m_CurrentType = EMallEventType.PeopleWelfare;
        }
        else if (index == (int)EMallEventType.GetPhysical)
        {
            m_CurrentType = EMallEventType.GetPhysical;
        }
        else if (index == (int)EMallEventType.SevenDay)
        {
            m_CurrentType = EMallEventType.SevenDay;
        }
    }

    /// <summary>
    /// Resizes the scroll view that serves the current list type to that list's entry count. For
    /// every non-list tab both scroll views are hidden.
    /// </summary>
    public void UpdateScrollView()
    {
        if (m_CurrentType == EMallEventType.TotalPay)
        {
            m_TotalScrollView.WelfareInit(
                Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count);
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            m_TotalScrollView.WelfareInit(
                Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Count);
        }
        else if (m_CurrentType == EMallEventType.DailyPay)
        {
            m_DailyScrollView.WelfareInit(
                Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count);
        }
        else if (m_CurrentType == EMallEventType.DailySpend)
        {
            m_DailyScrollView.WelfareInit(
                Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Count);
        }
        else
        {
            m_TotalScrollView.SetActive(false);
            m_DailyScrollView.SetActive(false);
        }
    }
    #endregion

    #region
    /// <summary>
    /// On the first call it builds the daily rows from m_DailyTmpObj, wires OnSetData as their fill
    /// callback, initialises each row and hides the view. It also sets m_CurrentType to DailyPay,
    /// which callers must restore if another tab is current. Every call then resizes the view with
    /// RsInit.
    /// </summary>
    void InitDailyScrollView()
    {
        if (m_IsDailyInit == false)
        {
            m_CurrentType = EMallEventType.DailyPay;
            m_DailyScrollView.InitGetComponent<MWelfare_SurpriseData>(1, 7, new Vector2(0, m_ScrollViewPOS_Y), new Vector3(0, -55, 0),
            Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count,
            m_DailyTmpObj.transform, OnSetData,
            ref m_DailyAllScrollViewList, null);

            // Each row component is initialised once here, right after creation, before OnSetData
            // can hand it data.
            for (int i = 0; i < m_DailyAllScrollViewList.Count; i++)
            {
                m_DailyAllScrollViewList[i].Init();
            }

            // The view stays hidden until a daily tab is shown by UpDateUIPage or
            // MainPage_OnClick.
            m_DailyScrollView.SetActive(false);
            m_IsDailyAllScrollInit = true;
            m_IsDailyInit = true;
        }
        m_DailyScrollView.RsInit(Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count);
    }

    /// <summary>
    /// Total-list counterpart of InitDailyScrollView. It builds rows from m_TotalPayTmpObj, marks
    /// m_IsTotalPayScrollInit so OnSetData starts filling, and resizes with the total pay count on
    /// every call.
    /// </summary>
    void InitTotalScrollView()
    {
        if (m_IsTotalInit == false)
        {
            //必須要首先點此Tag 再點下面兩個Title其中一個時才會正常顯示；
            //不知為何日、累充 與 總消費單頁面的ScrollView 無法獨立；
            m_CurrentType = EMallEventType.TotalPay;   
            //初始化ScrollView
            m_TotalScrollView.InitGetComponent<MWelfare_SurpriseData>(1, 7, new Vector2(0, m_ScrollViewPOS_Y), new Vector3(0, -55, 0),
            Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count,
            m_TotalPayTmpObj.transform, OnSetData,
            ref m_TotalPayScrollViewList, null);

            for (int i = 0; i < m_TotalPayScrollViewList.Count; i++)
            {
                m_TotalPayScrollViewList[i].Init();
            }
            
            m_TotalScrollView.SetActive(false);
            m_IsTotalPayScrollInit = true;
            m_IsTotalInit = true;
        }
        m_TotalScrollView.RsInit(Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count);
    }
    #endregion
    
    #region
    /// <summary>
    ///初始化 首儲有禮 頁面
    /// </summary>
    void InitItemFrameObj()
    {
        if (m_IsFirstPayInit == false)
        {
            Text_Explain();
            TextureManager.Load("BG_8015", m_Drawcard_FirstPay, ResourceManagement.ResAllocKind.OnDemand);
            m_FirstPayObj.SetActive(true);
            if (m_CurrentType == EMallEventType.Max)
            {
                m_CurrentType = EMallEventType.FirstPay;
            }

            UIFrame tmpUIFrame = UIs.GetUI<UIFrame>();
            GameObject tmpItemFrameObj = tmpUIFrame.GetItemFrameObj(true, false, false, false, false, false, false, false);
            tmpItemFrameObj.transform.parent = m_FirstPayObj.transform;
            tmpItemFrameObj.transform.localScale = new Vector3(1, 1, 1);
            tmpItemFrameObj.transform.localPosition = new Vector3(445f, 6.4f, 0);
            tmpItemFrameObj.SetActive(true);
            m_ItemFrame = tmpItemFrameObj.GetComponent<UIItemFrame>();
            m_ItemFrame.SetActive(false);
            LuckyBagData tmpData;
            // If the lucky bag id is not in the data table, the reward list stays empty and no
            // frames are cloned.
            if (Singleton<Data>.Inst.luckyBagData.TryGetValue(
                Singleton<Welfare_Surprise>.Inst.m_FirstPayData.welfaredata[0].Item_ID, out tmpData))
            {
                // Reads exactly the first ten rewards, so the bag must hold at least that many
                // entries.
                for (int i = 0; i < m_FirstPayItemMax; i++)                {
                    m_FirstPayItemList.Add(tmpData.rewards[i]);
                }
            }
            for (int i = 0; i < m_FirstPayItemList.Count; i++)
            {
                GameObject tmpObj;
                tmpObj =
                    UnityEngine.Object.Instantiate(m_ItemFrame.gameObject) as
                    GameObject;
                tmpObj.transform.parent = m_FirstPayObj.FindChild("Object").transform;
                tmpObj.transform.localScale = new Vector3(1, 1, 1);
                // Two rows of five: x = -175 + 87 * column, with y 42 for the top row and -45 for
                // the bottom. For example i = 7 gives column 2, so x = -1 and y = -45.
                if (i < 5)
                {
                    tmpObj.transform.localPosition = new Vector3(-175 + 87f * i, 42f, 0);
                }
                else
                {
                    tmpObj.transform.localPosition = new Vector3(-175 + 87f * (i - 5), -45f, 0);
                }
                tmpObj.name = "ItemFrame" + i;
                tmpObj.SetActive(true);                   
                // m_ItemFrame ends up pointing at the last cloned frame, not the hidden template.
                m_ItemFrame = tmpObj.GetComponent<UIItemFrame>();
                m_ItemFrame.SetSurprise_FisrtPay(m_FirstPayItemList[i]);
            }
            m_Btn_Receive.SetActive(true);
            if (Singleton<Welfare_Surprise>.Inst.IsFirstPayFlag() == true)
            {
                m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(113);
            }
            else
            {
                m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(611011);
            }
            m_IsFirstPayInit = true;
        }
    }

    /// <summary>
    /// Checks the noon, night and midnight windows in that order, and the first window whose
    /// red-dot test passes decides the code. Example: at noon with 900 physical, 900 &gt; 869 gives
    /// code 4 and only a message; at night with 900 physical, 900 ≤ 929 gives code 2 and the
    /// request is sent.
    /// </summary>
    public void BtnGetErengy_OnClick()
    {
        if (Singleton<Welfare_Surprise>.Inst.PhysicalRedDot_Noon() == true)
        {
            if (Singleton<Welfare_Surprise>.Inst.physicalFlag_Noon() == true)
            {
                m_Timetype = 5;
            }
            else
            {
                if (Singleton<Role>.Inst.roleData.physical <= m_PhysicalMax - m_NoonGetphysical)
                {
                    m_Timetype = 1;
                }
                else
                {
                    m_Timetype = 4;
                }
            }
        }
        else if (Singleton<Welfare_Surprise>.Inst.PhysicalRedDot_Night() == true)
        {
            if (Singleton<Welfare_Surprise>.Inst.physicalFlag_Night() == true)
            {
                m_Timetype = 5;
            }
            else
            {
                if (Singleton<Role>.Inst.roleData.physical <= m_PhysicalMax - m_NightGetphysical)
                {
                    m_Timetype = 2;
                }
                else
                {
                    m_Timetype = 4;
                }
            }
        }
        else if (Singleton<Welfare_Surprise>.Inst.PhysicalRedDot_MidNight() == true)
        {
            if (Singleton<Welfare_Surprise>.Inst.physicalFlag_MidNight() == true)
            {
                m_Timetype = 5;
            }
            else
            {
                if (Singleton<Role>.Inst.roleData.physical <= m_PhysicalMax - m_MidnightGetphysical)
                {
                    m_Timetype = 3;
                }
                else
                {
                    m_Timetype = 4;
                }
            }
        }

        // Only codes 1 to 3 reach the server, as a single byte in the WELFARE GetPhysical command.
        if (m_Timetype > 0 && m_Timetype < 4)
        {
            Packet tmpPacket = Packet.GetTemp();
            tmpPacket.Add(m_Timetype);
            ClientSocket.Send((byte)CommandType.WELFARE, (byte)WelfareCommand.GetPhysical, tmpPacket,
                                        true, true);
        }
        else if (m_Timetype == 0)
        {
            UIs.AddCenterMessage(Text.Get(611058), false);
        }
        else if (m_Timetype == 4)
        {
            UIs.AddCenterMessage(Text.Get(611059), false);
        }
        else if (m_Timetype == 5)
        {
            UIs.AddCenterMessage(Text.Get(611060), false);
        }
    }
    #endregion

    #region UIPage
    /// <summary>
    /// 初始化UI 共X项资料分页
    /// </summary>
    public void UIPageInit()
    {
        m_UIPageList.Clear();
        for (int i = 0; i < m_PageKindMax; i++)
        {
            GameObject tmpObj =
                m_SurpriseGiftUI.FindChild("Tab" + (i + 1)).gameObject;
            m_UIPageList.Add(tmpObj);
        }
    }

    /// <summary>
    /// Walks the tab slots in order, showing and appending each tab whose feature is available, so
    /// list order is display order. The first appended tab becomes current while the type is Max.
    /// If the current tab's feature has gone away it falls back through GetFirstMainPage, which
    /// reads index 0. The branches that check for an empty list reset the type to Max instead,
    /// because that read needs an entry.
    /// </summary>
    public void MainPageGroup()
    {
        m_MainPageList.Clear();
        GameObject tmpObj;
        //初始化每个页签
        for (int i = 0; i < m_MainPageMax; i++)
        {
            if (i == 0)
            {
                // The first-pay tab disappears once its award flag is set; otherwise it is
                // labelled, added and its page is built, which happens only once.
                tmpObj = m_MainDragUI.FindChild("Btn_" + (i + 1)).gameObject;
                if (Singleton<Welfare_Surprise>.Inst.IsFirstPayAwardFlag() == true)
                {
                    tmpObj.SetActive(false);
                }
                else
                {                    
                    // Slot i uses text id 611002 + i, so slot 3 uses 611005.
                    tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));
                    m_MainPageList.Add(tmpObj);
                    InitItemFrameObj();
                    tmpObj.SetActive(true);
                }
                // Handled in the first iteration so the seven-day tab follows first pay in the
                // list and is positioned right after it.
                tmpObj = m_MainDragUI.FindChild("Btn_12").gameObject;
                if (Singleton<SevenDayManager>.Inst.IsProcessing())
                {
                    tmpObj.SetActive(true);
                    m_MainPageList.Add(tmpObj);
                    if (m_CurrentType == EMallEventType.Max)
                    {
                        m_CurrentType = EMallEventType.SevenDay;
                    }
                }
                else
                {
                    tmpObj.SetActive(false);
                }
            }
            else if (i == 1)
            {                
                tmpObj = m_MainDragUI.FindChild("Btn_2").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));
                // The total pay tab needs a non-empty list and its server switch. Total pay and
                // total spend share Object1 of page 1, so the later total spend slot decides its
                // final visibility here; UpDateUIPage switches it on again when a total tab is
                // current.
                if (Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count > 0)
                {
                    if (Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(4) == true)
                    {
                        m_MainPageList.Add(tmpObj);
                        tmpObj.SetActive(true);
                        m_UIPageList[1].FindChild("Object1").gameObject.SetActive(true);
                        if (m_CurrentType == EMallEventType.Max)
                        {
                            m_CurrentType = EMallEventType.TotalPay;
                        }
                    }
                    else
                    {
                        if (m_CurrentType == EMallEventType.TotalPay)
                        {
                            // With no tab added yet there is nothing to fall back to, so the type
                            // returns to Max and a later slot can claim it.
                            if (m_MainPageList.Count == 0)
                            {
                                m_CurrentType = EMallEventType.Max;
                                tmpObj.SetActive(false);
                            }
                            else
                            {
                                GetFirstMainPage();
                            }
                        }
                        tmpObj.SetActive(false);
                        m_UIPageList[1].FindChild("Object1").gameObject.SetActive(false);
                        
                    }
                }
                else
                {
                    if (m_CurrentType == EMallEventType.TotalPay)
                    {
                        GetFirstMainPage();
                    }
                    tmpObj.SetActive(false);
                    m_UIPageList[1].FindChild("Object1").gameObject.SetActive(false);
                }
            }
            else if (i == 2)//取得总消费版头
            {
                // Same rule as the total pay slot, applied to the total spend list and its own
                // server switch.
                tmpObj = m_MainDragUI.FindChild("Btn_3").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));
                if (Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Count > 0)  
                {
                    if (Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(5) == true)
                    {
                        m_MainPageList.Add(tmpObj);
                        m_UIPageList[1].FindChild("Object1").gameObject.SetActive(true);
                        tmpObj.SetActive(true);
                        if (m_CurrentType == EMallEventType.Max)
                        {
                            m_CurrentType = EMallEventType.TotalSpend;
                        }
                    }
                    else
                    {
                        if (m_CurrentType == EMallEventType.TotalSpend)
                        {
                            if (m_MainPageList.Count == 0)
                            {
                                m_CurrentType = EMallEventType.Max;
                                tmpObj.SetActive(false);
                            }
                            else
                            {
                                GetFirstMainPage();
                            }
                        }
                        tmpObj.SetActive(false);
                        m_UIPageList[1].FindChild("Object1").gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_CurrentType == EMallEventType.TotalSpend)
                    {
                        GetFirstMainPage();
                    }
                    tmpObj.SetActive(false);
                    m_UIPageList[1].FindChild("Object1").gameObject.SetActive(false);
                }
            }
            else if (i == 3)//取得每日充值版头
            {
                // Same rule for daily pay. Daily pay and daily spend share Object1 of page 2, so
                // the daily spend slot that follows decides its final state.
                tmpObj = m_MainDragUI.FindChild("Btn_4").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));
                if (Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count > 0)
                {
                    if (Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(2) == true)
                    {
                        m_MainPageList.Add(tmpObj);
                        m_UIPageList[2].FindChild("Object1").gameObject.SetActive(true);
                        tmpObj.SetActive(true);
                        if (m_CurrentType == EMallEventType.Max)
                        {
                            m_CurrentType = EMallEventType.DailyPay;
                        }
                    }
                    else
                    {
                        if (m_CurrentType == EMallEventType.DailyPay)
                        {
                            if (m_MainPageList.Count == 0)
                            {
                                m_CurrentType = EMallEventType.Max;
                                tmpObj.SetActive(false);
                            }
                            else
                            {
                                GetFirstMainPage();
                            }
                        }
                        tmpObj.SetActive(false);
                        m_UIPageList[2].FindChild("Object1").gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_CurrentType == EMallEventType.DailyPay)
                    {
                        GetFirstMainPage();
                    }
                    tmpObj.SetActive(false);
                    m_UIPageList[2].FindChild("Object1").gameObject.SetActive(false);
                }
            }
            else if (i == 4)//取得每日消费版头
            {
                // Same rule for daily spend, the last of the four list slots.
                tmpObj = m_MainDragUI.FindChild("Btn_5").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));
                if (Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Count > 0)
                {
                    if (Singleton<Welfare_Surprise>.Inst.WelfareS_IsOpen(3) == true)
                    {
                        m_MainPageList.Add(tmpObj);
                        m_UIPageList[2].FindChild("Object1").gameObject.SetActive(true);
                        tmpObj.SetActive(true);
                        if (m_CurrentType == EMallEventType.Max)
                        {
                            m_CurrentType = EMallEventType.DailySpend;
                        }
                    }
                    else
                    {
                        if (m_CurrentType == EMallEventType.DailySpend)
                        {
                            if (m_MainPageList.Count == 0)
                            {
                                m_CurrentType = EMallEventType.Max;
                                tmpObj.SetActive(false);
                            }
                            else
                            {
                                GetFirstMainPage();
                            }
                        }
                        tmpObj.SetActive(false);
                        m_UIPageList[2].FindChild("Object1").gameObject.SetActive(false);
                        
                    }
                }
                else
                {
                    if (m_CurrentType == EMallEventType.DailySpend)
                    {
                        GetFirstMainPage();
                    }
                    tmpObj.SetActive(false);
                    m_UIPageList[2].FindChild("Object1").gameObject.SetActive(false);
                }
            }
            else if (i == 5)//搖錢樹
            {
                tmpObj = m_MainDragUI.FindChild("Btn_6").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));

                // The money tree tab is shown only while server time lies in [start, end): it
                // appears at the start second and is hidden from the end second on.
                if (Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen == true)
                {
                    if (Singleton<Role>.Inst.serverDateTime >= Singleton<Welfare_Surprise>.Inst.m_MoneyTreeStartTime &&
                        Singleton<Role>.Inst.serverDateTime < Singleton<Welfare_Surprise>.Inst.m_MoneyTreeEndTime)
                    {
                        tmpObj.SetActive(true);
                        m_MainPageList.Add(tmpObj);
                        if (m_CurrentType == EMallEventType.Max)
                        {
                            m_UIPageList[3].SetActive(false);
                            m_CurrentType = EMallEventType.MoneyTree;
                            Singleton<Welfare_Surprise>.Inst.m_MoneyTree.SetInitMoneyTree();
                        }
                        D.Log(" 搖錢樹 = true ");
                    }
                    else
                    {
                        D.Log(" 搖錢樹 = 不在時間內 ");
                        tmpObj.SetActive(false);
                        m_UIPageList[3].SetActive(false);
                        if (m_CurrentType == EMallEventType.MoneyTree)
                        {
                            GetFirstMainPage();
                        }
                    }
                }
                else if (!Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen || 
                    Singleton<Role>.Inst.serverDateTime < Singleton<Welfare_Surprise>.Inst.m_MoneyTreeStartTime && 
                    Singleton<Role>.Inst.serverDateTime > Singleton<Welfare_Surprise>.Inst.m_MoneyTreeEndTime)
                {
                    D.Log(" 搖錢樹 = false ");
                    if (m_CurrentType == EMallEventType.MoneyTree)
                    {
                        D.Log(" m_CurrentType = " + m_CurrentType + "刷新GetFirstMainPage();");
                        m_CurrentType = EMallEventType.Max;
                        GetFirstMainPage();
                    }
                    
                    tmpObj.SetActive(false);
                    m_MoneyTreeObj.FindChild("GUI").gameObject.SetActive(false);
                    m_MoneyTreeObj.FindChild("tree").gameObject.SetActive(false);
                }
            }
            else if (i == 6)//取得成長基金菜單叉叉
            {
                // The growth fund tab is always listed. When it becomes the default, the fund
                // component is told to show the standard fund and is refreshed at once, because no
                // click will trigger that refresh.
                tmpObj = m_MainDragUI.FindChild("Btn_7").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get((uint)(611002 + i));

                tmpObj.SetActive(true);
                m_MainPageList.Add(tmpObj);
                if (m_CurrentType == EMallEventType.Max)
                {
                    m_CurrentType = EMallEventType.Growup;
                    Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.m_CurrentType = EMallEventType.Growup;
                    Banner_OnChanege();
                    Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.SetItemFrame();
                    Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.UpDateUI();
                }
            }
            else if (i == 7)//取得成長基金  終極版
            {
                tmpObj = m_MainDragUI.FindChild("Btn_8").gameObject;
                // The advanced fund tab is listed only while the primary-data flag is set, with
                // its own text id.
                if (Singleton<Welfare_Surprise>.Inst.IsPrimaryDataFlag() == true)
                {
                    tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(611010);
                    tmpObj.SetActive(true);
                    m_MainPageList.Add(tmpObj);
                    if (m_CurrentType == EMallEventType.Max)
                    {
                        m_CurrentType = EMallEventType.GrowupEX;
                    }
                }
                else
                {
                    tmpObj.SetActive(false);
                }
            }
            else if (i == 8)//取得惊喜服务器菜单
            {
                tmpObj = m_MainDragUI.FindChild("Btn_9").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(611152);

                // The online reward tab needs the role flag and a non-empty reward list, and is
                // listed only after the event has started and before it has ended. A current
                // online tab falls back when the event ends.
                if (Singleton<Role>.Inst.m_IsOnlineReward == false || 
                    Singleton<Welfare_Surprise>.Inst.m_OnlineWelfareList.Count == 0 ||
                    Singleton<Welfare_Surprise>.Inst.m_OnlineWelfareList == null)
                {
                    tmpObj.SetActive(false);
                }
                else
                {
                    if (Singleton<Welfare_Surprise>.Inst.IsOnlineReward_End() == true)
                    {
                        tmpObj.SetActive(false);
                        if (m_CurrentType == EMallEventType.OnLineReward)
                        {
                            GetFirstMainPage();
                        }
                    }
                    else if (Singleton<Welfare_Surprise>.Inst.IsOnlineReward_Start() == true)
                    {
                        m_MainPageList.Add(tmpObj);
                        tmpObj.SetActive(true);
                        if (m_CurrentType == EMallEventType.Max)
                        {
                            m_CurrentType = EMallEventType.OnLineReward;
                            Singleton<Welfare_Surprise>.Inst.m_OnlineReward.SetItemFrame();
                            Singleton<Welfare_Surprise>.Inst.m_OnlineReward.Check_Time();
                        }
                    }
                    else
                    {
                        tmpObj.SetActive(false);
                    }
                }
            }
            else if (i == 9)//全民福利菜单
            {
                // Looks up the server entry of kind 9. The people welfare tab is listed only when
                // that entry is open, the feature flag is on and its list is non-empty.
                WelfareServerData tmpServerData;
                tmpServerData =
                    Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Find(
                        delegate(WelfareServerData Item)
                        {
                            if (Item.Kind == 9)
                            {
                                return true;
                            }
                            return false;
                        });              
                tmpObj = m_MainDragUI.FindChild("Btn_10").gameObject;
                tmpObj.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(611153);
                
                if (tmpServerData.Open == 1)
                {
                    if (Singleton<Welfare_Surprise>.Inst.m_IsPeopleWelfare)
                    {
                        if (Singleton<Welfare_Surprise>.Inst.m_PeopleWelfareList.Count == 0 ||
                            Singleton<Welfare_Surprise>.Inst.m_PeopleWelfareList == null)
                        {
                            tmpObj.SetActive(false);
                        }
                        else
                        {
                            tmpObj.SetActive(true);
                            m_MainPageList.Add(tmpObj);
                            if (m_CurrentType == EMallEventType.Max)
                            {
                                m_CurrentType = EMallEventType.PeopleWelfare;
                                Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.SetInit();
                            }
                        }
                    }
                }
                else
                {
                    tmpObj.SetActive(false);
                }
            }
            else if (i == 10)//取得領取精力
            {
                // The energy tab is always listed.
                tmpObj = m_MainDragUI.FindChild("Btn_11").gameObject;
                tmpObj.SetActive(true);
                m_MainPageList.Add(tmpObj);
                if (m_CurrentType == EMallEventType.Max)
                {
                    m_CurrentType = EMallEventType.GetPhysical;
                }
            }
        }
        // Each listed tab's red-dot child is collected after the list is final.
        for (int i = 0; i < m_MainPageList.Count; i++)
        {
            GameObject tmpObjTip;
            tmpObjTip = m_MainPageList[i].FindChild("Animation/Sprite_ChatTip").gameObject;
            m_MainPageTipList.Add(tmpObjTip);
        }
        // Positions must be set before UpDateUIPage, and MainPageResetPos also highlights the
        // current tab.
        MainPageResetPos();
        UpDateUIPage();
    }

    /// <summary>
    /// Stacks the listed tabs downward from y = 0 and highlights the current one. With more than
    /// six tabs it enables dragging and shows the lower particle as a hint that more tabs lie
    /// below.
    /// </summary>
    void MainPageResetPos()
    {
        for (int i = 0; i < m_MainPageList.Count; i++)
        {
            m_MainPageList[i].transform.localPosition = new Vector3(0f, m_MainPage_X * i, 0);
        }
        NowType();
        if (m_MainPageList.Count > m_MainPageNum)//超过6个启动ScrollView
        {
            m_MainPage_ScrollView.enabled = true;
            m_Particle_Down.gameObject.SetActive(true);
        }
        else
        {
            m_MainPage_ScrollView.enabled = false;
            m_Particle_Down.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all nine pages, then shows the one matching m_CurrentType and runs that feature's
    /// refresh. A character flagged by m_Is24Lv at exactly level 25 gets the growth fund page
    /// regardless of type, and that path returns before Check_Sprite.
    /// </summary>
    void UpDateUIPage()
    {
        for (int i = 0; i < m_UIPageList.Count; i++)
        {
            m_UIPageList[i].gameObject.SetActive(false);
        }
        if (Singleton<Welfare_Surprise>.Inst.m_Is24Lv == true)
        {
            if (Singleton<Role>.Inst.roleData.level == 25)
            {
                m_UIPageList[4].SetActive(true);
                m_TotalScrollView.SetActive(false);
                m_DailyScrollView.SetActive(false);
                return;
            }
        }
        if (m_CurrentType == EMallEventType.FirstPay)
        {
            m_UIPageList[0].SetActive(true);
            m_TotalScrollView.SetActive(false);
            m_DailyScrollView.SetActive(false);
        }
        else if (m_CurrentType == EMallEventType.TotalPay || m_CurrentType == EMallEventType.TotalSpend)
        {
            m_UIPageList[1].SetActive(true);
            m_UIPageList[1].FindChild("Object1").gameObject.SetActive(true);
            // The scroll view is built lazily if it does not exist yet. Until the daily refresh
            // has run, the banner and row counts are rebuilt on every call, with WelfareInit sized
            // by the total pay list.
            if (m_IsTotalInit == false)
            {
                InitTotalScrollView();
            }
            if (m_IsReset == false)
            {
                Banner_OnChanege();
                InitTotalScrollView();
                m_TotalScrollView.WelfareInit(Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count);
            }

            m_TotalScrollView.SetActive(true);
        }
        else if (m_CurrentType == EMallEventType.DailyPay || m_CurrentType == EMallEventType.DailySpend)
        {
            m_UIPageList[2].SetActive(true);
            m_UIPageList[2].FindChild("Object1").gameObject.SetActive(true);
            // Daily counterpart of the total branch, sized by the daily pay list.
            if (m_IsDailyInit == false)
            {
                InitDailyScrollView();
            }
            if (m_IsReset == false)
            {
                Banner_OnChanege();
                InitDailyScrollView();
                m_DailyScrollView.WelfareInit(Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count);
            }
            m_DailyScrollView.SetActive(true);
        }
        else if (m_CurrentType == EMallEventType.MoneyTree)
        {
            m_UIPageList[3].SetActive(true);
        }
        else if (m_CurrentType == EMallEventType.Growup || m_CurrentType == EMallEventType.GrowupEX)
        {
            m_UIPageList[4].SetActive(true);
            Banner_OnChanege();
            Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.SetItemFrame();
            Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.UpDateUI();
        }
        else if (m_CurrentType == EMallEventType.GetPhysical)
        {
            m_UIPageList[5].SetActive(true);
            Banner_OnChanege();
        }
        else if (m_CurrentType == EMallEventType.OnLineReward)
        {
            m_UIPageList[6].SetActive(true);
            Singleton<Welfare_Surprise>.Inst.m_OnlineReward.SetItemFrame();
            Singleton<Welfare_Surprise>.Inst.m_OnlineReward.Check_Time();
        }
        else if (m_CurrentType == EMallEventType.PeopleWelfare)
        {
            m_UIPageList[7].SetActive(true);
            Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.SetInit();
        }
        else if (m_CurrentType == EMallEventType.SevenDay)
        {
            m_UIPageList[8].SetActive(true);
            Singleton<SevenDayManager>.Inst.SendSevenDayTotalDataRequest(true);
        }
        Check_Sprite();
    }

    /// <summary>
    /// Hides the energy tab's red dot sprite, stops its tween and hides the claim button.
    /// </summary>
    public void GetPhysical_Success()
    {
        UISprite tmpSprite =
            m_Btn_MainPhysical.FindChild("Animation/Sprite_ChatTip").GetComponent<UISprite>();
        TweenPosition tmpTweenPos =
            m_Btn_MainPhysical.FindChild("Animation/Sprite_ChatTip").GetComponent<TweenPosition>();
        tmpTweenPos.enabled = false;
        tmpSprite.enabled = false;
        m_Btn_GetPhysical.SetActive(false);
    }

    /// <summary>
    /// 按下MainPage上的Btn設定Object enable
    /// </summary>
    public void MainPage_OnClick(GameObject iObj)
    {
        m_TotalPayObj.SetActive(false);
        m_DailyPayObj.SetActive(false);
        m_MoneyTreeObj.SetActive(false);
        m_GrowingUpObj.SetActive(false);
        m_GetPhysicalObj.SetActive(false);
        m_OnlineRewardObj.SetActive(false);
        m_PeopleWelfareObj.SetActive(false);
        m_FirstPayObj.SetActive(false);
        m_SevenDayObj.SetActive(false);

        switch (iObj.name)
        {
            case "Btn_1":
                m_CurrentType = EMallEventType.FirstPay;
                TextureManager.Load("BG_8015", m_Drawcard_FirstPay, ResourceManagement.ResAllocKind.OnDemand);
                m_FirstPayObj.SetActive(true);
                break;
            // For the list tabs the red-dot call with true also scrolls to the first claimable
            // row. The other list scroll object is hidden before the view is resized to the chosen
            // list's count.
            case "Btn_2":
                m_CurrentType = EMallEventType.TotalPay;
                Banner_OnChanege();
                m_TotalPayObj.SetActive(true);
                m_TotalPayObj.FindChild("Object1").gameObject.SetActive(true);
                RedDot_TotalPay(true);
                m_TotalPaySrcollViewObj.SetActive(true);
                m_DailySrcollViewObj.SetActive(false);
                m_TotalScrollView.WelfareInit(Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count);
                break;
            case "Btn_3":
                m_CurrentType = EMallEventType.TotalSpend;
                Banner_OnChanege();
                m_TotalPayObj.SetActive(true);
                m_TotalPayObj.FindChild("Object1").gameObject.SetActive(true);
                RedDot_TotalSpend(true);
                m_TotalPaySrcollViewObj.SetActive(true);
                m_DailySrcollViewObj.SetActive(false);
                m_TotalScrollView.WelfareInit(Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Count);
                break;
            case "Btn_4":
                m_CurrentType = EMallEventType.DailyPay;
                Banner_OnChanege();
                m_DailyPayObj.SetActive(true);
                m_DailyPayObj.FindChild("Object1").gameObject.SetActive(true);
                RedDot_DailyPay(true);
                m_DailySrcollViewObj.SetActive(true);
                m_TotalPaySrcollViewObj.SetActive(false);
                m_DailyScrollView.WelfareInit(Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count);
                break;
            case "Btn_5":
                m_CurrentType = EMallEventType.DailySpend;
                Banner_OnChanege();
                m_DailyPayObj.SetActive(true);
                m_DailyPayObj.FindChild("Object1").gameObject.SetActive(true);
                RedDot_DailySpend(true);
                m_DailySrcollViewObj.SetActive(true);
                m_TotalPaySrcollViewObj.SetActive(false);
                m_DailyScrollView.WelfareInit(Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Count);
                break;
            case "Btn_6":
                m_CurrentType = EMallEventType.MoneyTree;
                m_MoneyTreeObj.SetActive(true);                
                m_MoneyTreeObj.FindChild("GUI").gameObject.SetActive(true);                
                m_MoneyTreeObj.FindChild("tree").gameObject.SetActive(true);
                Singleton<Welfare_Surprise>.Inst.m_MoneyTree.SetInitMoneyTree();               
                break;
            // The fund component keeps its own type, which must be set before SetItemFrame and
            // UpDateUI so they show the standard fund rather than the advanced one.
            case "Btn_7":
                m_CurrentType = EMallEventType.Growup;
                Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.m_CurrentType = EMallEventType.Growup;
                m_GrowingUpObj.SetActive(true);
                Banner_OnChanege();
                Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.SetItemFrame();
                Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.UpDateUI();
                break;
            case "Btn_8":
                m_CurrentType = EMallEventType.GrowupEX;
                Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.m_CurrentType = EMallEventType.GrowupEX;
                m_GrowingUpObj.SetActive(true);
                Banner_OnChanege();
                Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.SetItemFrame();
                Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.UpDateUI();
                break;
            case "Btn_9":
                m_CurrentType = EMallEventType.OnLineReward;
                Banner_OnChanege();
                m_OnlineRewardObj.SetActive(true);
                Singleton<Welfare_Surprise>.Inst.m_OnlineReward.SetItemFrame();
                Singleton<Welfare_Surprise>.Inst.m_OnlineReward.Check_Time();
                break;
            case "Btn_10":
                m_CurrentType = EMallEventType.PeopleWelfare;
                Banner_OnChanege();
                m_PeopleWelfareObj.SetActive(true);
                Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.SetInit();
                break;
            case "Btn_11":
                m_CurrentType = EMallEventType.GetPhysical;
                Banner_OnChanege();
                m_GetPhysicalObj.SetActive(true);
                break;
            case "Btn_12":
                m_CurrentType = EMallEventType.SevenDay;
                m_SevenDayObj.SetActive(true);
                Singleton<SevenDayManager>.Inst.SendSevenDayTotalDataRequest(true);
                break;
        }
        Check_Sprite();
        UpdateColor(iObj);
    }

    /// <summary>
    /// The shared sprite group is hidden on the four list pages, shown without its middle and lower
    /// icons on the money tree, and shown in full on every other page.
    /// </summary>
    void Check_Sprite()
    {
        if (m_CurrentType == EMallEventType.TotalPay ||
          m_CurrentType == EMallEventType.TotalSpend ||
          m_CurrentType == EMallEventType.DailyPay ||
          m_CurrentType == EMallEventType.DailySpend)
        {
            m_SpriteObj.SetActive(false);
        }
        else if (m_CurrentType == EMallEventType.MoneyTree)
        {
            m_SpriteObj.SetActive(true);
            m_SpriteObj.FindChild("ICON_Mid").gameObject.SetActive(false);
            m_SpriteObj.FindChild("ICON_Down").gameObject.SetActive(false);
        }
        else
        {
            m_SpriteObj.SetActive(true);
            m_SpriteObj.FindChild("ICON_Mid").gameObject.SetActive(true);
            m_SpriteObj.FindChild("ICON_Down").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called on drag release. It checks the tab scroll position after one second, and m_IsRun
    /// stops a second release from starting another coroutine before the first finishes.
    /// </summary>
    public void ParticleSetActive_OnRelease()
    {
        if (!m_IsRun)
        {
            StartCoroutine(OnCheckPos(1.0f));
            m_IsRun = true;
        }   
    }

    public IEnumerator OnCheckPos(float iTime)
    {
        yield return new WaitForSeconds(iTime);
        GetScrollViewPos();
    }

    /// <summary>
    /// With more than six tabs it works out how far the list can scroll and switches the hint
    /// particles. Example: 8 tabs, baseline 0, tab height 80, clip offset 0 gives overflow 2 and
    /// tmpPos 160. A drag y below 160 + 40 - 80 = 120 shows the down particle; otherwise a y above
    /// 0 + 80 shows the up particle.
    /// </summary>
    public void GetScrollViewPos()
    {
        float tmpPos = 0;
        float tmpResetPos = 0;  
        if (m_MainPageList.Count > m_MainPageNum)//超过6个启动ScrollView
        {
            int tmpNum = m_MainPageList.Count - m_MainPageNum;
            tmpPos = m_StartPos + tmpNum * m_MainPageObj_Y + m_MainPanel.clipOffset.y;
            if (m_MainDragUI.transform.localPosition.y < tmpPos + 40.0f - m_MainPageObj_Y)
            {
                tmpResetPos = tmpPos - m_MainPageObj_Y;
                D.Log(" 上面 = " + tmpResetPos);              
                m_Particle_Down.gameObject.SetActive(true);
                m_Particle_Up.gameObject.SetActive(false);
            }
            else if (m_MainDragUI.transform.localPosition.y > m_StartPos + m_MainPageObj_Y)
            {
                tmpResetPos = m_StartPos + m_MainPageObj_Y;
                D.Log(" 下面 = " + tmpResetPos);
                m_Particle_Down.gameObject.SetActive(false);
                m_Particle_Up.gameObject.SetActive(true);
            }
        }        
        m_IsRun = false;
    }

    /// <summary>
    /// Banner Tab 按鈕 btn go to mall
    /// </summary>
    private void Btn_StoreIconOnChange()
    {
        if (m_CurrentType == EMallEventType.DailyPay)
        {
            m_Btn_Deposit_Daily.normalSprite = "button_045_N";
            m_Btn_Deposit_Daily.hoverSprite = "button_045_N";
            m_Btn_Deposit_Daily.pressedSprite = "button_045_D";            
            m_Btn_Deposit_Daily.disabledSprite = "button_045_N";
        }
        else if (m_CurrentType == EMallEventType.DailySpend)
        {
            m_Btn_Deposit_Daily.normalSprite = "button_057_N";
            m_Btn_Deposit_Daily.hoverSprite = "button_057_N";
            m_Btn_Deposit_Daily.pressedSprite = "button_057_D";            
            m_Btn_Deposit_Daily.disabledSprite = "button_057_N";
        }
        else if (m_CurrentType == EMallEventType.TotalPay)
        {
            m_Btn_Deposit_Total.normalSprite = "button_045_N";
            m_Btn_Deposit_Total.hoverSprite = "button_045_N";
            m_Btn_Deposit_Total.pressedSprite = "button_045_D";            
            m_Btn_Deposit_Total.disabledSprite = "button_045_N";
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            m_Btn_Deposit_Total.normalSprite = "button_057_N";
            m_Btn_Deposit_Total.hoverSprite = "button_057_N";
            m_Btn_Deposit_Total.pressedSprite = "button_057_D";            
            m_Btn_Deposit_Total.disabledSprite = "button_057_N";
        }
    }

    /// <summary>
    /// Banner Tab处文字处理
    /// </summary>
    private void Banner_OnChanege()
    {
        if (m_CurrentType == EMallEventType.TotalPay)
        {
            TextureManager.Load("BG_8006", m_Drawcard_Total, ResourceManagement.ResAllocKind.OnDemand);
            uint tmpTotalPay = Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTag);
            if (Singleton<Welfare_Surprise>.Inst.m_TotalPayTag == 0)
            {
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTag =
                    Singleton<Welfare_Surprise>.Inst.m_TotalPayTag_10603;
            }
            m_TotalPayObj.FindChild("Object1/Text1/Label2").GetComponent<UILabel>().text =
                string.Format(
                Text.Get(611075),
                Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTag));
            BannerTotalText_OnChange();
            Btn_StoreIconOnChange();
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            TextureManager.Load("BG_8007", m_Drawcard_Total, ResourceManagement.ResAllocKind.OnDemand);
            uint tmpTotalSpend = Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag);
            if (Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag == 0)
            {
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag =
                    Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag_10604;
            }
            m_TotalPayObj.FindChild("Object1/Text1/Label2").GetComponent<UILabel>().text =
                string.Format(
                Text.Get(611081),
                Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTag));
            BannerTotalText_OnChange();
            Btn_StoreIconOnChange();
        }
        else if (m_CurrentType == EMallEventType.DailyPay)
        {
            TextureManager.Load("BG_8006", m_Drawcard_Daily, ResourceManagement.ResAllocKind.OnDemand);
            uint tmpDailyPay = Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTag);
            if (Singleton<Welfare_Surprise>.Inst.m_DailyPayTag == 0)
            {
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTag =
                    Singleton<Welfare_Surprise>.Inst.m_DailyPayTag_10453;
            }
            m_DailyPayObj.FindChild("Object1/Text/Label2").GetComponent<UILabel>().text =
                string.Format(
                Text.Get(611075),
                Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTag));
            BannerDailyText_OnChange();
            Btn_StoreIconOnChange();
        }
        else if (m_CurrentType == EMallEventType.DailySpend)
        {
            TextureManager.Load("BG_8007", m_Drawcard_Daily, ResourceManagement.ResAllocKind.OnDemand);
            uint tmpDailySpend = Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTag);
            if (Singleton<Welfare_Surprise>.Inst.m_DailySpendTag == 0)
            {
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTag =
                    Singleton<Welfare_Surprise>.Inst.m_DailySpendTag_10454;
            }
            m_DailyPayObj.FindChild("Object1/Text/Label2").GetComponent<UILabel>().text =
                string.Format(
                Text.Get(611081),
                Function.GetFlag(
                Singleton<Role>.Inst.m_DicActionFlag,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTag));
            BannerDailyText_OnChange();
            Btn_StoreIconOnChange();
        }

        else if (m_CurrentType == EMallEventType.Growup)
        {
            Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.Change_Texture();
        }
        else if (m_CurrentType == EMallEventType.GrowupEX)
        {
            Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.Change_Texture();
        }
        else if (m_CurrentType == EMallEventType.OnLineReward)
        {
            Singleton<Welfare_Surprise>.Inst.m_OnlineReward.OnLineWelfare_Texture();
        }
        else if (m_CurrentType == EMallEventType.PeopleWelfare)
        {
            Singleton<Welfare_Surprise>.Inst.m_PeopleWelfare.PeopleWelfare_Texture();
        }
        else if (m_CurrentType == EMallEventType.GetPhysical)
        {
            TextureManager.Load("BG_8010", m_Drawcard_GetPhysical, ResourceManagement.ResAllocKind.OnDemand);
        }
    }

    /// <summary>
    /// Re-highlights whichever growth tab is current and refreshes the fund's item frame.
    /// </summary>
    public void ReSetBuyFund()
    {
        if (m_CurrentType == EMallEventType.Growup)
        {
            GameObject tmpObj = m_MainDragUI.FindChild("Btn_7").gameObject;
            UpdateColor(tmpObj);
        }
        else if (m_CurrentType == EMallEventType.GrowupEX)
        {
            GameObject tmpObj = m_MainDragUI.FindChild("Btn_8").gameObject;
            UpdateColor(tmpObj);
        }        
        Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.gameObject.
            GetComponent<MGrowing_Fund>().SetItemFrame();
    }

    /// <summary>
    /// Rebuilds the button name from the enum value, e.g. a value of 7 gives Btn_7, and highlights
    /// it.
    /// </summary>
    private void NowType()
    {
        int tmpType = (int)m_CurrentType;
        GameObject tmpObj = m_MainDragUI.FindChild("Btn_" + tmpType).gameObject;
        UpdateColor(tmpObj);
    }

    /// <summary>
    /// Gives the pressed sprite to the listed tab whose name matches iObj and the normal sprite to
    /// all the others. Tabs that are not in m_MainPageList keep their current look.
    /// </summary>
    public void UpdateColor(GameObject iObj)
    {
        for (int i = 0; i < m_MainPageList.Count; i++)
        {
            GameObject tmpObj = m_MainPageList[i].gameObject;
            if (m_MainPageList[i].name == iObj.name)
            {
                iObj.GetComponent<UIButton>().normalSprite = "button_001_D";
                iObj.GetComponent<UIButton>().hoverSprite = "button_001_D";
            }
            else
            {
                tmpObj.GetComponent<UIButton>().normalSprite = "button_001_N";
                tmpObj.GetComponent<UIButton>().hoverSprite = "button_001_N";
            }
        }
    }

    /// <summary>
    /// Reads the welfare id and main kind from the clicked row. If the target flag is met it sends
    /// the id as a ushort with command WelfareTag + main kind, e.g. main kind 2 gives WelfareTag +
    /// 2. The id is kept for Receive_SystemMessage.
    /// </summary>
    public void GetRecive_Onclick(GameObject iObj)
    {
        m_WelfareID = iObj.GetComponent<MWelfare_SurpriseData>().m_WelfareID;
        byte tmpMainKind = iObj.GetComponent<MWelfare_SurpriseData>().m_MainKind;

        if (Singleton<Welfare_Surprise>.Inst.IsGetTargetFlag(tmpMainKind, m_WelfareID) == true)
        {
            Packet tmpPacket = Packet.GetTemp();
            tmpPacket.Add((ushort)m_WelfareID);
            D.Log("WelfareID = " + m_WelfareID);
            ClientSocket.Send((byte)CommandType.WELFARE, (byte)(WelfareCommand.WelfareTag + (int)tmpMainKind),
            tmpPacket, true, true);
        }
        else
        {
            D.Log("找不到ID");
        }
    }
    #endregion
    /// <summary>
    /// Fills the first-pay explanation labels, then chains Label2 and Label3 of each text group to
    /// sit 5 units right of the previous label's right edge. Example: Label1 at x = -100 with width
    /// 60 puts Label2 at -35. Label3 then uses Label2's moved position, so the ascending order
    /// matters.
    /// </summary>
    private void Text_Explain()
    {
        m_FirstPayObj.FindChild("end/Label1").GetComponent<UILabel>().text = Text.Get(611062);
        m_FirstPayObj.FindChild("end/Label2").GetComponent<UILabel>().text = Text.Get(611063);
        m_FirstPayObj.FindChild("Text1/Label1").GetComponent<UILabel>().text = Text.Get(611064);
        m_FirstPayObj.FindChild("Text1/Label2").GetComponent<UILabel>().text = Text.Get(611065);
        m_FirstPayObj.FindChild("Text1/Label3").GetComponent<UILabel>().text = Text.Get(611066);
        m_FirstPayObj.FindChild("Text2/Label1").GetComponent<UILabel>().text = Text.Get(611067);
        m_FirstPayObj.FindChild("Text2/Label2").GetComponent<UILabel>().text = Text.Get(611068);
        m_FirstPayObj.FindChild("Text2/Label3").GetComponent<UILabel>().text = Text.Get(611069);
        for (int i = 0; i < m_SecPageMax; i++)
        {
            if (i == 0)
            {
                continue;
            }
            GameObject tmpLab1;
            GameObject tmpLab2;
            tmpLab1 = m_FirstPayObj.FindChild("Text2/Label" + (i + 1)).gameObject;
            tmpLab2 = m_FirstPayObj.FindChild("Text2/Label" + (i)).gameObject;
            Vector3 tmpLabPos = tmpLab1.transform.localPosition;
            tmpLab1.transform.localPosition =
                new Vector3(
                tmpLab2.transform.localPosition.x +
                tmpLab2.GetComponent<UILabel>().width + 5,
                tmpLabPos.y, 0f);

            tmpLab1 = m_FirstPayObj.FindChild("Text1/Label" + (i + 1)).gameObject;
            tmpLab2 = m_FirstPayObj.FindChild("Text1/Label" + (i)).gameObject;
            tmpLabPos = tmpLab1.transform.localPosition;
            tmpLab1.transform.localPosition =
                new Vector3(
                tmpLab2.transform.localPosition.x +
                tmpLab2.GetComponent<UILabel>().width + 5,
                tmpLabPos.y, 0f);
        }
    }
    
    private void BannerTotalText_OnChange()
    {
        if (m_CurrentType == EMallEventType.TotalPay)
        {
            m_BanTotalTitle1.GetComponent<UILabel>().text = Text.Get(611083);
            m_BanTotalTitle2.GetComponent<UILabel>().text = Text.Get(611084);
            m_BanTotalTitle3.GetComponent<UILabel>().text = Text.Get(611082);
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            m_BanTotalTitle1.GetComponent<UILabel>().text = Text.Get(611088);
            m_BanTotalTitle2.GetComponent<UILabel>().text = Text.Get(611089);
            m_BanTotalTitle3.GetComponent<UILabel>().text = Text.Get(611087);
        }
    }
    
    /// <summary>
    /// Any type other than DailyPay writes the daily spend titles and end time. The minute here is
    /// unpadded, but Update rewrites this label every frame with a padded minute.
    /// </summary>
    private void BannerDailyText_OnChange()
    {
        if (m_CurrentType == EMallEventType.DailyPay)
        {
            m_BanDailyTitle1.GetComponent<UILabel>().text = Text.Get(611070);
            m_BanDailyTitle2.GetComponent<UILabel>().text = Text.Get(611071);
            m_BanDailyTitle3.GetComponent<UILabel>().text = Text.Get(611072);
            m_BanDailyTime.GetComponent<UILabel>().text = string.Format(
                Text.Get(611080),
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Year,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Month,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Day,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Hour + ":" +
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Minute);
        }
        else
        {            
            m_BanDailyTitle1.GetComponent<UILabel>().text = Text.Get(611076);
            m_BanDailyTitle2.GetComponent<UILabel>().text = Text.Get(611077);
            m_BanDailyTitle3.GetComponent<UILabel>().text = Text.Get(611078);
            m_BanDailyTime.GetComponent<UILabel>().text = string.Format(
                Text.Get(611080),
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Year,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Month,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Day,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Hour + ":" +
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Minute);
        }
    }

    /// <summary>
    /// After the first deposit the button claims the first-pay reward by its data id; before that
    /// it opens the deposit window instead.
    /// </summary>
    public void FirstPay_OnClick()
    {
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray,
            (uint)RoleDatabaseFlagS.FirstDeposit) == true)
        {
            Packet tmpPacket = Packet.GetTemp();
            tmpPacket.Add(Singleton<Welfare_Surprise>.Inst.m_FirstPayData.Id);
            ClientSocket.Send((byte)CommandType.WELFARE, (byte)WelfareCommand.GetFirstPay, tmpPacket,
                                  true, true);
        }
        else
        {
            UIs.OpenUI<UIDeposit>();
        }
    }
    
    /// <summary>
    /// Posts one chat line per reward received. First pay uses the copied lucky-bag list; any other
    /// type looks up the event of the last claimed welfare id and skips slots whose item id is 0.
    /// </summary>
    public void Receive_SystemMessage()
    {
        string tmpS = string.Empty;
        if (m_CurrentType == EMallEventType.FirstPay)
        {
            for (int i = 0; i < m_FirstPayItemList.Count; i++)
            {
                tmpS = string.Format(Text.Get(550025), ItemUtil.SetItemNameAndColor(m_FirstPayItemList[i].itemId),
                    m_FirstPayItemList[i].stackCount);
                Singleton<Chat>.Inst.Chat_SystemMsg(tmpS);
            }
        }
        else
        {
            MallEventData tmpData;
            if (Singleton<Data>.Inst.malleventData.TryGetValue((ushort)m_WelfareID, out tmpData))
            {
                for (int i = 0; i < tmpData.welfaredata.Length; i++)
                {
                    if (tmpData.welfaredata[i].Item_ID > 0)
                    {
                        tmpS = String.Format(Text.Get(550025),
                            ItemUtil.SetItemNameAndColor(tmpData.welfaredata[i].Item_ID),
                            tmpData.welfaredata[i].Item_Count);
                        Singleton<Chat>.Inst.Chat_SystemMsg(tmpS);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Truncates server time to whole seconds so it can equal the configured window times, e.g.
    /// 10:15:30.750 becomes 10:15:30. A window toggles only if a frame falls inside that exact
    /// second.
    /// </summary>
    public void OnTime_GetPhysical()
    {
        DateTime tmpServerDateTime = new DateTime(Singleton<Role>.Inst.serverDateTime.Year,
                                           Singleton<Role>.Inst.serverDateTime.Month,
                                           Singleton<Role>.Inst.serverDateTime.Day,
                                           Singleton<Role>.Inst.serverDateTime.Hour,
                                           Singleton<Role>.Inst.serverDateTime.Minute,
                                           Singleton<Role>.Inst.serverDateTime.Second);
        if (tmpServerDateTime == Singleton<Welfare_Surprise>.Inst.m_NoonTime ||
            tmpServerDateTime == Singleton<Welfare_Surprise>.Inst.m_NightTime ||
            tmpServerDateTime == Singleton<Welfare_Surprise>.Inst.m_MidNightTime)
        {
            m_Btn_GetPhysical.SetActive(true);
            m_PhysicalRedDot.SetActive(true);
            D.Log("GetPhysical時間開始");
        }
        if (tmpServerDateTime == Singleton<Welfare_Surprise>.Inst.m_NoonEndTime ||
            tmpServerDateTime == Singleton<Welfare_Surprise>.Inst.m_NightEndTime ||
            tmpServerDateTime == Singleton<Welfare_Surprise>.Inst.m_MidNightEndTime)
        {
            m_Btn_GetPhysical.SetActive(false);
            m_PhysicalRedDot.SetActive(false);
            D.Log("GetPhysical時間結束");
        }
    }
    
    /// <summary>
    /// Pay-type tabs and first pay open the deposit window; every other tab opens the mall.
    /// </summary>
    public void Deposit_OnClick()
    {
        if (m_CurrentType == EMallEventType.DailyPay ||
            m_CurrentType == EMallEventType.TotalPay || m_CurrentType == EMallEventType.FirstPay)
        {
            UIs.OpenUI<UIDeposit>();
        }
        else
        {
            UIs.OpenUI<UIMall>();
        }
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIWelfare_Surprise>();
    }

    #region RedDot相关
    public void ReSetRedDot()
    {
        if (m_CurrentType == EMallEventType.Growup)
        {
            RedDot_FundGrowing();
        }
        else if (m_CurrentType == EMallEventType.GrowupEX)
        {
            RedDot_FundGrowingEX();
        }       
    }

    /// <summary>
    /// Only the current list type passes true, which also scrolls its view to the first claimable
    /// row; the other three only update their dots. The feature dots after the branch are always
    /// refreshed.
    /// </summary>
    public void RedTip_SetActive()
    {
        if (m_CurrentType == EMallEventType.DailyPay)
        {
            RedDot_DailyPay(true);
            RedDot_TotalPay(false);
            RedDot_TotalSpend(false);
            RedDot_DailySpend(false);
        }
        else if (m_CurrentType == EMallEventType.DailySpend)
        {
            RedDot_DailySpend(true);
            RedDot_TotalSpend(false);
            RedDot_DailyPay(false);
            RedDot_TotalPay(false);
        }
        else if (m_CurrentType == EMallEventType.TotalPay)
        {
            RedDot_TotalPay(true);
            RedDot_DailyPay(false);
            RedDot_DailySpend(false);
            RedDot_TotalSpend(false);
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            RedDot_TotalSpend(true);
            RedDot_TotalPay(false);
            RedDot_DailyPay(false);
            RedDot_DailySpend(false);
        }
        else if (m_CurrentType == EMallEventType.SevenDay)
        {
            RedDot_TotalSpend(false);
            RedDot_DailySpend(false);
            RedDot_DailyPay(false);
            RedDot_TotalPay(false);
        }
        else
        {
            RedDot_TotalSpend(false);
            RedDot_DailySpend(false);
            RedDot_DailyPay(false);
            RedDot_TotalPay(false);
        }
        RedDot_FirstPay();
        RedDot_OnlineReward();//在线福利
        RedDot_PeopleWelfare();//全民福利
        RedDot_FundGrowing();//成长基金
        RedDot_FundGrowingEX();//成长基金终极版
        RedDot_GetPhysical();//领取精力
        RedDot_SevenDay();
    }

    public void RedDot_FirstPay()
    {
        if (Singleton<Welfare_Surprise>.Inst.IsFirstPayFlag() == true)
        {
            m_MainDragUI.FindChild("Btn_1/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_1/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A positive result from WelfareS_PayAndSpend lights the tab's dot, and ReSetScrollViewPos
    /// uses it as a 1-based row number. Zero or less clears the dot and, with ibool set, scrolls
    /// back to the top.
    /// </summary>
    public void RedDot_TotalPay(bool ibool)
    {
        int tmpID;
        tmpID = Singleton<Welfare_Surprise>.Inst.
            WelfareS_PayAndSpend(Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList);
        if (tmpID > 0)
        {
            m_MainDragUI.FindChild("Btn_2/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_2/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
        if (ibool == true)
        {
            ReSetScrollViewPos(tmpID);
        }
    }

    /// <summary>
    /// Same as RedDot_TotalPay for the total spend list on Btn_3.
    /// </summary>
    public void RedDot_TotalSpend(bool ibool)
    {
        int tmpID;
        tmpID = Singleton<Welfare_Surprise>.Inst.
            WelfareS_PayAndSpend(Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList);
        if (tmpID > 0)
        {
            m_MainDragUI.FindChild("Btn_3/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_3/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
        if (ibool == true)
        {
            ReSetScrollViewPos(tmpID);
        }
    }

    /// <summary>
    /// Same for the daily pay list on Btn_4.
    /// </summary>
    public void RedDot_DailyPay(bool ibool)
    {
        int tmpID;
        tmpID = Singleton<Welfare_Surprise>.Inst.
            WelfareS_PayAndSpend(Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList);
        if (tmpID > 0)
        {
            m_MainDragUI.FindChild("Btn_4/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_4/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
        if (ibool == true)
        {
            ReSetScrollViewPos(tmpID);
        }
    }

    /// <summary>
    /// Same for the daily spend list on Btn_5.
    /// </summary>
    public void RedDot_DailySpend(bool ibool)
    {
        int tmpID;
        tmpID = Singleton<Welfare_Surprise>.Inst.
            WelfareS_PayAndSpend(Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList);
        if (tmpID > 0)
        {
            m_MainDragUI.FindChild("Btn_5/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_5/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
        if (ibool == true)
        {
            ReSetScrollViewPos(tmpID);
        }
    }

    public void RedDot_FundGrowing()
    {
        if (Singleton<Welfare_Surprise>.Inst.FundGrowing_RedDot() == true)
        {
            m_MainDragUI.FindChild("Btn_7/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_7/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
    }

    public void RedDot_FundGrowingEX()
    {
        if (Singleton<Welfare_Surprise>.Inst.FundGrowingEX_RedDot() == true)
        {
            m_MainDragUI.FindChild("Btn_8/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_8/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
    }

    public void RedDot_OnlineReward()
    {
        if (Singleton<Welfare_Surprise>.Inst.OnlineWelfare_RedDot() == true)
        {
            m_MainDragUI.FindChild("Btn_9/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_9/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
    }

    public void RedDot_PeopleWelfare()
    {
        if (Singleton<Welfare_Surprise>.Inst.PeopleWelfare_RedDot() == true)
        {
            m_MainDragUI.FindChild("Btn_10/Animation/Sprite_ChatTip").gameObject.SetActive(true);
        }
        else
        {
            m_MainDragUI.FindChild("Btn_10/Animation/Sprite_ChatTip").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called each frame while the money tree is enabled. At the end second, with the tree tab
    /// current, it rebuilds the tabs, falls back to the first tab and redraws the page. At the
    /// start second it only rebuilds the tabs so the tree appears.
    /// </summary>
    private void MoneyTreeOnTime()
    {
        DateTime tmpServerDateTime = Singleton<Role>.Inst.serverDateTime;
        DateTime tmpDateTime = new DateTime(tmpServerDateTime.Year,
                                           tmpServerDateTime.Month,
                                           tmpServerDateTime.Day,
                                           tmpServerDateTime.Hour,
                                           tmpServerDateTime.Minute,
                                           tmpServerDateTime.Second);
        if (m_CurrentType == EMallEventType.MoneyTree &&
            tmpDateTime == Singleton<Welfare_Surprise>.Inst.m_MoneyTreeEndTime)
        {
            D.Log("MoneyTree結束時間 = " + Singleton<Welfare_Surprise>.Inst.m_MoneyTreeEndTime);
            MainPageGroup();            
            GetFirstMainPage();
            UpDateUIPage();
        }
        else if (tmpDateTime == Singleton<Welfare_Surprise>.Inst.m_MoneyTreeStartTime)
        {
            MainPageGroup();
        }
    }
    #endregion

    /// <summary>
    /// Does nothing before first init. A positive id scrolls the list so that row sits at the top,
    /// e.g. id 3 moves the view to y = 200 with a clip offset of -200; otherwise the view returns
    /// to 0. The daily branch moves the scroll view itself, while the total branch moves its
    /// container object.
    /// </summary>
    private void ReSetScrollViewPos(int iID)
    {
        if (m_IsInit == false)
        {
            return;
        }
        if (iID > 0)
        {
            if (m_CurrentType == EMallEventType.DailyPay ||
                m_CurrentType == EMallEventType.DailySpend)
            {
                float tmpX = m_ScrollViewPOS_Y * (iID - 1);
                m_DailyScrollView.transform.localPosition = new Vector3(0, tmpX, 0);
                float tmpX2 = tmpX * -1;
                m_DailySrcollViewObj.GetComponent<UIPanel>().clipOffset = new Vector2(0, tmpX2);
            }
            else if (m_CurrentType == EMallEventType.TotalPay ||
                m_CurrentType == EMallEventType.TotalSpend)
            {
                float tmpX = m_ScrollViewPOS_Y * (iID - 1);
                m_TotalPaySrcollViewObj.transform.localPosition = new Vector3(0, tmpX, 0);
                float tmpX2 = tmpX * -1;
                m_TotalPaySrcollViewObj.GetComponent<UIPanel>().clipOffset = new Vector2(0, tmpX2);
            }
        }
        else
        {
            if (m_CurrentType == EMallEventType.DailyPay ||
                m_CurrentType == EMallEventType.DailySpend)
            {
                m_DailyScrollView.transform.localPosition = new Vector3(0, 0, 0);
                m_DailySrcollViewObj.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
            }
            else if (m_CurrentType == EMallEventType.TotalPay ||
                m_CurrentType == EMallEventType.TotalSpend)
            {
                m_TotalPaySrcollViewObj.transform.localPosition = new Vector3(0, 0, 0);
                m_TotalPaySrcollViewObj.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
            }
        }
    }

    /// <summary>
    /// On a successful lookup of event key 2 it stores the money tree data and copies the tag id
    /// from the first-pay data into the money tree tag.
    /// </summary>
    private void ReadMallEventData()
    {
        if (Singleton<Data>.Inst.malleventData.TryGetValue((ushort)(2), out Singleton<Welfare_Surprise>.Inst.m_MoneyTreeData))
        {
            Singleton<Welfare_Surprise>.Inst.m_MoneyTreeTag =
                Singleton<Welfare_Surprise>.Inst.m_FirstPayData.TagID;
        }
    }

    private void RedDot_SevenDay()
    {
        m_SevenDayRedDot.SetActive(Singleton<Welfare_Surprise>.Inst.SevenDay_RedDot());
    }

    /// <summary>
    /// Uses the same window order as BtnGetErengy_OnClick. The dot and claim button show when an
    /// active window has not been claimed, and are hidden otherwise.
    /// </summary>
    private void RedDot_GetPhysical()
    {
        if (Singleton<Welfare_Surprise>.Inst.PhysicalRedDot_Noon() == true &&
            Singleton<Welfare_Surprise>.Inst.physicalFlag_Noon() == false)
        {
            m_PhysicalRedDot.SetActive(true);
            m_Btn_GetPhysical.SetActive(true);
        }
        else
        if (Singleton<Welfare_Surprise>.Inst.PhysicalRedDot_Night() == true &&
            Singleton<Welfare_Surprise>.Inst.physicalFlag_Night() == false)
        {
            m_PhysicalRedDot.SetActive(true);
            m_Btn_GetPhysical.SetActive(true);
        }
        else
        if (Singleton<Welfare_Surprise>.Inst.PhysicalRedDot_MidNight() == true &&
            Singleton<Welfare_Surprise>.Inst.physicalFlag_MidNight() == false)
        {
            m_PhysicalRedDot.SetActive(true);
            m_Btn_GetPhysical.SetActive(true);
        }
        else
        {
            m_PhysicalRedDot.SetActive(false);
            m_Btn_GetPhysical.SetActive(false);
        }
    }

    /// <summary>
    /// Reacts to a server switch change for the current tab. A disabled money tree or online
    /// reward, and people welfare in every case, fall back to the first tab and redraw. For the
    /// four list types it falls back when the matching server entry reports Open == 0.
    /// </summary>
    public void WelfareServer_OnMainPage()
    {
        int tmpkind = 0;
        if (m_CurrentType == EMallEventType.DailyPay)
        {
            tmpkind = (int)EWelfareServerKind.DailyPay;
        }
        else if (m_CurrentType == EMallEventType.DailySpend)
        {
            tmpkind = (int)EWelfareServerKind.DailySpend;
        }
        else if (m_CurrentType == EMallEventType.TotalPay)
        {
            tmpkind = (int)EWelfareServerKind.TotalPay;
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            tmpkind = (int)EWelfareServerKind.TotalSpend;
        }
        else if (m_CurrentType == EMallEventType.MoneyTree)
        {
            if (Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen == false)
            {
                m_MoneyTreeObj.SetActive(false);
                GetFirstMainPage();
                UpDateUIPage();
                NowType();
                return;
            }
        }
        else if (m_CurrentType == EMallEventType.OnLineReward)
        {
            if (Singleton<Role>.Inst.m_IsOnlineReward == false)
            {
                m_OnlineRewardObj.SetActive(false);
                GetFirstMainPage();
                UpDateUIPage();
                NowType();
                return;
            }
        }
        else
        {
            if (m_CurrentType == EMallEventType.PeopleWelfare)
            {
                GetFirstMainPage();
                UpDateUIPage();
                NowType();
                return;
            }
        }
        for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Count; i++)
        {
            if (Singleton<Welfare_Surprise>.Inst.m_WelfareServerList[i].Kind == tmpkind)
            {
                if (Singleton<Welfare_Surprise>.Inst.m_WelfareServerList[i].Open == 0)
                {
                    GetFirstMainPage();
                    UpDateUIPage();
                }
            }
        }
    }
   
    /// <summary>
    /// Strips the four-character "Btn_" prefix and casts the number to the type, e.g. Btn_10 gives
    /// value 10. It needs at least one listed tab.
    /// </summary>
    private void GetFirstMainPage()
    {
        string tmpName = m_MainPageList[0].name.Substring(4);
        int tmpType = int.Parse(tmpName);
        m_CurrentType = (EMallEventType)tmpType;
        D.Log("=======取得第一個頁籤種類=======" + m_CurrentType);
    }

    /// <summary>
    /// 取得UI正在顯示的UI是哪一個頁面;
    /// 取得對應的List；
    /// 在回到此視窗時ReSet它，使資料符合狀態
    /// </summary>
    private void ReSetCurrentPage()
    {
        switch (m_CurrentType)
        {
            case EMallEventType.DailyPay:    
                if (Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count > 0)
                {
                    m_DailyScrollView.RsInit(Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Count);
                    BannerDailyText_OnChange();
                }
                else
                {
                    GetFirstMainPage();
                    UpDateUIPage();
                }
                break;
            case EMallEventType.DailySpend:
                if (Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Count > 0)
                {
                    m_DailyScrollView.RsInit(Singleton<Welfare_Surprise>.Inst.m_MallDailySpendList.Count);
                    BannerDailyText_OnChange();
                }
                else
                {
                    GetFirstMainPage();
                    UpDateUIPage();
                }
                break;
            case EMallEventType.TotalPay:
                if (Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count > 0)
                {
                    m_TotalScrollView.RsInit(Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Count);
                }
                else
                {
                    GetFirstMainPage();
                    UpDateUIPage();
                }
                break;
            case EMallEventType.TotalSpend:
                if (Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Count > 0)
                {
                    m_TotalScrollView.RsInit(Singleton<Welfare_Surprise>.Inst.m_MallTotalSpendList.Count);
                }
                else
                {
                    GetFirstMainPage();
                    UpDateUIPage();
                }
                break;
        }
    }

    /// <summary>
    /// Clears m_Is24Lv first so OnOpenUI will not redirect again, then acts as if Btn_7 were
    /// clicked.
    /// </summary>
    public void OpenFund()
    {
        Singleton<Welfare_Surprise>.Inst.m_Is24Lv = false;
        GameObject tmpObj = m_MainDragUI.FindChild("Btn_7").gameObject;      
        MainPage_OnClick(tmpObj);
    }
    
    /// <summary>
    /// Per-frame polling: online red dot, energy windows, money tree start and end, the once-only
    /// daily refresh, seven-day tab visibility, then the countdown banner for the current list tab.
    /// </summary>
    void Update()
    {
        RedDot_OnlineReward();
        OnTime_GetPhysical();
        if (Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen == true)
        {
            MoneyTreeOnTime();
        }

        // Fires during the first second of the daily refresh hour. m_IsReset keeps the several
        // frames inside that second from repeating it, and no later day repeats it either.
        if (m_IsReset == false && 
            Singleton<Role>.Inst.serverDateTime.Second == 0 &&
            Singleton<Role>.Inst.serverDateTime.Minute == 0 &&
            Singleton<Role>.Inst.serverDateTime.Hour == Consts.DAILY_REFRESH_HOUR)
        {
            Singleton<Welfare_Surprise>.Inst.ReSetWlfareSData();
            ReSetCurrentPage();
            MainPageGroup();
            m_IsReset = true;
        }


        // When SevenDayManager's state disagrees with whether m_SevenDayEnterButton is active, it
        // rebuilds through UpdateUI. A current seven-day tab is reset to Max first so
        // MainPageGroup picks another tab.
        if (Singleton<SevenDayManager>.Inst.IsProcessing() && !m_SevenDayEnterButton.activeSelf ||
            !Singleton<SevenDayManager>.Inst.IsProcessing() && m_SevenDayEnterButton.activeSelf)
        {
            if(m_CurrentType == EMallEventType.SevenDay)
                m_CurrentType = EMallEventType.Max;
            UpdateUI();
        }

        // Pads the minute to two digits, e.g. 7 becomes "07". Each branch below recomputes it from
        // its own end time.
        m_TimeMin = Singleton<Welfare_Surprise>.Inst.m_TotalPayTime.Minute.ToString();
        if (m_TimeMin.Length < 2)
        {
            m_TimeMin = "0" + m_TimeMin;
        }
        // Rewrites the end-time label every frame so it follows changes to the singleton's times.
        // Total tabs use m_Lab_TotalBanner and daily tabs use m_BanDailyTime.
        if (m_CurrentType == EMallEventType.TotalPay)
        {
            m_TimeMin = Singleton<Welfare_Surprise>.Inst.m_TotalPayTime.Minute.ToString();
            if (m_TimeMin.Length < 2)
            {
                m_TimeMin = "0" + m_TimeMin;
            }
            m_Lab_TotalBanner.text = string.Format(
                Text.Get(611080),
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTime.Year,
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTime.Month,
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTime.Day,
                Singleton<Welfare_Surprise>.Inst.m_TotalPayTime.Hour + ":" + m_TimeMin);
        }
        else if (m_CurrentType == EMallEventType.TotalSpend)
        {
            m_TimeMin = Singleton<Welfare_Surprise>.Inst.m_TotalSpendTime.Minute.ToString();
            if (m_TimeMin.Length < 2)
            {
                m_TimeMin = "0" + m_TimeMin;
            }
            m_Lab_TotalBanner.text = string.Format(
                Text.Get(611080),
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTime.Year,
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTime.Month,
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTime.Day,
                Singleton<Welfare_Surprise>.Inst.m_TotalSpendTime.Hour + ":" + m_TimeMin);
        }
        else if (m_CurrentType == EMallEventType.DailyPay)
        {
            m_TimeMin = Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Minute.ToString();
            if (m_TimeMin.Length < 2)
            {
                m_TimeMin = "0" + m_TimeMin;
            }
            m_BanDailyTime.GetComponent<UILabel>().text = string.Format(
                Text.Get(611080),
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Year,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Month,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Day,
                Singleton<Welfare_Surprise>.Inst.m_DailyPayTime.Hour + ":" + m_TimeMin);
        }
        else if (m_CurrentType == EMallEventType.DailySpend)
        {
            m_TimeMin = Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Minute.ToString();
            if (m_TimeMin.Length < 2)
            {
                m_TimeMin = "0" + m_TimeMin;
            }
            m_BanDailyTime.GetComponent<UILabel>().text = string.Format(
                Text.Get(611080),
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Year,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Month,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Day,
                Singleton<Welfare_Surprise>.Inst.m_DailySpendTime.Hour + ":" + m_TimeMin);
        }
    }
}
