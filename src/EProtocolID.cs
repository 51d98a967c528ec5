/// <summary>
/// 競技場 (主協定 31) 的子協定: 取得戰報
/// </summary>
public enum EProtocolID : byte
{
	ARENA_07 = 7,
}
