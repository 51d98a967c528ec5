/// <summary>
/// A charging role reached the end of its path.
/// </summary>
public class RoleAction_RushFinish : RoleAction
{
	public static readonly RoleAction_RushFinish Inst = new RoleAction_RushFinish();

	public override EActionKind GetActionKind()
	{
		return EActionKind.Else;
	}

	protected override void WritePacket(Packet iPacket)
	{
		iPacket.Add(ActorID);
	}
}
