/// <summary>
/// Layers that effects shown in screens are drawn on.
/// </summary>
public static class RenderQueue
{
	public const int UI01 = Consts.Unity_Layer_UI;
}
