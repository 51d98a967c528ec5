/// <summary>
/// Byte values: CurrentTarget is zero and the default; None is two, not zero.
/// </summary>
public enum EPortrait : byte
{
	CurrentTarget,
	Player,
	None,
	Designation
}
