/// <summary>
/// Role.m_MysteryScrollPoint 的索引: [0] 已用的點數, [1] 剩下的點數 (紅點看剩下的)
/// </summary>
public enum MemType : byte
{
	enum_MS_NORMAL = 1,
}
