/*
 * Tests for the surprise welfare screen. The money tree resends its shake with the stage taken
 * from the server's last 22/21 reply. Each pay list resizes only its own scroll view from the
 * matching list of mall events.
 */
using UnityEngine;
using Xunit;

// The surprise welfare screen (UIWelfare_Surprise): the money tree and the pay lists.
public class UIWelfare_SurpriseTests : ScreenFixture
{
	[Fact]
	public void MoneyTree_AfterAStageMismatch_ShakesAgainWithTheServersStage()
	{
		UIWelfare_Surprise ui = new GameObject("UIWelfare_Surprise").AddComponent<UIWelfare_Surprise>();
		Screens()[typeof(UIWelfare_Surprise).ToString()] = ui;
		ui.m_MoneyTreeObj = new GameObject("MoneyTree");
		MMoneyTree tree = ui.m_MoneyTreeObj.AddComponent<MMoneyTree>();
		Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen = true;

		tree.OnClick_Shake();
		// With no reply yet, the first shake sends 22/21 with stage 0.
		Assert.Equal(new byte[] { 22, 21, 0 }, new[] { LastSent().mainKind, LastSent().subKind, LastSent().packet.Get<byte>() });

		// The server is at stage 3.
		new ProtocolController()[22, 21](P((byte)2, (byte)3));
		// After the 22/21 handler reads a reply whose second byte is 3, the next shake carries 3
		// instead of 0.
		tree.OnClick_Shake();
		Assert.Equal(new byte[] { 22, 21, 3 }, new[] { LastSent().mainKind, LastSent().subKind, LastSent().packet.Get<byte>() });
	}

	private static UIScrollViewEx ScrollList(string iName, int iCount)
	{
		GameObject scroll = new GameObject(iName);
		// The panel is 300 high and rows sit 100 apart vertically. One template row under the
		// scroll object is enough to build the list.
		scroll.AddComponent<UIPanel>().SetRect(0f, -300f, 300f, 300f);
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		UIScrollViewEx list = scroll.AddComponent<UIScrollViewEx>();
		GameObject row = new GameObject("Row");
		row.transform.parent = scroll.transform;
		// The row callback does nothing, since only the list's data count is checked.
		list.Init(1, 7, new Vector2(0f, 100f), Vector3.zero, iCount, row.transform, (data, obj) => { });
		return list;
	}

	[Fact]
	public void WelfareSurprise_EachListResizesItsOwnScrollView()
	{
		UIWelfare_Surprise ui = new GameObject("UIWelfare_Surprise").AddComponent<UIWelfare_Surprise>();
		ui.m_TotalScrollView = ScrollList("Total", 2);
		ui.m_DailyScrollView = ScrollList("Daily", 2);
		foreach (string banner in new[] { "m_BanDailyTitle1", "m_BanDailyTitle2", "m_BanDailyTitle3", "m_BanDailyTime" })
			Set(ui, banner, Widget<UILabel>(banner).gameObject);
		for (int i = 0; i < 5; i++)
			Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Add(new MallEventData());
		for (int i = 0; i < 4; i++)
			Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Add(new MallEventData());

		// The total pay tab, built once before, is brought up to date.
		Set(ui, "m_IsTotalInit", true);
		ui.m_CurrentType = EMallEventType.TotalPay;
		Call(ui, "InitTotalScrollView");
		// Only the total list takes the 5 events; the daily list keeps the 2 it was built with.
		Assert.Equal(new[] { 5, 2 }, new[] { ui.m_TotalScrollView.m_Max_Data_Count, ui.m_DailyScrollView.m_Max_Data_Count });

		// The daily refresh on the daily pay tab.
		ui.m_CurrentType = EMallEventType.DailyPay;
		Call(ui, "ReSetCurrentPage");
		// The daily refresh brings the daily list to its 4 events and leaves the total list at 5.
		Assert.Equal(new[] { 5, 4 }, new[] { ui.m_TotalScrollView.m_Max_Data_Count, ui.m_DailyScrollView.m_Max_Data_Count });
	}
}
