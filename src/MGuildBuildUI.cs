/*
 * Drives the guild building panel. Choosing a tab pulls that tab's ServerBuildData list from the
 * Society singleton and feeds it to a recycling scroll view whose rows are MBuildData, then shows
 * the first row's details and upgrade costs. Clicking a row records it as the selected build,
 * highlights the target frame by kind, and refreshes the detail and cost area. The two upgrade
 * buttons check the daily count, the currency and the selected row's lock before they send a
 * consume request with that row's kind. SetOpenTab and UpdateNewData read the first pooled row, so
 * they need the row list to be non-empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MGuildBuildUI : MonoBehaviour
{
    public UILabel m_LabAttributes;
    public UILabel m_LabKind;
    public UILabel m_LabCurLevel;
    public UILabel m_LabNextLevel;
    public UILabel m_LabCurEffect;
    public UILabel m_LabNrxtEffect;
    public UISprite m_SpriteIcon;
    public UILabel m_LabTodayLastCount;
    public UILabel m_LabNeedExp;
    public UILabel m_LabSpendMoney;
    public UILabel m_LabSpendGoldLeaf;
    public UILabel m_LabGetLeft;
    public UILabel m_LabGetRight;
    public GameObject m_LockObj;
    public GameObject m_ConsumeObj;
    public UILabel m_LabMaxEffect;
    public UISlider m_ExpSlider;
    public UILabel m_LabTip;
    /// <summary>
    /// Buttons and labels are paired by index, and index i belongs to the EBuildTab whose value is
    /// i+1. SetTabBtnState walks the button array, so the label array must be at least as long.
    /// </summary>
    public UIButton[] m_TabBtnAry;
    public UILabel[] m_TabLabelAry;

    /// <summary>
    /// Cell size of the scroll loop, which InitLoop sets from the table sprite size plus spacing.
    /// </summary>
    public int MAX_TABLE_H = 0;
    public int MAX_TABLE_W = 0;

    public GameObject m_BuildTable;
    public UISprite m_SpriteTable;
    public UIScrollViewEx m_BuildLoop;
    public EBuildTab m_CurTab;
    public UIScrollView m_LoopScrollview;
    /// <summary>
    /// The currently selected row. The upgrade buttons read its kind and its lock flag.
    /// </summary>
    public MBuildData m_RecoreBuildData;

    public List<MBuildData> m_Build_List = new List<MBuildData>();
    public List<ServerBuildData> m_CurBuildList = new List<ServerBuildData>();

    BuildData m_CurBuildData;
    BuildData m_NextBuildData;

    /// <summary>
    /// Config for the same building kind at level 10, used only for the MAX text.
    /// </summary>
    BuildData m_CurBuildMaxLvData;

    /// <summary>
    /// Effect values for the current and the next level, after the percent scaling that
    /// UpdateContent may apply.
    /// </summary>
    UInt16 m_CurVaule;
    UInt16 m_NextVaule;

    /// <summary>
    /// Today's accumulated count from the action flags. Both upgrade buttons compare it with 5.
    /// </summary>
    UInt32 m_TodayCount;
    UInt32 m_SpendMonry;
    UInt32 m_SpendGoldLeaf;

    /// <summary>
    /// 設置標籤狀態
    /// </summary>
    /// <param name="iTab"></param>
    public void SetTabBtnState(EBuildTab iTab)
    {
        for (int i = 0; i < m_TabBtnAry.Length; i++)
        {
            // The first button belongs to enum value 1, so the tab with value 2 lights index 1.
            // The selected button gets an opaque background and white text, and the others get a
            // transparent background and brown text.
            if (i == (byte)iTab - 1)
            {
                m_TabBtnAry[i].defaultColor = new Color(1f, 1f, 1f, 1f);
                m_TabLabelAry[i].color = Color.white;
            }
            else
            {
                m_TabBtnAry[i].defaultColor = new Color(1f, 1f, 1f, 0f);
                m_TabLabelAry[i].color = new Color32(139, 109, 79, 255);
            }
        }
    }

    ///
    /// 設置初始Loop
    ///
    public void InitLoop()
    {
        //--------------- 設置迴圈參數 ---------------
        {
            // Spacing is added to the table sprite size, e.g. a 300x100 sprite gives cells of 335
            // wide and 108 high.
            MAX_TABLE_H = m_SpriteTable.height + 8;
            MAX_TABLE_W = m_SpriteTable.width + 35;
        }

        {
            // The loop is built for the current list count and calls OnSetData to fill each pooled
            // row. The ref argument writes the created rows into m_Build_List.
            m_BuildLoop.InitGetComponent<MBuildData>
            (

               2,
               10,
               new Vector2(MAX_TABLE_W, MAX_TABLE_H),
               m_BuildTable.transform.localPosition,

            m_CurBuildList.Count,
                 m_BuildTable.transform,
                 OnSetData,
                 ref m_Build_List,
                 null
            );
        }
        //--------------- 設置迴圈參數 ---------------
    }

    /// <summary>
    /// Loop設置資料（事件註冊在Loop）
    /// </summary>
    /// <param name="iIndex">資料index</param>
    /// <param name="iAyID">Loop物件index</param>
    public void OnSetData(int iIndex, int iAyID)
    {
        // iAyID picks the pooled row object and iIndex picks the data entry. A row past the end of
        // the list is hidden instead of filled.
        MBuildData tMBuildData = m_BuildLoop.GetObject(iAyID).GetComponent<MBuildData>();

        if (iIndex < m_CurBuildList.Count)
        {
            ServerBuildData tServerBuildData = m_CurBuildList[iIndex];

            tMBuildData.SetData(tServerBuildData);

            tMBuildData.gameObject.SetActive(true);
        }
        else
        {
            tMBuildData.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 表格點擊行為
    /// </summary>
    /// <param name="iObj">點擊的表格物件</param>
    public void OnClick_Build(GameObject iObj)
    {
        MBuildData tMBuildData = iObj.GetComponent<MBuildData>();
        m_RecoreBuildData = tMBuildData;
        // The clicked kind is stored on the Society singleton as well as on this panel.
        Singleton<Society>.Inst.m_CurClickBuildKind = tMBuildData.m_KindNum;

        SetTargetIcon(tMBuildData.m_KindNum);
        UpdateContent(tMBuildData.m_ServerBuildData);

         UpdateConsumeInfo();
    }

    /// <summary>
    /// 設置靶心圖
    /// </summary>
    public void SetTargetIcon(byte iKindNum)
    {
        // Matching is by kind, not by row object, so every pooled row showing that kind gets the
        // frame. Each row's kind is the one SetData last wrote.
        for (int i = 0; i < m_Build_List.Count; i++)
        {
            if (m_Build_List[i].m_KindNum == iKindNum)
            {
                m_Build_List[i].m_TargetFrame.SetActive(true);
            }
            else
            {
                m_Build_List[i].m_TargetFrame.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 回去第一個Build資料
    /// </summary>
    public MBuildData GetFirstBuildData()
    {
        return m_Build_List[0] != null ? m_Build_List[0] : null;
    }

    public void CloseAllTargetIcon()
    {
        for (int i = 0; i < m_Build_List.Count; i++)
        {
            m_Build_List[i].m_TargetFrame.SetActive(false);
        }
    }

    public void UpdateContent(MBuildData iData)
    {
    }

    public void UpdateContent(ServerBuildData iData)
    {
        // Config is fetched for the current level, the next level and level 10. At level 10 the
        // consume area is hidden further down.
        m_CurBuildData = Singleton<Society>.Inst.GetBuildData(iData.m_eBuildKind, iData.m_Level);
        m_NextBuildData = Singleton<Society>.Inst.GetBuildData(iData.m_eBuildKind, (byte)(iData.m_Level + 1));
        m_CurBuildMaxLvData = Singleton<Society>.Inst.GetBuildData(iData.m_eBuildKind, 10);
        m_LabAttributes.text = Text.Get(m_CurBuildData.MainAttribStr);

        m_LabKind.text = Text.Get(m_CurBuildData.SecAttribStr);

        // Kinds 31 and 32 each get their own fixed tip text. Every other kind gets a template
        // filled with its secondary attribute text.
        if (m_CurBuildData.Kind == 31)
        {
            m_LabTip.text = Text.Get(517037);
        }
        else if (m_CurBuildData.Kind == 32)
        {
            m_LabTip.text = Text.Get(517038);
        }
        else
        {
            m_LabTip.text = string.Format(Text.Get(517036), Text.Get(m_CurBuildData.SecAttribStr));
        }

        m_LabCurLevel.text = string.Format(Text.Get(517017), m_CurBuildData.BuildLv.ToString("00"));

        m_LabNextLevel.text = string.Format(Text.Get(517017), m_NextBuildData.BuildLv.ToString("00"));

        // On the Sec tab or for GuildPvp, every kind except the three Hp_ kinds is shown as a
        // percent of BuildValue/100. For example, BuildValue 250 shows 2 and the text (MAX+2%),
        // because integer division drops the remainder.
        if (iData.m_Tab == (byte)EBuildTab.Sec || iData.m_eBuildKind == EBuildKind.GuildPvp)
        {
            // 「攻擊/護甲/輔助提升」
            if(iData.m_eBuildKind == EBuildKind.Hp_Atk ||
               iData.m_eBuildKind == EBuildKind.Hp_Def||
               iData.m_eBuildKind == EBuildKind.Hp_Sup)
            {
                m_CurVaule = m_CurBuildData.BuildValue;
                m_NextVaule = m_NextBuildData.BuildValue;
                m_LabMaxEffect.text = "(MAX+" + m_CurBuildMaxLvData.BuildValue + ")";
            }
            else
            {
                m_CurVaule = (ushort)(m_CurBuildData.BuildValue / 100);
                m_NextVaule = (ushort)(m_NextBuildData.BuildValue / 100);
                m_LabMaxEffect.text = "(MAX+" + m_CurBuildMaxLvData.BuildValue / 100 + "%)";
            }
          
        }
        else
        {
            m_CurVaule = m_CurBuildData.BuildValue;
            m_NextVaule = m_NextBuildData.BuildValue;
            m_LabMaxEffect.text = "(MAX+" + m_CurBuildMaxLvData.BuildValue + ")";
        }

        // Each level's localized effect template is filled with the value chosen above.
        m_LabCurEffect.text = string.Format(Text.Get(m_CurBuildData.BuildStr), m_CurVaule);

        m_LabNrxtEffect.text = string.Format(Text.Get(m_NextBuildData.BuildStr), m_NextVaule);
        
        m_SpriteIcon.spriteName = m_CurBuildData.BuildPicId.ToString();

        m_LabNeedExp.text = string.Format(Text.Get(517010), iData.m_Exp, m_NextBuildData.NeedExp);

        // Both values are cast to float so the ratio stays fractional, e.g. 30 of 120 gives 0.25
        // instead of the integer 0.
        m_ExpSlider.value = (float)iData.m_Exp / (float)m_NextBuildData.NeedExp;

        // Same lock rule as MBuildData: the guild level number is compared with the next level's
        // LimitLv.
        if (Singleton<Society>.Inst.GetGuildlvToNum() < m_NextBuildData.LimitLv)
        {
            m_LockObj.SetActive(true);
        }
        else
        {
            m_LockObj.SetActive(false);
        }

        // Level 10 is the level used for the MAX lookup, and at that level the cost area is
        // hidden.
        if (iData.m_Level == 10)
        {
            m_ConsumeObj.SetActive(false);
        }
        else
        {
            m_ConsumeObj.SetActive(true);
        }
    }

    /// <summary>
    /// 更新整個UI（外部調用）
    /// </summary>
    public void UpdateUI()
    {
        SetOpenTab(EBuildTab.Main);
    }

    /// <summary>
    ///開關標籤頁
    /// </summary>
    public void SetOpenTab(EBuildTab iTab)
    {
        // The tab is stored on Society as well as locally before the list for it is fetched.
        Singleton<Society>.Inst.m_CurBuildTab = iTab;
       
        m_CurTab = iTab;
        SetTabBtnState(iTab);

        // Springs the loop's panel toward a fixed offset, then the loop is reinitialised with the
        // new count through RsInit.
        SpringPanel.Begin(m_BuildLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);

        m_CurBuildList = Singleton<Society>.Inst.GetBuildTabData(iTab);
        m_BuildLoop.RsInit(m_CurBuildList.Count);

        // The first pooled row becomes the selection, both on Society and on this panel.
        MBuildData tMBuildData = GetFirstBuildData();

        Singleton<Society>.Inst.m_RecoreBuildData   =  tMBuildData;
        m_RecoreBuildData                           =  tMBuildData;

        SetTargetIcon(tMBuildData.m_KindNum);
        UpdateContent(tMBuildData.m_ServerBuildData);
        UpdateConsumeInfo();
    }

    /// <summary>
    /// 更新Loop資料
    /// </summary>
    public void UpdateLoopData(EBuildTab iTab)
    {
        m_CurBuildList = Singleton<Society>.Inst.GetBuildTabData(iTab);
        m_BuildLoop.ReSetDataCount(m_CurBuildList.Count);
    }

    /// <summary>
    /// 更新所需資料 （切換標籤後，經驗值升級後去掉靶心圖、重置下方顯示內容到第一個Build內容）
    /// </summary>
    /// <param name="iTab"></param>
    public void UpdateNewData(EBuildTab iTab)
    {
        // Same sequence as SetOpenTab, but without the spring scroll. The loop keeps its rows and
        // only gets a new data count through UpdateLoopData.
        Singleton<Society>.Inst.m_CurBuildTab = iTab;

        m_CurTab = iTab;

        //tab btn sets
        SetTabBtnState(iTab);

         UpdateLoopData(iTab);

        MBuildData tMBuildData = GetFirstBuildData();

        Singleton<Society>.Inst.m_RecoreBuildData = tMBuildData;
        m_RecoreBuildData = tMBuildData;

        SetTargetIcon(tMBuildData.m_KindNum);
        UpdateContent(tMBuildData.m_ServerBuildData);
        UpdateConsumeInfo();
    }

    /// <summary>
    /// 更新 內部花費（顯示當日總次數、給/吃出去的經驗值、Md、GoldLeaf文字）
    /// </summary>
    public void UpdateConsumeInfo()
    {
        // The daily limit comes from the BuildByMoney sell entry and is shown next to the
        // accumulated count. Reward rows 39 and 40 supply the amounts for the left and right
        // labels.
        UISellData tUISellData = Singleton<Data>.Inst.uiSellData[EUISell.BuildByMoney];

        var tActivityDataLeft = Singleton<Data>.Inst.guildActivityRewardData[39];
        var tActivityDataRight = Singleton<Data>.Inst.guildActivityRewardData[40];

        m_TodayCount = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (UInt16)EActionFlag.DailyLimitGuildBuildAccumulate);
        //today count

        m_LabTodayLastCount.text = string.Format(Text.Get(517005), m_TodayCount, tUISellData.buyLimit);

        //Md cost        
        m_SpendMonry = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BuildByMoney, 1);
        m_LabSpendMoney.text = m_SpendMonry.ToString();

        //G-Leaf cost
        m_SpendGoldLeaf = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BuildByCash, 1);

        // Once the BuildByCash consumer count reaches the money entry's buy limit, the shown
        // gold-leaf price is replaced by a fixed 80 instead of the looked-up price.
        byte tCount = Singleton<Mall>.Inst.uiConsumer[EUISell.BuildByCash].count;

        if (tCount >= tUISellData.buyLimit)
        {
            m_SpendGoldLeaf = 80;
        }

        m_LabSpendGoldLeaf.text = m_SpendGoldLeaf.ToString();

        //Gain/Lose
        m_LabGetLeft.text = string.Format(Text.Get(517020), tActivityDataLeft.rewardData[0].stackCount);
        // Only the first reward of each row feeds its label.
        m_LabGetRight.text = string.Format(Text.Get(517020), tActivityDataRight.rewardData[0].stackCount);

        UISociety tUISociety = UIs.GetUI<UISociety>() as UISociety;
        // The society window's red dot is refreshed only while that window is open and visible.
        if (tUISociety != null && tUISociety.isVisible == true)
        {
            tUISociety.UpdateBuildTabRedDot();
        }
    }

    /// <summary>
    /// M錢升級按鈕
    /// </summary>
    public void OnClick_MonryUpgrad()
    {
        UInt32 tSpendCount = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BuildByMoney, 1);

        // The checks run in this order: daily count (cap 5), then money, then lock. Only when all
        // three pass are the record id and the own-upgrade flag set and the request sent with the
        // selected kind.
        if (m_TodayCount >= 5)
        {
            UIs.AddCenterMessage(Text.Get(517015));
            return;
        }

        if (Singleton<Role>.Inst.CheckPrice(ECurrency.Money, tSpendCount) == false) { return; }

        if (m_RecoreBuildData.m_IsLock)// 若沒開啟建築則無法貢獻
        {
            UIs.AddCenterMessage(Text.Get(517035));
            return;
        }

        Singleton<Society>.Inst.RecordUpgradTypeId = 40;
        Singleton<Society>.Inst.m_IsMeUpgrad = true;

        Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuildByMoney, 1, 0, new UIConsumerParams(m_RecoreBuildData.m_KindNum));
    }

    public void OnClick_GoldLeafUpgrad()
    {
        // Same checks as the money button, but in Cash. The price checked is always the looked-up
        // one, even when UpdateConsumeInfo displays the fixed value.
        UInt32 tSpendCount = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BuildByCash, 1);

        if (m_TodayCount >= 5)
        {
            UIs.AddCenterMessage(Text.Get(517015));
            return;
        }

        if (Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, tSpendCount) == false) { return; }

        if (m_RecoreBuildData.m_IsLock)// 若沒開啟建築則無法貢獻
        {
            UIs.AddCenterMessage(Text.Get(517035));

            return;
        }

        Singleton<Society>.Inst.RecordUpgradTypeId = 41;
        Singleton<Society>.Inst.m_IsMeUpgrad = true;

        Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuildByCash, 1, 0, new UIConsumerParams(m_RecoreBuildData.m_KindNum));
    }

    public void OnClick_MainTab()
    {
        // Frames are cleared before the switch, and SetOpenTab then marks the first row's kind
        // again.
        CloseAllTargetIcon();
        m_CurTab = EBuildTab.Main;
        SetOpenTab(m_CurTab);
    }

    public void OnClick_SecTab()
    {
        CloseAllTargetIcon();
        m_CurTab = EBuildTab.Sec;
        SetOpenTab(m_CurTab);
    }

    public void OnClick_BuildTab()
    {
        CloseAllTargetIcon();
        m_CurTab = EBuildTab.Build;
        SetOpenTab(m_CurTab);
    }
}
