/// <summary>
/// 伤害参数: the attacker's side of one attack, worked out once by DamageCalculate.GetDamageParas
/// and then applied to each target.
/// </summary>
public struct DamageParas
{
	/// <summary>
	/// For statuses that come with no attack. Passed by reference and never written.
	/// </summary>
	public static DamageParas Empty;

	public uint AttackerRoleID;

	public EAttackOrigin AttackOrigin;

	public ushort SkillID;

	public ushort SkillLevel;

	public EDamageType DamageType;

	/// <summary>
	/// The attack the damage is scaled from, by damage type.
	/// </summary>
	public int Attack;

	/// <summary>
	/// Result of the skill's damage formula: ten-thousandths of Attack, of the target's HP for
	/// NowHpRate, or the amount itself for Direct.
	/// </summary>
	public int DamageValue;

	/// <summary>
	/// The skill goes through defence (ESkillKind.PierceDefence).
	/// </summary>
	public bool PierceDefence;

	/// <summary>
	/// Ten-thousandths.
	/// </summary>
	public int HitRate;

	public int CriticalRate;

	public int CriticalMultiple;

	public int ExtraDamage;

	public int VampireRate;

	/// <summary>
	/// EHitFlag bits the target cannot apply against this attack (dodge, block, resist).
	/// </summary>
	public BitSingleFlag IgnoreFlag;

	/// <summary>
	/// Bits of target states (EStatusSpecEffect.ToMustCritFlag) against which the attack always
	/// crits.
	/// </summary>
	public BitSingleFlag MustCritFlag;

	/// <summary>
	/// ESpecFlag bits.
	/// </summary>
	public BitSingleFlag SpecFlag;

	/// <summary>
	/// The attacker's features (gender, kind, damage kind, sect) that a target's resist flag is
	/// checked against.
	/// </summary>
	public BitMultiFlag BeResistFlag;
}
