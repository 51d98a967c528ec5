/*
 * Runs a client-side battle. It holds the list of FightUnit combatants, a separate Summoner unit,
 * live counts per camp, the helper-friend timers and per-attacker damage records. A three-state
 * machine gates the work: Update ticks units only while Running, ToReady pauses the clock for a
 * scene change, ReadyToGo resumes it, and End clears everything back to Await. Actions enter
 * through InputRoleAction, pass RoleAskToDoAction and CheckActionValid, and are then dispatched to
 * FightUnit methods. When a unit's hit moment arrives it calls back into FightUnitHitCalculate,
 * which picks targets, applies damage and statuses, and fires trigger skills. Start must run
 * before units are built, because each unit's HP is stored XORed with XOR_Key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightSimulator
{
	/// <summary>
	/// Await is the state after End, Ready is a paused scene change, and Running is the only state
	/// in which Update and InputRoleAction do anything.
	/// </summary>
	public enum EState
	{
		Await,
		Ready,
		Running
	}

	/// <summary>
	/// Matches the 1.5 units FightUnit uses for the attack lunge and the on-hit push in
	/// SetAttackMove and SetBeAttackMove.
	/// </summary>
	public const float ActionKnockBackDistance = 1.5f;

	public const float RoleMoveSpeed = 1600f;

	/// <summary>
	/// Same speed UpdateRushPath gives each rush move.
	/// </summary>
	public const float RushMoveSpeed = 48f;

	/// <summary>
	/// Same value m_OriMoveSpeed returns while a unit is in LoopAttack.
	/// </summary>
	public const float WhirlwindMoveSpeed = 8f;

	public const float ActionKnockBackMoveDuration = 0.15f;

	/// <summary>
	/// Same duration SetBeAttackMove gives the KnockBack state.
	/// </summary>
	public const float ActionKnockBackStateDuration = 0.5f;

	/// <summary>
	/// AddRoleStatus divides the push distance by this, so every forced move takes 0.3 s whatever
	/// its length.
	/// </summary>
	public const float StatusForceMoveDuration = 0.3f;

	public const float DistanceTolerance = 1f;

	/// <summary>
	/// FightUnit.Attack adds 250 ms to the later of first hit and move end to get how long a normal
	/// attack stays uncuttable.
	/// </summary>
	public const float NormalSkillCutDelay = 250f;

	/// <summary>
	/// Seconds after a normal attack ends during which the next normal attack continues the combo
	/// instead of restarting it.
	/// </summary>
	public const float NormalSkillContinue = 0.75f;

	public const int PerWeaponNormalSkillCount = 3;

	/// <summary>
	/// These two values are the pair FightUnitHitCalculate passes to Main.SetTimeScale after a
	/// player-controlled attacker lands a hit.
	/// </summary>
	public const float PlayerSlowScale = 0f;

	public const float PlayerSlowScaleDuration = 0.1f;

	/// <summary>
	/// Global cooldown that FightUnit.Attack and SummonerSkill set after any non-normal skill.
	/// </summary>
	public const float GlobalCooldownSecs = 1.5f;

	public const ushort RoleStatusGroupID = 7;

	public const int SummonerSkillOriginCDSecs = 30;

	/// <summary>
	/// CallFriend schedules the helper's removal this many seconds after it is called.
	/// </summary>
	public const float MaxFriendHelpDuration = 8f;

	/// <summary>
	/// CallFriend blocks a new call until this many seconds after the previous one.
	/// </summary>
	public const float FriendHelpCDSecs = 9.5f;

	/// <summary>
	/// Lower bound Attack applies to a cooldown after ShortenCD reductions.
	/// </summary>
	public const float MinCoolDownSecs = 3f;

	public const ushort ArenaSpecStatusID = 175;

	/// <summary>
	/// Lookups by role ID walk this list linearly. AddFightUnit refuses duplicate IDs, so each ID
	/// appears at most once.
	/// </summary>
	private List<FightUnit> m_FightUnits = new List<FightUnit>();

	/// <summary>
	/// One counter per force value 0 to 2, raised in AddFightUnit and lowered in DeleteFightUnit.
	/// Units with force 3 or above are never counted.
	/// </summary>
	private byte[] m_RoleLiveNums = new byte[3];

	/// <summary>
	/// Time.time when Pause was first called. Zero means the battle is not paused.
	/// </summary>
	private float m_PauseTime;

	/// <summary>
	/// Scratch set used by CampRolesDo. Killing or removing a unit ends in DeleteFightUnit, which
	/// removes it from m_FightUnits, so IDs are copied here before acting on them.
	/// </summary>
	private HashSet<uint> m_RoleIDsNote = new HashSet<uint>();

	public FightUnit Summoner;

	/// <summary>
	/// Cooldown in seconds that FightUnit.SummonerSkill applies to the summoner's skill slot.
	/// </summary>
	private int m_SummerSkillCDSecs;

	/// <summary>
	/// Per-battle key; FightUnit.m_CurrentHp XORs HP with it on every read and write for units with
	/// a nonzero role ID.
	/// </summary>
	private uint m_XOR_Key;

	private EState m_State;

	/// <summary>
	/// Why the current removal happens. CampRolesDo and DeleteFightUnit switch it temporarily and
	/// then set it back to Dead. Only Dead allows the NPC-stage wipe and the phase-finish check.
	/// </summary>
	private EDeleteCause m_Cause;

	/// <summary>
	/// Zero means no helper friend is on the field.
	/// </summary>
	public uint FriendRoleID;

	public byte FriendHelpTimes;

	/// <summary>
	/// Absolute Time.time at which Update removes the helper.
	/// </summary>
	private float FriendDisappearTime;

	/// <summary>
	/// Absolute Time.time before which CallFriend refuses; zero means never set.
	/// </summary>
	private float FriendHelpCDTime;

	public int SummerSkillCDSecs
	{
		get
		{
			return m_SummerSkillCDSecs;
		}
		set
		{
			m_SummerSkillCDSecs = value;
		}
	}

	public uint XOR_Key => m_XOR_Key;

	public EState State => m_State;

	/// <summary>
	/// Accepted from Await or Running. Every listed unit gets ChangeScene with the default
	/// canOverlay false, so a unit still inside a timed state keeps that state. The Summoner is
	/// forced with canOverlay true.
	/// </summary>
	public void ToReady()
	{
		if (m_State != EState.Await && m_State != EState.Running)
		{
			return;
		}
		m_State = EState.Ready;
		// Pausing records the time now, so ReadyToGo can later push every timer back by the time
		// spent in Ready.
		Pause();
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			m_FightUnits[i].SetRoleState(ERoleState.ChangeScene, 0f, ERoleState.None);
		}
		if (Summoner != null)
		{
			Summoner.SetRoleState(ERoleState.ChangeScene, 0f, ERoleState.None, canOverlay: true);
		}
	}

	/// <summary>
	/// Only valid from Ready. With bClearState, ClearState removes debuffs and forces None past any
	/// running state timer. Without it, None is requested without overlay, so it is refused while a
	/// unit's timed state has not expired.
	/// </summary>
	public void ReadyToGo(bool bClearState)
	{
		if (m_State != EState.Ready)
		{
			return;
		}
		m_State = EState.Running;
		// Timers are shifted before units are released, so cooldowns and hit times resume with the
		// same time left as at the pause.
		UnPause();
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (bClearState)
			{
				m_FightUnits[i].ClearState();
			}
			else
			{
				m_FightUnits[i].SetRoleState(ERoleState.None);
			}
		}
		Summoner.SetRoleState(ERoleState.None, 0f, ERoleState.None, canOverlay: true);
	}

	public void UnitsBeforeChangeSceneDo()
	{
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			// ClearState forces None with zero duration, which clears ActionStateEndTime;
			// otherwise the following ChangeScene request, made without overlay, could be refused.
			m_FightUnits[i].ClearState();
			m_FightUnits[i].SetRoleState(ERoleState.ChangeScene);
		}
	}

	public void Pause()
	{
		// Repeated Pause calls keep the first pause time, so a later UnPause covers the whole
		// pause.
		if (m_PauseTime != 0f)
		{
			return;
		}
		m_PauseTime = Time.time;
	}

	public void UnPause()
	{
		// Elapsed pause time is added to every absolute timer. Example: paused at 10 s and resumed
		// at 14 s gives 4 s; a skill cooldown that ended at 12 s now ends at 16 s, keeping its 2 s
		// remaining.
		if (!(m_PauseTime == 0f))
		{
			float time = Time.time - m_PauseTime;
			for (int i = 0; i < m_FightUnits.Count; i++)
			{
				m_FightUnits[i].TimeDelay(time);
			}
			Summoner.TimeDelay(time);
			// Only timers already set (above zero) are shifted; zero stays meaning unset.
			if (FriendDisappearTime > 0f)
			{
				FriendDisappearTime += time;
			}
			if (FriendHelpCDTime > 0f)
			{
				FriendHelpCDTime += time;
			}
			m_PauseTime = 0f;
		}
	}

	public void Start()
	{
		// UnityEngine.Random.Range with ints excludes the upper bound, so the key is in 0 to
		// 65534. Calling this after units exist changes the key and therefore every decoded HP.
		m_XOR_Key = (uint)UnityEngine.Random.Range(0, 65535);
	}

	public void End()
	{
		// Clearing the list does not run DeleteFightUnit, so no phase or arena callbacks fire
		// here.
		m_FightUnits.Clear();
		for (int i = 0; i < m_RoleLiveNums.Length; i++)
		{
			m_RoleLiveNums[i] = 0;
		}
		// This also zeroes FriendHelpTimes, so helps must be granted again before the next battle.
		ClearFriendData();
		ClearFightRecords();
		m_State = EState.Await;
	}

	public void Update()
	{
		if (m_State != EState.Running)
		{
			return;
		}
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			m_FightUnits[i].Update();
		}
		// Once the helper's time has passed it is removed through Disappear. That reaches
		// DeleteFightUnit, which clears FriendRoleID and FriendDisappearTime.
		if (FriendDisappearTime <= Time.time)
		{
			FightUnit fightUnit = GetFightUnit(FriendRoleID);
			if (fightUnit != null && !fightUnit.m_IsDead)
			{
				fightUnit.Disappear();
			}
		}
	}

	/// <summary>
	/// The local player goes to the target point. Every other unit, in list order, gets slot 1, 2,
	/// 3 and so on from AIManager.GetPosition. Each unit's position is also stored as its
	/// controller's start position.
	/// </summary>
	public void SetPlayerToStartPoint(Vector3 iTargetPos, float iDirectionAngle)
	{
		int num = 1;
		Vector3 iPos;
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (m_FightUnits[i].m_RoleID == Singleton<Stage>.Inst.player.roleId)
			{
				iPos = iTargetPos;
			}
			else
			{
				iPos = AIManager.GetPosition(iTargetPos, iDirectionAngle, num);
				num++;
			}
			m_FightUnits[i].Teleport(iPos);
			m_FightUnits[i].RoleCtrl.m_StartPosition = iPos;
		}
	}

	public void ClearFriendsSkillCD()
	{
		// Clears the summoner plus every force-1 unit; other forces keep their cooldowns.
		Summoner.ClearCD();
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (m_FightUnits[i].m_Force == 1)
			{
				m_FightUnits[i].ClearCD();
			}
		}
	}

	public void AddFightUnit(FightUnit iRole)
	{
		// A second unit with an existing role ID is ignored and does not change the camp counts.
		if (GetFightUnitIndex(iRole.m_RoleID) == -1)
		{
			m_FightUnits.Add(iRole);
			if (iRole.m_Force < 3)
			{
				m_RoleLiveNums[iRole.m_Force]++;
			}
		}
	}

	/// <summary>
	/// Order matters. The unit is fetched before RemoveAt, so its force and IDs stay readable for
	/// the follow-up steps. The phase-finish check at the end runs even when the ID was not found.
	/// </summary>
	public void DeleteFightUnit(uint iID)
	{
		int fightUnitIndex = GetFightUnitIndex(iID);
		if (fightUnitIndex != -1)
		{
			FightUnit fightUnit = GetFightUnit(iID);
			if (fightUnit.m_Force < 3)
			{
				m_RoleLiveNums[fightUnit.m_Force]--;
			}
			m_FightUnits.RemoveAt(fightUnitIndex);
			// When a force-2 NPC dies and its stage data's Clearance is Kill, the whole enemy camp
			// is killed. m_Cause is switched during the wipe so that the nested deletions do not
			// start another wipe or run a phase check per unit; restoring Dead lets this outer
			// call run the check once.
			if (m_Cause == EDeleteCause.Dead && fightUnit.m_Force == 2 && Singleton<Data>.Inst.npcStageData.TryGetValue(fightUnit.m_NpcStageID, out var value) && value.Clearance == EKILLALL.Kill)
			{
				m_Cause = EDeleteCause.NPCStageFlag;
				CampRolesDo(ECampRolesDo.Die, ERoleCamp.Enemy);
				m_Cause = EDeleteCause.Dead;
			}
			// The helper leaving resets the friend slot and passes the help cooldown end time to
			// the battle UI.
			if (fightUnit.m_RoleID == FriendRoleID)
			{
				FriendRoleID = 0u;
				FriendDisappearTime = 0f;
				UIs.GetUI<UIBattle>().FriendExit(FriendHelpCDTime);
			}
			// In the arena the unit's record is taken before a replacement for the same force is
			// requested. Online battles report the departed role instead.
			if (BattleManager.InArena)
			{
				SetUnitRecord(fightUnit);
				BattleManager.Inst.CreateArenaRole(fightUnit.m_Force);
			}
			else if (BattleManager.InOnline)
			{
				BattleManager.Inst.OnlinePlayerDead(fightUnit.m_RoleID);
			}
		}
		if (m_Cause == EDeleteCause.Dead)
		{
			BattleManager.Inst.CheckAndDoPhaseFinish();
		}
	}

	/// <summary>
	/// Returns null for an ID not in the list.
	/// </summary>
	public FightUnit GetFightUnit(uint iID)
	{
		int fightUnitIndex = GetFightUnitIndex(iID);
		if (fightUnitIndex == -1)
		{
			return null;
		}
		return m_FightUnits[fightUnitIndex];
	}

	/// <summary>
	/// Compares by reference, so it tells whether a held FightUnit is still in battle; ForceDo uses
	/// it to detect a vanished taunt source.
	/// </summary>
	public FightUnit GetFightUnit(FightUnit iUnit)
	{
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (iUnit == m_FightUnits[i])
			{
				return iUnit;
			}
		}
		return null;
	}

	private int GetFightUnitIndex(uint iID)
	{
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (iID == m_FightUnits[i].m_RoleID)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// This counts units in the list for that camp. Dead units leave the list through
	/// DeleteFightUnit, so it equals the live count.
	/// </summary>
	public byte GetCampLiveRoleNum(ERoleCamp iCamp)
	{
		return m_RoleLiveNums[(int)iCamp];
	}

	/// <summary>
	/// An unknown ID yields Vector3.zero rather than null.
	/// </summary>
	public Vector3 GetRolePosition(uint iID)
	{
		FightUnit fightUnit = GetFightUnit(iID);
		if (fightUnit == null)
		{
			return Vector3.zero;
		}
		return fightUnit.m_Pos;
	}

	public void CampRolesDo(ECampRolesDo iDo, ERoleCamp iCamp = ERoleCamp.Enemy)
	{
		// IDs are copied first because both actions remove units from m_FightUnits while the loop
		// runs.
		m_RoleIDsNote.Clear();
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (m_FightUnits[i].m_Force == (byte)iCamp)
			{
				m_RoleIDsNote.Add(m_FightUnits[i].m_RoleID);
			}
		}
		foreach (uint item in m_RoleIDsNote)
		{
			switch (iDo)
			{
			case ECampRolesDo.Die:
				// With overlay, Dead always applies; SetRoleState then removes the model and calls
				// DeleteFightUnit.
				GetFightUnit(item).SetRoleState(ERoleState.Dead, 0f, ERoleState.None, canOverlay: true);
				break;
			case ECampRolesDo.Disappear:
				// Setting Disappear for the call means DeleteFightUnit skips the phase-finish
				// check for each removed unit.
				m_Cause = EDeleteCause.Disappear;
				GetFightUnit(item).Disappear();
				m_Cause = EDeleteCause.Dead;
				break;
			}
		}
	}

	public void KillRole(uint iRoleID)
	{
		FightUnit fightUnit = GetFightUnit(iRoleID);
		if (fightUnit != null)
		{
			fightUnit.SetRoleState(ERoleState.Dead, 0f, ERoleState.None, canOverlay: true);
		}
	}

	/// <summary>
	/// Counts living force-1 heroes other than the helper friend, plus any other living unit whose
	/// controller is player-controlled. Because of the else-if, a unit matching both tests is
	/// counted once.
	/// </summary>
	public int GetPlayerControlLifeNum()
	{
		int num = 0;
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (m_FightUnits[i].m_Force == 1 && m_FightUnits[i].m_ModelKind == EModelKind.Hero && !m_FightUnits[i].m_IsDead && m_FightUnits[i].m_RoleID != FriendRoleID)
			{
				num++;
			}
			else if (!m_FightUnits[i].m_IsDead && m_FightUnits[i].RoleCtrl != null && m_FightUnits[i].RoleCtrl.isPlayerControl)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// True when any unit is in an action state other than None, Dead or Static, for example
	/// attacking, rushing or knocked back.
	/// </summary>
	public bool UnitsInFight()
	{
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			if (m_FightUnits[i].ActionState != ERoleState.None && m_FightUnits[i].ActionState != ERoleState.Dead && m_FightUnits[i].ActionState != ERoleState.Static)
			{
				return true;
			}
		}
		return false;
	}

	public void InputRoleAction(RoleAction iAction)
	{
		// An action runs only while Running and only after both the stage gate and the per-kind
		// validity check pass.
		if (m_State != EState.Running || !RoleAskToDoAction(iAction) || !CheckActionValid(iAction))
		{
			return;
		}
		StartAction(iAction);
	}

	private void StartAction(RoleAction iAction)
	{
		switch (iAction.GetActionKind())
		{
		case EActionKind.Move:
		{
			FightUnit fightUnit3 = GetFightUnit(iAction.m_Actor.roleId);
			if (fightUnit3 != null)
			{
				// The move uses the unit's base speed: the walk speed, or 8 during LoopAttack.
				fightUnit3.MoveTo(new MoveParas(iAction.m_Paras.TargetPos, fightUnit3.m_OriMoveSpeed));
			}
			break;
		}
		case EActionKind.Attack:
		{
			FightUnit fightUnit2 = GetFightUnit(iAction.m_Actor.roleId);
			if (fightUnit2 != null)
			{
				fightUnit2.Attack(new AttackParas(iAction.m_Paras));
			}
			break;
		}
		case EActionKind.Summoner:
		{
			// Only the skill ID is carried, so the attack's target position is Vector3.zero.
			Summoner.SummonerSkill(new AttackParas(iAction.m_Paras.SkillID));
			break;
		}
		case EActionKind.Else:
			// Other actions are recognised by their runtime type; any other type is ignored.
			if (iAction is RoleAction_CallFriend)
			{
				CallFriend();
				break;
			}
			if (iAction is RoleAction_RushFinish)
			{
				FightUnit fightUnit = GetFightUnit(iAction.m_Actor.roleId);
				if (fightUnit != null)
				{
					fightUnit.RushFinish();
				}
			}
			break;
		}
	}

	public void FightUnitHitCalculate(FightUnit iAttacker)
	{
		// Attackers whose origin is Normal fill HitTargets and all others fill TriggerTargets.
		// These are reused scratch lists, and GetSkillTargets clears the chosen one first.
		List<FightUnit> list;
		if (iAttacker.AttackOrigin == EAttackOrigin.Normal)
		{
			list = HitTargets;
		}
		else
		{
			list = TriggerTargets;
		}
		DamageParas damageParas;
		DamageCalculate.GetDamageParas(iAttacker, out damageParas);
		GetSkillTargets(iAttacker, ref damageParas, list);
		// The trigger roll compares a random value modulo 10000 with TriggerRate; for example
		// TriggerRate 2500 accepts residues 0 to 2500, 2501 of 10000. The first listed target
		// becomes the trigger skill's target.
		if (list.Count > 0 && Function.IsNormalAttack(iAttacker.AttackSkillID) && iAttacker.CanTriggerSkill(ETriggerCond.Normal) && DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= iAttacker.m_TriggerSkill.TriggerRate)
		{
			iAttacker.TriggerSkill(list[0].m_RoleID);
		}
		bool flag = false;
		bool flag2 = false;
		int iAttackerVampire = 0;
		// One instance is reused; CalculateRealDamage overwrites it for each target.
		BeAttackParas beAttackParas = new BeAttackParas();
		for (int i = 0; i < list.Count; i++)
		{
			FightUnit fightUnit = list[i];
			// Targets that died earlier in this loop (for example from a trigger skill) are
			// skipped.
			if (fightUnit == null || fightUnit.m_IsDead)
			{
				continue;
			}
			DamageCalculate.CalculateRealDamage(iAttacker, fightUnit, ref damageParas, out beAttackParas);
			fightUnit.BeAttack(ref beAttackParas, null);
			// Enemy-targeted statuses go only to survivors. They also need the skill to have no
			// LimitStatusID, or the attacker to hold that exact status.
			if (fightUnit.m_CurrentHp > 0)
			{
				if (iAttacker.AttackSkill.skillData.LimitStatusID == 0 || iAttacker.HasStatus(iAttacker.AttackSkill.skillData.LimitStatusID))
				{
					// Each skill has three status slots; empty slots have statusID 0.
					for (int j = 0; j < 3; j++)
					{
						StatusAdd statusAdd = iAttacker.AttackSkill.skillData.statusAdds[j];
						if (statusAdd.targetRoleKind == ESkillTarget.Enemy && statusAdd.statusID > 0)
						{
							fightUnit.TryToAddStatus(StatusFactory.Get(statusAdd.statusID, iAttacker.AttackSkill.Level, false), iAttacker, ref damageParas);
						}
					}
				}
			}
			// Marks that at least one living target was processed, even when the hit dealt no
			// damage.
			flag2 = true;
			iAttackerVampire += beAttackParas.RealVampire;
			if (fightUnit.m_IsDead)
			{
				flag = true;
			}
			// The attacker can die mid-loop from reflected damage; the remaining targets are then
			// skipped.
			if (iAttacker.m_IsDead)
			{
				break;
			}
			// After the first target, a set SpecFlag[1] also sets SpecFlag[6] in the shared damage
			// parameters, so every later target in this loop is calculated with it.
			if (i == 0 && damageParas.SpecFlag[1])
			{
				damageParas.SpecFlag[6] = true;
			}
		}
		if (!iAttacker.m_IsDead)
		{
			// Self and friend statuses are applied once per hit, after all targets, and only if
			// the attacker survived.
			AddRemainStatus(iAttacker, ref damageParas);
			if (iAttackerVampire > 0)
			{
				// Vampire amounts from all targets are summed into a single heal.
				iAttacker.RoleCtrl.Hit(new RoleHitParas(ERoleHitKind.Heal, default(HitFlag), iAttackerVampire, iAttacker.SetNewHP(iAttackerVampire)));
			}
			if (flag && iAttacker.CanTriggerSkill(ETriggerCond.Kill) && DamageCalculate.GetRandomValue(DamageCalculate.ERandomType.Battle) % 10000 <= iAttacker.m_TriggerSkill.TriggerRate)
			{
				iAttacker.TriggerSkill(0u);
			}
		}
		else
		{
			// A dead attacker returns before the time-scale call.
			return;
		}
		if (flag2 && iAttacker.m_RoleID > 0 && iAttacker.RoleCtrl.isPlayerControl)
		{
			// Only player-controlled attackers with a nonzero role ID that hit something trigger
			// this time-scale change.
			Main.SetTimeScale(0f, 0.1f);
		}
	}

	private bool InAttackRange(FightUnit iAttacker, FightUnit iBeAttacker)
	{
		float distance = iAttacker.GetDistance(iBeAttacker);
		// One unit of slack is allowed on both bounds. Example: minRange 2 and maxRange 3 accept
		// distances from 1 to 4.
		if (distance > iAttacker.AttackSkill.maxRange + 1f || distance < iAttacker.AttackSkill.minRange - 1f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Works out where an area skill is centred. A role-targeted skill with a found target uses the
	/// target's position. A skill with maxDistance 0 uses the caster. Otherwise the aim point is
	/// pulled to between minDistance and maxDistance from the caster, both scaled by 0.01. Example:
	/// minDistance 200, maxDistance 500, aim point 8 units away gives a point 5 units away along
	/// the same line.
	/// </summary>
	private Vector3 GetSkillBasePos(FightUnit iAttacker, FightUnit iMainTarget)
	{
		Vector3 zero = Vector3.zero;
		if (iAttacker.AttackSkill.skillData.TargetKind == ETargetKind.Role && iMainTarget != null)
		{
			zero = iMainTarget.m_Pos;
		}
		else if (iAttacker.AttackSkill.maxDistance == 0)
		{
			zero = iAttacker.m_Pos;
		}
		else
		{
			Vector3 vector = iAttacker.m_AttackParas.TargetPos - iAttacker.m_Pos;
			// A zero vector stays zero when normalized, so an aim point exactly on the caster
			// stays there despite minDistance.
			if (vector.sqrMagnitude < Math.Pow((double)iAttacker.AttackSkill.minDistance * 0.01, 2.0))
			{
				vector = vector.normalized * iAttacker.AttackSkill.minDistance * 0.01f;
			}
			if (vector.sqrMagnitude > Math.Pow((double)iAttacker.AttackSkill.maxDistance * 0.01, 2.0))
			{
				vector = vector.normalized * iAttacker.AttackSkill.maxDistance * 0.01f;
			}
			zero = vector + iAttacker.m_Pos;
		}
		// Height is dropped, so scope checks compare against a point on the ground plane.
		zero.y = 0f;
		return zero;
	}

	private bool InSkillScope(FightUnit iAttacker, FightUnit iBeAttacker, Vector3 _BasePos)
	{
		switch (iAttacker.AttackSkill.skillData.ScopeKind)
		{
		// Circle radius is effectScope2 × 0.01 plus 1; example effectScope2 300 accepts targets
		// within 4 units of the base point.
		case ESkillScopeKind.Circle:
		{
			Vector3 vector2 = iBeAttacker.m_Pos - _BasePos;
			if ((double)vector2.sqrMagnitude > Math.Pow(iAttacker.AttackSkill.effectScope2 * 0.01 + 1.0, 2.0))
			{
				return false;
			}
			break;
		}
		case ESkillScopeKind.Rectangle:
		{
			// The rectangle's axis runs from the attacker toward the target role's position.
			// Length is measured along the axis from the base point in either direction. The
			// allowed offset across the axis is half of effectScope1 × 0.01 plus 1; example
			// effectScope1 200 allows 1.5 units either side.
			AttackParas attackParas = iAttacker.m_AttackParas;
			Vector3 direction = attackParas.TargetRolePos - iAttacker.m_Pos;
			direction.y = 0f;
			Vector3 vector = iBeAttacker.m_Pos - _BasePos;
			vector.y = 0f;
			Vector3 vector3 = Vector3.Project(vector, direction);
			if (vector3.sqrMagnitude > Math.Pow(iAttacker.AttackSkill.effectScope2 * 0.01 + 1.0, 2.0))
			{
				return false;
			}
			if ((vector - vector3).sqrMagnitude > Math.Pow((iAttacker.AttackSkill.effectScope1 * 0.01 + 1.0) * 0.5, 2.0))
			{
				return false;
			}
			break;
		}
		default:
			// Skills with any other scope hit extra targets only when they are normal attacks and
			// the attacker has an Extend status. Its first attribute value then gives a circle
			// radius on the same value × 0.01 + 1 rule.
			if (Function.IsNormalAttack(iAttacker.AttackSkill.ID))
			{
				Status specEffect = iAttacker.GetSpecEffect(EStatusSpecEffect.Extend, true);
				if (specEffect != null)
				{
					int value = specEffect.GetAttrEffect(0).value;
					if ((iBeAttacker.m_Pos - _BasePos).sqrMagnitude > Math.Pow(value * 0.01 + 1.0, 2.0))
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}
		return true;
	}

	private void GetSkillTargets(FightUnit iAttacker, ref DamageParas iDamageParas, List<FightUnit> iTargets)
	{
		// The primary target is added first when it can be attacked and either the skill targets a
		// role or it is within InAttackRange. Extra targets follow only when
		// CanAttackMultipleTarget allows.
		iTargets.Clear();
		FightUnit fightUnit = GetFightUnit(iAttacker.m_AttackParas.TargetRoleID);
		if (fightUnit != null && fightUnit.ActionState.CanBeAttack())
		{
			if (iAttacker.AttackSkill.skillData.targetIsRole || InAttackRange(iAttacker, fightUnit))
			{
				iTargets.Add(fightUnit);
			}
		}
		if (!CanAttackMultipleTarget(iAttacker, ref iDamageParas))
		{
			return;
		}
		Vector3 iBasePos = Vector3.zero;
		// The base point is only needed for enemy area checks; friend targeting takes every ally
		// without a scope test.
		if (iAttacker.AttackSkill.skillData.TargetRoleKind == ESkillTarget.Enemy)
		{
			iBasePos = GetSkillBasePos(iAttacker, fightUnit);
		}
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			// The attacker and the primary target are skipped so neither is listed twice.
			if (m_FightUnits[i] == iAttacker || m_FightUnits[i] == fightUnit || !m_FightUnits[i].ActionState.CanBeAttack())
			{
				continue;
			}
			switch (iAttacker.AttackSkill.skillData.TargetRoleKind)
			{
			case ESkillTarget.Friend:
				if (m_FightUnits[i].m_Force == iAttacker.m_Force)
				{
					iTargets.Add(m_FightUnits[i]);
				}
				// A targetLimit of 10 or more means no cap. Below 10, the count includes the
				// primary target. Example: limit 3 stops after the primary plus two more.
				if (iAttacker.AttackSkill.skillData.targetLimit < 10 && iTargets.Count >= iAttacker.AttackSkill.skillData.targetLimit)
				{
					return;
				}
				break;
			case ESkillTarget.Enemy:
				if (m_FightUnits[i].m_Force != iAttacker.m_Force && InSkillScope(iAttacker, m_FightUnits[i], iBasePos))
				{
					iTargets.Add(m_FightUnits[i]);
					if (iAttacker.AttackSkill.skillData.targetLimit < 10 && iTargets.Count >= iAttacker.AttackSkill.skillData.targetLimit)
					{
						return;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// A skill marked multiple-target, or a hit whose SpecFlag[1] is set, may collect extra
	/// targets.
	/// </summary>
	private bool CanAttackMultipleTarget(FightUnit iAttacker, ref DamageParas iDamageParas)
	{
		if (iAttacker.AttackSkill.skillData.isMultipleTarget)
		{
			return true;
		}
		if (iDamageParas.SpecFlag[1])
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides whether an action's built-in movement should play. The attacker must exist, be force
	/// 1 and the action must have a nonempty move window. On the attacker side the lunge plays if
	/// the target is missing or out of range. In every remaining case the target must be a
	/// Soldier-rank NPC not held by a role status.
	/// </summary>
	public bool IsSkillSpecialKnockBack(ActionData iActionData, uint iAttacker, uint iBeAttacker, bool iIsAttacker = true)
	{
		FightUnit fightUnit = GetFightUnit(iAttacker);
		FightUnit fightUnit2 = GetFightUnit(iBeAttacker);
		if (fightUnit == null || iActionData == null || fightUnit.m_Force != 1)
		{
			return false;
		}
		if (iActionData.m_MoveStart >= iActionData.m_MoveEnd)
		{
			return false;
		}
		if (iIsAttacker)
		{
			if (fightUnit2 == null || !InAttackRange(fightUnit, fightUnit2))
			{
				return true;
			}
		}
		if (fightUnit2 == null || fightUnit2.m_NpcRank != ENpcRank.Soldier || fightUnit2.IsInRoleStatus)
		{
			return false;
		}
		return true;
	}

	private void AddRemainStatus(FightUnit iAttacker, ref DamageParas iDamageParas)
	{
		// Same gate as enemy statuses: no limit status, or the attacker holds it.
		if (iAttacker.AttackSkill.skillData.LimitStatusID != 0 && !iAttacker.HasStatus(iAttacker.AttackSkill.skillData.LimitStatusID))
		{
			return;
		}
		for (int i = 0; i < 3; i++)
		{
			StatusAdd statusAdd = iAttacker.AttackSkill.skillData.statusAdds[i];
			// Enemy slots were handled per target in FightUnitHitCalculate, so only Self and
			// Friend slots apply here.
			if (statusAdd.targetRoleKind == ESkillTarget.Enemy || statusAdd.statusID == 0)
			{
				continue;
			}
			switch (statusAdd.targetRoleKind)
			{
			case ESkillTarget.Self:
				iAttacker.TryToAddStatus(StatusFactory.Get(statusAdd.statusID, iAttacker.AttackSkill.Level, false), iAttacker, ref iDamageParas);
				break;
			case ESkillTarget.Friend:
				// Friend statuses go to every unit of the attacker's force, including the attacker
				// itself.
				for (int j = 0; j < m_FightUnits.Count; j++)
				{
					if (m_FightUnits[j].m_Force == iAttacker.m_Force)
					{
						m_FightUnits[j].TryToAddStatus(StatusFactory.Get(statusAdd.statusID, iAttacker.AttackSkill.Level, false), iAttacker, ref iDamageParas);
					}
				}
				break;
			}
		}
	}

	public bool RoleAskToDoAction(RoleAction iAction)
	{
		// Actions tied to a protocol need the stage in Normal state, and need a fight scene only
		// if they are fight actions. Actions with no protocol always need a fight scene.
		if (iAction.m_ProtocolIndex != ProtocolIndex.None)
		{
			if (Singleton<Stage>.Inst.state != EStageState.Normal)
			{
				return false;
			}
			if (iAction.IsFightAction() && !Singleton<Stage>.Inst.IsFightScene())
			{
				return false;
			}
		}
		else if (!Singleton<Stage>.Inst.IsFightScene())
		{
			return false;
		}
		return true;
	}

	public bool CheckActionValid(RoleAction iAction)
	{
		// Kinds without a specific check, such as CallFriend and RushFinish, always pass.
		switch (iAction.GetActionKind())
		{
		case EActionKind.Move:
			return CheckMoveValid(iAction);
		case EActionKind.Attack:
			return CheckAttackValid(iAction);
		case EActionKind.Summoner:
			return CheckSummonerValid(iAction);
		default:
			return true;
		}
	}

	public bool CheckMoveValid(RoleAction iAction)
	{
		if (!iAction.m_Actor.canMove)
		{
			return false;
		}
		return true;
	}

	public bool CheckAttackValid(RoleAction iAction)
	{
		FightUnit fightUnit = GetFightUnit(iAction.m_Actor.roleId);
		if (fightUnit == null)
		{
			return false;
		}
		if (!fightUnit.CheckCanUseActiveSkill(iAction.m_Paras.SkillID))
		{
			return false;
		}
		// A missing or already dead target role rejects the attack even when the skill itself is
		// usable.
		if (iAction.m_Paras.TargetRole == null || iAction.m_Paras.TargetRole.isDead)
		{
			return false;
		}
		return true;
	}

	public bool CheckSummonerValid(RoleAction iAction)
	{
		// Summoner skills are always refused in PVP battles.
		if (DamageCalculate.m_BattleKind == EBattleKind.PVP)
		{
			return false;
		}
		if (!Summoner.CheckCanUseActiveSkill(iAction.m_Paras.SkillID))
		{
			return false;
		}
		return true;
	}

	private void CallFriend()
	{
		// A call needs no helper present, at least one help left and the help cooldown over; a
		// cooldown time of 0 means never set.
		if (FriendRoleID != 0 || FriendHelpTimes == 0 || (FriendHelpCDTime > Time.time && FriendHelpCDTime != 0f))
		{
			return;
		}
		BattleManager.Inst.CreateFriend();
		// Timers and the spent help are recorded before the helper is looked up. If no unit is
		// found under FriendRoleID, they still stand.
		FriendDisappearTime = Time.time + 8f;
		FriendHelpCDTime = Time.time + 9.5f;
		FriendHelpTimes--;
		FightUnit fightUnit = GetFightUnit(FriendRoleID);
		if (fightUnit != null)
		{
			AttackParas iParas = new AttackParas(389, fightUnit.m_Pos);
			fightUnit.FriendSkill(iParas);
		}
	}

	/// <summary>
	/// Resets helper state; also called from End, so the help count starts at zero for the next
	/// battle.
	/// </summary>
	private void ClearFriendData()
	{
		FriendRoleID = 0u;
		FriendHelpTimes = 0;
		FriendDisappearTime = 0f;
		FriendHelpCDTime = 0f;
	}

	private List<FightUnit> HitTargets = new List<FightUnit>();

	private List<FightUnit> TriggerTargets = new List<FightUnit>();

	/// <summary>
	/// Per attacker role ID, the sum of HP changes that attacker caused. Only damage is stored, so
	/// every value is zero or negative.
	/// </summary>
	private Dictionary<uint, long> m_DamageRecords = new Dictionary<uint, long>();

	public void AddDamageRecord(uint iAttackerID, long iDamage)
	{
		// BeAttack passes new HP minus old HP, so healing and zero changes are ignored. Example:
		// 500 to 380 adds −120 to the attacker's entry.
		if (iDamage >= 0)
		{
			return;
		}
		if (!m_DamageRecords.ContainsKey(iAttackerID))
		{
			m_DamageRecords.Add(iAttackerID, 0L);
		}
		m_DamageRecords[iAttackerID] += iDamage;
	}

	private void ClearFightRecords()
	{
		m_DamageRecords.Clear();
		m_UnitRecords.Clear();
	}

	public Dictionary<uint, UnitRecord> m_UnitRecords = new Dictionary<uint, UnitRecord>();

	/// <summary>
	/// Each role ID is recorded once; later calls for the same ID leave the first record. Damage is
	/// what this unit dealt as an attacker, negated back to a positive count.
	/// </summary>
	private void SetUnitRecord(FightUnit iUnit)
	{
		if (iUnit.m_RoleID != 0 && !m_UnitRecords.ContainsKey(iUnit.m_RoleID))
		{
			UnitRecord recordData = iUnit.GetRecordData();
			recordData.Damage = (m_DamageRecords.ContainsKey(iUnit.m_RoleID) ? ((uint)(-m_DamageRecords[iUnit.m_RoleID])) : 0u);
			m_UnitRecords.Add(iUnit.m_RoleID, recordData);
		}
	}

	public void RecordLiveUnits()
	{
		// Adds records for units still alive; units removed earlier in the arena were recorded in
		// DeleteFightUnit.
		for (int i = 0; i < m_FightUnits.Count; i++)
		{
			SetUnitRecord(m_FightUnits[i]);
		}
	}
}
