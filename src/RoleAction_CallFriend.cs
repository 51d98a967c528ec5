/// <summary>
/// Call the helping friend into the battle.
/// </summary>
public class RoleAction_CallFriend : RoleAction
{
	public static readonly RoleAction_CallFriend Inst = new RoleAction_CallFriend();

	public override EActionKind GetActionKind()
	{
		return EActionKind.Else;
	}

	protected override void WritePacket(Packet iPacket)
	{
	}
}
