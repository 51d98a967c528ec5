/// <summary>
/// How a scene NPC's HUD shows; the NPC table's HUDShow holds these values.
/// </summary>
public enum NPCHUDDef : byte
{
	Off = 0,
	All = 1,
	OnlyText = 2,
}
