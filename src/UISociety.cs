/*
 * Runs the guild screen, switching between child panels for the guild list, info, build, party,
 * war and store. It also keeps the tab sprites, the help icon and the red dots in step, and opens
 * or closes the shared activity and mall windows that show the party, war and store content.
 * SetOpenChildUI is the common path for changing the visible panel; the OnClick handlers and
 * OnOpenUI all go through it. The Society singleton's m_OpenType is shared state that the tab
 * handlers read so they can skip reopening the current tab. On open, the screen records in
 * m_FromUI which screen it came from and closes that screen; on close it reopens that screen
 * unless a Society flag says another window takes over.
 */
using UnityEngine;

public class UISociety : UIController 
{
    public  EGuildChildUIType m_CurOpenUI;
    public GameObject m_MainTabMenu;
    public UIButton[] m_TabBtnAry;

    public GameObject m_ReturnObj;
    public GameObject m_ServerGuildListUIObj;
    public MGuildListUI m_GuildListUI;
    public GameObject m_GuildInfoUIObj;
    public MGuildInfoUI m_GuildInfoUI;
    public MGuildBuildUI m_GuildBuildUI;
    /// <summary>
    /// Child panel roots, indexed by the integer value of EGuildChildUIType, so the array order
    /// must match the enum order.
    /// </summary>
    public GameObject[] m_UIObjAry;
    public GameObject m_QuestionObj;
    public GameObject m_BuildTabRedDot;
    private UIPanel m_MainPanel;

