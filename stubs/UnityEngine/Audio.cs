// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. Nothing is heard; a
// playing source keeps its own clock (unscaled, as audio is) and stops at the end of its clip.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; read from a WAV header when the clip ships as one, else 0.
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartedAt;
		float m_Time;

		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;

		float Position
		{
			get { return m_Playing ? Time.realtimeSinceStartup - m_StartedAt : m_Time; }
		}

		public float time
		{
			get
			{
				float t = Position;
				if (loop && (object)clip != null && clip.length > 0f)
					t %= clip.length;
				return t;
			}
			set
			{
				m_Time = value;
				m_StartedAt = Time.realtimeSinceStartup - value;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || Position < clip.length); }
		}

		public void Play()
		{
			if (!m_Playing)
				m_StartedAt = Time.realtimeSinceStartup - m_Time;
			m_Playing = true;
			m_Paused = false;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
		}

		// Keeps the position, so UnPause goes on from there; UnPause does nothing unless paused.
		public void Pause()
		{
			if (!m_Playing)
				return;
			m_Time = Position;
			m_Playing = false;
			m_Paused = true;
		}

		public void UnPause()
		{
			if (m_Paused)
				Play();
		}
	}
}
