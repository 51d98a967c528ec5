/// <summary>
/// Particle ids of UI effects. Kept in this file because a file eEffect.cs would clash with
/// EEffect.cs on case-insensitive file systems.
/// </summary>
public enum eEffect : ushort
{
	Item_Star,
}

/// <summary>
/// Layers an effect is drawn on; 5 is the UI layer the other UI effects use.
/// </summary>
public enum eEffectLayer : byte
{
	UIForeground = 5,
}
