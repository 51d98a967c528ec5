// Stand-in for NGUI's TypewriterEffect: after ResetToBeginning, the UILabel on its object shows
// the text it holds at the next frame charsPerSecond characters a second (colour tags [..] whole),
// then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel m_Label;
	string m_FullText = "";
	int m_Offset;
	float m_Delta;
	bool m_Reset = true;
	bool m_Active;

	public bool isActive
	{
		get { return m_Active; }
	}

	public void ResetToBeginning()
	{
		Finish();
		m_Reset = true;
		m_Active = true;
	}

	// Shows the whole text at once.
	public void Finish()
	{
		if (!m_Active)
			return;
		TakeText();
		m_Active = false;
		m_Offset = m_FullText.Length;
		m_Label.text = m_FullText;
		EventDelegate.Execute(onFinished);
	}

	void OnEnable()
	{
		m_Reset = true;
		m_Active = true;
	}

	void TakeText()
	{
		if (!m_Reset)
			return;
		m_Reset = false;
		if (m_Label == null)
			m_Label = GetComponent<UILabel>();
		m_FullText = m_Label.text;
		m_Offset = 0;
		m_Delta = 0f;
	}

	void Update()
	{
		if (!m_Active)
			return;
		TakeText();
		m_Delta += Time.deltaTime * charsPerSecond;
		while (m_Delta >= 1f && m_Offset < m_FullText.Length)
		{
			m_Delta -= 1f;
			m_Offset = NextOffset(m_FullText, m_Offset);
		}
		m_Label.text = m_FullText.Substring(0, m_Offset);
		if (m_Offset >= m_FullText.Length)
		{
			m_Active = false;
			EventDelegate.Execute(onFinished);
		}
	}

	// One character further, taking a [..] colour tag with the character after it.
	static int NextOffset(string text, int offset)
	{
		while (offset < text.Length && text[offset] == '[')
		{
			int end = text.IndexOf(']', offset);
			if (end < 0)
				break;
			offset = end + 1;
		}
		return offset < text.Length ? offset + 1 : offset;
	}
}
