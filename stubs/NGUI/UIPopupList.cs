// Stand-in for NGUI's UIPopupList: its items with their data and the selected one; selecting calls
// onChange with UIPopupList.current set. Nothing pops up.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void DeleteCallback(string value);

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// The font of the item labels.
	public Object ambigiousFont;
	// Called with the item that the player deletes from the list.
	public DeleteCallback onDelete;

	[SerializeField] string m_Selected;
	object m_Data;

	public string value
	{
		get { return m_Selected; }
		set
		{
			if (m_Selected == value)
				return;
			m_Selected = value;
			int index = value == null ? -1 : items.IndexOf(value);
			m_Data = index >= 0 && index < itemData.Count ? itemData[index] : null;
			UIPopupList before = current;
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

	public object data
	{
		get { return m_Data; }
	}

	// An emptied list has nothing selected: choosing an item again calls onChange.
	public void Clear()
	{
		items.Clear();
		itemData.Clear();
		m_Selected = null;
		m_Data = null;
	}

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}
}
