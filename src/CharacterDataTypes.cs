/*
 * Holds the row shapes for character, skill, action and AI tables, plus the battle state of a
 * single unit. NpcData and HeroData both derive from CharacterData and offer the same getter
 * methods, but they compute them differently. NPCs return most values straight from their fields.
 * Heroes derive several results: the battle-skill list from weapon and feature, the model and
 * material from star level, and a category flag set from gender, feature, damage type and sect.
 * SkillData, ActionData and the AI classes are mostly passive records with a few computed
 * properties that classify a skill. RoleBattleData bundles a unit's battle state and works out its
 * object kind from its appearance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pos
{
	public float m_x;

	public float m_z;

	public Pos(float iX, float iZ)
	{
		m_x = iX;
		m_z = iZ;
	}
}
public class NpcData : CharacterData
{
	/// <summary>
	/// Packs several booleans into one byte read through Function.GetFlag. gender is Boy while flag
	/// 1 is clear and Girl when it is set. ranger and loading read flags 2 and 3.
	/// </summary>
	public struct NpcFlag
	{
		public byte flag;

		public EGender gender => (!Function.GetFlag(flag, 1)) ? EGender.Boy : EGender.Girl;

		public bool ranger => Function.GetFlag(flag, 2);

		public bool loading => Function.GetFlag(flag, 3);
	}

	public ushort Id;

	public uint name;

	public bool available;

	public string ModelName;

	public string MaterialName;

	public ESkeleton AnimatorIndex;

	public EWeapon Weapon;

	public ushort icon;

	public ushort scale;

	public ushort radius;

	public ushort height;

	public EApproach approach;

	public ushort approachParticle;

	public ushort chaseDistance;

	public ushort AIID;

	public ushort AIIntervalTime;

	public ushort MoveIntervalTime;

	public ushort moveSpeed;

	public ushort NormalSkill;

	[myatt(5)]
	public ushort[] ActiveSkills;

	[myatt(2)]
	public ushort[] PassiveSkills;

	public ushort SkillMultiple;

	public ushort grow;

	public ushort ResistFlag;

	public byte ResistRate;

	public ushort ImmuneFlag;

	public byte ImmuneRate;

	public ushort Combat_power_limit;

	public uint GetNameStrIndex()
	{
		return name;
	}

	public ushort GetAIID()
	{
		return AIID;
	}

	public EWeapon GetWeapon()
	{
		return Weapon;
	}

	/// <summary>
	/// Builds a fixed six-slot list. Slot 0 is NormalSkill and slots 1 to 5 copy ActiveSkills[0] to
	/// ActiveSkills[4] in order. ActiveSkills must therefore hold at least five entries, or the
	/// loop throws. The i + 1 &lt; 6 test never stops the loop before i &lt; 5 does.
	/// </summary>
	public ushort[] GetBattleSkills()
	{
		ushort[] array = new ushort[6];
		array[0] = NormalSkill;
		for (int i = 0; i < 5 && i + 1 < 6; i++)
		{
			array[i + 1] = ActiveSkills[i];
		}
		return array;
	}

	/// <summary>
	/// Returns the table value unscaled, only widened to float. HeroData instead returns a fixed
	/// speed.
	/// </summary>
	public float GetMoveSpeed()
	{
		return moveSpeed;
	}

	public ushort GetRadius()
	{
		return radius;
	}

	public ushort GetHeight()
	{
		return height;
	}

	/// <summary>
	/// iStar is ignored, so an NPC uses the same model and material at every star level. HeroData
	/// switches on iStar.
	/// </summary>
	public string GetModelName(byte iStar = 0)
	{
		return ModelName;
	}

	public string GetMaterialName(byte iStar = 0)
	{
		return MaterialName;
	}

	public ESkeleton GetAnimatorIndex()
	{
		return AnimatorIndex;
	}

	/// <summary>
	/// The table stores tenths of a second. For example, AIIntervalTime 25 gives 2.5f.
	/// </summary>
	public float GetAITryDurationSec()
	{
		return AIIntervalTime * 0.1f;
	}

	/// <summary>
	/// NPCs carry no categories of their own, so this set is always empty. HeroData fills it from
	/// its traits.
	/// </summary>
	public BitMultiFlag GetBeResistFlag()
	{
		return new BitMultiFlag(16);
	}

	/// <summary>
	/// Spreads the 16-bit ResistFlag over the flag bytes, low byte first: byte i takes bits 8i to
	/// 8i+7. For example, ResistFlag 0x0102 gives flags[0] = 0x02 and flags[1] = 0x01. Any byte
	/// past the second gets zero, because the shifted ushort has no higher bits.
	/// </summary>
	public BitMultiFlag GetResistFlag()
	{
		BitMultiFlag result = new BitMultiFlag(16);
		for (int i = 0; i < result.flags.Length; i++)
		{
			result.flags[i] = (byte)((ResistFlag >> 8 * i) & 0xFF);
		}
		return result;
	}

	/// <summary>
	/// Same byte layout as GetResistFlag, taken from ImmuneFlag.
	/// </summary>
	public BitMultiFlag GetImmuneFlag()
	{
		BitMultiFlag result = new BitMultiFlag(16);
		for (int i = 0; i < result.flags.Length; i++)
		{
			result.flags[i] = (byte)((ImmuneFlag >> 8 * i) & 0xFF);
		}
		return result;
	}

	public ushort GetIconIndex()
	{
		return icon;
	}
}
public class NpcGrowData
{
	public ushort ID;

	public byte Level;

	public EHeroRank Rank;

	public EWeapon Weapon;

	public EItemColor WeaponColor;

	[myatt(5)]
	public byte[] OriBaseAttributes;

	[myatt(5)]
	public ushort[] BaseAttributes;

	public uint Health;

	public uint ExternalAttack;

	public uint InternalAttack;

	public ushort HitRate;

	public ushort DodgeRate;

	public ushort Defense;

	public ushort CriticalRate;

	public ushort CriticalMultiple;

	public ushort AntiCriticalRate;

	public ushort DamageReduction;

	public ushort BlockRate;

	public byte NormalAttackSpeed;

	public ushort ExtraDamage;

	public ushort ExtraDamageRedu;
}
public class SkillUpgradeCondition
{
	public byte Level;

	public ushort PreSkillID;

	public byte CostSkillPoint;

	public ushort CostItemID;

	public ushort CostItemNumFormula;

	public ushort CostMoneyFormula;
}
public class SkillData
{
	public ushort Id;

	public uint name;

	public ESkillActiveType ActiveType;

	public EDamageType DamageType;

	public ESkillKind kind;

	public ESkillAttackKind attackKind;

	public ETriggerCond TriggerCond;

	public ETargetKind TargetKind;

	public ESkillUseKind UseKind;

	public ESkillTarget TargetRoleKind;

	public byte targetLimit;

	public ESkillTargetCondition targetCondition;

	public ESkillEffectKind EffectKind;

	public ushort picture;

	public ushort icon;

	public EHeroRank OpenRank;

	public SkillUpgradeCondition UpgradeCond;

	public bool calculateRadius;

	public ESkillScopeKind ScopeKind;

	public ushort ScopePara1Formula;

	public ushort ScopePara2Formula;

	public ushort minDistance;

	public ushort MaxDistanceFormula;

	public ushort spellTime;

	public ESpellingMove SpellingMove;

	public ushort GuideIntervalTime;

	public ushort DurationFormula;

	public ushort CoolDownFormula;

	public ushort HitRate;

	public ushort CostHPFormula;

	public byte IngoreBits;

	public byte MustCriticalBits;

	public ushort TriggerRateFormula;

	public ushort LimitStatusID;

	[myatt(3)]
	public StatusAdd[] statusAdds;

	[myatt(3)]
	public AttributeEffect[] attributeAdd;

	public ushort VampireRateFormula;

	public ushort DamageFormula;

	public uint description;

	[myatt(4)]
	public byte[] DescriptionParas;

	public ushort animationAccelerate;

	public bool animationMove;

	public bool CanInterruptSkill;

	public ushort roleSoundId;

	public byte soundDelay;

	public ESkillCameraEffect cameraEffect;

	public ushort FlySpeed;

	public byte flyMode;

	public bool flyThrough;

	public byte SkillMultiple;

	public ESkillMoveKind MoveKind;

	public EChargeAttackMode ChargeAttackMode;

	public EChargePosition ChargePosition;

	public ushort NextSkillID;

	public ushort ActionDataID;

	public bool isActive => ActiveType == ESkillActiveType.Active;

	/// <summary>
	/// Both trigger variants count, so code that tests IsTrigger need not check the two kinds
	/// separately.
	/// </summary>
	public bool IsTrigger => attackKind == ESkillAttackKind.Trigger || attackKind == ESkillAttackKind.TriggerState;

	public bool targetIsRole => TargetKind == ETargetKind.Role;

	/// <summary>
	/// Only summoner spells have a learn level, taken from UpgradeCond.Level, and UpgradeCond must
	/// be set for them. Every other use kind reports 0.
	/// </summary>
	public ushort learnLv => (ushort)((UseKind != ESkillUseKind.SummonerSpell) ? 0 : UpgradeCond.Level);

	/// <summary>
	/// A friendly skill counts as multi-target whenever targetLimit exceeds 1. An enemy skill also
	/// needs a ScopeKind other than the enum's zero value. Any other target role is never
	/// multi-target.
	/// </summary>
	public bool isMultipleTarget
	{
		get
		{
			if (TargetRoleKind == ESkillTarget.Friend && targetLimit > 1)
			{
				return true;
			}
			if (TargetRoleKind == ESkillTarget.Enemy && targetLimit > 1 && ScopeKind != 0)
			{
				return true;
			}
			return false;
		}
	}
}
public struct SkillEffect
{
	public ESkillEffectTiming timing;

	public ParticlePart particlePart;

	public ushort particleId;

	public ushort soundId;

	/// <summary>
	/// Fixed at false whatever the other fields hold.
	/// </summary>
	public bool ignoreHide => false;
}
public class ActionData
{
	public ushort m_Id;

	public byte m_SpellId;

	public byte m_AttackId;

	[myatt(6)]
	public SkillEffect[] m_Effects;

	public ushort m_SpellTime;

	public ushort m_MoveStart;

	public ushort m_MoveEnd;

	public ushort m_TotalTime;

	[myatt(3)]
	public ushort[] m_Hits;

	public byte m_CloseUpRate;

	public ushort m_VoiceId;
}
public class AICondition
{
	public EAIConditionKind CondKind;

	public ushort[] Paras;
}
public class AIAction
{
	public EAIActionKind ActionKind;

	public ushort[] Paras;
}
public class AIBehavior
{
	public byte CDGroup;

	public ushort CDTime;

	public byte Probability;

	public AICondition[] Conds;

	public AIAction Action;

	/// <summary>
	/// Reads Action.Paras[0], so Action must be set and Paras must hold at least one entry before
	/// this is called.
	/// </summary>
	public override string ToString()
	{
		return $"CDGroup: {CDGroup} \nAIAction: [Kind={Action.ActionKind}, Paras1={Action.Paras[0]}]";
	}
}
public class AIData
{
	public ushort ID;

	public AIBehavior[] Behaviors;
}
public struct AttributeEffect
{
	public EAttributeEffect kind;

	public ushort value;

	public AttributeEffect(EAttributeEffect iKind, ushort iValue)
	{
		kind = iKind;
		value = iValue;
	}
}
public class HeroRelation
{
	public ushort ID;

	public uint DescriptionStrIndex;

	[myatt(3)]
	public byte[] HeroIDs;

	[myatt(3)]
	public AttributeEffect[] AttrEffects;
}
public class HeroData : CharacterData
{
	public byte ID;

	public uint NameStrIndex;

	public bool IsOpen;

	public string ModelName;

	public string MaterialName;

	public string GodUpModelName;

	public string GodUpMaterialName;

	public string TenSeiUpModelName;

	public string TenSeiUpMaterialName;

	public ESkeleton AnimatorIndex;

	public EWeapon Weapon;

	public ushort Radius;

	public ushort Height;

	public byte DamageType;

	public byte Gender;

	public byte Sect;

	public EFeature Feature;

	public EHeroRank LowestRank;

	[ArrayLenCtrl(new string[]
	{
		"(int)EHeroRank.MAX",
		"(int)EBaseAttribute.MAX"
	})]
	public byte[,] Attributes;

	public ushort BaseHP;

	public ushort SpecialSkillID;

	[myatt(6)]
	public ushort[] SkillIDs;

	public ushort AIID;

	[myatt(9)]
	public AttributeEffect[] CaptainEffect;

	public ushort IconIndex;

	public uint ExplainStrIndex;

	[myatt(3)]
	public HeroRelation[] Relations;

	[myatt(2)]
	public byte[] Voice;

	public uint GetNameStrIndex()
	{
		return NameStrIndex;
	}

	public ushort GetAIID()
	{
		return AIID;
	}

	public EWeapon GetWeapon()
	{
		return Weapon;
	}

	/// <summary>
	/// Slot 0 is the weapon's normal attack from Extension.GetNormalAttackID, shifted by 12 for
	/// Defend heroes. For example, a normal attack of 100 becomes 112. Slot 1 is SpecialSkillID and
	/// slots 2 to 5 copy SkillIDs[0] to SkillIDs[3]. Any later SkillIDs entries are not read here.
	/// </summary>
	public ushort[] GetBattleSkills()
	{
		ushort[] array = new ushort[6];
		array[0] = Extension.GetNormalAttackID(GetWeapon());
		if (Feature == EFeature.Defend)
		{
			array[0] = (ushort)(array[0] + 12);
		}
		array[1] = SpecialSkillID;
		for (int i = 0; i < 4 && i + 2 < 6; i++)
		{
			array[i + 2] = SkillIDs[i];
		}
		return array;
	}

	/// <summary>
	/// Every hero gets the same speed, unlike NpcData, which reads its table.
	/// </summary>
	public float GetMoveSpeed()
	{
		return 1600f;
	}

	public ushort GetRadius()
	{
		return Radius;
	}

	public ushort GetHeight()
	{
		return Height;
	}

	/// <summary>
	/// Picks the model by star: 6 or more gives the TenSeiUp model, 4 or 5 the GodUp model, and 0
	/// to 3 the base model. For example, star 5 returns GodUpModelName.
	/// </summary>
	public string GetModelName(byte iStar = 0)
	{
		if (iStar >= 6)
		{
			return TenSeiUpModelName;
		}
		if (iStar >= 4)
		{
			return GodUpModelName;
		}
		return ModelName;
	}

	/// <summary>
	/// Uses the same thresholds as GetModelName, so model and material stay a matching pair for any
	/// star.
	/// </summary>
	public string GetMaterialName(byte iStar = 0)
	{
		if (iStar >= 6)
		{
			return TenSeiUpMaterialName;
		}
		if (iStar >= 4)
		{
			return GodUpMaterialName;
		}
		return MaterialName;
	}

	public ESkeleton GetAnimatorIndex()
	{
		return AnimatorIndex;
	}

	/// <summary>
	/// Heroes use a fixed 2-second AI interval instead of a per-row table value.
	/// </summary>
	public float GetAITryDurationSec()
	{
		return 2f;
	}

	/// <summary>
	/// Sets one bit per trait in four independent switches. Gender 1 sets bit 1 and gender 0 sets
	/// bit 2. Feature sets 4 for Defend, 3 for Attack and 5 for Support. DamageType 1 or 2 sets bit
	/// 6 or 7, and Sect 1 to 6 sets bits 10 to 15. Unmatched values add nothing. For example,
	/// gender 0, Attack, damage type 2 and sect 3 give bits 2, 3, 7 and 12.
	/// </summary>
	public BitMultiFlag GetBeResistFlag()
	{
		BitMultiFlag result = new BitMultiFlag(16);
		switch (Gender)
		{
		case 1:
			result[1] = true;
			break;
		case 0:
			result[2] = true;
			break;
		}
		switch (Feature)
		{
		case EFeature.Defend:
			result[4] = true;
			break;
		case EFeature.Attack:
			result[3] = true;
			break;
		case EFeature.Support:
			result[5] = true;
			break;
		}
		switch (DamageType)
		{
		case 1:
			result[6] = true;
			break;
		case 2:
			result[7] = true;
			break;
		}
		switch (Sect)
		{
		case 1:
			result[10] = true;
			break;
		case 2:
			result[11] = true;
			break;
		case 3:
			result[12] = true;
			break;
		case 4:
			result[13] = true;
			break;
		case 5:
			result[14] = true;
			break;
		case 6:
			result[15] = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Heroes carry no resist or immune bits of their own, so both sets come back empty.
	/// </summary>
	public BitMultiFlag GetResistFlag()
	{
		return new BitMultiFlag(16);
	}

	public BitMultiFlag GetImmuneFlag()
	{
		return new BitMultiFlag(16);
	}

	public ushort GetIconIndex()
	{
		return IconIndex;
	}

	/// <summary>
	/// Fills at most the first two slots of the caller's array in place. Each slot takes the index
	/// from row iStar - 1 of Consts.HeroCaptainEffectIndex. An index of -1 clears the slot to kind
	/// default and value 0. Stars 0 and above 6 leave the array untouched. Any other index must
	/// fall inside CaptainEffect.
	/// </summary>
	public void GetCaptainEffect(ref AttributeEffect[] iCaptainEffect, byte iStar)
	{
		if (iStar != 0 && iStar <= 6)
		{
			for (int i = 0; i < iCaptainEffect.Length && i < 2; i++)
			{
				int num = Consts.HeroCaptainEffectIndex[iStar - 1, i];
				if (num != -1)
				{
					iCaptainEffect[i] = CaptainEffect[num];
				}
				else
				{
					iCaptainEffect[i] = default(AttributeEffect);
				}
			}
		}
	}

	/// <summary>
	/// Looks up the hero's kind text by Feature's integer value, so the table needs an entry for
	/// every Feature value in use.
	/// </summary>
	public uint KindStrIndex => Consts.HeroFeatureStrIndex[(int)Feature];
}
public class RoleBattleData
{
	public Appearance m_Appearance;

	public List<SkillSaveData> m_Skills;

	public List<ushort> m_Statuses;

	public BattleAttribute m_Attr;

	public Vector3 m_Position = Vector3.zero;

	public Quaternion m_Rotation = Quaternion.identity;

	/// <summary>
	/// None when there is no appearance or its Id is 0. A zero npcStageId marks a player, and any
	/// other value marks an NPC.
	/// </summary>
	public EObject m_Kind
	{
		get
		{
			if (m_Appearance == null || m_Appearance.Id == 0)
			{
				return EObject.None;
			}
			if (m_Appearance.npcStageId == 0)
			{
				return EObject.Player;
			}
			return EObject.Npc;
		}
	}

	/// <summary>
	/// 0 when no appearance is attached, otherwise the appearance Id as uint.
	/// </summary>
	public uint ID => (uint)((m_Appearance == null) ? 0 : m_Appearance.Id);
}
