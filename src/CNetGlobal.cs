/// <summary>
/// The maps' messages to the game server, sent without waiting for a reply.
/// </summary>
public static class CNetGlobal
{
	/// <summary>
	/// The head's key is the message id (see CDataDefine); a null packet sends the head alone.
	/// </summary>
	public static void Send(MsgHead head, Packet packet)
	{
		ClientSocket.Send((byte)(head.m_DwKeyID / 100), (byte)(head.m_DwKeyID % 100), packet, false);
	}

	/// <summary>
	/// Asks the server for the player's own info again, after a message that changed it.
	/// </summary>
	public static void RequestMyInfo()
	{
		Send(CDataDefine.PackMsgHeadWithDefaultValue(CDataDefine.MSG_REQUEST_MY_INFO), null);
	}
}
