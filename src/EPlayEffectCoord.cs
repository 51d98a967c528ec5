/// <summary>
/// Layer argument of Effect.Play for effects placed in world coordinates; layer 0 is the scene.
/// </summary>
public static class EPlayEffectCoord
{
	public const int World = 0;
}
