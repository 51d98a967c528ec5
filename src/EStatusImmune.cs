/// <summary>
/// Bits (1-based) of a character's 16-bit immune flag (NpcData.ImmuneFlag). A set bit keeps the
/// matching status, life steal or damage reflection off the character.
/// </summary>
public enum EStatusImmune
{
	None,
	Dizzy,
	KnockBack,
	Suction,
	Taunt,
	Imprison,
	Crazy,
	Weak,
	InterInjury,
	Vampire = 11,
	CounterDamage = 12,
}
