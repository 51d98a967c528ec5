/// <summary>
/// Role.m_RDBFlagS 的旗標位置
/// </summary>
public enum RoleDatabaseFlagS : ushort
{
	FirstDeposit = 742,
}
