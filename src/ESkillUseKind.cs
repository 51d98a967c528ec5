/// <summary>
/// Values start with HeavyWeapon at one; None sits at nine and FlySkill at twenty-seven, so zero
/// names no member.
/// </summary>
public enum ESkillUseKind : byte
{
	HeavyWeapon = 1,
	Fist,
	Sword,
	PoleWeapon,
	Inborn,
	Buff,
	Passive,
	SummonerSpell,
	None,
	Knife,
	Stick,
	Buddhism,
	Taoism,
	Cult,
	BuddhismPassive,
	TaoismPassive,
	CultPassive,
	Guild,
	Beauty,
	StarTwoSkill,
	StarThreeSkill,
	StarFourSkill,
	StarFiveSkill,
	Lost,
	Secret,
	God,
	FlySkill
}
