/// <summary>
/// Use a skill. Without an actor the skill is a scroll skill of the summoner.
/// </summary>
public class RoleAction_UseSkill : RoleAction
{
	public static readonly RoleAction_UseSkill Inst = new RoleAction_UseSkill();

	public override EActionKind GetActionKind()
	{
		return m_Actor == null ? EActionKind.Summoner : EActionKind.Attack;
	}

	protected override void WritePacket(Packet iPacket)
	{
		iPacket.Add(ActorID);
		iPacket.Add(m_Paras.SkillID);
		iPacket.Add(m_Paras.TargetRole != null ? m_Paras.TargetRole.roleId : 0u);
		iPacket.Add(Vector3Util.ToHEVector3(m_Paras.TargetPos));
	}
}
