/// <summary>
/// What role states and status effects mean to the battle rules.
/// </summary>
public static class BattleExtension
{
	/// <summary>
	/// States in which the role is being pushed or pulled.
	/// </summary>
	public static bool IsForceMoveStatus(this ERoleState iState)
	{
		return iState == ERoleState.KnockBack || iState == ERoleState.KnockBackByStatus || iState == ERoleState.Suction;
	}

	/// <summary>
	/// The bit a status of this effect sets in FightUnit.m_MustBeCritFlag. A skill's
	/// MustCriticalBits and a MustCrit status's value name these bits: hits on a target in such a
	/// state always crit. 0 is no bit.
	/// </summary>
	public static int ToMustCritFlag(this EStatusSpecEffect iEffect)
	{
		switch (iEffect)
		{
			case EStatusSpecEffect.InterInjury:
				return 1;
			case EStatusSpecEffect.Weak:
				return 2;
			case EStatusSpecEffect.Imprison:
				return 3;
			case EStatusSpecEffect.Crazy:
				return 4;
			case EStatusSpecEffect.Taunt:
				return 5;
			default:
				return 0;
		}
	}

	/// <summary>
	/// The immune flag bit that keeps a status of this effect off a character.
	/// </summary>
	public static EStatusImmune ToImmuneFlag(this EStatusSpecEffect iEffect)
	{
		switch (iEffect)
		{
			case EStatusSpecEffect.Dizzy:
				return EStatusImmune.Dizzy;
			case EStatusSpecEffect.KnockBack:
				return EStatusImmune.KnockBack;
			case EStatusSpecEffect.Suction:
				return EStatusImmune.Suction;
			case EStatusSpecEffect.Taunt:
				return EStatusImmune.Taunt;
			case EStatusSpecEffect.Imprison:
				return EStatusImmune.Imprison;
			case EStatusSpecEffect.Crazy:
				return EStatusImmune.Crazy;
			case EStatusSpecEffect.Weak:
				return EStatusImmune.Weak;
			case EStatusSpecEffect.InterInjury:
				return EStatusImmune.InterInjury;
			default:
				return EStatusImmune.None;
		}
	}
}
