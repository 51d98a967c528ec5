/// <summary>
/// Role force as kept in appearance.force: 1 is the local side, 2 the other side. In arena and
/// PVP the local side is the attacker.
/// </summary>
public enum EForce : byte
{
	None,
	Self,
	Enemy,
	Attacker = Self,
}
