/// <summary>
/// Byte values: Npc is zero and the default, Warrior one, Beauty two.
/// </summary>
public enum ENpcKind : byte
{
	Npc,
	Warrior,
	Beauty
}
