// Stand-in for NGUI's UIInput: keeps the typed value and shows it on its label; a change of value
// calls onChange and Submit calls onSubmit, each with UIInput.current set. No keyboard is read.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public static UIInput current;

	public UILabel label;
	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string m_Value = "";

	public string value
	{
		get { return m_Value; }
		set
		{
			if (value == null)
				value = "";
			if (m_Value == value)
				return;
			m_Value = value;
			if (label != null)
				label.text = value;
			Fire(onChange);
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	public void Submit()
	{
		Fire(onSubmit);
	}

	void Fire(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = before;
		}
	}
}
