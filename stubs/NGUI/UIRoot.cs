// Stand-in for NGUI's UIRoot: the root of a UI tree; list holds the enabled roots.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualWidth = 1280;
	public int manualHeight = 720;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
