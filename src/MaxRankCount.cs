/// <summary>
/// 每日行動次數上限
/// </summary>
public enum MaxRankCount : byte
{
	hp = 10,
}
