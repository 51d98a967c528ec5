using System;

/// <summary>
/// Tells that a player wears other clothes. The message reaches a player's handlers as its head;
/// Create gives it back as this message.
/// </summary>
public class PS_Packet_Player_Clothes_NTF : MsgHead, IDisposable
{
	public struct SData
	{
		public int m_ClothesNumber;
	}

	public SData m_Data;

	public static PS_Packet_Player_Clothes_NTF Create(MsgHead packet)
	{
		return (PS_Packet_Player_Clothes_NTF)packet;
	}

	public SData GetData()
	{
		return m_Data;
	}

	public void Dispose()
	{
	}
}
