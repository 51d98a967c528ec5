/// <summary>
/// Role.m_RDBFlagS 的旗標位置; 聚団聚人領獎後設定 900 (見 21-52)
/// </summary>
public enum RDBStringFlagsS : ushort
{
	GetGuildGatherGroundOfPeopleSignCount = 900,
	ReceiveGuildFunds = 2403,
}
