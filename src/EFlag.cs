/// <summary>
/// Role.m_RDBFlagS 的旗標位置
/// </summary>
public enum EFlag : ushort
{
	Mall_SecretNavigationRedPoint = 743,
}
