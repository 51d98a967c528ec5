/*
 * Routes a numeric link code to the game window it names. OpenUI casts the byte to EUILink and,
 * for each case, either reports whether the target window exists and is visible (when iCheckOpen
 * is set) or opens it. Some cases first check role level, energy, bag space, guild membership or
 * event state. When a link needs a child view inside a window that is not ready in the same frame,
 * Start_Coroutine queues a follow-up step and Implement polls until the window of type T exists,
 * then runs it. The shared m_Start and m_CenterReadyTime fields allow only one such pending step
 * at a time.
 */
#define DEBUG_LEVEL_LOG
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILink : Singleton<UILink>
{
    /// <summary>
    /// Set to true at the start of every OpenUI call, including pure visibility checks, and set
    /// back to false only by the default case for unrecognised link codes.
    /// </summary>
    public bool UnLock;
    private bool _UILinkOpening = false;
    /// <summary>
    /// The setter changes the value only while it is already true, so outside code can clear the
    /// flag or keep it true but can never raise it; only OpenUI sets it to true.
    /// </summary>
    public bool UILinkOpening
    {
        set
        {
            if (_UILinkOpening == true)
                _UILinkOpening = value;
        }
        get
        {
            return _UILinkOpening;
        }
    }
    /// <summary>
    /// True while a queued follow-up step is waiting for its window. It blocks any second
    /// Start_Coroutine request until Implement either finds the window or times out.
    /// </summary>
    private bool m_Start = false;
    /// <summary>
    /// Seconds spent polling for the current queued step. Implement adds 0.1 on each attempt and
    /// gives up once the total passes 3.
    /// </summary>
    private float m_CenterReadyTime = 0f;
    private EPuzzleLevel m_PuzzleLevel;

    /// <summary>
    /// Cleared at the start of every OpenUI call. Only the EUIName setter gives it another value.
    /// </summary>
    private string _EUIName = string.Empty;
    /// <summary>
    /// The setter assigns only when the value differs, which has the same result as an
    /// unconditional assignment for strings.
    /// </summary>
    public string EUIName
    {
        set
        {
            if (_EUIName != value)
            {
                _EUIName = value;
            }
        }
        get
        {
            return _EUIName;
        }
    }
    /// <summary>
    /// Returns true when the link was handled, even if a gate below only showed a message and
    /// opened nothing. With iCheckOpen, it opens nothing and returns whether the relevant window
    /// instance exists and is visible. The state flags are still set, because the switch runs after
    /// they are written. iUI records where the request came from. The guild cases pass it on, and
    /// Mission requests also set UIMission.m_ResetOrGoToOtherUI.
    /// </summary>
    public bool OpenUI(byte ikind, bool iCheckOpen = false, EWhereToGuild iUI = EWhereToGuild.Main)
    {
        // The state is set before the switch, so every case starts from the same flags. The
        // default case is the only one that reverts them.
        _UILinkOpening = true;
        UnLock = true;
        _EUIName = string.Empty;
        if (iUI == EWhereToGuild.Mission)
        {
            UIMission.m_ResetOrGoToOtherUI = true;
        }
        // Any byte value without a matching case, including values outside the enum, falls to
        // default and returns false.
        switch ((EUILink)ikind)
        {
            // None returns false but keeps the flags raised above, unlike the default case.
            case EUILink.None:
                return false;
            case EUILink.UILoginAward:
                if (iCheckOpen) { return UIs.GetUI<UILoginAward>() != null && UIs.Visible<UILoginAward>() ? true : false; }
                UIs.OpenUI<UILoginAward>();
                return true;
            case EUILink.UIMain:
                if (iCheckOpen) { return UIs.GetUI<UIMain>() != null && UIs.Visible<UIMain>() ? true : false; }
                UIs.OpenUI<UIMain>();
                return true;
            case EUILink.UIDeposit:
                if (iCheckOpen) { return UIs.GetUI<UIDeposit>() != null && UIs.Visible<UIDeposit>() ? true : false; }
                UIs.OpenUI<UIDeposit>();
                return true;
            case EUILink.UISystem:
                if (iCheckOpen) { return UIs.GetUI<UISystem>() != null && UIs.Visible<UISystem>() ? true : false; }
                UIs.OpenUI<UISystem>();
                return true;
            case EUILink.UIWelfare_Surprise:
                if (iCheckOpen) { return UIs.GetUI<UIWelfare_Surprise>() != null && UIs.Visible<UIWelfare_Surprise>() ? true : false; }
                UIs.OpenUI<UIWelfare_Surprise>();
                return true;
            case EUILink.UIWelfare_Surprise_flag:
                if (iCheckOpen) { return UIs.GetUI<UIWelfare_Surprise>() != null && UIs.Visible<UIWelfare_Surprise>() ? true : false; }
                UIs.OpenUI<UIWelfare_Surprise>();
                // The surprise page is opened first. The queued step then simulates a button click
                // once UIWelfare_Surprise exists, which may not be in this same frame.
                Start_Coroutine<UIWelfare_Surprise>(UIWelfare_Surprise_flag());
                return true;
            case EUILink.UIMyRoles:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                // Each UIMyRoles case chooses its start state through this argument.
                // UIRoleMoreInfo passes Zero, while this case and the armor case pass MyRoles.
                UIs.OpenUI<UIMyRoles>(EMyRolesState.MyRoles);
                return true;
            case EUILink.UIRoleMoreInfo:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>(EMyRolesState.Zero);
                return true;
            case EUILink.UIRoleMoreInfo_armor:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>(EMyRolesState.MyRoles);
                // The armor view is a child UIRoleMoreInfo window. It can open only after
                // UIMyRoles exists, so it is queued and not opened directly.
                Start_Coroutine<UIMyRoles>(UIRoleMoreInfo_armor());
                return true;
            case EUILink.UIRoleMoreInfo_fate:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>();
                return true;
            case EUILink.UIRoleMoreInfo_recruit:
                if (iCheckOpen) { return UIs.GetUI<UIRoleMoreInfo>() != null && UIs.Visible<UIRoleMoreInfo>() ? true : false; }
                // Opens the overview tab directly with hero index 0, without going through
                // UIMyRoles.
                UIs.OpenUI<UIRoleMoreInfo>(true, ERoleMoreInfo.UIOverviewInfo, 0);
                return true;
            case EUILink.UIBag:
                if (iCheckOpen) { return UIs.GetUI<UIBag>() != null && UIs.Visible<UIBag>() ? true : false; }
                UIs.OpenUI<UIBag>();
                return true;
            // UISociety and UISociety_establish share this body. Both open the guild's Info tab or
            // the guild list.
            case EUILink.UISociety:
            case EUILink.UISociety_establish:
                if (iCheckOpen) { return UIs.GetUI<UISociety>() != null && UIs.Visible<UISociety>() ? true : false; }
                // A member of a guild asks the server for guild info with the wanted tab; that
                // request is passed the tab and iUI. A player with no guild gets the guild list
                // opened at once, stale guild data replaced by an empty PlayerGuildInfo, and a
                // request for the server's guild list.
                if (Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Info, iUI);
                }
                else
                {
                    UIs.OpenUI<UISociety>(EGuildChildUIType.GuildList, iUI);
                    Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
                    Singleton<Society>.Inst.SendGetServerGuildList();
                }
                // The requesting screen is stored on Mission on both paths, so the society flow
                // knows where the link came from.
                Singleton<Mission>.Inst.M_INUIName = iUI;
                return true;
            // Same pattern as the Info case, but it asks for the Party tab.
            case EUILink.UISociety_activity:
                if (iCheckOpen) { return UIs.GetUI<UISociety>() != null && UIs.Visible<UISociety>() ? true : false; }
                if (Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Party, iUI);
                }
                else
                {
                    UIs.OpenUI<UISociety>(EGuildChildUIType.GuildList, iUI);
                    Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
                    Singleton<Society>.Inst.SendGetServerGuildList();
                }
                Singleton<Mission>.Inst.M_INUIName = iUI;
                return true;
            // Same pattern, but it asks for the Build tab.
            case EUILink.UISociety_martialarts:
                if (iCheckOpen) { return UIs.GetUI<UISociety>() != null && UIs.Visible<UISociety>() ? true : false; }
                if (Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Build, iUI);
                }
                else
                {
                    UIs.OpenUI<UISociety>(EGuildChildUIType.GuildList, iUI);
                    Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
                    Singleton<Society>.Inst.SendGetServerGuildList();
                }
                Singleton<Mission>.Inst.M_INUIName = iUI;
                return true;
            // Same pattern, but it asks for the Store tab.
            case EUILink.UISociety_store:
                if (iCheckOpen) { return UIs.GetUI<UISociety>() != null && UIs.Visible<UISociety>() ? true : false; }
                if (Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Store, iUI);
                }
                else
                {
                    UIs.OpenUI<UISociety>(EGuildChildUIType.GuildList, iUI);
                    Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
                    Singleton<Society>.Inst.SendGetServerGuildList();
                }
                Singleton<Mission>.Inst.M_INUIName = iUI;
                return true;
            // Same pattern, but it asks for the War tab.
            case EUILink.UISociety_war:
                if (iCheckOpen) { return UIs.GetUI<UISociety>() != null && UIs.Visible<UISociety>() ? true : false; }
                if (Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.War, iUI);
                }
                else
                {
                    UIs.OpenUI<UISociety>(EGuildChildUIType.GuildList, iUI);
                    Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
                    Singleton<Society>.Inst.SendGetServerGuildList();
                }
                Singleton<Mission>.Inst.M_INUIName = iUI;
                return true;
            case EUILink.UIActivity:
                if (iCheckOpen) { return UIs.GetUI<UIMain>() != null && UIs.Visible<UIMain>() ? true : false; }
                UIs.OpenUI<UIMain>();
                // If the main NPC object is inactive, the scene NPC registered for the Activity
                // interface is clicked through code. This takes the same path as the player
                // tapping that NPC. The lookup assumes m_SecneNpcList holds an Activity entry.
                if (!UIs.GetUI<UIMain>().m_Main_NPC.gameObject.activeSelf)
                {
                    UIMain.m_SecneNpcList[EInterFaceKind.Activity].m_ModelController.m_RoleController.OnClickOpenUI();
                }
                return true;
            case EUILink.UIActivity_normal:
                if (iCheckOpen) { return UIs.GetUI<UIActivity>() != null && UIs.Visible<UIActivity>() ? true : false; }
                // The three UIActivity cases differ only in the tag passed, which selects the tab:
                // Normal, PVP or Interface.
                UIs.OpenUI<UIActivity>(new object[]{ EActivityTag.Normal });
                return true;
            case EUILink.UIActivity_competition:
                if (iCheckOpen) { return UIs.GetUI<UIActivity>() != null && UIs.Visible<UIActivity>() ? true : false; }
                UIs.OpenUI<UIActivity>(new object[] { EActivityTag.PVP });
                return true;
            case EUILink.UIActivity_ui:
                if (iCheckOpen) { return UIs.GetUI<UIActivity>() != null && UIs.Visible<UIActivity>() ? true : false; }
                UIs.OpenUI<UIActivity>(new object[] { EActivityTag.Interface });
                return true;
            case EUILink.UIMission:
                if (iCheckOpen) { return UIs.GetUI<UIMission>() != null && UIs.Visible<UIMission>() ? true : false; }
                UIs.OpenUI<UIMission>();
                return true;
            case EUILink.UILeaderboard:
                if (iCheckOpen) { return UIs.GetUI<UILeaderboard>() != null && UIs.Visible<UILeaderboard>() ? true : false; }
                UIs.OpenUI<UILeaderboard>();
                return true;
            case EUILink.UIIndiana:
                if (iCheckOpen) { return UIs.GetUI<UIIndiana>() != null && UIs.Visible<UIIndiana>() ? true : false; }
                UIs.OpenUI<UIIndiana>();
                return true;
            case EUILink.UIChat:
                if (iCheckOpen) { return UIs.GetUI<UIChat>() != null && UIs.Visible<UIChat>() ? true : false; }
                // This dereferences the current UIChat instance directly, so the chat window must
                // already exist for this link to work.
                UIs.GetUI<UIChat>().UILinkOpenWord(EUILink.UIChat);
                return true;
            case EUILink.UILetter:
                if (iCheckOpen) { return UIs.GetUI<UILetter>() != null && UIs.Visible<UILetter>() ? true : false; }
                // The mail window is not opened here. A mail request is sent with true instead,
                // and any opening happens in the Letter flow.
                Singleton<Letter>.Inst.SendGetMail(true);
                return true;
            case EUILink.UIFriends:
                if (iCheckOpen) { return UIs.GetUI<UIFriends>() != null && UIs.Visible<UIFriends>() ? true : false; }
                UIs.OpenUI<UIFriends>();
                return true;
            case EUILink.MartialartsCheats:
                if (iCheckOpen) { return UIs.GetUI<UIMysteryScroll>() != null && UIs.Visible<UIMysteryScroll>() ? true : false; }
                UIs.OpenUI<UIMysteryScroll>();
                return true;
            case EUILink.Achievement:
                if (iCheckOpen) { return UIs.GetUI<UIFeats>() != null && UIs.Visible<UIFeats>() ? true : false; }
                // The static flag is set before opening so that UIFeats can read it while it
                // opens.
                UIFeats.FirstOne = true;
                UIs.OpenUI<UIFeats>();
                return true;
            case EUILink.UIGashapon:
                if (iCheckOpen) { return UIs.GetUI<UIGashapon>() != null && UIs.Visible<UIGashapon>() ? true : false; }
                UIs.OpenUI<UIGashapon>();
                return true;
            case EUILink.UIPuzzle:
                if (iCheckOpen) { return UIs.GetUI<UIPuzzle>() != null && UIs.Visible<UIPuzzle>() ? true : false; }
                // When the mission flow marked the puzzle as its target, this link closes the
                // mission window and clears the mark instead of opening the puzzle. It still
                // returns true.
                if (Singleton<Mission>.Inst.m_UIName == ELinkUIName.UIPuzzle)
                {
                    UIs.CloseUI<UIMission>();
                    Singleton<Mission>.Inst.m_UIName = ELinkUIName.None;
                    return true;
                }
                // The joystick window is closed before the puzzle opens. The level-switch cases do
                // the same.
                UIs.CloseUI<UIJoystick>();
                UIs.OpenUI<UIPuzzle>(new object[] { EPuzzleLevel.Normal });
                return true;
            case EUILink.UIStageInfo:
                if (iCheckOpen) { return UIs.GetUI<UIWorldStageHUD>() != null && UIs.Visible<UIWorldStageHUD>() ? true : false; }
                // Builds the stage HUD argument so that the camera targets the role's current
                // stage.
                WorldStageData iWSD = new WorldStageData();
                iWSD.CameraTargetType = EWorldMapObjType.Stage;
                iWSD.TargetStageID = Singleton<Role>.Inst.m_CurStageID;
                UIs.OpenUI<UIWorldStageHUD>(iWSD);
                return true;
            case EUILink.UIMall:
                if (iCheckOpen) { return UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>() ? true : false; }
                UIs.OpenUI<UIMall>();
                return true;
            // WorldMap, Auction, GOMost and Memoirs report not open on a check and return true
            // otherwise, without opening any window.
            case EUILink.WorldMap:
                if (iCheckOpen) { return false; }
                return true;
            case EUILink.arena:
                if (iCheckOpen) { return UIs.GetUI<UIArena_Hall>() != null && UIs.Visible<UIArena_Hall>() ? true : false; }
                UIs.OpenUI<UIArena_Hall>();
                return true;
            case EUILink.arenastore:
                if (iCheckOpen) { return UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>() ? true : false; }
                // The arena hall receives the arenastore link code as its argument, which selects
                // its store view.
                UIs.OpenUI<UIArena_Hall>(new object[] { EUILink.arenastore });
                return true;
            case EUILink.Auction:
                if (iCheckOpen) { return false; }
                return true;
            case EUILink.UIWelfare:
                if (iCheckOpen) { return UIs.GetUI<UIWelfare>() != null && UIs.Visible<UIWelfare>() ? true : false; }
                UIs.OpenUI<UIWelfare>();
                return true;
            case EUILink.UIBuy_interface_silver:
                if (iCheckOpen) { return UIs.GetUI<UIBuy_interface>() != null && UIs.Visible<UIBuy_interface>() ? true : false; }
                // Any buy window already shown is closed first, so it is opened again with the new
                // sell mode. The three buy cases share this pattern and differ only in the EUISell
                // value.
                if (UIs.Visible<UIBuy_interface>())
                {
                    UIs.CloseUI<UIBuy_interface>();
                }
                UIs.OpenUI<UIBuy_interface>(new object[] { EUISell.BuySilver });
                return true;
            case EUILink.UIBuy_interface_spirit:
                if (iCheckOpen) { return UIs.GetUI<UIBuy_interface>() != null && UIs.Visible<UIBuy_interface>() ? true : false; }
                if (UIs.Visible<UIBuy_interface>())
                {
                    UIs.CloseUI<UIBuy_interface>();
                }
                UIs.OpenUI<UIBuy_interface>(new object[] { EUISell.BuyEnergy });
                return true;
            case EUILink.UIBuy_interface_flag:
                if (iCheckOpen) { return UIs.GetUI<UIBuy_interface>() != null && UIs.Visible<UIBuy_interface>() ? true : false; }
                if (UIs.Visible<UIBuy_interface>())
                {
                    UIs.CloseUI<UIBuy_interface>();
                }
                UIs.OpenUI<UIBuy_interface>(new object[] { EUISell.BuyPhysical });
                return true;
            case EUILink.GOMost:
                if (iCheckOpen) { return false; }
                return true;
            case EUILink.UIActivity_Pinjiu:
                if (iCheckOpen) { return UIs.GetUI<UIActivity_Pinjiu>() != null && UIs.Visible<UIActivity_Pinjiu>() ? true : false; }
                // The beer contest entry passes three gates in order: role level against the
                // activity's requireLv, energy against ActivityNeed.parameters[1], then free bag
                // space. Each failed gate shows a message and still returns true. For example, a
                // level 18 role with requireLv 20 stops at the first gate and never sends the
                // request.
                if (Singleton<Role>.Inst.roleData.level < Singleton<Data>.Inst.m_DactivityData[(byte)EActivityTag.BeerContest].requireLv)
                {
                    UIs.AddCenterMessage(Text.Get(2210));
                    return true;
                }
                ushort businspiritnumber = Singleton<Role>.Inst.roleData.energy;
                ActivityData m_DActivityData_temp = Singleton<Data>.Inst.m_DactivityData[(byte)EActivityTag.BeerContest];
                if (businspiritnumber < m_DActivityData_temp.ActivityNeed.parameters[1])
                {
                    UIs.AddCenterMessage(Text.Get(307));
                    return true;
                }
                if (Singleton<Bag>.Inst.IsBagFull())
                {
                    Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByBag);
                    return true;
                }
                // Enrolment is a server request only; this code opens no window for it.
                ClientSocket.Send((byte)EPro.Activity, (byte)EPackage.ActivityEnrollBeerContest);
                return true;
            case EUILink.Memoirs:
                if (iCheckOpen) { return false; }
                return true;
            case EUILink.UIPuzzle_LevelSwitch1:
                if (iCheckOpen) { return UIs.GetUI<UIPuzzle>() != null && UIs.Visible<UIPuzzle>() ? true : false; }
                // PuzzleCheck indexes are 0, 1 and 2, which select Normal, Hard and Hero. A failed
                // check has already shown its message, and the case still returns true.
                if (PuzzleCheck(0))
                {
                    UIs.CloseUI<UIJoystick>();
                    UIs.OpenUI<UIPuzzle>(new object[] { EPuzzleLevel.Normal });
                }
                return true;
            case EUILink.UIPuzzle_LevelSwitch2:
                if (iCheckOpen) { return UIs.GetUI<UIPuzzle>() != null && UIs.Visible<UIPuzzle>() ? true : false; }
                if (PuzzleCheck(1))
                {
                    UIs.CloseUI<UIJoystick>();
                    UIs.OpenUI<UIPuzzle>(new object[] { EPuzzleLevel.Hard });
                }
                return true;
            case EUILink.UIPuzzle_LevelSwitch3:
                if (iCheckOpen) { return UIs.GetUI<UIPuzzle>() != null && UIs.Visible<UIPuzzle>() ? true : false; }
                if (PuzzleCheck(2))
                {
                    UIs.CloseUI<UIJoystick>();
                    UIs.OpenUI<UIPuzzle>(new object[] { EPuzzleLevel.Hero });
                }
                return true;
            case EUILink.UIGashapon_VipBox:
                if (iCheckOpen) { return UIs.GetUI<UIGashapon>() != null && UIs.Visible<UIGashapon>() ? true : false; }
                // The three gashapon cases open the same window and pass a different box kind.
                UIs.OpenUI<UIGashapon>(EGashaponKind.VipBox);
                return true;
            case EUILink.UIGashapon_HeroBox:
                if (iCheckOpen) { return UIs.GetUI<UIGashapon>() != null && UIs.Visible<UIGashapon>() ? true : false; }
                UIs.OpenUI<UIGashapon>(EGashaponKind.HeroBox);
                return true;
            case EUILink.UIGashapon_TaelBox:
                if (iCheckOpen) { return UIs.GetUI<UIGashapon>() != null && UIs.Visible<UIGashapon>() ? true : false; }
                UIs.OpenUI<UIGashapon>(EGashaponKind.TaelBox);
                return true;
            case EUILink.UIRoleMoreInfo_Upgrade:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>(new object[] { EMyRolesState.MyRoles });
                // Upgrade, Skill and Alchemy follow the armor case: open UIMyRoles, then queue the
                // matching UIRoleMoreInfo tab until the window exists.
                Start_Coroutine<UIMyRoles>(UIRoleMoreInfo_Upgrade());
                return true;
            case EUILink.UIRoleMoreInfo_Skill:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>(new object[] { EMyRolesState.MyRoles });
                Start_Coroutine<UIMyRoles>(UIRoleMoreInfo_Skill());
                return true;
            case EUILink.UIRoleMoreInfo_Alchemy:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>(new object[] { EMyRolesState.MyRoles });
                Start_Coroutine<UIMyRoles>(UIRoleMoreInfo_Alchemy());
                return true;
            case EUILink.Gem:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                // Gem and wash open UIMyRoles straight into the Gem or Blacksmith state, with no
                // queued step.
                UIs.OpenUI<UIMyRoles>(new object[] { EMyRolesState.Gem });
                return true;
            case EUILink.wash:
                if (iCheckOpen) { return UIs.GetUI<UIMyRoles>() != null && UIs.Visible<UIMyRoles>() ? true : false; }
                UIs.OpenUI<UIMyRoles>(new object[] { EMyRolesState.Blacksmith });
                return true;
            case EUILink.Permanent:
                if (iCheckOpen) { return UIs.GetUI<UIPermanentRed>() != null && UIs.Visible<UIPermanentRed>() ? true : false; }
                UIs.OpenUI<UIPermanentRed>();
                return true;
            case EUILink.World:
                if (iCheckOpen) { return UIs.GetUI<UITenshaDan>() != null && UIs.Visible<UITenshaDan>() ? true : false; }
                UIs.OpenUI<UITenshaDan>();
                return true;
            case EUILink.Stage:
                // Stage only answers visibility checks. Otherwise it returns true without opening
                // anything.
                if (iCheckOpen) { return UIs.GetUI<UIStageAward>() != null && UIs.Visible<UIStageAward>() ? true : false; }
                return true;
            case EUILink.Enchanting:
                if (iCheckOpen) { return UIs.GetUI<UIEnchanting>() != null && UIs.Visible<UIEnchanting>() ? true : false; }
                UIs.OpenUI<UIEnchanting>();
                return true;
            case EUILink.Escort:
                if (iCheckOpen) { return UIs.GetUI<UITransport>() != null && UIs.Visible<UITransport>() ? true : false; }
                UIs.OpenUI<UITransport>();
                return true;
            case EUILink.Expedition:
                if (iCheckOpen) { return UIs.GetUI<UIExpedition>() != null && UIs.Visible<UIExpedition>() ? true : false; }
                UIs.OpenUI<UIExpedition>();
                return true;
            case EUILink.Trial:
                if (iCheckOpen) { return UIs.GetUI<UIActivity>() != null && UIs.Visible<UIActivity>() ? true : false; }
                // Reuses the page of an existing UIActivity_Matreial window, so the Material tab
                // reopens where it was. The red-dot page is used only when no such window exists.
                UIActivity_Matreial m_UIActivity_Matreial = UIs.GetUI<UIActivity_Matreial>();
                ushort m_page = Singleton<ActivityRedDot>.Inst.GetPageForMatreial();
                ushort m_SetPage_temp = m_UIActivity_Matreial == null ? m_page : m_UIActivity_Matreial.m_SetPage;
                UIs.OpenUI<UIActivity>(new object[] { EActivityTag.MAterial, m_SetPage_temp });
                return true;
            case EUILink.ExpeditionStore:
                if (iCheckOpen) { return UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>() ? true : false; }
                UIs.OpenUI<UIMall>(new object[] { (byte)EStore.Lilian });
                return true;
            case EUILink.BattleAchievement:
                if (iCheckOpen) { return UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>() ? true : false; }
                // When the event is inactive, the player gets a message and the Dou store stays
                // closed. The case still returns true.
                if (!Singleton<BloodyOctagonSetting>.Inst.IsEventActivated)
                {
                    UIs.AddCenterMessage(Text.Get(5166), false);
                    return true;
                }
                UIs.OpenUI<UIMall>(new object[] { (byte)EStore.Dou });
                return true;
            //联网 实时pvp
            case EUILink.TimePVP:
                if (iCheckOpen) { return UIs.GetUI<UIRealTimePVP>() != null && UIs.Visible<UIRealTimePVP>() ? true : false; }
                UIs.OpenUI<UIRealTimePVP>();
                return true;
            default:
                // Reverts the flags that were set before the switch, so an unrecognised link
                // leaves no opening state behind. m_ResetOrGoToOtherUI is reset only for Mission
                // requests, which are the only ones that set it.
                _UILinkOpening = false;
                UnLock = false;
                _EUIName = string.Empty;
                if (iUI == EWhereToGuild.Mission)
                {
                    UIMission.m_ResetOrGoToOtherUI = false;
                }
                return false;
        }
    }
    /// <summary>
    /// Allows only one pending step at a time. A call made while m_Start is true is logged and
    /// dropped, so quick repeated taps do not stack follow-up steps. T names the window that must
    /// exist before iIEnumerator runs.
    /// </summary>
    private void Start_Coroutine<T>(IEnumerator iIEnumerator)
    {
        if (m_Start)
        {
            D.Log("Click frequently");
            return;
        }
        m_Start = true;
        // Resets the timeout budget for this new request, because the previous one may have ended
        // partway through.
        m_CenterReadyTime = 0f;
        CoroutineMgr.StartCoroutineEx(Implement<T>(iIEnumerator));

    }
    /// <summary>
    /// Polls every 0.1 s by starting a fresh copy of itself, for up to 3 s.
    /// </summary>
    private IEnumerator Implement<T>(IEnumerator iIEnumerator)
    {
        // Stops at once if m_Start was cleared, so a stale copy of the chain does nothing.
        if (!m_Start)
        {
            yield break;
        }
        // The timeout is checked before waiting. At 0.1 per attempt, the chain gives up after
        // roughly thirty attempts and clears m_Start so new links are accepted again.
        if (m_CenterReadyTime > 3f)
        {
            D.Log("Link childUI failure : Out times");
            m_Start = false;
            yield break;
        }
        yield return new WaitForSeconds(0.1f);
        m_CenterReadyTime += 0.1f;
        // Once T exists, m_Start is cleared before the queued step runs. Each copy waits once and
        // then either runs the step or schedules the next copy and ends.
        if (UIs.GetUI<T>() != null)
        {
            m_Start = false;
            yield return CoroutineMgr.StartCoroutineEx(iIEnumerator);
            yield break;
        }
        CoroutineMgr.StartCoroutineEx(Implement<T>(iIEnumerator));
        yield break;
    }
    /// <summary>
    /// Simulates a click by handing MainPage_OnClick a new object named Btn_8. This requires
    /// UIWelfare_Surprise to exist, which Implement ensures.
    /// </summary>
    private IEnumerator UIWelfare_Surprise_flag()
    {
        GameObject _Obj = new GameObject();
        _Obj.name = "Btn_8";
        UIs.GetUI<UIWelfare_Surprise>().MainPage_OnClick(_Obj);
        yield return 0;
    }
    private IEnumerator UISociety_activity()
    {
        if (UIs.GetUI<UISociety>().m_MainTabMenu.activeSelf)
        {
            UIs.GetUI<UISociety>().OnClick_Party();
        }
        yield return message();
    }
    private IEnumerator UISociety_martialarts()
    {
        if (UIs.GetUI<UISociety>().m_MainTabMenu.activeSelf)
        {
            UIs.GetUI<UISociety>().OnClick_Build();
        }
        yield return message();
    }
    private IEnumerator UISociety_store()
    {
        if (UIs.GetUI<UISociety>().m_MainTabMenu.activeSelf)
        {
            UIs.GetUI<UISociety>().OnClick_Store();
        }
        yield return message();
    }
    private IEnumerator UISociety_war()
    {
        if (UIs.GetUI<UISociety>().m_MainTabMenu.activeSelf)
        {
            UIs.GetUI<UISociety>().OnClick_War();
        }
        yield return message();
    }
    private IEnumerator UIPuzzle_LevelSwitch(EUILink iEUILink)
    {
        GameObject _Obj = new GameObject();
        _Obj.AddComponent<UIButton>();
        if (iEUILink == EUILink.UIPuzzle_LevelSwitch1)
        {
            _Obj.GetComponent<UIButton>().name = "__1";
        }
        else if (iEUILink == EUILink.UIPuzzle_LevelSwitch2)
        {
            _Obj.GetComponent<UIButton>().name = "__2";
        }
        else if (iEUILink == EUILink.UIPuzzle_LevelSwitch3)
        {
            _Obj.GetComponent<UIButton>().name = "__3";
        }
        else
        {
            yield break;
        }
        UIButton.current = _Obj.GetComponent<UIButton>();
        UIs.GetUI<UIPuzzle>().OnClick_LevelSwitch();
        Object.Destroy(_Obj);
        yield return message();
    }
    /// <summary>
    /// Opens the equipment tab for the first hero of the first deployed team. Upgrade, Skill and
    /// Alchemy below use the same hero and differ only in the tab.
    /// </summary>
    private IEnumerator UIRoleMoreInfo_armor()
    {
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIEquipmentInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0, true);
        yield return message();
    }
    private IEnumerator UIRoleMoreInfo_Upgrade()
    {
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIUpgradeInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0, true);
        yield return message();
    }
    private IEnumerator UIRoleMoreInfo_Skill()
    {
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UISkillInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0, true);
        yield return message();
    }
    private IEnumerator UIRoleMoreInfo_Alchemy()
    {
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIAlchemyInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0, true);
        yield return message();
    }

    /// <summary>
    /// The three arrays below are indexed by puzzle level 0 to 2 in PuzzleCheck. Entry 0 of
    /// SwitchLevelSigns and Text_Check_Normal is never read, because the flag check applies only
    /// from level 1.
    /// </summary>
    private readonly uint[] TEXT_IDAY_NEED_LV = { 0, 2119, 2120 };
    private readonly ushort[] SwitchLevelSigns = { 0, 10, 603 };
    private readonly uint[] Text_Check_Normal = { 0, 2124, 2125 };
    /// <summary>
    /// Logs completion and returns a boxed byte. In Unity, yielding that value makes the calling
    /// coroutine wait one frame before it ends.
    /// </summary>
    private byte message()
    {
        D.Log("Open finished");
        return 0;
    }
    /// <summary>
    /// Passes only if the role's level reaches the entry level of the check stage for iLevel. Then,
    /// if either m_HighestStageID[1] or m_HighestStageID[2] equals 1, Hard (1) and Hero (2) also
    /// need the role flag at SwitchLevelSigns[iLevel]. For example, iLevel 2 looks up the stage
    /// keyed by PUZZLE_STAGE_CHECK_LV[2], shows TEXT_IDAY_NEED_LV[2] if the level is too low, and
    /// checks flag SwitchLevelSigns[2]. iLevel must be 0 to 2, or the array reads go out of range.
    /// </summary>
    private bool PuzzleCheck(byte iLevel)
    {
        Singleton<Role>.Inst.GetHighestStage();

        int iPuzzleLevel = (byte)iLevel;
        StageData iStageData;
        // The result of TryGetValue is not checked, so the code assumes that each check stage key
        // exists in stageData.
        Singleton<Data>.Inst.stageData.TryGetValue(Consts.PUZZLE_STAGE_CHECK_LV[iPuzzleLevel], out iStageData);
        if (Singleton<Role>.Inst.roleData.level < iStageData.m_LevelOfEnter)
        {
            UIs.AddCenterMessage(Text.Get(TEXT_IDAY_NEED_LV[iPuzzleLevel]));
            return false;
        }
        if (Singleton<Role>.Inst.m_HighestStageID[1] == 1 || Singleton<Role>.Inst.m_HighestStageID[2] == 1)
        {
            // Level 0 (Normal) skips this flag check, so it is gated by role level alone.
            if (iLevel >= 1 && Singleton<Role>.Inst.GetRDBFlag(SwitchLevelSigns[iPuzzleLevel]) == false)
            {
                UIs.AddCenterMessage(Text.Get(Text_Check_Normal[iPuzzleLevel]));
                return false;
            }
        }
        return true;
    }
}
