using UnityEngine;

/// <summary>
/// 冷却: runs from its creation until completeTime. completeTime may be moved by the owner, for
/// example when a pause ends or a cooldown is cleared.
/// </summary>
public class CastDelay
{
	private float m_StartTime;

	public float completeTime;

	public CastDelay(float iDurationSecs)
	{
		m_StartTime = Time.time;
		completeTime = m_StartTime + iDurationSecs;
	}

	public bool complete
	{
		get { return Time.time >= completeTime; }
	}

	/// <summary>
	/// 0 when just started, 1 when done.
	/// </summary>
	public float completeRate
	{
		get
		{
			float total = completeTime - m_StartTime;
			if (total <= 0f || complete)
			{
				return 1f;
			}
			return Mathf.Clamp01((Time.time - m_StartTime) / total);
		}
	}
}
