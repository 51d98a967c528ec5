using System;

/// <summary>
/// The arena result message: what happened and the value that goes with it (the fight power on a
/// win).
/// </summary>
public class PS_Packet_Mission_Arena_Reward : IDisposable
{
	public struct SData
	{
		public EMISSION_OCCASIONTYPE m_iOccation;
		public uint m_Value;
	}

	SData m_Data;

	public static void SendPacket(EMISSION_OCCASIONTYPE occasion, uint value)
	{
		SData data = new SData();
		data.m_iOccation = occasion;
		data.m_Value = value;
		Packet packet = new Packet();
		packet.Add(data);
		CNetGlobal.Send(CDataDefine.PackMsgHeadWithDefaultValue(CDataDefine.MSG_MISSION_ARENA_REWARD), packet);
	}

	/// <summary>
	/// Reads the message from the packet's read position on.
	/// </summary>
	public static PS_Packet_Mission_Arena_Reward Create(Packet packet)
	{
		PS_Packet_Mission_Arena_Reward o = new PS_Packet_Mission_Arena_Reward();
		o.m_Data = packet.Get<SData>();
		return o;
	}

	public SData GetData()
	{
		return m_Data;
	}

	public void Dispose()
	{
	}
}
