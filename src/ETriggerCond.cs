/// <summary>
/// Byte conditions from None at zero through BeCrit at seven, consecutive.
/// </summary>
public enum ETriggerCond : byte
{
	None,
	Normal,
	Hurt,
  Dodge,
  Block,
	Kill,
	HpRate,
	BeCrit
}
