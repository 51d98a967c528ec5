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
	public static EMustCritFlag ToMustCritFlag(this EStatusSpecEffect iEffect)
	{
		switch (iEffect)
		{
			case EStatusSpecEffect.Dizzy:
				return EMustCritFlag.WhenDizzy;
			case EStatusSpecEffect.Weak:
				return EMustCritFlag.WhenWeak;
			case EStatusSpecEffect.Crazy:
				return EMustCritFlag.WhenCrazy;
			case EStatusSpecEffect.Imprison:
				return EMustCritFlag.WhenImprison;
			case EStatusSpecEffect.InterInjury:
				return EMustCritFlag.WhenInterInjury;
			default:
				return EMustCritFlag.None;
		}
	}

	/// <summary>
	/// The immune flag bit that keeps a status of this effect off a character.
	/// </summary>
	public static EImmuneFlag ToImmuneFlag(this EStatusSpecEffect iEffect)
	{
		switch (iEffect)
		{
			case EStatusSpecEffect.Dizzy:
				return EImmuneFlag.Dizzy;
			case EStatusSpecEffect.KnockBack:
				return EImmuneFlag.KnockBack;
			case EStatusSpecEffect.Suction:
				return EImmuneFlag.Suction;
			case EStatusSpecEffect.Taunt:
				return EImmuneFlag.Taunt;
			case EStatusSpecEffect.Imprison:
				return EImmuneFlag.Imprison;
			case EStatusSpecEffect.Crazy:
				return EImmuneFlag.Crazy;
			case EStatusSpecEffect.Weak:
				return EImmuneFlag.Weak;
			case EStatusSpecEffect.InterInjury:
				return EImmuneFlag.InterInjury;
			default:
				return EImmuneFlag.None;
		}
	}
}
