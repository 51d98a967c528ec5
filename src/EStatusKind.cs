/// <summary>
/// Byte kinds from None at zero through Damage at four; MAX is five.
/// </summary>
public enum EStatusKind : byte
{
	None,
	Attribute,
	Special,
	RoleStatus,
	Damage,
	MAX
}
