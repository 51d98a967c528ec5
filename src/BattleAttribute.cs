using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 战斗属性: a role's attributes inside a battle. The fixed effects come from the role's own
/// build (training, equipment, relations, captain, stage buff); the unfixed ones from the statuses
/// it carries. FightFormula.GetAttribute works the base, advanced and battle attributes out of
/// both.
/// </summary>
public struct BattleAttribute
{
	public ushort RoleLevel;

	public EWeapon WeaponType;

	public EItemColor WeaponRank;

	public int[] OriBaseAttrs;

	public ushort[] BaseAttrs;

	public uint[] AdvAttrs;

	public int[] BattleAttrs;

	public long[] FixedAttrEffects;

	public long[] UnfixedAttrEffects;

	public void Initial()
	{
		OriBaseAttrs = new int[(int)EBaseAttribute.MAX];
		BaseAttrs = new ushort[(int)EBaseAttribute.MAX];
		AdvAttrs = new uint[(int)EAdvAttribute.MAX];
		BattleAttrs = new int[(int)EBattleAttribute.MAX];
		FixedAttrEffects = new long[(int)EAttributeEffect.MAX_KIND];
		UnfixedAttrEffects = new long[(int)EAttributeEffect.MAX_KIND];
	}

	/// <summary>
	/// The player's own hero: its equipment, relations and guild buildings are read from the
	/// player's data.
	/// </summary>
	public void CalcBattleAttribute(ref WarriorSaveData iWarrior, AttributeEffect[] iCaptainEffects, StageData iStage)
	{
		WarriorSaveBagData equips = Warrior.Inst.GetWarriorBag(iWarrior.npcId);
		CalcBattleAttribute(ref iWarrior, ref equips, FightFormula.GetRelationEffective(ref iWarrior), iCaptainEffects, iStage, Society.Inst.m_PlayerGuildData.BuildDataList);
	}

