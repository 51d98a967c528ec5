using UnityEngine;

/// <summary>
/// Moves its object once along a path and then removes itself: it waits iDelay, travels for
/// iDuration, waits iEndDelay and calls back with the given parameters. Positions are local.
/// </summary>
public class MPathMove : MonoBehaviour
{
	public enum EMoveType
	{
		Line,
		BezierCurve,
	}

	public delegate void EndCallback(object[] iParms);

	private EMoveType m_Type;
	private Bezier m_Path = new Bezier();
	private float m_StartTime;
	private float m_Duration;
	private float m_EndTime;
	private object[] m_Parms;
	private EndCallback m_Callback;
	private bool m_Playing;

	public void Play(EMoveType iType, Vector3 iFrom, Vector3 iTo, Vector3 iControl, float iDelay, float iDuration, float iEndDelay, object[] iParms, EndCallback iCallback)
	{
		m_Type = iType;
		m_Path.startNode = iFrom;
		m_Path.endNode = iTo;
		m_Path.middleNode = iControl;
		m_StartTime = Time.time + iDelay;
		m_Duration = iDuration;
		m_EndTime = m_StartTime + iDuration + iEndDelay;
		m_Parms = iParms;
		m_Callback = iCallback;
		m_Playing = true;
	}

	void Update()
	{
		if (!m_Playing || Time.time < m_StartTime)
		{
			return;
		}
		float t = m_Duration > 0f ? Mathf.Clamp01((Time.time - m_StartTime) / m_Duration) : 1f;
		transform.localPosition = m_Type == EMoveType.BezierCurve ? m_Path.PointOnBezier(t) : Vector3.Lerp(m_Path.startNode, m_Path.endNode, t);
		if (Time.time < m_EndTime)
		{
			return;
		}
		m_Playing = false;
		if (m_Callback != null)
		{
			m_Callback(m_Parms);
		}
		Destroy(this);
	}
}
