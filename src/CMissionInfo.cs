using System.Collections.Generic;

/// <summary>
/// Mission progress of the player: the last value given for each mission, and the missions
/// updated since the complete list was last taken.
/// </summary>
public class CMissionInfo
{
	Dictionary<ushort, ushort> m_MissionData = new Dictionary<ushort, ushort>();
	List<ushort> m_CompleteMissionList = new List<ushort>();

	public void CheckAndUpdateMissionData(ushort missionID, ushort value)
	{
		ushort oldValue;
		if (m_MissionData.TryGetValue(missionID, out oldValue) && oldValue == value)
			return;

		m_MissionData[missionID] = value;
		if (!m_CompleteMissionList.Contains(missionID))
			m_CompleteMissionList.Add(missionID);
	}

	/// <summary>
	/// With clear set, the returned missions are taken off the list.
	/// </summary>
	public List<ushort> GetCompleteMissionDataList(bool clear)
	{
		List<ushort> list = new List<ushort>(m_CompleteMissionList);
		if (clear)
			m_CompleteMissionList.Clear();
		return list;
	}
}
