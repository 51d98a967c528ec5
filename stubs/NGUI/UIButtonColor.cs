// Stand-in for NGUI's UIButtonColor: the colour of its target widget follows the button state
// (normal, hover, pressed, disabled); it changes at once, without a colour tween.
using UnityEngine;

/// <summary>
/// Only OnPress is handled, and a release of an enabled button always goes to Normal; NGUI's class
/// also handles hover and returns a hovered release to Hover. Only UIWidget targets are coloured.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.gray;
	public Color disabledColor = Color.gray;
	public float duration = 0.2f;

	[SerializeField] Color m_DefaultColor;
	bool m_DefaultSet;
	protected State m_State = State.Normal;
	protected bool m_InitDone;
	protected UIWidget m_Widget;

	public State state
	{
		get { return m_State; }
		set { SetState(value, false); }
	}

	public Color defaultColor
	{
		get
		{
			Init();
			return m_DefaultColor;
		}
		set
		{
			Init();
			m_DefaultColor = value;
			m_DefaultSet = true;
			if (m_State == State.Normal)
				ApplyColor();
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void Awake()
	{
		Init();
	}

	protected void Init()
	{
		if (m_InitDone)
			return;
		m_InitDone = true;
		if (tweenTarget == null)
			tweenTarget = gameObject;
		m_Widget = tweenTarget.GetComponent<UIWidget>();
		if (!m_DefaultSet)
		{
			m_DefaultColor = m_Widget != null ? m_Widget.color : Color.white;
			m_DefaultSet = true;
		}
		OnInit();
	}

	protected virtual void OnInit()
	{
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
			SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	public virtual void SetState(State state, bool instant)
	{
		Init();
		m_State = state;
		ApplyColor();
	}

	void ApplyColor()
	{
		if (m_Widget == null)
			return;
		switch (m_State)
		{
			case State.Hover: m_Widget.color = hover; break;
			case State.Pressed: m_Widget.color = pressed; break;
			case State.Disabled: m_Widget.color = disabledColor; break;
			default: m_Widget.color = m_DefaultColor; break;
		}
	}
}
