// Stand-in for NGUI's UIProgressBar: keeps its value (0..1) and calls onChange when it changes; a
// filled foreground sprite shows the value as its fill amount.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget m_Foreground;
	[SerializeField] protected float m_Value = 1f;

	public UIWidget foregroundWidget
	{
		get { return m_Foreground; }
		set { m_Foreground = value; }
	}

	public float value
	{
		get { return m_Value; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (m_Value == val)
				return;
			m_Value = val;
			ForceUpdate();
			UIProgressBar before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}

	public void ForceUpdate()
	{
		UIBasicSprite sprite = m_Foreground as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			sprite.fillAmount = m_Value;
	}
}
