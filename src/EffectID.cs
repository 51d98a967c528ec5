/// <summary>
/// Particle ids of the VIP screen effects.
/// </summary>
public static class EffectID
{
	public const ushort VIP_UI_RIGHT_FOG = 0;
	public const ushort VIP_UI_LIGHT = 1;
}
