using System.Collections.Generic;

/// <summary>
/// Map records by map id.
/// </summary>
public class CMapDataPoolTable : CDataPoolTable
{
	Dictionary<int, CMapDataTable> m_Records = new Dictionary<int, CMapDataTable>();

	public static CMapDataPoolTable GetInstance()
	{
		return Singleton<CMapDataPoolTable>.Inst;
	}

	/// <summary>
	/// A map with no record yet gets a new empty one, which is kept once passed to UpdateRecord.
	/// </summary>
	public CMapDataTable GetRecord(int mapID)
	{
		CMapDataTable record;
		if (m_Records.TryGetValue(mapID, out record))
			return record;
		record = new CMapDataTable();
		record.m_WMapID = mapID;
		return record;
	}

	public void UpdateRecord(CMapDataTable record)
	{
		m_Records[record.m_WMapID] = record;
	}
}
