/*
 * Simulates one combatant on the client: HP, action state with timed transitions, movement, attack
 * timing, skill and global cooldowns, and statuses. FightSimulator calls Update each frame; Update
 * advances rush, hit and loop-attack timers, moves to the queued next state, ticks statuses, and
 * every 0.5 s runs forced behaviour and HP-rate triggers. Attack picks the skill, derives hit and
 * end times from action data and speed, and sets state and cooldowns. When the hit time arrives,
 * Hit hands control to FightSimulator.FightUnitHitCalculate, which calls BeAttack and
 * TryToAddStatus on the targets. Display goes through the RoleController found by role ID; role ID
 * 0 has none and keeps HP unencoded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

#region FightUnit
public class FightUnit
{
    #region
    /// <summary>
    /// Seconds between runs of ForceDo and the HP-rate trigger check in Update.
    /// </summary>
    private const float SpecUpdateInterval = 0.5f;
    /// <summary>
    /// Owning simulator, used for unit lookups, the HP key, damage records and hit calculation.
    /// </summary>
    protected FightSimulator m_FightMgr;
    //RoleBattleData PVP下包含玩家信息以及该玩家的英雄列表，包含攻击力，生命值，技能等级等角色属性（战斗内的属性为最终属性）
    private RoleBattleData m_RoleData;

    //生命值
    private uint m_RoleHP;//视图层的血量不即时反应逻辑层的血量

    //角色行为状态(站，走，攻击，震荡，闪避)
    private ERoleState m_ActionState;
    /// <summary>
    /// State entered by ToNextRoleState when ActionStateEndTime passes.
    /// </summary>
    private ERoleState m_NextActionState;
    /// <summary>
    /// Absolute Time.time; zero means the current state has no timer and lasts until replaced.
    /// </summary>
    private float ActionStateEndTime;//状态结束时刻

    //本地表现位移部分数据
    private bool bMoving;
    /// <summary>
    /// Current move. TargetPos Vector3.zero means no active move.
    /// </summary>
    private MoveParas m_MoveParas;
    /// <summary>
    /// Scratch move built by attack, knockback, rush and status code. It is reset to an empty value
    /// after each use, except the attack lunge, which waits for m_AttackTime.MoveBegin.
    /// </summary>
    protected MoveParas m_SaveMoveParas;//需要延时的移动参数
    /// <summary>
    /// Appearance move speed scaled by 0.01; example 350 gives 3.5.
    /// </summary>
    public readonly float m_WalkMoveSpeed;
    #endregion

    #region 攻击相关属性
    /// <summary>
    /// Parameters of the player- or AI-started attack.
    /// </summary>
    private AttackParas m_ActiveAttackParas;
    private SkillSaveData m_AttackSkill;//摇杆手动攻击时，所对应技能
    /// <summary>
    /// Parameters of the current trigger skill, read only while m_AttackOrigin is Trigger.
    /// </summary>
    private AttackParas m_TriggerAttackParas;
    /// <summary>
    /// Chooses which of the two attack parameter sets and skills AttackSkill and m_AttackParas
    /// return.
    /// </summary>
    private EAttackOrigin m_AttackOrigin;
    /// <summary>
    /// Absolute times for the hit, the animation end and the delayed attack move. Zero means not
    /// pending.
    /// </summary>
    private AttackTime m_AttackTime;

    //上次使用普通攻击的时间
    private float m_LastNormalAttackTime;
    /// <summary>
    /// Last normal-attack ID in the combo chain. Zero means no combo in progress.
    /// </summary>
    private ushort m_LastNormalAttackID;
    #endregion

    #region CD、GCD、被反伤杀死后触发技能等相关属性
    //技能CD列表
    private float[] m_SkillCDTimes = new float[6];

    //被技能反伤打死后触发技能
    private uint m_LateTrigger_AttackerID;

    //技能触发相关
    //触发技能在战斗技能表中的列表索引
    private int m_TriggerSkillIndex = -1;

    /// <summary>
    /// Absolute time until which non-normal skills are blocked.
    /// </summary>
    private float m_GCDTime;
    #endregion

    //是否处于角色状态
    private bool m_IsInRoleStatus;

    //技能状态附加参数
    protected float m_UpdateChargeTargetPosTime;//冲锋技能，判断是否到达目标位置，同时更新目标位置
    /// <summary>
    /// Total action time in ms of the rush skill, replayed by RushFinish.
    /// </summary>
    protected ushort ChargeActionTime;
    /// <summary>
    /// Number of rush path updates in the current rush; UpdateRushPath stops the rush after ten.
    /// </summary>
    protected int m_UpdateChargeTimes;
    /// <summary>
    /// Absolute time of the next whirlwind hit; zero when finished.
    /// </summary>
    private float m_LoopAttackHitTime;
    /// <summary>
    /// Absolute time after which no more whirlwind hits are scheduled.
    /// </summary>
    private float m_LoopAttackEndTime;

    /// <summary>
    /// Action limits set and cleared by special statuses (Taunt, Crazy and others) and read by
    /// ForceDo and CheckCanUseActiveSkill.
    /// </summary>
    protected BitSingleFlag m_LimitActionStatusFlag;
    //保存自己施放的状态
    protected Dictionary<ushort, Status> m_Statuses = new Dictionary<ushort, Status>();
    /// <summary>
    /// Statuses indexed by EStatusKind. It holds the same objects as m_Statuses so effects of one
    /// kind can be walked directly.
    /// </summary>
    private HashSet<Status>[] m_StatusSets = new HashSet<Status>[5];
    /// <summary>
    /// Statuses to remove later. Removal is deferred so m_Statuses is never changed while it is
    /// being enumerated.
    /// </summary>
    private List<Status> m_WaitingDeleteStatuses = new List<Status>();

    //吸血比例
    public ushort m_VampireRate;
    //必定被暴击
    public BitSingleFlag m_MustBeCritFlag;
    //必定暴击
    public BitSingleFlag m_MustCritFlag;
    //忽略
    public BitSingleFlag m_IngoreFlag;

    //抵抗
    public BitMultiFlag m_BeResistFlag;
    public BitMultiFlag m_ResistFlag;
    public byte m_ResistRate;

    //免疫
    public BitMultiFlag m_ImmuneFlag;
    public byte m_ImmuneRate;
    public HitVerify m_LastBeSkillHit;

    //攻击伤害吸收光环
    private int[] m_AbsorbRates = new int[8];

    /// <summary>
    /// Time.time of the last ForceDo / HP-trigger pass.
    /// </summary>
    private float LastSpecUpdateTime;
    /// <summary>
    /// Unit that a Taunt status forces this unit to attack.
    /// </summary>
    private FightUnit m_ForceTargetRole;

    /// <summary>
    /// Order matters. The status sets are built before SetSkill because passive skills add
    /// statuses. HP is then taken from the appearance data, replacing any clamping done by
    /// CalcStatusAttribute during SetSkill. Non-zero role IDs start in Approach for 0.5 s, then
    /// drop to None.
    /// </summary>
    public FightUnit(RoleBattleData iRole, FightSimulator iFightMgr)
    {
        m_RoleData = iRole;
        m_FightMgr = iFightMgr;

        // Converts the appearance move speed to world units; example 350 becomes 3.5.
        m_WalkMoveSpeed = m_RoleData.m_Appearance.moveSpeed * 0.01f;

        for (int i = 0; i < m_StatusSets.Length; i++)
        {
            m_StatusSets[i] = new HashSet<Status>();
        }

        InitStaticFlag();
        SetSkill();

        //血量上限可能会有变化
        m_CurrentHp = m_RoleData.m_Appearance.currentHp;

        //总指挥不进行寻路
        if (m_RoleID != 0)
        {
            SetRoleState(ERoleState.Approach, 0.5f);
        }

        if (UIDebug.battleLog)
        {//记录角色战斗属性值
            D.Log("Role[" + m_RoleID + "] Attribute: " + '\n' + m_RoleData.m_Attr.ToString());
        }
    }
    #endregion

    #region property
    public ERoleState ActionState
    {
        get { return m_ActionState; }
    }

    //更新并返回是否在移动
    public bool m_bMoving
    {
        // Reading this refreshes the position first, so the read itself can end a finished move
        // and trigger StopMove.
        get
        {
            UpdatePosition();
            return bMoving;
        }
        // Setting the same value does nothing. Switching to false clears the move target and
        // resets the controller speed.
        private set
        {
            if (bMoving == value)
            {
                return;
            }

            bMoving = value;
            if (!bMoving)
            {
                StopMove();
                //恢复移动速度改为技能表现播放完后
                if (RoleCtrl != null)
                {
                    if (!RoleCtrl.moveSpeed.Equals(m_OriMoveSpeed))
                    {
                        RoleCtrl.moveSpeed = m_OriMoveSpeed * 100;
                    }
                }
            }
        }
    }

    public float m_OriMoveSpeed
    {
        // Whirlwind units move at 8 while looping; all other states use the walk speed. The
        // controller receives this value × 100.
        get { return m_ActionState == ERoleState.LoopAttack ? 8f : m_WalkMoveSpeed; }
    }

    //本次攻击的信息
    public AttackParas m_AttackParas
    {
        // During a trigger skill (origin Trigger) this returns the trigger parameters; otherwise
        // the active ones.
        get { return m_AttackOrigin == EAttackOrigin.Active ? m_ActiveAttackParas : m_TriggerAttackParas; }
    }

    public SkillSaveData AttackSkill
    {
        get { return m_AttackOrigin == EAttackOrigin.Active ? m_AttackSkill : m_TriggerSkill; }
    }

    public ushort AttackSkillID { get { return AttackSkill.ID; } }

    public EAttackOrigin AttackOrigin
    {
        get { return m_AttackOrigin; }
    }

    #region protected
    protected List<SkillSaveData> m_Skills
    {
        get { return m_RoleData.m_Skills; }
    }

    //技能CD接口
    public float GetSkillCDTime(int iSkillIndex)
    {
        // Returns the absolute end time of a cooldown slot, or 0 for an index outside the six
        // slots.
        if (iSkillIndex >= 0 && iSkillIndex < m_SkillCDTimes.Length)
        {
            return m_SkillCDTimes[iSkillIndex];
        }

        return 0;
    }
    #endregion

    public SkillSaveData m_TriggerSkill
    {
        get
        {
            // With no trigger skill a new empty SkillSaveData is returned each time; callers check
            // its ID against 0 before using it.
            if (m_TriggerSkillIndex == -1)
            {
                return new SkillSaveData();
            }

            return m_Skills[m_TriggerSkillIndex];
        }
    }

    #region dead
    public uint m_RoleID
    {
        get { return m_RoleData.ID; }
    }
    public Vector3 m_Pos
    {
        get
        {
            // The position is refreshed before being read, so a move that has arrived is ended
            // first.
            UpdatePosition();
            return m_RoleID > 0 ? RoleCtrl.position : Vector3.zero;
        }
    }
    public float m_RoleRadius
    {
        get { return m_RoleData.m_Appearance.radius; }
    }
    public bool m_IsDead
    {
        get { return m_ActionState == ERoleState.Dead; }
    }
    public uint m_CurrentHp
    {
        // For nonzero role IDs the stored value is HP XORed with the simulator key; XOR with the
        // same key gives it back. Example: HP 500 with key 1234 is stored as 1318, and 1318 XOR
        // 1234 is 500.
        get { return m_RoleID > 0 ? (m_RoleHP ^ m_FightMgr.XOR_Key) : m_RoleHP; }
        protected set { m_RoleHP = m_RoleID > 0 ? (value ^ m_FightMgr.XOR_Key) : (value); }
    }
    public uint m_MaxHp
    {
        get { return m_RoleData.m_Appearance.maxHp; }
    }
    public byte m_Force
    {
        get { return m_RoleData.m_Appearance.force; }
    }
    public ENpcRank m_NpcRank
    {
        get { return m_RoleData.m_Appearance.NpcRank; }
    }
    public ushort m_NpcStageID
    {
        get { return m_RoleData.m_Appearance.npcStageId; }
    }
    public EModelKind m_ModelKind
    {
        get { return m_RoleData.m_Appearance.m_ModelKind; }
    }
    public ushort m_Level
    {
        get { return m_RoleData.m_Appearance.level; }
    }
    public RoleController RoleCtrl
    {
        // Looked up from the stage's role table on every call; role ID 0 always yields null.
        get { return m_RoleID > 0 ? Singleton<Stage>.Inst.roles[m_RoleID] : null; }
    }
    public byte Star
    {
        get { return m_RoleData.m_Appearance.star; }
    }
    #endregion

    public bool IsInRoleStatus
    {
        get { return m_IsInRoleStatus; }
    }
    #endregion

    #region Common
    public void Update()
    {
        // Dead and ChangeScene units do nothing, including status ticks.
        if (m_ActionState == ERoleState.ChangeScene || m_ActionState == ERoleState.Dead)
        {
            return;
        }

        if (m_ActionState == ERoleState.Rush)
        {
            // While rushing, the path is refreshed each time the 0.1 s re-aim timer comes due.
            if (m_UpdateChargeTargetPosTime > 0 && m_UpdateChargeTargetPosTime <= Time.time)
            {
                UpdateRushPath();
            }
        }
        else if (m_ActionState == ERoleState.StartAction)
        {
            // Hit clears m_AttackTime.Hit, so the hit happens once per attack.
            if (m_AttackTime.Hit > 0 && m_AttackTime.Hit <= Time.time)
            {
                Hit();
            }

            //动画模型移动
            if (m_AttackTime.MoveBegin > 0 && m_AttackTime.MoveBegin <= Time.time)
            {
                // The attack lunge saved by SetAttackMove starts here once its delay has passed.
                MoveTo(m_SaveMoveParas);
                m_SaveMoveParas = new MoveParas();
                m_AttackTime.MoveBegin = 0;
            }
        }
        else if (m_ActionState == ERoleState.LoopAttack)
        {
            UpdateLoopAttack();
        }

        // Runs after the state-specific work, so a hit due in the same frame as the state's end
        // still happens.
        if (ActionStateEndTime > 0 && ActionStateEndTime <= Time.time)
        {
            ToNextRoleState();
        }

        // Each status whose CheckEffect reports a due effect deals its stored damage to this unit.
        // Its attacker, if alive, then gets the vampire heal and may fire a kill trigger.
        foreach (var s in m_Statuses.Values)
        {
            if (RoleCtrl != null && s.CheckEffect())
            {
                BeAttackParas bap = s.GetBeAttackParas();
                BeAttack(ref bap, s);

                FightUnit otherSide = m_FightMgr.GetFightUnit(s.Attacker);
                if (otherSide != null && !otherSide.m_IsDead)
                {
                    if (bap.RealVampire > 0)
                    {
                        otherSide.RoleCtrl.Hit(new RoleHitParas(ERoleHitKind.Heal, default(HitFlag), bap.RealVampire, otherSide.SetNewHP(bap.RealVampire)));
                    }

                    if (m_IsDead && otherSide.CanTriggerSkill(ETriggerCond.Kill))
                    {
                        if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= otherSide.m_TriggerSkill.TriggerRate)
                        {
                            otherSide.TriggerSkill();
                        }
                    }
                }
            }

            // Ended statuses are queued, not removed, because m_Statuses is being enumerated.
            if (s.bEnding)
            {
                m_WaitingDeleteStatuses.Add(s);
            }
        }

        DeleteStatuses();
        // This also fires any trigger skill that BeAttack deferred during a status tick.
        AfterBeAttackByDOT();

        // Taunt and Crazy behaviour and the HP-rate trigger run at most every 0.5 s, not every
        // frame.
        if (Time.time - LastSpecUpdateTime >= SpecUpdateInterval)
        {
            ForceDo();

            if (CanTriggerSkill(ETriggerCond.HpRate))
            {
                TriggerSkill();
            }

            LastSpecUpdateTime = Time.time;
        }
    }
    public void Disappear()
    {
        // Removes the unit without entering Dead. DeleteFightUnit then behaves according to the
        // simulator's current delete cause.
        Singleton<Stage>.Inst.RoleDisappear(m_RoleID, EObjectDisappear.None);
        m_FightMgr.DeleteFightUnit(m_RoleID);
    }

    //生成新HP
    public uint GetNewHP(int iHitValue)
    {
        // Damage is floored at 0 and healing capped at max HP. The uint and int operands are added
        // as long, so the sum cannot wrap. Example with HP 100 and max 300: −150 gives 0, +250
        // gives 300, −30 gives 70.
        if (iHitValue < 0)
        {//伤害
            if (m_CurrentHp < -iHitValue)
            {
                return 0;
            }
            else
            {
                return (uint)((long)m_CurrentHp + iHitValue);
            }
        }
        else if (iHitValue > 0)
        {
            if (m_CurrentHp + iHitValue > m_MaxHp || m_CurrentHp + iHitValue > uint.MaxValue)
            {//治疗
                return m_MaxHp;
            }
            else
            {
                return (uint)((long)m_CurrentHp + iHitValue);
            }
        }

        return m_CurrentHp;
    }

    public uint SetNewHP(int iHitValue)
    {
        //设置血量
        m_CurrentHp = GetNewHP(iHitValue);
        return m_CurrentHp;
    }

    //攻击相关.............................
    #region static flag 沉默，免疫伤害类型，KEY XOR
    //初始化静态FLAG
    private void InitStaticFlag()
    {
        // Units without character data get empty 16-bit resist and immune flags. Only NPC data
        // also supplies resist and immune rates; other units keep 0.
        CharacterData iCharData = m_RoleData.m_Appearance.characterData;
        if (iCharData == null)
        {
            m_BeResistFlag = new BitMultiFlag(16);
            m_ResistFlag = new BitMultiFlag(16);
            m_ImmuneFlag = new BitMultiFlag(16);
            return;
        }

        m_BeResistFlag = iCharData.GetBeResistFlag();
        m_ResistFlag = iCharData.GetResistFlag();
        m_ImmuneFlag = iCharData.GetImmuneFlag();

        if (iCharData is NpcData)
        {
            NpcData theNpc = iCharData as NpcData;
            m_ResistRate = theNpc.ResistRate;
            m_ImmuneRate = theNpc.ImmuneRate;
        }
    }
    #endregion

    //清除当前角色的状态(如怪进入新副本会清空震荡等效果)
    public void ClearState()
    {
        //清除状态
        RemoveDebuff();

        //进入战斗时，角色从无状态切入呼吸状态
        SetRoleState(ERoleState.None, 0, ERoleState.None, true);
    }

    //角色时间延迟处理(例：由于卡顿，推后计时节点)
    public void TimeDelay(float iDeltaTime)
    {
        // Every absolute timer that is set (above zero) is pushed back by the given time, so
        // pauses and stalls do not eat cooldowns or skip hits.
        if (ActionStateEndTime > 0)
        {
            ActionStateEndTime += iDeltaTime;
        }

        if (m_MoveParas.LastUpdateTick > 0)
        {
            m_MoveParas.LastUpdateTick += iDeltaTime;
        }

        if (m_AttackTime.Hit > 0)
        {
            m_AttackTime.Hit += iDeltaTime;
        }
        if (m_AttackTime.End > 0)
        {
            m_AttackTime.End += iDeltaTime;
        }
        if (m_AttackTime.MoveBegin > 0)
        {
            m_AttackTime.MoveBegin += iDeltaTime;
        }

        if (m_LastNormalAttackTime > 0)
        {
            m_LastNormalAttackTime += iDeltaTime;
        }

        //技能CD
        for (int i = 0; i < m_SkillCDTimes.Length; i++)
        {
            if (m_SkillCDTimes[i] > 0)
            {
                m_SkillCDTimes[i] += iDeltaTime;
            }
        }

        //GCD
        if (m_GCDTime > 0)
        {
            m_GCDTime += iDeltaTime;
        }

        foreach (Status s in m_Statuses.Values)
        {
            s.Delay(iDeltaTime);
        }

        // Controller and AI cooldown displays are resynced to the shifted times before the AI
        // shifts its own timers.
        UpdateRoleAICD();

        if (RoleCtrl != null && RoleCtrl.AI != null)
        {
            RoleCtrl.AI.TimeDelay(iDeltaTime);
        }
    }
    public void UpdateRoleAICD()
    {
        // Pushes the current cooldown end times into display objects. Without a controller, for
        // example role ID 0, they go into UIBattle.m_ScrollSkillCD by slot. With an AI, the GCD
        // and each running skill cooldown go to the AI's matching objects.
        CastDelay cd = null;

        //AI没有开启的情况下,怪物随主角移动，CD数据也需要更新并同步到UIBattle
        if (RoleCtrl == null)
        {
            for (int i = 0; i < m_SkillCDTimes.Length; i++)
            {
                if (m_SkillCDTimes[i] > Time.time)
                {
                    cd = UIBattle.m_ScrollSkillCD[i];
                    if (cd != null)
                    {
                        cd.completeTime = m_SkillCDTimes[i];
                    }
                }
            }
        }
        else if (RoleCtrl.AI != null)
        {
            if (m_GCDTime > Time.time)
            {
                cd = RoleCtrl.AI.GetGCD();
                if (cd != null)
                {
                    cd.completeTime = m_GCDTime;
                }
            }

            for (int i = 0; i < m_SkillCDTimes.Length; i++)
            {
                if (m_SkillCDTimes[i] > Time.time)
                {
                    // The cooldown slot index is also used as the skill-list index.
                    cd = RoleCtrl.AI.GetSkillCD(m_Skills[i].ID);
                    if (cd != null)
                    {
                        cd.completeTime = m_SkillCDTimes[i];
                    }
                }
            }
        }
    }

    //设置玩家排序后的技能等信息(参考ModelController_Listener._Player_SortSkills)
    public void SetSkills(List<SkillSaveData> iSkills)
    {
        // Replaces the skill list in the shared role data; cooldown slots keep following list
        // indexes.
        m_RoleData.m_Skills = iSkills;
    }

    public void ClearCD()
    {
        // Zeroing counts as ready, since every cooldown test compares the end time with Time.time.
        m_GCDTime = 0f;

        for (int i = 0; i < m_SkillCDTimes.Length; i++)
        {
            m_SkillCDTimes[i] = 0f;
        }

        // Without an AI, the summoner's scroll cooldown slots are emptied instead.
        if (RoleCtrl && RoleCtrl.AI)
        {
            RoleCtrl.AI.ClearAllCD();
        }//解决玩家进入战斗时，左下角技能可能会转动的问题
        else if (this == m_FightMgr.Summoner)
        {
            for (int i = 0; i < UIBattle.m_ScrollSkillCD.Length; i++)
            {
                UIBattle.m_ScrollSkillCD[i] = null;
            }
        }
    }

    #region Move
    //设置角色的状态，并通知显示层
    //iDuration为0表示一直保持
    public void SetRoleState(ERoleState iNewState, float iDuration = 0f, ERoleState iNextState = ERoleState.None, bool canOverlay = false)
    {
        // Without canOverlay, a request is refused while a timed state is still running. Dead can
        // never be left. A duration of 0 gives a state with no end time.
        if (!canOverlay && ActionStateEndTime > 0 && ActionStateEndTime > Time.time)
        {
            return;
        }

        if (m_ActionState == ERoleState.Dead)
        {
            return;
        }

        var oriState = m_ActionState;

        // The controller is told only when the state actually changes, but the next state and
        // timer are always reset.
        if (iNewState != m_ActionState)
        {
            m_ActionState = iNewState;
            if (RoleCtrl != null)
            {
                RoleCtrl.SetState(m_ActionState);
            }
        }

        m_NextActionState = iNextState;
        if (iDuration > 0f)
        {
            ActionStateEndTime = Time.time + iDuration;
        }
        else
        {
            ActionStateEndTime = 0;
        }

        // Entering Dead removes the model and then the unit itself; DeleteFightUnit may end the
        // phase or wipe a camp.
        if (m_ActionState == ERoleState.Dead)
        {
            RoleCtrl.moveSpeed = m_OriMoveSpeed * 100;
            //先干掉模型
            Singleton<Stage>.Inst.RoleDisappear(m_RoleID, EObjectDisappear.Die);
            m_FightMgr.DeleteFightUnit(m_RoleID);
        }
        else if (m_ActionState == ERoleState.None)
        {
            // Returning to None refreshes the position and resets the controller speed to the base
            // speed.
            UpdatePosition();
            //恢复移动速度改为技能表现播放完后
            if (RoleCtrl)
            {
                RoleCtrl.moveSpeed = m_OriMoveSpeed * 100;
            }
        }

        // Leaving either knockback or rush state cleans up movement or charge data that only those
        // states use.
        if (oriState == ERoleState.KnockBack && iNewState != ERoleState.KnockBack)
        {
            RoleCtrl.StopMove();
        }
        if (oriState == ERoleState.LoopAttack || iNewState == ERoleState.LoopAttack)
        {
            RoleCtrl.moveSpeed = m_OriMoveSpeed * 100;
        }

        if (oriState == ERoleState.Rush)
        {
            ClearCharge();
        }
    }
    //角色通知显示层(例：当前时间节点仍为攻击状态，下一个时间节点为空闲状态)
    private void ToNextRoleState()
    {
        //发动技能者
        float duration = 0;
        // Chains a timed state into its successor. EndAction lasts 0.1 s and then None.
        // ActionCanCut lasts until the attack's End time and then EndAction. Any other next state
        // has no timer. A normal attack thus goes StartAction, ActionCanCut, EndAction and then
        // None.
        ERoleState nextState = ERoleState.None;
        switch (m_NextActionState)
        {
            case ERoleState.EndAction:
                duration = 0.1f;//idle状态时间不需要
                m_AttackTime.End = 0;
                break;
            case ERoleState.ActionCanCut:
                duration = m_AttackTime.End - Time.time;
                nextState = ERoleState.EndAction;
                break;
            default:
                break;
        }
        SetRoleState(m_NextActionState, duration, nextState);
    }
    #endregion

    #region Move Attack
    //死亡
    protected virtual void Dead()
    {
        // Overlay is used so an unexpired timed state cannot delay death.
        SetRoleState(ERoleState.Dead, 0, ERoleState.None, true);
    }

    //移动相关............
    //修改本地预表现数据，并通知本地表现层
    public virtual void MoveTo(MoveParas iMoveParas)
    {
        // Units without a controller cannot move.
        if (RoleCtrl == null)
        {
            return;
        }

        //丢弃本次移动
        UpdatePosition();
        // The target may be adjusted or cancelled, so the equality check runs after it.
        CheckAndModifyTarget(ref iMoveParas);
        if (iMoveParas.TargetPos.Equals(m_Pos))
        {
            return;
        }

        m_MoveParas = iMoveParas;
        m_bMoving = true;
        //暂时保证冲锋加速，后续还是尽量避免该类型修改，不然推完通知改移动速度会产生问题，及时恢复速度可以考虑更新到角色移动速度属性上
        //恢复移动速度改为技能表现播放完后(结合StopMove()要修改，UpdatePosition修改无异常)
        //本次传入的速度与记录的速度不等时，对角色进行更新
        if (!RoleCtrl.moveSpeed.Equals(m_MoveParas.Speed))
        {
            // The controller expects speed × 100.
            RoleCtrl.moveSpeed = m_MoveParas.Speed * 100;
        }

        // For the local player, walk moves are not passed to the controller; only other move types
        // and other units are.
        if (m_RoleID != Singleton<Stage>.Inst.player.roleId || m_MoveParas.Type != EMoveType.Walk)
        {
            RoleCtrl.MoveToPosition(m_MoveParas.TargetPos, m_MoveParas.Type == EMoveType.Walk || m_MoveParas.Type == EMoveType.Rush || m_MoveParas.Type == EMoveType.ForceWalk,EMoveSender.Server);
        }

        if (UIDebug.battleLog)
        {//移动信息
            D.Log("FightUnit Ask Role[" + m_RoleID.ToString() + "] Move TargetPos: " + iMoveParas.TargetPos + ", Time: " + Time.time);
        }

        // Stamped after the move is sent, so the next UpdatePosition in the same frame returns at
        // once.
        m_MoveParas.LastUpdateTick = Time.time;
    }

    //更新本地预表现数据(Move相关接口会调用，即移动和位置信息相关接口使用前都调用此函数才和表现层保持一致)
    private void UpdatePosition()
    {
        // Runs at most once per frame. LastUpdateTick is stamped before m_Pos is read, and m_Pos
        // calls this method again, so the nested call returns immediately. The move ends when the
        // controller has no target or the unit is within 0.4 units of it (0.16 squared).
        if (m_MoveParas.TargetPos.Equals(Vector3.zero) || m_MoveParas.LastUpdateTick == Time.time)
        {
            return;
        }

        m_MoveParas.LastUpdateTick = Time.time;

        if (RoleCtrl && RoleCtrl.currentTargetPosition.Equals(Vector3.zero))
        {
            m_bMoving = false;
            return;
        }

        if ((m_MoveParas.TargetPos - m_Pos).sqrMagnitude < 0.16f)
        {
            m_bMoving = false;
            return;
        }
    }

    //停止移动
    private void StopMove()
    {
        // The position is refreshed first so the log reports where the unit actually stopped.
        UpdatePosition();

        m_MoveParas.TargetPos = Vector3.zero;
        if (UIDebug.battleLog)
        {
            D.Log("Role[" + m_RoleID.ToString() + "] FightUnit Stop Move Pos: " + m_Pos + ", Time: " + Time.time);
        }
    }

    //设置攻击时UI移动参数
    private void SetAttackMove(SkillData iSkillData, ActionData iActionData, double iAccelerateRate)
    {
        // Plans the attacker's lunge of 1.5 units toward the target. It starts after m_MoveStart
        // ms and lasts the move window, both scaled by the speed rate. Example: MoveStart 200,
        // MoveEnd 500, rate 1 gives a start after 0.2 s at speed 1.5 / 0.3 = 5.
        if (RoleCtrl == null)
        {
            return;
        }

        m_AttackTime.MoveBegin = 0;
        if (!m_FightMgr.IsSkillSpecialKnockBack(iActionData, m_RoleID, m_ActiveAttackParas.TargetRoleID))
        {
            return;
        }
        m_AttackTime.MoveBegin = Time.time + (float)Math.Ceiling(iActionData.m_MoveStart * iAccelerateRate) * 0.001f;
        m_SaveMoveParas.Type = EMoveType.Attack;
        m_SaveMoveParas.Speed = (float)(1.5f / ((iActionData.m_MoveEnd - iActionData.m_MoveStart) * 0.001 * iAccelerateRate));
        Vector3 dir = Singleton<Stage>.Inst.roles[m_ActiveAttackParas.TargetRoleID].localPosition - RoleCtrl.localPosition;
        dir.y = 0;
        m_SaveMoveParas.TargetPos = m_Pos + dir.normalized * 1.5f;
    }

    //设置被攻击时UI移动参数
    private void SetBeAttackMove(ref BeAttackParas iBeAttackParas)
    {
        // Pushes this unit 1.5 units away from the attacker at speed 10 straight away. Unless the
        // hit was dodged it also enters KnockBack for 0.5 s with overlay.
        ActionData actionData;
        if (!Singleton<Data>.Inst.m_ActionData.TryGetValue(Singleton<Data>.Inst.m_SkillData[iBeAttackParas.SkillID].ActionDataID, out actionData))
        {
            return;
        }

        if (!m_FightMgr.IsSkillSpecialKnockBack(actionData, iBeAttackParas.AttackerRoleID, m_RoleID, false))
        {
            return;
        }

        m_SaveMoveParas.Type = EMoveType.BeAttack;
        m_SaveMoveParas.Speed = 10f;
        Vector3 dir = m_Pos - m_FightMgr.GetRolePosition(iBeAttackParas.AttackerRoleID);
        dir.y = 0;
        m_SaveMoveParas.TargetPos = m_Pos + dir.normalized * 1.5f;

        if (!iBeAttackParas.Flag.m_Dodge)
        {
            SetRoleState(ERoleState.KnockBack, 0.5f, ERoleState.None, true);
        }

        MoveTo(m_SaveMoveParas);
        m_SaveMoveParas = new MoveParas();
    }

    //获取目标距离
    public float GetDistance(FightUnit iOther)
    {
        // Includes height, unlike the ground-plane scope checks.
        return (m_Pos - iOther.m_Pos).magnitude;
    }

    //获取目标距离
    public float GetDistance(Vector3 iPosition)
    {
        return (m_Pos - iPosition).magnitude;
    }

    //检查服务器寻路目标是否合理
    private void CheckAndModifyTarget(ref MoveParas iMoveParas)
    {
        // Walk, rush and forced-walk targets are kept as given. Other moves are clipped to the
        // nearest standable point, and a blocked attack move with a target role is cancelled by
        // setting the target to the current position.
        if (iMoveParas.Type == EMoveType.Walk || iMoveParas.Type == EMoveType.Rush || iMoveParas.Type == EMoveType.ForceWalk)
        {
            return;
        }

        Vector3 canStandPos = Singleton<Stage>.Inst.GetPosOfOnesCanStand(m_Pos, m_RoleData.m_Appearance.radius, iMoveParas.TargetPos);

        if (iMoveParas.TargetPos.Equals(canStandPos))
        {
            return;
        }

        if (iMoveParas.Type == EMoveType.Attack && m_ActiveAttackParas.TargetRoleID != 0)
        {//是攻击则不移动
            iMoveParas.TargetPos = m_Pos;
            return;
        }

        iMoveParas.TargetPos = canStandPos;
    }

    //瞬移
    public void Teleport(Vector3 iTargetPos, bool bNotify = true)
    {
        // Movement stops first so a leftover move target does not pull the unit away. With bNotify
        // false only the stored position changes.
        m_bMoving = false;//移动到达位置
        m_RoleData.m_Position = iTargetPos;
        if (bNotify && RoleCtrl != null)
        {
            RoleCtrl.TeleportToPosition(iTargetPos);
        }
    }
    #endregion

    #region 技能相关
    //设置主动技能列表(m_Skills[0]为普攻)
    private void SetSkill()
    {
        //被动技能产生被动效果
        for (int i = 0; i < m_Skills.Count; i++)
        {
            // Skills with no data or level 0 are skipped. If several trigger skills exist, the
            // last one's index is kept. Passive status-type skills add their statuses at the
            // skill's level.
            if (m_Skills[i].skillData == null || m_Skills[i].Level == 0)
            {
                continue;
            }

            if (m_Skills[i].skillData.IsTrigger)
            {
                m_TriggerSkillIndex = i;
            }
            else if (!m_Skills[i].skillData.isActive)
            {//非主动技能，产生状态
                if (m_Skills[i].skillData.DamageType == EDamageType.Status)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (m_Skills[i].skillData.statusAdds[j].statusID > 0)
                        {
                            TryToAddStatus(StatusFactory.Get(m_Skills[i].skillData.statusAdds[j].statusID, m_Skills[i].Level), this, ref DamageParas.Empty);
                        }
                    }
                }
            }
        }
    }

    //替代普通攻击为J1,J2,J3，并更新下一次使用的普通技能
    private bool SetNormalSkillID()
    {
        // Advances the normal-attack combo within the window set by Attack. IDs that are multiples
        // of 3 step back by 2 and others step up by 1, so 4, 5, 6 repeat as 4, 5, 6, 4. The next
        // ID follows the stored one, not the requested one. Any non-normal attack resets the
        // combo.
        if (Function.IsNormalAttack(m_ActiveAttackParas.SkillID))
        {
            //第一次施放普通攻击或者第一次超过时间无效
            if (m_LastNormalAttackID == 0 || Time.time > m_LastNormalAttackTime)
            {//J1
                m_LastNormalAttackID = m_ActiveAttackParas.SkillID;
            }
            else
            {//逻辑层替换允许的普通攻击
                if (m_LastNormalAttackID % 3 == 0)
                {//J3, J6->J4
                    m_LastNormalAttackID -= 2;
                }
                else
                {//J1->J2, J4->J5
                    m_LastNormalAttackID++;
                }

                m_ActiveAttackParas.SkillID = m_LastNormalAttackID;
            }
            return true;
        }
        m_LastNormalAttackTime = 0;
        m_LastNormalAttackID = 0;
        return false;
    }

    //返回普通攻击加速倍率
    private double GetNormalSkillAccelerate()
    {
        // Sword and pole weapons use a 1000 ms base and others 1333. Example: attack speed 60 with
        // a sword gives 60000 / 60 / 1000 = 1.0; the same speed with another weapon gives about
        // 0.75. The action's times are multiplied by this rate.
        int iWeaponTime = m_RoleData.m_Attr.WeaponType.In(EWeapon.Sword, EWeapon.PoleWeapon) ? 1000 : 1333;
        return 60000.0 / m_RoleData.m_Attr.AdvAttrs[(int)EAdvAttribute.AttackSpeed] / iWeaponTime;
    }

    /// <summary>
    /// Returns the skill's list position, which is also its cooldown slot, or −1 if absent.
    /// </summary>
    public int GetSkillIndex(ushort iSkillID)
    {
        for (int i = 0; i < m_Skills.Count; i++)
        {
            if (m_Skills[i].ID == iSkillID)
            {
                return i;
            }
        }

        return -1;
    }

    //(普通攻击时多关联色子和技能的攻击时间，获取技能相关信息)
    private int SetAttackSkill()
    {
        // Normal attacks build a level-1 skill for the combo ID and always use slot 0. Other
        // skills must be in the list; −1 makes Attack and SummonerSkill give up.
        if (SetNormalSkillID())
        {//强制产生技能
            m_AttackSkill = new SkillSaveData(m_ActiveAttackParas.SkillID, 1);
            return 0;
        }
        else
        {//普通技能
            int iRet = GetSkillIndex(m_ActiveAttackParas.SkillID);
            if (iRet != -1)
            {
                m_AttackSkill = m_Skills[iRet];
            }
            return iRet;
        }
    }
    //攻击相关............

    //修改本地预表现数据，通知本地表现层
    //iBeginTime主动发起攻击时，不用传参
    public virtual void Attack(AttackParas iAttackParas, DateTime iBeginTime = default(DateTime))
    {
        // Sets up a whole attack. It picks the skill, converts the action's table times with the
        // speed rate, schedules hit and end, plans the lunge, sets the action state for the
        // skill's kind, then starts cooldowns and pays the HP cost. Missing controller, skill or
        // action data abort before any state changes.
        if (RoleCtrl == null)
        {
            return;
        }

        //设置本次攻击参数
        m_ActiveAttackParas = iAttackParas;

        int iRet = SetAttackSkill();
        if (iRet == -1)
        {
            return;
        }

        SkillData iSkillData = AttackSkill.skillData;   //普通攻击或技能(非触发技能)
        if (iSkillData == null)
        {
            return;
        }

        ActionData actionData;
        if (!Singleton<Data>.Inst.m_ActionData.TryGetValue(iSkillData.ActionDataID, out actionData))
        {
            return;
        }

        // Reading m_bMoving refreshes the move; an ongoing move is then stopped so the animation
        // plays in place.
        if (m_bMoving)
        {
            m_bMoving = false;
        }

        if (iSkillData.kind == ESkillKind.RemoveDebuff)
        {
            RemoveDebuff();
        }

        bool bNormalAttack = Function.IsNormalAttack(iAttackParas.SkillID);
        //通用(引导需要)
        double iAccelerateRate = iSkillData.animationAccelerate * 0.001;

        //模型动作加速
        if (bNormalAttack)
        {
            iAccelerateRate = GetNormalSkillAccelerate();
        }

        float iTotalTime = (float)Math.Ceiling(actionData.m_TotalTime * iAccelerateRate);

        if (iBeginTime != default(DateTime))
        {
            // Charge skills keep the local rate because their timing depends on the rush, not on
            // the animation.
            if (AttackSkill.skillData.kind != ESkillKind.Charge)
            {
                // A server start time is moved onto the local clock. The rate is then taken on the
                // table's time so the animation ends when it would have ended on the server. For
                // example, if the action is 1000 ms and 400 ms have passed, the rate becomes 0.6.
                DateTime iEndTime = iBeginTime.Add(-Singleton<Role>.Inst.serverTimeSpan).AddMilliseconds(iTotalTime);
                iAccelerateRate = (float)((iEndTime - DateTime.Now).TotalMilliseconds / actionData.m_TotalTime);
                iAccelerateRate = Math.Max(iAccelerateRate, 0.1f); //至少是0.1加速倍率(配置10倍减速都是很夸张了，正常（3-5倍加速）最多有服务器传过来的1-2秒的误差)
                iTotalTime = (float)Math.Ceiling(actionData.m_TotalTime * iAccelerateRate);
            }
        }

        // A normal attack stays uncuttable until the later of its first hit and move end, plus 250
        // ms. Example: first hit 300 ms, move end 500 ms, rate 1 gives 750 ms of StartAction.
        float iMaxWeaponTime = Mathf.Max(actionData.m_Hits[0], actionData.m_MoveEnd)+ 250;//(武器时长用最长的判断,施法目标获取武器时长)
        // Only the first hit time is used; actions with several hits deal damage once here.
        float iHurtTime = (float)Math.Ceiling(actionData.m_Hits[0] * iAccelerateRate);      //多次打击保留第一次
        float iActionTime = (float)Math.Ceiling(iMaxWeaponTime * iAccelerateRate);

        m_AttackTime.Hit = Time.time + iHurtTime * 0.001f;
        m_AttackTime.End = Time.time + iTotalTime * 0.001f;

        // Runs after the times are set; it schedules the lunge on its own clock,
        // m_AttackTime.MoveBegin.
        SetAttackMove(iSkillData, actionData, iAccelerateRate);

        // Normal attacks become cuttable after the action time and start the combo window:
        // animation end plus 0.75 s.
        if (bNormalAttack)
        {
            //普通攻击效果时间即将排序CD表以及上一次普通攻击时间
            SetRoleState(ERoleState.StartAction, iActionTime * 0.001f, ERoleState.ActionCanCut, true);

            // The target position is passed only when the target ID is not in the stage's role
            // table; otherwise Vector3.zero.
            RoleCtrl.SkillStart(AttackSkillID, (ushort)iTotalTime, m_ActiveAttackParas.TargetRoleID, Singleton<Stage>.Inst.roles.ContainsKey(m_ActiveAttackParas.TargetRoleID) ? Vector3.zero : m_ActiveAttackParas.TargetPos);
            //记录普通攻击的时间点，方便判断CD
            m_LastNormalAttackTime = Time.time + iTotalTime * 0.001f + 0.75f;
        }
        else
        {
            //GCD,设置全局CD
            m_GCDTime = Time.time + 1.5f;
            if (RoleCtrl.AI != null)
            {
                RoleCtrl.AI.SetGCD(1.5f);
            }

            if (AttackSkill.skillData.kind == ESkillKind.Charge)
            {
                // A rush may last at most 3 s before EndAction. The total action time is stored by
                // UpdateRushPath for RushFinish.
                SetRoleState(ERoleState.Rush, 3f, ERoleState.EndAction, true);
                UpdateRushPath((ushort)iTotalTime);
            }
            else if (AttackSkill.skillData.kind == ESkillKind.Whirlwind)
            {
                // Whirlwind skills loop for the skill's duration with hits scheduled by
                // UpdateLoopAttack; the controller plays the effect without an action animation.
                SetRoleState(ERoleState.LoopAttack, m_AttackSkill.DurationSecs, ERoleState.EndAction, true);
                UpdateLoopAttack(true);
                if (RoleCtrl)
                {
                    RoleCtrl.SkillStartNoAction(AttackSkill.ID);
                }
            }
            else
            {
                if (AttackSkill.skillData.kind == ESkillKind.FlashHit)
                {//闪尽：距离较远，直接瞬移到目标身边
                    // Flash-hit skills teleport beside the target before the animation starts.
                    FlashTo(iAttackParas.TargetRoleID, AttackSkill.skillData.ChargePosition);
                }

                SetRoleState(ERoleState.StartAction, (float)iTotalTime * 0.001f, ERoleState.EndAction, true);

                RoleCtrl.SkillStart(AttackSkillID, (ushort)iTotalTime, m_ActiveAttackParas.TargetRoleID, Singleton<Stage>.Inst.roles.ContainsKey(m_ActiveAttackParas.TargetRoleID) ? Vector3.zero : m_ActiveAttackParas.TargetPos);
            }
        }

        //设置技能CD
        if (AttackSkill.CoolDownSecs > 0)
        {
            // Cooldown is cut by ShortenCD × 0.1 s, never below 3 s, and force-1 units get 10 s
            // more while bFriendlyExtendCD is set. Example: 12 s with ShortenCD 40 gives 8 s; 5 s
            // with 40 gives 1 s, raised to 3 s.
            float statusShortenCD = GetSpecEffectValue(EStatusSpecEffect.ShortenCD, true) * 0.1f;
            float cdSeconds = Math.Max(AttackSkill.CoolDownSecs - statusShortenCD, 3f);
            if (m_Force == 1 && BattleManager.bFriendlyExtendCD)
            {
                cdSeconds += 10;
            }
            m_SkillCDTimes[iRet] = Time.time + cdSeconds;
            if (RoleCtrl.AI != null)
            {
                RoleCtrl.AI.SetSkillCD(AttackSkill.ID, (uint)(cdSeconds * 1000));
            }
        }

        if (AttackSkill.CostHP > 0)
        {
            // The HP cost is applied last. CheckCanUseActiveSkill requires the cost to be below
            // current HP.
            RoleCtrl.Hit(new RoleHitParas(ERoleHitKind.BuckleBlood, default(HitFlag), -AttackSkill.CostHP, SetNewHP(-AttackSkill.CostHP)));
        }
    }

    //实际造成伤害
    public void Hit()
    {
        //修改自己伤害，通知目标修改血量
        m_FightMgr.FightUnitHitCalculate(this);

        // Cleared after the calculation so Update does not call Hit again for this attack.
        m_AttackTime.Hit = 0;
    }

    //被攻击
    public virtual void BeAttack(ref BeAttackParas iBeAttackParas, Status iDOT = null)
    {
        // Applies one incoming hit or status tick. It computes the new HP, plays knockback, works
        // out vampire and absorb amounts, rolls trigger skills, applies and shows the HP change,
        // records damage, and then handles death or the survivor's follow-ups. iDOT is the ticking
        // status, or null for a direct hit.
        if (RoleCtrl == null)
        {
            return;
        }

        bool bCounterDamage = false;
        // Only direct hits can purge debuffs (SpecFlag[3]) or DOTs (SpecFlag[4]); a status tick
        // cannot remove statuses while they are being enumerated.
        if (iDOT == null)
        {
            if (iBeAttackParas.SpecFlag[3])
            {
                RemoveDebuff();
            }
            if (iBeAttackParas.SpecFlag[4])
            {
                RemoveDOT();
            }
        }

        uint iOriHP = m_CurrentHp;
        // New HP is computed but not stored yet, so vampire and absorb can still change it.
        uint iCurHP = GetNewHP(iBeAttackParas.HitValue);

        if (iBeAttackParas.SkillID > 0)
        {
            SetBeAttackMove(ref iBeAttackParas);
        }

        //iRealHitValue为扣血值，则iRealVampire > 0
        if (iBeAttackParas.VampireRate > 0 && !m_ImmuneFlag[11])
        {
            // Vampire uses the HP actually lost before absorb, scaled by rate / 10000. Example:
            // 400 HP lost at rate 1500 gives 60. Units with immune flag 11 give none.
            iBeAttackParas.RealVampire = (int)Math.Floor((long)(iOriHP - iCurHP) * iBeAttackParas.VampireRate * 0.0001);
        }

        //外功伤害、内功伤害以及特殊伤害吸收光环
        int iAddValue = 0;
        if (iBeAttackParas.BeAttackOrigin == EAttackOrigin.Active || iBeAttackParas.BeAttackOrigin == EAttackOrigin.Status)
        {
            // For active and status damage, add = floor(−HitValue × absorb rate / 10000), and HP
            // is recomputed from HitValue + 2 × add. Example: −1000 at rate 2000 gives add 200 and
            // a stored HP change of −600.
            iAddValue = (int)Math.Floor(-iBeAttackParas.HitValue * GetAbsorbRate(iBeAttackParas.DamageType) * 0.0001);
            if (iAddValue > 0)
            {
                iCurHP = GetNewHP(iBeAttackParas.HitValue + iAddValue * 2);
            }
        }

        // Only active hits can roll this unit's own trigger skill or counter damage, so reflected
        // damage never reflects again.
        if (iBeAttackParas.BeAttackOrigin == EAttackOrigin.Active)
        {
            //iBeAttackParas.HitValue这个定义是血量对该角色的影响值(负数伤害)
            if (iBeAttackParas.HitValue < 0 && iCurHP != 0)
            {
                // Survivors of damage roll on a Hurt trigger, or on a Block trigger when the hit
                // was blocked. A success only marks Destiny; the skill fires later if the unit
                // survives.
                if (CanTriggerSkill(ETriggerCond.Hurt) || (iBeAttackParas.Flag[EHitFlag.Block] && CanTriggerSkill(ETriggerCond.Block)))
                {
                    if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate)
                    {
                        iBeAttackParas.Flag[EHitFlag.Destiny] = true;
                    }
                }

                if (GetSpecEffect(EStatusSpecEffect.CounterDamage, false) != null)
                {
                    bCounterDamage = true;
                }
            }
            else if (iBeAttackParas.HitValue == 0 && iBeAttackParas.Flag[EHitFlag.Dodge] && CanTriggerSkill(ETriggerCond.Dodge))
            {
                if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate)
                {
                    iBeAttackParas.Flag[EHitFlag.Destiny] = true;
                }
            }
        }

        CheckBeCritTrigger(ref iBeAttackParas);

        //手动攻击产生
        ERoleHitKind kind = ERoleHitKind.BeSkillAttack;
        ushort id = 0;
        switch (iBeAttackParas.BeAttackOrigin)
        {
            case EAttackOrigin.Active:
            case EAttackOrigin.Trigger:
                kind = ERoleHitKind.BeSkillAttack;
                id = iBeAttackParas.SkillID;
                break;
            case EAttackOrigin.Status:
                kind = ERoleHitKind.Status;
                id = iBeAttackParas.StatusID;
                break;
            case EAttackOrigin.CounterDamage:
            default:
                kind = ERoleHitKind.StrikeBack;
                id = 0;
                break;
        }
        // HP is stored before the display call and before death handling.
        m_CurrentHp = iCurHP;
        //客户端显示扣血，需要死亡数值(已死亡不扣除伤害)
        RoleCtrl.Hit(new RoleHitParas(kind, iBeAttackParas.Flag, iBeAttackParas.HitValue, iCurHP, iBeAttackParas.AttackerRoleID, id));
        if (iAddValue > 0 && m_CurrentHp > 0)
        {
            RoleCtrl.Hit(new RoleHitParas(ERoleHitKind.Heal, default(HitFlag), iAddValue, iCurHP));
        }

        // The signed change is recorded; AddDamageRecord keeps only decreases.
        m_FightMgr.AddDamageRecord(iBeAttackParas.AttackerRoleID, Convert.ToInt64(iCurHP) - Convert.ToInt64(iOriHP));

        if (m_CurrentHp == 0)
        {
            // In PVP, the killing blow is recorded for checking, by skill hit or by status tick.
            if (DamageCalculate.m_BattleKind == EBattleKind.PVP)
            {
                if (kind == ERoleHitKind.BeSkillAttack)
                {
                    NumericalVerify.RecordSkillHit(this, iOriHP);
                }
                else if (kind == ERoleHitKind.Status)
                {
                    NumericalVerify.RecordStatusHit(this, iOriHP, iDOT);
                }
            }

            Dead();
        }
        else
        {
            if (iBeAttackParas.SpecFlag[5])
            {
                RemoveAddAttrBuff();
            }

            if (iBeAttackParas.Flag[EHitFlag.Destiny])
            {
                // During a status tick the trigger is deferred to AfterBeAttackByDOT. The trigger
                // may add statuses to this unit while Update is enumerating them.
                if (iDOT == null)
                {
                    TriggerSkill(iBeAttackParas.AttackerRoleID);
                }
                else
                {
                    m_LateTrigger_AttackerID = iBeAttackParas.AttackerRoleID;
                }
            }

            //Receive Damage Trigger
            if (bCounterDamage)
            {
                CounterDamage(ref iBeAttackParas);
            }

            //战士嗜血
            if (m_LimitActionStatusFlag[(int)EStatusLimitAction.Crazy] && iCurHP - iOriHP > 0 && UnityEngine.Random.Range(0, 4) == 0)
            {
                if (iDOT == null)
                {
                    DeleteStatus(GetSpecEffect(EStatusSpecEffect.Crazy, false));
                }
                else
                {
                    m_WaitingDeleteStatuses.Add(GetSpecEffect(EStatusSpecEffect.Crazy, false));
                }
            }

            // Damage to a general can end the battle phase even though it did not die.
            if (RoleCtrl.m_IsGeneral)
            {
                BattleManager.Inst.CheckAndDoPhaseFinish();
            }
        }
    }

    //检查被必暴状态施法目标是否能触发必暴
    protected void CheckBeCritTrigger(ref BeAttackParas iBeAttackParas)
    {
        // Only active hits and the first tick of a status (StatusCounter 1) count, and only if
        // critical. A BeCritTrigger status puts the status named by its first attribute value on
        // the attacker. Otherwise a BeCrit trigger skill may be rolled.
        if (iBeAttackParas.BeAttackOrigin != EAttackOrigin.Active && iBeAttackParas.BeAttackOrigin != EAttackOrigin.Status)
        {
            return;
        }

        if (iBeAttackParas.BeAttackOrigin == EAttackOrigin.Status && iBeAttackParas.StatusCounter != 1)
        {
            return;
        }

        if (!iBeAttackParas.Flag[EHitFlag.Critical])
        {
            return;
        }

        //被暴击震击状态
        Status counterStatus = GetSpecEffect(EStatusSpecEffect.BeCritTrigger, false);
        if (counterStatus != null)
        {//给攻击目标添加状态
            FightUnit other = m_FightMgr.GetFightUnit(iBeAttackParas.AttackerRoleID);
            if (other == null)
            {
                return;
            }

            Status s = StatusFactory.Get(counterStatus.statusData.attributeAdd[0].value, counterStatus.Level);
            other.TryToAddStatus(s, this, ref DamageParas.Empty);
        }
        else if (CanTriggerSkill(ETriggerCond.BeCrit))
        {
            if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate)
            {
                iBeAttackParas.Flag[EHitFlag.Destiny] = true;
            }
        }
    }

    //检查触发技能开关
    public bool CanTriggerSkill(ETriggerCond iCond)
    {
        // A trigger needs an existing trigger skill, a matching condition and an expired cooldown.
        // For HpRate, TriggerRate is an HP threshold, not a chance. Example: TriggerRate 3000
        // passes while HP is below 30 % of max, such as 250 of 1000.
        if (m_TriggerSkill.ID == 0)
        {
            return false;
        }
        if (m_TriggerSkill.skillData.TriggerCond != iCond)
        {
            return false;
        }
        if (m_SkillCDTimes[m_TriggerSkillIndex] > Time.time)
        {
            return false;
        }
        if (iCond == ETriggerCond.HpRate)
        {//每次都有概率需要判断HP
            if (m_TriggerSkill.TriggerRate * 0.0001 <= (double)m_CurrentHp / m_MaxHp)
            {
                return false;
            }
        }
        return true;
    }

    //触发技能
    public void TriggerSkill(uint iAttackerID = 0)
    {
        // Fires the trigger skill at once. Enemy skills target the given attacker, or the best
        // target found; with no target it stops before the cooldown is set. Friendly skills target
        // this unit.
        if (m_TriggerSkill.ID == 0)
        {
            return;
        }

        m_TriggerAttackParas.SkillID = m_TriggerSkill.ID;
        if (m_TriggerSkill.skillData.TargetRoleKind == ESkillTarget.Enemy)
        {//对敌方的技能
            m_TriggerAttackParas.TargetRoleID = iAttackerID;
            if (m_TriggerAttackParas.TargetRoleID == 0)
            {
                m_TriggerAttackParas.TargetRoleID = FindTriggerTarget();
            }
            if (m_TriggerAttackParas.TargetRoleID == 0)
            {
                return;
            }
            m_TriggerAttackParas.TargetRolePos = m_FightMgr.GetRolePosition(m_TriggerAttackParas.TargetRoleID);
        }
        else
        {//对己方的技能
            m_TriggerAttackParas.TargetRoleID = (uint)m_RoleID;
            m_TriggerAttackParas.TargetRolePos = m_Pos;
        }

        m_TriggerAttackParas.TargetPos = m_TriggerAttackParas.TargetRolePos;

        //计算伤害被动技能发动
        m_AttackOrigin = EAttackOrigin.Trigger;
        m_FightMgr.FightUnitHitCalculate(this);

        //设置技能CD
        if (m_TriggerSkill.CoolDownSecs > 0)
        {
            m_SkillCDTimes[m_TriggerSkillIndex] = Time.time + m_TriggerSkill.CoolDownSecs;
        }

        m_AttackOrigin = EAttackOrigin.Active;

        if (m_TriggerSkill.skillData.TriggerCond == ETriggerCond.Normal || m_TriggerSkill.skillData.TriggerCond == ETriggerCond.Kill)
        {
            ShowDestiny();
        }
    }

    //表现层
    private void ShowDestiny()
    {
        // Plays the Destiny effect on this unit's controller; used for trigger skills fired on
        // normal attacks and kills.
        HitFlag iBeAttackHitFlag = new HitFlag();
        iBeAttackHitFlag[EHitFlag.Destiny] = true;
        RoleCtrl.Destiny(iBeAttackHitFlag);
    }

    //CheckCanUseActiveSkill
    public bool CheckCanUseActiveSkill(ushort iSKillID, bool iTwiceCheck = false)
    {
        // With iTwiceCheck, the type, GCD, cooldown and HP-cost checks are skipped and only the
        // state and status limits are tested. Normal attacks ignore the global cooldown.
        if (m_ActionState == ERoleState.Dead)
        {
            return false;
        }

        int iSkillIndex = GetSkillIndex(iSKillID);
        if (iSkillIndex == -1)
        {
            return false;
        }

        //防止多次进入(上层调用后再次进入的防止)
        if (!iTwiceCheck)
        {//第一次进入判断
            if (m_Skills[iSkillIndex].skillData.ActiveType != ESkillActiveType.Active)
            {
                return false;
            }
            if (!Function.IsNormalAttack(iSKillID) && m_GCDTime > Time.time)
            {
                return false;
            }
            if (m_SkillCDTimes[iSkillIndex] > Time.time)
            {
                return false;
            }
            if (m_Skills[iSkillIndex].CostHP >= m_CurrentHp)
            {//技能消耗血量
                return false;
            }
        }
        // Cleanse skills have their own limits, so they can be allowed while other skills are
        // blocked.
        if (m_Skills[iSkillIndex].skillData.kind == ESkillKind.RemoveDebuff)
        {
            if (!m_LimitActionStatusFlag.CanUseRemoveSkill())
            {//头晕,昏睡状态
                return false;
            }
            if (!m_ActionState.CanUseRemoveSkill())
            {//避免出现边界问题
                return false;
            }
            return true;
        }
        else if (Function.IsNormalAttack(iSKillID))
        {
            if (!m_ActionState.CanUseAllSkill())
            {
                return false;
            }

            if (!m_LimitActionStatusFlag.CanUseNormalAttack())
            {
                return false;
            }
            return true;
        }
        else
        {
            if (!m_ActionState.CanUseAllSkill())
            {
                return false;
            }
            if (!m_LimitActionStatusFlag.CanUseAllSkill())
            {
                return false;
            }
            return true;
        }
    }

    //被伤害反弹状态
    protected void CounterDamage(ref BeAttackParas iBeAttackParas)
    {
        // Reflects part of the hit using the strongest CounterDamage status: HitValue × value /
        // 10000, at least MinDamage. Example: −2000 at value 3000 reflects −600. The reflection
        // has origin CounterDamage, so the attacker's BeAttack does no absorb, triggers or counter
        // of its own.
        Status counterStatus = GetSpecEffect(EStatusSpecEffect.CounterDamage, true);
        if (counterStatus == null)
        {
            return;
        }

        FightUnit other = m_FightMgr.GetFightUnit(iBeAttackParas.AttackerRoleID);
        // Attackers already removed from battle or carrying immune flag 12 take no reflection.
        if (other == null || other.m_ImmuneFlag[12])
        {//攻击者已死亡或免疫反伤
            return;
        }

        BeAttackParas bap;
        bap = new BeAttackParas();
        bap.AttackerRoleID = m_RoleID;
        bap.HitValue = (int)Math.Floor(iBeAttackParas.HitValue * counterStatus.GetAttrEffect(0).value * 0.0001);
        bap.HitValue = Math.Min(bap.HitValue, -DamageCalculate.MinDamage);
        bap.BeAttackOrigin = EAttackOrigin.CounterDamage;
        other.BeAttack(ref bap);

        // Killing the attacker by reflection can fire this unit's Kill trigger.
        if (other.m_IsDead)
        {
            if (DamageCalculate.m_BattleKind == EBattleKind.PVP)
            {
                NumericalVerify.RecordCounterDamager(other, this, iBeAttackParas.HitValue, bap.HitValue);
            }

            if (CanTriggerSkill(ETriggerCond.Kill))
            {
                if (DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate)
                {
                    TriggerSkill();
                }
            }
        }
    }

    //总指挥技能配置
    public void SummonerSkill(AttackParas iAttackParas)
    {
        // Summoner skills hit at once with no animation timing or state change. They set the 1.5 s
        // global cooldown and the simulator's summoner cooldown on the skill's slot.
        m_ActiveAttackParas = iAttackParas;

        int iRet = SetAttackSkill();
        if (iRet == -1)
        {
            return;
        }

        m_FightMgr.FightUnitHitCalculate(this);

        Singleton<Stage>.Inst.player.SummonerEffect(m_AttackSkill.ID);

        m_GCDTime = Time.time + 1.5f;
        m_SkillCDTimes[iRet] = Time.time + m_FightMgr.SummerSkillCDSecs;

        UIBattle iBattleUI = UIs.GetUI<UIBattle>();
        if (iBattleUI)
        {
            iBattleUI.MysteryScroll_Show(m_Skills[iRet].ID, m_FightMgr.SummerSkillCDSecs);
        }
    }

    //小伙伴技能配置
    public void FriendSkill(AttackParas iAttackParas)
    {
        // Builds a level-1 skill from the ID and hits at once; no skill slot is used, so no
        // cooldown is set.
        m_ActiveAttackParas = iAttackParas;

        m_AttackSkill = new SkillSaveData(iAttackParas.SkillID, 1);
        if (m_AttackSkill.skillData == null)
        {
            return;
        }

        m_FightMgr.FightUnitHitCalculate(this);
    }

    //计算触发技能的目标
    private static HashSet<uint> targets = new HashSet<uint>();
    /// <summary>
    /// Fills a shared static set with candidate targets, then asks AIManager for the main target.
    /// It returns 0 when none is found or the distance result is not Normal.
    /// </summary>
    private uint FindTriggerTarget()
    {
        //先从当前目标中找
        AIManager.GetAlternateTargets(RoleCtrl, m_TriggerSkill.skillData.TargetRoleKind, ref targets);
        RoleController targetRoleCtrl;
        Vector3 targetPos;
        EDistanceTip iTip = AIManager.GetSkillMainTarget(RoleCtrl, m_TriggerSkill, targets, out targetRoleCtrl, out targetPos);   //优先找可攻击目标，不存在则找最近目标
        return (targetRoleCtrl == null || iTip != EDistanceTip.Normal) ? 0 : targetRoleCtrl.roleId;
    }

    /// <summary>
    /// The first call, with a nonzero action time, resets the update count, stores the action time
    /// and points the AI at the target. Every call counts, and the 11th stops the controller's
    /// movement. Re-aims skip the move once the two units' radii touch. Otherwise the unit runs at
    /// speed 48 to the target's current position and re-aims after 0.1 s.
    /// </summary>
    protected virtual void UpdateRushPath(ushort iActionTime = 0)
    {
        if (RoleCtrl.AI == null)
        {
            return;
        }

        if (iActionTime != 0)
        {
            m_UpdateChargeTimes = 0;
            ChargeActionTime = iActionTime;
            RoleCtrl.AI.ChargeTargetRoleID = m_AttackParas.TargetRoleID;
        }

        m_UpdateChargeTimes++;
        if (m_UpdateChargeTimes > 10)
        {
            RoleCtrl.StopMove();
            return;
        }

        FightUnit rushTarget = m_FightMgr.GetFightUnit(m_AttackParas.TargetRoleID);
        if (rushTarget == null || rushTarget.m_IsDead || (iActionTime == 0 && (m_Pos - rushTarget.m_Pos).sqrMagnitude < Math.Pow(m_RoleRadius + rushTarget.m_RoleRadius, 2)))
        {
            return;
        }

        m_SaveMoveParas.TargetPos = rushTarget.m_Pos;
        m_SaveMoveParas.Type = EMoveType.Rush;
        m_SaveMoveParas.Speed = 48;
        MoveTo(m_SaveMoveParas);
        m_SaveMoveParas = new MoveParas();

        m_UpdateChargeTargetPosTime = Time.time + 0.1f;
    }

    public void RushFinish()
    {
        // Ignored unless still rushing; rushes cancelled by another state change are not finished
        // here.
        if (m_ActionState != ERoleState.Rush)
        {//死亡时已经把冲锋取消
            return;
        }

        m_bMoving = false;
        FightUnit rushTarget = m_FightMgr.GetFightUnit(m_AttackParas.TargetRoleID);
        //追踪实体可能未被添加,突飞拥有者死亡,角色死亡后变成NULL
        if (rushTarget != null && !rushTarget.m_IsDead)
        {
            // A live target gets the charge animation and an immediate hit. Otherwise the rush
            // just ends with a 0.1 s EndAction.
            RoleCtrl.SkillStart(AttackSkillID, ChargeActionTime, 0, Vector3.zero);
            SetRoleState(ERoleState.StartAction, ChargeActionTime * 0.001f, ERoleState.EndAction, true);

            Hit();
        }
        else
        {
            SetRoleState(ERoleState.EndAction, 0.1f, ERoleState.None, true);
        }
    }

    /// <summary>
    /// Called when leaving Rush, so a later Update does not keep re-aiming.
    /// </summary>
    private void ClearCharge()
    {
        if (RoleCtrl.AI != null)
        {
            RoleCtrl.AI.ChargeTargetRoleID = 0;
        }

        m_UpdateChargeTargetPosTime = 0;
        ChargeActionTime = 0;
    }

    //目前引导技能效果间隔只有一种效果，如果间隔配表有多种效果，协议也需要调整
    private void UpdateLoopAttack(bool bBegin = false)
    {
        // Hits come every GuideIntervalTime × 0.1 s until the duration ends. Example: interval 5
        // and 3 s give up to six hits, at 0.5, 1.0 … 3.0 s. Once the next hit would fall past the
        // end, both times are zeroed.
        if (bBegin)
        {
            m_LoopAttackHitTime = Time.time + m_AttackSkill.skillData.GuideIntervalTime * 0.1f;
            m_LoopAttackEndTime = Time.time + m_AttackSkill.DurationSecs;
        }
        else
        {
            if (m_LoopAttackHitTime > 0 && m_LoopAttackHitTime <= Time.time)
            {
                Hit();

                m_LoopAttackHitTime += m_AttackSkill.skillData.GuideIntervalTime * 0.1f;
                if (m_LoopAttackHitTime > m_LoopAttackEndTime)
                {
                    m_LoopAttackHitTime = 0;
                    m_LoopAttackEndTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Places the unit touching the target, on the far side for Inverse and the near side
    /// otherwise, at the sum of both radii. The point is clipped to where the unit can stand before
    /// teleporting.
    /// </summary>
    private void FlashTo(uint iRoleID, EChargePosition iDir = EChargePosition.Inverse)
    {
        FightUnit target = m_FightMgr.GetFightUnit(iRoleID);
        if (target == null)
        {
            return;
        }

        Vector3 dir = (target.m_Pos - m_Pos).normalized * (target.m_RoleRadius + m_RoleRadius);
        Vector3 targetPos = target.m_Pos + (iDir == EChargePosition.Inverse ? dir * -1 : dir);
        Vector3 teleportPos = Singleton<Stage>.Inst.GetPosOfOnesCanStand(target.m_Pos, m_RoleRadius, targetPos);
        D.Log("Flash Pos Check From: {0} To: {1} Result: {2}", target.m_Pos, targetPos, teleportPos);

        RoleCtrl.TeleportToPosition(teleportPos, EObjectTeleport.Skill);
    }
    #endregion
    public EItemColor GetWeaponRank()
    {
        return m_RoleData.m_Attr.WeaponRank;
    }
    #region Attributes
    //获取角色查看界面属性(服务器算好)
    public uint GetAttribute(EAdvAttribute iAdvAttr, bool iCheckRate = true)
    {
        // Rate attributes are divided by 100 and floored for display; example 2550 gives 25. Pass
        // iCheckRate false for the raw value.
        if (iCheckRate && iAdvAttr.IsShowRate())
        {
            return (uint)Math.Floor(m_RoleData.m_Attr.AdvAttrs[(byte)iAdvAttr] * 0.01);
        }

        return m_RoleData.m_Attr.AdvAttrs[(byte)iAdvAttr];
    }

    //获取角色战斗属性
    public int GetAttribute(EBattleAttribute iBattleAttr)
    {
        return m_RoleData.m_Attr.BattleAttrs[(int)iBattleAttr];
    }

    //计算状态属性加成效果
    public void CalcStatusAttribute()
    {
        // Rebuilds every status-driven attribute effect from scratch, so adding and removing
        // attribute statuses never piles up. Max HP is refreshed from AdvAttrs[0], and current HP
        // is lowered if it now exceeds it.
        Array.Clear(m_RoleData.m_Attr.UnfixedAttrEffects, 0, m_RoleData.m_Attr.UnfixedAttrEffects.Length);
        //属性状态叠加
        foreach (Status s in m_StatusSets[(int)EStatusKind.Attribute])
        {
            for (int i = 0; i < s.statusData.attributeAdd.Length; i++)
            {
                FightFormula.AddOneAttributeEffect(m_RoleData.m_Attr.UnfixedAttrEffects, s.GetAttrEffect(i));
            }
        }

        BitSingleFlag flags = new BitSingleFlag();
        // A Weak status sets bit 1 of the flags passed to the attribute formula.
        if (GetSpecEffect(EStatusSpecEffect.Weak, false) != null)
        {//状态减弱
            flags[1] = true;
        }

        //重新计算角色属性
        FightFormula.GetAttribute(ref m_RoleData.m_Attr, flags, m_RoleData.m_Appearance.m_ModelKind);
        m_RoleData.m_Appearance.maxHp = m_RoleData.m_Attr.AdvAttrs[0];

        //当前血量大于最大血量时
        if (m_RoleData.m_Attr.AdvAttrs[0] < m_CurrentHp)
        {
            m_CurrentHp = m_RoleData.m_Attr.AdvAttrs[0];
        }

        if (UIDebug.battleLog)
        {//记录属性值
            D.Log("Role[" + m_RoleID + "] Attribute: " + '\n' + m_RoleData.m_Attr.ToString());
        }
    }
    #endregion

    public UnitRecord GetRecordData()
    {
        // MaxHP comes from the attribute table while NowHP is the decoded current HP.
        return new UnitRecord
        {
            DataID = m_RoleData.m_Appearance.m_DataIndex,
            Rank = m_RoleData.m_Appearance.star,
            Level = (byte)m_RoleData.m_Appearance.level,
            NowHP = m_CurrentHp,
            MaxHP = GetAttribute(EAdvAttribute.MaxHp)
        };
    }
    #region Status

    //如果不满足状态的叠加条件，则不添加
    public void TryToAddStatus(Status iNewStatus, FightUnit iAttacker, ref DamageParas iDamageParas)
    {
        // Every status goes through CanAddStatus first; refused statuses are dropped silently.
        if (!CanAddStatus(iNewStatus))
        {
            return;
        }

        AddStatus(iNewStatus, iAttacker, ref iDamageParas);
    }

    //添加状态
    protected virtual void AddStatus(Status iNewStatus, FightUnit iAttacker, ref DamageParas iDamageParas)
    {
        // One status per group: a status already in the same group is deleted first, then the new
        // one is filed by group and by kind. Damage statuses deal their first tick straight away,
        // but only when an attacker is given.
        D.LogWarning("Role({0}) Add Status: {1}", m_RoleID, iNewStatus.ID);
        if (m_Statuses.ContainsKey(iNewStatus.statusData.GroupID))
        {
            DeleteStatus(m_Statuses[iNewStatus.statusData.GroupID], true);
        }
        m_Statuses.Add(iNewStatus.statusData.GroupID, iNewStatus);
        m_StatusSets[(int)iNewStatus.statusData.Kind].Add(iNewStatus);
        switch (iNewStatus.statusData.Kind)
        {
            case EStatusKind.Attribute:
                CalcStatusAttribute();
                break;

            case EStatusKind.RoleStatus:
                AddRoleStatus(iNewStatus, iAttacker);
                break;

            case EStatusKind.Special:
                AddSpecialStatus(iNewStatus, iAttacker);
                break;

            case EStatusKind.Damage:
                if (iAttacker != null)
                {
                    CalculateStatusDamage(iNewStatus, iAttacker, ref iDamageParas);
                }
                break;

            default:
                break;
        }

        if (RoleCtrl)
        {
            RoleCtrl.AddStatus(iNewStatus.ID);
        }
    }

    //检查是否可以添加状态
    private bool CanAddStatus(Status iStatus)
    {
        // A status is refused if it has ID 0, or if it opens a new group while 40 groups exist
        // (replacements are still allowed). Role statuses are refused during a forced move or a
        // whirlwind. DOT and debuff immunities and immune flags also refuse. Inside an existing
        // group, CanCover decides.
        if (iStatus.ID == 0)
        {
            return false;
        }

        if (!m_Statuses.ContainsKey(iStatus.statusData.GroupID) && m_Statuses.Count >= 40)
        {
            return false;
        }

        if (iStatus.statusData.Kind == EStatusKind.RoleStatus)
        {
            if (m_ActionState.IsForceMoveStatus() && m_bMoving)
            {
                return false;
            }
            if (m_ActionState == ERoleState.LoopAttack)
            {//正在旋风斩
                return false;
            }
        }
        if (iStatus.statusData.isDOT && GetSpecEffect(EStatusSpecEffect.ImmuneDOT, false) != null)
        {
            return false;
        }
        if (iStatus.statusData.isDebuff && GetSpecEffect(EStatusSpecEffect.ImmuneDebuff, false) != null)
        {
            return false;
        }
        if (m_ImmuneFlag[(int)((EStatusSpecEffect)iStatus.statusData.attributeAdd[0].kind).ToImmuneFlag()])
        {
            return false;
        }

        if (m_Statuses.ContainsKey(iStatus.statusData.GroupID))
        {
            return iStatus.CanCover(m_Statuses[iStatus.statusData.GroupID]);
        }
        return true;
    }

    //删除状态
    //强制删除状态需要手动调用RoleCtrl.RemoveStatus(ushort iStatusID)需要停状态特效
    protected virtual void DeleteStatus(Status iDelStatus, bool iIsCover = false)
    {
        // Null statuses and groups not present are ignored.
        if (iDelStatus == null)
        {
            return;
        }
        if (!m_Statuses.ContainsKey(iDelStatus.statusData.GroupID))
        {
            return;
        }

        D.LogWarning("Role({0}) Delete Status: {1}", m_RoleID, iDelStatus.ID);
        m_StatusSets[(int)iDelStatus.statusData.Kind].Remove(iDelStatus);
        m_Statuses.Remove(iDelStatus.statusData.GroupID);
        switch (iDelStatus.statusData.Kind)
        {
            case EStatusKind.Attribute:
                CalcStatusAttribute();
                break;

            case EStatusKind.RoleStatus:
                DeleteRoleStatus(iDelStatus);
                break;

            case EStatusKind.Special:
                DeleteSpecialStatus(iDelStatus);
                break;
            default:
                break;
        }

        if (RoleCtrl)
        {
            RoleCtrl.RemoveStatus(iDelStatus.ID);
        }
    }

    //删除等待删除的状态
    private void DeleteStatuses()
    {
        // Applies every queued removal; duplicates in the queue are ignored by DeleteStatus's
        // group check.
        for (int i = 0; i < m_WaitingDeleteStatuses.Count; i++)
        {
            DeleteStatus(m_WaitingDeleteStatuses[i], false);
        }
        m_WaitingDeleteStatuses.Clear();
    }

    //移除Debuff
    public void RemoveDebuff()
    {
        // Statuses are only queued during the loop, because DeleteStatus changes m_Statuses.
        foreach (var s in m_Statuses.Values)
        {
            if (s.statusData.isDebuff)
            {
                m_WaitingDeleteStatuses.Add(s);
            }
        }

        DeleteStatuses();
    }

    //移除增益属性状态
    protected void RemoveAddAttrBuff()
    {
        foreach (var s in m_Statuses.Values)
        {
            if (s.statusData.Kind == EStatusKind.Attribute && s.statusData.IsGood)
            {
                m_WaitingDeleteStatuses.Add(s);
            }
        }

        DeleteStatuses();
    }

    //清除DOT状态
    protected void RemoveDOT()
    {
        foreach (var s in m_Statuses.Values)
        {
            if (s.statusData.isDOT)
            {
                m_WaitingDeleteStatuses.Add(s);
            }
        }

        DeleteStatuses();
    }

    #region RoleStatus
    //成为角色状态
    private void AddRoleStatus(Status iStatus, FightUnit iAttacker)
    {
        // Any move in progress is dropped first. Suction pulls the unit toward the attacker until
        // their radii touch. Dizzy only changes state. KnockBack pushes the unit away by the first
        // attribute value × 0.01. Example: value 300 moves 3 units at 3 / 0.3 = 10.
        StopMove();

        m_IsInRoleStatus = true;
        EStatusSpecEffect iSpecEffect = (EStatusSpecEffect)iStatus.statusData.attributeAdd[0].kind;
        switch (iSpecEffect)
        {
            case EStatusSpecEffect.Suction:
                SetRoleState(ERoleState.Suction, iStatus.DurationSecs, ERoleState.None, true);
                if (iAttacker == null || iAttacker.m_IsDead)
                {
                    return;
                }

                if ((iAttacker.m_Pos - m_Pos).sqrMagnitude < Math.Pow(m_RoleRadius + iAttacker.m_RoleRadius, 2))
                {
                    return;
                }

                Vector3 toTargetVector = iAttacker.m_Pos - m_Pos;
                toTargetVector.y = 0;
                Vector3 shiftDir = toTargetVector.normalized * (Vector3.Distance(iAttacker.m_Pos, m_Pos) - (m_RoleRadius + iAttacker.m_RoleRadius));
                m_SaveMoveParas.TargetPos = m_Pos + shiftDir;
                break;

            case EStatusSpecEffect.Dizzy:
                //眩晕
                SetRoleState(ERoleState.Dizzy, iStatus.DurationSecs, ERoleState.None, true);
                return;

            case EStatusSpecEffect.KnockBack:
                //击退
                SetRoleState(ERoleState.KnockBackByStatus, iStatus.DurationSecs, ERoleState.None, true);
                if (iAttacker == null || iAttacker.m_IsDead)
                {
                    return;
                }

                Vector3 dir = m_Pos - iAttacker.m_Pos;
                dir.y = 0;
                Vector3 offset = dir.normalized * (iStatus.GetAttrEffect(0).value * 0.01f);
                m_SaveMoveParas.TargetPos = m_Pos + offset;
                break;
        }

        // Every forced move takes 0.3 s, so speed is distance / 0.3.
        m_SaveMoveParas.Type = EMoveType.Force;
        m_SaveMoveParas.Speed = Vector3.Distance(m_SaveMoveParas.TargetPos, m_Pos) / 0.3f;
        MoveTo(m_SaveMoveParas);
        m_SaveMoveParas = new MoveParas();
    }

    /// <summary>
    /// A status removed before its natural end resets the state to None with overlay; a natural end
    /// leaves the state to its own timer.
    /// </summary>
    private void DeleteRoleStatus(Status iStatus)
    {
        if (!iStatus.bEnding)
        {
            SetRoleState(ERoleState.None, 0, ERoleState.None, true);
        }
        m_IsInRoleStatus = false;
    }
    #endregion

    #region 特殊状态
    //返回状态带有该效果(bGetPowerful：多个时取最强的，仅一个时也取)
    public Status GetSpecEffect(EStatusSpecEffect iEffect, bool bGetPowerful = false)
    {
        // With bGetPowerful false the first match is returned. With true, the match with the
        // highest EffectValue so far is kept, but the search stops early at a match whose value is
        // 0.
        Status minStatus = null;
        foreach (Status s in m_StatusSets[(int)EStatusKind.Special])
        {
            if ((byte)s.statusData.attributeAdd[0].kind == (byte)iEffect)
            {
                if (minStatus == null || s.EffectValue > minStatus.EffectValue)
                {
                    minStatus = s;
                }

                if (!bGetPowerful || s.EffectValue == 0)
                {//取第一个
                    break;
                }
            }
        }
        return minStatus;
    }

    //取得最强效果(bGetPowerful：多个时取最强的，仅一个时也取)
    public int GetSpecEffectValue(EStatusSpecEffect iEffect, bool bGetPowerful)
    {
        // Returns 0 when no status has the effect.
        Status sta = GetSpecEffect(iEffect, bGetPowerful);
        return sta == null ? 0 : sta.EffectValue;
    }

    //添加特殊效果状态
    private void AddSpecialStatus(Status iNewStatus, FightUnit iAttacker)
    {
        // Applies a special status's effect: Taunt records its attacker as the forced target,
        // Ignore and MustCrit rebuild their flags, and Weak recalculates attributes. Vampire takes
        // the strongest rate and Absorb rebuilds the absorb rates. The effect's limit and
        // must-be-crit flag bits are then set.
        EStatusSpecEffect iSpecEffect = (EStatusSpecEffect)iNewStatus.statusData.attributeAdd[0].kind;
        switch (iSpecEffect)
        {
            case EStatusSpecEffect.Taunt:
                m_ForceTargetRole = iAttacker;
                break;

            case EStatusSpecEffect.Ignore:
                UpdateFlag(ref m_IngoreFlag, 215);
                break;

            case EStatusSpecEffect.Weak:
                CalcStatusAttribute();
                break;

            case EStatusSpecEffect.Vampire:
                m_VampireRate = (ushort)GetSpecEffect(EStatusSpecEffect.Vampire, true).EffectValue;
                break;

            case EStatusSpecEffect.MustCrit:
                UpdateFlag(ref m_MustCritFlag, 218);
                break;

            case EStatusSpecEffect.Absorb:
                UpdateAbsorbRates();
                break;
        }

        m_LimitActionStatusFlag[(int)((EStatusSpecEffect)iNewStatus.statusData.attributeAdd[0].kind).ToStatusLimitAction()] = true;
        m_MustBeCritFlag[(int)((EStatusSpecEffect)iNewStatus.statusData.attributeAdd[0].kind).ToMustCritFlag()] = true;
    }

    //删除特殊效果状态
    private void DeleteSpecialStatus(Status iStatus)
    {
        // Reverses AddSpecialStatus. The status is already out of the sets, so rebuilt flags and
        // rates reflect only the statuses that remain.
        EStatusSpecEffect iSpecEffect = (EStatusSpecEffect)iStatus.statusData.attributeAdd[0].kind;
        switch (iSpecEffect)
        {
            case EStatusSpecEffect.Taunt:
                m_ForceTargetRole = null;
                break;

            case EStatusSpecEffect.Ignore:
                UpdateFlag(ref m_IngoreFlag, 215);
                break;

            case EStatusSpecEffect.Weak:
                CalcStatusAttribute();
                break;

            case EStatusSpecEffect.Vampire:
                Status sta = GetSpecEffect(EStatusSpecEffect.Vampire, true);
                m_VampireRate = sta == null ? (ushort)0 : (ushort)sta.EffectValue;
                break;

            case EStatusSpecEffect.MustCrit:
                UpdateFlag(ref m_MustCritFlag, 218);
                break;

            case EStatusSpecEffect.Absorb:
                UpdateAbsorbRates();
                break;
        }

        m_LimitActionStatusFlag[(int)((EStatusSpecEffect)iStatus.statusData.attributeAdd[0].kind).ToStatusLimitAction()] = false;
        m_MustBeCritFlag[(int)((EStatusSpecEffect)iStatus.statusData.attributeAdd[0].kind).ToMustCritFlag()] = false;
    }

    //UpdateFlag
    private void UpdateFlag(ref BitSingleFlag iFlag, byte iStatusEffectKind)
    {
        // The flag is rebuilt as the OR of the first attribute values of every special status with
        // that effect kind, truncated to a byte.
        iFlag.flag = 0;
        foreach (var s in m_StatusSets[(int)EStatusKind.Special])
        {
            if ((byte)s.statusData.attributeAdd[0].kind == iStatusEffectKind)
            {
                iFlag.flag |= (byte)s.statusData.attributeAdd[0].value;
            }
        }
    }

    //UpdateAbsorbRates
    private void UpdateAbsorbRates()
    {
        // For each hurt kind, only the strongest absorb status counts; rates do not stack within a
        // kind.
        Array.Clear(m_AbsorbRates, 0, m_AbsorbRates.Length);
        foreach (var s in m_StatusSets[(int)EStatusKind.Special])
        {
            if (s.statusData.attributeAdd[0].kind != EAttributeEffect.AttrAbsorb)
            {
                continue;
            }

            if (m_AbsorbRates[(byte)s.statusData.hurtKind] < s.EffectValue)
            {
                m_AbsorbRates[(byte)s.statusData.hurtKind] = s.EffectValue;
            }
        }
    }

    //GetAbsorbRate
    protected int GetAbsorbRate(EDamageType iDamageType)
    {
        // A typed rate is added to the slot-0 rate. Example: 1500 plus 1000 gives 2500 of 10000.
        // Other damage types absorb nothing.
        switch (iDamageType)
        {
            case EDamageType.Normal:
            case EDamageType.External:
            case EDamageType.Internal:
                // The absorb sum is capped at 10000, the whole hit.
                return Math.Min(m_AbsorbRates[(byte)iDamageType] + m_AbsorbRates[0], 10000);
            default:
                return 0;
        }
    }
    #endregion

    //计算状态伤害
    private void CalculateStatusDamage(Status iStatus, FightUnit iAttacker, ref DamageParas iDamageParas)
    {
        // Records the attacker and asks DamageCalculate for the per-tick hit. For a Hurt trigger
        // on damaging DOTs, one trigger roll is made for each future tick. The first tick is then
        // applied at once.
        iStatus.Attacker = iAttacker;
        BeAttackParas bap;
        DamageCalculate.CalculateStatusOnceRealDamage(this, iStatus, ref iDamageParas, out bap);

        bool[] iTriggerArray = null;
        if (m_TriggerSkill.ID > 0)
        {
            if (m_TriggerSkill.skillData.TriggerCond == ETriggerCond.Hurt && bap.HitValue < 0 && iStatus.EffectTimes > 0)
            {
                iTriggerArray = new bool[iStatus.EffectTimes];
                for (int j = 0; j < iTriggerArray.Length; j++)
                {
                    iTriggerArray[j] = DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= m_TriggerSkill.TriggerRate;
                }
            }
        }

        iStatus.SetBeAttackParas(bap, iTriggerArray);

        bap = iStatus.GetBeAttackParas();
        BeAttack(ref bap, iStatus);
        AfterBeAttackByDOT();
    }

    //AfterBeAttackByDOT
    private void AfterBeAttackByDOT()
    {
        // Runs after a status tick: applies queued removals, then fires any trigger deferred
        // during the tick and clears it.
        DeleteStatuses();

        if (m_LateTrigger_AttackerID != 0)
        {
            TriggerSkill(m_LateTrigger_AttackerID);
            m_LateTrigger_AttackerID = 0;
        }
    }

    /// <summary>
    /// True only when the unit's status in that group is exactly this ID; another status of the
    /// same group returns false.
    /// </summary>
    public bool HasStatus(ushort iStatusID)
    {
        StatusData iStatusData;
        if (!Singleton<Data>.Inst.m_StatusData.TryGetValue(iStatusID, out iStatusData))
        {
            return false;
        }

        return m_Statuses.ContainsKey(iStatusData.GroupID) && m_Statuses[iStatusData.GroupID].ID.Equals(iStatusID);
    }

    public void GetStatuses(ref UnitVerify iUnit)
    {
        // Fills the array in m_Statuses enumeration order after clearing it.
        Array.Clear(iUnit.Statuses, 0, iUnit.Statuses.Length);

        int i = 0;
        foreach (var s in m_Statuses.Values)
        {
            iUnit.Statuses[i].ID = s.ID;
            iUnit.Statuses[i].Level = s.Level;
            i++;
        }
    }

    public void AddBeginStatus(ushort _StatusID)
    {
        D.LogWarning("AddBeginStatus Called...");
        // The status is applied at level 1; HP is then reset to the possibly changed maximum, in
        // both the live value and the appearance data.
        Status s = StatusFactory.Get(_StatusID, 1);
        DamageParas damageParas = new DamageParas();
        TryToAddStatus(s, this, ref damageParas);

        //血量上限可能会有变化
        if (m_CurrentHp != m_RoleData.m_Appearance.maxHp)
        {
            m_CurrentHp = m_RoleData.m_Appearance.maxHp;
            m_RoleData.m_Appearance.currentHp = m_RoleData.m_Appearance.maxHp;
        }
    }
    #endregion

    #region 特殊操作
    //是否需要被动移动
    private void ForceDo()
    {
        // Runs every 0.5 s from Update. A taunted unit drops the taunt once its source is gone.
        // Otherwise it attacks with skill 0 if in range, or walks to end one unit inside maxRange
        // when idle. Example: distance 10 and maxRange 2 move it 9 units. A Crazy unit wanders to
        // random points while idle.
        if (m_LimitActionStatusFlag[(int)EStatusLimitAction.Taunt])
        {
            FightUnit target = m_FightMgr.GetFightUnit(m_ForceTargetRole);
            if (target == null || target.m_IsDead)
            {
                Status statusTaunt = GetSpecEffect(EStatusSpecEffect.Taunt);
                if (statusTaunt != null)
                {
                    DeleteStatus(statusTaunt);
                }
                return;
            }

            if (!m_ActionState.CanUseAllSkill())
            {
                return;
            }

            //判断是否需要靠近
            SkillSaveData skill = m_Skills[0];
            float dist = GetDistance(m_ForceTargetRole);
            if (dist <= skill.maxRange && dist >= skill.minRange)
            {
                AttackParas ap = new AttackParas(skill.ID, m_ForceTargetRole.m_Pos, m_ForceTargetRole.m_RoleID);
                Attack(ap);
            }
            else
            {
                if (!m_bMoving)
                {
                    if (m_ActionState != ERoleState.None)
                    {
                        return;
                    }
                    Vector3 pos = m_Pos + (m_ForceTargetRole.m_Pos - m_Pos).normalized * Math.Max(dist - skill.maxRange + 1f, 0);
                    MoveTo(new MoveParas(pos, m_OriMoveSpeed, EMoveType.Walk));
                }
            }
        }
        else if (m_LimitActionStatusFlag[(int)EStatusLimitAction.Crazy])
        {
            if (m_ActionState != ERoleState.None)
            {
                return;
            }
            if (!m_bMoving)
            {
                MoveTo(new MoveParas(GetRandomMovePos(), m_OriMoveSpeed, EMoveType.ForceWalk));
            }
        }
    }

    //获取随机移动点
    private Vector3 GetRandomMovePos()
    {
        // Each axis offset is an integer from −700 to 699, scaled by 0.01, so −7 to 6.99 units;
        // the point is then clipped to standable ground.
        Vector3 randomPos = m_Pos + new Vector3(UnityEngine.Random.Range(-700, 700) * 0.01f, 0f, UnityEngine.Random.Range(-700, 700) * 0.01f);
        return Singleton<Stage>.Inst.GetPosOfOnesCanStand(m_Pos, m_RoleRadius, randomPos);
    }
    #endregion

    #region 客户端服务器校验
    /// <summary>
    /// Empty in this class; derived types can override these server hooks.
    /// </summary>
    public virtual void DeadByServer(uint iKiller)
    {
    }

    public virtual void MoveToByServer(MoveParas iMoveParas)
    {
    }

    public virtual void AttackByServer(AttackParas iAttackParas, DateTime iBeginTim)
    {
    }

    public virtual void BeAttackByServer(BeAttackParas iBeAttackParas, uint iNowHP)
    {
    }

    public virtual void VampireByServer(int iVampireValue, uint iNowHP)
    {
    }

    public virtual void CounterDamageByServer(uint iNowHP, int iDamage, uint iCounterID)
    {
    }

    public virtual void AddStatusByServer(ushort iStatusID, ushort iLevel, uint iRoleID, DateTime iBegin)
    {
    }

    public virtual void DeleteStatusByServer(ushort iStatusID)
    {
    }

    /// <summary>
    /// Logs the horizontal gap between the simulated position and the controller's. A negative
    /// allowance always logs.
    /// </summary>
    private void ShowPositionDiff(float iAllowDis = -1)
    {
        Vector3 pos = m_Pos - RoleCtrl.position;
        pos.y = 0;
        if (iAllowDis < 0 || pos.magnitude > iAllowDis)
        {
            D.Log("Role[" + m_RoleID + "] Diff Pos: " + pos);
        }
    }
    #endregion
}
#endregion
