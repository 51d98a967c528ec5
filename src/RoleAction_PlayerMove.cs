/// <summary>
/// The player walks its own role, also outside fights; the server gets the new position.
/// </summary>
public class RoleAction_PlayerMove : RoleAction
{
	public static readonly RoleAction_PlayerMove Inst = new RoleAction_PlayerMove();

	public override EActionKind GetActionKind()
	{
		return EActionKind.Move;
	}

	public override bool IsFightAction()
	{
		return false;
	}

	protected override void WritePacket(Packet iPacket)
	{
		iPacket.Add(Vector3Util.ToHEVector3(m_Paras.TargetPos));
	}
}
