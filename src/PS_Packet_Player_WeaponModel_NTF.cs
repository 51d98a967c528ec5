using System;

/// <summary>
/// Tells that a player shows another weapon. The message reaches a player's handlers as its head;
/// Create gives it back as this message.
/// </summary>
public class PS_Packet_Player_WeaponModel_NTF : MsgHead, IDisposable
{
	public struct SData
	{
		public int m_WeaponNumber;
	}

	public SData m_Data;

	public static PS_Packet_Player_WeaponModel_NTF Create(MsgHead packet)
	{
		return (PS_Packet_Player_WeaponModel_NTF)packet;
	}

	public SData GetData()
	{
		return m_Data;
	}

	public void Dispose()
	{
	}
}
