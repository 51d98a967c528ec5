/// <summary>
/// 被攻击参数: one hit as the struck role receives it. HitValue is the change to its HP, negative
/// for damage and positive for healing.
/// </summary>
public struct BeAttackParas
{
	public uint AttackerRoleID;

	public ushort SkillID;

	public ushort StatusID;

	public HitFlag Flag;

	public int HitValue;

	public EAttackOrigin BeAttackOrigin;

	/// <summary>
	/// ESpecFlag bits carried over from the attack.
	/// </summary>
	public BitSingleFlag SpecFlag;

	/// <summary>
	/// Life steal in ten-thousandths of the HP taken.
	/// </summary>
	public int VampireRate;

	public EDamageType DamageType;

	/// <summary>
	/// Which tick of a periodic status this is, from 1.
	/// </summary>
	public byte StatusCounter;

	/// <summary>
	/// Life the attacker gains from this hit, filled in by the struck role.
	/// </summary>
	public int RealVampire;
}
