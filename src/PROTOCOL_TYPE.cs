/// <summary>
/// 玩家外觀通知的協定種類
/// </summary>
public enum PROTOCOL_TYPE : int
{
	PT_PLAYER_WEAPON_MODEL,
	PT_PLAYER_CLOTHES_MODEL,
}
