/// <summary>
/// The network side of a player: the actor whose properties its messages change.
/// </summary>
public class CObject_PlayerNetwork
{
	public CObjectActor m_PlayerPropertyActor;

	public CObject_PlayerNetwork(CObjectActor op)
	{
		m_PlayerPropertyActor = op;
	}
}
