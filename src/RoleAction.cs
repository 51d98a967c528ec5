/// <summary>
/// 角色行为: something a role asks to do. AskToDo hands it to the battle manager of the stage,
/// which checks it and plays it (client verification) or sends it to the server (server
/// verification). Each kind is one shared instance, filled anew by every request.
/// </summary>
public abstract class RoleAction
{
	public RoleController m_Actor;

	public ActionParas m_Paras;

	public ProtocolIndex m_ProtocolIndex;

	public abstract EActionKind GetActionKind();

	/// <summary>
	/// Whether the action only makes sense in a fight scene.
	/// </summary>
	public virtual bool IsFightAction()
	{
		return true;
	}

	public void AskToDo(RoleController iActor, ref ActionParas iParas, ProtocolIndex iProtocolIndex)
	{
		m_Actor = iActor;
		m_Paras = iParas;
		m_ProtocolIndex = iProtocolIndex;
		BattleManager.Inst.InputRoleAction(this);
	}

	public void SendPacket()
	{
		Packet packet = Packet.GetTemp();
		WritePacket(packet);
		ClientSocket.Send(m_ProtocolIndex.Main, m_ProtocolIndex.Sub, packet);
	}

	protected abstract void WritePacket(Packet iPacket);

	protected uint ActorID
	{
		get { return m_Actor != null ? m_Actor.roleId : 0; }
	}
}
