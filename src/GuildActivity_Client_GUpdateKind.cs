/// <summary>
/// 幫會活動更新 (21-52) 的種類
/// </summary>
public enum GuildActivity_Client_GUpdateKind : byte
{
	GatherGroundOfPeople = 0,
}
