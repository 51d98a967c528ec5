/// <summary>
/// Byte values: Teleport is zero and default, Jump is one.
/// </summary>
public enum ETeleport : byte
{
	Teleport,
	Jump
}
