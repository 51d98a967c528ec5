using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The roles of one force as the AI sees them, so that members attacking together keep out of
/// each other's way.
/// </summary>
public class AI
{
	public readonly int GroupID;

	private HashSet<RoleController> m_Members = new HashSet<RoleController>();

	public AI(int iGroupID)
	{
		GroupID = iGroupID;
	}

	public void Add(RoleController iRole)
	{
		m_Members.Add(iRole);
	}

	public void Remove(RoleController iRole)
	{
		m_Members.Remove(iRole);
	}

	/// <summary>
	/// A spot is free when it does not overlap the target or a living member that weighs at least
	/// as much as iSelf; lighter members make room themselves.
	/// </summary>
	public bool IsPosValidRelative(RoleController iSelf, Vector3 iPos, RoleController iTarget)
	{
		int weight = iSelf.AI != null ? iSelf.AI.MoveWeight : 0;
		foreach (RoleController member in m_Members)
		{
			if (member == null || member == iSelf || member.isDead || !member.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (member.AI != null && member.AI.MoveWeight < weight)
			{
				continue;
			}
			if (Overlap(member.position, iPos, member.radius + iSelf.radius))
			{
				return false;
			}
		}
		return iTarget == null || !Overlap(iTarget.position, iPos, iTarget.radius + iSelf.radius);
	}

	private static bool Overlap(Vector3 iA, Vector3 iB, float iDistance)
	{
		Vector3 delta = iA - iB;
		delta.y = 0f;
		return delta.sqrMagnitude < iDistance * iDistance;
	}

	/// <summary>
	/// A free spot from which iSelf reaches iTarget: on the line from the target to iSelf at a
	/// distance within iMinDis..iMaxDis (half a unit inside the range when it has to move in or
	/// out), turned around the target in steps of 30° until the spot is free.
	/// </summary>
	public Vector3 GetAttackPosition(RoleController iSelf, RoleController iTarget, float iMinDis, float iMaxDis, bool bInRange)
	{
		Vector3 dir = iSelf.position - iTarget.position;
		dir.y = 0f;
		float dist = dir.magnitude;
		dir = dist > 0.01f ? dir / dist : -iTarget.transform.forward;

		float want = dist;
		if (dist > iMaxDis)
		{
			want = Mathf.Max(iMaxDis - 0.5f, iMinDis);
		}
		else if (dist < iMinDis)
		{
			want = Mathf.Min(iMinDis + 0.5f, iMaxDis);
		}

		Vector3 first = iTarget.position + dir * want;
		for (int step = 0; step <= 12; step++)
		{
			// 0, +30, -30, +60, -60 ... 180 degrees.
			float angle = ((step + 1) / 2) * 30f * (step % 2 == 1 ? 1f : -1f);
			Vector3 pos = iTarget.position + Quaternion.Euler(0f, angle, 0f) * dir * want;
			if (IsPosValidRelative(iSelf, pos, iTarget))
			{
				return Singleton<Stage>.Inst.GetPosOfOnesCanStand(iSelf.position, iSelf.radius, pos, true);
			}
		}
		return bInRange ? iSelf.position : Singleton<Stage>.Inst.GetPosOfOnesCanStand(iSelf.position, iSelf.radius, first, true);
	}
}
