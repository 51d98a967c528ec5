/// <summary>
/// Byte rules from None at zero through AttributeEffect at four, consecutive.
/// </summary>
public enum EStatusReplaceRule : byte
{
	None,
	CastTime,
	Duration,
	Damage,
	AttributeEffect
}
