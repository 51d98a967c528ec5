/// <summary>
/// One map's record: the mission object placed on it.
/// </summary>
public class CMapDataTable
{
	public int m_WMapID;
	public uint m_WMissionObjectID;
}
