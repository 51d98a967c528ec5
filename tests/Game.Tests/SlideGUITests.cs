/*
 * Tests SlideGUI's pooled rows in a vertical list spaced 100 apart. Moving the panel moves a row
 * that has scrolled past to below the last row, and moving it back restores that row. A second
 * test makes 260 shifts over 300 data rows to check that the shift count and row positions keep
 * growing past 255.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The recycled row list (SlideGUI).
public class SlideGUITests : ScreenFixture
{
	[Fact]
	public void SlideGUI_ScrollingMovesThePassedRowBelowTheLastAndBack()
	{
		GameObject content = new GameObject("Content");
		GameObject panel = new GameObject("Panel");
		panel.AddComponent<UIPanel>();
		GameObject sample = new GameObject("Row");
		sample.transform.parent = content.transform;
		SlideGUI slide = new SlideGUI(null, sample);
		slide.SetSlideXY(UIGrid.Arrangement.Vertical, 0, 100);

		// Three pooled rows for ten data rows; row i sits at -100*i, so the third row is at -200.
		slide.InPutObjData(panel.transform, 1, 3, 10);
		List<GameObject> rows = slide.m_SendObjData();
		Assert.Equal(3, rows.Count);
		Assert.Equal(-200f, rows[2].transform.localPosition.y);

		panel.transform.localPosition = new Vector3(0, 200, 0);   // scrolled past the reload row and one more
		slide.ReData();
		Assert.Equal(1, slide.m_SendChangeTimes());
		Assert.Equal(4, slide.m_SendIndex());                    // the fourth data row goes into the moved row
		// Row 0 moved from its first slot to below row 2: -200 - 100 = -300.
		Assert.Equal(-300f, rows[0].transform.localPosition.y);

		panel.transform.localPosition = Vector3.zero;
		slide.ReData();
		Assert.Equal(0, slide.m_SendChangeTimes());
		Assert.Equal(1, slide.m_SendIndex());
		Assert.Equal(0f, rows[0].transform.localPosition.y);

		// Fewer data rows than the pool: only those rows show.
		slide.InPutObjData(panel.transform, 1, 3, 2);
		Assert.Equal(new[] { true, true, false }, rows.Select(row => row.activeSelf).ToArray());
	}

	[Fact]
	public void SlideGUI_AListLongerThan255RowShifts_KeepsMovingThePassedRowBelowTheLast()
	{
		GameObject content = new GameObject("Content");
		GameObject panel = new GameObject("Panel");
		panel.AddComponent<UIPanel>();
		GameObject sample = new GameObject("Row");
		sample.transform.parent = content.transform;
		SlideGUI slide = new SlideGUI(null, sample);
		slide.SetSlideXY(UIGrid.Arrangement.Vertical, 0, 100);
		slide.InPutObjData(panel.transform, 1, 3, 300);
		List<GameObject> rows = slide.m_SendObjData();

		for (int shift = 1; shift <= 260; shift++)
		{
			// Shift n puts the panel at 100*(n+1), one row further each time; the first test
			// needed 200 for its first shift.
			panel.transform.localPosition = new Vector3(0, 100 * (shift + 1), 0);
			slide.ReData();
		}

		// The count passes 255, the largest value a byte holds.
		Assert.Equal(260, slide.m_SendChangeTimes());
		Assert.Equal(-26200f, rows[259 % 3].transform.localPosition.y);   // the 260th shift's row, in slot 262
	}
}
