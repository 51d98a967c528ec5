// Stand-in for NGUI's UIButton: on the OnClick event (UICamera.Notify(go, "OnClick", null)) an
// enabled button calls its onClick list with UIButton.current set; the target sprite follows the state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string m_NormalSprite;
	[SerializeField] string m_HoverSprite;
	[SerializeField] string m_PressedSprite;
	[SerializeField] string m_DisabledSprite;
	bool m_IsEnabled = true;

	// Off when the button or its collider is disabled.
	public override bool isEnabled
	{
		get
		{
			if (!enabled || !m_IsEnabled)
				return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			m_IsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
				col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get
		{
			Init();
			return m_NormalSprite;
		}
		set
		{
			m_NormalSprite = value;
			if (m_State == State.Normal)
				SetSprite(value);
		}
	}

	public string hoverSprite
	{
		get { return m_HoverSprite; }
		set
		{
			m_HoverSprite = value;
			if (m_State == State.Hover)
				SetSprite(value);
		}
	}

	public string pressedSprite
	{
		get { return m_PressedSprite; }
		set
		{
			m_PressedSprite = value;
			if (m_State == State.Pressed)
				SetSprite(value);
		}
	}

	public string disabledSprite
	{
		get { return m_DisabledSprite; }
		set
		{
			m_DisabledSprite = value;
			if (m_State == State.Disabled)
				SetSprite(value);
		}
	}

	// The sprite on the target, or null.
	UISprite targetSprite
	{
		get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>(); }
	}

	protected override void OnInit()
	{
		UISprite sprite = targetSprite;
		if (sprite != null && string.IsNullOrEmpty(m_NormalSprite))
			m_NormalSprite = sprite.spriteName;
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		switch (state)
		{
			case State.Hover: SetSprite(m_HoverSprite); break;
			case State.Pressed: SetSprite(m_PressedSprite); break;
			case State.Disabled: SetSprite(m_DisabledSprite); break;
			default: SetSprite(m_NormalSprite); break;
		}
	}

	void SetSprite(string sp)
	{
		UISprite sprite = targetSprite;
		if (sprite != null && !string.IsNullOrEmpty(sp))
			sprite.spriteName = sp;
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}

	// The game's own helpers on its buttons.
	public void SimulateOnClick()
	{
		OnClick();
	}

	public void SetButtonColor(Color normal, Color hoverColor, Color pressedColor, Color disabled)
	{
		hover = hoverColor;
		pressed = pressedColor;
		disabledColor = disabled;
		defaultColor = normal;
	}

	// Every state but pressed shows the same sprite.
	public void SetNonePressSprite_Same(string sp)
	{
		hoverSprite = sp;
		disabledSprite = sp;
		normalSprite = sp;
	}
}
