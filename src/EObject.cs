/// <summary>
/// Role is an alias of Player, so both names share value one.
/// </summary>
public enum EObject : byte
{
	None,
	Player,
	Npc,
	Actor,
	Teleport,
	Role = Player,
}
