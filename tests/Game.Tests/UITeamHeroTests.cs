using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The hero pills (UITeamHero): uses merged and sent on close.
public class UITeamHeroTests : ScreenFixture
{
	[Fact]
	public void TeamHero_PillUsesAreMergedPerItemAndHero_AndSentOnClose()
	{
		UITeamHero ui = new GameObject("UITeamHero").AddComponent<UITeamHero>();
		Set(ui, "m_IsExp", true);
		Set(ui, "m_ItemArray", new GameObject[0]);
		Singleton<Data>.Inst.lvData = new Dictionary<ushort, LVData>();
		for (ushort lv = 1; lv <= 60; lv++)
			Singleton<Data>.Inst.lvData[lv] = new LVData();   // the level cap is the row count

		ui.SavePillList(33004, 1, 6);
		ui.SavePillList(33003, 2, 5);
		ui.SavePillList(33003, 3, 5);
		ui.ClickClose();

		// Two entries were sent, the merged one last.
		Command sent = LastSent();
		Assert.Equal(new byte[] { 5, 102 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((ushort)33003, sent.packet.Get<ushort>());
		Assert.Equal((ushort)5, sent.packet.Get<ushort>());
		Assert.Equal((ushort)5, sent.packet.Get<ushort>());
	}
}
