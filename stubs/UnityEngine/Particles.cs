// Stand-in for the Unity engine (UnityEngine): ParticleSystem and the legacy ParticleEmitter,
// ParticleAnimator and Particle. Nothing is emitted; a playing system keeps its own clock and
// stops after its duration unless it loops.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool m_Playing;
		float m_StartedAt;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float playbackSpeed = 1f;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;

		public bool isPlaying
		{
			get { return m_Playing && (loop || (Time.time - m_StartedAt) * playbackSpeed < startDelay + duration); }
		}

		public bool isStopped
		{
			get { return !isPlaying; }
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (!ps.isPlaying)
					ps.m_StartedAt = Time.time;
				ps.m_Playing = true;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.m_Playing = false;
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		// Moves the clock on by t seconds (from the start when restart is set).
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (restart || !ps.m_Playing)
					ps.m_StartedAt = Time.time;
				ps.m_StartedAt -= t / (ps.playbackSpeed == 0f ? 1f : ps.playbackSpeed);
				ps.m_Playing = true;
			}
		}
	}

	public struct Particle
	{
		public Vector3 position;
		public float rotation;
		public float size;
	}

	public class ParticleEmitter : Component
	{
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float minEnergy = 5f;
		public float maxEnergy = 5f;
		public float maxSize = 1f;
		public Particle[] particles = new Particle[0];
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow;
	}
}
