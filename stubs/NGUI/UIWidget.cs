// Stand-in for NGUI's UIWidget: keeps its colour, depth, size and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color m_Color = Color.white;
	[SerializeField] protected Pivot m_Pivot = Pivot.Center;
	[SerializeField] protected int m_Width = 100;
	[SerializeField] protected int m_Height = 100;
	[SerializeField] protected int m_Depth;

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public override float alpha
	{
		get { return m_Color.a; }
		set { m_Color.a = value; }
	}

	public Pivot pivot
	{
		get { return m_Pivot; }
		set { m_Pivot = value; }
	}

	public int depth
	{
		get { return m_Depth; }
		set { m_Depth = value; }
	}

	public int width
	{
		get { return m_Width; }
		set { m_Width = value; }
	}

	public int height
	{
		get { return m_Height; }
		set { m_Height = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(m_Width, m_Height); }
	}

	// 0..1 from the left and from the bottom.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)m_Pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		m_Width = w;
		m_Height = h;
	}

	// x and y give the bottom-left corner in the parent's space.
	public void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		Vector3 pos = cachedTransform.localPosition;
		pos.x = x + width * po.x;
		pos.y = y + height * po.y;
		m_Width = Mathf.RoundToInt(width);
		m_Height = Mathf.RoundToInt(height);
		cachedTransform.localPosition = pos;
	}

	// Fits the BoxCollider of the object, if any, to the widget's size.
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
			box.size = new Vector3(m_Width, m_Height, box.size.z);
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), pos.z);
	}
}
