/// <summary>
/// Byte values Zero, Five and Basis are numbered zero, one and two.
/// </summary>
public enum EPermanentRedState : byte
{
	Zero,
	Five,
	Basis
}
