/// <summary>
/// Byte values from None at zero through Transform at four, consecutive.
/// </summary>
public enum EStatusAnimation : byte
{
	None,
	Dizzy,
	KnockBack,
	KnockDown,
	Transform
}
