// Stand-in for NGUI's UIScrollView: the panel on its object is scrolled by moving the object and
// shifting the clip offset by as much the other way (SpringPanel does that). No drag is read, so
// isDragging stays false and the drag notifications fire only when called.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;

	bool m_HasStart;
	Vector3 m_StartPosition;
	Vector2 m_StartClipOffset;

	public bool isDragging
	{
		get { return false; }
	}

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (m_HasStart)
			return;
		m_HasStart = true;
		m_StartPosition = transform.localPosition;
		UIPanel p = panel;
		m_StartClipOffset = p != null ? p.clipOffset : Vector2.zero;
	}

	// Back to where the content started: the top or the left end.
	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;
		transform.localPosition = m_StartPosition;
		UIPanel p = panel;
		if (p != null)
			p.clipOffset = m_StartClipOffset;
	}
}
