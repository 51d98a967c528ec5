using UnityEngine;

/// <summary>
/// What a role asks to do: the skill, and the role or point it aims at.
/// </summary>
public struct ActionParas
{
	public Vector3 TargetPos;

	public ushort SkillID;

	public RoleController TargetRole;

	public ActionParas(Vector3 iTargetPos, ushort iSkillID, RoleController iTargetRole)
	{
		TargetPos = iTargetPos;
		SkillID = iSkillID;
		TargetRole = iTargetRole;
	}

	public ActionParas(ushort iSkillID)
		: this(Vector3.zero, iSkillID, null)
	{
	}
}
