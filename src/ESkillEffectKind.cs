/// <summary>
/// Good is one and Bad two; zero names no member.
/// </summary>
public enum ESkillEffectKind : byte
{
	Good = 1,
	Bad
}
