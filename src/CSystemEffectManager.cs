using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs system effects: each starts when added and is updated every frame until it is done.
/// </summary>
public class CSystemEffectManager : MonoBehaviour
{
	static CSystemEffectManager s_Inst;

	List<CSE_SystemEffect> m_Effects = new List<CSE_SystemEffect>();

	public static CSystemEffectManager GetInst()
	{
		if (s_Inst == null)
			s_Inst = new GameObject("CSystemEffectManager").AddComponent<CSystemEffectManager>();
		return s_Inst;
	}

	public CSE_SystemEffect AddSystemEffect(CSE_SystemEffect effect)
	{
		m_Effects.Add(effect);
		effect.Start();
		return effect;
	}

	void Update()
	{
		// Effects added while updating wait for the next frame.
		for (int i = m_Effects.Count - 1; i >= 0; i--)
		{
			if (!m_Effects[i].Update(Time.deltaTime))
				m_Effects.RemoveAt(i);
		}
	}
}
