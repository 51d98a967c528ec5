using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage NPC as the server sends it; the fields are read in this order. plantId is the
/// 1-based index of its plant object, 0 for none.
/// </summary>
public class NpcAppearanceData
{
	public ushort npcStageId;
	public uint plantId;
	public uint maxHp;
	public uint currentHp;

	/// <summary>
	/// Reads the NPC, then its status ids and position as AppearanceData.AnalysePacket does.
	/// </summary>
	public static bool AnalysePacket(Packet packet, out NpcAppearanceData data, out List<ushort> status, out Vector3 position)
	{
		data = packet.Get<NpcAppearanceData>();
		status = AppearanceData.ReadStatus(packet);
		position = Vector3.zero;
		if (packet.Length < 12)
		{
			return false;
		}
		position = new HEVector3(packet.Get<int>(), packet.Get<int>(), packet.Get<int>()).vector3;
		return true;
	}
}
