/*
 * Runs a screen for transport missions and robbery missions. Left tabs (Transport, Robbery,
 * NameList) pick a section, top tabs pick which list that section shows, and a step value (Non,
 * TransportInfo, EditTeam) decides whether the lists, the mission detail panel or the team editor
 * is visible. Every tab, step and clicked mission is stored both on this component and on
 * Singleton<Transport>, which also holds the lists, counters and the team being edited. Lists are
 * drawn by recycled scroll views that call back once per row. Each frame, Update counts down the
 * robbery refresh time; while a search runs it also shrinks a bar until a refresh request goes to
 * the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// CanOpenUI gates opening. OnLoadComplete builds the row templates and head frames once, and
/// OnOpenUI restores the last tabs and step on each later open.
/// </summary>
public class UITransport : UIController
{
    /// <summary>
    /// Search length in seconds. InitBar copies it into m_OverTime, so BarRun fires the refresh
    /// request once about one second of frame time has built up.
    /// </summary>
    private const float SEARCH_TIME = 1.0f;

    //TopLeft Menu
    public GameObject[] m_LeftTabUIObjs;
    /// <summary>
    /// UpdateLoop shows this only when the CanAccept list is empty because the transport count is
    /// zero, and hides it at the start of every list refresh.
    /// </summary>
    public UILabel m_LabNoDataMsg;
    /// <summary>
    /// Dots on the left buttons. UpdateRedDot sets indices 0 and 1 for the Transport and Robbery
    /// sections, and UpdateRecordRedDot sets index 2 for the record list.
    /// </summary>
    public GameObject[] m_LeftTabRedDots;
    public UILabel m_LabDebugUpdateTime;
    public UILabel m_LabTopTransportInfo;

    //Right 3DModel
    public GameObject m_CarParent;
    public ModelController m_CarModelController;
    public GameObject m_ManParent;
    public ModelController m_ManModelController;
    /// <summary>
    /// SetLeftTabState, SetTopTabState and SetUiLayoutVer2 write these to this component and to the
    /// same-named fields of Singleton&lt;Transport&gt;. OnOpenUI reads them back to rebuild the
    /// screen when it is opened again.
    /// </summary>
    public ETansportLeftTab m_CurClickLeftTab;
    public ETansporTopTab m_CurClickTopTab;
    public EStep m_CurStep;
    /// <summary>
    /// Id of the transport mission whose detail is open. It is reset to 0 whenever the layout
    /// returns to EStep.Non. OnClick_StartTransport sends it, and OnClick_Close uses it to redraw
    /// the detail after team editing.
    /// </summary>
    public ushort m_CurClickTransportId;

    //Top LeftMenu
    public GameObject m_LeftMenuObj;
    /// <summary>
    /// Indexed by the integer value of ETansportLeftTab. SetLeftTabState compares each index with
    /// the cast enum to choose the pressed or normal sprite.
    /// </summary>
    public UIButton[] m_BtnLeftMenu;
    public GameObject m_TopTransportTabObj;
    public GameObject m_TopRobberyTabObj;
    /// <summary>
    /// Buttons and labels here are indexed by the integer value of ETansporTopTab in
    /// SetTopTabState.
    /// </summary>
    public UIButton[] m_BtnTopTabs;
    public UILabel[] m_LabTopTabs;
    public UILabel m_LabCount;
    public uint[] m_TransportTopTitle = new uint[] { 550071, 550072, 550073 };
    public uint[] m_RobberyTopTitle = new uint[3];

    //TansportLoop
    public int MAX_TABLE_H;
    public GameObject m_TransportLoopObj;
    public GameObject m_TransportTable;
    public List<MTransportData> m_Transport_List = new List<MTransportData>();
    public MTransportData m_TmpTransportData;
    public UISprite m_SpriteTable;
    public UIScrollViewEx m_TransportLoop;
    /// <summary>
    /// Mission ids for the CanAccept list. UpdateLoop assigns
    /// Singleton&lt;Transport&gt;.Inst.m_MissionIdList itself, so this is the same list object, and
    /// SetTransportData reads it by row index.
    /// </summary>
    public List<ushort> m_CurTransportList = new List<ushort>();

    //RobberyLoop
    public GameObject m_RobberyLoopObj;
    public GameObject m_RobberyMissionTable;
    public List<MTransportData> m_RobberyMission_List = new List<MTransportData>();
    public MTransportData m_TmpRobberyMissionData;
    public UIScrollViewEx m_RobberyMissionLoop;
    /// <summary>
    /// UpdateLoop points this at the singleton's m_RobberyNormalList on CanRobbery or at
    /// m_RobberyHateList on CanRevenge. Both top tabs share one scroll view.
    /// </summary>
    public List<RobberyMissionData> m_CurRobberyMissionList = new List<RobberyMissionData>();
    /// <summary>
    /// Robbery mission whose detail is open. UpdateInfo sets it and copies its RobberyIndex into
    /// the byte field below, and OnClick_StartTransport sends that byte.
    /// </summary>
    public RobberyMissionData m_CurClickRobberyMissionData;
    public byte m_CurClickRobberyMissionIndex;

    //TeamLoop
    public GameObject m_TeamLoopObj;
    public GameObject m_TeamTable;
    public List<MTransportData> m_Team_List = new List<MTransportData>();
    public MTransportData m_TmpTeamData;
    public UIScrollViewEx m_TeamLoop;
    /// <summary>
    /// Shared by the Tansporting and TansportFinish tabs. UpdateLoop fills it from
    /// GetTransportTeamList or GetTransportTeamListVer2 depending on the tab.
    /// </summary>
    public List<TransportTeamData> m_CurTeamDataList = new List<TransportTeamData>();

    //RobberyTeamLoop
    public GameObject m_RobberyTeamLoopObj;
    public GameObject m_RobbertTeamTable;
    public List<MTransportData> m_RobberyTeam_List = new List<MTransportData>();
    public MTransportData m_TmpRobberyTeamData;
    public UIScrollViewEx m_RobberyTeamLoop;
    /// <summary>
    /// Shared by the Robberying and RobberyFinish tabs, filled from GetRobberyTeamList or
    /// GetRobberyTeamListVer2.
    /// </summary>
    public List<RobberyTeamData> m_CurRobberyTeamList = new List<RobberyTeamData>();

    //RecordLoop
    public GameObject m_RecordLoopObj;
    public GameObject m_RecordTable;
    public List<MRecordData> m_Record_List = new List<MRecordData>();
    public MRecordData m_TmpRecordData;
    public UIScrollViewEx m_RecordLoop;
    /// <summary>
    /// UpdateRecordLoop assigns the singleton's m_RobberyMeRecordList here.
    /// </summary>
    public List<RobberyMeRecordData> m_CurRecordDataList = new List<RobberyMeRecordData>();

    //TransportInfo
    public GameObject m_TransportInfoObj;
    public GameObject m_EnemyIconParent;
    public GameObject m_PlayerIconParent;
    public UILabel m_LabEnemyTeamTitle;
    public UILabel m_LabPlayerTeamTitle;
    public UILabel m_LabGoBtn;
    public UILabel m_LabEnemyFightPt;
    public UILabel m_LabTransportFightPt;
    public GameObject m_TeamAddInfoObj;
    public UILabel m_LabLeaderAddition;
    public UILabel m_LabEnemyRate;
    /// <summary>
    /// Both UpdateInfo overloads reset this to 0.
    /// </summary>
    public uint m_CurNpcFightPoint;
    /// <summary>
    /// Shown only when team slot 0 holds the point hero of the open transport mission.
    /// </summary>
    public GameObject m_FireObj;
    public GameObject m_LeaderFlag;
    public UILabel m_LabEnemyRareForEdit;
    public UILabel m_LabEnemyFight;

    //UIPanel
    public UIPanel m_TransportLoopPanel;
    public UIPanel m_TeamLoopPanel;
    public UIPanel m_RobberyLoopPanel;
    public UIPanel m_RobberyTeamLoopPanel;
    public UIPanel m_RecordLoopPanel;

    /// <summary>
    /// Top tab dots. UpdateRedDot clears and re-lights them; UpdateRobberyTime also lights indices
    /// 3 and 4 when a refresh becomes available.
    /// </summary>
    public GameObject[] m_TabRedDotAry;
    public DateTime m_UpdateRobberyTime;
    /// <summary>
    /// Refresh countdown text, visible only on the CanRobbery and CanRevenge tabs.
    /// </summary>
    public UILabel m_LabUpdateTime;

    /// <summary>
    /// Search overlay. SetRunMan shows it; InitBar, SetLeftTabState and SetTopTabState hide it.
    /// </summary>
    public GameObject m_SearchInfoObj;
    public GameObject m_BarObj;
    public UILabel m_LabSearchWord;
    public UISprite m_SpriteBar;
    /// <summary>
    /// Full bar width, taken from the sprite in OnLoadComplete. InitBar restores the sprite to it
    /// and BarRun scales from it.
    /// </summary>
    private float m_TimeBarLong;
    /// <summary>
    /// Seconds elapsed in the current search. BarRun adds the frame time and InitBar resets it to
    /// 0.
    /// </summary>
    private float m_TimeCount;
    /// <summary>
    /// Length of the current search in seconds; InitBar sets it from SEARCH_TIME.
    /// </summary>
    private float m_OverTime;

    //3DTransportInfo
    public GameObject m_3DInfoObj;

    /// <summary>
    /// Hero slots of the 3D team view. m_ShineShines holds each slot's highlight at the same index.
    /// </summary>
    public GameObject[] m_HerosSlots;
    public GameObject[] m_ShineShines;
    public UISprite[] m_WhitePoints;
    /// <summary>
    /// One anchor per team position. OpenNew sizes m_ModelController to this length, so team
    /// indices passed to BuildModel must stay below it.
    /// </summary>
    public Transform[] m_ModelPostion;

    /// <summary>
    /// Scale and offset of the single head icon on each list row template.
    /// </summary>
    private Vector3 HEAD_ICON_SCALE = new Vector3(0.8f, 0.8f, 0.8f);
    private Vector3 HEAD_ICON_POS = new Vector3(0f, -3f, 0f);
    /// <summary>
    /// Reward icons start 220 units right and step by ITEMS_SPACE. With ITEM_COUNT 5 they sit at x
    /// 220, 275, 330, 385 and 440.
    /// </summary>
    private Vector3 ITEM_START_POS = new Vector3(220f, 0f, 0f);
    private Vector3 ITEM_ICON_SCALE = new Vector3(0.65f, 0.65f, 0.65f);
    /// <summary>
    /// InitLoop places three member icons 55 apart from this start, at x 0, 55 and 110, with y
    /// -7.5.
    /// </summary>
    private Vector3 MEMBER_START_POS = new Vector3(0f, -7.5f, 0f);
    private Vector3 MEMBER_ICON_SCALE = new Vector3(0.65f, 0.65f, 0.65f);
    private float ITEMS_SPACE = 55f;
    private int ITEM_COUNT = 5;

    /// <summary>
    /// Member
    /// </summary>
    private ModelController[] m_ModelController;
    private byte m_NowSelectModelIndex = 0;
    /// <summary>
    /// Array copy of the warrior save data, made on the first BuildModel call and reused
    /// afterwards. Warriors added to Singleton&lt;Warrior&gt; later are not in it.
    /// </summary>
    private WarriorSaveData[] m_HeroDataList;
    /// <summary>
    /// Four frames each for the enemy and player rows of the detail panel, filled by CreatInfoHead.
    /// The UpdateInfo loops and ClearAllTeamIcons index them 0 to 3, so enemy icon lists must hold
    /// at most four entries and player teams at least four.
    /// </summary>
    private UIHeroFrame[] m_EnemyFrames = new UIHeroFrame[4];
    private UIHeroFrame[] m_PlayerFrames = new UIHeroFrame[4];

    private TransportData m_CurTransData;
    /// <summary>
    /// Two-digit zero text written to the countdown when it reaches zero.
    /// </summary>
    private string m_Zero = "00";

    #region Logic
    /// <summary>
    /// Activates only the panel whose index equals the cast left tab and deactivates the others, so
    /// m_LeftTabUIObjs must follow the order of ETansportLeftTab.
    /// </summary>
    public void LeftTabUIControl(ETansportLeftTab iLeftTab)
    {
        for (int i = 0; i < m_LeftTabUIObjs.Length; i++)
        {
            //CloseAllUI And Open CurUi
            if (i == (int)iLeftTab)
            {
                m_LeftTabUIObjs[i].SetActive(true);
            }
            else
            {
                m_LeftTabUIObjs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides every left tab panel. The TransportInfo step calls this when the detail panel takes
    /// over the screen.
    /// </summary>
    public void CloseLeftTabUI()
    {
        for (int i = 0; i < m_LeftTabUIObjs.Length; i++)
        {
            m_LeftTabUIObjs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Returns the search to idle: bar at full width, elapsed time 0, overlay hidden and the
    /// running flag cleared, so Update stops calling BarRun.
    /// </summary>
    private void InitBar()
    {
        m_SpriteBar.width = (int)m_TimeBarLong;
        m_OverTime = SEARCH_TIME;
        m_TimeCount = 0;
        m_SearchInfoObj.SetActive(false);
        Singleton<Transport>.Inst.m_IsRunning = false;
    }
    /// <summary>
    /// Advances the search by one frame. For example, with a 300-unit bar, after 0.25 s of a 1 s
    /// search the width becomes (1 - 0.25) / 1 * 300 = 225. When elapsed time reaches m_OverTime,
    /// the refresh request is sent instead.
    /// </summary>
    private void BarRun()
    {
        m_TimeCount += Time.deltaTime;
        if (m_TimeCount >= m_OverTime)
        {
            //Count Time Over
            Singleton<Transport>.Inst.m_IsRunning = false;
            // The running flag is cleared before sending. Update then no longer calls BarRun, so
            // one request goes out per finished search.
            ClientSocket.Send((byte)BxbBasic.Robbery, (byte)BxbRobbery.ReqRefreash, true);
        }
        else
        {
            m_SpriteBar.width = (int)((m_OverTime - m_TimeCount) / m_OverTime * m_TimeBarLong);
        }
    }
    /// <summary>
    /// Puts the list area into search mode by fading all four list panels to alpha 0 and showing
    /// the overlay after InitBar resets the countdown. With iIsRun true it starts the countdown,
    /// shows the bar and sets the runner's speed parameter to 1. With false it hides the bar, stops
    /// the runner, and picks the text by whether the robbery count is above zero.
    /// </summary>
    public void SetRunMan(bool iIsRun)
    {
        //看劫镖动画
        InitBar();
        m_TransportLoopPanel.alpha = 0f;
        m_RobberyLoopPanel.alpha = 0f;
        m_TeamLoopPanel.alpha = 0f;
        m_RobberyTeamLoopPanel.alpha = 0f;
        m_SearchInfoObj.SetActive(true);
        if (iIsRun)
        {
            Singleton<Transport>.Inst.m_IsRunning = true;
            m_BarObj.SetActive(true);
            m_LabSearchWord.text = Text.Get(EGameText.Text_UITransport_550085);
            // The animator is touched only while the runner model is active in the hierarchy. That
            // model is loaded asynchronously by CreatRunManUIModel.
            if (m_ManModelController.gameObject.activeInHierarchy)
            {
                m_ManModelController.Animator.SetFloat(Consts.MecanimF_Speed, 1.0f);
            }
        }
        else
        {
            m_BarObj.SetActive(false);
            if (Singleton<Transport>.Inst.m_RobberyCount > 0)
            {
                m_LabSearchWord.text = Text.Get(EGameText.Text_UITransport_550081);
            }
            else
            {
                m_LabSearchWord.text = Text.Get(EGameText.Text_UITransport_550137);
            }

            if (m_ManModelController.gameObject.activeInHierarchy)
            {
                m_ManModelController.Animator.SetFloat(Consts.MecanimF_Speed, 0.0f);
            }

        }
    }



    /// <summary>
    /// Runs the refresh countdown every frame, even on tabs where its label is hidden, so
    /// m_IsCanUpdateRobbery flips on time. The search bar advances only while the singleton's
    /// running flag is set.
    /// </summary>
    private void Update()
    {
        UpdateRobberyTime();
        if (Singleton<Transport>.Inst.m_IsRunning)
        {
            BarRun();
        }
    }

    /// <summary>
    /// Rebuilds the dots from scratch: all are cleared, then each condition lights a top tab dot
    /// along with its left tab dot. Top dot 1 is forced off, and several independent conditions can
    /// all light left dot 1.
    /// </summary>
    public void UpdateRedDot()
    {
        for (int i = 0; i < m_TabRedDotAry.Length; i++)
        {
            m_TabRedDotAry[i].SetActive(false);
        }
        // Stops one short of the end, so the last left dot keeps its state. UpdateRecordRedDot
        // sets index 2 separately.
        for (int j = 0; j < m_LeftTabRedDots.Length - 1; j++)
        {
            m_LeftTabRedDots[j].SetActive(false);
        }

        // Needs both remaining transport count and at least one mission id. A count with no
        // missions lights nothing here.
        if (Singleton<Transport>.Inst.IsHaveTransportCount() && Singleton<Transport>.Inst.m_MissionIdList.Count > 0)
        {
            m_TabRedDotAry[0].SetActive(true);
            m_LeftTabRedDots[0].SetActive(true);
        }
        m_TabRedDotAry[1].SetActive(false);

        //運輸已完成
        if (Singleton<Transport>.Inst.IsHaveStateInTeamList(ETransportState.SuccessNotGain))
        {
            m_TabRedDotAry[2].SetActive(true);
            m_LeftTabRedDots[0].SetActive(true);
        }

        //有劫鏢次數且有NormaData可劫
        if (Singleton<Transport>.Inst.IsHaveRobberyCount() && Singleton<Transport>.Inst.IsHaveRobberyNormaData)
        {
            m_TabRedDotAry[3].SetActive(true);
            m_LeftTabRedDots[1].SetActive(true);
        }

        //有劫鏢次數且有HateData可復仇
        if (Singleton<Transport>.Inst.IsHaveRobberyCount() && Singleton<Transport>.Inst.IsHaveRobberyHateData)
        {
            m_TabRedDotAry[4].SetActive(true);
            m_LeftTabRedDots[1].SetActive(true);
        }

        //可重整次數
        if (Singleton<Transport>.Inst.IsCanUpdate)
        {
            // A pending refresh lights only the Robbery left dot; it has no top tab dot.
            m_LeftTabRedDots[1].SetActive(true);
        }

        //有搶劫完成的鏢
        if (Singleton<Transport>.Inst.IsHaveRobberyFinish())
        {
            m_TabRedDotAry[6].SetActive(true);
            m_LeftTabRedDots[1].SetActive(true);
        }
    }
    /// <summary>
    /// The record dot shows only while records exist and the list is unread. OnClick_NameList sets
    /// IsReadRecordList first, so calling this afterwards turns the dot off.
    /// </summary>
    public void UpdateRecordRedDot()
    {
        if (!Singleton<Transport>.Inst.IsReadRecordList && Singleton<Transport>.Inst.IsHaveRecordData())
        {
            m_LeftTabRedDots[2].SetActive(true);
        }
        else
        {
            m_LeftTabRedDots[2].SetActive(false);
        }
    }

    /// <summary>
    /// SetUiLayoutVer2 turns these off for every step and back on only for EditTeam.
    /// </summary>
    private void WhitePointControl(bool iIsOpen)
    {
        for (int i = 0; i < m_WhitePoints.Length; i++)
        {
            m_WhitePoints[i].enabled = iIsOpen;
        }
    }

    /// <summary>
    /// Allocates one controller slot per model position. Entries stay null until BuildModel adds a
    /// component, so this must run before SetTeamModel; OnLoadComplete calls it.
    /// </summary>
    private void OpenNew()
    {
        m_ModelController = new ModelController[m_ModelPostion.Length];
    }

    //=========================================//

    public void TeamIntoData(int iIndex, ushort iHeroID)
    {
        // Builds the model and records the hero in the singleton's edit team at the same index,
        // keeping the view and the data in step.
        BuildModel(m_ModelPostion[iIndex], ref m_ModelController[iIndex], iHeroID);
        Singleton<Transport>.Inst.SetHeroOnEditTeam(iIndex, iHeroID);
    }

    /// <summary>
    /// Highlights the first empty slot of the edit team. An index outside 0 to 4 is ignored by
    /// SetSelectDataByIndex, so the current selection then stays.
    /// </summary>
    public void TeamIntoData()
    {
        int _EmptyIndex = Singleton<Transport>.Inst.GetCurEditTeamEmptyIndex();
        SetSelectDataByIndex(_EmptyIndex);
    }

    /// <summary>
    /// Position i gets team[i], and an id of 0 hides that position. The team may not be longer than
    /// m_ModelPostion.
    /// </summary>
    public void SetTeamModel(ushort[] iTeam)
    {
        for (int i = 0; i < iTeam.Length; i++)
        {
            BuildModel(m_ModelPostion[i], ref m_ModelController[i], iTeam[i]);
        }
    }

    /// <summary>
    /// Builds or replaces the hero model under iTrans. The star comes from the cached warrior list
    /// and defaults to 1 when the id is not found. A ModelController is added on first use and
    /// stored through ref, the old model is hidden, and the new body loads with Walk on the
    /// Transport tab or Run otherwise. An id of 0 loads nothing and deactivates iTrans.
    /// </summary>
    private void BuildModel(Transform iTrans, ref ModelController iController, ushort iHeorId, UILabel iHeroName = null)
    {

        if (m_HeroDataList == null)
        {
            m_HeroDataList = new WarriorSaveData[Singleton<Warrior>.Inst.warriors.Count];
            Singleton<Warrior>.Inst.warriors.Values.CopyTo(m_HeroDataList, 0);
        }
        byte _Star = 1;
        for (byte _Index = 0; _Index < m_HeroDataList.Length; _Index++)
        {
            if (iHeorId == m_HeroDataList[_Index].npcId)
            {
                _Star = m_HeroDataList[_Index].star;
                break;
            }
        }

        Appearance _Appearance = new Appearance(0, EModelKind.Hero, iHeorId);
        _Appearance.star = _Star;
        // Because iController is passed by ref, the component added here lands in the caller's
        // array element, and later calls reuse it instead of adding another.
        if (iController == null)
        {
            iController = iTrans.AddComponent<ModelController>();
        }
        if (iController != null && iController.m_Model != null)
        {
            iController.m_Model.SetActive(false);
        }
        if (iHeorId > 0)
        {
            EModelMotionKind _Motion;
            if (m_CurClickLeftTab == ETansportLeftTab.Transport)
            {
                _Motion = EModelMotionKind.Walk;
            }
            else
            {
                _Motion = EModelMotionKind.Run;
            }
            // Loading runs as a coroutine, so the new body appears after this method returns.
            // iTrans is activated straight away.
            CoroutineMgr.StartCoroutineEx(iController.UpdateBody(iTrans, _Appearance, EModelUseKind.User2D, _Motion, 1.0f));
        }
        iTrans.gameObject.SetActive(iHeorId > 0);
    }
    
    /// <summary>
    /// Clicking an unlit slot stores its index as m_CurSeletIndex and leaves only its highlight on.
    /// Clicking the lit slot changes no highlight. If UITeam is open, it calls ChangeTeamMember(0)
    /// there, then returns before the loop reaches later slots.
    /// </summary>
    public void OnClick_Slot(GameObject iObj)
    {
        for (int j = 0; j < m_HerosSlots.Length; j++)
        {
            if (iObj == m_HerosSlots[j])
            {
                if (m_ShineShines[j].activeSelf)
                {
                    if (UIs.GetUI<UITeam>() != null && UIs.Visible<UITeam>())
                    {
                        //有開啟Team不做關閉動作
                        UIs.GetUI<UITeam>().ChangeTeamMember(0);
                    }
                    return;
                }
                else
                {
                    Singleton<Transport>.Inst.m_CurSeletIndex = j;
                    m_ShineShines[j].SetActive(true);
                }
            }
            else
            {
                m_ShineShines[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// On the Transport tab the car is rotated to (15, -135, 15) and the slots are reset. On the
    /// Robbery tab the car is turned to (-15, 45, -15) and each slot is rotated -168.5 degrees
    /// around y. Other tabs leave all rotations as they were.
    /// </summary>
    private void Set3DModelDirection(ETansportLeftTab iLeftTab)
    {
        switch (iLeftTab)
        {
            case ETansportLeftTab.Transport:
                m_CarParent.transform.localRotation = Quaternion.Euler(new Vector3(15f, -135f, 15f));
                for (int i = 0; i < m_HerosSlots.Length; i++)
                {
                    m_HerosSlots[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
                break;
            case ETansportLeftTab.Robbery:
                m_CarParent.transform.localRotation = Quaternion.Euler(new Vector3(-15f, 45f, -15f));
                for (int i = 0; i < m_HerosSlots.Length; i++)
                {
                    m_HerosSlots[i].transform.localRotation = Quaternion.Euler(new Vector3(0f, -168.5f, 0f));
                }
                break;
        }

    }

    /// <summary>
    /// Turns off every highlight and resets the selected index to 0, so each detail panel starts
    /// with slot 0 as the current selection.
    /// </summary>
    private void CloseAllShine()
    {
        Singleton<Transport>.Inst.m_CurSeletIndex = 0;
        for (int i = 0; i < m_ShineShines.Length; i++)
        {
            m_ShineShines[i].SetActive(false);
        }
    }

    /// <summary>
    /// Accepts indices 0 to 4 only. Any other value, such as a negative one, returns without
    /// touching the selection or highlights.
    /// </summary>
    private void SetSelectDataByIndex(int iSlotIndex)
    {
        if (iSlotIndex < 0 || iSlotIndex > 4)
        {
            //全部位置已被佔用
            return;
        }

        Singleton<Transport>.Inst.m_CurSeletIndex = iSlotIndex;
        for (int j = 0; j < m_ShineShines.Length; j++)
        {
            if (j == iSlotIndex)
            {
                m_ShineShines[j].SetActive(true);
            }
            else
            {
                m_ShineShines[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opening needs role level 44 or above. Below that, a centre message shows the required level
    /// with 44 formatted in, and false is returned.
    /// </summary>
    public override bool CanOpenUI(object[] paramList)
    {
        if (Singleton<Role>.Inst.roleData.level < 44)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(EGameText.Text_Common_2073), 44), false);
        }
        return Singleton<Role>.Inst.roleData.level >= 44;
    }

    #endregion Logic

    #region IUIInitOnce + IUIController
    /// <summary>
    /// One-time setup after loading. The car and runner models load only if they are not present
    /// yet. InitLoop prepares the five list scroll views, CreatInfoHead creates the detail frames,
    /// and OpenNew sizes the controller array. The bar sprite's width is recorded before any search
    /// shrinks it.
    /// </summary>
    protected override void OnLoadComplete()
    {
        m_LabDebugUpdateTime.SetActive(false);
        if (m_CarModelController.m_Model == null)
        {
            CoroutineMgr.StartCoroutineEx(CreatCarUIModel());
        }
        if (m_ManModelController.m_Model == null)
        {
            CoroutineMgr.StartCoroutineEx(CreatRunManUIModel());
        }
        InitLoop();
        CreatInfoHead();
        OpenNew();

        Singleton<Transport>.Inst.InitRandomWordData();
        m_TimeBarLong = m_SpriteBar.width;
        for (int i = 0; i < m_BtnLeftMenu.Length; i++)
        {
            m_BtnLeftMenu[i].SetActive(true);
        }
    }

    /// <summary>
    /// Each open resets the search, updates the record dot and closes chat; OnCloseUI reopens it.
    /// On the first open, m_IsInitOpen selects Transport, CanAccept and step Non. Later opens
    /// restore the left tab, top tab and step kept in this component's fields.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        InitBar();
        UpdateRecordRedDot();
        UIs.CloseUI<UIChat>();

        //With UITeam
        base.OnOpenUI(callByPrevius, paramList);
        if (Singleton<Transport>.Inst.m_IsInitOpen)
        {
            //First Open
            Singleton<Transport>.Inst.m_IsInitOpen = false;
            InitUI(ETansportLeftTab.Transport, ETansporTopTab.CanAccept, EStep.Non);
        }
        else
        {
            InitUI(m_CurClickLeftTab, m_CurClickTopTab, m_CurStep);
        }
        //TriggerLesson
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 23);
    }
    /// <summary>
    /// Order matters: left tab state and panels, then top tab state and dots, then the step layout,
    /// the list refresh and the count label. At step Non, SetUiLayoutVer2 already refreshes the
    /// list, and UpdateLoop runs once more for the top tab; at the other steps UpdateLoop returns
    /// at once. UITeam is always closed and its open flag cleared.
    /// </summary>
    public void InitUI(ETansportLeftTab iLeftTab = ETansportLeftTab.Transport, ETansporTopTab iTopTab = ETansporTopTab.CanAccept, EStep iStep = EStep.Non)
    {
        SetLeftTabState(iLeftTab);
        LeftTabUIControl(iLeftTab);
        SetTopTabState(iTopTab);
        SetUiLayoutVer2(iStep, iLeftTab, iTopTab);
        UpdateLoop(iTopTab);
        UpdateCount(iLeftTab);
        Singleton<Transport>.Inst.m_IsOpenTeamUI = false;
        UIs.CloseUI<UITeam>();
        UIs.current.m_UILightController.SetUILight(transform, 0.75f, 0f, 200f, 0.5f, Consts.UILightColor_Yellow);
    }

    private IEnumerator CreatCarUIModel()
    {
        Appearance _Appearance = new Appearance(0, EModelKind.Npc, 5034);
        // The yield waits for UpdateBody to finish before the coroutine ends.
        yield return CoroutineMgr.StartCoroutineEx(m_CarModelController.UpdateBody(m_CarParent.transform, _Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 1.0f)).coroutine;
    }
    private IEnumerator CreatRunManUIModel()
    {
        Appearance _Appearance = new Appearance(0, EModelKind.Npc, 10016);
        yield return CoroutineMgr.StartCoroutineEx(m_ManModelController.UpdateBody(m_ManParent.transform, _Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 1.0f)).coroutine;
        // These run only after the body has finished loading, because the animator object comes
        // from the loaded model. Run sound is then switched on through
        // m_ManModelController.m_MecanimController.
        MecanimController _MecanimController = m_ManModelController.Animator.gameObject.AddComponent<MecanimController>();
        m_ManModelController.m_MecanimController.m_Switch_RunSound = true;
    }


    protected override bool OnCloseUI(params object[] paramList)
    {
        // Pairs with closing chat in OnOpenUI, so chat is visible again whenever this screen
        // closes.
        UIs.OpenUI<UIChat>();
        return base.OnCloseUI(paramList);
    }
    #endregion IUIInitOnce + IUIController

    #region Logic
    private void CreatInfoHead()
    {
        // Both rows get four frames 85 apart at unit scale. The enemy row passes HEAD_ICON_SCALE
        // as its start position, so its x values are 0.8, 85.8, 170.8 and 255.8. The player row
        // starts at the origin: 0, 85, 170 and 255.
        CreatHeadIcon(m_EnemyIconParent.transform, Vector3.one, HEAD_ICON_SCALE, 4, 85.0f, m_EnemyFrames);
        CreatHeadIcon(m_PlayerIconParent.transform, Vector3.one, Vector3.zero, 4, 85.0f, m_PlayerFrames);
    }

    //第一次建立
    private void CreatDataIcon()
    {
        // Same head and reward setup that InitLoop applies to the transport row template.
        CreatHeadIcon(m_TmpTransportData.m_HeadParent.transform, HEAD_ICON_SCALE, HEAD_ICON_POS);
        CreatItemIcon(m_TmpTransportData.m_RewardParent.transform, ITEM_ICON_SCALE, ITEM_START_POS, ITEM_COUNT, ITEMS_SPACE);
    }

    /// <summary>
    /// Takes one hero frame from UIFrame, parents it under iParent with the given scale and local
    /// position, names it HeroIcon and activates it.
    /// </summary>
    private void CreatHeadIcon(Transform iParent, Vector3 iScale, Vector3 iPos)
    {
        UIFrame _UI = UIs.GetUI<UIFrame>();
        GameObject _Target = _UI.GetHeroFrameObj();
        _Target.transform.parent = iParent;
        _Target.transform.localScale = iScale;
        _Target.transform.localPosition = iPos;
        _Target.name = "HeroIcon";
        _Target.SetActive(true);
    }

    /// <summary>
    /// Lays out iCount frames in a row, each iSpace further right than the one before and named
    /// MemberIcon0, MemberIcon1 and so on. When iRecordFrams is given, each frame's UIHeroFrame is
    /// stored at the same index, so that array must hold at least iCount entries.
    /// </summary>
    private void CreatHeadIcon(Transform iParent, Vector3 iScale, Vector3 iPos, int iCount, float iSpace, UIHeroFrame[] iRecordFrams)
    {
        UIFrame _UI = UIs.GetUI<UIFrame>();
        GameObject _Target = _UI.GetHeroFrameObj();
        for (int i = 0; i < iCount; i++)
        {
            _Target = _UI.GetHeroFrameObj();
            _Target.transform.parent = iParent;
            _Target.transform.localScale = iScale;
            _Target.transform.localPosition = new Vector3(iPos.x + i * iSpace, iPos.y, iPos.z);
            _Target.name = "MemberIcon" + i;
            _Target.SetActive(true);
            if (iRecordFrams != null)
            {
                iRecordFrams[i] = _Target.GetComponent<UIHeroFrame>();
            }
        }
    }


    private void ClearAllTeamIcons()
    {
        // Empties the first four frames of both rows, which CreatInfoHead created.
        for (int i = 0; i < 4; i++)
        {
            m_EnemyFrames[i].SetEmpty();
            m_PlayerFrames[i].SetEmpty();
        }
    }

    /// <summary>
    /// Fills the detail panel for a transport mission. The id goes to both holders, titles are set,
    /// and highlights and icons are cleared. If the mission exists in m_TansportData, its enemy
    /// icons, total fight points and the rate for iTeams are shown, and its point hero and data are
    /// stored on the singleton. Player icons, leader bonus, team power and 3D models are then
    /// rebuilt from the first four team entries.
    /// </summary>
    private void UpdateInfo(ushort iTransportId, ushort[] iTeams)
    {
        m_CurClickTransportId = iTransportId;
        Singleton<Transport>.Inst.m_CurClickTransportId = iTransportId;
        m_LabEnemyTeamTitle.text = Text.Get(EGameText.Text_UITransport_550076);
        m_LabPlayerTeamTitle.text = Text.Get(EGameText.Text_UITransport_550125);
        m_LabGoBtn.text = Text.Get(EGameText.Text_UITransport_550083);
        CloseAllShine();
        ClearAllTeamIcons();
        TransportData _TransportData;
        m_CurNpcFightPoint = 0;
        if (Singleton<Data>.Inst.m_TansportData.TryGetValue(iTransportId, out _TransportData))
        {
            for (int i = 0; i < _TransportData.NpcIconAry.Length; i++)
            {
                m_EnemyFrames[i].SetTransportEnemyIcon(_TransportData.NpcIconAry[i], i);
            }
            m_LabEnemyFightPt.text = _TransportData.NpcTotalFP.ToString();
            m_LabEnemyRate.SetActive(true);
            m_LabEnemyRate.text = string.Format(Text.Get(EGameText.Text_UITransport_550078), Singleton<Transport>.Inst.CalculateEnemyRate(iTeams, _TransportData));
            Singleton<Transport>.Inst.m_CurPointHeroId = _TransportData.PointHeroId;
            Singleton<Transport>.Inst.m_CurClickTransportData = _TransportData;
        }
        m_TeamAddInfoObj.SetActive(true);
        ushort _Addition = Singleton<Transport>.Inst.GetCurLeaderHeroId();
        m_LabLeaderAddition.text = Singleton<Transport>.Inst.GetLeaderAddition(_Addition);
        WarriorSaveData _Data;
        for (int i = 0; i < m_PlayerFrames.Length; i++)
        {
            _Data = Singleton<Warrior>.Inst.GetWarriorByID(iTeams[i]);
            m_PlayerFrames[i].SetTransportHeroIcon(_Data, i);
        }
        // The fire effect marks that team slot 0, the leader, is the mission's point hero.
        if (iTeams[0] == _TransportData.PointHeroId)
        {
            m_FireObj.SetActive(true);
        }
        else
        {
            m_FireObj.SetActive(false);
        }
        m_LabTransportFightPt.text = Singleton<Warrior>.Inst.Query_PlayerPowerValue(iTeams).ToString();
        SetTeamModel(iTeams);

    }
    /// <summary>
    /// Robbery version of the detail panel. Enemy icons come from TeamAry, each cast to byte, and
    /// the leader bonus row is hidden. The point hero is set to 0, and the fire effect is always
    /// turned off.
    /// </summary>
    private void UpdateInfo(RobberyMissionData _RobberyMissionData, ushort[] iTeams)
    {
        m_CurClickRobberyMissionData = _RobberyMissionData;
        m_CurClickRobberyMissionIndex = _RobberyMissionData.RobberyIndex;
        Singleton<Transport>.Inst.m_CurClickRobberyMissionData = _RobberyMissionData;
        m_LabEnemyTeamTitle.text = Text.Get(EGameText.Text_UITransport_550077);
        m_LabPlayerTeamTitle.text = Text.Get(EGameText.Text_UITransport_550125);
        m_LabGoBtn.text = Text.Get(EGameText.Text_UITransport_550102);
        CloseAllShine();
        ClearAllTeamIcons();
        m_CurNpcFightPoint = 0;

        for (int i = 0; i < _RobberyMissionData.TeamAry.Length; i++)
        {
            m_EnemyFrames[i].SetRobberyEnemyIcon((byte)_RobberyMissionData.TeamAry[i], i);
        }
        m_TeamAddInfoObj.SetActive(false);
        m_LabEnemyFightPt.text = _RobberyMissionData.TotalFightPoint.ToString();
        Singleton<Transport>.Inst.m_CurPointHeroId = 0;

        WarriorSaveData _Data;
        for (int i = 0; i < m_PlayerFrames.Length; i++)
        {
            _Data = Singleton<Warrior>.Inst.GetWarriorByID(iTeams[i]);
            m_PlayerFrames[i].SetTransportHeroIcon(_Data, i);
        }
        m_LabTransportFightPt.text = Singleton<Warrior>.Inst.Query_PlayerPowerValue(iTeams).ToString();
        SetTeamModel(iTeams);

        m_FireObj.SetActive(false);
    }

    /// <summary>
    /// Runs only while a refresh is not yet available, using server time. Only the Minutes and
    /// Seconds parts are shown: 2 min 20 s left reads 02 and 20, and 1 h 2 min 5 s reads 02 and 05.
    /// At zero or below, the flag is set, so this block stops until the flag is cleared again.
    /// </summary>
    public void UpdateRobberyTime()
    {
        if (!Singleton<Transport>.Inst.m_IsCanUpdateRobbery)
        {
            TimeSpan _RestTime = Singleton<Transport>.Inst.m_RobberyUpdateTime.Subtract(Singleton<Role>.Inst.serverDateTime);
            m_LabUpdateTime.text = string.Format(Text.Get(EGameText.Text_UITransport_550100), _RestTime.Minutes.ToString("00"), _RestTime.Seconds.ToString("00"));

            if (_RestTime.TotalSeconds <= 0)
            {
                Singleton<Transport>.Inst.m_IsCanUpdateRobbery = true;
                m_LabUpdateTime.text = string.Format(Text.Get(EGameText.Text_UITransport_550100), m_Zero, m_Zero, m_Zero);
                // If the user is already on the CanRobbery or CanRevenge list of the Robbery
                // section, the search starts at once. Otherwise the two robbery top dots and the
                // Robbery left dot are lit.
                if ((Singleton<Transport>.Inst.m_CurClickTopTab == ETansporTopTab.CanRobbery ||
                Singleton<Transport>.Inst.m_CurClickTopTab == ETansporTopTab.CanRevenge) &&
                    Singleton<Transport>.Inst.m_CurClickLeftTab == ETansportLeftTab.Robbery)
                {
                    SetRunMan(true);
                }
                else
                {
                    m_TabRedDotAry[3].SetActive(true);
                    m_TabRedDotAry[4].SetActive(true);
                    m_LeftTabRedDots[1].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Edit-team captions for a transport mission: the rate of iTeams against the mission's
    /// enemies, and the enemy's total fight points.
    /// </summary>
    public void UpdateEnemyForEditTeam(ushort[] iTeams, TransportData iTransData)
    {
        m_LabEnemyRareForEdit.text = string.Format(Text.Get(EGameText.Text_UITransport_550078), Singleton<Transport>.Inst.CalculateEnemyRate(iTeams, iTransData));
        m_LabEnemyFight.SetActive(true);
        m_LabEnemyFight.text = string.Format(Text.Get(EGameText.Text_UITransport_550124), iTransData.NpcTotalFP);
    }

    /// <summary>
    /// Robbery missions carry no rate caption here, only the enemy's total fight points.
    /// </summary>
    public void UpdateEnemyForEditTeam(RobberyMissionData iRobberyData)
    {
        m_LabEnemyFight.SetActive(true);
        m_LabEnemyFight.text = string.Format(Text.Get(EGameText.Text_UITransport_550124), iRobberyData.TotalFightPoint);
    }
    private void ClearCurTeamAry()
    {
        // Zeroes the singleton's team in place rather than replacing the array, so every holder of
        // that same array, including the one passed to UITeam, sees the empty slots.
        for (int i = 0; i < Singleton<Transport>.Inst.m_CurTransportTeam.Length; i++)
        {
            Singleton<Transport>.Inst.m_CurTransportTeam[i] = 0;
        }
    }

    /// <summary>
    /// Item
    /// </summary>
    /// <param name="iParent"></param>
    /// <param name="iScale"></param>
    /// <param name="iPos"></param>
    /// <param name="iCount"></param>
    /// <param name="iSpace"></param>
    private void CreatItemIcon(Transform iParent, Vector3 iScale, Vector3 iPos, int iCount, float iSpace)
    {
        // Places iCount item frames from UIFrame in a row starting at iPos, each iSpace further
        // right and named ItemIcon0, ItemIcon1 and so on.
        UIFrame _UI = UIs.GetUI<UIFrame>();
        {
            GameObject _Target;
            for (int i = 0; i < iCount; i++)
            {
                _Target = _UI.GetItemFrameObj();
                _Target.transform.parent = iParent;
                _Target.transform.localScale = iScale;
                _Target.transform.localPosition = new Vector3(iPos.x + i * iSpace, iPos.y, iPos.z);
                _Target.name = "ItemIcon" + i;
                _Target.SetActive(true);
            }
        }
    }
    private void InitLoop()
    {
        // The template table sprite's height is used as the vertical size given to all five scroll
        // views.
        MAX_TABLE_H = m_SpriteTable.height;
        //初始化MData
        CreatHeadIcon(m_TmpTransportData.m_HeadParent.transform, HEAD_ICON_SCALE, HEAD_ICON_POS);
        CreatItemIcon(m_TmpTransportData.m_RewardParent.transform, ITEM_ICON_SCALE, ITEM_START_POS, ITEM_COUNT, ITEMS_SPACE);
        #region TransportData
        m_TransportLoop.InitGetComponent<MTransportData>(
            1,
            7,
            new Vector2(0.0f, MAX_TABLE_H),
            m_TransportTable.transform.localPosition,
            m_CurTransportList.Count,
            m_TransportTable.transform,
            SetTransportData,
            ref m_Transport_List
        );
        #endregion TransportData

        #region TeamData
        CreatHeadIcon(m_TmpTeamData.m_HeadParent.transform, HEAD_ICON_SCALE, HEAD_ICON_POS);
        CreatHeadIcon(m_TmpTeamData.m_MemberParent.transform, MEMBER_ICON_SCALE, MEMBER_START_POS, 3, 55f, null);
        CreatItemIcon(m_TmpTeamData.m_RewardParent.transform, ITEM_ICON_SCALE, ITEM_START_POS, ITEM_COUNT, ITEMS_SPACE);
        m_TeamLoop.InitGetComponent<MTransportData>(
            1,
            7,
            new Vector2(0.0f, MAX_TABLE_H),
            m_TeamTable.transform.localPosition,
            m_CurTeamDataList.Count,
            m_TeamTable.transform,
            SetTransportTeamData,
            ref m_Team_List
        );
        #endregion TeamData

        #region RobberyTeamData
        CreatHeadIcon(m_TmpRobberyTeamData.m_HeadParent.transform, HEAD_ICON_SCALE, HEAD_ICON_POS);
        CreatHeadIcon(m_TmpRobberyTeamData.m_MemberParent.transform, MEMBER_ICON_SCALE, MEMBER_START_POS, 3, 55f, null);
        CreatItemIcon(m_TmpRobberyTeamData.m_RewardParent.transform, ITEM_ICON_SCALE, ITEM_START_POS, ITEM_COUNT, ITEMS_SPACE);
        m_RobberyTeamLoop.InitGetComponent<MTransportData>(
            1,
            7,
            new Vector2(0.0f, MAX_TABLE_H),
            m_RobbertTeamTable.transform.localPosition,
            m_CurRobberyTeamList.Count,
            m_RobbertTeamTable.transform,
            SetRobberyTeamData,
            ref m_RobberyTeam_List
        );
        #endregion RobberyTeamData

        #region RobberyListData

        CreatHeadIcon(m_TmpRobberyMissionData.m_HeadParent.transform, HEAD_ICON_SCALE, HEAD_ICON_POS);
        CreatItemIcon(m_TmpRobberyMissionData.m_RewardParent.transform, ITEM_ICON_SCALE, ITEM_START_POS, ITEM_COUNT, ITEMS_SPACE);
        m_RobberyMissionLoop.InitGetComponent<MTransportData>(
            1,
            7,
            new Vector2(0.0f, MAX_TABLE_H),
            m_RobberyMissionTable.transform.localPosition,
            m_CurRobberyMissionList.Count,
            m_RobberyMissionTable.transform,
            SetRobberyMissionData,
            ref m_RobberyMission_List
        );
        #endregion RobberyListData

        #region NameListData
        CreatHeadIcon(m_TmpRecordData.m_HeadParent.transform, HEAD_ICON_SCALE, HEAD_ICON_POS);
        m_RecordLoop.InitGetComponent<MRecordData>(
            1,
            7,
            new Vector2(0.0f, MAX_TABLE_H),
            m_RecordTable.transform.localPosition,
            m_CurRecordDataList.Count,
            m_RecordTable.transform,
            SetRecordData,
            ref m_Record_List
        );
        #endregion NameListData
    }
    //=======================================//
    public void SetTransportData(int iIndex, int iAyID)
    {
        // Row callback: iAyID picks the pooled row object and iIndex the data position. The frame
        // lookup runs only while m_HeroFrame is still null. Rows past the data are hidden; with 3
        // missions, every index from 3 up is deactivated.
        MTransportData _Data = m_TransportLoop.GetObject(iAyID).GetComponent<MTransportData>();
        if (_Data.m_HeroFrame == null)
        {
            _Data.GetTransportFrame();
        }
        if (iIndex < m_CurTransportList.Count)
        {
            _Data.SetTransportMissionData(m_CurClickTopTab, m_CurTransportList[iIndex]);
            _Data.gameObject.SetActive(true);
        }
        else
        {
            //Close This Perfab
            _Data.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same pattern for the robbery list. The current top tab is passed so the row can tell the
    /// normal list from the revenge list.
    /// </summary>
    public void SetRobberyMissionData(int iIndex, int iAyID)
    {
        MTransportData _Data = m_RobberyMissionLoop.GetObject(iAyID).GetComponent<MTransportData>();
        if (_Data.m_HeroFrame == null)
        {
            _Data.GetTransportFrame();
        }
        if (iIndex < m_CurRobberyMissionList.Count)
        {
            _Data.SetRobberyMissionData(m_CurClickTopTab, m_CurRobberyMissionList[iIndex]);
            _Data.gameObject.SetActive(true);
        }
        else
        {
            //Close This Perfab
            _Data.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Team rows use GetFinishFrame rather than GetTransportFrame. One callback serves both the
    /// Tansporting and TansportFinish tabs.
    /// </summary>
    public void SetTransportTeamData(int iIndex, int iAyID)
    {
        MTransportData _Data = m_TeamLoop.GetObject(iAyID).GetComponent<MTransportData>();
        if (_Data.m_HeroFrame == null)
        {
            _Data.GetFinishFrame();
        }
        if (iIndex < m_CurTeamDataList.Count)
        {
            _Data.SetTransportTeamData(m_CurClickTopTab, m_CurTeamDataList[iIndex]);
            _Data.gameObject.SetActive(true);
        }
        else
        {
            //Close This Perfab
            _Data.gameObject.SetActive(false);
        }
    }

    public void SetRobberyTeamData(int iIndex, int iAyID)
    {
        // Same pooled-row pattern as SetTransportTeamData, reading m_CurRobberyTeamList.
        MTransportData _Data = m_RobberyTeamLoop.GetObject(iAyID).GetComponent<MTransportData>();
        if (_Data.m_HeroFrame == null)
        {
            _Data.GetFinishFrame();
        }
        if (iIndex < m_CurRobberyTeamList.Count)
        {
            _Data.SetRobberyTeamData(m_CurClickTopTab, m_CurRobberyTeamList[iIndex]);
            _Data.gameObject.SetActive(true);
        }
        else
        {
            //Close This Perfab
            _Data.gameObject.SetActive(false);
        }
    }

    public void SetRecordData(int iIndex, int iAyID)
    {
        // Record rows look up their frame with GetHeroFrame and take the record directly without a
        // tab value.
        MRecordData _Data = m_RecordLoop.GetObject(iAyID).GetComponent<MRecordData>();
        if (_Data.m_HeroFrame == null)
        {
            _Data.GetHeroFrame();
        }
        if (iIndex < m_CurRecordDataList.Count)
        {
            _Data.SetRecordData(m_CurRecordDataList[iIndex]);
            _Data.gameObject.SetActive(true);
        }
        else
        {
            //Close This Perfab
            _Data.gameObject.SetActive(false);
        }
    }

    private void TestData()
    {
        TransportTeamData _TestData = new TransportTeamData()
        {
            TransportId = 1,
            TeamAry = Singleton<Transport>.Inst.m_CurTransportTeam,
            StateId = 0
        };
    }
    public void UpdateLoop(ETansporTopTab iTopTab)
    {
        // Acts only at step Non; with the detail panel or team editor open, the lists stay
        // untouched.
        if (m_CurStep != EStep.Non)
        {
            return;
        }
        //所有List界面隱藏
        m_TransportLoopPanel.alpha = 0f;
        // The four list panels are hidden by alpha, and the search and no-data message are reset.
        // Each case below then shows the one panel it needs. The record list is a separate object
        // and is not hidden here.
        m_RobberyLoopPanel.alpha = 0f;
        m_TeamLoopPanel.alpha = 0f;
        m_RobberyTeamLoopPanel.alpha = 0f;
        //看劫镖动画逆停
        Singleton<Transport>.Inst.m_IsRunning = false;
        m_LabNoDataMsg.SetActive(false);
        switch (iTopTab)
        {
            case ETansporTopTab.CanAccept:
                //可运镖利表刷新   
                //有GOT运送数据
                m_CurTransportList = Singleton<Transport>.Inst.m_MissionIdList;
                // Emptiness is decided by m_TransportCount, not by the list length. A count of
                // zero shows the message even when mission ids exist.
                if (Singleton<Transport>.Inst.m_TransportCount == 0)
                {
                    m_LabNoDataMsg.SetActive(true);
                    m_LabNoDataMsg.text = Text.Get(EGameText.Text_UITransport_550152);
                }
                else
                {
                    m_TransportLoopPanel.alpha = 1.0f;
                    m_TransportLoop.RsInit(m_CurTransportList.Count);
                    SpringPanel.Begin(m_TransportLoop.gameObject, new Vector3(0f, 0f, 0f), 6f);
                }
                break;
            case ETansporTopTab.Tansporting:
                //运送中利表刷新
                m_TeamLoopPanel.alpha = 1.0f;
                m_CurTeamDataList = Singleton<Transport>.Inst.GetTransportTeamList();
                SpringPanel.Begin(m_TeamLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
                m_TeamLoop.RsInit(m_CurTeamDataList.Count);
                break;
            case ETansporTopTab.TansportFinish:
                //运送完成利表刷新
                m_TeamLoopPanel.alpha = 1.0f;
                m_CurTeamDataList = Singleton<Transport>.Inst.GetTransportTeamListVer2();
                SpringPanel.Begin(m_TeamLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
                m_TeamLoop.RsInit(m_CurTeamDataList.Count);
                break;
            case ETansporTopTab.CanRobbery:
                // For CanRobbery and CanRevenge, a pending refresh comes before the current list:
                // SetRunMan(true) starts the search that ends in a refresh request. With no
                // refresh and no data, the idle overlay with its text is shown.
                if (Singleton<Transport>.Inst.IsCanUpdate)
                {
                    SetRunMan(true);
                }
                else if (Singleton<Transport>.Inst.IsHaveRobberyNormaData)
                {
                    m_SearchInfoObj.SetActive(false);
                    Singleton<Transport>.Inst.m_IsRunning = false;
                    m_RobberyLoopPanel.alpha = 1.0f;
                    m_CurRobberyMissionList = Singleton<Transport>.Inst.m_RobberyNormalList;
                    SpringPanel.Begin(m_RobberyMissionLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
                    m_RobberyMissionLoop.RsInit(m_CurRobberyMissionList.Count);
                }
                else
                {
                    Singleton<Transport>.Inst.m_IsRunning = false;
                    SetRunMan(false);
                }
                break;
            case ETansporTopTab.CanRevenge:
                if (Singleton<Transport>.Inst.IsCanUpdate)
                {
                    SetRunMan(true);
                }
                else if (Singleton<Transport>.Inst.IsHaveRobberyHateData)
                {
                    m_SearchInfoObj.SetActive(false);
                    Singleton<Transport>.Inst.m_IsRunning = false;
                    m_RobberyLoopPanel.alpha = 1.0f;
                    m_CurRobberyMissionList = Singleton<Transport>.Inst.m_RobberyHateList;
                    SpringPanel.Begin(m_RobberyMissionLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
                    m_RobberyMissionLoop.RsInit(m_CurRobberyMissionList.Count);
                }
                else
                {
                    Singleton<Transport>.Inst.m_IsRunning = false;
                    SetRunMan(false);
                }
                break;
            case ETansporTopTab.Robberying:
                //运送中利表刷新
                m_RobberyTeamLoopPanel.alpha = 1.0f;
                m_CurRobberyTeamList = Singleton<Transport>.Inst.GetRobberyTeamList();
                SpringPanel.Begin(m_RobberyTeamLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
                m_RobberyTeamLoop.RsInit(m_CurRobberyTeamList.Count);
                break;
            case ETansporTopTab.RobberyFinish:
                //运送完成利表刷新
                m_RobberyTeamLoopPanel.alpha = 1.0f;
                m_CurRobberyTeamList = Singleton<Transport>.Inst.GetRobberyTeamListVer2();
                SpringPanel.Begin(m_RobberyTeamLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
                m_RobberyTeamLoop.RsInit(m_CurRobberyTeamList.Count);
                break;
        }

    }
    public void UpdateRecordLoop()
    {
        // Activates the record list directly. It does not depend on the step check or the panel
        // alphas used by UpdateLoop.
        m_RecordLoopObj.SetActive(true);
        SpringPanel.Begin(m_RecordLoop.gameObject, new Vector3(0f, 3f, 0f), 6f);
        m_CurRecordDataList = Singleton<Transport>.Inst.m_RobberyMeRecordList;
        m_RecordLoop.RsInit(m_CurRecordDataList.Count);
    }


    public void UpdateCount(ETansportLeftTab iLeftTab)
    {
        // Transport shows the remaining transport count. Robbery and NameList share one label
        // format and both show the robbery count.
        switch (iLeftTab)
        {
            case ETansportLeftTab.Transport:
                m_LabCount.text = string.Format(Text.Get(EGameText.Text_UITransport_550075),
                                                                                  Singleton<Transport>.Inst.m_TransportCount);
                break;
            case ETansportLeftTab.Robbery:
            case ETansportLeftTab.NameList:
                m_LabCount.text = string.Format(Text.Get(EGameText.Text_UITransport_550101),
                    Singleton<Transport>.Inst.m_RobberyCount);
                break;
        }
    }

    public void SetTopTabState(ETansporTopTab iTopTab)
    {
        // Stores the tab on both holders and recomputes all dots. The selected button becomes
        // opaque white with its colour tween disabled. The others become transparent with label
        // colour (139, 109, 79).
        m_CurClickTopTab = iTopTab;
        Singleton<Transport>.Inst.m_CurClickTopTab = iTopTab;
        UpdateRedDot();
        for (int i = 0; i < m_BtnTopTabs.Length; i++)
        {
            if (i == (int)iTopTab)
            {
                m_BtnTopTabs[i].defaultColor = new Color(1f, 1f, 1f, 1f);
                m_BtnTopTabs[i].hover = new Color(1f, 1f, 1f, 1f);
                m_BtnTopTabs[i].tweenTarget.GetComponent<TweenColor>().enabled = false;
                m_BtnTopTabs[i].tweenTarget.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
                m_LabTopTabs[i].color = Color.white;
            }
            else
            {
                m_BtnTopTabs[i].defaultColor = new Color(1f, 1f, 1f, 0f);
                m_BtnTopTabs[i].hover = new Color(1f, 1f, 1f, 0f);
                m_LabTopTabs[i].color = (Color32)new Color32(139, 109, 79, 255);
            }

        }
        // Only CanRobbery keeps the search overlay here. On CanRevenge it is hidden, and
        // UpdateLoop may show it again through SetRunMan.
        if (iTopTab != ETansporTopTab.CanRobbery)
        {
            m_SearchInfoObj.SetActive(false);
        }
        if (iTopTab == ETansporTopTab.CanRobbery || iTopTab == ETansporTopTab.CanRevenge)
        {
            m_LabUpdateTime.SetActive(true);
        }
        else
        {
            m_LabUpdateTime.SetActive(false);
        }
    }
    public void SetLeftTabState(ETansportLeftTab iLeftTab)
    {
        // Stores the tab on both holders and gives the matching button the pressed sprite. The
        // search overlay stays only in the Robbery section, the transport info label shows only in
        // Transport, and the count label is refreshed.
        m_CurClickLeftTab = iLeftTab;
        Singleton<Transport>.Inst.m_CurClickLeftTab = iLeftTab;
        for (int i = 0; i < m_BtnLeftMenu.Length; i++)
        {
            if (i == (int)iLeftTab)
            {
                m_BtnLeftMenu[i].normalSprite = "button_001_D";
                m_BtnLeftMenu[i].hoverSprite = "button_001_D";
            }
            else
            {
                m_BtnLeftMenu[i].normalSprite = "button_001_N";
                m_BtnLeftMenu[i].hoverSprite = "button_001_N";
            }
        }
        if (iLeftTab != ETansportLeftTab.Robbery)
        {
            m_SearchInfoObj.SetActive(false);
        }
        if (iLeftTab == ETansportLeftTab.Transport)
        {
            m_LabTopTransportInfo.SetActive(true);
        }
        else
        {
            m_LabTopTransportInfo.SetActive(false);
        }

        UpdateCount(iLeftTab);
    }


    private void SetUiLayoutVer2(EStep iCurStep, ETansportLeftTab iCurLeftTab = ETansportLeftTab.Transport, ETansporTopTab iCurTopTab = ETansporTopTab.CanAccept)
    {
        // m_CurStep is written first because UpdateLoop's step check reads it. Everything
        // step-specific is then turned off and each case turns on what it needs. The left and top
        // tab arguments are used only by the Non case.
        m_CurStep = iCurStep;
        Singleton<Transport>.Inst.m_CurStep = iCurStep;
        m_LeftMenuObj.SetActive(false);
        m_RecordLoopObj.SetActive(false);
        m_TransportInfoObj.SetActive(false);
        m_3DInfoObj.SetActive(false);
        m_CarParent.SetActive(false);
        m_LeaderFlag.SetActive(false);
        WhitePointControl(false);
        m_LabEnemyRareForEdit.SetActive(false);
        m_LabEnemyFight.SetActive(false);
        switch (iCurStep)
        {
            case EStep.Non:
                m_LeftMenuObj.SetActive(true);
                LeftTabUIControl(iCurLeftTab);
                if (iCurLeftTab == ETansportLeftTab.Transport)
                {
                    UpdateLoop(iCurTopTab);
                }
                else if (iCurLeftTab == ETansportLeftTab.Robbery)
                {
                    UpdateLoop(iCurTopTab);
                }
                else if (iCurLeftTab == ETansportLeftTab.NameList)
                {
                    UpdateRecordLoop();
                }
                // Returning to the lists forgets the clicked mission and empties the current team,
                // so the next detail starts fresh.
                m_CurClickTransportId = 0;
                ClearCurTeamAry();
                break;
            case EStep.TransportInfo:
                CloseLeftTabUI();
                // The singleton records which heroes are already busy in transports or robberies
                // before the detail panel is shown.
                Singleton<Transport>.Inst.RecoredUsingTransportHeroId();
                Singleton<Transport>.Inst.RecoredUsingRobberyHeroId();
                Singleton<Transport>.Inst.UpdateUsingHeroId();
                UIs.current.m_UILightController.SetUILight(transform, 0.75f, 0f, 200f, 0.5f, Consts.UILightColor_Yellow);
                m_TransportInfoObj.SetActive(true);
                m_3DInfoObj.SetActive(true);
                m_CarParent.SetActive(true);
                break;
            case EStep.EditTeam:
                m_3DInfoObj.SetActive(true);
                WhitePointControl(true);
                m_CarParent.SetActive(true);
                // The rate caption appears only for CanAccept missions; the fight point caption
                // appears for every mission kind.
                m_LabEnemyRareForEdit.SetActive(m_CurClickTopTab == ETansporTopTab.CanAccept);
                m_LabEnemyFight.SetActive(true);
                m_LeaderFlag.SetActive(true);
                break;
        }


    }

    public void OnClick_Tansport()
    {
        // Clicking the active left tab does nothing, so its list and search state are not rebuilt.
        // Otherwise the Transport section opens on CanAccept.
        if (m_CurClickLeftTab == ETansportLeftTab.Transport)
        {
            return;
        }
        SetLeftTabState(ETansportLeftTab.Transport);
        LeftTabUIControl(ETansportLeftTab.Transport);
        SetTopTabState(ETansporTopTab.CanAccept);
        UpdateLoop((ETansporTopTab.CanAccept));
    }

    public void OnClick_Robbery()
    {
        // Clicking the active tab does nothing; otherwise the Robbery section opens on CanRobbery,
        // which may start a search.
        if (m_CurClickLeftTab == ETansportLeftTab.Robbery)
        {
            return;
        }
        SetLeftTabState(ETansportLeftTab.Robbery);
        LeftTabUIControl(ETansportLeftTab.Robbery);
        SetTopTabState(ETansporTopTab.CanRobbery);
        UpdateLoop(ETansporTopTab.CanRobbery);
    }

    public void OnClick_NameList()
    {
        // Shows the records, stops any search and hides the no-data message. It then marks the
        // records read, which turns the record dot off.
        if (m_CurClickLeftTab == ETansportLeftTab.NameList)
        {
            return;
        }
        SetLeftTabState(ETansportLeftTab.NameList);
        LeftTabUIControl(ETansportLeftTab.NameList);
        UpdateRecordLoop();
        Singleton<Transport>.Inst.m_IsRunning = false;
        m_LabNoDataMsg.SetActive(false);
        Singleton<Transport>.Inst.IsReadRecordList = true;
        UpdateRecordRedDot();
    }

    /// <summary>
    /// TansportTopButtom
    /// </summary>
    public void OnClick_CanAccept()
    {
        // Each top tab handler ignores a click on the tab already shown; otherwise it updates tab
        // state and dots, then refreshes the list.
        if (m_CurClickTopTab == ETansporTopTab.CanAccept)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.CanAccept);
        UpdateLoop(ETansporTopTab.CanAccept);
    }

    public void OnClick_Ing()
    {
        if (m_CurClickTopTab == ETansporTopTab.Tansporting)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.Tansporting);
        UpdateLoop(ETansporTopTab.Tansporting);
    }

    public void OnClick_Complete()
    {
        if (m_CurClickTopTab == ETansporTopTab.TansportFinish)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.TansportFinish);
        UpdateLoop(ETansporTopTab.TansportFinish);
    }

    /// <summary>
    /// RobberyTopButtom
    /// </summary>
    public void OnClick_CanRobbery()
    {
        if (m_CurClickTopTab == ETansporTopTab.CanRobbery)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.CanRobbery);
        UpdateLoop(ETansporTopTab.CanRobbery);
    }

    public void OnClick_CanRevenge()
    {
        if (m_CurClickTopTab == ETansporTopTab.CanRevenge)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.CanRevenge);
        UpdateLoop(ETansporTopTab.CanRevenge);
    }

    public void OnClick_Robberying()
    {
        if (m_CurClickTopTab == ETansporTopTab.Robberying)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.Robberying);
        UpdateLoop(ETansporTopTab.Robberying);
    }

    public void OnClick_RobberyFinish()
    {
        if (m_CurClickTopTab == ETansporTopTab.RobberyFinish)
        {
            return;
        }
        SetTopTabState(ETansporTopTab.RobberyFinish);
        UpdateLoop(ETansporTopTab.RobberyFinish);
    }


    public void OnClick_Test(ETansporTopTab iTopTab)
    {
        // Same as the fixed handlers, with the tab passed in.
        if (m_CurClickTopTab == iTopTab)
        {
            return;
        }
        SetTopTabState(iTopTab);
        UpdateLoop(iTopTab);
    }

    public void OnClick_TransportInfo(GameObject iObj)
    {
        // Opens the detail for a clicked row; the row's MTransportData supplies the id or the
        // robbery mission. CanAccept is refused while IsTransintingFull is true, and the robbery
        // tabs while IsRobberyFull is true, both with the same message. Otherwise the team is
        // cleared, the step becomes TransportInfo, the detail is filled with the empty team, and
        // the models are turned for the current left tab. Other top tabs do nothing.
        MTransportData _MData = iObj.GetComponent<MTransportData>();
        switch (m_CurClickTopTab)
        {
            case ETansporTopTab.CanAccept:
                if (Singleton<Transport>.Inst.IsTransintingFull())
                {
                    UIs.AddCenterMessage(Text.Get(EGameText.Text_UITransport_550115), false);
                }
                else
                {
                    Singleton<Transport>.Inst.ClearCurTeam();
                    SetUiLayoutVer2(EStep.TransportInfo, ETansportLeftTab.Transport, ETansporTopTab.CanAccept);
                    UpdateInfo(_MData.m_Id, Singleton<Transport>.Inst.m_CurTransportTeam);
                    Set3DModelDirection(m_CurClickLeftTab);
                }
                break;
            case ETansporTopTab.CanRobbery:
            case ETansporTopTab.CanRevenge:
                if (Singleton<Transport>.Inst.IsRobberyFull())
                {
                    UIs.AddCenterMessage(Text.Get(EGameText.Text_UITransport_550115), false);
                }
                else
                {
                    Singleton<Transport>.Inst.ClearCurTeam();
                    SetUiLayoutVer2(EStep.TransportInfo, ETansportLeftTab.Transport, ETansporTopTab.CanAccept);
                    UpdateInfo(_MData.m_CurRobberyMissionData, Singleton<Transport>.Inst.m_CurTransportTeam);
                    Set3DModelDirection(m_CurClickLeftTab);
                }
                break;
        }
    }

    public void OnClck_TeamEdit()
    {
        // Drops this panel's depth to 0 and clears the UI stack to this UI by name, then opens
        // UITeam with the shared team array and TeamCallback. After switching to EditTeam, the
        // first empty slot is preselected. OnClick_Close puts the depth back to 50.
        gameObject.GetComponent<UIPanel>().depth = 0;
        UIs.ClearUIStack((gameObject).name);
        UIs.OpenUI<UITeam>(new object[] { EOtherTeamIndex.Transport, Singleton<Transport>.Inst.m_CurTransportTeam, new UITeam.TeamCallback(TeamCallback) });
        Singleton<Transport>.Inst.m_IsOpenTeamUI = true;
        SetUiLayoutVer2(EStep.EditTeam, ETansportLeftTab.Transport, ETansporTopTab.CanAccept);
        int _EmptyIndex = Singleton<Transport>.Inst.GetCurEditTeamEmptyIndex();
        SetSelectDataByIndex(_EmptyIndex);
    }

    public void OnClick_StartTransport()
    {
        // A team needs a hero in slot 0, the leader slot, before anything is sent.
        if (Singleton<Transport>.Inst.m_CurTransportTeam[0] == 0)
        {
            UIs.AddCenterMessage(Text.Get(EGameText.Text_UITransport_550130), false);
            return;
        }
        if (Singleton<Transport>.Inst.m_CurTransportTeam == null)
        {
            UIs.AddCenterMessage(Text.Get(EGameText.Text_UITransport_550131), false);
            return;
        }
        // Transport sends the clicked mission id. Robbery sends mode 1 from CanRobbery or mode 2
        // from CanRevenge, with the clicked robbery index. Any other tab combination sends
        // nothing.
        if (m_CurClickLeftTab == ETansportLeftTab.Transport)
        {
            Singleton<Transport>.Inst.Send_Request_Transport(m_CurClickTransportId, Singleton<Transport>.Inst.m_CurTransportTeam);
        }
        else if (m_CurClickLeftTab == ETansportLeftTab.Robbery)
        {
            if (m_CurClickTopTab == ETansporTopTab.CanRobbery)
            {
                Singleton<Transport>.Inst.Send_Request_Robbery(1, m_CurClickRobberyMissionIndex, Singleton<Transport>.Inst.m_CurTransportTeam);
            }
            else if (m_CurClickTopTab == ETansporTopTab.CanRevenge)
            {
                Singleton<Transport>.Inst.Send_Request_Robbery(2, m_CurClickRobberyMissionIndex, Singleton<Transport>.Inst.m_CurTransportTeam);
            }
        }
    }

    public void OnClick_ReceiveReward()
    {
    }

    public void OnClick_Close()
    {
        // Steps back one level using the singleton's step. Non closes this screen. TransportInfo
        // closes UITeam and returns to the lists on the remembered tabs. EditTeam restores depth
        // 50, closes UITeam and goes back to the detail, redrawn with the edited team.
        switch (Singleton<Transport>.Inst.m_CurStep)
        {
            case EStep.Non:
                UIs.CloseUI<UITransport>();
                break;
            case EStep.TransportInfo:
                Singleton<Transport>.Inst.m_IsOpenTeamUI = false;
                UIs.CloseUI<UITeam>();
                SetUiLayoutVer2(EStep.Non, m_CurClickLeftTab, m_CurClickTopTab);
                break;
            case EStep.EditTeam:
                {
                    gameObject.GetComponent<UIPanel>().depth = 50;
                    Singleton<Transport>.Inst.m_IsOpenTeamUI = false;
                    UIs.CloseUI<UITeam>();
                    SetUiLayoutVer2(EStep.TransportInfo, ETansportLeftTab.Transport, ETansporTopTab.CanAccept);
                    // CanAccept means a transport mission was open, so it is redrawn by id; every
                    // other tab redraws the stored robbery mission.
                    if (m_CurClickTopTab == ETansporTopTab.CanAccept)
                    {
                        UpdateInfo(m_CurClickTransportId, Singleton<Transport>.Inst.m_CurTransportTeam);
                    }
                    else
                    {
                        UpdateInfo(m_CurClickRobberyMissionData, Singleton<Transport>.Inst.m_CurTransportTeam);
                    }
                    break;
                }
        }
    }


    public void TeamCallback(uint[] iTeam)
    {
        // Copies the chosen ids into the singleton's team, narrowing each uint to ushort; for
        // example, 65537 becomes 1. iTeam must be no longer than that array. OnClick_Close then
        // leaves the editor and redraws the detail.
        for (int i = 0; i < iTeam.Length; i++)
        {
            Singleton<Transport>.Inst.m_CurTransportTeam[i] = (ushort)iTeam[i];
        }
        OnClick_Close();
    }
    #endregion Logic
}
