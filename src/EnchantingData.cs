/// <summary>
/// Byte Id plus an array of EnchantingGroupsData, its field marked with myatt(10).
/// </summary>
public struct EnchantingData
{
	public byte Id;
	[myatt(10)]
	public EnchantingGroupsData[] Groups;
}
