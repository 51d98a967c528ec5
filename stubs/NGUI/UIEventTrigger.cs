// Stand-in for NGUI's UIEventTrigger: EventDelegate lists called by the events that UICamera sends
// to its object; triggerInfo is any value the screen keeps on the trigger.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public object triggerInfo;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		Fire(pressed ? onPress : onRelease);
	}

	void OnClick()
	{
		Fire(onClick);
	}

	void OnDrag(Vector2 delta)
	{
		Fire(onDrag);
	}

	void Fire(List<EventDelegate> list)
	{
		if (current != null)
			return;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}
}
