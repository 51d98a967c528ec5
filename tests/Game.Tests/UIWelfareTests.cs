/*
 * Checks UIWelfare's sort on bare row objects. It also checks the Welfare singleton's day list and
 * red dot, built from a mall event table in which a daily pay row shares day 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Welfare (UIWelfare): the rows' order and the day lists.
public class UIWelfareTests : ScreenFixture
{
	[Fact]
	public void Welfare_ClaimedRowsGoLast_OthersKeepTheirRowOrder()
	{
		UIWelfare ui = new GameObject("UIWelfare").AddComponent<UIWelfare>();
		List<GameObject> rows = new List<GameObject>();
		// Keys 3, 0, 5 and 1 give Btn_4, Btn_1, Btn_6 and Btn_2. Keys 0 and 5 are claimed, so
		// unclaimed Btn_2 and Btn_4 lead and claimed Btn_1 and Btn_6 follow.
		foreach (int k in new[] { 3, 0, 5, 1 })
		{
			UIWelfare_Data data = new GameObject("Btn_" + (k + 1)).AddComponent<UIWelfare_Data>();
			data.Init(k);
			data.m_IsGetFlag = (byte)(k == 0 || k == 5 ? 1 : 0);
			rows.Add(data.gameObject);
		}

		rows.Sort(ui.Sort_Receive);

		Assert.Equal(new[] { "Btn_2", "Btn_4", "Btn_1", "Btn_6" }, rows.ConvertAll(row => row.name));
	}

	[Fact]
	public void Welfare_DayListAndRedDot_TakeOnlyWelfareRows()
	{
		// A daily pay row (main kind 2) shares day 1 with the welfare rows and is met, unclaimed.
		Singleton<Data>.Inst.malleventData = new Dictionary<ushort, MallEventData>
		{
			{ 1, new MallEventData { Id = 1, Open = true, MainKind = 6, TargetKind = 2, TargetNum = 30, Days = 1, TagID = 10 } },
			{ 2, new MallEventData { Id = 2, Open = true, MainKind = 2, TargetKind = 0, Days = 1, TagID = 11 } },
			{ 3, new MallEventData { Id = 3, Open = true, MainKind = 6, TargetKind = 0, Days = 2, TagID = 12 } },
		};
		Welfare welfare = Singleton<Welfare>.Inst;
		welfare.m_NowDays = 1;

		// The table is read before the day list is built. Only id 1 should remain: id 2 has main
		// kind 2 and id 3 falls on day 2.
		welfare.ReadMallEventData();
		welfare.GetWelfareData(1);

		Assert.Equal(new ushort[] { 1 }, welfare.m_WelfareList.ConvertAll(row => row.Id));
		Assert.False(welfare.IsSetRedDot(1));
	}
}
