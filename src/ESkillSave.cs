/// <summary>
/// Byte values from Attack, zero and default, through Guild at four.
/// </summary>
public enum ESkillSave : byte
{
	Attack,
	Normal,
	Career,
	Passive,
	Guild
}
