using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill object the server puts into the scene (a thrown or flying part of a skill). It shows
/// the skill's Object effects while it lives, moves where the server sends it and plays the
/// ObjectEnd effects when it goes.
/// </summary>
public class SkillController : MonoBehaviour
{
	public uint ownerId;

	public ushort skillId;

	private Vector3 m_MoveFrom;
	private Vector3 m_MoveTo;
	private float m_MoveStart;
	private float m_MoveTime;
	private bool m_Moving;

	private SkillEffect[] GetEffects()
	{
		SkillData skill;
		ActionData action;
		if (!Singleton<Data>.Inst.m_SkillData.TryGetValue(skillId, out skill) || !Singleton<Data>.Inst.m_ActionData.TryGetValue(skill.ActionDataID, out action))
		{
			return null;
		}
		return action.m_Effects;
	}

	public void Initialization()
	{
		m_Moving = false;
		SkillEffect[] effects = GetEffects();
		if (effects == null || !Singleton<Setting>.Inst.effectEnable)
		{
			return;
		}
		for (int i = 0; i < effects.Length; i++)
		{
			if (effects[i].timing == ESkillEffectTiming.Object && effects[i].particleId != 0)
			{
				Effect.Play(effects[i].particleId, true, 0, transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, ownerId);
			}
		}
	}

	/// <summary>
	/// Moves to iTarget in iMoveTime seconds, turned toward it.
	/// </summary>
	public void Move(float iMoveTime, uint iTargetId, Vector3 iTarget)
	{
		m_MoveFrom = transform.position;
		m_MoveTo = iTarget;
		m_MoveStart = Time.time;
		m_MoveTime = iMoveTime;
		m_Moving = true;
		Vector3 direction = iTarget - m_MoveFrom;
		direction.y = 0f;
		if (direction != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(direction);
		}
	}

	void Update()
	{
		if (!m_Moving)
		{
			return;
		}
		float t = m_MoveTime > 0f ? Mathf.Clamp01((Time.time - m_MoveStart) / m_MoveTime) : 1f;
		transform.position = Vector3.Lerp(m_MoveFrom, m_MoveTo, t);
		m_Moving = t < 1f;
	}

	public void Finalization()
	{
		AttachedEffects attached = GetComponent<AttachedEffects>();
		if (attached != null)
		{
			List<Effect.EffectData> playing = new List<Effect.EffectData>(attached.attaches);
			for (int i = 0; i < playing.Count; i++)
			{
				Effect.Stop(playing[i]);
			}
		}
		SkillEffect[] effects = GetEffects();
		if (effects != null && Singleton<Setting>.Inst.effectEnable)
		{
			for (int i = 0; i < effects.Length; i++)
			{
				if (effects[i].timing == ESkillEffectTiming.ObjectEnd && effects[i].particleId != 0)
				{
					Effect.Play(effects[i].particleId, false, 0, transform.position, transform.eulerAngles, 1f, 1f, 0f, 0f, null, ownerId);
				}
			}
		}
		Destroy(gameObject);
	}
}
