/// <summary>
/// Five byte-backed modes numbered zero to four; NoAttack is the default.
/// </summary>
public enum ENpcMode : byte
{
	NoAttack,
	PassiveAttack,
	ActiveAttack,
	NoRevenge,
	NoClick
}
