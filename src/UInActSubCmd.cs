/// <summary>
/// 奪寶 (主協定 6) 的子協定
/// </summary>
public enum UInActSubCmd : byte
{
	RequestIndianaPageData = 52,
	CombineItem = 55,
}
