/// <summary>
/// Byte values: Player is zero and the default, Warrior is one.
/// </summary>
public enum EUIWarriorKind : byte
{
	Player,
	Warrior
}
