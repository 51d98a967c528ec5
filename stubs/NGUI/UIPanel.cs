// Stand-in for NGUI's UIPanel: keeps its alpha, depth, sorting order and clip region; nothing is
// drawn or clipped.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float m_Alpha = 1f;
	[SerializeField] int m_Depth;
	[SerializeField] int m_SortingOrder;
	[SerializeField] Vector2 m_ClipOffset;
	// Centre x, y and size z (width), w (height) of the clip region.
	[SerializeField] Vector4 m_ClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return m_Depth; }
		set { m_Depth = value; }
	}

	public int sortingOrder
	{
		get { return m_SortingOrder; }
		set { m_SortingOrder = value; }
	}

	public Vector2 clipOffset
	{
		get { return m_ClipOffset; }
		set { m_ClipOffset = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return m_ClipRange; }
		set { m_ClipRange = value; }
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	public Vector2 GetViewSize()
	{
		return new Vector2(m_ClipRange.z, m_ClipRange.w);
	}

	// x and y give the bottom-left corner of the clip region.
	public void SetRect(float x, float y, float width, float height)
	{
		m_ClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	public void Refresh()
	{
	}
}
