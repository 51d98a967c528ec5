/*
 * Builds the titles popup with six title rows and a hand-made achievement table, then checks which
 * rows ShowTitle leaves active for two activities in turn. Titles 1 to 8 are WineFraction with
 * completion marks 1 to 8, and titles 101 and 102 are ClothesFraction. Flags 1 and 2 mark the
 * first two titles as earned. m_Type and CheckTitle are static, so each activity sets both before
 * ShowTitle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The titles popup (UIStar_Activities): the opened activity's titles.
public class UIStar_ActivitiesTests : ScreenFixture
{
	[Fact]
	public void StarActivities_ShowsOnlyTheTitlesOfTheOpenedActivity()
	{
		UIStar_Activities ui = new GameObject("UIStar_Activities").AddComponent<UIStar_Activities>();
		MTitleManager[] rows = new MTitleManager[6];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new GameObject("Title" + (i + 1)).AddComponent<MTitleManager>();
			rows[i].m_LebelTitle = rows[i].gameObject.AddComponent<UILabel>();
			rows[i].m_LabelCondition = Widget<UILabel>("Condition");
			rows[i].m_TitleBG = rows[i].gameObject.AddComponent<UISprite>();
			rows[i].m_ItemFrame = Widget<UIItemFrame>("Item");
			rows[i].m_Cube = Widget<MSteel>("Cube");
		}
		Set(ui, "m_TitelManager", rows);
		Singleton<Data>.Inst.achievementData2 = new Dictionary<ushort, AchievementData2>();
		for (ushort id = 1; id <= 8; id++)
			Singleton<Data>.Inst.achievementData2[id] = new AchievementData2 { Id = id, Condition = EAchievementkind.WineFraction, ConditionParamete = new uint[4], CompleteMark = id };
		for (ushort id = 101; id <= 102; id++)
			Singleton<Data>.Inst.achievementData2[id] = new AchievementData2 { Id = id, Condition = EAchievementkind.ClothesFraction, ConditionParamete = new uint[4], CompleteMark = id };
		// A fresh 32-byte flag array drops any flags left by earlier tests before 1 and 2 are set.
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray = new byte[32];
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray.SetFlag(1, true);
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray.SetFlag(2, true);

		// Two of eight titles earned: the last earned one and the five after it.
		UIStar_Activities.m_Type = EActivityType.PinJiu;
		UIStar_Activities.CheckTitle(EActivityType.PinJiu);
		ui.ShowTitle();
		Assert.All(rows, row => Assert.True(row.gameObject.activeSelf));

		// Two titles, none earned: the four rows left over from the first activity are hidden.
		UIStar_Activities.m_Type = EActivityType.ClickAddOne;
		UIStar_Activities.CheckTitle(EActivityType.ClickAddOne);
		ui.ShowTitle();
		// Rows beyond the activity's own titles are hidden even though they were shown by the
		// first pass.
		Assert.Equal(new[] { true, true, false, false, false, false }, Array.ConvertAll(rows, row => row.gameObject.activeSelf));
	}
}
