/*
 * Virtualizes a scrolled grid. Initialize clones a fixed m_LineCount by m_ItemsPerLine block of
 * items once. Update maps the panel's clip offset to the first visible data line; when that line
 * changes, UpdateTo reuses the same objects for the lines from there. OnItemUpdate receives each
 * data index and position and decides whether that item shows.
 */
using UnityEngine;

/// <summary>
/// 只建立看得到的幾行格子的捲動列表: 捲動時把格子移到新的位置, 由 OnItemUpdate 填入那個位置的資料.
/// </summary>
public class UIScrollController : MonoBehaviour
{
	public delegate void InitializeEndHandler(GameObject[,] iItems);
	/// <summary>回傳 false 表示該位置沒有資料, 格子就不顯示.</summary>
	public delegate bool ItemUpdateHandler(int iDataIndex, int iLineIndex, int iItemIndex, Vector3 iItemPosition);

	public InitializeEndHandler OnInitializeEnd;
	public ItemUpdateHandler OnItemUpdate;

	public GameObject m_ItemSample;
	public UIPanel m_Panel;				// 捲動的面板
	public int m_LineCount = 6;			// 建立的行數(比看得到的多一行)
	public int m_ItemsPerLine = 2;
	public Vector2 m_CellSize = new Vector2(200f, 80f);

	private GameObject[,] m_Items;
	private int m_FirstLine = -1;

	public void Initialize()
	{
		m_Items = new GameObject[m_LineCount, m_ItemsPerLine];
		for (int line = 0; line < m_LineCount; line++)
		{
			for (int item = 0; item < m_ItemsPerLine; item++)
			{
				m_Items[line, item] = NGUITools.AddChild(gameObject, m_ItemSample);
			}
		}
		m_ItemSample.SetActive(false);
		if (OnInitializeEnd != null)
		{
			OnInitializeEnd(m_Items);
		}
	}

	/// <summary>從第 iFirstLine 行的資料開始重填格子; iOffsetY 是整個列表往下的位移.</summary>
	public void UpdateTo(int iFirstLine, float iOffsetY)
	{
		m_FirstLine = iFirstLine;
		for (int line = 0; line < m_LineCount; line++)
		{
			for (int item = 0; item < m_ItemsPerLine; item++)
			{
				int dataLine = iFirstLine + line;
				Vector3 position = new Vector3(item * m_CellSize.x, -dataLine * m_CellSize.y - iOffsetY, 0f);
				bool hasData = OnItemUpdate != null && OnItemUpdate(dataLine * m_ItemsPerLine + item, line, item, position);
				m_Items[line, item].transform.localPosition = position;
				m_Items[line, item].SetActive(hasData);
			}
		}
	}

	void Update()
	{
		if (m_Items == null)
		{
			return;
		}
		int firstLine = Mathf.Max(0, Mathf.FloorToInt(-m_Panel.clipOffset.y / m_CellSize.y));
		if (firstLine != m_FirstLine)
		{
			UpdateTo(firstLine, 0f);
		}
	}
}
