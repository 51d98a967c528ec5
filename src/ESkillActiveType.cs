/// <summary>
/// Active is one and Passive two, so zero names no member.
/// </summary>
public enum ESkillActiveType : byte
{
	Active = 1,
	Passive
}
