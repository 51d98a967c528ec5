/// <summary>
/// Layers passed to Effect.Play; 5 is the UI layer.
/// </summary>
public static class EffectLayer
{
	public const int Dialog = 5;
}
