/// <summary>
/// Byte timings from None at zero through ObjectEnd at nine, consecutive.
/// </summary>
public enum ESkillEffectTiming : byte
{
	None,
	Spell_Main,
	Spell_Minor,
	ActionStart_Main,
	ActionStart_Minor,
	Hurt_Main,
	Hurt_Minor,
	ActionHit,
	Object,
	ObjectEnd
}
