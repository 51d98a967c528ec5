using UnityEngine;

/// <summary>
/// Tells whether a sphere in the world can be seen by the scene camera. Without a camera
/// everything counts as visible.
/// </summary>
public class VisibleChecker
{
	private Camera m_Camera;

	public void Reset(Camera iCamera)
	{
		m_Camera = iCamera;
	}

	public bool IsVisible(Vector3 iCenter, float iRadius)
	{
		if (m_Camera == null)
		{
			return true;
		}
		// In camera space z looks forward; the sphere is tested against the frustum's sides
		// widened by the radius.
		Vector3 p = m_Camera.transform.InverseTransformPoint(iCenter);
		if (p.z + iRadius < m_Camera.nearClipPlane || p.z - iRadius > m_Camera.farClipPlane)
		{
			return false;
		}
		float halfHeight = Mathf.Tan(m_Camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float halfWidth = halfHeight * m_Camera.aspect;
		if (Mathf.Abs(p.x) > p.z * halfWidth + iRadius * Mathf.Sqrt(1f + halfWidth * halfWidth))
		{
			return false;
		}
		return Mathf.Abs(p.y) <= p.z * halfHeight + iRadius * Mathf.Sqrt(1f + halfHeight * halfHeight);
	}
}
