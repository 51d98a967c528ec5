/*
 * Keeps one lazily created battle manager for each verification mode and sends stage entry,
 * leaving and server battle messages to the subclass for the current mode. Static fields shared by
 * every instance hold the opponents, arena teams, expedition HP and friend read from server
 * packets. The Set…Data readers fill these before a subclass builds roles, and Stop clears part of
 * them afterwards. EnterStage sets the mode first and then starts that instance's loading
 * coroutine. The class also resends a stored leave-stage command, and can enter a stage from the
 * lobby or city as a fake stage and return there afterwards.
 */
#define DEBUG_LEVEL_ERROR
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 包含：
///        1, 客户端运行关卡的功能；
///        2, 关卡内客户端和服务器先关的交互功能，包括数值运算校验，战斗逻辑运算，接收和发送相关消息；
/// </summary>
public abstract class BattleManager
{
    /// <summary>
    /// Opponent kind read from the server. None makes bHaveEnemy false, the two Arena kinds make
    /// InArena true, and Online makes InOnline true.
    /// </summary>
    protected enum EEnemyKind : byte
    {
        None,
        OtherPlayer,
        NPC,
        Arena_OtherPlayer,
        Arena_NPC,
        Online,
    }

    #region 公共 接口

    public const uint FriendRoleID = 4; //参与关卡的好友ID
    public const uint NpcRoleIDBegin = 5;//参与关卡的NPC从这个ID开始
    public const int PVPRoleIDOffset = 1000; //在战斗中pvp的玩家和NPC的ID，都需要增加偏移，玩家被偏移两次
    /// <summary>
    /// Largest arena team on either side. It sizes the arena arrays and caps the enemy count read
    /// in SetArenaData.
    /// </summary>
    public const int ArenaMaxMemberNum = 9;

    public abstract void LoadStageFinish();
    public abstract void PlayAnimationFinish();
    public abstract void LeaveStage(bool bSuccess);
    public abstract void InputRoleAction(RoleAction iAction);

    /// <summary>
    /// Each verifier has its own slot in m_Instances, and the instance in that slot is reused
    /// across stages, so its phase state carries over until Stop resets it.
    /// </summary>
    public static BattleManager Inst //主入口
    {
        get
        {
            if (m_Instances[(int)m_Verifier] == null)
            {
                CreateBattleManager();
            }
            return m_Instances[(int)m_Verifier];
        }
    }

    public static EVerifier m_Verifier
    {
        get { return Verifier; }
        // On a change of mode, the slot for the new mode is filled at once, so Inst finds it
        // already built.
        private set
        {
            if (Verifier == value)
            {
                return;
            }
            Verifier = value;
            if (m_Instances[(int)m_Verifier] == null)
            {
                CreateBattleManager();
            }
        }
    }

    private static void CreateBattleManager()
    {
        switch (m_Verifier)
        {
            case EVerifier.None:
                m_Instances[(int)m_Verifier] = new BattleManager_None();
                break;
            case EVerifier.Server:
                m_Instances[(int)m_Verifier] = new BattleManager_ServerVerify();
                break;
            case EVerifier.Client:
                m_Instances[(int)m_Verifier] = new BattleManager_ClientVerify();
                break;
            case EVerifier.ClientMixed:
                m_Instances[(int)m_Verifier] = new BattleManager_ClientMixedVerify();
                break;
            default:
                break;
        }
    }

    //战斗阶段，当前
    public EPhaseState m_PhaseState
    {
        get { return phaseState; }
        protected set
        {
            if (phaseState == value)
            {
                return;
            }
            phaseState = value;
        }
    }

    // 战斗阶段，已初始化
    public bool m_bPhaseInit { get; protected set; }

