// Stand-in for NGUI's TweenColor: changes the colour of the widget on its object from from to to.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget m_Widget;
	bool m_Cached;
	Color m_Color = Color.white;

	public Color value
	{
		get
		{
			Cache();
			return m_Widget != null ? m_Widget.color : m_Color;
		}
		set
		{
			Cache();
			m_Color = value;
			if (m_Widget != null)
				m_Widget.color = value;
		}
	}

	void Cache()
	{
		if (m_Cached)
			return;
		m_Cached = true;
		// NGUI's TweenColor also tries a renderer, light or child widget; this stub takes only a
		// UIWidget on this object.
		m_Widget = GetComponent<UIWidget>();
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
