/// <summary>
/// Byte values one to four: Charge, BackwardSomersault, Flash, Flodback.
/// </summary>
public enum ESkillMoveKind : byte
{
	Charge = 1,
	BackwardSomersault,
	Flash,
	Flodback
}
