/*
 * Value types carrying a move request and an attack request between FightSimulator and FightUnit;
 * being structs, they are copied on assignment.
 */
using UnityEngine;

public struct MoveParas
{
	public Vector3 TargetPos;

	public float Speed;

	public EMoveType Type;

	/// <summary>
	/// Time.time of the last position refresh; zero until a move is sent.
	/// </summary>
	public float LastUpdateTick;

	public MoveParas(Vector3 iTargetPos, float iSpeed, EMoveType iType = EMoveType.Walk)
	{
		TargetPos = iTargetPos;
		Speed = iSpeed;
		Type = iType;
		LastUpdateTick = 0f;
	}
}

public struct AttackParas
{
	public ushort SkillID;

	public Vector3 TargetPos;

	public uint TargetRoleID;

	public Vector3 TargetRolePos;

	public AttackParas(ActionParas iActionParas)
	{
		SkillID = iActionParas.SkillID;
		TargetPos = iActionParas.TargetPos;
		TargetRoleID = iActionParas.TargetRole.roleId;
		TargetRolePos = iActionParas.TargetRole.position;
	}

	public AttackParas(ushort iSkillID, Vector3 iTargetPos = default(Vector3), uint iTargetRoleID = 0)
	{
		SkillID = iSkillID;
		TargetPos = iTargetPos;
		TargetRoleID = iTargetRoleID;
		// Without a target role, the role position is the target point itself.
		TargetRolePos = iTargetPos;
	}
}
