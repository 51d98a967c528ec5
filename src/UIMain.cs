/*
 * Runs the main screen of the lobby and city. It builds the left and drag button bars from layout
 * tables, routes NPC and button clicks to other screens, and keeps red dots, NPC prompts and timed
 * labels current. OnLoadComplete has to run before Start: it creates the five timer slots and
 * builds both bars, which fill m_FeaturesBtn, and only then does InitWelfare read the Welfare
 * button; Start then attaches the timer callbacks. While the object is active, Update polls those
 * timers and lays out the bars again each frame. UpdataUI runs on each open and redoes the render
 * mode, pop-ups and dots, while ReturnUI and OnCloseUI undo the focus on a clicked NPC, which is
 * kept as a role id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

//主界面（系统菜单栏，组队模块，功能模块按钮）
public class UIMain : UIController
{
	private const int m_TimeUpOfWelfare = 7;
	private const int m_TimeStartOfWelfare = 15;
	/// <summary>
	/// Indexes both m_ClassRedDotEndTime and m_AddTime, and Max is their length (5). A new entry
	/// therefore needs a matching m_AddTime value and a callback in Start, or the loop in
	/// OnLoadComplete runs past m_AddTime.
	/// </summary>
	private enum EndTime
	{
		Activity,
		Welfare_surpriseTip,
		Welfare_15,
		Growing_Fund,
		TenshaFindRoad,
		Max,
    }
    /// <summary>
    /// Holds one GetEndTime per EndTime entry. OnLoadComplete fills every slot with a new instance
    /// built from the matching m_AddTime value. Start then attaches a callback to each slot. A new
    /// instance does not carry an earlier callback, so the callbacks only last if Start's
    /// assignments come after that fill.
    /// </summary>
    private readonly GetEndTime[] m_ClassRedDotEndTime = new GetEndTime[(int)EndTime.Max];
    /// <summary>
    /// Holds the construction values in EndTime order: 1000 for Activity, both welfare slots and
    /// Growing_Fund, and 500 for TenshaFindRoad.
    /// </summary>
    private static readonly double[] m_AddTime = new double[] { 1000f, 1000f, 1000f, 1000f, 500f };
    //TitelBar
    public Transform m_UI;
	public Transform m_Main_NPC;
	public UILabel m_Main_NPCName;
	/// <summary>
	/// Stores the role id of the NPC being looked at rather than its Transform; 0 means no NPC.
	/// </summary>
	private uint _Main_ClickNPC = 0;
	/// <summary>
	/// Each read resolves the stored id through Stage's role table, so the property reads null once
	/// that role has left the table, even if it was never cleared. A Transform assigned here must
	/// carry a RoleController, because its roleId is what gets stored; assigning null stores 0.
	/// </summary>
	public Transform m_Main_ClickNPC
	{
		get 
		{ 
			if(Singleton<Stage>.Inst.roles.ContainsKey(_Main_ClickNPC))
			{
				return Singleton<Stage>.Inst.roles[_Main_ClickNPC].transform;
			}
			else
			{
				return null;
			}
		}
		set
		{
			if(value != null)
			{
				_Main_ClickNPC = value.GetComponent<RoleController>().roleId;
			}
			else
			{
				_Main_ClickNPC = 0;
			}
		}
	}
	public Transform m_Formation;
	public Transform m_Activity;
	/// <summary>TitelBar</summary>
	public Transform m_Assignment;
	public Transform m_Vendors;
	public Transform m_Recruit;
	public Transform m_BtnBag;
	public Transform m_BtnBypass;
	public Transform m_FriendRedDot;
	public GameObject m_Collider;
	//Toolbar
	public Transform m_Toolbar;
	public Transform m_Table;
	/// <summary>
	/// Holds the left bar's slots: 2 rows of 5, indexed row * 5 + column. A null slot is an empty
	/// cell in the layout table.
	/// </summary>
	private GameObject[] m_BtnToolbar = new GameObject[10];
	//Drag-Toolbar
	public Transform m_Table1;
	public Transform m_Table2;
	/// <summary>
	/// Holds the drag bar's slots: 3 rows of 5, with the same row * 5 + column indexing as
	/// m_BtnToolbar.
	/// </summary>
	private GameObject[] m_DragToolbar = new GameObject[15];
	// Left
	private GameObject m_Left;
    public MBypass m_MBypass;
    /// <summary>
    /// Static, so every UIMain shares it. It is keyed by the interface kind each scene NPC opens.
    /// The drum code indexes the TenShaDanRoleAtk entry without a ContainsKey check, so that entry
    /// must exist whenever the drum path or drum sequence runs.
    /// </summary>
    public static Dictionary<EInterFaceKind, SceneNpcData> m_SecneNpcList = new Dictionary<EInterFaceKind, SceneNpcData>();
	// Remind
	private int m_NPCDialogue;
	private ushort m_LastAudioID;
    private bool m_IsAudioPlayReset = true;
	//HeroFrame
	public UIHeroFrame m_HeroFrame;
    //功能按鈕
    public Dictionary<EFunctionColumns, Transform> m_FeaturesBtn = new Dictionary<EFunctionColumns, Transform>();
    //焦點文字
    private bool m_IsLastOne;
    private bool m_IsSevenDay;
    private TweenColor m_TweenColor;
    // Letter
    public ERenderKind m_ShowUIState;
    private TimeSpan m_Time;
    public GameObject m_MailRedDotObj;
    public UILabel m_LabMailDotCount;
    private GameObject m_WordMap;
    //Welfare
    private UILabel m_Lab_Welfare;
    private bool m_IsReSetData;
    private bool m_IsFirstData;
	
    #region InputValue
    private string m_InputID = "1";
    private string m_InfoOne = string.Empty;
    private string m_InfoTwo = string.Empty;
    private string m_SequenceID1 = string.Empty;
    private string m_SequenceID2 = string.Empty;
    private string m_StageID = "65001";
    private string m_MailId = string.Empty;
    #endregion
    /// <summary>
    /// Tracks what the main view shows. ReturnUI reads Main, LookNPC or City to choose the camera
    /// move and then sets the state back to Main. UpdataUI leaves the function columns alone while
    /// the state is LookNPC.
    /// </summary>
    public static ERenderKind m_UIState = ERenderKind.Main;
    public static int m_NPCMax = 0;
    public static int m_ModelEndCallBack = 0;
    /// <summary>
    /// Holds the welfare countdown's days, hours, minutes and seconds as text, rebuilt on each
    /// countdown call of Welfare_TimeUp.
    /// </summary>
    private string[] m_TimeAy = new string[4];
	#region Virtual/Override function
    /// <summary>
    /// A positive count shows the unread-mail badge with its label capped: 12 shows "9+", 4 shows
    /// "4". A count of 0 hides the badge.
    /// </summary>
    public void UpdateMailDot(byte iCount)
    {
        if (iCount > 0)
        {
            m_MailRedDotObj.SetActive(true);

            if (iCount > 9)
            {
                m_LabMailDotCount.text = 9 + "+";
            }
            else
            {
                m_LabMailDotCount.text = iCount.ToString();
            }
        }
        else
        {
            m_MailRedDotObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the badge without touching its count label.
    /// </summary>
    public void OpenMailRedDot()
    {
        m_MailRedDotObj.SetActive(true);
    }

    private void Start()
    {
        // Red-dot state is initialised before any timer callback can refresh dots through it.
        Singleton<RedDotMessage>.Inst.InitRedDot();
        m_ClassRedDotEndTime[(int)EndTime.Activity].m_Func = ActivityUpdata;
        m_ClassRedDotEndTime[(int)EndTime.Welfare_surpriseTip].m_Func = Surprise_WelfareTip;
        m_ClassRedDotEndTime[(int)EndTime.Welfare_15].m_Func = Welfare_TimeUp;
        m_ClassRedDotEndTime[(int)EndTime.Growing_Fund].m_Func = GrowingUp;
        // This is the drum-path step. Accepting the stage-1 dialog sets FindRoad and sends the
        // player to the city. From then on this poll waits in stage 2 until the player is under
        // 1.7 units from the drum NPC. It then clears FindRoad, so the sequence fires once, and
        // starts the drum coroutine. The dan tip is refreshed on every poll, whether or not the
        // path is active.
        m_ClassRedDotEndTime[(int)EndTime.TenshaFindRoad].m_Func = () =>
        {
            Singleton<MTenshaDanData>.Inst.GetDanTip(false);
            if (Singleton<MTenshaDanData>.Inst.FindRoad && Singleton<Stage>.Inst.stageId == 2)
            {
                float distance = (Singleton<Stage>.Inst.player.position - m_SecneNpcList[EInterFaceKind.TenShaDanRoleAtk].m_ModelController.transform.position).magnitude;
                if (distance < 1.7)
                {
                    Singleton<MTenshaDanData>.Inst.FindRoad = false;
                    CoroutineMgr.StartCoroutineEx(TenShaDanRoleAtk());
                }
            }
        };
    }

	/// <summary>
	/// Setup order matters here. The hero frame is taken from UIFrame, moved under
	/// Left/HeroFrameObj at unit scale and zero offset, and wired to the system menu. Next the
	/// timer slots are created, then both bars are built, which registers function buttons in
	/// m_FeaturesBtn. Only after that can InitWelfare look up the Welfare button.
	/// </summary>
	protected override void OnLoadComplete()
	{
        m_Left = m_UI.FindChild("Left").gameObject;
        // **HeroFrame合併發送battle_assemble request
        UIFrame frame = UIs.GetUI<UIFrame>();
        GameObject HeroFrame = frame.GetHeroFrameObj();
        HeroFrame.transform.parent = m_Left.FindChild("HeroFrameObj").transform;
        HeroFrame.transform.localScale = Vector3.one;
        HeroFrame.transform.localPosition = Vector3.zero;
        UIEventListener.Get(HeroFrame).onClick = OnClickSystemMenu;
        m_HeroFrame = HeroFrame.GetComponent<UIHeroFrame>();
        m_HeroFrame.SetPlayRoleInfo();
        // The click-blocking collider sits under UI_Mask in the shared UI root; OpenMask toggles
        // it.
        m_Collider = UIs.current.FindChild("UI_Mask").FindChild("Collider").gameObject;
		// Replaces every slot with a fresh instance built from its m_AddTime value, dropping
		// anything a slot held before.
		for (int a = 0; a < m_ClassRedDotEndTime.Length; a++)
		{
			m_ClassRedDotEndTime[a] = new GetEndTime(m_AddTime[a]);
		}
		//Toolbar
		Toolbar(Consts.Lobby_Toolbar, false);
		//Drag-Toolbar
		Toolbar(Consts.Lobby_DragToolbar, true);
        //領取禮物時間
        Singleton<Welfare_Surprise>.Inst.GetTime_Physical();
        //loadChest table
        Singleton<Welfare_Surprise>.Inst.IAGoldGetData();
        //Initial Welfare
        InitWelfare();
    }
    
    #region Module_Attribute
    /// <summary>
    /// Every open refreshes the whole screen through UpdataUI with its default arguments, so the
    /// main view is shown again. Guild challenge data is requested only for a guild of level 1 or
    /// higher, with the lobby recorded as the asking screen. The challenge start-time request goes
    /// out for every player.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        UpdataUI();
        Function.RefreshSaveStage();
        // 顯示戰魂聖殿、戰魂戰場按鈕
        if (Singleton<Society>.Inst.GetCurGuildLv() >= 1)
        {
            Singleton<GuildChallengeSingleton>.Inst.m_AskDataState = EGuildChallengeAskDataState.Lobby;
            Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeDataRequest();
        }
        Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeProStartTime();
    }

    /// <summary>
    /// If an NPC is still focused in the lobby or city, its HUD comes back and the camera mask and
    /// NPC layer return to the same values ReturnUI sets. The focus itself is kept, so UpdataUI can
    /// click that NPC again later. The function columns, map and rookie mission screens close
    /// together with this one.
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        if (m_Main_ClickNPC != null)
        {
            if (Main.state == EScene.Lobby || Main.state == EScene.Multiplayer)
            {
                RoleController roleController_main_clickNPC = m_Main_ClickNPC.GetComponent<RoleController>();
                roleController_main_clickNPC.ShowHUD = true;
                CameraController.Inst.m_Camera.cullingMask = -4129;
                Function.SetLayer(m_Main_ClickNPC, 8);
            }
        }

        UIs.CloseUI<UIFunctionColumns>();
        UIs.CloseUI<UIMAP>();
        UIs.CloseUI<UIRookieMission>();
        return base.OnCloseUI(paramList);
    }
    #endregion

    private void SetCamera()
    {
        CameraController.Inst.CameraWanPath(ECameraStatus.PlayRole,
            Singleton<Stage>.Inst.player.m_ModelController.m_BoneCamera, 0f, 30f, 18f, 35f,
            true, 1f);
    }
    
    /// <summary>開啟UI(fromM icBeginMoveEventListener/icMode/icHero/icFormation/icActivity/icVendors/icAssignment/icRecruit)</summary>
    /// <param name="iKind">uint Method</param>
    public void OnClickOpenUI(EInterFaceKind iKind = EInterFaceKind.None)
    {
        // Central router for NPC and button clicks. Each kind opens its screen, sometimes with a
        // tab argument, or sends a request whose reply leads on. Several kinds check a gate first
        // and show a centre message instead: level 9 for missions, level 14 for the city, the
        // event flag and boss level limit for BloodyOctagon, and the RealPVP open level. A kind
        // with no case does nothing.
        switch (iKind)
        {
            case EInterFaceKind.UIActivity_Limit:
                D.Log(" OpenUI: 極限挑戰. ");
                UIs.OpenUI<UIActivity>(EActivityTag.Normal);
                break;

            case EInterFaceKind.UIGashapon:
                D.Log(" OpenUI: 武林大探索. ");
                UIs.OpenUI<UIGashapon>();
                break;

            case EInterFaceKind.UIWorldMap:
                D.Log(" OpenUI: 世界地圖. ");
                break;

            case EInterFaceKind.BloodyOctagon:
                D.Log(" OpenUI: 血戰八方. ");
                // There are two gates in order: the event must be running, and then WorldMap must
                // allow entry. The refusal message names the level limit taken from the boss's
                // world data.
                if (!Singleton<BloodyOctagonSetting>.Inst.IsEventActivated)
                {
                    UIs.AddCenterMessage(Text.Get(5166), false);
                }
                else
                {
                    bool isOK = Singleton<WorldMap>.Inst.Query_CanEnterWorldBossFight();
                    if (!isOK)
                    {
                        string sLevelLimit_msg = string.Format(Text.Get(2432), Singleton<WorldMap>.Inst.Query_BossUsedWorldData().LevelLimit);
                        UIs.AddCenterMessage(sLevelLimit_msg, false);
                    }
                    else
                    {
                        UIs.OpenUI<UIBloody_Octagon>();
                    }
                }
                break;

            case EInterFaceKind.UIMyRoles_Gem:
                D.Log(" OpenUI: 寶石匠. ");
                UIs.OpenUI<UIMyRoles>(EMyRolesState.Gem);
                break;

            case EInterFaceKind.UIRecord:
                D.Log(" OpenUI: 江湖回憶錄. ");
                UIs.OpenUI<UIRecord>();
                break;

            case EInterFaceKind.UIEnchanting:
                D.Log(" OpenUI: 附魔大師. ");
                UIs.OpenUI<UIEnchanting>();
                break;

            case EInterFaceKind.UIActivity_Game:
                D.Log(" OpenUI: 智勇雙全. ");
                UIs.OpenUI<UIActivity>(EActivityTag.Interface);
                break;

            case EInterFaceKind.UIActivity_Melee:
                D.Log(" OpenUI: 亂鬥江湖. ");
                UIs.OpenUI<UIActivity>(EActivityTag.PVP);
                break;

            case EInterFaceKind.UIMyRoles_Wash:
                D.Log(" OpenUI: 神兵洗煉. ");
                UIs.OpenUI<UIMyRoles>(EMyRolesState.Blacksmith);
                break;

            case EInterFaceKind.UITransport:
                D.Log(" OpenUI: 玩命快遞. ");
                Singleton<Transport>.Inst.m_IsInitOpen = true;
                UIs.OpenUI<UITransport>();
                break;

            case EInterFaceKind.UITenshaDan:
                D.Log(" OpenUI: 撼動天下. ");
                OpenUITenshaDan();
                break;

            case EInterFaceKind.TenShaDanRoleAtk:
				D.Log(" OpenUI: 撼動天下(鼓). ");
                CoroutineMgr.StartCoroutineEx(TenShaDanRoleAtk());
                break;

            case EInterFaceKind.UIMysteryScroll:
                D.Log(" OpenUI: 玄天秘卷. ");
                UIs.OpenUI<UIMysteryScroll>();
                break;

            case EInterFaceKind.UICheckBox:
                break;

            case EInterFaceKind.UIRoleMoreInfo:
                D.Log(" OpenUI: 俠客總覽. ");
                UIs.OpenUI<UIRoleMoreInfo>(true, ERoleMoreInfo.UIOverviewInfo, 0);
                break;

            case EInterFaceKind.UIArena_Hall:
                D.Log(" OpenUI: 武道館. ");
                UIs.OpenUI<UIArena_Hall>();
                break;

            case EInterFaceKind.UISociety:
                D.Log(" OpenUI: 幫會. ");
                m_NPCDialogue = 77;
                // A guild member gets their guild info requested. Anyone else gets the guild list
                // opened at once, Society's guild data reset to a blank PlayerGuildInfo, and the
                // server list requested to fill that list.
                if (Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    Singleton<Society>.Inst.SendGetGuildInfo(EGuildChildUIType.Info, EWhereToGuild.Main);
                }

                else
                {
                    UIs.OpenUI<UISociety>(EGuildChildUIType.GuildList, EWhereToGuild.Main);
                    Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
                    Singleton<Society>.Inst.SendGetServerGuildList();
                }
                break;

            case EInterFaceKind.UIMall:
                D.Log(" OpenUI: 大商鋪. ");
                UIs.OpenUI<UIMall>();
                break;

            case EInterFaceKind.UIPuzzle:
                D.Log(" OpenUI: 江湖路. ");
                UIs.CloseUI<UIJoystick>();
                UIs.OpenUI<UIPuzzle>(true);
                break;

            case EInterFaceKind.UIMission:
                {
                    // Below level 9 the refusal is formatted with 9. When the puzzle screen is
                    // loaded and visible, Mission records UIPuzzle as its linked screen before the
                    // mission screen opens.
                    if (Singleton<Role>.Inst.roleData.level < 9)
                    {
                        UIs.AddCenterMessage(string.Format(Text.Get(2073), 9), false);
                    }
                    else
                    {
                        D.Log(" OpenUI: 任務. ");
                        if (UIs.GetUI<UIPuzzle>() != null && UIs.Visible<UIPuzzle>())
                        {
                            Singleton<Mission>.Inst.m_UIName = ELinkUIName.UIPuzzle;
                        }

                        UIs.OpenUI<UIMission>(true);
                    }
                }
                break;
            case EInterFaceKind.UIWelfare:
                UIs.OpenUI<UIWelfare>();
                break;
            case EInterFaceKind.Town:
                BattleManager.Inst.LeaveStage(true);
                break;

            case EInterFaceKind.City:
                {
                    // The gate opens no screen: a look at it ends here, before the refusal or the way out.
                    if (m_Main_NPC.gameObject.activeSelf)
                    {
                        ReturnUI();
                    }
                    // Entry needs level 14. Below that the refusal is shown and the method returns
                    // before SendToEnterCity.
                    if (Singleton<Role>.Inst.roleData.level < 14)
                    {
                        UIs.AddCenterMessage(string.Format(Text.Get(2073), 14), false);
                        return;
                    }

                    Singleton<Role>.Inst.SendToEnterCity();
                }
                break;

            case EInterFaceKind.DirectPurchaseWarriorFeatures:
                OnClickDirectPurchaseWarriorFeatures();
                break;

            case EInterFaceKind.UIFeats:
                D.Log(" OpenUI: 成就列表. ");
                UIFeats.FirstOne = true;
                UIs.OpenUI<UIFeats>();
                break;

            case EInterFaceKind.UIBag:

                D.Log(" OpenUI: 寶庫. ");
                UIs.OpenUI<UIBag>();
                break;

            case EInterFaceKind.UIDeposit:
                UIs.OpenUI<UIDeposit>();
                break;

            case EInterFaceKind.UILeaderboard:
                D.Log(" OpenUI: 名人榜. ");
                UIs.OpenUI<UILeaderboard>();
                break;

            case EInterFaceKind.ZhenwuTrial:
                D.Log(" OpenUI: 真武試煉. ");
                UIActivity_Matreial ui_Matreial = UIs.GetUI<UIActivity_Matreial>();
                UInt16 defaultPageForMatreial = Singleton<ActivityRedDot>.Inst.GetPageForMatreial();
                // Reuses the page an already loaded UIActivity_Matreial holds; the default page
                // from ActivityRedDot is used only when no such screen exists.
                UInt16 setPage = (ui_Matreial != null) ? ui_Matreial.m_SetPage : defaultPageForMatreial;
                UIs.OpenUI<UIActivity>(EActivityTag.MAterial, setPage);
                break;

            case EInterFaceKind.UIMyRoles_List:
                D.Log(" OpenUI: 俠客列表. ");
                UIs.OpenUI<UIMyRoles>(EMyRolesState.MyRoles);
                break;

            case EInterFaceKind.UIRoleMoreInfo_Equipment:
                D.Log(" OpenUI: 俠客裝備. ");
                // Opens equipment for the first hero of team 0, so the deployed team must hold at
                // least one hero.
                UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIEquipmentInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0);

                break;
            case EInterFaceKind.UIMAP:
                D.Log(" OpenUI: 地圖. ");
                UIs.OpenUI<UIMAP>();
                break;

            case EInterFaceKind.UISale:
                D.Log(" OpenUI: 限購. ");
                UIs.OpenUI<UISale>();
                break;

            case EInterFaceKind.UILoginAward:
                D.Log(" OpenUI: 每日. ");
                UIs.OpenUI<UILoginAward>();
                break;
            case EInterFaceKind.UIWelfare_Surprise:
                D.Log(" OpenUI: 驚喜好禮. ");
                UIs.OpenUI<UIWelfare_Surprise>();
                break;

            case EInterFaceKind.UIGuildChallengeSchedule:
                D.Log(" OpenUI: 強者對決 賽程表. ");
                // Only sends the schedule request; nothing opens here.
                Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeScheduleDataRequest();
                break;
            case EInterFaceKind.UISpread://AD
                UIs.OpenUI<UISpread>();
                break;
            case EInterFaceKind.UIRealTimePVP:
                // ActivityRedDot supplies the open level for the RealPVP tag, and the same number
                // goes into the refusal message.
                if (Singleton<Role>.Inst.roleData.level >= Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv(EActivityTag.RealPVP))
                {
                    UIs.OpenUI<UIRealTimePVP>();
                }
                else
                {
                    UIs.AddCenterMessage(string.Format(Text.Get(2073), Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv(EActivityTag.RealPVP)), false);
                }
                break;
        }
    }

    /// <summary>開啟系統導覽列UI(fromM icBeginMoveEventListener/icMode/icHero/icFormation/icActivity/icVendors/icAssignment/icRecruit)</summary>
    public void OnClickSystemMenu(GameObject iObj)
    {
        // Reached from the hero frame click wired in OnLoadComplete; the clicked object is not
        // used.
        D.Log("---------系統選單----------");
        UIs.OpenUI<UISystem>();
    }
    /// <summary>開啟系統導覽列UI(fromM icBeginMoveEventListener/icMode/icHero/icFormation/icActivity/icVendors/icAssignment/icRecruit)</summary>
    public void OnClickTeamHeroInfo()
    {
        // Edits team 0: Team's fire list is reset, then that team's hero ids are passed to the
        // team screen.
        UInt32[] ary = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
        D.Log("---------隊伍編輯----------");
        Singleton<Team>.Inst.FireAyReset();
        UIs.OpenUI<UITeam>(ETeamIndex.Stage, ary);
    }

    public void OnClickDirectPurchaseWarriorFeatures()
    {
        D.Log("---------直購俠客----------");
        // Builds a purchase dialog for the hero on direct sale. The title shows the on-sale and
        // shelf dates as MM/dd; both are OLE Automation date numbers read from the gashapon entry
        // at m_DirectPurchaseIndex. The body names the hero and the price. The dialog's result
        // goes to Warrior's QueryBuyWarriorCheckCallback with the hero id as its parameter.
        UInt16 directPurchaseId = Singleton<Warrior>.Inst.m_DirectPurchaseID;
        UInt16 money = Singleton<Warrior>.Inst.m_DirectPurchaseMoney;
        DateTime f1date;
        f1date = DateTime.FromOADate(Singleton<Data>.Inst.m_GashaponItemData[Singleton<Warrior>.Inst.m_DirectPurchaseIndex].HeroOnSale.OnSaleDate);
        DateTime f2date;
        f2date = DateTime.FromOADate(Singleton<Data>.Inst.m_GashaponItemData[Singleton<Warrior>.Inst.m_DirectPurchaseIndex].HeroOnSale.ShelvesDate);
        UIs.OpenUI<UICheckBox>("購買俠客[" + f1date.ToString("MM/dd") + "]~[" + f2date.ToString("MM/dd") + "]", string.Format(Text.Get(21049), Function.GetHeroName(directPurchaseId, true, false) + "[-]"), Text.Get(21050) + "           X" + money.ToString(),
            Text.Get(242), string.Empty, new UICheckBox.CheckCallback(Singleton<Warrior>.Inst.QueryBuyWarriorCheckCallback), directPurchaseId, string.Empty, false, true, 0, 5, 1);
    }

    /// <summary>返回上一界面</summary>
    public void ReturnUI()
    {
        // UI
        m_UI.gameObject.SetActive(true);
        // NPC 對話
        m_Main_NPC.gameObject.SetActive(false);
        // Undoes a focused NPC. Its HUD and all HUDs come back, the scene's function columns
        // reopen, the camera mask and NPC layer return to their normal values, and the focus is
        // cleared. The RoleController was fetched before clearing, so its model's shadows can
        // still be restored afterwards.
        if (m_Main_ClickNPC != null)
        {
            RoleController roleController_main_clickNPC = m_Main_ClickNPC.GetComponent<RoleController>();
            roleController_main_clickNPC.ShowHUD = true;
            UIs.GetUI<UIHUD>().ShowAllHUD(true);
            //UI
            if (Main.state == EScene.Lobby)
            {
                UIs.OpenUI<UIFunctionColumns>(Consts.Lobby_Horizontal, Consts.Lobby_Vertical);
            }
            else if (Main.state == EScene.Multiplayer)
            {
                UIs.OpenUI<UIFunctionColumns>(Consts.Multiplayer_Horizontal, Consts.Multiplayer_Vertical);
            }
            // Layer
            CameraController.Inst.m_Camera.cullingMask = -4129;
            Function.SetLayer(m_Main_ClickNPC, 8);
            // NPC
            m_Main_ClickNPC = null;
            roleController_main_clickNPC.m_ModelController.renderer.receiveShadows = true;
        }
        // OpenDrag
        UIs.GetUI<UIJoystick>().m_2DDrag.GetComponent<UIScrollView>().enabled = true;
        // StageAction
        if (Main.state == EScene.Lobby)
        {
            // In the lobby the camera moves back along the wander path only when leaving the main
            // or NPC view. In the city it returns through Stage.SetCamera only from the city or
            // NPC view. Both scenes end with the state set to Main; any other scene leaves the
            // state unchanged.
            if (m_UIState == ERenderKind.Main || m_UIState == ERenderKind.LookNPC)
            {
                CameraController.Inst.CameraWanPath(ECameraStatus.CameraWanPath,
                    CameraController.Inst.m_WanPathObj.transform, CameraController.Inst.m_WanPathObj.transform.localRotation.eulerAngles.y,
                    4f, 10f, 21f, false, 1f);
            }

            m_UIState = ERenderKind.Main;
        }
        else if (Main.state == EScene.Multiplayer)
        {
            if (m_UIState == ERenderKind.City || m_UIState == ERenderKind.LookNPC)
            {
                Singleton<Stage>.Inst.SetCamera();
            }

            m_UIState = ERenderKind.Main;
        }
    }
    #endregion
    private void OpenUILetter()
    {
        Singleton<Letter>.Inst.SendGetMail();
    }

    private void OpenUIFriends()
    {
        // Sends a request to the server just before the friends screen opens.
        ClientSocket.Send((byte)15, (byte)5, false, true);
        UIs.OpenUI<UIFriends>();
    }

    public void OpenMask(bool iOpen)
    {
        // Toggles the full-screen collider found in OnLoadComplete; the drum sequence holds it on
        // for its whole run.
        m_Collider.SetActive(iOpen);
    }

    private void OpenUITenshaDan()
    {
        D.Log("---------天下丹----------");
        // Asks whether to start the dan path. btItemState becomes 1 only when the bag count and
        // the usable count are both 16 or more, otherwise 2; it selects the body text. Stage 1
        // passes event 1 and stage 2 passes event 2 to the callback. On any other stage the event
        // stays 0 and both texts stay empty, so accepting does nothing.
        UInt16 iEvent = 0;
        string iFindRoadTip = string.Empty;
        string iContent = string.Empty;
        byte btItemState = 0;//0:無天下丹 1:有天下丹可食用 2:不開啟道具
        if (Singleton<Bag>.Inst.GetItemCount(33057) >= 16 && Singleton<MTenshaDanData>.Inst.m_CanUseCount >= 16)
        {
            btItemState = 1;
        }
        else
        {
            btItemState = 2;
        }

		if (Singleton<Stage>.Inst.stageId == 1)
        {
            iEvent = 1; ;
            iFindRoadTip = Text.Get(2351);
            iContent = (btItemState == 1) ? Text.Get(2349) : Text.Get(2352);
        }
		else if (Singleton<Stage>.Inst.stageId == 2)
        {
            iEvent = 2;
            iFindRoadTip = Text.Get(346);
            iContent = (btItemState == 1) ? Text.Get(2350) : Text.Get(2353);
        }
        UIs.OpenUI<UICheckBox>(Text.Get(2348), iContent, iFindRoadTip,
            Text.Get(112), string.Empty, new UICheckBox.CheckCallback(TenShanDanCheckboxCallBack), iEvent);
    }
    public void OnClickDrummer()
	{
        // Runs the same drum sequence as the TenShaDanRoleAtk kind and the FindRoad arrival do.
        CoroutineMgr.StartCoroutineEx(TenShaDanRoleAtk());
	}
	public IEnumerator TenShaDanRoleAtk()
	{
		// The drum sequence turns the mask on and faces the player toward the drum NPC. It then
		// makes three strikes 0.6 s apart, about 1.8 s in all. Each strike plays a sound and two
		// effects at one fixed world point, and the third also shakes the camera. Leaving stage 2
		// partway through drops the mask and ends without opening anything; otherwise UITenshaDan
		// opens and the mask drops.
		this.OpenMask(true);
        Singleton<Stage>.Inst.player.FaceTo(m_SecneNpcList[EInterFaceKind.TenShaDanRoleAtk].m_ModelController.transform.localPosition, true);
		for (int a = 0; a < 3; a++)
		{
			Singleton<Stage>.Inst.player.m_ModelController.SetModelMotion(EModelMotionKind.Attack, 1f);
			
			// Checked after the attack motion starts, so a strike already begun still plays when
			// the stage has changed.
			if(Singleton<Stage>.Inst.stageId != 2) 
			{
				this.OpenMask(false);
				yield break;
			}
			Audio.PlaySound(30002);
            Effect.Play((ushort)30002, false, EPlayEffectCoord.World, new Vector3(3.9f, 2f, 70f), Vector3.zero, 1f, 1f, 0f, 0f);
            Effect.Play((ushort)30028, false, EPlayEffectCoord.World, new Vector3(3.9f, 2f, 70f), Vector3.zero, 1f, 1f, 0f, 0f);
            
            //Atk BigEffect Camera Shake
            if (a == 2)
            {
                CameraController.Inst.RandomShakeCamera(1f, new Vector3(0.2f, 0.2f, 0.2f));
            }
			yield return new WaitForSeconds(.6f);
		}
        UIs.OpenUI<UITenshaDan>();
        this.OpenMask(false);
	}
	
	public void TenShanDanCheckboxCallBack(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Closes the dialog first. The parameter is the event from OpenUITenshaDan and must be a
        // boxed UInt16 for the unboxing cast to succeed. Event 1 from stage 1 starts the path:
        // FindRoad is set and the player goes to the city, where Start's FindRoad poll takes over.
        // Event 2 from stage 2 hands off to GoToDrum, and declining does nothing more.
        UIs.CloseUI<UICheckBox>();
        UInt16 temp = (UInt16)param;
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                if (temp == 1)
                {
                    // Leaving the lobby ends a look at the drum's NPC, as the gate's does.
                    if (m_Main_NPC.gameObject.activeSelf)
                    {
                        ReturnUI();
                    }
                    Singleton<MTenshaDanData>.Inst.FindRoad = true;
                    Singleton<Role>.Inst.SendToEnterCity();
                }
                else if (temp == 2)
				{
					Singleton<MTenshaDanData>.Inst.GoToDrum();
				}
                break;

            case UICheckBox.ECheckResult.False:
                break;
        }
    }

    public void OnClickBypass()
    {
        D.Log("---------分流切換----------");
        // MBypass.Init takes over from here; UpdataUI shows the bypass button only in the city.
        m_MBypass.Init();
    }
    /// <summary>控制場景</summary>
    public void HideScenes(bool iShow)
    {
        // Shows or hides the static scene for the current scene type, then the scene NPCs. The
        // wander-path animation plays whatever the flag is.
        if (Main.state == EScene.Lobby)
        {
            Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Lobby, iShow);
        }
        else if (Main.state == EScene.Multiplayer)
        {
            Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.City, iShow);
        }
        SetSceneNpcActive(iShow);
        CameraController.Inst.PlayWanPathAnimation();
    }

    private void SetSceneNpcActive(bool iActive)
    {
        // The values are copied out first, then one setting is applied to every NPC: shown with a
        // text-only HUD, or hidden with the HUD off. This ignores ShowLV, unlike NPCLvCensor. In
        // the city the player's renderer and gravity follow the flag as well, provided a player
        // exists.
        SceneNpcData[] ary = new SceneNpcData[m_SecneNpcList.Count];
        m_SecneNpcList.Values.CopyTo(ary, 0);
        for (int i = 0; i < ary.Length; i++)
        {
            if (iActive)
            {
                ary[i].SetSceneNpc(true, (byte)NPCHUDDef.OnlyText);
            }
            else
            {
                ary[i].SetSceneNpc(false, (byte)NPCHUDDef.Off);
            }
        }
        if (Main.state == EScene.Multiplayer && Singleton<Stage>.Inst.player != null)
        {
            Singleton<Stage>.Inst.player.m_ModelController.renderer.enabled = iActive;
            Singleton<Stage>.Inst.player.gravityActive = iActive;
        }
    }

    /// <summary>設定模型紅點</summary>
    private void SetModelPrompt(EInterFaceKind iKind, ERedDotInfo iERedDotInfo = ERedDotInfo.Zero)
    {
        // Never runs in a game scene. The NPC's prompt takes the red-dot result for the given
        // info. A kind without a scene NPC, or the Zero default, leaves the prompt unchanged.
        if (Main.state == EScene.Game)
        {
            D.LogWarning("Can't Set ModelRedDot In Game.");
            return;
        }

        if (m_SecneNpcList.ContainsKey(iKind) && iERedDotInfo != ERedDotInfo.Zero)
        {
            m_SecneNpcList[iKind].m_ModelController.m_RoleController.ShowPrompt =
            Singleton<RedDotMessage>.Inst.IsSetRedDot(null, iERedDotInfo);
        }
    }
    /// <summary>紅點訊息確認</summary>
    public void ConfirmationMessage(EInterFaceKind iKind = EInterFaceKind.None)
    {
        // First refreshes the button dot for the given kind, then the shared set of button dots
        // below. Any button dot whose button was never built is skipped. Only the default None
        // goes on to set every NPC model prompt. The achievement dot sits on a fixed child path
        // under m_Assignment.
        switch (iKind)
        {
            case EInterFaceKind.UITenshaDan:
                if (m_FeaturesBtn.ContainsKey(EFunctionColumns.UITenshaDan))
                {
                    Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.UITenshaDan].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.TenShaDan);
                }
                break;
            case EInterFaceKind.UIWelfare:
                if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Welfare))
                {
                    Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.Welfare].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Welfare);
                }
                break;
            case EInterFaceKind.UISpread:
                if (m_FeaturesBtn.ContainsKey(EFunctionColumns.UISpread))
                {
                    Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.UISpread].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Spread);
                }
                break;

            case EInterFaceKind.UIGashapon:
                if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Gashapon1))
                {
                    Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.Gashapon1].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Gashapon);
                }
                break;
            case EInterFaceKind.UIWelfare_Surprise:
                if (m_FeaturesBtn.ContainsKey(EFunctionColumns.UIWelfare_Surprise))
                {
                    Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.UIWelfare_Surprise].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.WelfareSurprise);
                }
                break;

            case EInterFaceKind.UIFeats:
                Singleton<RedDotMessage>.Inst.SetRedDot(m_Assignment.FindChild("Btn_2/Animation/Sprite_ChatTip").transform, ERedDotInfo.AchievementData);
                break;
        }
        Singleton<RedDotMessage>.Inst.SetRedDot(m_FriendRedDot, ERedDotInfo.Friend);
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.DailyLoginAward))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.DailyLoginAward].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.DailyLoginAward);
        }
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Deposit))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.Deposit].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Deposit);
        }
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.UITenshaDan))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.UITenshaDan].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.TenShaDan);
        }
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.UISpread))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.UISpread].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Spread);
        }
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Gashapon1))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.Gashapon1].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Gashapon);
        }
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Sale))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.Sale].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Sale);
        }
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Mission))
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_FeaturesBtn[EFunctionColumns.Mission].FindChild("Animation/Background/Sprite_ChatTip").transform, ERedDotInfo.Mission);
        }
        if (iKind != EInterFaceKind.None) { return; }
        SetModelPrompt(EInterFaceKind.UIRoleMoreInfo, ERedDotInfo.WarriorOverview);
        SetModelPrompt(EInterFaceKind.UIEnchanting, ERedDotInfo.Enchants);
        SetModelPrompt(EInterFaceKind.UIMyRoles_Wash, ERedDotInfo.Blacksmith);
        SetModelPrompt(EInterFaceKind.UIActivity_Game, ERedDotInfo.ActivityInterface);
        SetModelPrompt(EInterFaceKind.UIMysteryScroll, ERedDotInfo.MysteryScrollPoint);
        SetModelPrompt(EInterFaceKind.UIMyRoles_Gem, ERedDotInfo.Gem);
        SetModelPrompt(EInterFaceKind.UIMall, ERedDotInfo.Mall);
        SetModelPrompt(EInterFaceKind.UIActivity_Melee, ERedDotInfo.ActivityPVP);
        SetModelPrompt(EInterFaceKind.UIGashapon, ERedDotInfo.Gashapon);
        SetModelPrompt(EInterFaceKind.UITransport, ERedDotInfo.Transport);
        SetModelPrompt(EInterFaceKind.UIActivity_Limit, ERedDotInfo.ActivityNormal);
        SetModelPrompt(EInterFaceKind.UIArena_Hall, ERedDotInfo.PVP);
        SetModelPrompt(EInterFaceKind.ZhenwuTrial, ERedDotInfo.ActivityMAterial);
        SetModelPrompt(EInterFaceKind.BloodyOctagon, ERedDotInfo.BloodyOctagon);
        SetModelPrompt(EInterFaceKind.UIRealTimePVP, ERedDotInfo.RealTimePVP);
    }

    #region My_Custom_Methods

    private void InitWelfare()
    {
        // Looks up the Welfare button without a check, so a layout without that button throws
        // here. The label is cached for Welfare_TimeUp before Welfare is asked for server time and
        // the day count.
        m_Lab_Welfare = m_FeaturesBtn[EFunctionColumns.Welfare].FindChild("Animation/Background/Label").GetComponent<UILabel>();
        Singleton<Welfare>.Inst.GetServerTime_ForWelfare();
        Singleton<Welfare>.Inst.IsHowManyDays();
    }
    private void Welfare_TimeUp()
    {
        // Timer callback for the welfare button, measured from Welfare's m_ServerStartTime. The
        // button hides when the feature is closed or 22 days have passed. From day 15 to day 22
        // the green label shows the whole days left plus one: 5 days 6 hours left shows 6. Before
        // day 15 it counts down to day 15.
        if (!m_FeaturesBtn.ContainsKey(EFunctionColumns.Welfare)) { return; }
        if (Singleton<Welfare>.Inst.m_IsOpen)
        {
            //22
            if (Singleton<Role>.Inst.serverDateTime >= Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(22))
            {
                m_FeaturesBtn[EFunctionColumns.Welfare].SetActive(false);
            }
            else
            {
                m_FeaturesBtn[EFunctionColumns.Welfare].SetActive(true);
                if (Singleton<Role>.Inst.serverDateTime >= Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(15) && Singleton<Role>.Inst.serverDateTime <= Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(22))
                {
                    m_Time = Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(22) - Singleton<Role>.Inst.serverDateTime;
                    m_Lab_Welfare.color = new Color32(45, 255, 22, 255);
                    if (m_TweenColor != null)
                        m_TweenColor.enabled = false;
                    m_Lab_Welfare.text = string.Format(Text.Get(622397), m_Time.Days + 1);
                }
                else
                {
                    // Hours, minutes and seconds are zero-padded but days are not: 2 days 3 h 4
                    // min 5 s gives 2, 03, 04, 05.
                    m_Time = Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(15) - Singleton<Role>.Inst.serverDateTime;
                    m_TimeAy[0] = m_Time.Days.ToString();
                    m_TimeAy[1] = m_Time.Hours.ToString();
                    m_TimeAy[2] = m_Time.Minutes.ToString();
                    m_TimeAy[3] = m_Time.Seconds.ToString();
                    for (int a = 0; a < m_TimeAy.Length; a++)
                    {
                        if (a != 0 && m_TimeAy[a].Length < 2)
                        {
                            m_TimeAy[a] = "0" + m_TimeAy[a];
                        }
                    }
                    // On the last day the label shows hours, minutes and seconds, and gets a
                    // white-to-red ping-pong tween added once, as m_IsLastOne guards. Earlier days
                    // show days, hours and minutes in green. The width test reads the text left by
                    // the previous call, before the new text is written.
                    if (m_Time.Days == 0)
                    {
                        if (!m_IsLastOne)
                        {
                            m_Lab_Welfare.SetActive(true);
                            m_Lab_Welfare.gameObject.AddComponent<TweenColor>();
                            m_TweenColor = m_Lab_Welfare.gameObject.GetComponent<TweenColor>();
                            m_TweenColor.style = UITweener.Style.PingPong;
                            m_TweenColor.from = new Color32(255, 255, 255, 255);
                            m_TweenColor.to = new Color32(255, 108, 94, 255);
                            m_Lab_Welfare.width = 110;
                            m_IsLastOne = true;
                        }
                        m_Lab_Welfare.text = string.Format(Text.Get(622398), m_TimeAy[1], m_TimeAy[2], m_TimeAy[3]);
                    }
                    else
                    {
                        if (m_Lab_Welfare.text.Length > 8)
                            m_Lab_Welfare.width = 110;
                        else
                            m_Lab_Welfare.width = 100;
                        m_Lab_Welfare.color = new Color32(45, 255, 22, 255);
                        m_Lab_Welfare.text = string.Format(Text.Get(622399), m_TimeAy[0], m_TimeAy[1], m_TimeAy[2]);
                    }
                }
                // Runs only while the button is shown, so the welfare NPC prompt stops updating
                // once the button hides.
                WelfareUpdata();
            }
        }
        else
        {
            m_FeaturesBtn[EFunctionColumns.Welfare].SetActive(false);
        }
    }

    private void WelfareUpdata()
    {
        // Loads mall event data once, guarded by Welfare's own flag, then refreshes the welfare
        // button dot. Last, it copies that dot's visibility onto the welfare NPC's prompt; the dot
        // refresh has to come first for the copy to be current.
        if (!Singleton<Welfare>.Inst.m_IsReadWelfareData)
        {
            Singleton<Welfare>.Inst.ReadMallEventData();
            Singleton<Welfare>.Inst.m_IsReadWelfareData = true;
        }
        ConfirmationMessage(EInterFaceKind.UIWelfare);
        if (m_SecneNpcList.ContainsKey(EInterFaceKind.UIWelfare) && m_FeaturesBtn.ContainsKey(EFunctionColumns.Welfare))
        {
            m_SecneNpcList[EInterFaceKind.UIWelfare].m_ModelController.m_RoleController.ShowPrompt = m_FeaturesBtn[EFunctionColumns.Welfare].FindChild("Animation/Background/Sprite_ChatTip").transform.gameObject.activeSelf;
        }
    }

    private void Surprise_WelfareTip()
    {
        // Loads mall event data once. At exactly DAILY_REFRESH_HOUR:00:00 server time it resets
        // the surprise data and sets m_IsReSetData; a call whose server time is not exactly that
        // second does not reset. The surprise button dot is refreshed on every call.
        if (!Singleton<Welfare_Surprise>.Inst.m_IsMallEventData)
        {
            Singleton<Welfare_Surprise>.Inst.MallEventData();
            Singleton<Welfare_Surprise>.Inst.m_IsMallEventData = true;
        }
        if (Singleton<Role>.Inst.serverDateTime.Second == 0 && Singleton<Role>.Inst.serverDateTime.Minute == 0 && Singleton<Role>.Inst.serverDateTime.Hour == Consts.DAILY_REFRESH_HOUR)
        {
            Singleton<Welfare_Surprise>.Inst.ReSetWlfareSData();
            m_IsReSetData = true;
        }
        ConfirmationMessage(EInterFaceKind.UIWelfare_Surprise);
    }

    private void GrowingUp()
    {
        // Offers the growth fund once after level 25 is reached. A call at level 24 sets m_Is24Lv,
        // and the first call at 25 clears it and opens the dialog. A call must see level 24 for
        // the flag to be set; at 25 without it, nothing opens.
        if (Singleton<Role>.Inst.roleData.level == 24)
        {
            Singleton<Welfare_Surprise>.Inst.m_Is24Lv = true;
        }
        if (Singleton<Welfare_Surprise>.Inst.m_Is24Lv && Singleton<Role>.Inst.roleData.level == 25)
        {
            Singleton<Welfare_Surprise>.Inst.m_Is24Lv = false;
            UIs.OpenUI<UICheckBox>(Text.Get(611008), string.Format(Text.Get(611219)), Text.Get(111), string.Empty, string.Empty, new UICheckBox.CheckCallback(OpenFund_OnClick), null, null, false);
        }
    }

    private void OpenFund_OnClick(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        // Declining only closes the dialog.
        if (result == UICheckBox.ECheckResult.False) { return; }
        // Set again so that the welfare screen opens on the growth fund tab; OpenFund clears it.
        Singleton<Welfare_Surprise>.Inst.m_Is24Lv = true;
        UIs.OpenUI<UIWelfare_Surprise>();
    }

    private void ActivityUpdata()
    {
        // Recomputes the activity dots in ActivityRedDot, then pushes them onto the activity,
        // arena, trial and BloodyOctagon NPCs.
        Singleton<ActivityRedDot>.Inst.UpActivityRedDot();
        SetModelPrompt(EInterFaceKind.UIActivity_Limit, ERedDotInfo.ActivityNormal);
        SetModelPrompt(EInterFaceKind.UIActivity_Game, ERedDotInfo.ActivityInterface);
        SetModelPrompt(EInterFaceKind.UIActivity_Melee, ERedDotInfo.ActivityPVP);
        SetModelPrompt(EInterFaceKind.UIArena_Hall, ERedDotInfo.PVP);
        SetModelPrompt(EInterFaceKind.ZhenwuTrial, ERedDotInfo.ActivityMAterial);

        SetModelPrompt(EInterFaceKind.BloodyOctagon, ERedDotInfo.BloodyOctagon);
    }

	public void UpdateTransportDot()
	{
		// Public entry that refreshes only the transport NPC's prompt.
		SetModelPrompt(EInterFaceKind.UITransport, ERedDotInfo.Transport);
	}
    #endregion

    public IEnumerator ChangeScene()
    {
        // Waits until Stage's change to the city scene finishes, then one more frame.
        yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.City)).coroutine;
        yield return null;
    }

    /// <summary>登入時ＵＩ更新</summary>
    public void UpdataUI(bool Bool = true,bool iLoginAwardBool = true)
    {
        // Compared against m_FlagsMission, so that test is simply whether the flag is true.
        bool isButtonDestroy = true;
		// Hidden at the start; only the Bool branch below shows the screen again through
		// SetActive(true).
		gameObject.SetActive(false);
		
		if (m_FeaturesBtn.ContainsKey(EFunctionColumns.UISpread))
		{
			m_FeaturesBtn[EFunctionColumns.UISpread].gameObject.SetActive(Singleton<MSpreadData>.Inst.m_Status == MSpreadData.status.Open && Singleton<MSpreadData>.Inst.m_FlagsMission == isButtonDestroy);
		}
        switch (Main.state)
        {
            case EScene.Lobby:
                RenderSettingsController.SetRender(ERenderKind.Main, EQuality.None, eWeatherType.None);
                break;

            case EScene.Multiplayer:
                RenderSettingsController.SetRender(ERenderKind.City, EQuality.None, eWeatherType.None);
                break;
        }
        // The device token is sent on each refresh while WLDcGCM's m_IsSendToken is false.
        if (!MonoSingleton<WLDcGCM>.Inst.m_IsSendToken)
        {
            MonoSingleton<WLDcGCM>.Inst.SendDeviceTokenToServer();
        }
        // Outside the NPC view the function columns are set for the scene: updated in place when
        // visible, opened otherwise. The lobby hides both the bypass button and the bypass panel;
        // the city shows the button.
        if (Main.state == EScene.ToLobby || Main.state == EScene.Lobby)
        {
            if (m_UIState != ERenderKind.LookNPC)
            {
                if (UIs.GetUI<UIFunctionColumns>() != null && UIs.Visible<UIFunctionColumns>())
                {
                    // FunctionColumns
                    UIs.GetUI<UIFunctionColumns>().UpdateBtn(Consts.Lobby_Horizontal, Consts.Lobby_Vertical, default(Vector3));
                }
                else
                {
                    UIs.OpenUI<UIFunctionColumns>(Consts.Lobby_Horizontal, Consts.Lobby_Vertical);
                }
                // Bypass
                m_BtnBypass.SetActive(false);
                m_MBypass.SetActive(false);
            }
        }
        else if (Main.state == EScene.ToMultiplayer || Main.state == EScene.Multiplayer)
        {
            if (m_UIState != ERenderKind.LookNPC)
            {
                if (UIs.GetUI<UIFunctionColumns>() != null && UIs.Visible<UIFunctionColumns>())
                {
                    UIs.GetUI<UIFunctionColumns>().UpdateBtn(Consts.Multiplayer_Horizontal, Consts.Multiplayer_Vertical, default(Vector3));
                }
                else
                {
                    UIs.OpenUI<UIFunctionColumns>(Consts.Multiplayer_Horizontal, Consts.Multiplayer_Vertical);
                }
                m_BtnBypass.SetActive(true);
            }
        }
        // With Bool false the screen, function columns and rookie mission close, and the rest of
        // the refresh, dots and mail badge included, is skipped.
        if (Bool)
        {
            // Main
            this.SetActive(true);
            // Spread
            if (Singleton<MSpreadData>.Inst.m_Status == MSpreadData.status.Open && Singleton<MSpreadData>.Inst.m_FlagsMission)
            {
                Singleton<MSpreadData>.Inst.UpInfoData();//Spread_MailLetter
            }
            // Pop
            bool iOpenUISPread = Singleton<RookieGuideMgr>.Inst.IsCompleteLesson(20) 
                && (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, (int)EDailyAwardFlag.IsVisit)
                || Singleton<Stage>.Inst.m_ADplay
                || (Singleton<MSpreadData>.Inst.m_Status == MSpreadData.status.Open && Singleton<MSpreadData>.Inst.m_FirstOpenUI_get == MSpreadData.status.Open && Singleton<MSpreadData>.Inst.m_FlagsMission == isButtonDestroy));
            if (iOpenUISPread && Singleton<Stage>.Inst.stageId == 2)
            {
                if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, (int)EDailyAwardFlag.IsVisit))
                {
                    UIs.OpenUI<UILoginAward>();
                }
                else if(Singleton<Stage>.Inst.m_ADplay)
                {
                    UIs.OpenUI<UILoginAD>();
                }
                else if(Singleton<MSpreadData>.Inst.RewardGet)
                {
                    UIs.OpenUI<UISpread>();
                }
            }

            else if (Singleton<SaleManager>.Inst.m_IsShowWhileUIMain)
            {
                UIs.OpenUI<UISale>();
                Singleton<SaleManager>.Inst.m_IsShowWhileUIMain = false;
            }
            else
            {
                Singleton<MTenshaDanData>.Inst.GetDanTip(true);
                if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Sale))
                {
                    m_FeaturesBtn[EFunctionColumns.Sale].SetActive(Singleton<SaleManager>.Inst.IsAllowEnter());
                }
                if (Main.state == EScene.ToMultiplayer || Main.state == EScene.Multiplayer)
                {
                    Singleton<RookieMissionMgr>.Inst.CheckMission();
                }
            }
        }
        else
        {
            // Main
            this.SetActive(false);
            // FunctionColumns
            UIs.CloseUI<UIFunctionColumns>();
            // RookieMission
            UIs.CloseUI<UIRookieMission>();
            return;
        }
        // Head
        if (m_HeroFrame != null)
        {
            //更換主角形象並更新Frame
            m_HeroFrame.SetPlayRoleInfo();
        }
        //內部會更新本界面的NPC紅點訊息
        NPCLvCensor();
        // otherSetting
        ConfirmationMessage();
        // CM_BG2PlayerRole
        CameraController.Inst.m_WanPathTweenPos.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f));
        CameraController.Inst.m_WanPathTweenRot.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f));
        // Letter
        // Add UpdateUI When LogIn
        UpdateMailDot(Singleton<Letter>.Inst.GetUnreadLetterCount());
        // Other
        if (m_Main_ClickNPC != null)
        {
            m_Main_ClickNPC.GetComponent<RoleController>().OnClickOpenUI();
        }
        m_IsAudioPlayReset = true;
    }
    /// <summary>控制NPC開啟等級</summary>
    public void NPCLvCensor()
    {
        // Runs through every UINpcData entry that has a matching scene NPC. Below ShowLV, model
        // and HUD are both off. The direct-purchase NPC is also off when m_DirectPurchaseID equals
        // the byte value of NPCHUDDef.Off. Otherwise the HUD mode is the entry's HUDShow, and the
        // model shows unless that mode is Off; entries without a scene NPC are skipped.
        byte showHUD = 0;
        Boolean showHUDBool = false;
        foreach(var itor in Singleton<Data>.Inst.m_UINpcData)
        {
            if(m_SecneNpcList.ContainsKey(itor.Value.Method))
            {
                if (Singleton<Role>.Inst.roleData.level < itor.Value.ShowLV)
                {
                    showHUD = (byte)NPCHUDDef.Off;
                    showHUDBool = false;
                }
                else if (itor.Value.Method == EInterFaceKind.DirectPurchaseWarriorFeatures && Singleton<Warrior>.Inst.m_DirectPurchaseID == (byte)NPCHUDDef.Off)
                {
                    showHUD = (byte)NPCHUDDef.Off;
                    showHUDBool = false;
                }
                else
                {
                    showHUD = itor.Value.HUDShow;
                    showHUDBool = (itor.Value.HUDShow == (byte)NPCHUDDef.Off) ? false : true;
                }
                m_SecneNpcList[itor.Value.Method].SetSceneNpc(showHUDBool, showHUD);
            }
        }
    }
    #region My_Custom_Methods
    //Update

    private void Update()
    {
        // Nothing is polled while hidden, so the timers, the sale and guild labels and the bar
        // layout only advance while the screen is active in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        #region ActivityTime
        for (int a = 0; a < m_ClassRedDotEndTime.Length; a++)
        {
            m_ClassRedDotEndTime[a].TimeisUP();
        }
        #endregion ActivityTime
        #region Sale
        // The sale button shows the remaining time each frame and hides itself once entry is no
        // longer allowed; UpdataUI can show it again.
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.Sale) &&
            m_FeaturesBtn[EFunctionColumns.Sale].gameObject.activeSelf)
        {
            m_FeaturesBtn[EFunctionColumns.Sale].GetComponent<UILabel>("Animation/Background/Label").text = Singleton<SaleManager>.Inst.GetRemainTime();
            if (!Singleton<SaleManager>.Inst.IsAllowEnter())
            {
                m_FeaturesBtn[EFunctionColumns.Sale].gameObject.SetActive(false);
            }
        }
        #endregion Sale
        #region GuildChallengeIcon
        // The guild start-time label is rewritten in green every frame.
        if (m_FeaturesBtn.ContainsKey(EFunctionColumns.GuildStartTime))
        {
            UILabel lb = m_FeaturesBtn[EFunctionColumns.GuildStartTime].GetComponent<UILabel>("Animation/Background/Label");
            lb.text = Singleton<GuildChallengeSingleton>.Inst.GetStartTime();
            lb.color = new Color32(45, 255, 22, 255);
        }
        #endregion
        // Toolbar
        if (m_Toolbar.gameObject.activeSelf)
        {
			ToolbarUpdate(true);
        }
        ToolbarUpdate(false);
        
    }
    #endregion Updata
    /// <summary>Toolbar初始化</summary>
    /// <param name="iIndex">iIndex</param>
    /// <param name="iToolbar">false (false:小功能按鍵列 true:可拖曳功能按鍵列)</param>
    private void Toolbar(byte[,] iIndex, bool iToolbar)
    {
        // Builds one bar from a layout table: 3 rows for the drag bar or 2 for the left bar, 5
        // columns each, with 0 marking an empty cell. Each used cell clones m_Table, is named by
        // its function id, gets an Effect child playing effect 5108, and is styled and registered
        // by BtnExterior. Drag bar cells sit on a grid from m_Table, 85 apart across and 100 down.
        // The left bar's row 0 runs right from m_Table1 and row 1 runs down from m_Table2.
        for (int a = 0; a < (iToolbar ? 3 : 2); a++)
        {
            for (int b = 0; b < 5; b++)
            {
                if (iIndex[a, b] != 0)
                {
                    GameObject iObg = Instantiate(m_Table.gameObject) as GameObject;
                    iObg.transform.parent = iToolbar ? m_Toolbar.transform : m_Left.transform;
                    iObg.transform.localScale = Vector3.one;
                    iObg.SetActive(true);
                    iObg.name = iIndex[a, b].ToString();
                    GameObject iTempObj = new GameObject();
                    iTempObj.transform.parent = iObg.transform;
                    iTempObj.transform.localScale = Vector3.one;
                    iTempObj.transform.localPosition = Vector3.zero;
                    iTempObj.name = "Effect";
                    Effect.Play((UInt16)5108, iTempObj.transform, Vector3.zero, Vector3.zero, .8f, 0);
                    // The spread button's name label takes its text from the table instead of the
                    // prefab.
                    if (iIndex[a, b] == (byte)EFunctionColumns.UISpread)
                    {
                        iObg.GetComponent<UILabel>("Name").text = Text.Get(562004);
                    }
                    if (iToolbar)
                    {
                        iObg.transform.localPosition = new Vector3(m_Table.localPosition.x + 85 * b, m_Table.localPosition.y - 100 * a, 0);
                    }
                    else if (a == 0)
                    {
                        iObg.transform.localPosition = new Vector3(m_Table1.localPosition.x + 85 * b, m_Table1.localPosition.y, 0);
                    }
                    else
                    {
                        iObg.transform.localPosition = new Vector3(m_Table2.localPosition.x, m_Table2.localPosition.y - 100 * b, 0);
                    }
                    BtnExterior(iObg, iIndex[a, b]);
                    (iToolbar ? m_DragToolbar : m_BtnToolbar)[a * 5 + b] = iObg;
                }
                else
                {
                    (iToolbar ? m_DragToolbar : m_BtnToolbar)[a * 5 + b] = null;
                }
            }
        }
        // Lays the bar out at once, so hidden buttons close their gaps straight after building.
        ToolbarUpdate(iToolbar);
    }
    /// <summary>Toolbarレイアウト</summary>
    private void ToolbarUpdate(bool iToolbar)
    {
        // Compacts the visible buttons. A hidden button is dropped from the list, so later ones
        // move up, while an empty layout cell keeps a null that holds its place. Example on the
        // drag bar: slots A, hidden B, C give [A, C], so C moves to column 1, 85 right of m_Table.
        // The left bar's row 0 goes into m_ListBtn the same way. Row 1 goes into m_Left_ListBtn
        // after five leading nulls, so its indices line up from 5.
        List<GameObject> m_ListBtn = new List<GameObject>();
        List<GameObject> m_Left_ListBtn = new List<GameObject>();
        for (int a = 0; a < (iToolbar ? 3 : 2); a++)
        {
            for (int b = 0; b < 5; b++)
            {
                if ((iToolbar ? m_DragToolbar : m_BtnToolbar)[a * 5 + b] == null)
                {
                    if (!iToolbar && a * 5 + b < 5)
                    {
                        m_Left_ListBtn.Add(null);
                    }
                    if (!iToolbar && a * 5 + b >= 5)
                    {
                        m_Left_ListBtn.Add(null);
                    }
                    else
                    {
                        m_ListBtn.Add(null);
                    }
                }
                else if ((iToolbar ? m_DragToolbar : m_BtnToolbar)[a * 5 + b].activeSelf)
                {
                    if (!iToolbar && a * 5 + b < 5)
                    {
                        m_Left_ListBtn.Add(null);
                    }
                    if (!iToolbar && a * 5 + b >= 5)
                    {
                        m_Left_ListBtn.Add((iToolbar ? m_DragToolbar : m_BtnToolbar)[a * 5 + b]);
                    }
                    else
                    {
                        m_ListBtn.Add((iToolbar ? m_DragToolbar : m_BtnToolbar)[a * 5 + b]);
                    }
                }
                else
                {
                    if (!iToolbar && a * 5 + b < 5)
                    {
                        m_Left_ListBtn.Add(null);
                    }
                }
            }
        }
        // Places each listed button at the cell of its list index and shows its Effect child only
        // while its red dot is showing. Indices past the end of the list are left alone. For the
        // left bar the loop switches to m_Left_ListBtn from index 5 onward.
        for (int a = 0; a < (iToolbar ? 3 : 2); a++)
        {
            for (int b = 0; b < 5; b++)
            {
                if (!iToolbar && a * 5 + b >= 5)
                {
                    m_ListBtn = m_Left_ListBtn;
                }
                if (a * 5 + b < m_ListBtn.Count && m_ListBtn[a * 5 + b] != null)
                {
                    m_ListBtn[a * 5 + b].FindChild("Effect").SetActive(m_ListBtn[a * 5 + b].FindChild("Animation/Background/Sprite_ChatTip").gameObject.activeSelf);
                    if (iToolbar)
                    {
                        m_ListBtn[a * 5 + b].transform.localPosition = new Vector3(m_Table.localPosition.x + 85 * b, m_Table.localPosition.y - 100 * a, 0);
                    }
                    else if (a == 0)
                    {
                        m_ListBtn[a * 5 + b].transform.localPosition = new Vector3(m_Table1.localPosition.x + 85 * b, m_Table1.localPosition.y, 0);
                    }
                    else
                    {
                        m_ListBtn[a * 5 + b].transform.localPosition = new Vector3(m_Table2.localPosition.x, m_Table2.localPosition.y - 100 * b, 0);
                    }
                }
            }
        }
    }
    public void OnClickBtnToolbar(GameObject iObg)
    {
        // Toggles the drag bar and turns the clicked object 180 degrees while the bar is open.
        m_Toolbar.SetActive(!m_Toolbar.gameObject.activeSelf);
        iObg.transform.eulerAngles = new Vector3(0, 0, m_Toolbar.gameObject.activeSelf ? -180 : 0);
    }
    /// <summary>Btn配置圖</summary>
    /// <param name="iObg">UI物件</param>
    /// <param name="iIndex">數量</param>
    public void BtnExterior(GameObject iObg, byte iIndex)
    {
        // Picks a sprite number per function id; ids not listed keep 0. The Welfare, Sale and
        // GuildStartTime buttons also turn on their text label, which the welfare timer and Update
        // write into.
        int iSpriteID = 0;
        switch (iIndex)
        {
            case (byte)EFunctionColumns.Mission:
                iSpriteID = 41;
                break;
            case (byte)EFunctionColumns.Magazine://寶物陰陽殿
                iSpriteID = 59;
                break;
            case (byte)EFunctionColumns.Exam:
                iSpriteID = 40;
                break;
            case (byte)EFunctionColumns.Vipstore://VIPCoin Store
                iSpriteID = 60;
                break;
            case (byte)EFunctionColumns.UIMap:
                iSpriteID = 52;
                break;
            case (byte)EFunctionColumns.Minister:
                iSpriteID = 56;
                break;
            case (byte)EFunctionColumns.FamousStores:
                iSpriteID = 42;
                break;
            case (byte)EFunctionColumns.Ranking:
                iSpriteID = 39;
                break;
            case (byte)EFunctionColumns.ElPsyCongroo:
                iSpriteID = 43;
                break;
            case (byte)EFunctionColumns.Lovemetal:
                iSpriteID = 44;
                break;
            case (byte)EFunctionColumns.Lottery:
                iSpriteID = 38;
                break;
            case (byte)EFunctionColumns.Deposit:
                iSpriteID = 45;
                break;
            case (byte)EFunctionColumns.UIWelfare_Surprise:
                iSpriteID = 53;
                break;
            case (byte)EFunctionColumns.Welfare:
                iObg.FindChild("Animation/Background/Label").SetActive(true);
                iSpriteID = 62;
                break;
            case (byte)EFunctionColumns.Gashapon1:
                iSpriteID = 80;
                break;
            case (byte)EFunctionColumns.Arena:
                iSpriteID = 38;
                break;
            case (byte)EFunctionColumns.Transcript:
                iSpriteID = 75;
                break;
            case (byte)EFunctionColumns.UIEquipment:
                iSpriteID = 58;
                break;
            case (byte)EFunctionColumns.OnSale:
                iSpriteID = 81;
                break;
            case (byte)EFunctionColumns.Sale:
                iSpriteID = 77;
                iObg.FindChild("Animation/Background/Label").SetActive(true);
                break;
            case (byte)EFunctionColumns.UITenshaDan:
                iSpriteID = 73;
                break;
            case (byte)EFunctionColumns.UISpread:
                iSpriteID = 64;
                break;
            case (byte)EFunctionColumns.GuildStartTime:
                iSpriteID = 79;
                iObg.FindChild("Animation/Background/Label").SetActive(true);
                break;
            case (byte)EFunctionColumns.DailyLoginAward:
                iSpriteID = 55;
                break;
        }
        // Sprite names pad the number to three digits: 41 gives button_041_N for normal, hover and
        // disabled, and button_041_D for pressed.
        iObg.GetComponent<UIButton>().normalSprite = "button_" + iSpriteID.ToString("000") + "_N";
        iObg.GetComponent<UIButton>().hoverSprite = "button_" + iSpriteID.ToString("000") + "_N";
        iObg.GetComponent<UIButton>().pressedSprite = "button_" + iSpriteID.ToString("000") + "_D";
        iObg.GetComponent<UIButton>().disabledSprite = "button_"+ iSpriteID.ToString("000") + "_N";
        // A cooldown of 2 is set up only when the button has no MBtnColdDown yet.
        if (iObg.GetComponent<MBtnColdDown>() == null)
            iObg.GetComponent<UIButton>().InitColdDown(2);
            
        // Only ids with a sprite are registered, and a repeated id throws from Dictionary.Add.
        if (iSpriteID != 0)
        {
            m_FeaturesBtn.Add((EFunctionColumns)iIndex, iObg.transform);
        }
    }
    public void OnClickBtn(GameObject iObg)
    {
        // Forwards bar clicks to the function columns screen; when that screen is not loaded, the
        // click is dropped.
        if (UIs.GetUI<UIFunctionColumns>() != null)
        {
            UIs.GetUI<UIFunctionColumns>().OnClickBtn(iObg);
        }
    }

    /// <summary>
    /// Links one scene NPC's kind and UINpcData id to its HUD and model controllers.
    /// </summary>
    public class SceneNpcData
    {
        public EInterFaceKind m_Kind;
        public UInt16 m_UINpcDataID;
        public HUDController m_HUDController;
        public ModelController m_ModelController;
        public void SetSceneNpc(bool iShowModel, byte iShowHUD)
        {
            // Off turns the HUD off, while All and OnlyText turn it on; any other mode leaves it
            // off. Without a model nothing changes, and without a HUD controller only the model's
            // visibility changes.
            bool iShowHUDBool = false;
            switch ((NPCHUDDef)iShowHUD)
            {
                case NPCHUDDef.Off:
                    iShowHUDBool = false;
                    break;
                case NPCHUDDef.All:
                case NPCHUDDef.OnlyText:
                    //1:顯示全部 2:ShowTextOnly
                    iShowHUDBool = true;
                    break;
            }
            if(m_ModelController != null)
            {
                m_ModelController.gameObject.SetActive(iShowModel);
                if(m_HUDController != null)
                {
                    m_ModelController.m_RoleController.ShowHUD = iShowHUDBool;
                }
            }     
        }
    }
}
