/// <summary>
/// 競技場 (主協定 31) 的子協定
/// </summary>
public enum NetCmdRankMatch : byte
{
	Info = 6,
	FireInfo = 7,
	Message = 9,
}
