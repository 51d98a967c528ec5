// Stands in for uSequencer (WellFired): a sequence plays the events under it along its timeline
// on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
	public class USSequencer : MonoBehaviour
	{
		public float Duration;

		private float m_RunningTime;
		private bool m_Playing;
		private readonly HashSet<USEventBase> m_Fired = new HashSet<USEventBase>();
		private readonly HashSet<USEventBase> m_Ended = new HashSet<USEventBase>();

		public float RunningTime
		{
			get { return m_RunningTime; }
		}

		public bool IsPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			if (m_Playing)
			{
				return;
			}
			m_Playing = true;
			foreach (USEventBase _Event in m_Fired)
			{
				if (!m_Ended.Contains(_Event))
				{
					_Event.ResumeEvent();
				}
			}
		}

		public void Pause()
		{
			if (!m_Playing)
			{
				return;
			}
			m_Playing = false;
			foreach (USEventBase _Event in m_Fired)
			{
				if (!m_Ended.Contains(_Event))
				{
					_Event.PauseEvent();
				}
			}
		}

		/// <summary>
		/// Stops the fired events and rewinds to the start.
		/// </summary>
		public void Stop()
		{
			m_Playing = false;
			m_RunningTime = 0f;
			foreach (USEventBase _Event in new List<USEventBase>(m_Fired))
			{
				if (_Event != null)
				{
					_Event.StopEvent();
				}
			}
			m_Fired.Clear();
			m_Ended.Clear();
		}

		void Update()
		{
			if (!m_Playing)
			{
				return;
			}
			m_RunningTime = Mathf.Min(m_RunningTime + Time.deltaTime, Duration);

			foreach (USEventBase _Event in GetComponentsInChildren<USEventBase>())
			{
				if (!m_Playing)
				{
					return;
				}
				if (m_RunningTime < _Event.FireTime || m_Ended.Contains(_Event))
				{
					continue;
				}
				if (m_Fired.Add(_Event))
				{
					_Event.FireEvent();
				}
				if (_Event.Duration < 0f)
				{
					m_Ended.Add(_Event);
				}
				else if (m_RunningTime < _Event.FireTime + _Event.Duration)
				{
					_Event.ProcessEvent(m_RunningTime - _Event.FireTime);
				}
				else
				{
					m_Ended.Add(_Event);
					_Event.EndEvent();
				}
			}

			if (m_Playing && m_RunningTime >= Duration)
			{
				m_Playing = false;
			}
		}
	}
}
