/*
 * Runs a multi-team online battle in which the server settles each action. SetOnlineFightData
 * reads every team from a packet into static tables, which are indexed by team (up to six) and
 * member (three). The battle manager uses those tables to build and place units, and the *ByServer
 * handlers route server packets to the matching unit. FightUnitMixed sends the unit's own moves,
 * attacks, hits and status changes to the server instead of applying them. The matching *ByServer
 * method then applies each change once the server echoes it back. The MixedVerifyExtension methods
 * write and read the packet layouts for these messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Links one role ID to its slot: the team row and the member column in the static tables of
/// BattleManager_ClientMixedVerify.
/// </summary>
public class InTeam
{
    /// <summary>
    /// Row in m_TeamToRole, m_Warriors and the other per-team arrays.
    /// </summary>
    public int TeamIndex;
    /// <summary>
    /// Column 0 to 2 within the team; column 0 is the member whose hero supplies the captain
    /// effect.
    /// </summary>
    public int MemberIndex;
    /// <summary>
    /// Tracks whether the member has not yet fought, is fighting or is dead; OnlinePlayerDead reads
    /// it to choose the next member to create.
    /// </summary>
    public EInTeamState State;

    /// <summary>
    /// State is left at the enum's default value.
    /// </summary>
    public InTeam(int iTeamIndex, int iMemberIndex)
    {
        TeamIndex = iTeamIndex;
        MemberIndex = iMemberIndex;
    }

    /// <summary>
    /// Shared value returned by GetInTeam for unknown role IDs; callers test for it by reference.
    /// </summary>
    public static InTeam WrongInTeam = new InTeam(-1, -1);
}

/// <summary>多队验证客户端</summary>
public class BattleManager_ClientMixedVerify : BattleManager_ClientVerify
{
    /// <summary>每场最多队伍数目</summary>
    public const int MaxTeamNum = 6;

    #region 数据
    /// <summary>
    /// Guards InitData, so the jagged arrays and lists are allocated once per process and then
    /// reused across battles.
    /// </summary>
    protected static bool bInitData = false;
    /// <summary>玩家队伍数目</summary>
    protected static int m_TeamNum = 0;

    /// <summary>
    /// Team row of the local player, as found in the packet; it decides which units this client may
    /// control and which side each appearance is drawn on.
    /// </summary>
    protected static int m_SelfTeamIndex = 0;
    public static int SelfTeamIndex { get { return m_SelfTeamIndex; } }

    /// <summary>
    /// Maps a role ID to its slot; entries are added by SetOnlineFightData and removed by
    /// ClearOnlineFightData.
    /// </summary>
    protected static Dictionary<uint, InTeam> m_RoleToTeam = new Dictionary<uint, InTeam>();
    /// <summary>
    /// Inverse of m_RoleToTeam: the role ID at [team, member].
    /// </summary>
    protected static uint[,] m_TeamToRole = new uint[MaxTeamNum, 3];

    /// <summary>
    /// Three warrior records per team, read from the packet and used for appearance, attributes,
    /// skills and the captain effect.
    /// </summary>
    protected static WarriorAttr[][] m_Warriors = new WarriorAttr[MaxTeamNum][];

    /// <summary>
    /// Build data per team, passed into each member's attribute calculation.
    /// </summary>
    protected static List<ServerBuildData>[] m_BuildDatas = new List<ServerBuildData>[MaxTeamNum];

    /// <summary>
    /// Camp byte per team. Teams that share a nonzero camp count as allies, and camps 1 and 2 each
    /// have their own block of start points.
    /// </summary>
    protected static byte[] m_TeamCamp = new byte[MaxTeamNum];
    // 阵容
    protected static int[] m_TeamStartPoint = new int[MaxTeamNum];

    #endregion
    /// <summary>
    /// Two captain effects per team, filled by SetCaptainEffect from member 0 and read when each
    /// member's attributes are calculated.
    /// </summary>
    private static AttributeEffect[][] CaptainEffects = new AttributeEffect[MaxTeamNum][];

    /// <summary>
    /// Allocates the per-team member arrays, build lists and captain effect slots on the first call
    /// only.
    /// </summary>
    private static void InitData()
    {
        if (bInitData)
        {
            return;
        }

        for (var i = 0; i < m_Warriors.Length; i++)
        {
            m_Warriors[i] = new WarriorAttr[3];
        }

        for (var i = 0; i < m_BuildDatas.Length; i++)
        {
            m_BuildDatas[i] = new List<ServerBuildData>();
        }

        for (int i = 0; i < CaptainEffects.Length; i++)
        {
            CaptainEffects[i] = new AttributeEffect[2];
        }

        bInitData = true;
    }

    /// <summary>
    /// Parses the battle start packet into the static tables and returns one injury summary per
    /// team for the UI. The packet holds a team count, then for each team: player ID, level, camp,
    /// name, three pairs of role ID and warrior, and then build data. It must run before units are
    /// created.
    /// </summary>
    public static void SetOnlineFightData(
        Packet iPacket,
        out List<sPlayerInjuryData> iTeams)
    {
        // Arrays must exist before the loop below writes into them.
        InitData();
        // A battle still running is stopped first, so the tables are not refilled while units from
        // the old battle are still using them.
        if (BattleManager.InOnline)
        {
            D.LogError("BattleManager State Error!!");
            BattleManager.Inst.Stop();
        }
        // BattleManager.EEnemyKind.Online marks the new battle as online, and InterruptBattle
        // resets it to None.
        BattleManager.EnemyKind = BattleManager.EEnemyKind.Online;

        // Count is capped at MaxTeamNum; a packet announcing 8 teams is read as 6, and any later
        // bytes are left unread.
        m_TeamNum = Mathf.Min(iPacket.Get<byte>(), MaxTeamNum);
        iTeams = new List<sPlayerInjuryData>();
        byte tRealPVPIndex;
        bool bIsSelf = false; // 是否是自己
        byte tRoleID = 0;
        sPlayerInjuryData tPlayerInjury;
        tPlayerInjury = new sPlayerInjuryData();

        // Running counts of teams already placed in camp 1 and camp 2, used to give each one its
        // own start point.
        int tightTeamCount = 0;
        int relaxTeamCount = 0;

        // Reads in packet order, so each Get call must match the server's field order.
        for (int i = 0; i < m_TeamNum; i++)
        {
            tPlayerInjury.PlayID = iPacket.Get<uint>();

            // The local player's team gets display slot 0, and the other teams keep their order
            // after it. With four teams and self at packet index 2, the slots are 0→1, 1→2, 2→0,
            // 3→3.
            if (tPlayerInjury.PlayID == Role.Inst.roleId)
            {
                m_SelfTeamIndex = i;
                // Local player always takes display slot 0.
                tRealPVPIndex = 0; // 自己放在第一个位置
                bIsSelf = true;
            }
            else
            {
                // After self has been seen, index i is free because slot 0 was used by self; teams
                // before self shift up by one.
                if (bIsSelf)
                {
                    tRealPVPIndex = (byte) i;
                }
                else
                {
                    tRealPVPIndex = (byte) (i + 1);
                }
            }

            tPlayerInjury.ResetIndexSort = tRealPVPIndex;

            // Colours and target pictures exist only for display slots 0 to 3 and only in the Self
            // mode; other teams keep whatever values the summary already holds.
            if (MRealPVPManage.Inst.Types == MRealPVPManage.sTypes.Self &&
                tRealPVPIndex < 4)
            {
                tPlayerInjury.Background_Color = Function.HexColor(Consts.RealPVPTeamColor[tRealPVPIndex]);
                tPlayerInjury.Target_Color = Function.HexColor(Consts.RealPVPTargetColor[tRealPVPIndex]);
                tPlayerInjury.Target_Pic = Consts.RealPVPTarget[tRealPVPIndex];
            }

            // Level arrives as a ushort and is narrowed to a byte for the summary.
            tPlayerInjury.Level = (byte)iPacket.Get<ushort>();
            m_TeamCamp[i] = iPacket.Get<byte>();
            tPlayerInjury.Name = iPacket.Get<string>();

            // One hero entry per member, filled from the warrior records read below.
            tPlayerInjury.HeroInjuryDataAy = new sHeroInjuryData[3];
            for (var j = 0; j < 3; j++)
            {
                // Each member's role ID precedes its warrior record in the packet.
                tRoleID = iPacket.Get<byte>();
                m_Warriors[i][j] = iPacket.Get<WarriorAttr>();

                // Dictionary.Add throws on a role ID that is already present. ClearOnlineFightData
                // empties this map between battles for that reason.
                m_RoleToTeam.Add(tRoleID, new InTeam(i, j));
                m_TeamToRole[i, j] = tRoleID;

                tPlayerInjury.HeroInjuryDataAy[j].heroID = m_Warriors[i][j].Self.npcId;
                tPlayerInjury.HeroInjuryDataAy[j].Level = m_Warriors[i][j].Self.level;
                tPlayerInjury.HeroInjuryDataAy[j].Class = m_Warriors[i][j].Self.star;
            }

            // Fills this team's reused build list from the packet.
            Extension.ReceiveServerBuildDatas(iPacket, ref m_BuildDatas[i]);
            iTeams.Add(tPlayerInjury);

            // Camp 1 teams take points 4, 5, 6 in arrival order and camp 2 teams take 7, 8, 9. Any
            // other camp uses its own team index, so with camps [1,2,1,0] the start points are 4,
            // 7, 5, 3.
            switch (m_TeamCamp[i])
            {
                case 1:
                    m_TeamStartPoint[i] = 4 + tightTeamCount;
                    tightTeamCount++;
                    break;

                case 2:
                    m_TeamStartPoint[i] = 7 + relaxTeamCount;
                    relaxTeamCount++;
                    break;

                default:
                    m_TeamStartPoint[i] = i;
                    break;
            }
        }
    }

    /// <summary>
    /// Drops the parsed tables and marks that there is no enemy, so a new SetOnlineFightData call
    /// can proceed.
    /// </summary>
    public static void InterruptBattle()
    {
        ClearOnlineFightData();
        BattleManager.EnemyKind = BattleManager.EEnemyKind.None;
    }

    /// <summary>
    /// Resets the count, the self index and the role map. m_TeamToRole, m_Warriors and the camp
    /// arrays keep their values until the next parse overwrites them.
    /// </summary>
    private static void ClearOnlineFightData()
    {
        m_TeamNum = 0;
        m_SelfTeamIndex = 0;
        m_RoleToTeam.Clear();
    }

    /// <summary>
    /// Returns a default WarriorSaveData when the team index is not below m_TeamNum or the member
    /// index is above 2.
    /// </summary>
    public static WarriorSaveData GetWarrior(int iTeamIndex, int iWarriorindex)
    {
        if (iTeamIndex < m_TeamNum &&
            iWarriorindex < 3)
            return m_Warriors[iTeamIndex][iWarriorindex].Self;
        return new WarriorSaveData();
    }

    /// <summary>
    /// Returns the slot for a role ID, or the shared WrongInTeam when the ID is unknown.
    /// </summary>
    public static InTeam GetInTeam(uint iRoleID)
    {
        if (m_RoleToTeam.ContainsKey(iRoleID))
            return m_RoleToTeam[iRoleID];
        return InTeam.WrongInTeam;
    }

    /// <summary>
    /// Fills CaptainEffects for each team from member 0's hero data and star. The hero ID is
    /// narrowed to a byte to index m_HeroData.
    /// </summary>
    void SetCaptainEffect()
    {
        for (int i = 0; i < m_TeamNum; i++)
        {
            // CaptainEffects[i] is passed by ref, so GetCaptainEffect fills that team's two slots
            // in place.
            Data.Inst.m_HeroData[(byte) m_Warriors[i][0].Self.npcId].GetCaptainEffect(ref CaptainEffects[i],
                m_Warriors[i][0].Self.star);
        }
    }
#region 流程相关

    /// <summary>
    /// Clears the static tables before the base stop, so later lookups by role ID fail rather than
    /// returning units from this battle.
    /// </summary>
    public override void Stop()
    {
        ClearOnlineFightData();
        base.Stop();
    }
#endregion

    #region override 创建
    /// <summary>
    /// Every unit in this mode is a FightUnitMixed, so its actions go through the server.
    /// </summary>
    protected override FightUnit GetUnit(RoleBattleData iRole)
    {
        return new FightUnitMixed(iRole, m_FightSimulator);
    }
#endregion

    /// <summary>检查并执行阶段结束</summary>
    public override void CheckAndDoPhaseFinish()
    {
    }

    /// <summary>
    /// Leaving the stage always stops the battle, whether it was won or not.
    /// </summary>
    public override void LeaveStage(bool bSuccess)
    {
        this.Stop();
    }

    #region 力

    /// <summary>
    /// The overrides in this region read Para1 as the team index and Para2 as the member index, the
    /// values CreateOnlinePlayer puts into CreateRoleParas.
    /// </summary>
    protected override uint GetRoleID(CreateRoleParas iParas)
    {
        return m_TeamToRole[iParas.Para1, iParas.Para2];
    }

    /// <summary>
    /// Builds the hero appearance from the warrior record; force decides which side the unit is
    /// shown on.
    /// </summary>
    protected override Appearance GetAppearance(CreateRoleParas iParas)
    {
        Appearance tApp = new Appearance(GetRoleID(iParas), EModelKind.Hero, iParas.WarriorSave.npcId);
        tApp.star = iParas.WarriorSave.star;
        tApp.level = iParas.WarriorSave.level;

        // Force 1 goes to the local team and to any team that shares the local team's nonzero
        // camp; camp 0 never makes allies. For example, with self in camp 2, a camp 2 team gets
        // force 1 and a camp 1 team gets force 2.
        if (iParas.Para1 == m_SelfTeamIndex ||
            (m_TeamCamp[iParas.Para1] != 0 &&
            m_TeamCamp[iParas.Para1] == m_TeamCamp[m_SelfTeamIndex]))
        {
            tApp.force = 1;
        }
        else
        {
            tApp.force = 2;
        }

        return tApp;
    }

    /// <summary>
    /// Needs CaptainEffects to be filled first; CreateOnlinePlayers calls SetCaptainEffect before
    /// it creates any unit.
    /// </summary>
    protected override void CalculateAttribute(RoleBattleData iRole, CreateRoleParas iParas)
    {
        iRole.m_Attr.CalcBattleAttribute(
                    ref iParas.WarriorSave,
                    ref m_Warriors[iParas.Para1][iParas.Para2].Equips,
                    m_Warriors[iParas.Para1][iParas.Para2].Relation,
                    CaptainEffects[iParas.Para1],
                    m_StageDataLoader.m_NowStageData,
                    m_BuildDatas[iParas.Para1]);
    }

    /// <summary>
    /// Skills come from the appearance and the warrior record only.
    /// </summary>
    protected override void SetSkills(RoleBattleData iRole, CreateRoleParas iParas)
    {
        iRole.m_Skills = Extension.GetBattleSkills(
                    iRole.m_Appearance,
                    iParas.WarriorSave);
    }

    /// <summary>
    /// Places the member near its team's start point and faces it along that point's direction.
    /// Each member is offset by its member index through AIManager.GetPosition.
    /// </summary>
    protected override void SetPosAndRot(RoleBattleData iRole, CreateRoleParas iParas)
    {
        var startPointIndex = m_TeamStartPoint[iParas.Para1];
        // Start points 7 to 9 need at least 10 points on the stage.
        if (startPointIndex >= m_StageDataLoader.m_PointPos.Count)
        {
            D.LogError("Team {0} Start Point Index: {1} is bigger than Points Count", iParas.Para1, m_TeamStartPoint[iParas.Para1]);
            // A stage with no points leaves the position and rotation unset.
            if (m_StageDataLoader.m_PointPos.Count == 0)
            {
                return;
            }
            else
            {
                // Falls back to the first point, so the team overlaps whoever already uses it.
                startPointIndex = 0;
            }
        }

        iRole.m_Position = AIManager.GetPosition(m_StageDataLoader.m_PointPos[startPointIndex].vector3, m_StageDataLoader.m_PointDir[startPointIndex].eulerAngles.y, iParas.Para2);
        iRole.m_Rotation = m_StageDataLoader.m_PointDir[startPointIndex];
    }

    /// <summary>
    /// Resets every captain effect slot of every team, including teams beyond m_TeamNum.
    /// </summary>
    protected override void ClearCaptainEffects()
    {
        for (int i = 0; i < CaptainEffects.Length; i++)
        {
            for (int j = 0; j < CaptainEffects[i].Length; j++)
                CaptainEffects[i][j] = new AttributeEffect();
        }
    }
#endregion

    #region 创建
    /// <summary>
    /// Only the three role IDs in the local team's row are controllable.
    /// </summary>
    public override bool RoleCanControl(uint iRoleID)
    {
        for (int i = 0; i < 3; i++)
            if (iRoleID == m_TeamToRole[m_SelfTeamIndex, i])
                return true;
        return false;
    }

    /// <summary>
    /// Captain effects are computed once for all teams before any unit is created, because
    /// attribute calculation reads them.
    /// </summary>
    protected override void CreateOnlinePlayers()
    {
        SetCaptainEffect();
        for (int i = 0; i < m_TeamNum; i++)
            for (int j = 0; j < 3; j++)
            {
                CreateOnlinePlayer(i, j);
            }
    }

    /// <summary>
    /// When a member dies it is marked Dead. The first later member of the same team that is still
    /// UnFight is then created; with member 0 dead and member 1 already fighting, member 2 is the
    /// one checked.
    /// </summary>
    public override void OnlinePlayerDead(uint iDeadID)
    {
        if (!m_RoleToTeam.ContainsKey(iDeadID))
            return;
        m_RoleToTeam[iDeadID].State = EInTeamState.Dead;

        var tTeamIndex = m_RoleToTeam[iDeadID].TeamIndex;
        for (int i = m_RoleToTeam[iDeadID].MemberIndex + 1; i < 3; i++)
        {
            // m_TeamToRole gives the role ID, and m_RoleToTeam gives that member's state.
            if (m_RoleToTeam[m_TeamToRole[tTeamIndex, i]].State != EInTeamState.UnFight)
                continue;

            CreateOnlinePlayer(tTeamIndex, i);
            break;
        }
    }

    /// <summary>
    /// Builds the creation parameters with team and member as Para1 and Para2, and creates the
    /// role.
    /// </summary>
    private void CreateOnlinePlayer(int iTeamIndex, int iMemberIndex)
    {
        CreateRoleParas tParas = new
                CreateRoleParas(
                ECreateRoleKind.Online,
                (ushort)iTeamIndex,
                (ushort)iMemberIndex);
        tParas.WarriorSave = m_Warriors[iTeamIndex][iMemberIndex].Self;
        // A warrior with npcId 0 marks an empty slot, so no role is created, yet the slot is still
        // marked Fighting below.
        if (tParas.WarriorSave.npcId != 0)
            CreateRole(tParas);

        m_RoleToTeam[m_TeamToRole[iTeamIndex, iMemberIndex]].State = EInTeamState.Fighting;
    }
#endregion

    #region 协议相关
    /// <summary>
    /// No server packet is applied while the phase is Null or DelayEnd.
    /// </summary>
    private bool CheckStateValid()
    {
        return m_PhaseState != EPhaseState.Null && m_PhaseState != EPhaseState.DelayEnd;
    }

    /// <summary>
    /// The packet holds a time, the dead unit's ID and then the killer's ID; the killer is read
    /// only when the unit exists and is alive.
    /// </summary>
    public override void DeadByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        // Time is sent as an OLE Automation date.
        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);

        if (tSelf != null && !tSelf.m_IsDead)
        {
            // The killer is needed for kill triggers in FightUnitMixed.DeadByServer.
            uint tKiller = iPacket.Get<uint>();
            tSelf.DeadByServer(tKiller);
        }
    }

    /// <summary>
    /// Reads the time, the attacker ID, a target ID and the attack fields, then checks them against
    /// the local simulation before applying them.
    /// </summary>
    public override void AttackByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();
        uint tTargetRoleID = iPacket.Get<uint>();
        AttackParas tAttackParas = iPacket.GetAttack();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);

        if (tSelf != null && !tSelf.m_IsDead)
        {
            // The server has answered the unit's attack, so it may send its next one even when
            // this one is dropped below.
            ((FightUnitMixed)tSelf).m_SendUseSkillID = 0;
            // Unknown skill IDs are dropped.
            SkillData tSkillData;
            if (!Data.Inst.m_SkillData.TryGetValue(tAttackParas.SkillID, out tSkillData))
            {
                return;
            }

            // Active skills must still be usable locally, as checked by CheckCanUseActiveSkill.
            if (tSkillData.ActiveType == ESkillActiveType.Active)
            {
                if (!tSelf.CheckCanUseActiveSkill(tAttackParas.SkillID, true))
                {
                    return;
                }
            }

            // A role-targeted skill is dropped if its target is missing, dead or charging.
            if (tSkillData.TargetKind == ETargetKind.Role)
            {
                var tTargetUnit = m_FightSimulator.GetFightUnit(tAttackParas.TargetRoleID);
                if (tTargetUnit == null ||
                    tTargetUnit.m_IsDead ||
                    tTargetUnit.ActionState == ERoleState.Rush)
                {
                    return;
                }
            }
            tSelf.AttackByServer(tAttackParas, tCurTime);
        }
    }

    /// <summary>
    /// Applies a server-confirmed move to a living unit.
    /// </summary>
    public override void MoveToByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();
        MoveParas tMoveParas = iPacket.GetMove();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);

        if (tSelf != null && !tSelf.m_IsDead)
            tSelf.MoveToByServer(tMoveParas);
    }

    /// <summary>
    /// The iIsStatus flag picks the packet layout: with it, a status ID and a counter byte are read
    /// in place of a skill ID.
    /// </summary>
    public override void BeAttackByServer(Packet iPacket, bool iIsStatus)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();
        uint tNowHP = iPacket.Get<uint>();
        BeAttackParas tBeAttackParas = iPacket.GetBeAttack(iIsStatus);

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);
        if (tSelf != null && !tSelf.m_IsDead)
            tSelf.BeAttackByServer(tBeAttackParas, tNowHP);
    }

    /// <summary>
    /// The drain amount and the new HP are read only when the unit exists and is alive.
    /// </summary>
    public override void VampireByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);
        if (tSelf != null && !tSelf.m_IsDead)
        {
            int tValue = iPacket.Get<int>();
            uint tNowHP = iPacket.Get<uint>();
            tSelf.VampireByServer(tValue, tNowHP);
        }
    }

    /// <summary>
    /// Field order after the unit ID is new HP, damage, then the ID of the unit that struck back.
    /// </summary>
    public override void CounterDamageByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);
        if (tSelf != null && !tSelf.m_IsDead)
        {
            uint tNowHP = iPacket.Get<uint>();
            int tDamage = iPacket.Get<int>();
            uint tCounterID = iPacket.Get<uint>();
            tSelf.CounterDamageByServer(tNowHP, tDamage, tCounterID);
        }
    }

    /// <summary>
    /// Field order after the unit ID is status ID, level, then the ID of the role that applied it.
    /// </summary>
    public override void AddStatusByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);
        if (tSelf != null && !tSelf.m_IsDead)
        {
            ushort tStatusID = iPacket.Get<ushort>();
            ushort tLevel = iPacket.Get<ushort>();
            uint tRoleID = iPacket.Get<uint>();
            tSelf.AddStatusByServer(tStatusID, tLevel, tRoleID, tCurTime);
        }
    }

    /// <summary>
    /// Only the status ID follows the unit ID.
    /// </summary>
    public override void DeleteStatusByServer(Packet iPacket)
    {
        if (!CheckStateValid())
            return;

        DateTime tCurTime = DateTime.FromOADate(iPacket.Get<double>());
        uint tSelfID = iPacket.Get<uint>();

        var tSelf = m_FightSimulator.GetFightUnit(tSelfID);
        if (tSelf != null && !tSelf.m_IsDead)
        {
            ushort tStatusID = iPacket.Get<ushort>();
            tSelf.DeleteStatusByServer(tStatusID);
        }
    }
    #endregion
}

/// <summary>
/// Battle unit whose own actions become requests to the server and whose state changes only when
/// the server replies. Each *ByServer method here calls the base behaviour that the override on the
/// sending side skips.
/// </summary>
public class FightUnitMixed : FightUnit
{
    /// <summary>
    /// Skill ID of the attack waiting for the server's answer, or 0 when none is pending.
    /// </summary>
    internal ushort m_SendUseSkillID;

    /// <summary>
    /// Attacker and damage parameters saved per status ID when this client asks for a status, so
    /// the server's echo can restore them.
    /// </summary>
    private Dictionary<ushort, StatusSave> m_PreStatuses = new Dictionary<ushort, StatusSave>();
    /// <summary>
    /// Status IDs already asked to be removed, so a request is sent only once per ID until the
    /// server's delete comes back.
    /// </summary>
    private HashSet<ushort> m_SendDeleteStatuses = new HashSet<ushort>();
    public FightUnitMixed(RoleBattleData iRole, FightSimulator iFightMgr)
        : base(iRole, iFightMgr)
    {
    }

    #region 发包相关
    /// <summary>
    /// Decides whether this client is the one that sends a message. With the death check, the role
    /// must be on stage, alive and controllable; without it, the role's team must be the local
    /// team.
    /// </summary>
    private bool NeedToSendProtocol(uint iRoleID, bool iNeedCheckDead = true)
    {
        if (BattleManager.Inst.m_PhaseState == EPhaseState.Null ||
            BattleManager.Inst.m_PhaseState == EPhaseState.DelayEnd)
        {
            return false;
        }

        // Roles not on stage count as absent.
        var iRole = Stage.Inst.roles.ContainsKey(iRoleID) ? Stage.Inst.roles[iRoleID] : null;
        if (iNeedCheckDead)
            return iRole != null &&
                !iRole.isDead && iRole.fightingCanControl;

        // This path is used for damage over time, where the attacker may already be dead but its
        // team still owns the damage.
        InTeam tTeam = BattleManager_ClientMixedVerify.GetInTeam(iRoleID);
        if (tTeam == InTeam.WrongInTeam) return false;
        return tTeam.TeamIndex == BattleManager_ClientMixedVerify.SelfTeamIndex;
    }
    #endregion
    #region 死亡
    /// <summary>
    /// Death is applied only through DeadByServer, so local simulation never kills a unit by
    /// itself.
    /// </summary>
    protected override void Dead()
    {

    }
    #endregion

    #region 移动位置
    /// <summary>
    /// Moves are sent without the reliable flag that the other messages pass as true, and are
    /// applied only when MoveToByServer comes back.
    /// </summary>
    public override void MoveTo(MoveParas iMoveParas)
    {
        if (!NeedToSendProtocol(m_RoleID))
            return;

        Packet tPacket = Packet.GetTemp();
        tPacket.Add(m_RoleID, iMoveParas);
        ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.Move, tPacket, false, true);
    }
    #endregion

    #region 攻击
    /// <summary>
    /// Sends one attack at a time with the skill's HP cost; the attack itself is played in
    /// AttackByServer.
    /// </summary>
    public override void Attack(AttackParas iAttackParas, DateTime iBeginTime)
    {
        if (!NeedToSendProtocol(m_RoleID))
            return;

        // While m_SendUseSkillID is nonzero, attacks are not sent. It is reset to 0 when the
        // server's answer to the attack comes back.
        if (m_SendUseSkillID != 0)
        {
            return;
        }

        // Recorded before sending, so repeated calls in the same frame are blocked by the check
        // above.
        m_SendUseSkillID = iAttackParas.SkillID;
        Packet tPacket = Packet.GetTemp();
        tPacket.Add(m_RoleID, iAttackParas);
        // HP cost is appended after the standard attack fields.
        tPacket.Add(m_Skills[GetSkillIndex(iAttackParas.SkillID)].CostHP);
        ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.Attack, tPacket, true, true);
    }
    #endregion

    #region 被攻击
    /// <summary>
    /// Sends a hit on this unit to the server, named by its attacker. Normal and status hits first
    /// have this unit's absorb rate applied to the hit value.
    /// </summary>
    public override void BeAttack(ref BeAttackParas iBeAttackParas, Status iDOT = null)
    {
        // DOT hits skip the death check, so damage from a status still goes out after its caster
        // dies.
        if (!NeedToSendProtocol(iBeAttackParas.AttackerRoleID, iDOT == null))
            return;

        if (iBeAttackParas.BeAttackOrigin == EAttackOrigin.Normal ||
            iBeAttackParas.BeAttackOrigin == EAttackOrigin.Status)
        {
            // Rates are in ten-thousandths. With HitValue -1000 and a rate of 2500, tValue is
            // floor(250) = 250, so GetNewHP receives -1000 + 500 = -500.
            int tValue = (int)Math.Floor(-(iBeAttackParas.HitValue * GetAbsorbRate(iBeAttackParas.DamageType) * 0.0001));
            if (tValue > 0)
            {
                // The hit value is rewritten as the difference between the HP that GetNewHP
                // returns and the current HP.
                uint tNewHP = GetNewHP(iBeAttackParas.HitValue + 2 * tValue);
                iBeAttackParas.HitValue = (int)(tNewHP - m_CurrentHp);
            }
        }

        // Packet layout is written by the BeAttackParas Add overload in MixedVerifyExtension.
        Packet tPacket = Packet.GetTemp();
        tPacket.Add(m_RoleID, iBeAttackParas);

        // Normal is the same origin as Active, so normal hits are sent under the Active case.
        switch (iBeAttackParas.BeAttackOrigin)
        {
            case EAttackOrigin.Active:
            case EAttackOrigin.Trigger:
                ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.BeAttack, tPacket, true, true);
                break;
            case EAttackOrigin.Status:
                ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.BeAttackOfStatus, tPacket, true, true);
                break;
            case EAttackOrigin.CounterDamage:
                // Counter damage uses a shorter layout: unit ID, hit value and attacker ID.
                tPacket.Clear();
                tPacket.Add(m_RoleID);
                tPacket.Add(iBeAttackParas.HitValue);
                tPacket.Add(iBeAttackParas.AttackerRoleID);
                ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.CounterDamage, tPacket, true, true);
                break;
        }
    }
    #endregion

    #region 状态效果
    /// <summary>
    /// Does not add the status locally. It saves the attacker context and asks the server, and the
    /// status is applied in AddStatusByServer.
    /// </summary>
    protected override void AddStatus(Status iNewStatus, FightUnit iAttacker, ref DamageParas iDamageParas)
    {
        if (!NeedToSendProtocol(iAttacker.m_RoleID))
            return;

        StatusSave tSave = new StatusSave();
        tSave.m_StatusID = iNewStatus.ID;
        tSave.m_Attacker = iAttacker;
        tSave.m_DamageParas = iDamageParas;

        // A second request for the same status ID before the echo replaces the saved context.
        if (m_PreStatuses.ContainsKey(iNewStatus.ID))
            m_PreStatuses[iNewStatus.ID] = tSave;
        else
            m_PreStatuses.Add(iNewStatus.ID, tSave);

        Packet tPacket = Packet.GetTemp();
        tPacket.Add(m_RoleID);
        tPacket.Add(iNewStatus.ID);
        tPacket.Add(iNewStatus.Level);
        tPacket.Add(iAttacker.m_RoleID);
        ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.AddStatus, tPacket, true, true);
    }

    /// <summary>
    /// Cover deletions happen at once on the local side; other deletions are sent to the server and
    /// applied when it answers.
    /// </summary>
    protected override void DeleteStatus(Status iDelStatus, bool iIsCover = false)
    {
        if (iDelStatus == null)
            return;

        // Statuses are stored by group ID, so a status whose group is absent has nothing to
        // remove.
        if (m_Statuses.ContainsKey(iDelStatus.statusData.GroupID) == false)
            return;

        // With iIsCover, the status is removed through DeleteStatusByServer without sending
        // anything.
        if (iIsCover)
        {
            DeleteStatusByServer(iDelStatus.ID);
        }
        else
        {
            if (!NeedToSendProtocol(m_RoleID))
                return;

            // A delete is already pending for this ID.
            if (m_SendDeleteStatuses.Contains(iDelStatus.ID))
                return;

            m_SendDeleteStatuses.Add(iDelStatus.ID);

            Packet tPacket = Packet.GetTemp();
            tPacket.Add(m_RoleID);
            tPacket.Add(iDelStatus.ID);
            ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.DeleteStatus, tPacket, true, true);
        }
    }

    /// <summary>
    /// With a nonzero action time, points the charge at the current target. It stops moving if that
    /// target is gone or dead, and otherwise sends a rush move toward the target.
    /// </summary>
    protected override void UpdateRushPath(ushort iActionTime = 0)
    {
        //攻击一次结束计时总时间时修改冲锋路线
        if (iActionTime == 0)
            return;

        // Resets the charge counters for the new action time.
        m_UpdateChargeTimes = 0;
        ChargeActionTime = iActionTime;

        if (RoleCtrl.AI != null)
        {
            RoleCtrl.AI.ChargeTargetRoleID = m_AttackParas.TargetRoleID;
        }

        // The target is looked up again by ID, so a target that died since the attack began is
        // caught here.
        FightUnit tTarget = m_FightMgr.GetFightUnit(m_AttackParas.TargetRoleID);
        if (tTarget == null ||
            tTarget.m_IsDead ||
            (iActionTime == 0 &&
            (m_Pos - tTarget.m_Pos).sqrMagnitude < Math.Pow(m_RoleRadius + tTarget.m_RoleRadius, 2)))
        {
            RoleCtrl.StopMove();
        }
        else
        {
            m_SaveMoveParas.TargetPos = tTarget.m_Pos;
            m_SaveMoveParas.Type = EMoveType.Rush;
            // Rush speed is fixed at 48 and travels as 4800 hundredths in the move packet.
            m_SaveMoveParas.Speed = 48f;

            MoveTo(m_SaveMoveParas);
            m_SaveMoveParas = new MoveParas();
            m_UpdateChargeTargetPosTime = float.MaxValue;
        }
    }

    /// <summary>
    /// Sends the life drained by the attacker, under the attacker's role ID and gated on that
    /// attacker.
    /// </summary>
    private void Vampire(uint iRoleID, int VampireHP)
    {
        if (!NeedToSendProtocol(iRoleID))
            return;

        Packet tPacket = Packet.GetTemp();
        tPacket.Add(iRoleID);
        tPacket.Add(VampireHP);
        ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.Vampire, tPacket, true, true);
    }
    #endregion

    #region 验证，服务器消息调用
    /// <summary>被服务器验证死亡</summary>
    public override void DeadByServer(uint iKiller)
    {
        if (m_IsDead)
            return;

        // Calls the base Dead, because this class's own Dead override does nothing.
        base.Dead();

        // Kill triggers are rolled only on the client that controls the killer.
        if (NeedToSendProtocol(iKiller))
        {
            var tKillerUnit = m_FightMgr.GetFightUnit(iKiller);
            if (tKillerUnit != null &&
                !tKillerUnit.m_IsDead &&
                tKillerUnit.CanTriggerSkill(ETriggerCond.Kill))
            {
                // Random value mod 10000 is compared with TriggerRate. With a rate of 3000, the
                // values 0 to 3000 succeed, which is 3001 out of 10000.
                if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= tKillerUnit.m_TriggerSkill.TriggerRate)
                {
                    tKillerUnit.TriggerSkill(0);
                }
            }
        }
    }

    /// <summary>被服务器验证移动</summary>
    public override void MoveToByServer(MoveParas iMoveParas)
    {
        if (m_IsDead)
            return;

        base.MoveTo(iMoveParas);
    }

    /// <summary>被服务器验证释放技能</summary>
    public override void AttackByServer(AttackParas iAttackParas, DateTime iBeginTime)
    {
        if (m_IsDead)
            return;

        // Clears the pending flag, so the next attack can be sent.
        base.Attack(iAttackParas, iBeginTime);
        m_SendUseSkillID = 0;
    }

    /// <summary>被服务器验证被攻击</summary>
    public override void BeAttackByServer(BeAttackParas iBeAttackParas, uint iNowHP)
    {
        // Applies a server-settled hit. The server's HP is final; local rolls only add trigger
        // flags, drain, counter damage and the display.
        if (m_IsDead)
            return;

        // SpecFlag bit 3 removes debuffs, bit 4 removes DOTs, and bit 5, further down, removes
        // attribute buffs if the unit survives.
        if (iBeAttackParas.SpecFlag[3])
            RemoveDebuff();

        if (iBeAttackParas.SpecFlag[4])
            RemoveDOT();

        // Set only for a normal hit that does damage and leaves the unit alive while it has a
        // counter damage effect.
        bool canCounterDamage = false;

        // HP before the hit, kept to work out how much was lost.
        uint tNowHP = m_CurrentHp;
        uint tEndHP = iNowHP;
        // Drain is based on HP actually lost. From 5000 to 4000 HP with a rate of 2000, floor(1000
        // × 2000 × 0.0001) = 200 is sent for the attacker.
        if (iBeAttackParas.VampireRate > 0 && !m_ImmuneFlag[(int)EStatusImmune.Vampire])
        {
            Vampire(iBeAttackParas.AttackerRoleID, (int)System.Math.Floor((tNowHP - tEndHP) * iBeAttackParas.VampireRate * 0.0001));
        }

        // Only normal hits roll hurt, block or dodge triggers; skill, status and counter damage
        // hits do not.
        if (iBeAttackParas.BeAttackOrigin == EAttackOrigin.Normal)
        {
            // Negative hit values are damage; a surviving target may trigger.
            if (iBeAttackParas.HitValue < 0 && tEndHP != 0)
            {
                if (CanTriggerSkill(ETriggerCond.Hurt) ||
                   (iBeAttackParas.Flag[EHitFlag.Block] && CanTriggerSkill(ETriggerCond.Block)))
                {
                    // On success the Destiny flag is set, and the skill is triggered after HP is
                    // updated.
                    if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate)
                        iBeAttackParas.Flag[EHitFlag.Destiny] = true;
                }

                if (GetSpecEffect(EStatusSpecEffect.CounterDamage) != null)
                    canCounterDamage = true;
            }
            else if (iBeAttackParas.HitValue == 0 && iBeAttackParas.Flag[EHitFlag.Dodge] && CanTriggerSkill(ETriggerCond.Dodge))
            {
                // A dodge shows as a zero hit value with the Dodge flag set.
                if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate)
                    iBeAttackParas.Flag[EHitFlag.Destiny] = true;
            }
        }

        CheckBeCritTrigger(ref iBeAttackParas);

        // Hit kind and ID shown by RoleCtrl.Hit: the skill ID for active or trigger hits, the
        // status ID for status hits, and 0 for counter damage or any other origin.
        ERoleHitKind tHitKind = ERoleHitKind.BeSkillAttack;
        ushort tAttackID = 0;
        switch (iBeAttackParas.BeAttackOrigin)
        {
            case EAttackOrigin.Active:
            case EAttackOrigin.Trigger:
                tHitKind = ERoleHitKind.BeSkillAttack;
                tAttackID = iBeAttackParas.SkillID;
                break;

            case EAttackOrigin.Status:
                tHitKind = ERoleHitKind.Status;
                tAttackID = iBeAttackParas.StatusID;
                break;

            case EAttackOrigin.CounterDamage:
            default:
                tHitKind = ERoleHitKind.StrikeBack;
                tAttackID = 0;
                break;
        }

        // Server HP overwrites the local value before the hit is shown.
        m_CurrentHp = tEndHP;
        RoleCtrl.Hit(new RoleHitParas(
                 tHitKind,
                 iBeAttackParas.Flag,
                 iBeAttackParas.HitValue,
                 tEndHP,
                 iBeAttackParas.AttackerRoleID,
                 tAttackID));

        // A unit killed by this hit runs none of the follow-ups below.
        if (m_CurrentHp == 0)
            return;

        if (iBeAttackParas.SpecFlag[5])
            RemoveAddAttrBuff();

        // The trigger skill fires against the attacker.
        if (iBeAttackParas.Flag[EHitFlag.Destiny])
            TriggerSkill(iBeAttackParas.AttackerRoleID);

        if (canCounterDamage)
            CounterDamage(ref iBeAttackParas);

        // While under the Charge limit, the Crazy status is removed with a chance of 1 in 4, since
        // Range(0, 4) returns 0 to 3.
        if (m_LimitActionStatusFlag[(int)EStatusLimitAction.Charge])
        {
            // Going through DeleteStatus with false sends a delete request instead of removing the
            // status locally.
            if ((tEndHP - tNowHP) > 0 && UnityEngine.Random.Range(0, 4) == 0)
            {
                DeleteStatus(GetSpecEffect(EStatusSpecEffect.Crazy), false);
            }
        }
    }

    /// <summary>
    /// Only shows the heal with the server's HP; m_CurrentHp is not changed here.
    /// </summary>
    public override void VampireByServer(int iVampireValue, uint iNowHP)
    {
        if (m_IsDead)
            return;

        RoleCtrl.Hit(new RoleHitParas(ERoleHitKind.Heal, new HitFlag(), iVampireValue, iNowHP, 0, 0));
    }

    /// <summary>
    /// Turns a counter damage message into a hit with origin CounterDamage. BeAttackByServer then
    /// shows it as a strike back and rolls no triggers for it.
    /// </summary>
    public override void CounterDamageByServer(uint iNowHP, int iDamage, uint iCounterID)
    {
        if (m_IsDead) return;

        BeAttackParas tBeAttackParas = new BeAttackParas();
        tBeAttackParas.AttackerRoleID = iCounterID;
        tBeAttackParas.HitValue = iDamage;
        tBeAttackParas.BeAttackOrigin = EAttackOrigin.CounterDamage;

        BeAttackByServer(tBeAttackParas, iNowHP);
    }

    /// <summary>
    /// Builds the status from the server's ID and level, then adds it through the base method that
    /// the override above skips.
    /// </summary>
    public override void AddStatusByServer(ushort iStatusID, ushort iLevel, uint iRoleID, DateTime iBegin)
    {
        if (m_IsDead)
            return;

        // The attacker is looked up by the server's role ID and may be null if that unit is gone.
        Status tStatus = StatusFactory.Get(iStatusID, iLevel, false);
        FightUnit tAttacker = m_FightMgr.GetFightUnit(iRoleID);
        DamageParas tParas = new DamageParas();
        // If this client sent the status itself, the saved attacker and damage parameters replace
        // the ones looked up by ID. The entry serves that one echo only, so a later add of the same
        // status by another unit keeps its own attacker.
        if (m_PreStatuses.ContainsKey(iStatusID))
        {
            tAttacker = m_PreStatuses[iStatusID].m_Attacker;
            tParas = m_PreStatuses[iStatusID].m_DamageParas;
            m_PreStatuses.Remove(iStatusID);
        }

        // Called with the restored context when this client made the request.
        base.AddStatus(tStatus, tAttacker, ref tParas);
    }

    /// <summary>
    /// Maps the status ID to its group through StatusData and removes the status held in that
    /// group.
    /// </summary>
    public override void DeleteStatusByServer(ushort iStatusID)
    {
        if (m_IsDead)
            return;

        StatusData tData;
        // Unknown status IDs or groups not present are ignored.
        if (!Data.Inst.m_StatusData.TryGetValue(iStatusID, out tData)) return;
        if (!m_Statuses.ContainsKey(tData.GroupID)) return;

        // Clearing the pending mark allows the same status to be deleted again later.
        m_SendDeleteStatuses.Remove(iStatusID);
        base.DeleteStatus(m_Statuses[tData.GroupID], false);
    }
    #endregion
}
/// <summary>
/// Packet layouts for the verify messages; each reader must consume fields in the order its writer
/// adds them.
/// </summary>
public static class MixedVerifyExtension
{
    /// <summary>
    /// Layout: unit ID, target position, speed in hundredths, move type.
    /// </summary>
    public static void Add(this Packet iPacket,
       uint iSelfID,
       MoveParas iMoveParas)
    {
        iPacket.Add(iSelfID);
        iPacket.Add(Vector3Util.ToHEVector3(iMoveParas.TargetPos));
        // Speed is sent as an int in hundredths; 4.8 becomes 480.
        iPacket.Add((int)(iMoveParas.Speed * 100f));
        iPacket.Add((byte)iMoveParas.Type);
    }

    /// <summary>
    /// Reads a move without the unit ID, which MoveToByServer reads first.
    /// </summary>
    public static MoveParas GetMove(this Packet iPacket)
    {
        MoveParas tMoveParas = new MoveParas();
        tMoveParas.TargetPos = iPacket.Get<HEVector3>(HEVector3.zero).vector3;
        // Hundredths back to units; 480 becomes 4.8.
        tMoveParas.Speed = iPacket.Get<int>() * 0.01f;
        tMoveParas.Type = (EMoveType)iPacket.Get<byte>();
        return tMoveParas;
    }

    /// <summary>
    /// Layout: unit ID, skill ID, target position, target role ID, target role position.
    /// </summary>
    public static void Add(this Packet iPacket,
        uint iSelfID,
        AttackParas iAttackParas)
    {
        iPacket.Add(iSelfID);
        iPacket.Add(iAttackParas.SkillID);
        iPacket.Add(Vector3Util.ToHEVector3(iAttackParas.TargetPos));
        iPacket.Add(iAttackParas.TargetRoleID);
        iPacket.Add(Vector3Util.ToHEVector3(iAttackParas.TargetRolePos));
    }

    /// <summary>
    /// Reads an attack without the unit ID, which the caller reads first.
    /// </summary>
    public static AttackParas GetAttack(this Packet iPacket)
    {
        AttackParas tAttackParas = new AttackParas();
        tAttackParas.SkillID = iPacket.Get<ushort>();
        tAttackParas.TargetPos = iPacket.Get<HEVector3>(HEVector3.zero).vector3;
        tAttackParas.TargetRoleID = iPacket.Get<uint>();
        tAttackParas.TargetRolePos = iPacket.Get<HEVector3>(HEVector3.zero).vector3;
        return tAttackParas;
    }

    /// <summary>
    /// Sends the status ID when one is set, else the skill ID, and adds a trailing counter byte
    /// only for status hits.
    /// </summary>
    public static void Add(this Packet iPacket,
        uint iSelfID,
        BeAttackParas iBeAttackParas)
    {
        // A status ID above 0 picks the status layout.
        bool tIsStatus = iBeAttackParas.StatusID > 0;
        iPacket.Add(iSelfID);
        iPacket.Add(iBeAttackParas.AttackerRoleID);
        iPacket.Add(tIsStatus ? iBeAttackParas.StatusID : iBeAttackParas.SkillID);
        iPacket.Add(iBeAttackParas.Flag.flag);
        iPacket.Add(iBeAttackParas.HitValue);
        iPacket.Add((byte)iBeAttackParas.BeAttackOrigin);
        iPacket.Add(iBeAttackParas.SpecFlag.flag);
        iPacket.Add(iBeAttackParas.VampireRate);
        iPacket.Add((byte)iBeAttackParas.DamageType);
        // Counter is narrowed to a byte.
        if (tIsStatus)
            iPacket.Add((byte)iBeAttackParas.StatusCounter);
    }

    /// <summary>
    /// Reads a hit after the caller has read the unit ID and new HP; iIsStatus must match the
    /// layout the server used.
    /// </summary>
    public static BeAttackParas GetBeAttack(this Packet iPacket, bool iIsStatus)
    {
        BeAttackParas tBeAttackParas = new BeAttackParas();
        tBeAttackParas.AttackerRoleID = iPacket.Get<uint>();
        // The same two bytes hold either a status ID or a skill ID, chosen by iIsStatus.
        if (iIsStatus)
            tBeAttackParas.StatusID = iPacket.Get<ushort>();
        else
            tBeAttackParas.SkillID = iPacket.Get<ushort>();
        tBeAttackParas.Flag.flag = iPacket.Get<byte>();
        tBeAttackParas.HitValue = iPacket.Get<int>();
        tBeAttackParas.BeAttackOrigin = (EAttackOrigin)iPacket.Get<byte>();
        tBeAttackParas.SpecFlag.flag = iPacket.Get<byte>();
        tBeAttackParas.VampireRate = iPacket.Get<int>();
        tBeAttackParas.DamageType = (EDamageType)iPacket.Get<byte>();
        if (iIsStatus)
            tBeAttackParas.StatusCounter = iPacket.Get<byte>();
        return tBeAttackParas;
    }
}
