using System;

/// <summary>
/// 伤害计算: the battle's damage rules. Random rolls come from the random table the server also
/// uses, read from the indexes it sends at the start of a battle, so that both sides roll alike.
/// Rates are in ten-thousandths.
/// </summary>
public static class DamageCalculate
{
	public enum ERandomType
	{
		/// <summary>
		/// Trigger and other battle rolls.
		/// </summary>
		Battle,
		/// <summary>
		/// Hit, critical, block and spread rolls of damage.
		/// </summary>
		Damage,
	}

	/// <summary>
	/// Battle kinds by camps: one camp of heroes against the stage, or two teams of players.
	/// </summary>
	public static class EBattleKind
	{
		public const global::EBattleKind BK_1C5 = global::EBattleKind.PVE;
		public const global::EBattleKind BK_2C5 = global::EBattleKind.PVP;
	}

	/// <summary>
	/// Every damage and reflected hit takes at least this much.
	/// </summary>
	public const int MinDamage = 1;

	public static global::EBattleKind m_BattleKind = global::EBattleKind.PVE;

	private static int[] m_RandomIndexes = new int[2];

	/// <summary>
	/// Sets where each kind of roll starts in the random table.
	/// </summary>
	public static void SetRandomIndex(ushort iBattleIndex, ushort iDamageIndex)
	{
		m_RandomIndexes[(int)ERandomType.Battle] = iBattleIndex;
		m_RandomIndexes[(int)ERandomType.Damage] = iDamageIndex;
	}

	/// <summary>
	/// The next value, 0 to 65535, of the given roll sequence.
	/// </summary>
	public static int GetRandomValue(ERandomType iType)
	{
		int index = m_RandomIndexes[(int)iType]++;
		RandomData[] table = Singleton<Data>.Inst.m_RandomData;
		return table[index % table.Length].Value;
	}

	private static int Roll()
	{
		return GetRandomValue(ERandomType.Damage) % 10000;
	}

	/// <summary>
	/// The attacker's side of its current attack (AttackSkill).
	/// </summary>
	public static void GetDamageParas(FightUnit iAttacker, out DamageParas oParas)
	{
		oParas = new DamageParas();
		SkillSaveData skill = iAttacker.AttackSkill;
		oParas.AttackerRoleID = iAttacker.m_RoleID;
		oParas.AttackOrigin = iAttacker.AttackOrigin;
		oParas.SkillID = skill.ID;
		oParas.SkillLevel = skill.Level;
		if (skill.skillData == null)
		{
			return;
		}

		SkillData data = skill.skillData;
		oParas.DamageType = data.DamageType;
		oParas.Attack = GetAttack(iAttacker, data.DamageType);
		oParas.DamageValue = Function.GetFormulaResult(data.DamageFormula, skill.Level);
		oParas.PierceDefence = data.kind == ESkillKind.PierceDefence;

		// The skill's own hit rate adds to the attacker's, and so does the attacker's bonus for
		// skills of that damage kind.
		oParas.HitRate = (int)iAttacker.GetAttribute(EAdvAttribute.HitRate, false) + data.HitRate;
		if (data.DamageType == EDamageType.External)
		{
			oParas.HitRate += iAttacker.GetAttribute(EBattleAttribute.ExSkillHitRate);
		}
		else if (data.DamageType == EDamageType.Internal)
		{
			oParas.HitRate += iAttacker.GetAttribute(EBattleAttribute.InSkillHitRate);
		}
		oParas.CriticalRate = (int)iAttacker.GetAttribute(EAdvAttribute.CriticalRate, false);
		oParas.CriticalMultiple = (int)iAttacker.GetAttribute(EAdvAttribute.CriticalMultiple, false);
		oParas.ExtraDamage = (int)iAttacker.GetAttribute(EAdvAttribute.ExtraDamage, false);
		oParas.VampireRate = Function.GetFormulaResult(data.VampireRateFormula, skill.Level) + iAttacker.m_VampireRate;
		oParas.IgnoreFlag = new BitSingleFlag((byte)(data.IngoreBits | iAttacker.m_IngoreFlag.flag));
		oParas.MustCritFlag = new BitSingleFlag((byte)(data.MustCriticalBits | iAttacker.m_MustCritFlag.flag));
		oParas.BeResistFlag = iAttacker.m_BeResistFlag;

		// A normal attack under an Extend status also strikes around its target.
		if (Function.IsNormalAttack(skill.ID) && iAttacker.GetSpecEffect(EStatusSpecEffect.Extend, false) != null)
		{
			oParas.SpecFlag[(int)ESpecFlag.Extend] = true;
		}
		switch (data.kind)
		{
			case ESkillKind.RemoveDebuff:
				oParas.SpecFlag[(int)ESpecFlag.RemoveDebuff] = true;
				break;
			case ESkillKind.RemoveDOT:
				oParas.SpecFlag[(int)ESpecFlag.RemoveDOT] = true;
				break;
			case ESkillKind.RemoveAddAttrBuff:
				oParas.SpecFlag[(int)ESpecFlag.RemoveAddAttrBuff] = true;
				break;
		}
	}

