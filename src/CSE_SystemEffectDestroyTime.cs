/*
 * Counts a timer down by each frame's delta. On the first update where it reaches zero or below,
 * it stops every registered particle and returns false, so the manager drops this effect after
 * that single pass.
 */
using System.Collections.Generic;

/// <summary>
/// Waits the given seconds, then destroys its objects each in its own way.
/// </summary>
public class CSE_SystemEffectDestroyTime : CSE_SystemEffect
{
	float m_Time;
	List<KeyValuePair<CSE_DestroyFunctionType, CSE_ParticleAdd>> m_DestroyObjects = new List<KeyValuePair<CSE_DestroyFunctionType, CSE_ParticleAdd>>();

	public CSE_SystemEffectDestroyTime(CSystemEffectManager manager, float time) : base(manager)
	{
		m_Time = time;
	}

	public void AddDestroyObject(CSE_DestroyFunctionType type, CSE_ParticleAdd target)
	{
		m_DestroyObjects.Add(new KeyValuePair<CSE_DestroyFunctionType, CSE_ParticleAdd>(type, target));
	}

	public override bool Update(float deltaTime)
	{
		m_Time -= deltaTime;
		// Zero counts as expired, so a time of 0 finishes on the very first update.
		if (m_Time > 0f)
			return true;

		foreach (KeyValuePair<CSE_DestroyFunctionType, CSE_ParticleAdd> destroy in m_DestroyObjects)
		{
			switch (destroy.Key)
			{
				case CSE_DestroyFunctionType.TargetParticle_NoEmit:
					destroy.Value.StopEmit();
					break;
			}
		}
		return false;
	}
}
