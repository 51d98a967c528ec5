// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, in rows
// (Horizontal) or columns (Vertical) of maxPerLine, from the pivot. It does so on Start and on the
// next frame after it is enabled again, then disables itself.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;

	public bool repositionNow
	{
		set
		{
			if (value)
				enabled = true;
		}
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				list.Add(child);
		}
		if (sorting == Sorting.Alphabetic)
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal)
			list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical)
			list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f)
					pos.x = Mathf.RoundToInt(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0f)
					pos.y = Mathf.RoundToInt(pos.y / cellHeight) * cellHeight;
			}
			else if (arrangement == Arrangement.Horizontal)
				pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
			else
				pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			t.localPosition = pos;

			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft || arrangement == Arrangement.CellSnap)
			return;

		// Moves the whole block so that the pivot point of its extent sits at the grid's origin.
		int p = (int)pivot;
		float px = (p % 3) * 0.5f;
		float py = 1f - (p / 3) * 0.5f;
		float fx, fy;
		if (arrangement == Arrangement.Horizontal)
		{
			fx = Mathf.Lerp(0f, maxX * cellWidth, px);
			fy = Mathf.Lerp(-maxY * cellHeight, 0f, py);
		}
		else
		{
			fx = Mathf.Lerp(0f, maxY * cellWidth, px);
			fy = Mathf.Lerp(-maxX * cellHeight, 0f, py);
		}
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}
}
