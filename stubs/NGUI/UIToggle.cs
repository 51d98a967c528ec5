// Stand-in for NGUI's UIToggle: a check box or, with a group, a radio button; a click flips it and
// a change calls onChange with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	// Toggles of one group other than 0 are exclusive: turning one on turns the others off.
	public int group;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool m_Value;

	public bool value
	{
		get { return m_Value; }
		set { Set(value); }
	}

	void Awake()
	{
		list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	void OnClick()
	{
		if (enabled && (!m_Value || group == 0 || optionCanBeNone))
			value = !m_Value;
	}

	void Set(bool state)
	{
		if (m_Value == state)
			return;
		if (state && group != 0)
		{
			foreach (UIToggle tog in list.ToArray())
				if (tog != this && tog.group == group)
					tog.Set(false);
		}
		m_Value = state;
		UIToggle before = current;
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
