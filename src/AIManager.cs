using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AI管理: the AI tables, the groups roles fight in (one AI per force), how targets are found and
/// where a team stands.
/// </summary>
public static class AIManager
{
	private static Dictionary<int, AI> m_Groups = new Dictionary<int, AI>();

	public static bool TryGetAIData(ushort iAIID, out AIData oData)
	{
		oData = null;
		return iAIID != 0 && Singleton<Data>.Inst.m_AIData != null && Singleton<Data>.Inst.m_AIData.TryGetValue(iAIID, out oData);
	}

	public static AI RegisterAI(RoleController iRole, int iGroupID)
	{
		AI group;
		if (!m_Groups.TryGetValue(iGroupID, out group))
		{
			group = new AI(iGroupID);
			m_Groups.Add(iGroupID, group);
		}
		group.Add(iRole);
		return group;
	}

	public static void UnregisterAI(RoleController iRole, int iGroupID)
	{
		AI group;
		if (m_Groups.TryGetValue(iGroupID, out group))
		{
			group.Remove(iRole);
		}
	}

	/// <summary>
	/// Bigger bodies are harder to push aside: a role gives way to group members that weigh at
	/// least as much.
	/// </summary>
	public static int GetMoveWeight(RoleController iRole)
	{
		return Mathf.RoundToInt(iRole.radius * 10f);
	}

	/// <summary>
	/// Fills iTargets with the IDs of the living roles a skill of that target kind may pick. The
	/// AI only looks at enemies within its chase distance.
	/// </summary>
	public static void GetAlternateTargets(RoleController iSelf, ESkillTarget iTargetKind, ref HashSet<uint> iTargets, bool fromAI = false)
	{
		iTargets.Clear();
		if (iSelf == null)
		{
			return;
		}
		Stage stage = Singleton<Stage>.Inst;
		switch (iTargetKind)
		{
			case ESkillTarget.Self:
				iTargets.Add(iSelf.roleId);
				break;
			case ESkillTarget.Friend:
			case ESkillTarget.Enemy:
				HashSet<uint> ids = stage.GetRoleIdByForceId(iSelf.force, iTargetKind == ESkillTarget.Enemy);
				if (ids == null)
				{
					return;
				}
				foreach (uint id in ids)
				{
					RoleController role;
					if (!stage.roles.TryGetValue(id, out role) || role.isDead)
					{
						continue;
					}
					if (iTargetKind == ESkillTarget.Enemy)
					{
						if (!Extension.CanBeAttack(role.roleState))
						{
							continue;
						}
						if (fromAI && iSelf.AI != null && (role.position - iSelf.position).sqrMagnitude > iSelf.AI.maxChaseDistance * iSelf.AI.maxChaseDistance)
						{
							continue;
						}
					}
					iTargets.Add(id);
				}
				break;
		}
	}

	/// <summary>
	/// Picks the main target of a skill among iTargets: a role within the skill's range first
	/// (the nearest enemy, or the friend lowest on life), else the nearest one. The result tells
	/// whether that role is in range.
	/// </summary>
	public static EDistanceTip GetSkillMainTarget(RoleController iSelf, SkillSaveData iSkill, HashSet<uint> iTargets, out RoleController oTargetRole, out Vector3 oTargetPos, bool fromAI = false)
	{
		oTargetRole = null;
		oTargetPos = Vector3.zero;
		if (iSelf == null || iTargets == null || iTargets.Count == 0 || iSkill.skillData == null)
		{
			return EDistanceTip.NoTarget;
		}

		bool bFriend = iSkill.skillData.TargetRoleKind == ESkillTarget.Friend;
		RoleController inRange = null;
		RoleController nearest = null;
		float inRangeKey = float.MaxValue;
		float nearestDist = float.MaxValue;
		foreach (uint id in iTargets)
		{
			RoleController role;
			if (!Singleton<Stage>.Inst.roles.TryGetValue(id, out role))
			{
				continue;
			}
			float dist = Distance(iSelf, role);
			if (dist < nearestDist)
			{
				nearest = role;
				nearestDist = dist;
			}
			if (dist >= iSkill.minRange && dist <= iSkill.maxRange)
			{
				float key = bFriend ? role.hpRate : dist;
				if (key < inRangeKey)
				{
					inRange = role;
					inRangeKey = key;
				}
			}
		}

		oTargetRole = inRange != null ? inRange : nearest;
		if (oTargetRole == null)
		{
			return EDistanceTip.NoTarget;
		}
		oTargetPos = oTargetRole.position;
		if (inRange != null)
		{
			return EDistanceTip.InRange;
		}
		return nearestDist > iSkill.maxRange ? EDistanceTip.TooFar : EDistanceTip.TooClose;
	}

	private static float Distance(RoleController iFrom, RoleController iTo)
	{
		Vector3 delta = iTo.position - iFrom.position;
		delta.y = 0f;
		return delta.magnitude;
	}

	/// <summary>
	/// Where member iIndex of a team stands when the team is placed at iCenter facing
	/// iDirectionAngle: the first on the point, the others in pairs of rows behind it, left then
	/// right, 2 units apart.
	/// </summary>
	public static Vector3 GetPosition(Vector3 iCenter, float iDirectionAngle, int iIndex)
	{
		if (iIndex <= 0)
		{
			return iCenter;
		}
		int row = (iIndex + 1) / 2;
		float side = iIndex % 2 == 1 ? -1f : 1f;
		Vector3 offset = new Vector3(side * 2f, 0f, -2f * row);
		return iCenter + Quaternion.Euler(0f, iDirectionAngle, 0f) * offset;
	}
}
