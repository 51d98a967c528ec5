/*
 * Runs one battle stage on the client, from loading through each stage phase to reporting the
 * result to the server. EnterStageDo waits for both the stage data loader and the client scene,
 * then starts the fight simulator and runs ToStagePhase. ToStagePhase and PlayAnimationFinish
 * create roles, and CheckAndDoPhaseFinish decides after each check whether the stage is won, lost,
 * waiting for a revive or moving to another phase. Every role is built through CreateRole from a
 * CreateRoleParas value, and the result becomes a FightUnit in the shared FightSimulator.
 * m_PhaseState gates input, pause and updates, so the fight only advances while it is Running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses can reshape role creation by overriding the virtual GetRoleID, GetAppearance,
/// CalculateAttribute, SetSkills, SetPosAndRot and GetUnit steps, or CreateOnlinePlayers, which is
/// empty here.
/// </summary>
public class BattleManager_ClientVerify : BattleManager
{
    /// <summary>
    /// Setting StageID comes before the wait on its LoadState in EnterStageDo, and Stop sets
    /// StageID back to 0.
    /// </summary>
    protected StageDataLoader m_StageDataLoader;
    /// <summary>
    /// Scratch buffer of three slots for InputExpeditionRecord, filled first with the own team's
    /// hero IDs and then overwritten with the enemy team's.
    /// </summary>
    private ushort[] m_TeamHeroIDs;

    protected FightSimulator m_FightSimulator;

    /// <summary>
    /// The General-rank NPC found by CreateNpcs in the current phase; condition kind 11 reads its
    /// HP, and null counts as satisfied.
    /// </summary>
    private FightUnit m_General;
    /// <summary>
    /// Set by LoadStageFinish only while Loading; EnterStageDo waits on it, and Stop clears it for
    /// the next stage.
    /// </summary>
    private bool m_ClientStageLoadFinish;
    /// <summary>
    /// True only until the first PlayAnimationFinish after entering, which then parks the stage in
    /// Ready instead of starting the fight.
    /// </summary>
    private bool m_bFirstPhase;
    /// <summary>
    /// Set when the player-controlled team is wiped out in a stage whose m_LeaveLimit is set;
    /// ReviveCallack does nothing unless it is true.
    /// </summary>
    protected bool m_bWaitingRevive;
    /// <summary>
    /// Fallback attributes for NPC roles without grow data and for kinds with no attribute rule.
    /// </summary>
    protected BattleAttribute DefaultAttribute;
    /// <summary>
    /// Number of arena roles created so far on each side; it is also the Para1 of the next one, so
    /// arena roles are created strictly in index order; Stop resets both.
    /// </summary>
    private byte NowSelfRoleNum;
    private byte NowEnemyRoleNum;

    /// <summary>
    /// Chooses, per role, where IsValid and SetWarriorData read data from and which branch
    /// GetRoleID, GetAppearance, CalculateAttribute, SetPosAndRot and SetSkills take.
    /// </summary>
    protected enum ECreateRoleKind
    {
        Warrior_Self,
        Warrior_Enemy,
        Warrior_Friend,
        NPC_Stage,
        NPC_Enemy,
        Warrior_Self_Arena,
        Warrior_Enemy_Arena,
        NPC_Enemy_Arena,
        NPC_Self,
        Online,
    }

    /// <summary>
    /// Carried by value through every creation step, so Initial must fill WarriorSave on
    /// CreateRole's own copy before that copy is handed to the later steps; the caller's value
    /// never changes.
    /// </summary>
    protected struct CreateRoleParas
    {
        public ECreateRoleKind Kind    ;
        public UInt16          Para1   ;  // Self: TeamIndex, Enemy: EnemyIndex, Friend: unused, NPC: npc index, Arena: ArenaIndex, NPC_Self: index
        public UInt16          Para2;  // Self: CurStageType, NPC: StageLevel
        public WarriorSaveData WarriorSave;

        /// <summary>
        /// WarriorSave starts empty and is filled only by Initial, and only for the warrior kinds.
        /// </summary>
        public CreateRoleParas(ECreateRoleKind iKind, UInt16 iPara1 = 0, UInt16 iPara2 = 0)
        {
            Kind   = iKind;
            Para1  = iPara1;
            Para2  = iPara2;
            WarriorSave = default(WarriorSaveData);
        }

        /// <summary>
        /// Valid only when all three lookups succeed: the NPC entry exists, its grow table exists,
        /// and that table has a row for the requested level.
        /// </summary>
        private bool NpcDataIsValid(UInt16 iNPCID, UInt16 iNPCLV)
        {
            NpcData _NpcData;
            if (!Singleton<Data>.Inst.npcData.TryGetValue(iNPCID, out _NpcData))
            {
                return false;
            }
            if (!Singleton<Data>.Inst.npcGrowData.ContainsKey(_NpcData.grow))
            {
                return false;
            }
            else if (!Singleton<Data>.Inst.npcGrowData[_NpcData.grow].ContainsKey(iNPCLV))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks index ranges and data existence before SetWarriorData and the later steps index
        /// the same arrays with Para1. Enemy and NPC arrays are bounded by 3, arena arrays by the
        /// arena role counts, NPC_Stage and Online pass unchecked, and any other kind is rejected.
        /// </summary>
        private bool IsValid()
        {
            switch (Kind)
            {
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Self:
                {
                    // An out-of-range team slot makes GetSelfTeamHeroID return 0, and that ID is
                    // looked up like any other.
                    if (!Singleton<Data>.Inst.m_HeroData.ContainsKey(GetSelfTeamHeroID()))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Enemy:
                {
                    if (Para1 >= 3)
                    {
                        return false;
                    }
                    // npcId is narrowed to byte because the hero table is keyed by byte.
                    if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)BattleManager.m_EnemyWarriors[Para1].npcId))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Friend:
                {
                    if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)BattleManager.m_FriendWarrior.npcId))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.NPC_Stage:
                {
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.NPC_Enemy:
                {
                    if (Para1 >= 3)
                    {
                        return false;
                    }
                    if (!NpcDataIsValid(BattleManager.m_EnemyNPCs[Para1].DataID, BattleManager.m_EnemyNPCs[Para1].Level))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Self_Arena:
                {
                    if (Para1 >= BattleManager.ArenaSelfRoleNum)
                    {
                        return false;
                    }
                    Byte _WarriorID = BattleManager.m_ArenaSelfWarriorIDs[Para1];
                    if (!Singleton<Data>.Inst.m_HeroData.ContainsKey(_WarriorID))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Enemy_Arena:
                {
                    if (Para1 >= BattleManager.ArenaEnemyRoleNum)
                    {
                        return false;
                    }
                    if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)BattleManager.m_ArenaEnemyWarriors[Para1].Self.npcId))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.NPC_Enemy_Arena:
                {
                    if (Para1 >= BattleManager.ArenaEnemyRoleNum)
                    {
                        return false;
                    }
                    // Logged before validation, so the IDs of a failing arena NPC still show up in
                    // the log.
                    D.Log("Create NPC_Enemy_Arena DataID: {0}, Level: {1}", BattleManager.m_ArenaEnemyNPCs[Para1].DataID, BattleManager.m_ArenaEnemyNPCs[Para1].Level);
                    if (!NpcDataIsValid(BattleManager.m_ArenaEnemyNPCs[Para1].DataID, BattleManager.m_ArenaEnemyNPCs[Para1].Level))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.NPC_Self:
                {
                    if (Para1 >= 3)
                    {
                        return false;
                    }
                    // Level 60 matches the fixed level that GetAppearance gives NPC_Self roles, so
                    // the grow row checked here is the one later read for its rank.
                    if (!NpcDataIsValid(Consts.RookieNPCID[Para1], 60))
                    {
                        return false;
                    }
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Online:
                {
                    break;
                }
                default:
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false without touching WarriorSave when validation fails; exceptions thrown by
        /// the table lookups reach CreateRole, which catches them.
        /// </summary>
        public bool Initial()
        {
            if (!IsValid())
            {
                return false;
            }
            SetWarriorData();
            return true;
        }

        /// <summary>
        /// NPC, NPC_Stage and Online kinds keep an empty WarriorSave; their stats come from the
        /// appearance and the NPC grow tables instead.
        /// </summary>
        private void SetWarriorData()
        {
            switch (Kind)
            {
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Self:
                {
                    Byte _HeroID = GetSelfTeamHeroID();
                    // Own heroes are copied from the player's warrior list through an index
                    // lookup; enemy and friend data come from the battle manager's static arrays.
                    WarriorSave = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(_HeroID));
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Enemy:
                {
                    WarriorSave = BattleManager.m_EnemyWarriors[Para1];
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Friend:
                {
                    WarriorSave = BattleManager.m_FriendWarrior;
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Self_Arena:
                {
                    Byte _HeroID = BattleManager.m_ArenaSelfWarriorIDs[Para1];
                    WarriorSave = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(_HeroID));
                    break;
                }
                case BattleManager_ClientVerify.ECreateRoleKind.Warrior_Enemy_Arena:
                {
                    WarriorSave = BattleManager.m_ArenaEnemyWarriors[Para1].Self;
                    break;
                }
            }
        }

        /// <summary>
        /// Only slot 0 of the own and enemy warrior kinds leads a team; friends and NPCs never
        /// count as captains.
        /// </summary>
        public bool IsCaptain()
        {
            return ((Kind == ECreateRoleKind.Warrior_Self || Kind == ECreateRoleKind.Warrior_Self_Arena||
                     Kind == ECreateRoleKind.Warrior_Enemy || Kind == ECreateRoleKind.Warrior_Enemy_Arena) &&
                    Para1 == 0);
        }

        /// <summary>
        /// Writes the captain's star-based effects into the shared static arrays by ref; this has
        /// to happen before CalculateAttribute, which passes those arrays into every warrior's
        /// attribute calculation.
        /// </summary>
        public void SetCaptainEffect()
        {
            if (!IsCaptain())
            {
                return;
            }
            if (Kind == ECreateRoleKind.Warrior_Self ||
                Kind == ECreateRoleKind.Warrior_Self_Arena)
            {
                Singleton<Data>.Inst.m_HeroData[(byte)WarriorSave.npcId].GetCaptainEffect(ref BattleManager_ClientVerify.SelfCaptainEffect, WarriorSave.star);
            }
            else
            {
                if (Kind == ECreateRoleKind.Warrior_Enemy ||
                    Kind == ECreateRoleKind.Warrior_Enemy_Arena)
                {
                    Singleton<Data>.Inst.m_HeroData[(byte)WarriorSave.npcId].GetCaptainEffect(ref BattleManager_ClientVerify.EnemyCaptainEffect, WarriorSave.star);
                }
            }
        }

        /// <summary>
        /// Para2 holds the stage type, which picks the team list, and Para1 picks the slot in it.
        /// Example: Para2 14 with Para1 1 reads teamInfo[2].HeroIDAy[1]; an unlisted stage type
        /// uses teamInfo[0]; Para1 3 or more returns 0.
        /// </summary>
        private byte GetSelfTeamHeroID()
        {
            if (Para1 >= 3)
            {
                return 0;
            }
            byte _id = 0;
           switch (Para2)
           {
               case 4:
               _id = (byte)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[1].HeroIDAy[Para1];
               break;
               case 14:
               _id = (byte)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[2].HeroIDAy[Para1];
               break;
               case 17:
               _id = (byte)Singleton<Team>.Inst.GetOtherTeam(EOtherTeamIndex.MatreialActivity)[Para1];
               break;
               case 15:
               _id = (byte)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[3].HeroIDAy[Para1];
               break;
               case 16:
               // Depends on the stage info UI being available; if this lookup throws, CreateRole
               // logs the error and returns an empty role.
               _id = (byte)Singleton<Team>.Inst.GetMasterTeam(UIs.GetUI<UIStageInfo>().GetActivityType())[Para1];
               break;
               default:
               _id = (byte)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[Para1];
               break;
           }
           return _id;   
        }
    }

    /// <summary>
    /// Two static effect slots per side, shared by all instances; SetCaptainEffect fills them when
    /// a captain is created and Stop clears them through ClearCaptainEffects.
    /// </summary>
    static private AttributeEffect[] SelfCaptainEffect = new AttributeEffect[2];
    static private AttributeEffect[] EnemyCaptainEffect = new AttributeEffect[2];

    public BattleManager_ClientVerify()
    {
        m_StageDataLoader = new StageDataLoader();
        m_FightSimulator  = new FightSimulator();

        // Three entries, matching the three team slots that InputExpeditionRecord walks.
        m_TeamHeroIDs = new UInt16[3];
        DefaultAttribute.Initial();
    }

    /// <summary>
    /// Runs as a coroutine; the phase logic itself continues on the separate ToStagePhase coroutine
    /// started at the end.
    /// </summary>
    public override IEnumerator EnterStageDo(UInt16 iStageID)
    {
        // Hands the stage the predicate that decides whether roles accept control.
        Singleton<Stage>.Inst.m_RoleCanControl = RoleCanControl;

        m_PhaseState    = EPhaseState.Loading;
        m_bFirstPhase   = true;
        m_bWaitingRevive = false;
        m_StageDataLoader.StageID = iStageID;

        // Two separate waits, one frame per loop: first for the loader to leave its first-phase
        // loading state, then for LoadStageFinish to report that the client scene is ready.
        while (m_StageDataLoader.LoadState == StageDataLoader.ELoadState.LoadingFirstPhase)
        {
            yield return null;
        }
        while (!m_ClientStageLoadFinish)
        {
            yield return null;
        }
        // Cleared so that the first PlayAnimationFinish takes its initialisation branch.
        m_bPhaseInit = false;

        // The simulator is started and held in its ready state; units only move once ReadyToGo
        // runs.
        m_FightSimulator.Start();
        m_FightSimulator.ToReady();

        string _stageType = ((EStage)m_StageDataLoader.m_NowStageData.m_StageType).ToString();
        string _stageName = Text.Get(m_StageDataLoader.m_NowStageData.m_Name);
        string _stageLevel = m_StageDataLoader.m_NowStageData.m_HardLevel.ToString();
        // Reports the stage start to TalkingData analytics; SendLeaveStage reports the matching
        // completion with the same three strings. The first phase is then started on its own
        // coroutine without waiting for it.
        TalkingData.BeginStage(_stageType, _stageName, _stageLevel);
        // Start
        CoroutineMgr.StartCoroutineEx(ToStagePhase(EStagePhase.Now));
    }

    /// <summary>
    /// Moves into a phase: EStagePhase.Now builds the opening roles, while the Next values ask the
    /// loader for the success or fail branch. Either way it then optionally delays, runs the
    /// stage's ChangePhase, and reaches PlayAnimationFinish.
    /// </summary>
    private IEnumerator ToStagePhase(EStagePhase iPhase)
    {
        if (iPhase == EStagePhase.Next_Success || iPhase == EStagePhase.Next_Fail)
        {
            // A zero branch ID for the requested direction means no following phase, so the stage
            // ends here; otherwise the coroutine waits until the loader has switched phase data.
            if (iPhase == EStagePhase.Next_Success && m_StageDataLoader.m_NowStageLogicData.SuccessBranch == 0 ||
                iPhase == EStagePhase.Next_Fail    && m_StageDataLoader.m_NowStageLogicData.FailBranch == 0)
            {
                LeaveStage(true);
                yield break;
            }
            yield return CoroutineMgr.StartCoroutineEx(m_StageDataLoader.ToStagePhase(iPhase)).coroutine;
        }
        else
        {
            // Player, summoner and enemy roles are built only for the opening phase; stage NPCs
            // are built for every phase in PlayAnimationFinish.
            switch (iPhase)
            {
                case EStagePhase.Now:
                {
                    if (InOnline)
                    {
                        CreateOnlinePlayers();
                        CreateSummoner();
                    }
                    else
                    {
                        CreatePlayer();
                        CreateSummoner();
                        CreateEnemy();
                    }
                    // The damage mode depends only on whether this stage has enemy warriors.
                    DamageCalculate.m_BattleKind = bHaveEnemy ? DamageCalculate.EBattleKind.BK_2C5 : DamageCalculate.EBattleKind.BK_1C5;
                    // Friend help uses are reset to their maximum at the start of each stage.
                    m_FightSimulator.FriendHelpTimes = GetFriendHelpMaxTimes();
                    break;
                }
            }
        }

        // A loading phase or a phase animation adds a two-second DelayEnd pause, with skill
        // cooldowns locked on the battle UI if that UI exists.
        if (m_StageDataLoader.bClientNeedLoadingPhase || m_StageDataLoader.m_NowStageLogicData.Animation != 0)
        {
            m_PhaseState = EPhaseState.DelayEnd;

            UIBattle _UIBattle = UIs.GetUI<UIBattle>();
            if (_UIBattle)
            {
                _UIBattle.m_Skillcdlock = true;
            }
            yield return new WaitForSeconds(2f);
        }

        m_PhaseState = EPhaseState.PlayAnimation;
        // Players are moved to the new start point before the scene changes, so they appear there
        // in the loaded phase.
        if (m_StageDataLoader.bClientNeedLoadingPhase)
        {
            m_FightSimulator.SetPlayerToStartPoint(m_StageDataLoader.m_StartPointPos.vector3, m_StageDataLoader.m_StartPointDir.eulerAngles.y);
            m_FightSimulator.UnitsBeforeChangeSceneDo();
        }
        // Waits for the stage to finish ChangePhase; when the phase has no animation,
        // PlayAnimationFinish is called directly, otherwise the call is left to whatever ends the
        // animation.
        yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangePhase(m_StageDataLoader.m_NowStageLogicData)).coroutine;
        if (m_StageDataLoader.m_NowStageLogicData.Animation == 0)
        {
            PlayAnimationFinish();
        }
    }

    /// <summary>
    /// Ignored outside Loading, so a late load callback cannot change a stage that is already
    /// running.
    /// </summary>
    public override void LoadStageFinish()
    {
        if (m_PhaseState != EPhaseState.Loading)
        {
            return;
        }
        m_ClientStageLoadFinish = true;
    }

    /// <summary>
    /// Called twice per phase in the usual flow: the first call (m_bPhaseInit false) sets up the
    /// phase and creates its NPCs, and a later call (m_bPhaseInit true) starts the fight through
    /// ReadyToGo. Any call outside PlayAnimation is ignored.
    /// </summary>
    public override void PlayAnimationFinish()
    {
        if (m_PhaseState != EPhaseState.PlayAnimation)
        {
            return;
        }
        if (!m_bPhaseInit)
        {
            // Just Check
            if (m_StageDataLoader.bClientNeedLoadingPhase ||
                m_bFirstPhase)
            {
                // The first phase and phases with a loading step stop in Ready and wait for a
                // later ReadyToGo; other phases start at once.
                m_PhaseState = EPhaseState.Ready;
                m_bFirstPhase = false;
            }
            else
            {
                // The simulator's state is cleared only when the phase played an animation.
                ReadyToGo(m_StageDataLoader.m_NowStageLogicData.Animation != 0);
            }

            // When this phase's animation is the last saved sequence, the enemy camp's roles are
            // told to disappear.
            if (m_StageDataLoader.m_NowStageLogicData.Animation != 0 &&
                m_StageDataLoader.m_NowStageLogicData.Animation == SquencerMgr.LastSeqIDSave)
            {
                m_FightSimulator.CampRolesDo(ECampRolesDo.Disappear, ERoleCamp.Enemy);
            }

            // When a General was created, the state goes back to PlayAnimation, after pausing the
            // simulator if it was already Running, so the next PlayAnimationFinish call takes the
            // ReadyToGo branch.
            if (CreateNpcs())
            {
                if (m_PhaseState == EPhaseState.Running)
                {
                    m_FightSimulator.ToReady();
                }
                m_PhaseState = EPhaseState.PlayAnimation;
            }

            // The phase counts as initialised before the first check; a phase whose continue
            // condition already holds, for example requirement kind 0, advances at once.
            m_bPhaseInit = true;
            CheckAndDoPhaseFinish();
        }
        else
        {
            // Second call of the phase: the fight starts with the default state clearing.
            ReadyToGo();
        }
    }

    /// <summary>
    /// Moves the stage to Running only from Ready or PlayAnimation; repeated calls while already
    /// Running do nothing.
    /// </summary>
    public override void ReadyToGo(bool bClearState = true)
    {
        if (m_PhaseState != EPhaseState.Ready &&
            m_PhaseState != EPhaseState.PlayAnimation)
        {
            return;
        }
        m_PhaseState = EPhaseState.Running;
        m_FightSimulator.ReadyToGo(bClearState);
    }

    /// <summary>
    /// Runs only after a phase is initialised. The checks go in a fixed order: a wiped-out player
    /// team first, then the success condition, the fail condition, the continue condition, and
    /// finally the branch choice. A requirement of 0 is skipped for success and fail, because kind
    /// 0 would always be satisfied.
    /// </summary>
    public override void CheckAndDoPhaseFinish()
    {
        if (!m_bPhaseInit)
        {
            return;
        }
        // Player is Dead
        if (m_FightSimulator.GetPlayerControlLifeNum() == 0)
        {
            // When the stage's leave limit is set, the fight is paused and the stage waits for
            // ReviveCallack instead of failing.
            if (m_StageDataLoader.m_NowStageData.m_LeaveLimit)
            {
                m_bWaitingRevive = true;
                m_FightSimulator.ToReady();
            }
            else
            {
                LeaveStage(false);
            }
            return;
        }

        // Live to Win
        if (m_StageDataLoader.m_NowStageLogicData.SucceussRequirement > 0 &&
            CheckConditionSatisfied(m_StageDataLoader.m_NowStageLogicData.SucceussRequirement, 
                            m_StageDataLoader.m_NowStageLogicData.SuccessParameter))
        {
            LeaveStage(true);
            return;
        }

        // Try To Die
        if (m_StageDataLoader.m_NowStageLogicData.FailRequirement > 0 &&
            CheckConditionSatisfied(m_StageDataLoader.m_NowStageLogicData.FailRequirement, 
                            m_StageDataLoader.m_NowStageLogicData.FailParameter))
        {
            LeaveStage(false);
            return;
        }

        // An unmet continue condition keeps the phase running; a later call checks again.
        if (!CheckConditionSatisfied(m_StageDataLoader.m_NowStageLogicData.ContinueRequirement, 
                             m_StageDataLoader.m_NowStageLogicData.ContinueParameter))
        {
            return;
        }

        // Go to Next Level
        m_bPhaseInit = false;
        // Clearing m_bPhaseInit stops further checks from starting a second transition, and
        // ToReady halts the units while the next phase loads.
        m_FightSimulator.ToReady();

        // A branch requirement of 0, or one that is met, takes the success branch; only a nonzero
        // requirement that fails takes the fail branch.
        if (m_StageDataLoader.m_NowStageLogicData.BranchRequirement > 0 &&
            !CheckConditionSatisfied(m_StageDataLoader.m_NowStageLogicData.BranchRequirement, 
                             m_StageDataLoader.m_NowStageLogicData.BranceParameter))
        {
            CoroutineMgr.StartCoroutineEx(ToStagePhase(EStagePhase.Next_Fail));
        }
        else
        {
            CoroutineMgr.StartCoroutineEx(ToStagePhase(EStagePhase.Next_Success));
        }
    }

    /// <summary>
    /// Kind 0 always holds, kind 1 holds when no enemy-camp role is alive, and kind 11 tests the
    /// General's HP; every other kind returns false.
    /// </summary>
    public override bool CheckConditionSatisfied(byte _Kind, UInt16 _Parameter)
    {
        switch (_Kind)
        {
            case 0:
            {
                return true;
            }
            case 1: // AllEnemySoldiersAreDead
            {
                if (m_FightSimulator.GetCampLiveRoleNum(ERoleCamp.Enemy) == 0)
                {
                    return true;
                }
                break;
            }
            case 11: // General's Hp Achieve Parameter%
            {
                // A missing or dead General counts as having dropped below the threshold.
                if (m_General == null || m_General.m_IsDead)
                {
                    return true;
                }

                // The parameter is a percentage. Example: with _Parameter 30, a General at 250 of
                // 1000 HP gives 0.25 < 0.30, so the condition holds.
                if (m_General.m_CurrentHp / (double)m_General.m_MaxHp < _Parameter * 0.01)
                {
                    return true;
                }
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing once the state is NULL. Otherwise it switches to DelayEnd, which blocks input,
    /// pause and Update, and picks one of three exits.
    /// </summary>
    public override void LeaveStage(bool bSuccess)
    {
        if (m_PhaseState == EPhaseState.NULL)
        {
            return;
        }

        m_PhaseState = EPhaseState.DelayEnd;

        // Fake stages stop at once and run their own exit, stage ID 102 runs LeaveFirstPuzzle, and
        // every other stage reports its result to the server through SendLeaveStage.
        if (m_IsInFakeStage)
        {
            Stop();
            CoroutineMgr.StartCoroutineEx(FakeLeaveStage());
        }
		else if(m_StageDataLoader.m_NowStageData.m_ID==102)
		{
			CoroutineMgr.StartCoroutineEx(LeaveFirstPuzzle());
		}
        else
        {
            CoroutineMgr.StartCoroutineEx(SendLeaveStage(bSuccess, m_FightSimulator.UnitsInFight()));
        }
    }
	
	/// <summary>
	/// Stops the battle, waits two seconds, then starts Main.ToCreateRole instead of sending a
	/// leave packet.
	/// </summary>
	public IEnumerator LeaveFirstPuzzle()
	{		
		Stop ();
		yield return new WaitForSeconds(2f);
		CoroutineMgr.StartCoroutineEx (Main.ToCreateRole ());
	}

    /// <summary>
    /// Resets the loader, the simulator, the arena counters, the General and the shared captain
    /// effects before the base class stops; the NULL guard lets it be called more than once.
    /// </summary>
    public override void Stop()
    {
        if (m_PhaseState == EPhaseState.NULL)
        {
            return;
        }

        m_StageDataLoader.StageID = 0;
        m_FightSimulator.End();

        m_ClientStageLoadFinish = false;
        NowSelfRoleNum = 0;
        NowEnemyRoleNum = 0;
        m_General = null;
        ClearCaptainEffects();
        base.Stop();
    }

    /// <summary>
    /// Acts only while a revive is pending. Continuing rebuilds the own team and clears friend
    /// skill cooldowns; declining ends the stage as a failure.
    /// </summary>
    public override void ReviveCallack(bool iContinue)
    {
        if (!m_bWaitingRevive)
        {
            return;
        }
        m_FightSimulator.ReadyToGo(false);
        m_bWaitingRevive = false;
        if (iContinue)
        {
            // Recreates the team members with the same slot-based role IDs at the start point.
            CreatePlayer();
            ClearFriendsSkillCD();
        }
        else
        {
            LeaveStage(false);
        }
    }

    /// <summary>
    /// Builds the leave packet for the stage type, keeps a copy in LeaveStageCommand, sends it, and
    /// then stops the battle.
    /// </summary>
    public IEnumerator SendLeaveStage(bool bSuccess, bool bWaiting)
    {
        // Emptied first so the copy stored at the end holds only this stage's packet.
        BattleManager.LeaveStageCommand.Clear();
        // A successful finish with units still fighting waits one second before reporting.
        if (bSuccess && bWaiting)
        {
            yield return new WaitForSeconds(1f);
        }
        // Packet layout by stage type: 8 sends result; 10 sends event ID and result; 12 sends
        // arena index, result and, for player opponents, a fight record; 17 sends activity ID and
        // result; 15 sends expedition index, result and team HP; 16 sends activity type and
        // result; any other type sends stage ID and result.
        Packet _Packet = Packet.GetTemp();
        switch (m_StageDataLoader.m_NowStageData.m_StageType)
        {
            case 8:
            {
                // Result byte 1 means success and 2 failure here; types 12 and 16 use 0 for
                // failure instead.
                Byte _Result = (bSuccess ? (byte)1 : (byte)2);
                _Packet.Add(_Result);
                NumericalVerify.SendFightVerifyData(_Result, m_StageDataLoader.m_NowStageData.m_ID, 1);
                break;
            }
            case 10:
            {
                _Packet.Add((UInt16)UIWorldRandomEventInfo.m_LatestSelectEvent);
                _Packet.Add((bSuccess ? (byte)1 : (byte)2));
                break;
            }
            case 12:
            {
                _Packet.Add(m_ArenaIndex);
                Byte _Result = (bSuccess ? (byte)1 : (byte)0);   
                _Packet.Add(_Result);
                if (EnemyKind == BattleManager.EEnemyKind.Arena_OtherPlayer)
                {
                    InputFightRecord(_Packet);
                }
                // The verification call uses 1 or 2 whatever the packet byte was, so a 0 in the
                // arena packet becomes 2 here.
                NumericalVerify.SendFightVerifyData(_Result == 1 ? (byte)1 : (byte)2, m_StageDataLoader.m_NowStageData.m_ID, m_ArenaIndex);
                break;
            }
            case 17:
            {
                UInt16 _ActivityID = 0;
                if(UIs.GetUI<UIActivity_Matreial>() != null)
                {
                   // The activity ID stays 0 when the material activity UI is not found.
                   _ActivityID =(UInt16) UIs.GetUI<UIActivity_Matreial>().m_SaveActivityID;                    
                }
                _Packet.Add(_ActivityID);

                Byte _Result = (bSuccess ? (byte)1 : (byte)2);
                _Packet.Add(_Result);
                break;
            }
            case 15:
            {
                _Packet.Add(Singleton<MExpedition_Manager>.Inst.m_InformationData.Index);
                Byte _Result = (bSuccess ? (byte)1 : (byte)2);
                _Packet.Add(_Result);

                InputExpeditionRecord(_Packet);
                break;
            }
            case 16:
            {
                UIStageInfo _StageInfoUI = UIs.GetUI<UIStageInfo>();
                if(_StageInfoUI != null)
                {
                    // The activity type byte is written only when the stage info UI exists, so
                    // without it the packet holds only the result byte.
                    _Packet.Add((byte)_StageInfoUI.GetActivityType());
                }
                Byte _Result = (bSuccess ? (byte)1 : (byte)0);
                _Packet.Add(_Result);
                break;
            }
            default :
            {
               Byte _Result = (bSuccess ? (byte)1 : (byte)2);
               _Packet.Add(m_StageDataLoader.m_NowStageData.m_ID);
               _Packet.Add(_Result);
               break;
            }
        }
        string _stageType = ((EStage)m_StageDataLoader.m_NowStageData.m_StageType).ToString();
        string _stageName = Text.Get(m_StageDataLoader.m_NowStageData.m_Name);
        string _stageLevel = m_StageDataLoader.m_NowStageData.m_HardLevel.ToString();
        TalkingData.CompleteStage(_stageType, _stageName, _stageLevel);
        // The protocol IDs and packet bytes are copied into LeaveStageCommand, alongside the send.
        BattleManager.LeaveStageCommand.mainKind = BattleManager.m_LeaveProtocol.Main;
        BattleManager.LeaveStageCommand.subKind = BattleManager.m_LeaveProtocol.Sub;
        BattleManager.LeaveStageCommand.packet.Add(_Packet.GetData(), 0, _Packet.Length);

        // Stop runs right after sending, so the state is reset before the coroutine's final yield.
        ClientSocket.Send(BattleManager.m_LeaveProtocol.Main, BattleManager.m_LeaveProtocol.Sub, _Packet, true, false);
        Stop();
        yield return true;
    }

    /// <summary>
    /// Writes the own side's count and records, then the enemy side's count and records, then the
    /// arena message string. Each slot uses the simulator's recorded unit when one exists, or a
    /// placeholder from GetUnitRecord.
    /// </summary>
    private void InputFightRecord(Packet iPacket)
    {
        // Called before m_UnitRecords is read, so the record table is filled for this battle.
        m_FightSimulator.RecordLiveUnits();
        iPacket.Add(BattleManager.ArenaSelfRoleNum);
        for (int i = 0; i < BattleManager.ArenaSelfRoleNum; ++i)
        {
            // Own slot i maps to role ID i + PVPRoleIDOffset + 1, and enemy slot i to i +
            // PVPRoleIDOffset + 10; slot 0 therefore gives offset+1 and offset+10.
            UInt32 _RoleID = (UInt32)(i + PVPRoleIDOffset + 1);
            if (m_FightSimulator.m_UnitRecords.ContainsKey(_RoleID))
            {
                iPacket.Add(m_FightSimulator.m_UnitRecords[_RoleID]);
            }
            else
            {
                // A slot without a record is still written, so the record count always equals the
                // role count written just before.
                iPacket.Add(GetUnitRecord(ERoleCamp.Friend, i));
            }
        }

        iPacket.Add(BattleManager.ArenaEnemyRoleNum);
        for (int i = 0; i < BattleManager.ArenaEnemyRoleNum; ++i)
        {
            UInt32 _RoleID = (UInt32)(i + PVPRoleIDOffset + 9 + 1);
            if (m_FightSimulator.m_UnitRecords.ContainsKey(_RoleID))
            {
                iPacket.Add(m_FightSimulator.m_UnitRecords[_RoleID]);
            }
            else
            {
                iPacket.Add(GetUnitRecord(ERoleCamp.Enemy, i));
            }
        }
        iPacket.Add(Singleton<CArenaData>.Inst.m_StrArenaMsg(true));
    }

    /// <summary>
    /// Placeholder record with zero damage and 1 of 1 HP; own slots get hero ID, star and level
    /// from the player's warriors, enemy slots only when the opponent is another player, otherwise
    /// those stay at their defaults.
    /// </summary>
    private UnitRecord GetUnitRecord(ERoleCamp iCamp, int iIndex)
    {
        UnitRecord _UnitRecord = new UnitRecord();
        _UnitRecord.Damage = 0;
        _UnitRecord.NowHP = 1;
        _UnitRecord.MaxHP = 1;

        switch (iCamp)
        {
            case ERoleCamp.Friend:
            {
                if (iIndex >= BattleManager.ArenaSelfRoleNum)
                {
                    break;
                }
                var _HeroSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(BattleManager.m_ArenaSelfWarriorIDs[iIndex]));
                _UnitRecord.DataID = _HeroSaveData.npcId;
                _UnitRecord.Rank = _HeroSaveData.star;
                _UnitRecord.Level = (Byte)_HeroSaveData.level;
            }
                break;
            case ERoleCamp.Enemy:
            {
                if (iIndex >= BattleManager.ArenaEnemyRoleNum ||
                    BattleManager.EnemyKind != EEnemyKind.Arena_OtherPlayer)
                {
                    break;
                }
                _UnitRecord.DataID = BattleManager.m_ArenaEnemyWarriors[iIndex].Self.npcId;
                _UnitRecord.Rank = BattleManager.m_ArenaEnemyWarriors[iIndex].Self.star;
                _UnitRecord.Level = (Byte)BattleManager.m_ArenaEnemyWarriors[iIndex].Self.level;
            }
                break;
        }
        return _UnitRecord;
    }

    /// <summary>
    /// Writes the own team and then the enemy team: for each side, the count of nonzero hero IDs,
    /// then hero ID and current HP for each filled slot. Example: slots [5, 0, 7] give count 2,
    /// then hero 5 with unit 1's HP and hero 7 with unit 3's HP.
    /// </summary>
    private void InputExpeditionRecord(Packet iPacket)
    {
        byte _nowTeamNum = 0;
        for (int i = 0; i < 3; ++i)
        {
            // Team list 3 is the one GetSelfTeamHeroID uses for stage type 15, the same type that
            // calls this method.
            m_TeamHeroIDs[i] = (UInt16)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[3].HeroIDAy[i];
            if (m_TeamHeroIDs[i] > 0)
            {
                _nowTeamNum++;
            }
        }

        iPacket.Add(_nowTeamNum);
        for (int i = 0; i < 3; ++i)
        {
            if (m_TeamHeroIDs[i] == 0)
            {
                continue;
            }
            iPacket.Add(m_TeamHeroIDs[i]);
            // Own unit IDs follow the slot index, not the filled count, matching the Para1 + 1
            // role IDs that GetRoleID gives Warrior_Self.
            FightUnit _FightUnit = m_FightSimulator.GetFightUnit((UInt32)(i + 1));
            if (_FightUnit != null)
            {
                iPacket.Add((UInt32)_FightUnit.m_CurrentHp);
            }
            else
            {
                // A slot with no unit, such as a hero never spawned because its HP was 0, is
                // reported with 0 HP.
                iPacket.Add((UInt32)0);
            }
        }

        _nowTeamNum = 0;
        for (int i = 0; i < 3; ++i)
        {
            m_TeamHeroIDs[i] = (UInt16)BattleManager.m_EnemyWarriors[i].npcId;
            if (m_TeamHeroIDs[i] > 0)
            {
                _nowTeamNum++;
            }
        }

        iPacket.Add(_nowTeamNum);
        for (int i = 0; i < 3; ++i)
        {
            if (m_TeamHeroIDs[i] == 0)
            {
                continue;
            }
            iPacket.Add(m_TeamHeroIDs[i]);
            FightUnit _FightUnit = m_FightSimulator.GetFightUnit((UInt32)(i + PVPRoleIDOffset + 9 + 1));
            if (_FightUnit != null)
            {
                iPacket.Add((UInt32)_FightUnit.m_CurrentHp);
            }
            else
            {
                iPacket.Add((UInt32)0);
            }
        }
    }

    #region Create

    /// <summary>
    /// Own team slots get 1 to 3, the friend 4, own arena slots 1001 and up, and all enemy kinds
    /// 1010 and up; for example enemy Para1 2 gives 1012. NPC_Stage and Online take a free ID from
    /// the stage.
    /// </summary>
    protected virtual uint GetRoleID(CreateRoleParas iParas)
    {
        switch (iParas.Kind)
        {
            case ECreateRoleKind.Warrior_Self:
            case ECreateRoleKind.NPC_Self:
                return iParas.Para1 + 1u;
            case ECreateRoleKind.Warrior_Friend:
                return 4;
            default:
                return Singleton<Stage>.Inst.GetFreeRoleId();
            case ECreateRoleKind.Warrior_Self_Arena:
                return iParas.Para1 + 1000u + 1u;
            case ECreateRoleKind.Warrior_Enemy:
            case ECreateRoleKind.NPC_Enemy:
            case ECreateRoleKind.Warrior_Enemy_Arena:
            case ECreateRoleKind.NPC_Enemy_Arena:
                return iParas.Para1 + 1000u + 9u + 1u;
        }
    }

    /// <summary>
    /// Builds the visual and identity data per kind; warrior kinds copy star and level from
    /// WarriorSave, NPC kinds use the NPC tables, and an unknown kind gets an empty appearance.
    /// </summary>
    protected virtual Appearance GetAppearance(CreateRoleParas iParas)
    {
        Appearance _Appearance;
        switch (iParas.Kind)
        {
            case ECreateRoleKind.Warrior_Self:
            case ECreateRoleKind.Warrior_Self_Arena:
            {
                _Appearance = new Appearance(GetRoleID(iParas), EModelKind.Hero, iParas.WarriorSave.npcId);
                _Appearance.star = iParas.WarriorSave.star;
                _Appearance.level = iParas.WarriorSave.level;
                _Appearance.force = (int)EForce.Self;
            }
            break;
            case ECreateRoleKind.Warrior_Enemy:
            case ECreateRoleKind.Warrior_Enemy_Arena:
            {
                _Appearance = new Appearance(GetRoleID(iParas), EModelKind.Hero, iParas.WarriorSave.npcId);
                _Appearance.star = iParas.WarriorSave.star;
                _Appearance.level = iParas.WarriorSave.level;
                _Appearance.force = (int)EForce.Enemy;
            }
            break;
            case ECreateRoleKind.Warrior_Friend:
            {
                _Appearance = new Appearance(GetRoleID(iParas), EModelKind.Hero, (byte)iParas.WarriorSave.npcId);
                _Appearance.name = Singleton<F_TEAMData>.Inst.m_SelectPlayerName;
                _Appearance.star = iParas.WarriorSave.star;
                _Appearance.level = iParas.WarriorSave.level;
                _Appearance.force = (int)EForce.Self;
                _Appearance.TitleStrIndex = 31153;
            }
            break;
            case ECreateRoleKind.NPC_Stage:
            {
                _Appearance = new Appearance(GetRoleID(iParas), (ushort)m_StageDataLoader.m_Npcs[iParas.Para1].parameter);
                // Stage NPCs keep the constructor's level and add the stage level passed in Para2.
                _Appearance.level += iParas.Para2;
            }      
            break;
            case ECreateRoleKind.NPC_Enemy:
            {
                _Appearance = new Appearance(GetRoleID(iParas), EModelKind.Npc, m_EnemyNPCs[iParas.Para1].DataID);
                _Appearance.level = m_EnemyNPCs[iParas.Para1].Level;
                _Appearance.force = (int)EForce.Enemy;
            }
            break;
            case ECreateRoleKind.NPC_Enemy_Arena:
            {
                _Appearance = new Appearance(GetRoleID(iParas), EModelKind.Npc, m_ArenaEnemyNPCs[iParas.Para1].DataID);
                _Appearance.level = m_ArenaEnemyNPCs[iParas.Para1].Level;
                _Appearance.force = (int)EForce.Enemy;
            }
            break;
            case ECreateRoleKind.NPC_Self:
            {
                _Appearance = new Appearance(GetRoleID(iParas), EModelKind.Npc, Consts.RookieNPCID[iParas.Para1]);
                // NPC_Self is fixed at level 60, and its star is read from the grow row for that
                // level, which NpcDataIsValid checked earlier.
                _Appearance.level = 60;
                _Appearance.force = (int)EForce.Self;
                _Appearance.star = (byte)Singleton<Data>.Inst.npcGrowData[_Appearance.GrowID][_Appearance.level].Rank;
            }
            break;
            default :
            {
                _Appearance = new Appearance();
            }
            break;
        }
        return _Appearance;
    }

    /// <summary>
    /// Warrior kinds combine WarriorSave with equipment, relations, captain effects, stage data and
    /// guild buildings as each source provides; own warriors pass only captain effects and stage
    /// data. NPC kinds use their grow row, and anything else falls back to DefaultAttribute.
    /// </summary>
    protected virtual void CalculateAttribute(RoleBattleData iRole, CreateRoleParas iParas)
    {
        switch (iParas.Kind)
        {
            case ECreateRoleKind.Warrior_Self:
            case ECreateRoleKind.Warrior_Self_Arena:
            {
                iRole.m_Attr.CalcBattleAttribute(ref iParas.WarriorSave, 
                                                 BattleManager_ClientVerify.SelfCaptainEffect,
                                                 m_StageDataLoader.m_NowStageData);
            }
            break;
            case ECreateRoleKind.Warrior_Enemy:
            {
                iRole.m_Attr.CalcBattleAttribute(ref iParas.WarriorSave,
                                                 ref BattleManager.m_EnemyWarriorsBag[(int)iParas.Para1],
                                                 m_EnemyWarriorsRelation[(int)iParas.Para1],
                                                 BattleManager_ClientVerify.EnemyCaptainEffect,
                                                 m_StageDataLoader.m_NowStageData,
                                                 m_EnemyGuildBuilds);
            }
            break;
            case ECreateRoleKind.Warrior_Enemy_Arena:
            {
                iRole.m_Attr.CalcBattleAttribute(ref iParas.WarriorSave,
                                                 ref BattleManager.m_ArenaEnemyWarriors[iParas.Para1].Equips,
                                                  BattleManager.m_ArenaEnemyWarriors[iParas.Para1].Relation,
                                                  BattleManager_ClientVerify.EnemyCaptainEffect,
                                                 m_StageDataLoader.m_NowStageData,
                                                 m_EnemyGuildBuilds);
            }
            break;
            case ECreateRoleKind.Warrior_Friend:
            {
                iRole.m_Attr.CalcBattleAttribute(ref iParas.WarriorSave, 
                                                 ref BattleManager.m_FriendWarriorBag, 
												 null, 
                                                 BattleManager_ClientVerify.SelfCaptainEffect, 
                                                 m_StageDataLoader.m_NowStageData,
                                                 m_FriendGuildBuilds);
            }
            break;
            case ECreateRoleKind.NPC_Stage:
            case ECreateRoleKind.NPC_Enemy:
            case ECreateRoleKind.NPC_Enemy_Arena:
            case ECreateRoleKind.NPC_Self:
            {
                // NPC roles without an appearance, or without a grow row for their GrowID and
                // level, fall back to the default attributes instead of failing.
                if (iRole.m_Appearance == null)
                {
                    iRole.m_Attr = this.DefaultAttribute;
                    break;
                }
                if (!Singleton<Data>.Inst.npcGrowData.ContainsKey(iRole.m_Appearance.GrowID) ||
                    !Singleton<Data>.Inst.npcGrowData[iRole.m_Appearance.GrowID].ContainsKey(iRole.m_Appearance.level))
                {
                    iRole.m_Attr = this.DefaultAttribute;
                    break;
                }
                NpcGrowData _NpcGrowData = Singleton<Data>.Inst.npcGrowData[iRole.m_Appearance.GrowID][iRole.m_Appearance.level];
                iRole.m_Attr.CalcBattleAttribute(_NpcGrowData);
            }
            break;
            default :
            {
                iRole.m_Attr = this.DefaultAttribute;
            }
            break;
        }
    }

    /// <summary>
    /// Warriors take skills from their save data, and only Warrior_Self gets true as the second
    /// argument; NPCs use their appearance's skills, and other kinds get an empty list.
    /// </summary>
    protected virtual void SetSkills(RoleBattleData iRole, CreateRoleParas iParas)
    {
        switch (iParas.Kind)
        {
            case ECreateRoleKind.Warrior_Self:
            case ECreateRoleKind.Warrior_Enemy:
            case ECreateRoleKind.Warrior_Friend:
            case ECreateRoleKind.Warrior_Self_Arena:
            case ECreateRoleKind.Warrior_Enemy_Arena:
            {
                iRole.m_Skills = iRole.m_Appearance.GetBattleSkills(iParas.WarriorSave, iParas.Kind == ECreateRoleKind.Warrior_Self);
            }
            break;
            case ECreateRoleKind.NPC_Stage:
            case ECreateRoleKind.NPC_Enemy:
            case ECreateRoleKind.NPC_Enemy_Arena:
            case ECreateRoleKind.NPC_Self:
            {
                iRole.m_Skills = iRole.m_Appearance.GetBattleSkills();
            }
            break;
            default :
            {
                iRole.m_Skills = new List<SkillSaveData>();
            } 
            break;
        }
    }

    /// <summary>
    /// Own and enemy kinds stand in formation at their start or enemy point, indexed by Para1;
    /// stage NPCs use their own placement; kinds not listed keep the default position and rotation.
    /// </summary>
    protected virtual void SetPosAndRot(RoleBattleData iRole, CreateRoleParas iParas)
    {
        switch (iParas.Kind)
        {
            case ECreateRoleKind.Warrior_Self:
            case ECreateRoleKind.NPC_Self:
            {
                iRole.m_Position = AIManager.GetPosition(m_StageDataLoader.m_StartPointPos.vector3, m_StageDataLoader.m_StartPointDir.eulerAngles.y, iParas.Para1);
                iRole.m_Rotation = m_StageDataLoader.m_StartPointDir;
            }
            break;
            case ECreateRoleKind.Warrior_Enemy:
            case ECreateRoleKind.NPC_Enemy:
            {
                iRole.m_Position = AIManager.GetPosition(m_StageDataLoader.m_EnemyPointPos.vector3, m_StageDataLoader.m_EnemyPointDir.eulerAngles.y, iParas.Para1);
                iRole.m_Rotation = m_StageDataLoader.m_EnemyPointDir;
            }
            break;
            case ECreateRoleKind.Warrior_Friend:
            {
                Vector3 _PlayerPos = Singleton<Stage>.Inst.player.localPosition;
                // The friend is placed at a standable spot between the player and a point five
                // units forward, using its own radius.
                iRole.m_Position = Singleton<Stage>.Inst.GetPosOfOnesCanStand(_PlayerPos, iRole.m_Appearance.radius, _PlayerPos + Vector3.forward * 5, true);
                iRole.m_Rotation = m_StageDataLoader.m_StartPointDir;
            }
            break;
            case ECreateRoleKind.NPC_Stage:
            {
                iRole.m_Position = m_StageDataLoader.m_Npcs[iParas.Para1].position.vector3;
                iRole.m_Rotation = m_StageDataLoader.m_Npcs[iParas.Para1].rotation;
            }
            break;
            case ECreateRoleKind.Warrior_Self_Arena:
            {
                // Arena slots of 3 or more reuse formation slot 0, since the formation here takes
                // indexes 0 to 2.
                iRole.m_Position = AIManager.GetPosition(m_StageDataLoader.m_StartPointPos.vector3, m_StageDataLoader.m_StartPointDir.eulerAngles.y, iParas.Para1 >= 3 ? 0 : iParas.Para1);
                iRole.m_Rotation = m_StageDataLoader.m_StartPointDir;
            }
            break;
            case ECreateRoleKind.Warrior_Enemy_Arena:
            case ECreateRoleKind.NPC_Enemy_Arena:
            {
                iRole.m_Position = AIManager.GetPosition(m_StageDataLoader.m_EnemyPointPos.vector3, m_StageDataLoader.m_EnemyPointDir.eulerAngles.y, iParas.Para1 >= 3 ? 0 : iParas.Para1);
                iRole.m_Rotation = m_StageDataLoader.m_EnemyPointDir;
            }
            break;
        }
    }

    /// <summary>
    /// Any validation failure or exception returns an empty RoleBattleData, which never appears on
    /// stage or joins the simulator.
    /// </summary>
    protected RoleBattleData CreateRole(CreateRoleParas iCreateRoleParas)
    {
        try
        {
            if (!iCreateRoleParas.Initial())
            {
                return new RoleBattleData();
            }
        }
        catch (Exception e)
        {
            D.LogError("CreateRole({0}, {1}, {2}) Error: {3}", iCreateRoleParas.Kind, iCreateRoleParas.Para1, iCreateRoleParas.Para2, e.ToString());
            return new RoleBattleData();
        }

        RoleBattleData _Role = new RoleBattleData();

        // Captain effects have to be set before CalculateAttribute, because every warrior on that
        // side reads the shared arrays.
        if (iCreateRoleParas.IsCaptain())
        {
            iCreateRoleParas.SetCaptainEffect();
        }
        // The appearance comes before attributes, positioning and skills: NPC attributes read its
        // GrowID and level, the friend's position uses its radius, and skills come from it.
        _Role.m_Appearance = GetAppearance(iCreateRoleParas);

        CalculateAttribute(_Role, iCreateRoleParas);

        SetPosAndRot(_Role, iCreateRoleParas);

        SetSkills(_Role, iCreateRoleParas);
        // Own-force roles are tied to the local role ID, except own arena warriors.
        if (iCreateRoleParas.Kind != ECreateRoleKind.Warrior_Self_Arena &&
            _Role.m_Appearance.force == (int)EForce.Self)
        {
            _Role.m_Appearance.ownerId = Singleton<Role>.Inst.roleId;
        }

        // AdvAttrs[0] is used as max HP, and the role starts at full health.
        _Role.m_Appearance.maxHp = _Role.m_Attr.AdvAttrs[0];
        _Role.m_Appearance.currentHp = _Role.m_Appearance.maxHp;

        // Expeditions may replace the HP carried over from earlier fights.
        if (BattleManager.InExpedition)
        {
            BattleManager.SetExpeditionRoleHP(_Role.m_Appearance);
        }

        // A role with no HP left is returned but neither appears on stage nor joins the fight, so
        // later lookups by its ID find no unit.
        if (_Role.m_Appearance.currentHp > 0)
        {
            Singleton<Stage>.Inst.RoleAppear(_Role);
            m_FightSimulator.AddFightUnit(GetUnit(_Role));
        }
        return _Role;
    }

    /// <summary>
    /// Resets both sides' shared captain slots so one stage's captains do not affect the next.
    /// </summary>
    protected virtual void ClearCaptainEffects()
    {
        for (int i = 0; i < SelfCaptainEffect.Length; ++i)
        {
            SelfCaptainEffect[i] = default(AttributeEffect);
        }
        for (int i = 0; i < EnemyCaptainEffect.Length; ++i)
        {
            EnemyCaptainEffect[i] = default(AttributeEffect);
        }
    }

    /// <summary>
    /// Factory for simulator units, overridable by subclasses.
    /// </summary>
    protected virtual FightUnit GetUnit(RoleBattleData iRole)
    {
        return new FightUnit(iRole, m_FightSimulator);
    }

    /// <summary>
    /// Runs m_MaxTeamMemberNum times: stage 102 uses NPC_Self roles, arena stages add one arena
    /// player per pass until the arena count is reached, and every other stage creates team slots
    /// with the stage type as Para2.
    /// </summary>
    void CreatePlayer()
    {
        for (int i = 0; i < m_MaxTeamMemberNum; ++i)
        {
            if (m_StageDataLoader.m_NowStageData.m_ID == 102)
            {
                CreateRole(new CreateRoleParas(ECreateRoleKind.NPC_Self, (ushort)i));
            }
            else if (InArena)
            {
                CreateArenaPlayer();
            }
            else
            {
                CreateRole(new CreateRoleParas(ECreateRoleKind.Warrior_Self, (ushort)i, m_StageDataLoader.m_NowStageData.m_StageType));
            }
        }
    }

    /// <summary>
    /// Creates the next own arena role in index order and stops at ArenaSelfRoleNum, so extra calls
    /// from CreatePlayer or CreateArenaRole do nothing.
    /// </summary>
    void CreateArenaPlayer()
    {
        if (NowSelfRoleNum >= ArenaSelfRoleNum)
        {
            return;
        }
        CreateRoleParas _Paras = new CreateRoleParas(ECreateRoleKind.Warrior_Self_Arena, NowSelfRoleNum);
        CreateRole(_Paras);
        NowSelfRoleNum++;
        // The begin status is added after creation because it looks up the unit by role ID; a role
        // that failed or had no HP gets none.
        AddArenaSpecStatus(_Paras);
    }



    /// <summary>
    /// Creates every NPC of the current phase at the stage level, records the General, and gives
    /// the treasure count to one enemy NPC. Returns whether a General exists.
    /// </summary>
    bool CreateNpcs()
    {
        UInt16 _NpcLevel = m_StageDataLoader.m_NowStageData.m_StageLevel;
        m_General = null;
        RoleBattleData _Role;
        // Only in the last fight phase does the threshold start at None, so the highest-ranked
        // enemy NPC there gets the treasures; other phases start at MAX.
        ENpcRank _MaxRank = m_StageDataLoader.IsNowLastFightPhase() ? ENpcRank.None : ENpcRank.MAX;
        UInt32 _ToShow = 0;
        for (int i = 0; i < m_StageDataLoader.m_Npcs.Count; ++i)
        {
            _Role = CreateRole(new CreateRoleParas(ECreateRoleKind.NPC_Stage, (ushort)i, _NpcLevel));
            if (_Role.m_Appearance.NpcRank == ENpcRank.General)
            {
                // With more than one General, the last one created is kept; a General with no HP
                // has no unit, so this stays null.
                m_General = m_FightSimulator.GetFightUnit(_Role.ID);
            }
            // The comparison is strict, so among enemies of equal rank the first one created keeps
            // the treasures.
            if (_Role.m_Appearance.NpcRank > _MaxRank &&
                _Role.m_Appearance.force == (int)EForce.Enemy)
            {
                _ToShow = _Role.ID;
                _MaxRank = _Role.m_Appearance.NpcRank;
            }
        }
        // _ToShow stays 0 when no NPC qualified, and the key check then skips the assignment.
        if (Singleton<Stage>.Inst.roles.ContainsKey(_ToShow))
        {
            Singleton<Stage>.Inst.roles[_ToShow].TreasuresNum = BattleManager.m_TreasureNum;
        }
        return m_General != null;
    }

    /// <summary>
    /// Three passes: arena stages add the next arena enemy each time, other stages create enemy
    /// warriors or NPCs by EnemyKind, and other enemy kinds create nothing.
    /// </summary>
    void CreateEnemy()
    {
        if (!bHaveEnemy)
        {
            return;
        }
        for (int i = 0; i < 3; ++i)
        {
            if (InArena)
            {
                CreateArenaEnemy();
                continue;
            }
            switch (EnemyKind)
            {
                case EEnemyKind.OtherPlayer :
                {
                    CreateRole(new CreateRoleParas(ECreateRoleKind.Warrior_Enemy, (ushort)i));
                }
                break;
                case EEnemyKind.NPC :
                {
                    CreateRole(new CreateRoleParas(ECreateRoleKind.NPC_Enemy, (ushort)i));
                }
                break;
            }
        }
    }

    /// <summary>
    /// Like CreateArenaPlayer, but an enemy kind other than the two arena kinds returns without
    /// counting a role.
    /// </summary>
    void CreateArenaEnemy()
    {
        if (NowEnemyRoleNum >= ArenaEnemyRoleNum)
        {
            return;
        }
        CreateRoleParas _Paras;
        switch (EnemyKind)
        {
            case EEnemyKind.Arena_OtherPlayer:
            {
                _Paras = new CreateRoleParas(ECreateRoleKind.Warrior_Enemy_Arena, NowEnemyRoleNum);
                CreateRole(_Paras);
            }
                break;
            case EEnemyKind.Arena_NPC:
            {
                _Paras = new CreateRoleParas(ECreateRoleKind.NPC_Enemy_Arena, NowEnemyRoleNum);
                CreateRole(_Paras);
            }
                break;
            default:
                return;
        }
        NowEnemyRoleNum ++;
        AddArenaSpecStatus(_Paras);
    }

    /// <summary>
    /// Outside arena stages this does nothing; the force byte picks which side gets its next arena
    /// role.
    /// </summary>
    public override void CreateArenaRole(Byte iForce)
    {
        if (!InArena)
        {
            return;
        }
        switch ((ERoleCamp)iForce)
        {
            case ERoleCamp.Friend:
            {
                CreateArenaPlayer();
                break;
            }
            case ERoleCamp.Enemy:
            {
                CreateArenaEnemy();
                break;
            }
        }
    }

    /// <summary>
    /// Recomputes the role ID from the same parameters CreateRole used, finds the unit, and gives
    /// it begin status 175 only if the unit exists.
    /// </summary>
    private void AddArenaSpecStatus(CreateRoleParas iParas)
    {
        uint _RoleID = GetRoleID(iParas);
        FightUnit _FightUnit = m_FightSimulator.GetFightUnit(_RoleID);
        if (_FightUnit != null)
        {
            _FightUnit.AddBeginStatus(175);
        }
    }

    /// <summary>
    /// The friend always uses role ID 4, and the simulator is told which unit it is.
    /// </summary>
    public override void CreateFriend()
    {
        if (!bHaveFriend)
        {
            return;
        }
        RoleBattleData _Role = CreateRole(new CreateRoleParas(ECreateRoleKind.Warrior_Friend, 0, 0));
        m_FightSimulator.FriendRoleID = _Role.ID;
    }

    /// <summary>
    /// The first call builds a placeholder summoner with 1 HP that is not placed on stage; later
    /// calls reuse it, refreshing skills, clearing cooldowns and setting its state to ChangeScene.
    /// </summary>
    void CreateSummoner()
    {
        if (m_FightSimulator.Summoner == null)
        {
            RoleBattleData _Summoner = new RoleBattleData();
            _Summoner.m_Appearance = new Appearance();
            _Summoner.m_Appearance.force = (int)EForce.Self;
            _Summoner.m_Appearance.maxHp = 1;
            _Summoner.m_Appearance.currentHp = _Summoner.m_Appearance.maxHp;

            _Summoner.m_Skills = GetSummonerSkills();
            _Summoner.m_Attr.Initial();

            m_FightSimulator.Summoner = GetUnit(_Summoner);
        }
        else
        {
            m_FightSimulator.Summoner.SetSkills(GetSummonerSkills());
            m_FightSimulator.Summoner.ClearCD();
            m_FightSimulator.Summoner.SetRoleState(ERoleState.ChangeScene);
        }
        m_FightSimulator.SummerSkillCDSecs = GetSummerSkillCDSecs();
    }

    #endregion
    #region FightSimulator

    /// <summary>
    /// Actions are accepted only while running and after the phase is initialised; everything else
    /// is dropped.
    /// </summary>
    public override void InputRoleAction(RoleAction iAction)
    {
        if (m_PhaseState != EPhaseState.Running ||
            !m_bPhaseInit)
        {
            return;
        }
        m_FightSimulator.InputRoleAction(iAction);
    }

    /// <summary>
    /// Pausing and unpausing act only while Running, so they set the global pause state and the
    /// simulator together.
    /// </summary>
    public override void Pause()
    {
        if (m_PhaseState != EPhaseState.Running)
        {
            return;
        }
        Main.SetGamePauseState(true);
        m_FightSimulator.Pause();
    }

    public override void UnPause()
    {
        if (m_PhaseState != EPhaseState.Running)
        {
            return;
        }
        Main.SetGamePauseState(false);
        m_FightSimulator.UnPause();
    }

    /// <summary>
    /// Each of three active slots holds a 1-based scroll key; an empty key or a level of 0 adds no
    /// skill.
    /// </summary>
    List<SkillSaveData> GetSummonerSkills()
    {
        List<SkillSaveData> _skills = new List<SkillSaveData>();
        for (int i = 0; i < 3; ++i)
        {
            int _key = Singleton<Role>.Inst.m_MysteryScrollActive[i];
            if (_key <= 0)
            {
                continue;
            }
            if (Singleton<Role>.Inst.m_MysteryScrollLevel[_key - 1] <= 0)
            {
                continue;
            }
            // The skill ID counts back from the series' final entry by the missing levels: level 4
            // gives the final ID, level 2 gives the final ID minus 2.
            int _entryID = Consts.MysteryScroll_Series_Final[_key - 1] - (4 - Singleton<Role>.Inst.m_MysteryScrollLevel[_key - 1]);
            _skills.Add(new SkillSaveData((ushort)_entryID, 1));
        }
        return _skills;
    }

    /// <summary>
    /// Starts from a 30-second cooldown and lowers it by the effect of a collection goal that the
    /// warrior count reaches.
    /// </summary>
    int GetSummerSkillCDSecs()
    {
        int _cdSecs = 30;
        // Goal and effect tables that are empty or of different lengths leave the 30-second
        // default.
        if (Consts.MysteryScroll_CollectGoal.Length == 0 ||
            Consts.MysteryScroll_CollectGoal.Length != Consts.MysteryScroll_CollectEffectSecond.Length)
        {
            return _cdSecs;
        }
        // Scans from the last goal down and uses the first one reached. Example: goals [5, 10, 20]
        // with effects [3, 6, 10] and 12 warriors skip 20, reach 10, and give 30 - 6 = 24.
        for (int i = Consts.MysteryScroll_CollectGoal.Length - 1; i >= 0; --i)
        {
            if (Singleton<Warrior>.Inst.warriors.Count >= Consts.MysteryScroll_CollectGoal[i])
            {
                _cdSecs = 30 - Consts.MysteryScroll_CollectEffectSecond[i];
                break;
            }
        }
        // The cooldown never drops below one second.
        _cdSecs = Mathf.Max(_cdSecs, 1);
        return _cdSecs;
    }

    #endregion

    /// <summary>
    /// The simulator advances only while Running, so loading, animations, delays and revive waits
    /// freeze the fight.
    /// </summary>
    public override void Update()
    {
        if (m_PhaseState != EPhaseState.Running)
        {
            return;
        }
        m_FightSimulator.Update();
    }

    /// <summary>
    /// Online stages call this instead of creating players and enemies; here it creates nothing.
    /// </summary>
    protected virtual void CreateOnlinePlayers()
    {
    }

    public override void ClearFriendsSkillCD()
    {
        m_FightSimulator.ClearFriendsSkillCD();
    }
}
