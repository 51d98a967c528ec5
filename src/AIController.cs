/*
 * Drives one battle role each frame: picks what it does next from a table of AI behaviors, from
 * manual player commands, or from fallbacks like following its owner. UpdateAI runs at most every
 * 0.2 seconds and checks, in order, stage state, manual commands, leash distances, the command
 * already running, and then each behavior in table order. The first one whose conditions pass and
 * whose action starts wins. Skill use goes through CanUseSkill, FindSkillTarget and
 * TryToMoveForAttack, and NowAICommand carries a multi-frame action (chase, fall back, cover)
 * across ticks until it finishes or times out. Per-skill cooldowns, the global cooldown and
 * behavior cooldown groups are kept here as absolute times, so TimeDelay can shift them.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// AI逻辑初版，大量使用无需反复查阅的中间变量增加代码可读性
/// 逻辑上能处理的事情尽量早处理，减少if-else
/// </summary>
public class AIController : MonoBehaviourEx
{
    #region 成员变量

    /// <summary>
    /// Every method dereferences this without a null check, so it must be assigned before Update
    /// runs.
    /// </summary>
    public RoleController self; // the role operated by this AI
    /// <summary>
    /// Can be null; UpdateOwner sets it from ownerId, and MoveToOwner returns early when it is
    /// null.
    /// </summary>
    public RoleController owner; // the target to follow
    /// <summary>
    /// Created on the first SetSkillCD call; GetSkillCD returns null until then, and CanUseSkill
    /// treats null as "no cooldown".
    /// </summary>
    private Dictionary<ushort, CastDelay> skillCD; // CD time cached locally for each skill
    /// <summary>
    /// Replaced by SetGCD. Normal attacks ignore it in CanUseSkill, and all other skills are
    /// blocked until it completes.
    /// </summary>
    private CastDelay GCD; // after cast any skill, need waitting for a very little time
    public bool isTransformed = false; // 技能是否被变身替换
    /// <summary>
    /// Indexed by hot key number minus one in UseHotKey, because hot key 0 always means the first
    /// entry of self.skills.
    /// </summary>
    public ushort[] settingSkills; // 玩家手工设置的技能槽对应的技能ID
    /// <summary>
    /// Pending manual command, read every AI tick by ExecuteManualCommand and reset to None once
    /// carried out.
    /// </summary>
    private ECommandType m_CommandType = ECommandType.None;
    private ushort m_SkillID = 0;
    /// <summary>
    /// Turned off by the auto setter or Clear, and turned back on by ResetAIData whenever the AI
    /// table changes; when false, UpdateAI stops right after its stage checks.
    /// </summary>
    private bool m_ExtraCtrl_Auto = true;
    private EBattle_Auto m_AutoBattle = EBattle_Auto.AtkAndSkill;
    private Vector3 m_MoveTarget = Vector3.zero;
    /// <summary>
    /// Looked up lazily the first time ExecuteManualCommand runs for a player-controlled role.
    /// </summary>
    private UIBattle _BattleUI;

    #endregion

    /// <summary>
    /// The AI action that is still in progress across ticks: which behavior started it, which role
    /// it chases, when it gives up, and where it is walking.
    /// </summary>
    class AICommand
    {
        /// <summary>
        /// One static scratch copy shared by all instances; Copy and Paste must be called as a pair
        /// with no other Copy in between.
        /// </summary>
        static AICommand TempAICommand = new AICommand(); 
        public AIBehavior m_AIBehavior; // the Behavior which the active command match
        public uint m_TargetRoleID;
        public float m_StopExecuteTime;
        /// <summary>
        /// Zero means "no pending move"; DoAIMoveCommand consumes it and resets it to zero.
        /// </summary>
        public Vector3 m_TargetPos = Vector3.zero;

        public bool bExecuting
        {
            // Presence of a behavior alone marks the command as active; a target ID or a stop time
            // by itself does not.
            get { return m_AIBehavior != null; }
        }

        public void Clear()
        {
            m_AIBehavior = null;
            m_TargetRoleID = 0;
            m_StopExecuteTime = 0;
            m_TargetPos = Vector3.zero;
        }

        /// <summary>
        /// 备份iAI的属性
        /// 主要是为了方便其他函数接口传入传出使用
        /// </summary>
        public static void Copy(AICommand iAI)
        {
            // Copies every field, so Paste restores the command exactly, even if a call in between
            // cleared or changed it.
            TempAICommand.m_AIBehavior = iAI.m_AIBehavior;
            TempAICommand.m_TargetRoleID = iAI.m_TargetRoleID;
            TempAICommand.m_StopExecuteTime = iAI.m_StopExecuteTime;
            TempAICommand.m_TargetPos = iAI.m_TargetPos;
        }

        /// <summary>
        /// 恢复备份的属性
        /// </summary>
        public static void Paste(AICommand iAI)
        {
            iAI.m_AIBehavior = TempAICommand.m_AIBehavior;
            iAI.m_TargetRoleID = TempAICommand.m_TargetRoleID;
            iAI.m_StopExecuteTime = TempAICommand.m_StopExecuteTime;
            iAI.m_TargetPos = TempAICommand.m_TargetPos;
        }
    }

    /// <summary>
    /// Cleared by the auto setter, ResetAIData, BackToBornPos, manual skill use and
    /// AfterDoAIBehavior.
    /// </summary>
    AICommand NowAICommand = new AICommand();

    public bool auto
    {
        // Both the external switch and a non-None battle mode are needed. For example, AutoBattle
        // None with the switch on still gives false, which makes UpdateAI skip the behavior table.
        get { return m_ExtraCtrl_Auto && AutoBattle != EBattle_Auto.None; }
        set
        {
            m_ExtraCtrl_Auto = value;
            if (!m_ExtraCtrl_Auto)
            {
                // Turning automation off also drops any half-finished AI action, so re-enabling it
                // starts from the behavior table.
                NowAICommand.Clear();
            }
        }
    }

    public EBattle_Auto AutoBattle
    {
        get { return m_AutoBattle; }
        set
        {
            // Early return keeps UpdateAIID from reloading, and so resetting, the AI data when the
            // mode is set to its current value.
            if (m_AutoBattle == value)
            {
                return;
            }
            m_AutoBattle = value;
            // The stage PVP flag picks the +1000 AI table variant in UpdateAIID.
            UpdateAIID(Singleton<Stage>.Inst.m_isPVP);
        }
    }

    /// <summary>
    /// Records only the last command. A new call overwrites any earlier one, and the default
    /// arguments leave the target at zero and the skill at 0.
    /// </summary>
    public void InputManualCommand(ECommandType iType, 
        Vector3 iTargetPos = new Vector3(), ushort iSkillID = 0)
    {
        m_CommandType = iType;
        m_MoveTarget = iTargetPos;
        m_SkillID = iSkillID;
    }

    //保存在battler里面的m_CommandType会在比较后长时间不清除
    public void ClearAssignCommand(ECommandType iType,
        Vector3 iTargetPos = new Vector3(), ushort iSkillID = 0)
    {
        // Only clears the command when it matches, so a newer command of another type survives.
        // For Skill, the skill ID must also match.
        if (m_CommandType != iType)
        {
            return;
        }

        switch (m_CommandType)
        {
            case ECommandType.Move:
                break;
            case ECommandType.Skill:
                if (m_SkillID != iSkillID)
                {
                    return;
                }
                break;
        }

        // Resets type, position and skill ID together.
        InputManualCommand(ECommandType.None); // Right command
    }

    public ushort m_AIID
    {
        // Reports 0 when no AI data is loaded, which happens when AIManager found no entry for the
        // requested ID.
        get { return m_AIData == null ? (ushort)0 : m_AIData.ID; }
        set
        {
            // Setting the same ID is a no-op, so the cached state is not reset needlessly.
            if (value == m_AIID)
            {
                return;
            }
            // Reset comes first so the cooldowns, focus target and spawn point are fresh before
            // the new table is loaded; ResetAIData reads self, so self must already be set.
            ResetAIData();
            AIManager.TryGetAIData(value, out m_AIData);
        }
    }
    /// <summary>
    /// Filled by UpdateUnfixedData from AIManager.GetMoveWeight.
    /// </summary>
    private int m_MoveWeight;
    public int MoveWeight
    {
        // A role that cannot move reports a weight 10 higher, e.g. a stored 5 is read as 15.
        get { return self.canMove ? m_MoveWeight : m_MoveWeight + 10; }
    }

    /// <summary>
    /// Shared limit used for the owner leash, attack movement, fall back and cover range, and the
    /// enemy search in CheckAttackTarget; UpdateUnfixedData overwrites the 18 default.
    /// </summary>
    public float maxChaseDistance = 18f; // distance between self and target with in which we need to chase target


    private int m_AIGroupID = -1;
    /// <summary>
    /// Setting a new group unregisters self from the old group, registers it in the new one, and
    /// keeps the returned AI used for range and attack-position checks.
    /// </summary>
    public int AIGroupID
    {
        get { return m_AIGroupID; }
        set
        {
            if (m_AIGroupID == value)
                return;

            //将role从原本的AIGroup中移除
            AIManager.UnregisterAI(self, m_AIGroupID);
            // 注册到新的AIGroup
            m_AIGroupID = value;
            // m_AI is only assigned here, so UseSkill and TryToMoveForAttack need a group to have
            // been set first.
            m_AI = AIManager.RegisterAI(self, m_AIGroupID);
        }
    }
    private AI m_AI;

    /// <summary>
    /// 对应AIRuler的数据
    /// </summary>
    AIData m_AIData;

    /// <summary>
    /// Indexed by feature number 1 to 15 when other controllers check this role in the
    /// HasFeatureHero, Cover and FocusEnemy logic.
    /// </summary>
    public BitMultiFlag FeatureFlag;
    //表面数据
    #region
    // AI行为各CD组的结束时间
    float[] AICDTimes;
    /// <summary>
    /// Taken from appearance.BattleSkills on each AI reset; CastRoleSkill actions index it with
    /// Paras[0].
    /// </summary>
    private ushort[] ActiveSkillIDs;
    /// <summary>
    /// False until the first behavior completes; the FirstAction condition only passes while it is
    /// false.
    /// </summary>
    private bool bEverDoAIBehavior;
    /// <summary>
    /// True while walking home after leaving the leash range; UpdateAI does nothing else until self
    /// is within 1 unit of BornPos.
    /// </summary>
    private bool bBackToBornPos;
    /// <summary>
    /// Zero for player-owned roles, which turns off both the 50-unit leash and BackToBornPos.
    /// </summary>
    private Vector3 BornPos;
    /// <summary>
    /// Absolute Time.time deadline for the focus target; 0 means no deadline, so the focus only
    /// ends when another FocusEnemy action replaces it.
    /// </summary>
    private float FocusEnemyEndTime;
    private uint FocusEnemyRoleID;

    /// <summary>
    /// 选择一定更新时间,npc没有那么高的反应能力.
    /// 注意:类中带有时间相关的全部调取Time.time, 以保证时间延迟或快进时仍然正确
    /// </summary>
    public float updateAITime;
    /// <summary>
    /// Seconds a chase, fall back or cover command may keep running before TryToDoNowAIBehavior
    /// drops it.
    /// </summary>
    public float TryExecuteDuration;
    readonly float updateAIInterval = 0.2f;
    #endregion

    /// <summary>
    /// MonoBehaviour entry point; the key check runs every frame, but UpdateAI throttles itself.
    /// </summary>
    void Update()
    {
        // 用于测试：手动执行小回城命令
        if (Input.GetKeyUp(KeyCode.F11))
        {
            MoveToOwner();
        }

        UpdateAI();
    }

    void UpdateAI()
    {
        // The gates below skip AI entirely without moving the throttle time, so the AI reacts on
        // the first tick after they clear.
        if (SquencerMgr.IsPlaying)
        {
            return;
        }

        //游戏结束不用执行AI
        if (Singleton<Stage>.Inst.finished)
        {
            return;
        }

        //非 Normal 状态不执行AI
        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }

        if(!m_ExtraCtrl_Auto)
        {
            return;
        }

        //执行间隔未到, 不执行AI
        if (Time.time < updateAITime)
        {
            return;
        }
        // The next run is scheduled before the role checks, so a stunned role is polled at most
        // every 0.2 seconds.
        updateAITime = Time.time + updateAIInterval;

        //完全不能移动、使用技能、使用reomove技能状态都会导致无法执行AI
        if (!self.canMove && !self.m_CanUseSkill && !Extension.CanUseRemoveSkill(self.roleState))
        {
            return;
        }

        //是否存在玩家手工指定命令, 存在就执行手工指定命令
        if (ExecuteManualCommand())
        {
            return;
        }

        //AI表为null则不使用AI
        if (!auto || m_AIData == null)
        {
            return;
        }
        //处于旋风留血剑技能中 旋风留血剑AI
        if (self.roleState == ERoleState.LoopAttack)
        {
            UpdateWhirlwind();
            return;
        }

        if (bBackToBornPos)
        {
            // Squared distance under 1 means within 1 unit of the spawn point, which ends the walk
            // home.
            if ((localPosition - BornPos).sqrMagnitude < 1)
            {
                bBackToBornPos = false;
            }
            return;
        }

        //每次执行AI时都判断
        if (BornPos != Vector3.zero)
        {
            // Leash of 50 units compared squared (2500); going farther starts the walk home and
            // cancels the current command.
            if ((localPosition - BornPos).sqrMagnitude > Mathf.Pow(50, 2))
            {
                BackToBornPos();
                return;
            }
        }

        // A follower of the player that drifts past maxChaseDistance from its owner is pulled back
        // before it may fight.
        if (!self.isPlayerControl && self.ownerIsPlayer)
        {
            if ((localPosition - owner.localPosition).sqrMagnitude >
                    Mathf.Pow(maxChaseDistance, 2))
            {
                MoveToOwner();
                return;
            }
        }

        // A running command gets first claim on the tick; only when it fails or times out is it
        // cleared and the table searched.
        if (NowAICommand.bExecuting)
        {
            //正在执行的命令优先级更高, 直到满足停止执行条件
            if (TryToDoNowAIBehavior())
            {
                return;
            }
            NowAICommand.Clear();
        }

        // 仇恨目标到期
        if (FocusEnemyEndTime > 0 && FocusEnemyEndTime < Time.time)
        {
            FocusEnemyEndTime = 0;
            FocusEnemyRoleID = 0;
        }

        // Behaviors are tried in table order, so earlier entries have higher priority; a behavior
        // whose conditions pass but whose action fails lets the next one try.
        for (int i = 0; i < m_AIData.Behaviors.Length; i++)
        {
            if (CheckAICondition(m_AIData.Behaviors[i]))
            {
                if (TryToDoAIBehavior(m_AIData.Behaviors[i]))
                {
                    return;
                }
            }
        }

        // Idle fallback when no behavior acted: player-controlled roles head to the phase goal,
        // player-owned ones follow the owner, and others stay put.
        if (self.isPlayerControl)
        {
            //玩家没事情做就去目标点
            MoveToPhaseGoal();
        }
        else if (self.ownerIsPlayer)
        {
            //小怪默认尾随玩家, 如果没事情做就去小回城
            MoveToOwner();
        }


    }

    /// <summary>
    /// Text IDs passed to Text.Get for the center message shown when FindSkillTarget reports the
    /// target out of range.
    /// </summary>
    private const uint TooFar = 20962;
    private const uint TooClose = 21048;
    private const uint HPNotEnough = 20964;//悲愤之血时提示"血量太低了, 无法使用当前技能"
    private const uint InCD = 20965;//技能冷却未完成时提示"当前技能冷却中, 请稍候"
    /// <summary>
    /// Order must match m_CheckMsg, which is indexed by these values; MAX is only the array size.
    /// </summary>
    enum EUseSkillCheckResult
    {
        Pass,
        Data,
        CD,
        RoleState,
        CostHP,
        Status,
        MAX
    }

    /// <summary>
    /// 根据槽位使用技能
    /// 战网_Skill 使用代码优化(Others, Manual, AI三处)
    /// </summary>
    public bool UseHotKey(byte hotKeyIndex, bool fromAI = false)
    {
        // Tutorial lock rejects all hot keys, including those sent by AI.
        if (Singleton<RookieGuideMgr>.Inst.IsLockBattleControl)
        {
            return false;
        }

        // Index equal to Length is allowed because slot n maps to settingSkills[n - 1].
        if (settingSkills == null || hotKeyIndex > settingSkills.Length)
        {
            return false;
        }

        //hotKeyIndex对应技能槽位, 0代表常规攻击
        ushort skillId = hotKeyIndex <= 0 ? self.skills[0].ID : settingSkills[hotKeyIndex - 1];
        return UseSkill(skillId, fromAI);
    }


    //无CD, 无耗血, 血量大于0
    private EUseSkillCheckResult CanUseSkill(ushort iSkillID)
    {
        //检查1-技能可用性 Data
        SkillSaveData tempSave;
        // Also fills tempSave, which the later HP and kind checks read.
        if (!self.GetSkillSave(iSkillID, out tempSave) ||
            tempSave.skillData == null || !tempSave.skillData.isActive ||
            !Singleton<Data>.Inst.m_ActionData.ContainsKey(tempSave.skillData.ActionDataID))
        {
            return EUseSkillCheckResult.Data;
        }

        //检查2-技能CD及GCD Cast Delay
        CastDelay tempCD = GetSkillCD(iSkillID);
        if (tempCD != null && !tempCD.complete)
        {
            return EUseSkillCheckResult.CD;
        }

        // Normal attacks skip the global cooldown, so they can follow any skill at once.
        if (!Function.IsNormalAttack(iSkillID) && GCD != null && !GCD.complete)
        {
            return EUseSkillCheckResult.CD;
        }

        //检查3-角色可用性 血量(避免自杀)
        if (tempSave.CostHP >= self.appearance.currentHp)
        {
            return EUseSkillCheckResult.CostHP;
        }

        //检查4-角色状态 RoleState
        if (self.isDead)
        {
            return EUseSkillCheckResult.RoleState;
        }

        // Cleansing skills ignore CanUseAllSkill and use their own rule, so they can pass when
        // other skills are locked.
        if (tempSave.skillData.kind == ESkillKind.RemoveDebuff)
        {
            if (!Extension.CanUseRemoveSkill(self.LimitActionStatusFlag))
            {
                return EUseSkillCheckResult.Status;
            }

            if (!Extension.CanUseRemoveSkill(self.roleState))
            {
                return EUseSkillCheckResult.RoleState;
            }

            return EUseSkillCheckResult.Pass;
        }

        if (Function.IsNormalAttack(iSkillID))
        {
            if (!Extension.CanUseAllSkill(self.roleState))
            {
                return EUseSkillCheckResult.RoleState;
            }

            if (!Extension.CanUseNormalAttack(self.LimitActionStatusFlag))
            {
                return EUseSkillCheckResult.Status;
            }

            return EUseSkillCheckResult.Pass;
        }

        if (!Extension.CanUseAllSkill(self.roleState))
        {
            return EUseSkillCheckResult.RoleState;
        }

        if (!Extension.CanUseAllSkill(self.LimitActionStatusFlag))
        {
            return EUseSkillCheckResult.Status;
        }

        return EUseSkillCheckResult.Pass;
    }


    //总结:1种可以原地常规攻击的情况. 4种可以释放技能的情况
    //     1.常规攻击可以原地下达指令
    //     2.技能释放需要先走到技能距离
    //1: 可以释放技能时,会有常规攻击替换技能的表现(真实释放普通攻击时没有)
    //2: 释放技能需判定的条件: 角色和技能状态
    //3: 释放技能需判定可以攻击的目标
    //4: 技能需要有目标, 原地释放指向position(默认点(0,0,0)), 进入释放主流程(RoleAction_UseSkill)
    //5: 技能有目标, 未达到距离则移动, 进入释放主流程(RoleAction_UseSkill)
    // 执行流程描述:
    // CanUseHotkey->CanUseSkill->HasSkillTarget->CanUseSkillOnTarget->
    // HasSkillTarget->CanUseSkillOnTarget->(if NO:MoveTo)->ReleaseSkill
    private bool UseSkill(ushort iSkillID, bool fromAI = false)
    {
        if (!fromAI)
        {
            //手工引导会覆盖AI指令
            NowAICommand.Clear();
        }
        EUseSkillCheckResult rtSkillState = CanUseSkill(iSkillID);
        if (rtSkillState != EUseSkillCheckResult.Pass)
        {
            // AI calls fail without messages or queueing, so the behavior loop can move on.
            if (!fromAI)
            {
                // CD and CostHP have text IDs and only show a message; other non-Data failures are
                // queued as a Skill command for ExecuteManualCommand to retry.
                if (m_CheckMsg[(int)rtSkillState] != 0)
                {
                    //提示原因
                    UIs.AddCenterMessage(Text.Get(m_CheckMsg[(int)rtSkillState]));
                }
                else
                {
                    //使用不了不要紧，玩家点击后面就持续尝试好了
                    if (rtSkillState != EUseSkillCheckResult.Data)
                    {
                        InputManualCommand(ECommandType.Skill, iSkillID: iSkillID);
                    }
                }
            }

            return false;
        }

        SkillSaveData tempSkillSave;
        if (!self.GetSkillSave(iSkillID, out tempSkillSave))
        {
            return false;
        }

        //检查是否有目标对象
        RoleController targetRole;
        Vector3 targetPosition;
        if (FindSkillTarget(fromAI, tempSkillSave, out targetRole, out targetPosition))
        {
            //检查距离
            if (!m_AI.IsPosValidRelative(self, self.position, targetRole))
            {
                //尝试移动
                if (TryToMoveForAttack(targetRole, tempSkillSave.minRange,
                        tempSkillSave.maxRange, true))
                {
                    return true;
                }
            }

            //在正确的距离, 则释放技能
            self.CheckAndStopMove();

            //debug
            #region Debug
            if (UIDebug.battleLog)
            {
                D.LogWarning(string.Concat("Send Use Skill Role[", self.roleId, "] SkillID[",
                             iSkillID, "] ",
                             tempSkillSave.skillData.targetIsRole
                                 ? ("Target Role[" + targetRole.roleId + "]")
                                 : ("Target Position[" + targetPosition.x.ToString("#0.00") + ", "
                                    + targetPosition.y.ToString("#0.00") + ", " +
                                    targetPosition.z.ToString("#0.00") + "]")));
            }
            #endregion

            //创建跟随目标技能参数
			ActionParas tempAP = new ActionParas(targetPosition, iSkillID, targetRole);
            // Sent through the role action handler with the UseSkill protocol index; success here
            // only means the request was sent.
            RoleAction_UseSkill.Inst.AskToDo(self, ref tempAP, ProtocolIndex.UseSkill);
            if (NowAICommand.bExecuting)
            {
                // Zero tells TryToDoAIBehavior and TryToDoNowAIBehavior that nothing is left to
                // chase, so the behavior finishes and its cooldown group starts.
                NowAICommand.m_TargetRoleID = 0;
            }
            if (self.isPlayerControl)
            {
                // Clears a queued manual command only when it is for this same skill.
                ClearAssignCommand(ECommandType.Skill, iSkillID: iSkillID);
            }
            return true;
        }
        //没有技能目标,尝试移向目标
        if (fromAI && targetRole != null)
        {
            return TryToMoveForAttack(targetRole, tempSkillSave.minRange, tempSkillSave.maxRange, false);
        }

        return false;
    }

    /// <summary>
    /// Returns true when a move was ordered. A chasing AI command is tagged with the target's role
    /// ID, which keeps it alive on later ticks.
    /// </summary>
    private bool TryToMoveForAttack(RoleController iTarget, float iMinDis, float iMaxDis, bool bInRange)
    {
        //根据iTarget位置计算攻击位置
        Vector3 tempPos = m_AI.GetAttackPosition(self, iTarget, iMinDis, iMaxDis, bInRange);
        if (bInRange)
        {
            // With bInRange set, a computed spot within about 0.45 units (0.2 squared) counts as
            // already there, so no tiny step is ordered.
            if ((tempPos - position).sqrMagnitude < 0.2f)
            {
                return false;
            }
        }

        if (tempPos != self.position)
        {
 			// The attack spot must lie within maxChaseDistance of the owner, or of self when there
 			// is no owner, so followers do not chase far away.
 			if ((tempPos - (owner!=null?owner.position:self.position)).sqrMagnitude <= Mathf.Pow(maxChaseDistance, 2))
            {
                //走到指定的距离再攻击
                self.MoveToPosition(tempPos, true, EMoveSender.AI, null);
                if (NowAICommand.bExecuting)
                {
                    NowAICommand.m_TargetRoleID = iTarget.roleId;
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Static scratch set shared by every controller and refilled by each query; its contents are
    /// only valid until the next GetAlternateTargets call.
    /// </summary>
    private static HashSet<uint> targets = new HashSet<uint>();
    /// <summary>
    /// 找到技能可用的目标
    /// </summary>
    private bool FindSkillTarget(bool fromAI, SkillSaveData iSkillSave, out RoleController targetRole,
        out Vector3 targetPosition)
    {
        targetRole = null;
        targetPosition = Vector3.zero;

        // While chasing, the search is narrowed to that one target instead of collecting new
        // candidates.
        if (NowAICommand.bExecuting && NowAICommand.m_TargetRoleID != 0)
        {
            targets.Clear();
            targets.Add(NowAICommand.m_TargetRoleID);
        }
        else
        {
            TryGetSkillTarget(ref targets, iSkillSave.skillData.TargetRoleKind, fromAI);
        }
        EDistanceTip tempState = AIManager.GetSkillMainTarget(self, iSkillSave, targets,
                                                              out targetRole, out targetPosition, fromAI);
        if (targetRole == null)
        {
            return false;
        }

        // AI casts need the main target in range; anything else is reported as "no target" so
        // UseSkill moves toward targetRole.
        if (fromAI) //fromAI时技能一定是以目标role为基准
        {
            return tempState == EDistanceTip.InRange;
        }

        // Player role-targeted skills need range. Out of range, only the local player gets a
        // too-far or too-close message, and the call fails.
        if (iSkillSave.skillData.targetIsRole)
        {
            if (tempState == EDistanceTip.InRange)
            {
                return true;
            }
            else if (self == Singleton<Stage>.Inst.player)
            {
                if (tempState == EDistanceTip.TooFar)
                {
                    UIs.AddCenterMessage(Text.Get(TooFar));
                }
                else if (tempState == EDistanceTip.TooClose)
                {
                    UIs.AddCenterMessage(Text.Get(TooClose));
                }
            }
        }
        else
        {
            // Position-targeted skills pass as soon as a main target exists, whatever its
            // distance.
            return true;
        }

        return false;
    }

    /// <summary>
    /// 技能可能作用于多个对象(群发), 此行为用于查找"类型"与技能所需类型一致的目标
    /// </summary>
    private void TryGetSkillTarget(ref HashSet<uint> targets, ESkillTarget iTargetRoleKind, bool fromAI)
    {
        // 获取技能的目标Role
        AIManager.GetAlternateTargets(self, iTargetRoleKind, ref targets, fromAI);
    }

    // 角色小回城
    private void MoveToOwner()
    {
        if (owner == null)
        {
            return;
        }

        HashSet<uint> followers = Singleton<Stage>.Inst.GetRoleIdByOwnerId(self.ownerId);
        int num = 0;
        if (followers != null)
        {
            // Counts entries before self and stops at self, so num is self's position in the set's
            // order.
            foreach (uint tempRoleId in followers)
            {
                if (tempRoleId != self.roleId)
                {
                    ++num;
                }
                else
                {
                    break;
                }
            }
        }

        Vector3 tempPos;
        // Positions 0 and 1 take angles 150 and 210 at 3 units, which is 30 degrees either side of
        // directly behind. Position 2 is 3 units straight back, position 3 is 5 units, and so on.
        if (num < 2)
        {
            //第一第二个跟随者, 角度差60度, 跟在背后
            tempPos = GetRolePosition(owner, 150 + 60 * num, 3f);
        }
        else
        {
            //其余跟随者, 角色待在背后仅增加半径
            tempPos = GetRolePosition(owner, 180, 3 + (num - 2) * 2);
        }

        //队长位置和小弟位置一致走动时不会重复走动
        if ((self.currentTargetPosition - tempPos).sqrMagnitude < 0.2f * 0.2f)
        {
            return;
        }

        self.MoveToPosition(tempPos, true, EMoveSender.AI, null);
    }

    // 玩家大回城
    private void MoveToPhaseGoal()
    {
        // Does nothing when the current phase has no goal object.
        PlantObjectController po = Singleton<Stage>.Inst.GetPlantObject(Singleton<Stage>.Inst.phase, EPlantObject.Goal);
        if (po == null)
        {
            return;
        }

        self.MoveToPosition(po.transform.position, true, EMoveSender.AI, null);
    }

    // targetRole后方的某个位置
    private  Vector3 GetRolePosition(RoleController targetRole, float angle, float distance)
    {
        Vector3 pos = targetRole.position;
        angle = targetRole.angle.y - 90 + angle;
        return pos + new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), 0, -Mathf.Sin(angle * Mathf.Deg2Rad)) *
               distance;
    }

    #region CD CastDelay

    /// <summary>
    /// cdTime is in milliseconds and stored as seconds, e.g. 1500 becomes 1.5. A new CastDelay
    /// always replaces any running one.
    /// </summary>
    public void SetSkillCD(ushort skillId, uint cdTime)
    {
        if (skillCD == null)
        {
            skillCD = new Dictionary<ushort, CastDelay>();
        }
        if (!skillCD.ContainsKey(skillId))
        {
            skillCD.Add(skillId, new CastDelay(0.001f * cdTime));
        }
        else
        {
            skillCD[skillId] = new CastDelay(0.001f * cdTime);
        }
    }

    public CastDelay GetSkillCD(ushort skillId)
    {
        return skillCD != null && skillCD.ContainsKey(skillId) ? skillCD[skillId] : null;
    }

    public void ClearAllCD()
    {
        if (skillCD != null)
        {
            skillCD.Clear();
        }
    }

    public void SetGCD(float cdTime)
    {
        GCD = new CastDelay(cdTime);
    }

    public CastDelay GetGCD()
    {
        return GCD;
    }

    #endregion


    /// <summary>
    /// The group field is set directly, so no AIManager unregister or register runs here, unlike
    /// the AIGroupID setter.
    /// </summary>
    public void Clear()
    {
        auto = false;
        InputManualCommand(ECommandType.None);
        ClearAllCD();
        // Via the m_AIID setter this resets cached AI state whenever an ID was loaded, and leaves
        // m_AIData set to whatever TryGetAIData returns for 0.
        m_AIID = 0;
        m_AIGroupID = 0;
    }

    /// <summary>
    /// 使用技能各种检查结果对应的提示文本
    /// </summary>
    private static uint[] m_CheckMsg = new uint[(int)EUseSkillCheckResult.MAX]
    {
        /*EUseSkillCheckResult.Pass*/       0u,
        /*EUseSkillCheckResult.Data*/       0u, 
        /*EUseSkillCheckResult.CD*/         InCD,
        /*EUseSkillCheckResult.RoleState*/  0u,
        /*EUseSkillCheckResult.CostHP*/     HPNotEnough,
        /*EUseSkillCheckResult.Status*/     0u
    };

    /// <summary>
    /// self的ai发生更换时, 调用一次
    /// 清空AI所有缓存数据
    /// </summary>
    private void ResetAIData()
    {
        m_ExtraCtrl_Auto = true;
        NowAICommand.Clear();

        if (AICDTimes == null)
        {
            // Ten slots, while cooldown groups 1 to 9 use slots 0 to 8.
            AICDTimes = new float[10];
        }
        else
        {
            Array.Clear(AICDTimes, 0, AICDTimes.Length);
        }
        if (self != null && self.appearance != null)
        {
			ActiveSkillIDs = self.appearance.BattleSkills;
        }
        else
        {
            ActiveSkillIDs = null;
        }
        bEverDoAIBehavior = false;
        bBackToBornPos = false;
        // Uses the role's current local position as its spawn point when the AI is reset, unless a
        // player owns it.
        BornPos = self.ownerIsPlayer ? Vector3.zero : self.transform.localPosition;
        FocusEnemyEndTime = 0;
        FocusEnemyRoleID = 0;
    }

    /// <summary>
    /// Paras meanings depend on the kind; for example, ManyEnemy {5, 3} needs at least 3 enemies
    /// within 5 units, and HPRate_Self {20, 50} needs HP between 20% and 50% inclusive.
    /// </summary>
    private bool CheckAICondition(AICondition iCondition)
    {
        switch (iCondition.CondKind)
        {
            case EAIConditionKind.None:
                return true;
            case EAIConditionKind.FirstAction:
                return !bEverDoAIBehavior;
            case EAIConditionKind.ManyEnemy:
                // Fills the shared targets set; the count check below rejects early when there
                // aren't enough candidates in total.
                AIManager.GetAlternateTargets(self, ESkillTarget.Enemy, ref targets, true);
                //敌人数量已经不够了..
                if (targets.Count < iCondition.Paras[1])
                {
                    return false;
                }
                
                int tempValidCount = 0;
                foreach (var tempId in targets)
                {
                    Vector3 tempDelta = Singleton<Stage>.Inst.roles[tempId].position - self.position;
                    if (tempDelta.sqrMagnitude <= Math.Pow(iCondition.Paras[0], 2))
                    {
                        ++tempValidCount;
                    }
                }

                return tempValidCount >= iCondition.Paras[1];
            case EAIConditionKind.HPRate_Self:
                {
                    // Double division keeps a fractional ratio, e.g. 30/120 is 0.25, which is
                    // compared against the percent bounds times 0.01.
                    double tempRate = (double)self.CurrentHP / self.maxHp;
                    return iCondition.Paras[0] * 0.01d <= tempRate && tempRate <= iCondition.Paras[1] * 0.01d;
                }
            case EAIConditionKind.HPRate_Friend:
                AIManager.GetAlternateTargets(self, ESkillTarget.Friend, ref targets, true);
                foreach (var tempId in targets)
                {
                    double tempRate = (double)Singleton<Stage>.Inst.roles[tempId].CurrentHP /
                                      Singleton<Stage>.Inst.roles[tempId].maxHp;
                    // Any one friend at or under the threshold is enough; with Paras[0] 40, a
                    // friend at 40% passes.
                    if (tempRate <= iCondition.Paras[0] * 0.01d)//血量小于阈值
                    {
                        return true;
                    }
                }

                return false;
            case EAIConditionKind.Status_Self:
                return self.status.Contains(iCondition.Paras[0]);
            case EAIConditionKind.Statis_Friend:
                AIManager.GetAlternateTargets(self, ESkillTarget.Friend, ref targets, true);
                foreach (var tempId in targets)
                {
                    //队友中有人满足这个condition
                    if (Singleton<Stage>.Inst.roles[tempId].status.Contains(iCondition.Paras[0]))
                    {
                        return true;
                    }
                }

                return false;
            case EAIConditionKind.HasFeatureHero:
                //非法的Feature， ||或者没有feature
                if(iCondition.Paras[0] == 0 || iCondition.Paras[0] >= 16)
                {
                    return false;
                }

                AIManager.GetAlternateTargets(self, ESkillTarget.Friend, ref targets, true);
                foreach (var tempId in targets)
                {
                    //排除掉自己
                    if (tempId == self.roleId)
                        continue;

                    //目标是否属于门派
                    if (Singleton<Stage>.Inst.roles[tempId].AI.FeatureFlag[iCondition.Paras[0]])
                    {
                        return true;
                    }
                }

                return false;
            case EAIConditionKind.NearGeneral:
                if (Singleton<Stage>.Inst.GeneralRoleController == null ||
                    Singleton<Stage>.Inst.GeneralRoleController.isDead)
                {
                    return false;
                }
                // Compared squared against Paras[0] squared, so Paras[0] is a radius in world
                // units.
                if ((Singleton<Stage>.Inst.GeneralRoleController.position - self.position).sqrMagnitude <=
                    Math.Pow(iCondition.Paras[0], 2))
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Checks run cooldown group, then random roll, then every condition slot; a slot of kind None
    /// always passes.
    /// </summary>
    private bool CheckAICondition(AIBehavior iBehavior)
    {
        // Group 0, or 10 and above, has no cooldown tracking; groups 1 to 9 block while their end
        // time hasn't passed.
        if (iBehavior.CDGroup != 0 && iBehavior.CDGroup < 10 && 
            AICDTimes[iBehavior.CDGroup - 1] >= Time.time)
        {
            return false;
        }

        // Random.Range with ints gives 1 to 100, so Probability 30 passes when the roll is at most
        // 30, a 30% chance.
        if (iBehavior.Probability < 100 && iBehavior.Probability < UnityEngine.Random.Range(1, 101))
        {
            return false;
        }

        for (int i = 0; i <Consts.AI_Cond_Max_Num; i++)
        {
            if (!CheckAICondition(iBehavior.Conds[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when the behavior acted. Instant actions finish through AfterDoAIBehavior, and
    /// moves or chases stay in NowAICommand for later ticks.
    /// </summary>
    private bool TryToDoAIBehavior(AIBehavior iBehavior)
    {
        switch (iBehavior.Action.ActionKind)
        {
            case EAIActionKind.CastRoleSkill:
                //需确保技能可以使用
                if(iBehavior.Action.Paras[0] >= ActiveSkillIDs.Length ||
                    CanUseSkill(ActiveSkillIDs[iBehavior.Action.Paras[0]]) != EUseSkillCheckResult.Pass)
                {
                    return false;
                }
                if (iBehavior.Action.Paras[0] < ActiveSkillIDs.Length &&
                    CheckAttackTarget(ActiveSkillIDs[iBehavior.Action.Paras[0]]))
                {
                    // Set before UseSkill so TryToMoveForAttack sees an active command and records
                    // the chase target on it.
                    NowAICommand.m_AIBehavior = iBehavior;
                    if (!UseSkill(ActiveSkillIDs[iBehavior.Action.Paras[0]], true))
                    {
                        NowAICommand.Clear();
                        return false;
                    }
                    else
                    {
                        //这个技能需要转走跟随
                        if (NowAICommand.m_TargetRoleID != 0)
                        {
                            NowAICommand.m_StopExecuteTime = Time.time + TryExecuteDuration;
                            if (iBehavior.Action.Paras[2] > 0)
                            {
                                // Paras[2] is an optional text ID shown when the behavior fires; 0
                                // shows nothing.
                                UIs.AddCenterMessage(Text.Get(iBehavior.Action.Paras[2]));
                            }
                            return true;
                        }

                        if (iBehavior.Action.Paras[2] > 0)
                        {
                            UIs.AddCenterMessage(Text.Get(iBehavior.Action.Paras[2]));
                        }
                    }
                }
                else
                {
                    return false;
                }

                break;
            case EAIActionKind.FallBack:
                //选择最近的敌人 如果敌人处于远距离则不拔刀
                AIManager.GetAlternateTargets(self, ESkillTarget.Enemy, ref targets, true);
                //0ms, no GC, 100个角色时
                RoleController mostNearRole = null;
                float mostNearDist = float.MaxValue;
                foreach (uint _id in targets)
                {
                    float _dist = (self.position - Singleton<Stage>.Inst.roles[_id].position).sqrMagnitude;
                    if (_dist < mostNearDist)
                    {
                        mostNearRole = Singleton<Stage>.Inst.roles[_id];
                        mostNearDist = _dist;
                    }
                }
                //敌人处于远距离则不拔刀
                if (mostNearRole == null || mostNearDist > Mathf.Pow(maxChaseDistance, 2))
                {
                    return false;
                }
                // Direction runs from the enemy to self, so the move is straight away from it by
                // Paras[0] units, then clamped to a standable point.
                var distanceVector = (self.position - mostNearRole.position).normalized * iBehavior.Action.Paras[0];
                Vector3 backPos = self.position + distanceVector;
                backPos = Singleton<Stage>.Inst.GetPosOfOnesCanStand(self.position, self.radius, backPos, true);

                NowAICommand.m_AIBehavior = iBehavior;
                NowAICommand.m_TargetRoleID = mostNearRole.roleId;
                NowAICommand.m_StopExecuteTime = Time.time + TryExecuteDuration;
                // Storing the target ID keeps the command alive in TryToDoNowAIBehavior until it
                // times out or StopMoveCommand finishes it.
                DoAIMoveCommand(backPos);
                return true;
            case EAIActionKind.FocusEnemy:
                //仇恨目标还活着
                if (Singleton<Stage>.Inst.roles.ContainsKey(FocusEnemyRoleID)
                    && !Singleton<Stage>.Inst.roles[FocusEnemyRoleID].isDead)
                {
                    return false;
                }

                if (!FindFocusTarget(iBehavior.Action))
                {
                    return false;
                }
                break;
            case EAIActionKind.Cover:
                // Paras[1] is the feature number friends must have; Paras[0] is how far to step
                // toward the nearest such friend.
                if(iBehavior.Action.Paras[1] == 0 || 
                    iBehavior.Action.Paras[1] >= 16)
                {
                    return false;
                }

                AIManager.GetAlternateTargets(self, ESkillTarget.Friend, ref targets, true);

                RoleController mostCoverRole = null;
                float mostCoverDist = float.MaxValue;
                foreach (uint _id in targets)
                {
                    //排除掉自己，自己的distance一定是0
                    if (_id == self.roleId)
                        continue;

                    //目标是否属于门派
                    if (!Singleton<Stage>.Inst.roles[_id].AI.FeatureFlag[iBehavior.Action.Paras[1]])
                        continue;

                    float _dist = (self.position - Singleton<Stage>.Inst.roles[_id].position).sqrMagnitude;
                    if (_dist < mostCoverDist)
                    {
                        mostCoverRole = Singleton<Stage>.Inst.roles[_id];
                        mostCoverDist = _dist;
                    }
                }

                //友方处于远距离则不掩护
                if (mostCoverRole == null || mostCoverDist > Mathf.Pow(maxChaseDistance, 2))
                {
                    return false;
                }
                var coverDistanceVector = (mostCoverRole.position - self.position).normalized * iBehavior.Action.Paras[0];
                Vector3 coverPos = self.position + coverDistanceVector;
                coverPos = Singleton<Stage>.Inst.GetPosOfOnesCanStand(self.position, self.radius, coverPos, true);

                NowAICommand.m_AIBehavior = iBehavior;
                NowAICommand.m_TargetRoleID = mostCoverRole.roleId;
                NowAICommand.m_StopExecuteTime = Time.time + TryExecuteDuration;
                DoAIMoveCommand(coverPos);
                return true;
            case EAIActionKind.TalkTough:
                if (iBehavior.Action.Paras[0] > 0)
                {
                    UIs.AddCenterMessage(Text.Get(iBehavior.Action.Paras[0]));
                }
                break;
            default:
                return false;
        }

        AfterDoAIBehavior(iBehavior);
        return true;
    }

    /// <summary>
    /// Paras[1] chooses how to search: 1 means by NPC ID in Paras[2], 2 means by feature number in
    /// Paras[2]. Paras[0] is the hold time in seconds, and 0 gives no end time.
    /// </summary>
    private bool FindFocusTarget(AIAction iAction)
    {
        FocusEnemyEndTime = 0;
        FocusEnemyRoleID = 0;

        switch (iAction.Paras[1])
        {
            case 1: // npc id
                if (Singleton<Stage>.Inst.rolesNpcId.ContainsKey(iAction.Paras[2]))
                {
                    foreach (uint tempId in Singleton<Stage>.Inst.rolesNpcId[iAction.Paras[2]])
                    {
                        // The first living NPC with that ID from another force is taken.
                        if (Singleton<Stage>.Inst.roles[tempId].isDead
                            || Singleton<Stage>.Inst.roles[tempId].force == self.force)
                        {
                            continue;
                        }

                        FocusEnemyRoleID = tempId;
                        break;
                    }
                }
                break;
            case 2:// feature
                if(iAction.Paras[2] == 0 ||
                    iAction.Paras[2] >= 16)
                {
                    break;
                }
                AIManager.GetAlternateTargets(self, ESkillTarget.Enemy, ref targets, true);
                foreach (var tempId in targets)
                {
                    if (Singleton<Stage>.Inst.roles[tempId].AI.FeatureFlag[iAction.Paras[2]])
                    {
                        FocusEnemyRoleID = tempId;
                        break;
                    }
                }
                break;
            default:
                break;
        }

        if (FocusEnemyRoleID != 0 && iAction.Paras[0] != 0)
        {
            // E.g. Paras[0] 8 keeps the focus for 8 seconds of Time.time; UpdateAI clears it after
            // that.
            FocusEnemyEndTime = Time.time + iAction.Paras[0];
        }
        return FocusEnemyRoleID != 0;
    }

    // 执行当前AI指令的移动, 保留指令对应的AIBehavior和当前目标
    private void DoAIMoveCommand(Vector3 iTarget = new Vector3())
    {
        // A zero argument re-sends the stored target; a non-zero one replaces it.
        if (iTarget != Vector3.zero)
        {
            NowAICommand.m_TargetPos = iTarget;
        }
        if (self.canMove && NowAICommand.m_TargetPos != Vector3.zero)
        {
            AICommand.Copy(NowAICommand); // self.MoveToPosition可能会转化命令
            self.MoveToPosition(NowAICommand.m_TargetPos, true, EMoveSender.AI);
            // Restores behavior, target and stop time after the move call, so the command keeps
            // running even if MoveToPosition changed NowAICommand.
            AICommand.Paste(NowAICommand);

            // Cleared after sending, so later ticks with no new target don't re-send the same
            // move.
            NowAICommand.m_TargetPos = Vector3.zero;
        }
    }

    /// <summary>
    /// Returns true while the command should keep the tick. False makes UpdateAI clear it and fall
    /// back to the behavior table.
    /// </summary>
    private bool TryToDoNowAIBehavior()
    {
        // 如果当前时间大于指令的时效  则退出
        if (NowAICommand.m_StopExecuteTime < Time.time)
        {
            return false;
        }

        switch (NowAICommand.m_AIBehavior.Action.ActionKind)
        {
            case EAIActionKind.CastRoleSkill:
                if (!self.m_CanUseSkill)
                {
                    return false;
                }

                // 目标不存在或已死亡则不再尝试去使用技能
                if (!Singleton<Stage>.Inst.roles.ContainsKey(NowAICommand.m_TargetRoleID)
                    || Singleton<Stage>.Inst.roles[NowAICommand.m_TargetRoleID].isDead)
                {
                    return false;
                }

                // Retries the same skill slot; on cast UseSkill zeros the target ID, which ends
                // the command below and starts its cooldown.
                UseSkill(ActiveSkillIDs[NowAICommand.m_AIBehavior.Action.Paras[0]], true);
                if (NowAICommand.m_TargetRoleID != 0)
                {
                    return true;
                }
                break;
            case EAIActionKind.FallBack:
            case EAIActionKind.Cover:
                // Move commands keep running only while they have a target ID; once the stored
                // target position is used up, DoAIMoveCommand sends nothing.
                if (NowAICommand.m_TargetRoleID != 0)
                {
                    DoAIMoveCommand();
                    return true;
                }
                return false;
            default:
                return false;
        }

        AfterDoAIBehavior(NowAICommand.m_AIBehavior);
        return true;
    }

    /// <summary>
    /// Marks that a behavior has run, starts its cooldown group and frees NowAICommand.
    /// </summary>
    private void AfterDoAIBehavior(AIBehavior iBehavior)
    {
        //debug
        #region Debug
        if (UIDebug.battleLog)
        {
            D.Log(NowAICommand.m_AIBehavior);
        }
        #endregion
        bEverDoAIBehavior = true;
        if (iBehavior.CDGroup != 0 && iBehavior.CDGroup < 10)
        {
            // CDTime is in tenths of a second, e.g. 30 blocks group slot CDGroup-1 for 3 seconds.
            AICDTimes[iBehavior.CDGroup - 1] = Time.time + iBehavior.CDTime * 0.1f;
        }

        NowAICommand.Clear();
    }

    /// <summary>
    /// Returns true when the skill has something worth attacking. A living focus enemy is set as
    /// the command target, while a nearby enemy returns true without setting one.
    /// </summary>
    private bool CheckAttackTarget(ushort iSkillID)
    {
        //以下正确情况下, 一定不会发生, 因此进行确认以解决bug
        if (NowAICommand.m_TargetRoleID != 0)
        {
            D.LogWarning("WHY CHECK ATTACK TARGET, BUT TARGET ROLE ID NOT 0 ???");
        }

        SkillSaveData rtSkillSave;
        // The focus enemy is only used for enemy-targeted skills.
        if (FocusEnemyRoleID != 0 && Singleton<Stage>.Inst.roles.ContainsKey(FocusEnemyRoleID)
            && !Singleton<Stage>.Inst.roles[FocusEnemyRoleID].isDead
            && self.GetSkillSave(iSkillID, out rtSkillSave)
            && rtSkillSave.skillData.TargetRoleKind == ESkillTarget.Enemy)
        {
            NowAICommand.m_TargetRoleID = FocusEnemyRoleID;
            return true;
        }

        // 找到最近的敌人,如果找不到也没关系要继续走到目标地点
        // 只有再距离足够小的时候才会执行下面的技能
        // 选择最近的敌人
        HashSet<uint> enemyIds = Singleton<Stage>.Inst.GetRoleIdByForceId(self.force, true);
        if (enemyIds == null)
        {
            return false;
        }

        if (NowAICommand.m_TargetRoleID == 0)
        {
            foreach (uint id in enemyIds)
            {
                // Roles whose state can't be attacked are skipped; the first attackable one within
                // maxChaseDistance is enough.
                if (!Extension.CanBeAttack(Singleton<Stage>.Inst.roles[id].roleState))
                {
                    continue;
                }

                float dist;
                Vector3 cur = Singleton<Stage>.Inst.roles[id].position - self.position;
                dist = cur.sqrMagnitude;
                if (dist <= Mathf.Pow(maxChaseDistance, 2))
                {
                    return true;
                }
            }
        }

        //没有敌人出现
        return false;
    }

    /// <summary>
    /// Only roles with a spawn point can walk home. The flag makes UpdateAI wait until they arrive,
    /// and the command is dropped so nothing else runs meanwhile.
    /// </summary>
    private void BackToBornPos()
    {
        if (BornPos != Vector3.zero)
        {
            bBackToBornPos = true;
            self.MoveToPosition(BornPos, true, EMoveSender.AI);
            NowAICommand.Clear();
        }
    }

    /// <summary>
    /// Called when a move ends from outside; if the current command is a move kind, it completes
    /// and starts its cooldown group.
    /// </summary>
    public void StopMoveCommand()
    {
        if (NowAICommand.bExecuting &&
            Extension.IsMoveCommand(NowAICommand.m_AIBehavior.Action.ActionKind))
        {
            AfterDoAIBehavior(NowAICommand.m_AIBehavior);
        }
    }

    /// <summary>
    /// Moves every stored deadline later by the delay so time-based state stays the same across
    /// pauses; values of 0 are left alone so "unset" stays unset.
    /// </summary>
    public void TimeDelay(float iDeltaTime)
    {
        if (updateAITime > 0)
        {
            updateAITime += iDeltaTime;
        }

        if (AICDTimes != null)
        {
            for (int i = 0; i < AICDTimes.Length; i++)
            {
                if (AICDTimes[i] > 0)
                {
                    AICDTimes[i] += iDeltaTime;
                }
            }
        }

        if (FocusEnemyEndTime > 0)
        {
            FocusEnemyEndTime += iDeltaTime;
        }

        if (WhirlwindLastUpdateTime > 0)
        {
            WhirlwindLastUpdateTime += iDeltaTime;
        }

        if (NowAICommand.bExecuting && NowAICommand.m_StopExecuteTime > 0)
        {
            NowAICommand.m_StopExecuteTime += iDeltaTime;
        }
    }

    public void UpdateOwner()
    {
        // The local player's own roles use the stage player object; others look up the role table
        // and get null when it is missing.
        if (self.ownerId == Singleton<Role>.Inst.roleId)
        {
            owner = Singleton<Stage>.Inst.player;
        }
        else
        {
            owner = Singleton<Stage>.Inst.roles.ContainsKey(self.ownerId)
                       ? Singleton<Stage>.Inst.roles[self.ownerId]
                       : null;
        }
    }

    /// <summary>
    /// Clears the manual command, resolves the owner, and recomputes chase distance and move weight
    /// from stage or NPC data.
    /// </summary>
    public void UpdateUnfixedData()
    {
        InputManualCommand(ECommandType.None);
        UpdateOwner();

        if(self.appearance.m_ModelKind == EModelKind.Hero)//如果是英雄模型
        {
            maxChaseDistance = Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].m_MaxDistantOfClose;
            // Non-player heroes of force 1 chase at 60% of the stage value, e.g. 20 becomes 12.
            if (!self.isPlayerControl && self.force == 1)
            {
                maxChaseDistance *= 0.6f;
            }
        }
        else if (Singleton<Data>.Inst.npcData.ContainsKey(self.npcId))//npc获取自己的追击距离
        {
            // Roles that are neither heroes nor found in the NPC table keep their current
            // maxChaseDistance.
            maxChaseDistance = Singleton<Data>.Inst.npcData[self.npcId].chaseDistance;
        }
        m_MoveWeight = AIManager.GetMoveWeight(self);
    }

    /// <summary>
    /// 根据当前设置情况，更新AI配置文件
    /// </summary>
    /// <param name="bUseSecondAI">玩法强制使用全托管AI</param>
    public void UpdateAIID(bool bUseSecondAI = false)
    {
        // Each mode maps to an AI table ID; assigning m_AIID reloads the data only when the ID
        // changes.
        switch (AutoBattle)
        {
            case EBattle_Auto.None:
                m_AIID = 0;
                break;
            case EBattle_Auto.Atk_Only:
                m_AIID = 101;
                break;
            case EBattle_Auto.AtkAndSkill:
                if (self != null && self.appearance != null)
                {
                    // The second table sits 1000 above the appearance's own ID, e.g. 205 becomes
                    // 1205.
                    m_AIID = bUseSecondAI ? (ushort)(self.appearance.AIID + 1000) : self.appearance.AIID;
                }
                else
                {
                    m_AIID = 101;
                }
                break;
        }
    }

    public uint ChargeTargetRoleID { get; set; }

    /// <summary>
    /// 召唤兽小怪加速冲刺..判断是否会撞到目标
    /// </summary>
    public void UpdateRushTargetPos(ref List<Vector3> iPaths)
    {
        if (iPaths == null || iPaths.Count == 0)
        {
            //主动停止移动(这个方法会清空路径)
            self.StopMove();
            return;
        }
        RoleController tempTarget = null;
        if (!Singleton<Stage>.Inst.roles.TryGetValue(ChargeTargetRoleID, out tempTarget))
        {
            // With no valid charge target the path is left as it is.
            return;
        }
        Vector3 tempTargetPos = iPaths[iPaths.Count - 1];
        Vector3 tempLastPos = iPaths.Count > 1 ? iPaths[iPaths.Count - 2] : self.position;

        //得到的目标位置如果近似于自己的位置，则直接取消本次路线
        if ((tempTargetPos - tempLastPos).sqrMagnitude < Math.Pow(self.radius + tempTarget.radius, 2))
        {
            iPaths.RemoveAt(iPaths.Count - 1);
            if (iPaths.Count == 0)
            {
                //主动停止移动(这个方法会清空路径)
                self.StopMove();
            }
            return;
        }
        // E.g. a 5-unit leg with radii 0.5 and 1 is cut to 3.5 units along the same direction,
        // then clamped to a standable point.
        float tempDis = (tempTargetPos - tempLastPos).magnitude - (self.radius + tempTarget.radius);
        iPaths[iPaths.Count - 1] = Singleton<Stage>.Inst.GetPosOfOnesCanStand(tempLastPos, self.radius,
            tempLastPos + (tempTargetPos - tempLastPos).normalized * tempDis, true);
    }

    #region WhirlWind
    private uint WhirlwindTargetRoleID;
    private int WhirlwindTargetTimes;
    private float WhirlwindLastUpdateTime;

    /// <summary>
    /// Every half second during the looping attack, moves toward a target until touching it,
    /// switching targets after three moves or when the target is gone.
    /// </summary>
    private void UpdateWhirlwind()
    {
        if (Time.time <= WhirlwindLastUpdateTime)
        {
            return;
        }
        // Stored as the next allowed time, so the 0.5 second gap holds, and TimeDelay can push it
        // back.
        WhirlwindLastUpdateTime = Time.time + 0.5f;

        if (WhirlwindTargetTimes >= 3 || WhirlwindTargetRoleID == 0
            || !Singleton<Stage>.Inst.roles.ContainsKey(WhirlwindTargetRoleID)
            || Singleton<Stage>.Inst.roles[WhirlwindTargetRoleID].isDead)
        {
            WhirlwindTargetTimes = 0;
            if (!SetWhirlwindTarget())
            {
                return;
            }
        }
        WhirlwindTargetTimes++;
        // Aims at the point short of the target by the sum of both radii, along the line between
        // them.
        Vector3 tempTargetPos = self.position + (Singleton<Stage>.Inst.roles[WhirlwindTargetRoleID].position - self.position).normalized *
            ((self.position - Singleton<Stage>.Inst.roles[WhirlwindTargetRoleID].position).magnitude -
            (self.radius + Singleton<Stage>.Inst.roles[WhirlwindTargetRoleID].radius));
        self.MoveToPosition(tempTargetPos, true, EMoveSender.AI);
    }
    /// <summary>
    /// 切换旋风目标
    /// </summary>
    private bool SetWhirlwindTarget()
    {
        // Resets the target first, so a failed search leaves no stale ID.
        WhirlwindTargetRoleID = 0;
        AIManager.GetAlternateTargets(self, ESkillTarget.Enemy, ref targets, true);
        if (targets.Count == 0)
        {
            return false;
        }
        float mostNearDist = float.MaxValue;
        foreach (uint _id in targets)
        {
            // Picks the nearest candidate by squared distance; ties keep the first one found.
            float _dist = (position - Singleton<Stage>.Inst.roles[_id].position).sqrMagnitude;
            if (_dist < mostNearDist)
            {
                WhirlwindTargetRoleID = _id;
                mostNearDist = _dist;
            }
        }
        return true;
    }
    #endregion
    /// <summary>
    /// 执行玩家手工指定的命令
    /// </summary>
    private bool ExecuteManualCommand()
    {
        if (self.isPlayerControl)
        {
            if (_BattleUI == null)
            {
                _BattleUI = UIs.GetUI<UIBattle>();
            }
            // 用于处理常规攻击按钮长按事件
            if (_BattleUI && _BattleUI.isVisible && _BattleUI.m_BtnSkillAy[0].m_Hold)
            {
                // A held attack button fires the first skill whenever it can and blocks AI even
                // while it can't.
                if (CanUseSkill(self.skills[0].ID) == EUseSkillCheckResult.Pass)
                {
                    UseSkill(self.skills[0].ID);
                    InputManualCommand(ECommandType.None);
                }
                return true;
            }

            if (m_CommandType == ECommandType.Move)
            {
                // The move target is kept until the role can move, so the command is retried every
                // tick.
                if (self.canMove)
                {
                    self.MoveToPosition(m_MoveTarget, true, EMoveSender.Player);
                    InputManualCommand(ECommandType.None);
                }
                return true;
            }

            if (m_CommandType == ECommandType.Skill)
            {
                // A queued skill waits until CanUseSkill passes, then fires once and clears the
                // command.
                if (CanUseSkill(m_SkillID) == EUseSkillCheckResult.Pass)
                {
                    UseSkill(m_SkillID);
                    InputManualCommand(ECommandType.None);
                }
                return true;
            }
            //手指滑动时会瞬间停止移动
            if (self.moveSender == EMoveSender.Player)
            {
                return true;
            }
            //手指滑动状态跳过AI
            if (UIJoystick.dragStart) {
                return true;
            }
        }
        return false;
    }

}
