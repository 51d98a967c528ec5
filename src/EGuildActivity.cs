/// <summary>
/// 幫會 (主協定 21) 的子協定: 幫會活動
/// </summary>
public enum EGuildActivity : byte
{
	G_Request_Update = 52,
}