    /// <summary>
    /// m_Verifier is set before Inst is read, so EnterStageDo runs on the subclass for the
    /// requested mode. Team size is clamped to 1..3: 5 gives 3, and 0 gives 1.
    /// </summary>
    public static void EnterStage(ushort iStageID, ProtocolIndex iLeaveProtocol, EVerifier iVerifier = EVerifier.Client, int iNum = 3)
    {
        m_Verifier = iVerifier;
        m_LeaveProtocol = iLeaveProtocol;
        m_MaxTeamMemberNum = Mathf.Clamp(iNum, 1, 3);
        CoroutineMgr.StartCoroutineEx(Inst.EnterStageDo(iStageID));
    }
    /// <summary>
    /// A stage kind given in place of the team size; its value is used as the size.
    /// </summary>
    public enum BattleType : byte
    {
    }

    public static void EnterStage(ushort iStageID, ProtocolIndex iLeaveProtocol, EVerifier iVerifier, BattleType iType)
    {
        EnterStage(iStageID, iLeaveProtocol, iVerifier, (int)iType);
    }

    public virtual IEnumerator EnterStageDo(ushort iStageID)
    {
        m_PhaseState = EPhaseState.Loading;
        yield break;
    }

    public virtual void ReadyToGo(bool bClearState = true) { }
    public virtual void CheckAndDoPhaseFinish() { }
    public virtual bool CheckConditionSatisfied(byte _Kind, ushort _Parameter) { return false; }
    public virtual void Stop() { m_PhaseState = EPhaseState.None; m_TreasureNum = 0; ClearRolesData(); }
    public virtual void ReviveCallack(bool iContinue) { }
    /// <summary>
    /// Only IDs 1 to 3 can be controlled. The friend uses ID 4 and NPCs start at 5, so both are
    /// excluded.
    /// </summary>
    public virtual bool RoleCanControl(uint iRoleID) { return (iRoleID >= 1 && iRoleID <= 3); }

    public virtual void Pause() { }
    public virtual void UnPause() { }


    public virtual void DeadByServer(Packet iPacket) { }
    public virtual void AttackByServer(Packet iPacket) { }
    public virtual void MoveToByServer(Packet iPacket) { }
    public virtual void BeAttackByServer(Packet iPacket, bool iIsStatus) { }
    public virtual void VampireByServer(Packet iPacket) { }
    public virtual void CounterDamageByServer(Packet iPacket) { }
    public virtual void AddStatusByServer(Packet iPacket) { }
    public virtual void DeleteStatusByServer(Packet iPacket) { }

    #endregion

    #region 战场，或这多个关卡间通用的数据

    protected static bool bHaveEnemy{ get { return (EnemyKind != EEnemyKind.None); }}

    /// <summary>
    /// Resets the enemy kind, the expedition flag, both arena counts, the friend flag and the enemy
    /// warrior saves. The other enemy and arena arrays keep their old contents until the next
    /// packet overwrites them.
    /// </summary>
    private static void ClearRolesData()
    {
        InExpedition = false;
        EnemyKind = EEnemyKind.None;
        ArenaSelfRoleNum = 0;
        ArenaEnemyRoleNum = 0;
        Array.Clear(m_EnemyWarriors, 0, m_EnemyWarriors.Length);
        bHaveFriend = false;
    }

    /// <summary>
    /// 关卡类型
    /// </summary>
    public static bool InArena { get { return (EnemyKind == EEnemyKind.Arena_NPC || EnemyKind == EEnemyKind.Arena_OtherPlayer); } }
    public static bool InOnline { get { return (EnemyKind == EEnemyKind.Online); } }
    public static bool InExpedition { get; protected set; }

    public static bool bFriendlyExtendCD
    {
        get
        {
            // True only during an expedition whose schedule is at the Difficult level.
            return (InExpedition && (Singleton<MExpedition_Manager>.Inst.m_Schedule.Difficultylndex == MExpedition_Manager.EDifficultylndex.Difficult));
        }
    }

