/// <summary>
/// 競技場對手的種類
/// </summary>
public enum EArenaRivalType : byte
{
	Npc,
	Player,
}
