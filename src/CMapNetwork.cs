/// <summary>
/// A map's network object; recvPacket is the message it is handling now.
/// </summary>
public class CMapNetwork
{
	public class CRecvPacket
	{
		/// <summary>
		/// The message's body as it came off the connection.
		/// </summary>
		public Packet _rakNetPacket;
	}

	public CRecvPacket recvPacket = new CRecvPacket();
}
