/// <summary>
/// BeSkillAttack is zero and default; BuckleBlood through Heal are one to four.
/// </summary>
public enum ERoleHitKind
{
	BeSkillAttack,
	BuckleBlood,
	StrikeBack,
	Status,
	Heal
}
