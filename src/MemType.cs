/// <summary>
/// Role.m_MysteryScrollPoint 的索引: 目前, 之前
/// </summary>
public enum MemType : byte
{
	enum_MS_NORMAL = 0,
}
