/*
 * Computes a warrior's combat stats in layers: five base attributes read from hero data by star
 * rank, a 33-slot table of additive effects, fourteen advanced attributes derived from both, and a
 * few battle values. The effect table is gathered from origin offsets, passive skills, training,
 * relations, pills, equipment and guild buildings. The advanced attributes are clamped to per-kind
 * caps and minimums. Save-data callers use GetBaseAttribute, GetAdvAttribute and the public
 * CalcAttributeEffects; combat callers pass a BattleAttribute to GetAttribute, which brings its
 * own effect totals. Most paths share the static scratch arrays below, so one calculation must
 * finish before the next begins, and later steps read what earlier steps left there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static class FightFormula
{
    /// <summary>
    /// Floor values that AttributeLimit applies after the caps. The critical-multiple and health
    /// minimums depend on role kind, while both attack minimums apply to every kind.
    /// </summary>
    public const uint MinCriticalMultiple_Hero = 10000;
    public const uint MinHealth_Hero = 1;
    public const uint MinHealth_Npc = 10;
    public const uint MinExternalAttack = 10;
    public const uint MinInternalAttack = 10;

    /// <summary>
    /// Per-index caps for the fourteen advanced attributes when the role kind is Hero; a zero entry
    /// means that index has no cap.
    /// </summary>
    public static readonly uint[] AdvAttributeLimit_Hero = new uint[]{50000, 8500, 8500, 7000, 25000, 20000, 13000, 30000, 12000, 9000, 9000, 180, 2500, 1700};
    /// <summary>
    /// Caps used for every role kind other than Hero. The last two entries are zero, so those two
    /// attributes stay uncapped for such roles.
    /// </summary>
    public static readonly uint[] AdvAttributeLimit_Npc = new uint[]{4200000000, 100000, 100000, 4500, 25000, 19000, 17000, 30000, 18000, 9000, 9000, 180, 0, 0};
                                                                                      //生命,外功攻击,内功攻击,防御,命中率,闪避率,暴击率,暴击倍数,暴击抗率,伤害减免,格挡率,普通攻击速度,额外伤害,额外伤害减免;
    private static ushort TmpRoleLevel;
    /// <summary>
    /// Role level, weapon type and weapon rank are read by GetAdvAttribute_Attribute.
    /// GetAdvAttribute and GetAttribute set them before their attribute loops.
    /// </summary>
    private static EWeapon TmpWeaponType;
    private static EItemColor TmpWeaponRank;

    /// <summary>
    /// Original base attributes, straight from hero data and untouched by effects; the level-scaled
    /// terms of the advanced formulas read these.
    /// </summary>
    private static int[] TmpOriBaseAttributes = new int[5];
    /// <summary>
    /// Base attributes after effects (and, in GetAttribute, after weakness halving), clamped at
    /// zero.
    /// </summary>
    private static int[] TmpBaseAttributes = new int[5]; //力量,敏捷,体力量,智慧,意志;
    /// <summary>
    /// Unfloored advanced values; each is clamped at zero before being floored into the uint
    /// outputs.
    /// </summary>
    private static double[] TmpAdvAttributes = new double[14];
    /// <summary>
    /// Additive effect totals indexed by EAttributeEffect. Rate entries are in 1/10000 units, as
    /// the 0.0001 factors in the formulas show. The slots are cleared before each save-data
    /// gathering pass and overwritten from BattleAttribute in GetAttribute.
    /// </summary>
    private static long[] TmpAttributeEffects = new long[33];
    /// <summary>
    /// Floored advanced values for GetAdvAttribute, kept as uint so AttributeLimit can cap them
    /// before they are copied into the int result.
    /// </summary>
    private static uint[] TmpAdvAttrForLimit = new uint[14];

    //==============================Interface==========================================
    /// <summary>
    /// 根据npc或hero的ID和升评级获得原始属性
    /// </summary>
    public static void GetOriBaseAttribute(this WarriorSaveData iWarriorSaveData, ref int[] iBaseAttributes)
    {
        // Only star values 1 to 6 are accepted; anything else returns without touching the
        // caller's array, which may then still be null or hold earlier values.
        if(iWarriorSaveData.star == 0 || iWarriorSaveData.star > 6)
            return;

        // The star doubles as the hero rank, and npcId is narrowed to a byte for the hero-data
        // key.
        GetOriBaseAttribute((byte)iWarriorSaveData.npcId, (EHeroRank)iWarriorSaveData.star, ref iBaseAttributes);
    }

    public static void GetOriBaseAttribute(byte iHeroID, EHeroRank iRank, ref int[] iBaseAttributes)
    {
        // Guarantees a zeroed five-element array, so an unknown hero yields all-zero attributes
        // rather than stale ones.
        if (iBaseAttributes == null || iBaseAttributes.Length != 5)
            iBaseAttributes = new int[5];
        else
            Array.Clear(iBaseAttributes, 0, iBaseAttributes.Length);

        HeroData iHeroData;
        if (!Data.Inst.m_HeroData.TryGetValue(iHeroID, out iHeroData))
            return;
        
        // Rank selects row rank-1 of the hero's attribute table, so rank 1 reads row 0.
        for (int i = 0; i < 5; i++)
            iBaseAttributes[i] = iHeroData.Attributes[(byte)iRank - 1, i];
    }

    /// <summary>
    /// 根据WarriorSaveData数据计算vc登场、培育等因素影响的基础属性
    /// </summary>
    public static void GetBaseAttribute(this WarriorSaveData iWarriorSaveData, ref int[] iBaseAttributes)
    {
        iWarriorSaveData.GetOriBaseAttribute(ref iBaseAttributes);

        // The effect passes accumulate with +=, so the shared buffer must be zeroed before
        // gathering, or totals from the previous warrior would carry over.
        Array.Clear(TmpAttributeEffects, 0, TmpAttributeEffects.Length);
        // The bag is fetched by npcId and handed to the equipment pass.
        WarriorSaveBagData iWarriorBag = Warrior.Inst.GetWarriorBag(iWarriorSaveData.npcId);
        // Relations are judged against the player's current roster, and guild bonuses come from
        // the player's own guild buildings.
        byte[] tRelation = GetRelationEffective(ref iWarriorSaveData);
        CalcAttributeEffects(ref iWarriorSaveData, ref iWarriorBag, tRelation, Society.Inst.m_PlayerGuildData.BuildDataList);

        for (int i = 0; i < 5; i++)
        {
            // Each attribute gets the shared bonus at PrimaryBasicAttribute plus its own bonus at
            // slot i+1 after it. Example: original 100, shared 20, own -150 gives -30, which the
            // next check raises to 0.
            iBaseAttributes[i] += (int)(TmpAttributeEffects[(byte)EAttributeEffect.PrimaryBasicAttribute] + TmpAttributeEffects[(byte)EAttributeEffect.PrimaryBasicAttribute + i + 1]);
            if (iBaseAttributes[i] < 0)
                iBaseAttributes[i] = 0;
        }
    }

    /// <summary>
    /// 根据WarriorSaveData数据计算高级属性(不受vc影响)
    /// </summary>
    public static void GetAdvAttribute(this WarriorSaveData iWarriorSaveData, ref int[] iAdvAttributes)
    {
        // Guarantees a zeroed fourteen-element result array.
        if (iAdvAttributes == null || iAdvAttributes.Length != 14)
            iAdvAttributes = new int[14];
        else
            Array.Clear(iAdvAttributes, 0, iAdvAttributes.Length);

        Array.Clear(TmpAdvAttrForLimit, 0, TmpAdvAttrForLimit.Length);
        // Order matters: GetBaseAttribute refills TmpAttributeEffects, and both the formula and
        // effect parts below read that buffer together with the original and base values stored
        // here.
        iWarriorSaveData.GetOriBaseAttribute(ref TmpOriBaseAttributes);
        iWarriorSaveData.GetBaseAttribute(ref TmpBaseAttributes);
        TmpRoleLevel = iWarriorSaveData.level;
        TmpWeaponType = iWarriorSaveData.WeaponType;
        // Weapon rank comes from the warrior's bag, not from the save data.
        TmpWeaponRank = Warrior.Inst.GetWarriorBag(iWarriorSaveData.npcId).GetWeaponRank();

        for (int i = 0; i < 14; i++)
        {
            // Each advanced value is the formula part from base attributes plus the flat effect
            // part; negatives become 0 before flooring.
            TmpAdvAttributes[i] = GetAdvAttribute_Attribute((EAdvAttribute)(byte)i) + GetAdvAttribute_Effect((EAdvAttribute)(byte)i);
            if (TmpAdvAttributes[i] < 0)
                TmpAdvAttributes[i] = 0;
            TmpAdvAttrForLimit[i] = (uint)Math.Floor(TmpAdvAttributes[i]);
        }
        HeroData iHeroData;
        // The hero's BaseHP is added after flooring but before capping, so it counts toward the
        // health cap.
        if (Data.Inst.m_HeroData.TryGetValue((byte)iWarriorSaveData.npcId, out iHeroData))
            TmpAdvAttrForLimit[(byte)EAdvAttribute.Health] += iHeroData.BaseHP;

        // No role kind is passed, so the hero caps and minimums apply.
        AttributeLimit(TmpAdvAttrForLimit);

        for (int i = 0; i < 14; i++)
            iAdvAttributes[i] = (int)TmpAdvAttrForLimit[i];

        // CalcAttributeEffects_Origin adds 9000 hit rate and 10000 critical multiple to every
        // warrior, so these subtractions report only the gains above those starting values. The
        // hero minimum of 10000 keeps the critical multiple at 0 or more here.
        iAdvAttributes[(byte)EAdvAttribute.HitRate] -= 9000;        //命中率起始值减90%
        iAdvAttributes[(byte)EAdvAttribute.CriticalMultiple] -= 10000;   //暴击倍起始值减100%
    }

    /// <summary>
    /// Effects come precomputed from the BattleAttribute's fixed and unfixed tables and are summed,
    /// not gathered, so this works for any role kind. iStatusFlag is checked for Weakness, and
    /// iRoleKind picks the caps and minimums.
    /// </summary>
    public static void GetAttribute(ref BattleAttribute iBattleAttribute, BitSingleFlag iStatusFlag = default(BitSingleFlag), EModelKind iRoleKind = EModelKind.Hero)
    {
        // All three output arrays are zeroed first, so nothing from a previous evaluation
        // survives.
        Array.Clear(iBattleAttribute.BaseAttrs, 0, iBattleAttribute.BaseAttrs.Length);
        Array.Clear(iBattleAttribute.AdvAttrs, 0, iBattleAttribute.AdvAttrs.Length);
        Array.Clear(iBattleAttribute.BattleAttrs, 0, iBattleAttribute.BattleAttrs.Length);

        // Overwrites the whole shared effect buffer; CalcBattleAttribute at the end reads it back.
        for (int j = 0; j < 33; j++)
            TmpAttributeEffects[j] = iBattleAttribute.FixedAttrEffects[j] + iBattleAttribute.UnfixedAttrEffects[j];
        // Level and weapon data come from the BattleAttribute instead of save data.
        TmpRoleLevel = iBattleAttribute.RoleLevel;
        TmpWeaponType = iBattleAttribute.WeaponType;
        TmpWeaponRank = iBattleAttribute.WeaponRank;

        for (int i = 0; i < 5; i++)
        {
            TmpOriBaseAttributes[i] = iBattleAttribute.OriBaseAttrs[i];
            // Same shared plus per-attribute bonus as GetBaseAttribute, applied to OriBaseAttrs.
            TmpBaseAttributes[i] = (int)(TmpOriBaseAttributes[i] + TmpAttributeEffects[(byte)EAttributeEffect.PrimaryBasicAttribute] + TmpAttributeEffects[(byte)EAttributeEffect.PrimaryBasicAttribute + i + 1]);
            // Halving comes after the bonuses and uses integer division, so 75 becomes 37. The
            // original attributes used by the level-scaled terms are not halved.
            if (iStatusFlag[(byte)EStatusFlagShit.Weakness])       //虚弱状态下减半基础属性值
                TmpBaseAttributes[i] /= 2;
            if (TmpBaseAttributes[i] < 0)
                TmpBaseAttributes[i] = 0;
            iBattleAttribute.BaseAttrs[i] = (ushort)TmpBaseAttributes[i];
        }

        for (int i = 0; i < 14; i++)
        {
            TmpAdvAttributes[i] = GetAdvAttribute_Attribute((EAdvAttribute)(byte)i) + GetAdvAttribute_Effect((EAdvAttribute)(byte)i);
            if (TmpAdvAttributes[i] < 0)
                TmpAdvAttributes[i] = 0;
            iBattleAttribute.AdvAttrs[i] = (uint)Math.Floor(TmpAdvAttributes[i]);
        }
        // Caps and minimums follow iRoleKind; any kind other than Hero uses the NPC caps.
        AttributeLimit(iBattleAttribute.AdvAttrs, iRoleKind);

        // Runs after AttributeLimit, so this zero is final.
        if (iStatusFlag[(byte)EStatusFlagShit.Weakness])      //虚弱状态下暴击抗率为0
            iBattleAttribute.AdvAttrs[(byte)EAdvAttribute.AntiCriticalRate] = 0;
        
        // Must come last: it reads the capped attack values and the effect buffer filled above.
        CalcBattleAttribute(ref iBattleAttribute);
    }

    /// <summary>
    /// Exposes the gathered effect totals. It resets both the output and the shared buffer, runs
    /// the private gatherer, then copies each of the 33 totals into the output with a uint cast.
    /// </summary>
    public static void CalcAttributeEffects(ref WarriorSaveData iWarriorSaveData, ref WarriorSaveBagData iEquips, byte[] iRelation, ref uint[] iAttributeEffects, List<ServerBuildData> iGuildBuilds)
    {
        if (iAttributeEffects == null || iAttributeEffects.Length != 33)
            iAttributeEffects = new uint[33];
        else
            Array.Clear(iAttributeEffects, 0, iAttributeEffects.Length);
        Array.Clear(TmpAttributeEffects, 0, TmpAttributeEffects.Length);

        CalcAttributeEffects(ref iWarriorSaveData, ref iEquips, iRelation, iGuildBuilds);

        for (int i = 0; i < 33; i++)
            iAttributeEffects[i] = (uint)TmpAttributeEffects[i];
    }


    public static void CalcBattleAttribute(ref BattleAttribute iBattleAttribute)
    {
        // Takes half the summed external and internal attack and scales it by 1 plus (weapon rank
        // times 20 plus the first and fourth original base attributes) over 1500. Example: rank 3,
        // originals 100 and 200, attacks 1000 and 500 give (1 + 360/1500) * 1500 * 0.5 = 930.
        double iMaxDamage = (1 + ((byte)iBattleAttribute.WeaponRank * 20 + iBattleAttribute.OriBaseAttrs[0] + iBattleAttribute.OriBaseAttrs[3]) / 1500.0) * (iBattleAttribute.AdvAttrs[(byte)EAdvAttribute.ExternalAttack] + iBattleAttribute.AdvAttrs[(byte)EAdvAttribute.InternalAttack]) * 0.5;
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.MaxDamage] = (int)Math.Floor(iMaxDamage);

        // These battle values are copied straight from TmpAttributeEffects. Calling this method
        // outside GetAttribute therefore uses whatever effect totals were last left in that
        // buffer.
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.HealRate] = (int)TmpAttributeEffects[(byte)EAttributeEffect.HealRate];
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.ReboundRate] = (int)TmpAttributeEffects[(byte)EAttributeEffect.ReboundRate];
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.ManaDrain] = (int)TmpAttributeEffects[(byte)EAttributeEffect.ManaDrain];
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.ManaResistanceRate] = (int)TmpAttributeEffects[(byte)EAttributeEffect.ManaResistanceRate];
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.AntiManaDrainRate] = (int)TmpAttributeEffects[(byte)EAttributeEffect.AntiManaDrainRate];
        iBattleAttribute.BattleAttrs[(byte)EBattleAttr.ThreatRate] = (int)TmpAttributeEffects[(byte)EAttributeEffect.ThreatRate];
    }

    //=================================================================================

    /// <summary>
    /// 计算高级属性的非effect部分
    /// </summary>
    private static double GetAdvAttribute_Attribute(EAdvAttribute iAdvAttribute)
    {
        // Formula part of an advanced attribute: mostly a level-scaled term from an original base
        // attribute plus a term from the effected base attribute.
        switch (iAdvAttribute)
        {
            case EAdvAttribute.Health:
                // Example: original stamina 50, level 10 and base stamina 80 give 350 + 480 = 830;
                // a MaxHPRate of 2000 scales that by 1.2 to 996.
                return (TmpOriBaseAttributes[(byte)PrimaryAttribute.Stamina] * TmpRoleLevel * 0.7 + TmpBaseAttributes[(byte)PrimaryAttribute.Stamina] * 6) * (1 + TmpAttributeEffects[(byte)EAttributeEffect.MaxHPRate] * 0.0001);

            case EAdvAttribute.ExternalAttack:
                // Example: original strength 100, level 10 and base strength 120 give 1.2 * 220 =
                // 264. With no rate bonus and weapon rank 5, the 1.05 factor makes 277.2, which
                // the caller floors to 277.
                return (1 + TmpOriBaseAttributes[(byte)PrimaryAttribute.Strength] * 0.002) * (TmpOriBaseAttributes[(byte)PrimaryAttribute.Strength] * TmpRoleLevel * 0.1 + TmpBaseAttributes[(byte)PrimaryAttribute.Strength]) * (1 + TmpAttributeEffects[(byte)EAttributeEffect.ExternalAttackRate] * 0.0001) * (1 + (byte)TmpWeaponRank / 100.0);
            
            case EAdvAttribute.InternalAttack:
                // Same shape as external attack, driven by Spirit and the internal attack rate.
                return (1 + TmpOriBaseAttributes[(byte)PrimaryAttribute.Spirit] * 0.002) * (TmpOriBaseAttributes[(byte)PrimaryAttribute.Spirit] * TmpRoleLevel * 0.1 + TmpBaseAttributes[(byte)PrimaryAttribute.Spirit]) * (1 + TmpAttributeEffects[(byte)EAttributeEffect.InternalAttackRate] * 0.0001) * (1 + (byte)TmpWeaponRank / 100.0);
            
            // Hit rate and critical rate share one Will-based value and differ only in their
            // effect parts.
            case EAdvAttribute.HitRate:
            case EAdvAttribute.CriticalRate:
                return TmpOriBaseAttributes[(byte)PrimaryAttribute.Will] * TmpRoleLevel * 0.1 + TmpBaseAttributes[(byte)PrimaryAttribute.Will];
            
            // Dodge rate and anti-critical rate likewise share one Agility-based value.
            case EAdvAttribute.DodgeRate:
            case EAdvAttribute.AntiCriticalRate:
                return TmpOriBaseAttributes[(byte)PrimaryAttribute.Agility] * TmpRoleLevel * 0.1 + TmpBaseAttributes[(byte)PrimaryAttribute.Agility];
            
            case EAdvAttribute.Defense:
                return TmpOriBaseAttributes[(byte)PrimaryAttribute.Stamina] * TmpRoleLevel * 0.05 + TmpBaseAttributes[(byte)PrimaryAttribute.Stamina] * 0.2;
            
            case EAdvAttribute.CriticalMultiple:
                // Uses the sum of Strength and Spirit in both terms.
                return (TmpOriBaseAttributes[(byte)PrimaryAttribute.Strength] + TmpOriBaseAttributes[(byte)PrimaryAttribute.Spirit]) * TmpRoleLevel * 0.05 + (TmpBaseAttributes[(byte)PrimaryAttribute.Strength] + TmpBaseAttributes[(byte)PrimaryAttribute.Spirit]) * 0.5;
            
            case EAdvAttribute.NormalAttackSpeed:
                // Adds a base speed from Consts.WeaponAttackSpeed, indexed by the weapon type's
                // numeric value.
                return TmpOriBaseAttributes[(byte)PrimaryAttribute.Agility] * 0.05 + TmpBaseAttributes[(byte)PrimaryAttribute.Agility] * 0.01 + Consts.WeaponAttackSpeed[(byte)TmpWeaponType];

            // Damage reduction, block rate and the two extra-damage attributes have no formula
            // part and come only from effects.
            default:
                return 0d;
        }
    }

    /// <summary>
    /// 计算高级属性的effect部分
    /// </summary>
    private static double GetAdvAttribute_Effect(EAdvAttribute iAdvAttribute)
    {
        // Effect part: the flat total from the matching effect slot, except for the two
        // extra-damage attributes.
        switch (iAdvAttribute)
        {
            case EAdvAttribute.Health:
                return TmpAttributeEffects[(byte)EAttributeEffect.MaxHP];

            case EAdvAttribute.ExternalAttack:
                return TmpAttributeEffects[(byte)EAttributeEffect.ExternalAttack];

            case EAdvAttribute.InternalAttack:
                return TmpAttributeEffects[(byte)EAttributeEffect.InternalAttack];

            case EAdvAttribute.Defense:
                return TmpAttributeEffects[(byte)EAttributeEffect.Defense];

            case EAdvAttribute.HitRate:
                return TmpAttributeEffects[(byte)EAttributeEffect.HitRate];

            case EAdvAttribute.DodgeRate:
                return TmpAttributeEffects[(byte)EAttributeEffect.DodgeRate];

            case EAdvAttribute.CriticalRate:
                return TmpAttributeEffects[(byte)EAttributeEffect.CriticalRate];

            case EAdvAttribute.CriticalMultiple:
                return TmpAttributeEffects[(byte)EAttributeEffect.CriticalMultiple];

            case EAdvAttribute.AntiCriticalRate:
                return TmpAttributeEffects[(byte)EAttributeEffect.AntiCriticalRate];

            case EAdvAttribute.DamageReductionRate:
                return TmpAttributeEffects[(byte)EAttributeEffect.DamageReductionRate];

            case EAdvAttribute.BlockRate:
                return TmpAttributeEffects[(byte)EAttributeEffect.BlockRate];

            case EAdvAttribute.NormalAttackSpeed:
                return TmpAttributeEffects[(byte)EAttributeEffect.AttackSpeed];

            case EAdvAttribute.ExtraDamage:
                // The flat total is scaled by its rate in 1/10000 units and floored. Origin alone
                // gives level*2 at rate 10000, so a level 30 warrior gets 60; a rate total of 5000
                // would halve it to 30.
                return Math.Floor(TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamage] * TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamageRate] * 0.0001);

            case EAdvAttribute.ExtraDamageReduction:
                return Math.Floor(TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamageReduction] * TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamageReductionRate] * 0.0001);

            default:
                return 0d;
        }
    }

    //根据所有计算属性影响因子，计算属性加成
    private static void CalcAttributeEffects(ref WarriorSaveData iWarriorSaveData, ref WarriorSaveBagData iEquips, byte[] iRelation, List<ServerBuildData> iGuildBuilds)
    {
        // The later passes index m_HeroData directly, so an unknown hero stops here and leaves the
        // buffer as the caller cleared it.
        if (!Data.Inst.m_HeroData.ContainsKey((byte)iWarriorSaveData.npcId))
            return;

        // Each pass adds into TmpAttributeEffects; none of them clears it.
        CalcAttributeEffects_Origin(ref iWarriorSaveData);
        CalcAttributeEffects_PassiveSkill(ref iWarriorSaveData);
        CalcAttributeEffects_Trainning(ref iWarriorSaveData);
        CalcAttributeEffects_Relation(ref iWarriorSaveData, iRelation);
        CalcAttributeEffects_PillsUsed(ref iWarriorSaveData);
        CalcAttributeEffects_Equips(ref iEquips);
        CalcAttributeEffects_GuildBuild(ref iWarriorSaveData, iGuildBuilds);
    }

    /// <summary>
    /// Caps and then floors the advanced values in place; arrays shorter than fourteen are left
    /// unchanged.
    /// </summary>
    private static void AttributeLimit(uint[] iAdvAttributes, EModelKind iRoleKind = EModelKind.Hero)
    {
        if (iAdvAttributes == null || iAdvAttributes.Length < 14)
            return;

        uint[] iLimit = (iRoleKind == EModelKind.Hero ? AdvAttributeLimit_Hero : AdvAttributeLimit_Npc);
        for (int i = 0; i < 14; i++)
        {
            // A limit of 0 means uncapped.
            if (iLimit[i] > 0 && iAdvAttributes[i] > iLimit[i])
                iAdvAttributes[i] = iLimit[i];
        }
        if (iAdvAttributes[(byte)EAdvAttribute.ExternalAttack] < MinExternalAttack)
            iAdvAttributes[(byte)EAdvAttribute.ExternalAttack] = MinExternalAttack;
        if (iAdvAttributes[(byte)EAdvAttribute.InternalAttack] < MinInternalAttack)
            iAdvAttributes[(byte)EAdvAttribute.InternalAttack] = MinInternalAttack;

        // Kinds other than Hero and Npc get neither the health floor nor the critical-multiple
        // floor.
        switch (iRoleKind)
        {
            case EModelKind.Hero:
                if (iAdvAttributes[(byte)EAdvAttribute.CriticalMultiple] < MinCriticalMultiple_Hero)
                    iAdvAttributes[(byte)EAdvAttribute.CriticalMultiple] = MinCriticalMultiple_Hero;
                if (iAdvAttributes[(byte)EAdvAttribute.Health] < MinHealth_Hero)
                    iAdvAttributes[(byte)EAdvAttribute.Health] = MinHealth_Hero;
                break;
            case EModelKind.Npc:
                if (iAdvAttributes[(byte)EAdvAttribute.Health] < MinHealth_Npc)
                    iAdvAttributes[(byte)EAdvAttribute.Health] = MinHealth_Npc;
                break;
        }
        if (iAdvAttributes[(byte)EAdvAttribute.NormalAttackSpeed] == 0)
            iAdvAttributes[(byte)EAdvAttribute.NormalAttackSpeed] = 1;
    }

    //--------------------
    private static void CalcAttributeEffects_Origin(ref WarriorSaveData iWarriorSaveData)
    {
        // Starting offsets every warrior receives on the save-data path. GetAdvAttribute subtracts
        // the hit and critical-multiple ones again, and the two 10000 rates make each extra-damage
        // product equal its flat total.
        TmpAttributeEffects[(byte)EAttributeEffect.HitRate] += 9000;
        TmpAttributeEffects[(byte)EAttributeEffect.CriticalMultiple] += 10000;
        // A level 30 warrior gets 60 extra damage and 30 extra damage reduction.
        TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamage] += iWarriorSaveData.level * 2;
        TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamageReduction] += iWarriorSaveData.level;
        TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamageRate] += 10000;
        TmpAttributeEffects[(byte)EAttributeEffect.ExtraDamageReductionRate] += 10000;
    }

    /// <summary>
    /// 计算被动技能对主属性的影响
    /// </summary>
    private static void CalcAttributeEffects_PassiveSkill(ref WarriorSaveData iWarriorSaveData)
    {
        // Builds two skills from the hero's Extra and nExtra skill slots at the warrior's passive
        // and passive-resist levels; only their first three attribute effects are applied.
        HeroData tHeroData = Data.Inst.m_HeroData[(byte)iWarriorSaveData.npcId];
        SkillSaveData skillPassive = new SkillSaveData(tHeroData.SkillIDs[(byte)ECombatType.Extra], (byte)iWarriorSaveData.skillLv[(byte)ESkillType.Passive]);
        SkillSaveData skillPassiveResist = new SkillSaveData(tHeroData.SkillIDs[(byte)ECombatType.nExtra], (byte)iWarriorSaveData.skillLv[(byte)ESkillType.PassiveResist]);
        for (int j = 0; j < 3; j++)
        {
            TmpAttributeEffects.AddOneAttributeEffect(skillPassive.GetAttrEffect(j));
            TmpAttributeEffects.AddOneAttributeEffect(skillPassiveResist.GetAttrEffect(j));
        }
    }

    private static void CalcAttributeEffects_Trainning(ref WarriorSaveData iWarriorSaveData)
    {
        //生命，命中率，闪避率，暴击率，暴击伤害，攻击，内功攻击，防御
        TmpAttributeEffects[(byte)EAttributeEffect.MaxHP] += (int)iWarriorSaveData.trainningValue[0];
        // Rate values are multiplied by 10 before truncating to int, so 12.5 becomes 125; flat
        // values are truncated as they are.
        TmpAttributeEffects[(byte)EAttributeEffect.HitRate] += (int)(iWarriorSaveData.trainningValue[1] * 10);
        TmpAttributeEffects[(byte)EAttributeEffect.DodgeRate] += (int)(iWarriorSaveData.trainningValue[2] * 10);
        TmpAttributeEffects[(byte)EAttributeEffect.CriticalRate] += (int)(iWarriorSaveData.trainningValue[3] * 10);
        TmpAttributeEffects[(byte)EAttributeEffect.CriticalMultiple] += (int)(iWarriorSaveData.trainningValue[4] * 10);
        TmpAttributeEffects[(byte)EAttributeEffect.ExternalAttack] += (int)iWarriorSaveData.trainningValue[5];
        TmpAttributeEffects[(byte)EAttributeEffect.InternalAttack] += (int)iWarriorSaveData.trainningValue[6];
        TmpAttributeEffects[(byte)EAttributeEffect.Defense] += (int)iWarriorSaveData.trainningValue[7];
    }

    private static void CalcAttributeEffects_Relation(ref WarriorSaveData iWarriorSaveData, byte[] iRelation)
    {
        // Prepares the relation extra-effect table while Data's flag reports it unprepared.
        if (!Data.Inst.bChangeRelationEffect)
            Data.Inst.ChangeRelationExtraEffect();

        if (iRelation == null)
            return;

        HeroData tHeroData = Data.Inst.m_HeroData[(byte)iWarriorSaveData.npcId];
        for (int tRelationType = 0; tRelationType < iRelation.Length; tRelationType++)
        {
            // A zero entry marks an inactive relation, as GetRelationEffective returns it.
            if (iRelation[tRelationType] == 0)
                continue;
            //基础效果加成，应用于[绑定关系装备]
            for (int i = 0; i < tHeroData.Relations[tRelationType].AttrEffects.Length; i++)
            {
                TmpAttributeEffects.AddOneAttributeEffect(tHeroData.Relations[tRelationType].AttrEffects[i]);
            }
            //附加效果加成，应用于[牵连装备]
            if (tRelationType >= Data.Inst.m_RelationExtraEffect.Length || iRelation[tRelationType] >= Data.Inst.m_RelationExtraEffect[tRelationType].Length)
            {
                D.LogError("Relation Extra Effect Error: Index: {0}, RankSum: {1}", tRelationType, iRelation[tRelationType]);
                continue;
            }
            RelationExtraEffect iRelationExtraEffect = Data.Inst.m_RelationExtraEffect[tRelationType][iRelation[tRelationType]];

            if (iRelationExtraEffect == null)
                continue;

            for (int i = 0; i < iRelationExtraEffect.m_AttrEffects.Length; i++)
            {
                TmpAttributeEffects.AddOneAttributeEffect(iRelationExtraEffect.m_AttrEffects[i]);
            }
        }
    }

    private static void CalcAttributeEffects_PillsUsed(ref WarriorSaveData iWarriorSaveData)
    {
        ItemData iItem;
        // Walks only as far as the shorter of the pill-count and item-ID arrays; slots with no
        // pills or no item ID are skipped.
        for(int i = 0; i < iWarriorSaveData.PillsUsed.Length && i < Consts.Item_RedID.Length; ++i)
        {
            if (iWarriorSaveData.PillsUsed[i] == 0 || Consts.Item_RedID[i] == 0)
                continue;

            if (!Data.Inst.itemData.TryGetValue(Consts.Item_RedID[i], out iItem))
                continue;

            // Each pill type adds its item's third effect times the number used; a value of 5 with
            // 12 pills adds 60.
            TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)iItem.effects[2].kind, (ushort)(iItem.effects[2].value * iWarriorSaveData.PillsUsed[i])));
        }
    }

    private static void CalcAttributeEffects_Equips(ref WarriorSaveBagData iEquips)
    {
        // A bag without slot data contributes nothing.
        if (iEquips.WarriorBagData == null)
            return;

        for (int i = 0; i < iEquips.WarriorBagData.Length; i++)
        {
            CalcAttributeEffects_Equip(ref iEquips.WarriorBagData[i]);
        }
    }

    private static void CalcAttributeEffects_Equip(ref WarriorBagData iEquip)
    {
        ItemData iItemData;
        // Unknown item IDs contribute nothing.
        if (!Data.Inst.itemData.TryGetValue((ushort)iEquip.Id, out iItemData))
            return;

        //装备强化值
        IntensifyData tData = Data.Inst.m_IntensifyData[iItemData.outValueStrengthenID];
        // Both the outer and inner strengthening tables are read at the equip's IntensifyVal1
        // entry.
        TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect(tData.valueType, tData.eachLvValue[iEquip.IntensifyVal1]));
        tData = Data.Inst.m_IntensifyData[iItemData.inValueStrengthenID];
        TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect(tData.valueType, tData.eachLvValue[iEquip.IntensifyVal1]));

        //附加属性效果
        for (int i = 0; i < iItemData.effects.Length; i++)
        {
            // Undefined kinds are skipped before both the base bonus and the refine bonus.
            if (iItemData.effects[i].kind == (byte)EAttributeEffect.Undefined)
                continue;
            TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)iItemData.effects[i].kind, iItemData.effects[i].value));
            PurifyValue iRefined;
            if (!Data.Inst.m_PurifyValue.TryGetValue(iItemData.effects[i].refinedID, out iRefined))
                continue;

            // Refine bonus is the refined value at this effect's chosen index minus the value at
            // the table's basis index, added on top of the item's base value.
            int iValue = iRefined.Value[iEquip.EffectIdx[i]] - iRefined.Value[iRefined.BasisValue];
            TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)iItemData.effects[i].kind, (ushort)iValue));
        }

        //宝石加成
        for (int i = 0; i < iEquip.GemID.Length; i++)
        {
            // Empty gem slots hold 0; each gem adds its item's first effect.
            if (iEquip.GemID[i] == 0)
                continue;
            ItemData iItem;
            if (!Data.Inst.itemData.TryGetValue(iEquip.GemID[i], out iItem))
                continue;
            TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)iItem.effects[0].kind, iItem.effects[0].value));
        }

        //神装加成
        SpecialattrData iCurSpecialattrData;
        // Special weapon bonuses apply only when the item names a positive SpecialWeaponsID that
        // exists in the table.
        if (iItemData.SpecialWeaponsID > 0 && Data.Inst.m_SpecialattrData.TryGetValue(iItemData.SpecialWeaponsID, out iCurSpecialattrData))
        {
            for (int i = 0; i < iCurSpecialattrData.SpecialWeaponsEffect.Length; i++)
            {
                TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)iCurSpecialattrData.SpecialWeaponsEffect[i].kind, iCurSpecialattrData.SpecialWeaponsEffect[i].value));
            }
        }

        //附魔加成
        byte iCurEnchantLv = Math.Min(iEquip.EnchantLv, (byte)10);
        EnchantingData iEnchantingData;
        if (iCurEnchantLv > 0 && Data.Inst.m_EnchantingData.TryGetValue((byte)iItemData.enchantValueID, out iEnchantingData))
        {
            for (int i = 0; i < 4; i += 2)
            {
                if (iEnchantingData.Groups[iCurEnchantLv - 1].Effect[i] > 0)    //第一个属性Id为0时表示无属性
                    TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)iEnchantingData.Groups[iCurEnchantLv - 1].Effect[i], iEnchantingData.Groups[iCurEnchantLv - 1].Effect[i + 1]));
            }
        }
    }

    private static void CalcAttributeEffects_GuildBuild(ref WarriorSaveData iWarriorSaveData, List<ServerBuildData> iGuildBuilds)
    {
        if (iGuildBuilds == null || iGuildBuilds.Count == 0)
            return;

        for (int i = 0; i < iGuildBuilds.Count; i++)
        {
            // Buildings give nothing if they are unbuilt, if their attribute ID is 0 or outside
            // the 33 effect slots, or if their type differs from the hero's Feature.
            if (iGuildBuilds[i].m_Level == 0)
                continue;  //没有建造的建筑
            BuildData tBuildData = Society.Inst.GetBuildData(iGuildBuilds[i].m_eBuildKind, iGuildBuilds[i].m_Level);
            if (tBuildData.AttributesId == 0 || tBuildData.AttributesId >= 33)
                continue;   //没有属性加成的建筑
            if (Data.Inst.m_HeroData[(byte)iWarriorSaveData.npcId].Feature != Society.Inst.GetBuildType(iGuildBuilds[i].m_eBuildKind))
                continue;   //属性不符合
            TmpAttributeEffects.AddOneAttributeEffect(new AttributeEffect((EAttributeEffect)tBuildData.AttributesId, tBuildData.BuildValue));
        }
    }

    //--------- Extend -------------
    public static byte[] GetRelationEffective(ref WarriorSaveData iWarriorSaveData)
    {
        // Returns one star sum per relation slot: the stars of every listed hero the player owns,
        // or 0 if any listed hero is missing. Zero hero IDs are ignored, so listed heroes at 3 and
        // 4 stars give 7. Returns null for an unknown hero.
        HeroData tHeroData;
        if (!Data.Inst.m_HeroData.TryGetValue((byte)iWarriorSaveData.npcId, out tHeroData))
            return null;

        byte[] tRelation = new byte[3];
        for (int i = 0; i < tHeroData.Relations.Length; i++)
        {
            bool tEffect = true;
            int tLvSum = 0;
            for (int j = 0; j < tHeroData.Relations[i].HeroIDs.Length; j++)
            {
                if (tHeroData.Relations[i].HeroIDs[j] == 0)
                    continue;
                ushort tWarriorIndex = Warrior.Inst.GetWarriorIndex(tHeroData.Relations[i].HeroIDs[j]);
                // An index of 0 means the hero is not in the roster, which voids the whole
                // relation.
                if (tWarriorIndex == 0)
                {
                    tEffect = false;
                    break;
                }
                tLvSum += Warrior.Inst.GetWarrior(tWarriorIndex).star;
            }
            if (tEffect)
                tRelation[i] = (byte)tLvSum;
        }
        return tRelation;
    }

    /// <summary>
    /// Kinds up to 100 add to their own slot, and a kind above 100 subtracts from slot kind-100.
    /// Example: kind 105 with value 200 lowers slot 5 by 200.
    /// </summary>
    public static void AddOneAttributeEffect(this long[] iAttributeEffects, AttributeEffect iAttrEffect)
    {
        if ((byte)iAttrEffect.kind <= 100)
            iAttributeEffects[(byte)iAttrEffect.kind] += iAttrEffect.value;
        else
            iAttributeEffects[(byte)iAttrEffect.kind - 100] -= iAttrEffect.value;
    }
    
    /// <summary>
    /// This uint version only adds; kinds above 100 are ignored.
    /// </summary>
    public static void AddOneAttributeEffect(this uint[] iAttributeEffects, AttributeEffect iAttrEffect)
    {
        if ((byte)iAttrEffect.kind <= 100)
            iAttributeEffects[(byte)iAttrEffect.kind] += iAttrEffect.value;
    }
    
    /// <summary>
    /// Same add and subtract rule as the long version, for int buffers.
    /// </summary>
    public static void AddOneAttributeEffect(this int[] iAttributeEffects, AttributeEffect iAttrEffect)
    {
        if ((byte)iAttrEffect.kind <= 100)
            iAttributeEffects[(byte)iAttrEffect.kind] += iAttrEffect.value;
        else
            iAttributeEffects[(byte)iAttrEffect.kind - 100] -= iAttrEffect.value;
    }
}