    public GameObject m_MallRedDot;
    public GameObject m_PartyRedDot;
    public bool m_IsOpenParty = false;
    private UIMain m_uimain;
    /// <summary>
    /// Screen the guild UI was opened from; OnOpenUI sets it and OnCloseUI uses it to reopen that
    /// screen.
    /// </summary>
    public EWhereToGuild m_FromUI = EWhereToGuild.Non;
    private bool _bool;
    string BG_DONE_NAME = "button_001_D";
    string BG_NON_NAME = "button_001_N";
    /// <summary>
    /// Passed to UIMall when the store tab opens.
    /// </summary>
    byte SocietyNum = 4;
    /// <summary>
    /// 控件加载完成后，进行的初始化
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Caches UIMain and its panel, then builds the scroll loops of all three child UIs before
        // any panel is shown.
        m_uimain = UIs.GetUI<UIMain>();
         m_MainPanel = m_uimain.GetComponent<UIPanel>();
        InitLoop();
        //初始化输入方式
        m_GuildListUI.m_InputName.keyboardType = UIInput.KeyboardType.Default;
        m_GuildListUI.m_InputInfo.keyboardType = UIInput.KeyboardType.Default;
        m_GuildInfoUI.m_InputSearch.keyboardType = UIInput.KeyboardType.Default;
        m_GuildInfoUI.m_InputAnnce.keyboardType = UIInput.KeyboardType.Default;
        m_GuildInfoUI.m_InputContent.keyboardType = UIInput.KeyboardType.Default;
        m_GuildInfoUI.m_InputInfo.keyboardType = UIInput.KeyboardType.Default;
    }

    private void QuestionControll(EGuildChildUIType iUIType)
    {
        // The help icon shows only on the guild list and when no child panel is chosen.
        if (iUIType == EGuildChildUIType.None || iUIType == EGuildChildUIType.GuildList)
        {
            m_QuestionObj.SetActive(true);
        }
        else
        {
            m_QuestionObj.SetActive(false);
        }
    }

    public void UpdateBuildTabRedDot()
    {
        // The build tab dot follows whether Society reports that a building can be upgraded.
        if (Singleton<Society>.Inst.IsCanUpgradBuild())
        {
            m_BuildTabRedDot.SetActive(true);
        }
        else
        {
            m_BuildTabRedDot.SetActive(false);
        }
    }

    public void UpdateMallTabRedDot()
    {
        // The flag is set by the first store entry for which IsGoodsSoldOut returns true, and the
        // dot is hidden in that case. The dot is shown only when no entry passes that check, which
        // includes an empty store.
        bool bHaveCanbuy = false;

        for (int i = 0; i < Singleton<Mall>.Inst.m_SocietyStore.Count; ++i)
        {
            if (MallUtil.IsGoodsSoldOut(Singleton<Mall>.Inst.m_SocietyStore[i]))
            {
                bHaveCanbuy = true;
                break;
            }
        }

        if(bHaveCanbuy)
        {
           m_MallRedDot.SetActive(false);
        }
        else
        {
          m_MallRedDot.SetActive(true);
        }

    }

   public void UpdatePartyRedDot()
    {
        // Shown when Society's activity red-point count is above zero, e.g. 3 shows the dot and 0
        // hides it.
        if(Singleton<Society>.Inst.GetActivityRedPoint() > 0)
        {
            m_PartyRedDot.SetActive(true);
        }
        else
        {
            m_PartyRedDot.SetActive(false);
        }
    }
    //设置公会子界面显示状态
    public void SetOpenChildUI(EGuildChildUIType iUIType)
    {
        //设置页签按钮状态
        SetTabBtnState(iUIType);
        //问号的显示与隐藏
        QuestionControll(iUIType);
            //控制UI显示
            for (int i = 0; i < m_UIObjAry.Length; i++)
            {
                // Only the slot whose index equals the enum value is activated. A value with no
                // matching slot leaves every panel hidden.
                if (i == (int)iUIType)
                {
                    m_UIObjAry[i].SetActive(true);
                }
                else
                {
                    m_UIObjAry[i].SetActive(false);
                }
            }
        
        // Party and War close UIActivity before reopening it with a different tag, so switching
        // between them always reopens the window with the new tag. GuildList and other values
        // leave Society's m_OpenType and the external windows as they were.
        switch (iUIType)
        {
            case EGuildChildUIType.Info:
                Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Info;
                m_IsOpenParty = false;
                // Info and Build have no external window, so both the activity and mall windows
                // are closed.
                UIs.CloseUI<UIActivity>();
                UIs.CloseUI<UIMall>();
                break;
            case EGuildChildUIType.Build:
                Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Build;
                m_IsOpenParty = false;
                UIs.CloseUI<UIActivity>();
                UIs.CloseUI<UIMall>();
                break;
            case EGuildChildUIType.Party:
                Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Party;
                // m_IsOpenParty is true only while the party tab is open; every other tab case
                // clears it.
                m_IsOpenParty = true;
                UIs.CloseUI<UIActivity>();
                UIs.CloseUI<UIMall>();
                UIs.OpenUI<UIActivity>(EActivityTag.Guild);

                break;
            case EGuildChildUIType.War:
                Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.War;
                m_IsOpenParty = false;
                UIs.CloseUI<UIActivity>();
                 UIs.CloseUI<UIMall>();
                UIs.OpenUI<UIActivity>(EActivityTag.War);

                break;
            case EGuildChildUIType.Store:
                Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Store;
                m_IsOpenParty = false;
                UIs.CloseUI<UIActivity>();
                // Store keeps its own mall window and only closes the activity window.
                UIs.OpenUI<UIMall>(SocietyNum);

                break;
            default:
                break;
        }
        UpdateUI(iUIType);
        UpdateMallTabRedDot();
        UpdateBuildTabRedDot();
        UpdatePartyRedDot();
        // UIMain is refreshed only while it is visible, which avoids touching a hidden main UI.
        if (UIs.Visible<UIMain>())
        {
            UIs.GetUI<UIMain>().UpdataUI(false, true);
        }
        // Tells the rookie guide which tab was opened, passing the tab's enum value as a byte.
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 16, (byte)iUIType);
    }

    public void InitLoop()
    {
        // Called once from OnLoadComplete, before the first SetOpenChildUI refreshes any child
        // panel.
        m_GuildListUI.InitLoop();
        m_GuildInfoUI.InitAllTabLoop();
        m_GuildBuildUI.InitLoop();
    }

    //界面更新
    public void UpdateUI(EGuildChildUIType iUIType)
    {
        // Only the guild list, info and build panels refresh themselves here. The party, war and
        // store content comes from the windows opened in SetOpenChildUI.
        switch (iUIType)
        {
            case EGuildChildUIType.GuildList:
                m_GuildListUI.UpdateUI();
                break;
            case EGuildChildUIType.Info:
                m_GuildInfoUI.UpdateUI();
                break;
            case EGuildChildUIType.Build:
                m_GuildBuildUI.UpdateUI();
                break;
            case EGuildChildUIType.Party:
                break;
            case EGuildChildUIType.War:
                break;
            case EGuildChildUIType.Store:
                break;
            default:
                break;
        }
    }
    public void SetTabBtnState(EGuildChildUIType iUIType)
    {
        // The guild list has no tab bar, so the whole menu is hidden instead of restyled.
        if (iUIType == EGuildChildUIType.GuildList)
        {
            m_MainTabMenu.SetActive(false);
        }
        else
        {
            m_MainTabMenu.SetActive(true);
            // Buttons are indexed by the same enum values as m_UIObjAry. The selected button gets
            // the done sprite for both its normal and hover states, and every other button gets
            // the normal sprite.
            for(int i = 0; i < m_TabBtnAry.Length; i++)
            {
                if (i == (int)iUIType)
                {
                    m_TabBtnAry[i].normalSprite = BG_DONE_NAME;
                    m_TabBtnAry[i].hoverSprite = BG_DONE_NAME;
                }
                else
                {
                    m_TabBtnAry[i].normalSprite = BG_NON_NAME;
                    m_TabBtnAry[i].hoverSprite = BG_NON_NAME;
                }
            }
        }
    }
    //信息界面的切换
    public void OnClick_Info()
    {

        // Does nothing while Society's open type is None; otherwise it switches to the info tab
        // through SetOpenChildUI.
        if (Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.None )
        {
            return;
        }
        SetOpenChildUI(EGuildChildUIType.Info);
    }

    private void ShowInfo()
    {
        Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Info;
        m_IsOpenParty = false;
        UIs.CloseUI<UIActivity>();
        UIs.CloseUI<UIMall>();
        UIs.CloseUI<UIFunctionColumns>();

    }
    //建筑界面的切换
    public void OnClick_Build()
    {

        // Each tab handler returns early when Society's open type already names its tab, so
        // reopening the same tab causes no rebuild.
        if (Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.Build)
        {
            return;
        }
        SetOpenChildUI(EGuildChildUIType.Build);
    }

    private void ShowBuild()
    {
        Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Build;
        Singleton<Society>.Inst.ShowAllBuildData();
        m_IsOpenParty = false;
        SetOpenChildUI(EGuildChildUIType.Build);
        UIs.CloseUI<UIActivity>();
        UIs.CloseUI<UIMall>();
        UIs.CloseUI<UIFunctionColumns>();


    }

    public void OnClick_Party()
    {
        if (Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.Party)
        {
            return;
        }
        SetOpenChildUI(EGuildChildUIType.Party);

    }

    private void ShowParty()
    {
        Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Party;
        UIs.CloseUI<UIActivity>();
        m_IsOpenParty = true;
        UIs.CloseUI<UIMall>();
        UIs.CloseUI<UIFunctionColumns>();
        UIs.OpenUI<UIActivity>(EActivityTag.Guild);


    }



    public void OnClick_War()
    {
        if (Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.War)
        {
            return;
        }
        SetOpenChildUI(EGuildChildUIType.War);

    }

    private void ShowWar()
    {
        Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.War;
        m_IsOpenParty = false;
        
        UIs.OpenUI<UIActivity>(EActivityTag.War);
        UIs.CloseUI<UIActivity>();

        UIs.CloseUI<UIMall>();
        UIs.CloseUI<UIFunctionColumns>();
    }



    public void OnClick_Store()
    {
        if (Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.Store)
        {
            return;
        }
        SetOpenChildUI(EGuildChildUIType.Store);

    }
    private void ShowStore()
    {
        Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Store;
        m_IsOpenParty = false; 
        SetOpenChildUI(EGuildChildUIType.Store);
        UIs.CloseUI<UIActivity>();
        UIs.CloseUI<UIFunctionColumns>();
        UIs.OpenUI<UIMall>(SocietyNum);
    }

    public void OnClick_Return()
    {
        // Return closes the guild screen through the same path OnCloseUI uses, together with its
        // mall and activity windows.
        CloseAllUI();
    }

    private void CloseAllUI()
    {
        // Closes the mall and activity windows, closes this screen, and sets the top status bar to
        // mode 1.
        UIs.CloseUI<UIMall>();
        UIs.CloseUI<UIActivity>();
        UIs.CloseUI<UISociety>();
        UIs.GetUI<UIMain_interface>().TopStatus(1, EMain_InterfaceStatusType.None);
        return;
    }
    public override bool CanOpenUI(params object[] paramList)
    {
        // Worked example: at level 11 the centred message is formatted from text 2073 with 12 and
        // false is returned. At level 12 or above, true is returned with no message.
        if(Singleton<Role>.Inst.roleData.level < 12)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073), (byte)12));
        }

        return Singleton<Role>.Inst.roleData.level >= 12;
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        // Clears the UI stack for this screen so that it opens with no previous screen to return
        // to.
        havePrevious = false;
        UIs.ClearUIStack("UISociety");
        // An empty parameter array opens no child panel. The else branch runs only when null is
        // passed explicitly.
        if (paramList != null)
        {
            if (paramList.Length > 0)
            {
                // The first parameter must be a boxed byte and the second a boxed int, because
                // unboxing casts need the exact type. With only one parameter, m_FromUI keeps its
                // previous value.
                SetOpenChildUI((EGuildChildUIType)((byte)paramList[0]));
            }
            if (paramList.Length > 1)
            {
                m_FromUI = (EWhereToGuild)((int)paramList[1]);
            }
        }
        else
        {
            // With no parameters, a player in a guild lands on the info tab and anyone else on the
            // guild list; the origin is then taken to be the main UI.
            if(Singleton<Society>.Inst.m_IsHaveGuild)
            {
                SetOpenChildUI(EGuildChildUIType.Info);
            }
            else
            {
                SetOpenChildUI(EGuildChildUIType.GuildList);
            }
            m_FromUI = EWhereToGuild.Main;
        }
        UIs.GetUI<UIMain_interface>().TopStatus(2, EMain_InterfaceStatusType.None);
        Singleton<Society>.Inst.Send_GetSupHeroData();
        Singleton<Society>.Inst.m_IsChatSupMeg = false;

        // The originating screen is closed last, after this screen has set its tab and status bar.
        CloseFromUI(m_FromUI);
    }
    //关闭上一个界面
    private void CloseFromUI(EWhereToGuild iWhereToGuild)
    {
        // Each origin has its UI stack entries cleared before it is closed, so closing this screen
        // cannot bring it back through the stack.
        switch(iWhereToGuild)
        {
            case EWhereToGuild.Main:
                UIs.GetUI<UIMain>().UpdataUI(false, true);
                UIs.CloseUI<UIFunctionColumns>();
                break;
            case EWhereToGuild.Feats:
                UIs.ClearUIStack(typeof(UIFeats));
                UIs.CloseUI<UIFeats>();
                break;
            case EWhereToGuild.Mission:
                UIs.ClearUIStack(typeof(UIMission));
                UIs.CloseUI<UIMission>();
                // The puzzle window is closed only if it exists and is visible, and Mission's
                // origin marker is reset to Non.
                if (UIs.GetUI<UIPuzzle>() != null && UIs.Visible<UIPuzzle>())
                {
                    UIs.CloseUI<UIPuzzle>();
                }
                Singleton<Mission>.Inst.M_INUIName = EWhereToGuild.Non;
                break;
            case EWhereToGuild.RoleMoreInfo:
                UIs.ClearUIStack(typeof(UIRoleMoreInfo));
                UIs.CloseUI<UIRoleMoreInfo>();
                UIs.ClearUIStack(typeof(UIMyRoles));
                UIs.CloseUI<UIMyRoles>();
                UIs.GetUI<UIMain>().UpdataUI(false, true);
                break;
            case EWhereToGuild.Bag:
                UIs.ClearUIStack(typeof(UIBag));
                UIs.CloseUI<UIBag>();
                UIs.GetUI<UIMain>().UpdataUI(false, true);
                break;
            default:
                break;

        }
    }

    //打开上一个界面
    private void OpenFromUI(EWhereToGuild iWhereToGuild)
    {
        // Mirrors CloseFromUI: it reopens the screen the guild UI was entered from, and the main
        // case restores the main interface and the lobby function columns.
        switch (iWhereToGuild)
        {

            case EWhereToGuild.Main:
                UIMain ruimain = UIs.GetUI<UIMain>();
                UIs.GetUI<UIMain>().UpdataUI(true, true);
                UIs.OpenUI<UIMain_interface>();
                UIs.OpenUI<UIFunctionColumns>(Consts.Lobby_Horizontal, Consts.Lobby_Vertical);
                break;
            case EWhereToGuild.Feats:
                UIs.OpenUI<UIFeats>();
                UIs.CloseUI<UIFunctionColumns>();
                break;
            case EWhereToGuild.Mission:
                UIs.OpenUI<UIMission>();
                UIs.CloseUI<UIFunctionColumns>();
                break;
            case EWhereToGuild.RoleMoreInfo:
                UIs.OpenUI<UIRoleMoreInfo>();
                break;
            case EWhereToGuild.Bag:
                UIs.OpenUI<UIBag>();
                break;
            default:
                break;
                
        }
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        // Closes the info panel's frame and asks the function columns to confirm their state
        // before deciding what to reopen.
        m_GuildInfoUI.CloseFrame();
        UIs.GetUI<UIFunctionColumns>().ConfirmationMessage();
        // When the activity flag is set, it is cleared and the origin is not reopened, so only
        // that single close skips the restore. The buy-cash, tutorial and bag flags also skip the
        // restore but are left as they are.
        if (Singleton<Society>.Inst.m_IsOpenActivity)
        {
            Singleton<Society>.Inst.m_IsOpenActivity = false;
        }
        else if (Singleton<Society>.Inst.m_IsOpenBuyCash || Singleton<Society>.Inst.m_IsOpenTutorial || Singleton<Society>.Inst.m_IsOpenBag)
        {

        }
        else
        {
            OpenFromUI(m_FromUI);
            
        }
       
        // Runs after the origin screen is reopened, so that screen is already open when the guild
        // windows close.
        CloseAllUI();

        return base.OnCloseUI(paramList);
    }
}
