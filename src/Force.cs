/// <summary>
/// Re-exposes the global EForce.Attacker under a nested enum with the same byte value.
/// </summary>
public static class Force
{
	public enum EForce : byte
	{
		Attacker = (byte)global::EForce.Attacker,
	}
}
