/// <summary>
/// The network side of a player: the actor whose properties its messages change.
/// </summary>
public class CObject_PlayerNetwork
{
	public delegate void PlayerMessageHandler(MsgHead packet);

	public CObjectActor m_PlayerPropertyActor;

	/// <summary>
	/// 依協定編號登記的處理函式
	/// </summary>
	protected System.Collections.Generic.Dictionary<int, PlayerMessageHandler> m_PlayerMessages = new System.Collections.Generic.Dictionary<int, PlayerMessageHandler>();

	public CObject_PlayerNetwork(CObjectActor op)
	{
		m_PlayerPropertyActor = op;
	}

	protected void AddPlayerMessage(int protocol, PlayerMessageHandler handler)
	{
		m_PlayerMessages[protocol] = handler;
	}
}
