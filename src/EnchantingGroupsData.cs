/// <summary>
/// One group: byte LV, a ushort Effect array marked myatt(4), and ushort Exp.
/// </summary>
public struct EnchantingGroupsData
{
	public byte LV;
	[myatt(4)]
	public ushort[] Effect;
	public ushort Exp;
}
