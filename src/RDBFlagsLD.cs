/// <summary>
/// Role.m_RDBFlagS 中每日重置的旗標位置 (2401 起)
/// </summary>
public enum RDBFlagsLD : ushort
{
	ResetDaily_GetGuildGatherGroundOfPeopleSignCount = 2803,
}
