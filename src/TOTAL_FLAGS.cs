/// <summary>
/// Role.m_RDBFlagS 的旗標位置; SALE_OPEN 即 Consts.Sale_YouAreAllowedToTakeThisShit
/// </summary>
public enum TOTAL_FLAGS : ushort
{
	SALE_OPEN = 739,
	MALL_NOTICE = 741,
}
