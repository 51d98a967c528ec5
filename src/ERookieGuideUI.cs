/// <summary>
/// 新手引導觸發的介面代號
/// </summary>
public enum ERookieGuideUI : byte
{
	UI_ArenaMenu,
}
