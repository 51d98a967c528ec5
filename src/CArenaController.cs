/*
 * Runs the arena battle scene form. Init counts the filled slots of both teams from user data.
 * LateInit builds both team groups, gathers the marker objects under C and Monpan, hides up to six
 * of each, saves the camera and starts the intro camera move; its end event, EndGoToPk, restores
 * the camera and shows the markers again. ArenaReward reports a win or a loss from the two scores,
 * ArenaResultData turns the reply packet into m_ArenaState and m_DelayTime, and DestroyTeam tears
 * down a team's units and all markers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DataPoolForMsgPacket;

public partial class CArenaController : CUIFormScript 
{
    /// <summary>
    /// Children of the scene object named C, appended in LateInit; up to six are hidden during the
    /// intro, and all of them are destroyed and cleared by DestroyTeam.
    /// </summary>
    public List<GameObject> m_AllMonsterList = new List<GameObject>();
    /// <summary>
    /// Children of the scene object named Monpan, handled the same way as m_AllMonsterList.
    /// </summary>
    public List<GameObject> m_AllPlayerList = new List<GameObject>();

    /// <summary>
    /// Starts at 3, which is neither value ArenaResultData sets: that method writes 0 on a reward
    /// reply and 1 on a fail reply, and leaves this unchanged for any other type.
    /// </summary>
    public Byte m_ArenaState = 3;
    /// <summary>
    /// Set to 3.5 by ArenaResultData, together with m_ArenaState, for both known reply types.
    /// </summary>
    public float m_DelayTime = 0.0f;

    MsgHead m_MsgHead;
    CArenaDataPoolTable m_ArenaDataPT;
    int m_TargetArenaMapID;
    /// <summary>
    /// ArenaReward treats the match as won only when this is strictly greater than m_TargetScore,
    /// so a 3 to 3 tie is reported as a fail.
    /// </summary>
    UInt32 m_MyScore = 0;
    UInt32 m_TargetScore = 0;
    /// <summary>
    /// Sent with the reward packet on a win; a loss sends 0 instead.
    /// </summary>
    UInt32 m_CurrentFP = 0;
    /// <summary>
    /// Zeroed in Init; ArenaReward passes each nonzero counter of these three to the mission
    /// checks.
    /// </summary>
    UInt16 m_MyArenaWin50;      // 50승
    UInt16 m_MyArenaWin100;	    //100승
    UInt16 m_MyArenaWin150;     //150승

    public override bool Init()
    {
        if (!base.Init())
        { Debug.LogError("argent base init error"); return false; }

        // Counts the ArenaPlayerInfo slots whose m_IsFate is 0, reading every index from 0 to
        // TEAMBATTLE_MAX_TEAM_COUNT - 1.
        m_lMyTeamCount = 0;
        SArenaPlayerInfo arenaInfo = new SArenaPlayerInfo();
        for (int i = 0; i < CDataDefine.TEAMBATTLE_MAX_TEAM_COUNT; i++)
        {
            arenaInfo = CUISystem.GetInst().m_UserData.GetHashDataKeyArray<SArenaPlayerInfo>("ArenaPlayerInfo", (uint)i);
            if (arenaInfo.m_IsFate == 0)
                m_lMyTeamCount += 1;
        }

        // First counts enemy slots whose m_RoleID is 0; the subtraction below turns that into the
        // number of filled slots. For example, with a maximum of 3 and one empty slot, 3 - 1 gives
        // 2.
        m_lTargetTeamCount = 0;
        SArenaPlayerData playerInfo = new SArenaPlayerData();
        for (int i = 0; i < CDataDefine.TEAMBATTLE_MAX_TEAM_COUNT; i++)
        {
            playerInfo = CUISystem.GetInst().m_UserData.GetHashDataKeyArray<SArenaPlayerData>("ArenaEnemyPlayerInfo", (uint)i);
            if (0 == playerInfo.m_RoleID)
            {
                m_lTargetTeamCount += 1;
            }
        }
        m_lTargetTeamCount = CDataDefine.TEAMBATTLE_MAX_TEAM_COUNT - m_lTargetTeamCount;

        m_MsgHead = CDataDefine.PackMsgHeadWithDefaultValue(11703);
        m_MyArenaWin50 = m_MyArenaWin100 = m_MyArenaWin150 = 0;

        m_ArenaController = CMainMapSys.GetInst().GetComponent<CArenaController>();

        CMapDataTable _Record = CMapDataPoolTable.GetInstance().GetRecord(1001);
        _Record.m_WMissionObjectID = 80001;
        CMapDataPoolTable.GetInstance().UpdateRecord(_Record);

		return true;
    }

    public override void UnInit()
    {
        base.UnInit();
    }

    public override bool LateInit()
    {
        // A base failure is logged and stops LateInit before any team or camera work starts.
        if (!base.LateInit())        
        { Debug.LogError("argent LateInit error"); return false; } 

        //다른 맵넘어가는거 추가
        if (CQuestSystem.GetInst() == null)
            return false;

        if(CQuestSystem.GetInst().GetQuestTriggerUnit() != null)
            Destroy(CQuestSystem.GetInst().GetQuestTriggerUnit().GetWeaponObject());                // 아레나 들어왔을 때 웨폰 파괴

        // Both groups go through LoadTeam, which skips a group that already exists, so running
        // LateInit again does not add units twice.
        LoadTeam(CDataDefine.TEAMBATTLE_MY_TEAM_UNIT_GROUP_ID);
        LoadTeam(CDataDefine.TEAMBATTLE_OTHER_TEAM_UNIT_GROUP_ID);

        // LateInit returns false if C or Monpan is missing; by then the team groups above have
        // already been built.
        m_GC_C = GameObject.Find("C");
        if( m_GC_C == null)		return false;
        
        m_GC_Monpan = GameObject.Find("Monpan");
        if( m_GC_Monpan == null)		return false;

        // The lists are only appended to here; DestroyTeam is what clears them.
        foreach (Transform trans in m_GC_C.transform)
        {
            m_AllMonsterList.Add(trans.gameObject);
        }
        foreach (Transform trans in m_GC_Monpan.transform)
        {
            m_AllPlayerList.Add(trans.gameObject);
        }

        // Pk와의 대결 카메라 효과
        int i = 0;
        // Hides at most the first six markers of each list. With ten children, entries 0 to 5 go
        // inactive and the rest stay as they were; with four children, all four are hidden.
        // EndGoToPk later turns every entry back on.
        foreach (GameObject pObj in m_AllMonsterList)
        {
            pObj.SetActive(false);
            i++;
            if (i == 6)
            {
                break;
            }
        }
        i = 0;
        foreach (GameObject pObj in m_AllPlayerList)
        {
            pObj.SetActive(false);
            i++;
            if (i == 6)
            {
                break;
            }
        }

        // The stage is not owned during the intro; EndGoToPk sets it back to true.
        SetIsOwnedStage(false);

        // Must run before the camera move, because EndGoToPk restores position, rotation and field
        // of view from the values saved here.
        CUISystem.GetInst().SaveCurrentCameraInfo();

        // Binds EndGoToPk to the event name StartEndEvent, the same name handed to PkCameraMove on
        // the next line, so the binding exists before the move starts.
        endEvent<CArenaController>("StartEndEvent", this, "EndGoToPk");
        StartCoroutine(PkCameraMove("INGAME_UI3DPRE", "CameraSetting_PK3", 2.1f, 2.0f, "StartEndEvent"));

        CSoundSys.GetInst().StopBGM();
        CSoundSys.GetInst().PlayBGM("arena_Stadium_Normal01", false);

        return true;
    }

    /// <summary>
    /// The end of the intro camera move (StartEndEvent): the camera goes back to where it was
    /// saved, the hidden markers show again and the form owns its stage.
    /// </summary>
    void EndGoToPk()
    {
        Camera camera = Camera.main;
        if (camera != null)
        {
            camera.transform.position = CUISystem.GetInst().m_SavedCameraPosition;
            camera.transform.rotation = CUISystem.GetInst().m_SavedCameraRotation;
            camera.fieldOfView = CUISystem.GetInst().m_SavedCameraFieldOfView;
        }
        foreach (GameObject pObj in m_AllMonsterList)
            pObj.SetActive(true);
        foreach (GameObject pObj in m_AllPlayerList)
            pObj.SetActive(true);
        SetIsOwnedStage(true);
    }

    public override void UnLateInit()
    {
        base.UnLateInit();
    }

    void Awake()
    {
    }
    
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Builds a team group only if it does not exist yet: one main control unit, then AFK units
    /// with indices 1 up to TEAMBATTLE_MAX_TEAM_COUNT - 1. With a maximum of 3, this adds units 1
    /// and 2.
    /// </summary>
    public void LoadTeam(uint iGroupID)
    {
        if (!CPlayerPK.GetInstance().m_TeamGroup.IsExitGroup(iGroupID))
        {
            // 원팀
            CPlayerPK.GetInstance().m_TeamGroup.AddMainControlUnit(iGroupID);

            // 원유닛
            for (uint i = 1; i < CDataDefine.TEAMBATTLE_MAX_TEAM_COUNT; i++)
            {
                CPlayerPK.GetInstance().m_TeamGroup.AddAFKUnit(iGroupID, i);
            }
        }
    }

    /// <summary>
    /// Removes every unit of the given team. It then destroys all markers in both lists, whichever
    /// team is passed, and clears the lists. The team is removed from the group last, because its
    /// units are read first through GetUnit.
    /// </summary>
    public void DestroyTeam(uint TeamId)
    {
        foreach (var pObj in CPlayerPK.GetInstance().m_TeamGroup.GetUnit(TeamId))
        {
            if (pObj != null)
            {
                // For controllable characters, the move, action and HP components and the helper
                // object are destroyed before the character itself; the HP system's m_pObject is
                // cleared before that component is destroyed.
                if (CObjectCharacterDefine.IsControlableCharacter(pObj.gameObject))
                {
                    Destroy(pObj.gameObject.GetComponent<CObjectMove>());            // 캐릭터 이동 막기
                    Destroy(pObj.gameObject.GetComponent<CObjectAction>());          // 캐릭터 action 막기(스킬)  

                    pObj.ModelActor.m_CharacterHPSystem.m_pObject = null;
                    Destroy(pObj.ModelActor.m_CharacterHPSystem);                    // 캐릭터 felling되기 막기
                    Destroy(pObj.ModelActor.m_ObjectHelper.gameObject);              // 스킬 퍼스트 person 모델 제거          
                }

                Destroy(pObj.gameObject);                                   // 캐릭터 제거
            }
        }

        foreach (GameObject pObj in m_AllMonsterList)
        {
            Destroy(pObj.gameObject);
        }
        foreach (GameObject pObj in m_AllPlayerList)
        {
            Destroy(pObj.gameObject);
        }

        m_AllMonsterList.Clear();
        m_AllPlayerList.Clear();

        CPlayerPK.GetInstance().m_TeamGroup.RemoveTeam(TeamId);
    }

    /// <summary>
    /// Reports the result. A strictly higher m_MyScore sends MISSION_ARENAREWARD with m_CurrentFP
    /// and then calls RequestMyInfo; anything else, ties included, sends MISSION_ARENAFAIL with 0.
    /// </summary>
    public void ArenaReward()
    {
        if (m_MyScore > m_TargetScore)
        {
            PS_Packet_Mission_Arena_Reward.SendPacket(EMISSION_OCCASIONTYPE.MISSION_ARENAREWARD, m_CurrentFP);
            CNetGlobal.RequestMyInfo();
        }
        else
            PS_Packet_Mission_Arena_Reward.SendPacket(EMISSION_OCCASIONTYPE.MISSION_ARENAFAIL, 0);

        // Mission counters are updated only on a win, with the 50 or 100 counter nonzero and with
        // ArenaWin50 or ArenaWin100 present in user data. The 150 counter is checked inside this
        // block but cannot open it on its own.
        if ((m_MyArenaWin50 != 0 || m_MyArenaWin100 != 0) && m_MyScore > m_TargetScore)
        {
            if (CUISystem.GetInst().m_UserData.HaveValue("ArenaWin50") == true
                    || CUISystem.GetInst().m_UserData.HaveValue("ArenaWin100") == true)
            {
                if (m_MyArenaWin50 != 0)
                {
                    m_MissionInfo.CheckAndUpdateMissionData(m_MyArenaWin50, m_MyArenaWin50);
                    m_MissionInfo.GetCompleteMissionDataList(true);
                }
                if (m_MyArenaWin100 != 0)
                {
                    m_MissionInfo.CheckAndUpdateMissionData(m_MyArenaWin100, m_MyArenaWin100);
                    m_MissionInfo.GetCompleteMissionDataList(true);
                }
                if (m_MyArenaWin150 != 0)
                {
                    m_MissionInfo.CheckAndUpdateMissionData(m_MyArenaWin150, m_MyArenaWin150);
                    m_MissionInfo.GetCompleteMissionDataList(true);
                }
            }

        }
    }

    /// <summary>
    /// Reads the reward reply from the received packet. Both known types set the same 3.5 delay and
    /// differ only in m_ArenaState; an unknown type is logged and changes nothing. The using block
    /// disposes the packet wrapper on every path.
    /// </summary>
    public void ArenaResultData(CMapNetwork pMapNetwork)
    {
        using (PS_Packet_Mission_Arena_Reward o = PS_Packet_Mission_Arena_Reward.Create(pMapNetwork.recvPacket._rakNetPacket))
        {
            switch (o.GetData().m_iOccation)
            {
                case EMISSION_OCCASIONTYPE.MISSION_ARENAREWARD:
                    m_ArenaState = 0;
                    m_DelayTime = 3.5f;
                    break;
                case EMISSION_OCCASIONTYPE.MISSION_ARENAFAIL:
                    m_ArenaState = 1;
                    m_DelayTime = 3.5f;
                    break;
                default:
                    D.Log("Packet Error :: Type Code = " + o.GetData().m_iOccation);
                    break;
            }
        }
    }
}
