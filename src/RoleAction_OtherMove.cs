/// <summary>
/// A role other than the player's own one moves in a fight.
/// </summary>
public class RoleAction_OtherMove : RoleAction
{
	public static readonly RoleAction_OtherMove Inst = new RoleAction_OtherMove();

	public override EActionKind GetActionKind()
	{
		return EActionKind.Move;
	}

	protected override void WritePacket(Packet iPacket)
	{
		iPacket.Add(ActorID);
		iPacket.Add(Vector3Util.ToHEVector3(m_Paras.TargetPos));
	}
}
