using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Welfare (UIWelfare): the rows' order.
public class UIWelfareTests : ScreenFixture
{
	[Fact]
	public void Welfare_ClaimedRowsGoLast_OthersKeepTheirRowOrder()
	{
		UIWelfare ui = new GameObject("UIWelfare").AddComponent<UIWelfare>();
		List<GameObject> rows = new List<GameObject>();
		foreach (int k in new[] { 3, 0, 5, 1 })
		{
			UIWelfare_Data data = new GameObject("Btn_" + (k + 1)).AddComponent<UIWelfare_Data>();
			data.Init(k);
			data.m_IsGetFlag = (byte)(k == 0 || k == 5 ? 1 : 0);
			rows.Add(data.gameObject);
		}

		rows.Sort(ui.Sort_Receive);

		// Each group is ordered by row index, not list order: unclaimed 1 and 3 first, then
		// claimed 0 and 5.
		Assert.Equal(new[] { "Btn_2", "Btn_4", "Btn_1", "Btn_6" }, rows.ConvertAll(row => row.name));
	}
}
