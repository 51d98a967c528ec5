using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player-against-player fights: the teams taking part, by group id.
/// </summary>
public class CPlayerPK
{
	/// <summary>
	/// Each group holds its units in slot order: slot 0 is the main unit, which can move and act;
	/// the other slots are AFK units, which can't.
	/// </summary>
	public class CTeamGroup
	{
		Dictionary<uint, List<CObjectPlayer>> m_Groups = new Dictionary<uint, List<CObjectPlayer>>();

		public bool IsExitGroup(uint groupID)
		{
			return m_Groups.ContainsKey(groupID);
		}

		public void AddMainControlUnit(uint groupID)
		{
			GameObject unit = AddUnit(groupID, 0);
			unit.AddComponent<CObjectMove>();
			unit.AddComponent<CObjectAction>();
		}

		public void AddAFKUnit(uint groupID, uint slot)
		{
			AddUnit(groupID, slot);
		}

		/// <summary>
		/// A group that doesn't exist has no units.
		/// </summary>
		public List<CObjectPlayer> GetUnit(uint groupID)
		{
			List<CObjectPlayer> units;
			if (!m_Groups.TryGetValue(groupID, out units))
				return new List<CObjectPlayer>();
			return units;
		}

		/// <summary>
		/// Forgets the group; its units' objects are left to the caller.
		/// </summary>
		public void RemoveTeam(uint groupID)
		{
			m_Groups.Remove(groupID);
		}

		GameObject AddUnit(uint groupID, uint slot)
		{
			List<CObjectPlayer> units;
			if (!m_Groups.TryGetValue(groupID, out units))
			{
				units = new List<CObjectPlayer>();
				m_Groups.Add(groupID, units);
			}

			GameObject unit = new GameObject("Team" + groupID + "_Unit" + slot);
			CObjectPlayer player = unit.AddComponent<CObjectPlayer>();
			player.ModelActor = unit.AddComponent<CObjectActor>();
			player.m_CurrentModel = unit;
			units.Add(player);
			return unit;
		}
	}

	public CTeamGroup m_TeamGroup = new CTeamGroup();

	public static CPlayerPK GetInstance()
	{
		return Singleton<CPlayerPK>.Inst;
	}
}
