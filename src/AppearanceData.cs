using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's look as the server sends it; the fields are read in this order.
/// </summary>
public class AppearanceData
{
	public struct SimpleAppearance
	{
		public byte Vip;
	}

	public string name = string.Empty;
	public EGender gender;
	public ushort heroID;
	public byte heroRank;
	public ushort achievementId;
	public string guildName = string.Empty;
	public byte force;
	public ushort moveSpeed;
	public uint currentHp;
	public SimpleAppearance simpleAppearance;

	/// <summary>
	/// Reads the appearance, then a byte count of status ids (ushort each), then the position
	/// (HEVector3: three ints). False when the packet ends before the position.
	/// </summary>
	public static bool AnalysePacket(Packet packet, out AppearanceData data, out List<ushort> status, out Vector3 position)
	{
		data = packet.Get<AppearanceData>();
		status = ReadStatus(packet);
		position = Vector3.zero;
		if (packet.Length < 12)
		{
			return false;
		}
		position = new HEVector3(packet.Get<int>(), packet.Get<int>(), packet.Get<int>()).vector3;
		return true;
	}

	public static List<ushort> ReadStatus(Packet packet)
	{
		byte count = packet.Get<byte>();
		List<ushort> status = new List<ushort>(count);
		for (int i = 0; i < count; i++)
		{
			status.Add(packet.Get<ushort>());
		}
		return status;
	}
}