	/// <summary>
	/// Normal damage scales from the battle attribute NormalAttack, external and internal damage
	/// from the matching attack.
	/// </summary>
	private static int GetAttack(FightUnit iUnit, EDamageType iDamageType)
	{
		if (iUnit == null)
		{
			return 0;
		}
		switch (iDamageType)
		{
			case EDamageType.External:
				return (int)iUnit.GetAttribute(EAdvAttribute.ExternalAttack, false);
			case EDamageType.Internal:
				return (int)iUnit.GetAttribute(EAdvAttribute.InternalAttack, false);
			case EDamageType.Normal:
			case EDamageType.Status:
			case EDamageType.Heal:
				return iUnit.GetAttribute(EBattleAttribute.NormalAttack);
			default:
				return 0;
		}
	}

	/// <summary>
	/// One hit of the attack on iTarget.
	/// </summary>
	public static void CalculateRealDamage(FightUnit iAttacker, FightUnit iTarget, ref DamageParas iParas, out BeAttackParas oBeAttackParas)
	{
		oBeAttackParas = new BeAttackParas();
		oBeAttackParas.AttackerRoleID = iParas.AttackerRoleID;
		oBeAttackParas.SkillID = iParas.SkillID;
		oBeAttackParas.BeAttackOrigin = iParas.AttackOrigin;
		oBeAttackParas.SpecFlag = iParas.SpecFlag;
		oBeAttackParas.DamageType = iParas.DamageType;

		HitVerify verify = new HitVerify();
		verify.HitKind = (byte)ERoleHitKind.BeSkillAttack;
		verify.HitDataID = iParas.SkillID;
		verify.HitLevel = iParas.SkillLevel;

		switch (iParas.DamageType)
		{
			case EDamageType.None:
			case EDamageType.Status:
				// The skill only brings statuses.
				return;
			case EDamageType.Heal:
				oBeAttackParas.HitValue = (int)((long)iParas.Attack * iParas.DamageValue / 10000);
				return;
		}

		// Damage never lands on the attacker's own side.
		if (iTarget.m_Force == iAttacker.m_Force)
		{
			return;
		}

		// 命中
		if (!iParas.IgnoreFlag[(int)EHitFlag.Dodge] && Roll() >= iParas.HitRate - (int)iTarget.GetAttribute(EAdvAttribute.DodgeRate, false))
		{
			oBeAttackParas.Flag[EHitFlag.Dodge] = true;
			return;
		}

		long damage;
		bool bDirect = iParas.DamageType == EDamageType.Direct || iParas.DamageType == EDamageType.NowHpRate;
		if (iParas.DamageType == EDamageType.Direct)
		{
			damage = iParas.DamageValue;
		}
		else if (iParas.DamageType == EDamageType.NowHpRate)
		{
			damage = (long)iTarget.m_CurrentHp * iParas.DamageValue / 10000;
		}
		else
		{
			damage = (long)iParas.Attack * iParas.DamageValue / 10000;
			// Defence takes its share of the attack: equal attack and defence halve the damage.
			int defense = (int)iTarget.GetAttribute(EAdvAttribute.Defense, false);
			if (!iParas.PierceDefence && iParas.Attack + defense > 0)
			{
				damage = damage * iParas.Attack / (iParas.Attack + defense);
			}
		}
		verify.OriDamage = (uint)Math.Max(damage, 0);

		if (!bDirect)
		{
			// 浮动 ±5%
			verify.FluctuantRate = (ushort)(9500 + GetRandomValue(ERandomType.Damage) % 1001);
			damage = damage * verify.FluctuantRate / 10000;

			// 暴击
			int critRate = iParas.CriticalRate - (iParas.IgnoreFlag[(int)EHitFlag.Critical] ? 0 : (int)iTarget.GetAttribute(EAdvAttribute.AntiCriticalRate, false));
			verify.CritRandom = (ushort)Roll();
			if ((iParas.MustCritFlag.flag & iTarget.m_MustBeCritFlag.flag) != 0 || verify.CritRandom < critRate)
			{
				oBeAttackParas.Flag[EHitFlag.Critical] = true;
				damage = damage * iParas.CriticalMultiple / 10000;
			}

			// 格挡 halves the damage.
			if (!iParas.IgnoreFlag[(int)EHitFlag.Block])
			{
				verify.BlockRandom = (ushort)Roll();
				if (verify.BlockRandom < iTarget.GetAttribute(EAdvAttribute.BlockRate, false))
				{
					oBeAttackParas.Flag[EHitFlag.Block] = true;
					damage /= 2;
				}
			}
		}

		// 抵抗: a target whose resist flag shares a bit with the attacker's features takes
		// ResistRate percent less.
		if (!iParas.IgnoreFlag[(int)EHitFlag.Resist] && (iTarget.m_ResistFlag & iParas.BeResistFlag))
		{
			oBeAttackParas.Flag[EHitFlag.Resist] = true;
			damage = damage * (100 - Math.Min((int)iTarget.m_ResistRate, 100)) / 100;
		}

		damage = TakeDamage(iTarget, iParas.DamageType, damage, iParas.ExtraDamage);

		if (iParas.SpecFlag[(int)ESpecFlag.HalfDamage])
		{
			verify.HalfDamage = 1;
			damage /= 2;
		}

		damage = Math.Max(damage, MinDamage);
		oBeAttackParas.HitValue = (int)-Math.Min(damage, int.MaxValue);
		oBeAttackParas.VampireRate = iParas.VampireRate;

		verify.RealDamage = (uint)-oBeAttackParas.HitValue;
		verify.AttackID = GetVerifyID(iAttacker.m_RoleID);
		verify.Attacker = new UnitVerify(iAttacker);
		verify.BeAttackerID = GetVerifyID(iTarget.m_RoleID);
		verify.BeAttacker = new UnitVerify(iTarget);
		iTarget.m_LastBeSkillHit = verify;
	}

