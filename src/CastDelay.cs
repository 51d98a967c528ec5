using UnityEngine;

/// <summary>
/// 冷却: a cooldown of the given duration that ends at completeTime. completeTime may be moved by
/// the owner, for example when a pause ends or a cooldown is cleared.
/// </summary>
public class CastDelay
{
	private float m_Duration;

	public float completeTime;

	public CastDelay(float iDurationSecs)
	{
		m_Duration = iDurationSecs;
		completeTime = Time.time + iDurationSecs;
	}

	public bool complete
	{
		get { return Time.time >= completeTime; }
	}

	/// <summary>
	/// 0 with the whole duration left, 1 when done.
	/// </summary>
	public float completeRate
	{
		get
		{
			if (m_Duration <= 0f || complete)
			{
				return 1f;
			}
			return Mathf.Clamp01(1f - (completeTime - Time.time) / m_Duration);
		}
	}
}
