using UnityEngine;

namespace ProfilerUtils
{
	/// <summary>
	/// Frames per second, counted over each half second of real time.
	/// </summary>
	public class FPSCounter : MonoBehaviour
	{
		private const float UPDATE_INTERVAL = 0.5f;

		private int m_Frames = 0;
		private float m_StartTime = 0f;
		private int m_FPS = 0;

		public int FPS
		{
			get { return m_FPS; }
		}

		void Start()
		{
			m_StartTime = Time.realtimeSinceStartup;
		}

		void Update()
		{
			m_Frames++;
			float elapsed = Time.realtimeSinceStartup - m_StartTime;
			if (elapsed >= UPDATE_INTERVAL)
			{
				m_FPS = Mathf.RoundToInt(m_Frames / elapsed);
				m_Frames = 0;
				m_StartTime = Time.realtimeSinceStartup;
			}
		}
	}
}