	/// <summary>
	/// What the target's own rates make of the damage: its damage reduction, what it takes more or
	/// less of this kind, and the extra damage the attacker adds past its reduction.
	/// </summary>
	private static long TakeDamage(FightUnit iTarget, EDamageType iDamageType, long iDamage, int iExtraDamage)
	{
		iDamage = iDamage * (10000 - Math.Min((int)iTarget.GetAttribute(EAdvAttribute.DamageReductionRate, false), 10000)) / 10000;

		int takeRate = iTarget.GetAttribute(EBattleAttribute.GetAllDamage);
		if (iDamageType == EDamageType.External)
		{
			takeRate += iTarget.GetAttribute(EBattleAttribute.GetExDamage);
		}
		else if (iDamageType == EDamageType.Internal)
		{
			takeRate += iTarget.GetAttribute(EBattleAttribute.GetInDamage);
		}
		iDamage = Math.Max(iDamage * (10000 + takeRate) / 10000, 0);

		long extra = Math.Max(iExtraDamage - (int)iTarget.GetAttribute(EAdvAttribute.ExtraDamageReduction, false), 0);
		extra = Math.Max(extra * (10000 + iTarget.GetAttribute(EBattleAttribute.GetExtraDamage)) / 10000, 0);
		return iDamage + extra;
	}

	/// <summary>
	/// One hit of a Damage status on iTarget, from the status's attacker. iParas (the attack that
	/// brought the status, or DamageParas.Empty) is only read.
	/// </summary>
	public static void CalculateStatusOnceRealDamage(FightUnit iTarget, Status iStatus, ref DamageParas iParas, out BeAttackParas oBeAttackParas)
	{
		oBeAttackParas = new BeAttackParas();
		oBeAttackParas.AttackerRoleID = iStatus.Attacker != null ? iStatus.Attacker.m_RoleID : iParas.AttackerRoleID;
		oBeAttackParas.StatusID = iStatus.ID;
		oBeAttackParas.BeAttackOrigin = EAttackOrigin.Status;
		oBeAttackParas.DamageType = iStatus.statusData.hurtKind;
		oBeAttackParas.VampireRate = Function.GetFormulaResult(iStatus.statusData.VampireRateFormula, iStatus.Level);

		int value = iStatus.HurtValue;
		long damage;
		switch (iStatus.statusData.hurtKind)
		{
			case EDamageType.None:
				return;
			case EDamageType.Heal:
				oBeAttackParas.HitValue = (int)((long)GetAttack(iStatus.Attacker, EDamageType.Heal) * value / 10000);
				return;
			case EDamageType.Direct:
				damage = value;
				break;
			case EDamageType.NowHpRate:
				damage = (long)iTarget.m_CurrentHp * value / 10000;
				break;
			default:
				damage = (long)GetAttack(iStatus.Attacker, iStatus.statusData.hurtKind) * value / 10000;
				// A status crits, if at all, for all its hits; the roll is made once here.
				if (iStatus.Attacker != null && Roll() < (int)iStatus.Attacker.GetAttribute(EAdvAttribute.CriticalRate, false) - (int)iTarget.GetAttribute(EAdvAttribute.AntiCriticalRate, false))
				{
					oBeAttackParas.Flag[EHitFlag.Critical] = true;
					damage = damage * iStatus.Attacker.GetAttribute(EAdvAttribute.CriticalMultiple, false) / 10000;
				}
				damage = TakeDamage(iTarget, iStatus.statusData.hurtKind, damage, 0);
				break;
		}

		if (value > 0)
		{
			damage = Math.Max(damage, MinDamage);
		}
		oBeAttackParas.HitValue = (int)-Math.Min(damage, int.MaxValue);
	}

	/// <summary>
	/// Role IDs in records drop the PVP offset: 1001 and 1 both give 1, 1010 gives 10.
	/// </summary>
	private static byte GetVerifyID(uint iRoleID)
	{
		return (byte)(iRoleID % BattleManager.PVPRoleIDOffset);
	}
}