    /// <summary>
    /// Indexes past ArenaEnemyRoleNum get the default value. The icon, level and rank come from
    /// different tables for player and NPC opponents.
    /// </summary>
    public static WarriorIconData GetArenaEnemyIconData(int index)
    {
        if (index < 0 || index >= ArenaEnemyRoleNum)
        {
            return default(WarriorIconData);
        }
        WarriorIconData iconData = new WarriorIconData();
        switch (EnemyKind)
        {
            case EEnemyKind.Arena_OtherPlayer:
                iconData.Level = m_ArenaEnemyWarriors[index].Self.level;
                iconData.Rank = m_ArenaEnemyWarriors[index].Self.star;

                HeroData heroData;
                // The hero table is keyed by the warrior's npcId cast to byte. If no entry exists,
                // only the icon stays unset.
                if (Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)m_ArenaEnemyWarriors[index].Self.npcId, out heroData))
                {
                    iconData.Icon = heroData.IconIndex;
                }

                break;
            case EEnemyKind.Arena_NPC:
                iconData.Level = m_ArenaEnemyNPCs[index].Level;

                NpcData npcData;
                // If the NPC or its growth row for this level is missing, the fields filled so far
                // are returned without a rank.
                if (!Singleton<Data>.Inst.npcData.TryGetValue(m_ArenaEnemyNPCs[index].DataID, out npcData))
                {
                    break;
                }
                iconData.Icon = npcData.icon;
                if (!Singleton<Data>.Inst.npcGrowData.ContainsKey(npcData.grow) || !Singleton<Data>.Inst.npcGrowData[npcData.grow].ContainsKey(iconData.Level))
                {
                    break;
                }
                iconData.Rank = (byte)Singleton<Data>.Inst.npcGrowData[npcData.grow][iconData.Level].Rank;

