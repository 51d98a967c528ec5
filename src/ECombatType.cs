/// <summary>
/// Indexes of HeroData.SkillIDs: the passive skill and the passive resist skill, whose levels sit
/// in skill level slots ESkillType.Passive and ESkillType.PassiveResist (slot n is SkillIDs[n-1]).
/// </summary>
public enum ECombatType : byte
{
	Extra = (byte)(ESkillType.Passive - 1),
	nExtra = (byte)(ESkillType.PassiveResist - 1),
}
