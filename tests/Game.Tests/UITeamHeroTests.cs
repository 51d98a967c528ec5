using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The hero pills (UITeamHero): the bag's pills counted per type, uses merged and sent on close.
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

	// Two stacks of one pill beside one of each other pill: more stacks than there are pill types.
	[Fact]
	public void TeamHero_TwoStacksOfOnePill_ShowAsOneEntryWithBothCounts()
	{
		UITeamHero ui = new GameObject("UITeamHero").AddComponent<UITeamHero>();
		Set(ui, "m_ExpPill", Consts.Permanent_ExpPill_Item_Array);
		foreach (ushort id in new ushort[] { 33003, 33004, 33003, 33005, 33006 })
			Singleton<Bag>.Inst.bags.Add(new MyBagItem { item = new ItemSaveData(id, 50) });

		Assert.True(ui.m_IsHaveExpPill);
		ItemSaveData[] pills = (ItemSaveData[])typeof(UITeamHero).GetField("m_ExpPillItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
		Assert.Equal(new ushort[] { 33003, 33004, 33005, 33006 }, Array.ConvertAll(pills, p => p.itemId));
		Assert.Equal(new ushort[] { 100, 50, 50, 50 }, Array.ConvertAll(pills, p => p.stackCount));
	}
}