                break;
            default:
                break;
        }
        return iconData;
    }

    #region 战场数据

    /// <summary>
    /// 设置关卡地方数据
    /// </summary>
    /// <param name="iPacket"></param>
    public static void SetEnemyData(Packet iPacket)
    {
        EnemyKind = iPacket.Get<EEnemyKind>(EEnemyKind.None);
        D.LogWarning("EnemyKind: ." + EnemyKind.ToString());

        // Read order for OtherPlayer: three warrior/bag pairs, then 3×3 relation bytes, then guild
        // builds. For NPC, only three appearance records are read. Other kinds read nothing after
        // the kind.
        switch (EnemyKind)
        {
            case EEnemyKind.OtherPlayer:
                for (int i = 0; i < 3; i++)
                {
                    m_EnemyWarriors[i] = iPacket.Get<WarriorSaveData>(default(WarriorSaveData));
                    m_EnemyWarriorsBag[i] = iPacket.Get<WarriorSaveBagData>(default(WarriorSaveBagData));
                }

                for (int i = 0; i < 3; i++)
                {
                    // Relation rows are allocated on first use and overwritten on later packets.
                    if (m_EnemyWarriorsRelation[i] == null)
                    {
                        m_EnemyWarriorsRelation[i] = new byte[3];
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        m_EnemyWarriorsRelation[i][j] = iPacket.Get<byte>(0);
                    }
                }

                Extension.ReceiveServerBuildDatas(iPacket, ref m_EnemyGuildBuilds);
                break;
            case EEnemyKind.NPC:
                for (int i = 0; i < 3; i++)
                {
                    m_EnemyNPCs[i] = iPacket.Get<SimpleNpcAppearanceData>(default(SimpleNpcAppearanceData));
                }
                break;
            default:
                break;
        }
    }

    public static void SetArenaData(Packet iPacket, byte iArenaIndex)
    {
        m_ArenaIndex = iArenaIndex;
        byte enemyKind = iPacket.Get<byte>(0);
        // Only a first byte of 1 means a real player. Any other value is treated as an NPC team.
        EnemyKind = (enemyKind == 1) ? EEnemyKind.Arena_OtherPlayer : EEnemyKind.Arena_NPC;
        ArenaEnemyRoleNum = (byte)System.Math.Min(iPacket.Get<byte>(0), (byte)9);

        switch (EnemyKind)
        {
            case EEnemyKind.Arena_OtherPlayer:
                for (int i = 0; i < ArenaEnemyRoleNum; i++)
                {
                    m_ArenaEnemyWarriors[i] = iPacket.Get<WarriorAttr>(default(WarriorAttr));
                }
                Extension.ReceiveServerBuildDatas(iPacket, ref m_EnemyGuildBuilds);
                break;
            case EEnemyKind.Arena_NPC:
                for (int i = 0; i < ArenaEnemyRoleNum; i++)
                {
                    m_ArenaEnemyNPCs[i] = iPacket.Get<SimpleNpcAppearanceData>(default(SimpleNpcAppearanceData));
                }
                break;
            default:
                break;
        }
        ArenaSelfRoleNum = 0;
        Array.Clear(m_ArenaSelfWarriorIDs, 0, m_ArenaSelfWarriorIDs.Length);
        // m_ArenaIndex is 1-based into the rank data. Zero or an index past the end leaves the own
        // team empty.
        if (m_ArenaIndex == 0 || m_ArenaIndex - 1 >= Singleton<CArenaData>.Inst.m_RankData.Length)
        {
            return;
        }
        ushort[] playerTeam = Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex - 1].m_ArenaTeam;
        // Scans the first m_ArenaIndex*3 slots and packs the non-zero IDs to the front. For
        // example, index 2 scans 6 slots, and a team of [3,0,7,0,0,0] gives IDs 3 and 7 with
        // ArenaSelfRoleNum 2.
        for (int i = 0; i < m_ArenaIndex * 3 && i < playerTeam.Length; i++)
        {
            if (playerTeam[i] > 0)
            {
                m_ArenaSelfWarriorIDs[ArenaSelfRoleNum] = (byte)playerTeam[i];
                ArenaSelfRoleNum++;
            }
        }
    }

    /// <summary>
    /// 设置远征的Enemy数据，为了跟其他关卡统一格式
    /// </summary>
    /// <param name="iPacket"></param>
    public static void SetExpeditionEnemyData(Packet iPacket)
    {
        // Marks the opponent as OtherPlayer, so the shared enemy code treats expedition rivals
        // like a normal player battle.
        InExpedition = true;
        EnemyKind = EEnemyKind.OtherPlayer;
        // The layout differs from SetEnemyData. Each warrior is read as save data, current HP,
        // bag, then its three relation bytes, all interleaved. Slots beyond count keep earlier
        // data.
        byte count = (byte)(Mathf.Min(iPacket.Get<byte>(0), 3));

        for (int i = 0; i < count; i++)
        {
            m_EnemyWarriors[i] = iPacket.Get<WarriorSaveData>(default(WarriorSaveData));
            m_EnemyWarriorsNowHP[i] = iPacket.Get<uint>(0);
            m_EnemyWarriorsBag[i] = iPacket.Get<WarriorSaveBagData>(default(WarriorSaveBagData));
            if (m_EnemyWarriorsRelation[i] == null)
            {
                m_EnemyWarriorsRelation[i] = new byte[3];
            }
            for (int j = 0; j < 3; j++)
            {
                m_EnemyWarriorsRelation[i][j] = iPacket.Get<byte>(0);
            }
        }
        Extension.ReceiveServerBuildDatas(iPacket, ref m_EnemyGuildBuilds);
    }

    public static void SetExpeditionRoleHP(Appearance iAppearance)
    {
        // Force 1 takes its HP from the expedition manager. Other roles take the stored enemy HP.
        if (iAppearance.force == 1)//我方
        {
            iAppearance.currentHp = Singleton<MExpedition_Manager>.Inst.GetHerorHp(iAppearance.m_DataIndex);
        }
        else
        {
            // Enemy slot is the role ID minus 1010. ID 1010 reads slot 0 and ID 1012 reads slot 2.
            int enemyIndex = (int)iAppearance.Id - 1010;
            iAppearance.currentHp = m_EnemyWarriorsNowHP[enemyIndex];
        }
        // Stored HP can exceed the role's current maximum, so it is clamped down to maxHp.
        if (iAppearance.currentHp > iAppearance.maxHp)
        {
            iAppearance.currentHp = iAppearance.maxHp;
        }
    }

    protected static byte m_ArenaIndex = 0;
    protected static byte ArenaSelfRoleNum = 0;
    protected static byte[] m_ArenaSelfWarriorIDs = new byte[ArenaMaxMemberNum];
    protected static byte ArenaEnemyRoleNum = 0;

    public virtual void CreateArenaRole(byte iForce) { }


    #endregion

    #region 服务器和客户端 战场上 角色通用数据
    protected static EEnemyKind EnemyKind = EEnemyKind.None;
    protected static WarriorSaveData[] m_EnemyWarriors = new WarriorSaveData[3];
    protected static WarriorSaveBagData[] m_EnemyWarriorsBag = new WarriorSaveBagData[3];
    protected static byte[][] m_EnemyWarriorsRelation = new byte[3][];//别人内置关系列表
    protected static uint[] m_EnemyWarriorsNowHP = new uint[3];
    protected static WarriorAttr[] m_ArenaEnemyWarriors = new WarriorAttr[ArenaMaxMemberNum];
    protected static SimpleNpcAppearanceData[] m_EnemyNPCs = new SimpleNpcAppearanceData[3];
    protected static SimpleNpcAppearanceData[] m_ArenaEnemyNPCs = new SimpleNpcAppearanceData[ArenaMaxMemberNum];
    public virtual void OnlinePlayerDead(uint iDeadID) { }

    #endregion
    #region 好友数据
    //好友数据
    protected static bool bHaveFriend = false;
    protected static WarriorSaveData m_FriendWarrior;
    protected static WarriorSaveBagData m_FriendWarriorBag;

    public static void SetFriendData(Packet iPacket)
    {
        m_FriendWarrior = iPacket.Get<WarriorSaveData>(default(WarriorSaveData));
        m_FriendWarriorBag = iPacket.Get<WarriorSaveBagData>(default(WarriorSaveBagData));
        Extension.ReceiveServerBuildDatas(iPacket, ref m_FriendGuildBuilds);
        bHaveFriend = true;
    }

    public virtual void CreateFriend() { }

    /// <summary>
    /// 获取我能帮助别人的次数
    /// </summary>
    /// <returns></returns>
    public static byte GetFriendHelpMaxTimes()
    {
        // The base allowance is 1. The friend selection flag adds 1, and VIP 3 or higher adds 1
        // more, but only when the flag is set, so the result is 1 to 3.
        byte times = 0;
        times++;//每天一次
        if (Singleton<F_TEAMData>.Inst.m_IsSelectPlayerFriedn)
        {
            times++;
            if (Singleton<Role>.Inst.roleData.vip >= 3)
            {
                times++;
            }
        }
        return times;
    }

    public static byte GetFriendHeroID()
    {
        // Returns 0 when SetFriendData has not run since the last Stop.
        if (!bHaveFriend)
        {
            return 0;
        }
        return (byte)m_FriendWarrior.npcId;
    }

    public virtual void Update() { }
    #endregion

    #region 结算相关

    protected static Command LeaveStageCommand = new Command();

    /// <summary>
    /// 重发离开关卡
    /// </summary>
    /// <returns></returns>
    public static bool ReSendLeaveStage()
    {
        // A non-zero mainKind means a leave command is stored. The verification packet goes out
        // before the copied leave payload, and the method returns whether a resend happened.
        if (LeaveStageCommand.mainKind != 0)
        {
            NumericalVerify.SendClientVerifyPacket();
            Packet temp = Packet.GetTemp();
            temp.Add(LeaveStageCommand.packet.GetData(), 0, LeaveStageCommand.packet.Length);
            ClientSocket.Send(LeaveStageCommand.mainKind, LeaveStageCommand.subKind, temp, true, true);
            return true;
        }
        return false;
    }

    public static void ClearSaveCommand(Command iCommand = null)
    {
        // A null argument always clears. Otherwise the stored command is cleared only when both
        // kinds match it.
        if (iCommand == null || (iCommand.mainKind == LeaveStageCommand.mainKind && iCommand.subKind == LeaveStageCommand.subKind))
        {
            LeaveStageCommand.Clear();
            NumericalVerify.ClearPacket();
        }
    }

    public virtual void ReSendLoadStageFinish() { }

    #endregion

    #region 假关卡

    protected static EScene MainState = EScene.Zero;
    protected static ushort ZoneID = 0;
    protected static bool IsInFakeStage = false;
    public static bool m_IsInFakeStage { get { return IsInFakeStage; } }
    public static void FakeEnterStage(ushort iStageID)
    {
        // Runs only outside any scene and for a known stage. The current scene state and zone are
        // saved so FakeLeaveStage can return there.
        if (Singleton<Stage>.Inst.sceneId != 0)
        {
            return;
        }
        if (!Singleton<Data>.Inst.stageData.ContainsKey(iStageID))
        {
            return;
        }
        MainState = Main.state;
        ZoneID = Singleton<Stage>.Inst.zoneId;
        Singleton<Stage>.Inst.ChangeStage(iStageID, 0, EActivityType.None);
        CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
        Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, true, true);
        EnterStage(iStageID, default(ProtocolIndex), EVerifier.Client, 3);

        IsInFakeStage = true;
    }

    protected static IEnumerator FakeLeaveStage()
    {
        // Does nothing unless a fake stage is active. After a 2-second notice it returns to the
        // lobby, or asks to re-enter the saved city zone. Any other saved state goes straight to
        // reopening the main UI.
        if (Singleton<Stage>.Inst.sceneId == 0 || !IsInFakeStage)
        {
            yield break;
        }
        UIs.AddCenterMessage("等待離開關卡...", false);
        yield return new WaitForSeconds(2.0f);
        UIs.CloseAll();
        if (MainState == EScene.Lobby)
        {
            // Waits for the lobby transition to finish before the main UI is opened.
            yield return CoroutineMgr.StartCoroutineEx(Main.ToLobby(null)).coroutine;
        }
        else if (MainState == EScene.Multiplayer)
        {
            Singleton<Role>.Inst.SendToEnterCity(ZoneID);
        }
        MainState = EScene.Zero;
        yield return null;
        UIs.OpenUI<UIMain>();

        IsInFakeStage = false;
    }
    #endregion

    #endregion

    #region 天降或雾姐 相关

    public virtual void SetFriendsMillionHurt(bool iEffect) { }
    public virtual void SetFriendsInvincible(bool iEffect) { }
    public virtual void KillWarrior(int iIndex) { }
    public static bool bMustTrigger { get; set; }

    #endregion

    #region 好友相关

    public virtual void ClearFriendsSkillCD() { }

    #endregion

    #region 战斗车相关
    public static byte m_TreasureNum = 0;
    protected static ProtocolIndex m_LeaveProtocol;

    protected static int m_MaxTeamMemberNum;
    #endregion

    #region Private
    // 以下为 Singleton
    private static BattleManager[] m_Instances = new BattleManager[4];
    private static EVerifier Verifier = EVerifier.Client;

    // 以下为 战斗逻辑处理
    protected EPhaseState phaseState;

    // 以下为 战斗数据
    protected static List<ServerBuildData> m_EnemyGuildBuilds;
    protected static List<ServerBuildData> m_FriendGuildBuilds;
    #endregion
}
