/// <summary>
/// One purchase result of 5-92: gold spent, crit multiple and amount received.
/// </summary>
public class Buy_interface_Panel
{
	public ushort m_SpentAurea;
	public byte m_CritAmount;
	public uint m_GetAmount;
}
