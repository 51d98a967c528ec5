using System;

/// <summary>
/// The master lineups saved on this device for one login server; a lineup whose first id is 0 has
/// not been saved yet.
/// </summary>
[Serializable]
public class c_LocalTeamSave
{
	public ushort m_ServerID;

	/// <summary>
	/// Master teams 1 to 3, three hero ids each.
	/// </summary>
	public uint[][] m_MasterTeam = new uint[][] { new uint[3], new uint[3], new uint[3] };

	public c_LocalTeamSave(ushort serverID)
	{
		m_ServerID = serverID;
	}
}