	public void CalcBattleAttribute(ref WarriorSaveData iWarrior, ref WarriorSaveBagData iEquips, byte[] iRelation, AttributeEffect[] iCaptainEffects, StageData iStage, List<ServerBuildData> iGuildBuilds)
	{
		Initial();
		RoleLevel = iWarrior.level;
		WeaponType = iWarrior.WeaponType;
		WeaponRank = iEquips.GetWeaponRank();
		iWarrior.GetOriBaseAttribute(ref OriBaseAttrs);

		uint[] effects = null;
		FightFormula.CalcAttributeEffects(ref iWarrior, ref iEquips, iRelation, ref effects, iGuildBuilds);
		for (int i = 0; i < effects.Length; i++)
		{
			// The totals come back as uint; negative totals wrapped and are turned back here.
			FixedAttrEffects[i] = unchecked((int)effects[i]);
		}

		if (iCaptainEffects != null)
		{
			for (int i = 0; i < iCaptainEffects.Length; i++)
			{
				FixedAttrEffects.AddOneAttributeEffect(iCaptainEffects[i]);
			}
		}

		// The stage buff is a status whose attribute effects every hero of the stage gets.
		StatusData buff;
		if (iStage.m_BUFF != 0 && Singleton<Data>.Inst.m_StatusData.TryGetValue(iStage.m_BUFF, out buff) && buff.Kind == EStatusKind.Attribute)
		{
			Status s = StatusFactory.Get(iStage.m_BUFF, 1);
			for (int i = 0; i < buff.attributeAdd.Length; i++)
			{
				FixedAttrEffects.AddOneAttributeEffect(s.GetAttrEffect(i));
			}
		}

		// The hero's flat base HP adds to Health as in FightFormula.GetAdvAttribute.
		HeroData hero;
		if (Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)iWarrior.npcId, out hero))
		{
			FixedAttrEffects[(int)EAttributeEffect.MaxHP] += hero.BaseHP;
		}

		FightFormula.GetAttribute(ref this, default(BitSingleFlag), EModelKind.Hero);
	}

	/// <summary>
	/// An NPC takes its base and advanced attributes from its grow row. The fixed effects are set
	/// to what the row adds on top of the formulas, so later recalculations (statuses) start from
	/// the row.
	/// </summary>
	public void CalcBattleAttribute(NpcGrowData iGrow)
	{
		Initial();
		RoleLevel = iGrow.Level;
		WeaponType = iGrow.Weapon;
		WeaponRank = iGrow.WeaponColor;
		for (int i = 0; i < OriBaseAttrs.Length && i < iGrow.OriBaseAttributes.Length; i++)
		{
			OriBaseAttrs[i] = iGrow.OriBaseAttributes[i];
			// The row's base values (基础值) become the base attributes.
			FixedAttrEffects[(int)EAttributeEffect.StrAdd + i] = iGrow.BaseAttributes[i] - iGrow.OriBaseAttributes[i];
		}
		FixedAttrEffects[(int)EAttributeEffect.ExtraDamageRate] = 10000;
		FixedAttrEffects[(int)EAttributeEffect.ExtraDamageReductionRate] = 10000;

		long[] rows = { iGrow.Health, iGrow.ExternalAttack, iGrow.InternalAttack, iGrow.Defense, iGrow.HitRate, iGrow.DodgeRate, iGrow.CriticalRate, iGrow.CriticalMultiple, iGrow.AntiCriticalRate, iGrow.DamageReduction, iGrow.BlockRate, iGrow.NormalAttackSpeed };
		// A floor (10 attack, 10 life) hides how far the formulas fall short of the row, so the
		// difference is taken a second time with the row's values in.
		for (int pass = 0; pass < 2; pass++)
		{
			FightFormula.GetAttribute(ref this, default(BitSingleFlag), EModelKind.Npc);
			for (int i = 0; i < rows.Length; i++)
			{
				FixedAttrEffects[(int)AdvEffectKinds[i]] += rows[i] - AdvAttrs[i];
			}
		}
		FixedAttrEffects[(int)EAttributeEffect.ExtraDamage] = iGrow.ExtraDamage;
		FixedAttrEffects[(int)EAttributeEffect.ExtraDamageReduction] = iGrow.ExtraDamageRedu;

		FightFormula.GetAttribute(ref this, default(BitSingleFlag), EModelKind.Npc);
	}

	/// <summary>
	/// The effect that adds to each advanced attribute, in EAdvAttribute order.
	/// </summary>
	private static readonly EAttributeEffect[] AdvEffectKinds =
	{
		EAttributeEffect.MaxHP, EAttributeEffect.ExternalAttack, EAttributeEffect.InternalAttack, EAttributeEffect.Defense,
		EAttributeEffect.HitRate, EAttributeEffect.DodgeRate, EAttributeEffect.CriticalRate, EAttributeEffect.CriticalMultiple,
		EAttributeEffect.AntiCriticalRate, EAttributeEffect.DamageReductionRate, EAttributeEffect.BlockRate, EAttributeEffect.AttackSpeed,
	};

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("Level: ").Append(RoleLevel).Append(", Weapon: ").Append(WeaponType).Append(", Rank: ").Append(WeaponRank).Append('\n');
		for (int i = 0; BaseAttrs != null && i < BaseAttrs.Length; i++)
		{
			sb.Append((EBaseAttribute)i).Append(": ").Append(BaseAttrs[i]).Append('\n');
		}
		for (int i = 0; AdvAttrs != null && i < AdvAttrs.Length; i++)
		{
			sb.Append((EAdvAttribute)i).Append(": ").Append(AdvAttrs[i]).Append('\n');
		}
		for (int i = 0; BattleAttrs != null && i < BattleAttrs.Length; i++)
		{
			sb.Append((EBattleAttribute)i).Append(": ").Append(BattleAttrs[i]).Append('\n');
		}
		return sb.ToString();
	}
}
