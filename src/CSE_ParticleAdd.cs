using UnityEngine;

/// <summary>
/// Shows the particle prefab at a Resources path; done once its object is gone.
/// </summary>
public class CSE_ParticleAdd : CSE_SystemEffect
{
	string m_Path;
	GameObject m_Particle;

	public CSE_ParticleAdd(CSystemEffectManager manager, string path) : base(manager)
	{
		m_Path = path;
	}

	/// <summary>
	/// A missing prefab is logged and shows nothing.
	/// </summary>
	public override void Start()
	{
		GameObject prefab = Resources.Load<GameObject>(m_Path);
		if (prefab == null)
		{
			Debug.LogError("CSE_ParticleAdd: no prefab at " + m_Path);
			return;
		}
		m_Particle = (GameObject)Object.Instantiate(prefab);
	}

	public override bool Update(float deltaTime)
	{
		return m_Particle != null;
	}

	/// <summary>
	/// Stops the particles emitting and removes the object once the last emitted ones have lived
	/// out their lifetime.
	/// </summary>
	public void StopEmit()
	{
		if (m_Particle == null)
			return;
		float lifetime = 0f;
		foreach (ParticleSystem particle in m_Particle.GetComponentsInChildren<ParticleSystem>())
		{
			particle.Stop();
			lifetime = Mathf.Max(lifetime, particle.startLifetime);
		}
		Object.Destroy(m_Particle, lifetime);
	}
}
