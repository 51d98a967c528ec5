// Stand-in for NGUI's TweenAlpha: fades the widget or panel on its object (or the first below it)
// from from to to.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect m_Rect;
	bool m_Cached;
	float m_Alpha = 1f;

	public float value
	{
		get
		{
			Cache();
			return m_Rect != null ? m_Rect.alpha : m_Alpha;
		}
		set
		{
			Cache();
			m_Alpha = value;
			if (m_Rect != null)
				m_Rect.alpha = value;
		}
	}

	void Cache()
	{
		if (m_Cached)
			return;
		m_Cached = true;
		m_Rect = GetComponent<UIRect>();
		if (m_Rect == null)
			m_Rect = GetComponentInChildren<UIRect>();
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public void SetEndToCurrentValue()
	{
		to = value;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
