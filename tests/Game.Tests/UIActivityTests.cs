/*
 * Builds the activity list view from a JSON description written into the fixture's resource
 * folder. It puts made-up activities into the game data's activity table, calls LoadDataOpen for
 * one tab, and reads back the ids of the active rows. Each test opens a fresh list through
 * OpenList and adds every activity before calling LoadDataOpen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The activity list (UIActivity): the activities a tab shows.
public class UIActivityTests : ScreenFixture
{
	public UIActivityTests() : base(true)
	{
	}

	/// <summary>
	/// Each UIActivity field points at a child by its path from the root. Row's MActivityGUI fields
	/// point at its own L, T and S children, and m_SlideObj refers to Row itself.
	/// </summary>
	const string ActivityView = """
	{ "name": "UI_Activity",
	  "components": [ { "type": "UIActivity", "fields": {
	    "m_Mail": { "ref": "Mail" }, "m_SlideObj": { "ref": "Panel/Grid/Row" }, "m_SlidePanel": { "ref": "Panel" },
	    "m_InstantiateParent": { "ref": "Panel/Grid" }, "m_G01Instruction": { "ref": "Mail" },
	    "m_ActivityInstruction": { "ref": "Mail" }, "m_InstructionPanel": { "ref": "Panel" }, "m_ActivityRewardItem": [],
	    "m_Contents": { "ref": "Mail" }, "m_EndObj": { "ref": "Mail" }, "m_ActivityName": { "ref": "Mail" },
	    "m_FriendRankMask": { "ref": "Mail" } } } ],
	  "children": [
	    { "name": "Mail", "components": [ { "type": "UILabel" } ] },
	    { "name": "Panel", "components": [ { "type": "UIPanel" }, { "type": "UIScrollView" } ],
	      "children": [ { "name": "Grid", "components": [ { "type": "UIGrid", "fields": { "arrangement": "Vertical", "cellHeight": 100 } } ],
	        "children": [ { "name": "Row",
	          "components": [ { "type": "MActivityGUI", "fields": {
	            "m_RewardItem": [], "m_ActivityName": { "ref": "Panel/Grid/Row/L" }, "m_ActivePicBG": { "ref": "Panel/Grid/Row/T" },
	            "m_ActivityInfo": { "ref": "Panel/Grid/Row/L" }, "m_Time": { "ref": "Panel/Grid/Row/L" },
	            "m_NeedItemPic": { "ref": "Panel/Grid/Row/S" }, "m_NeedItemCount": { "ref": "Panel/Grid/Row/L" },
	            "m_LimitLevel": { "ref": "Panel/Grid/Row/L" }, "m_RedDot": { "ref": "Panel/Grid/Row/S" },
	            "m_Tip": { "ref": "Panel/Grid/Row/S" }, "m_FriendRank": { "ref": "Panel/Grid/Row/S" },
	            "m_TitleBox": { "ref": "Panel/Grid/Row/S" }, "m_BtnPractice": { "ref": "Panel/Grid/Row/S" } } } ],
	          "children": [
	            { "name": "L", "components": [ { "type": "UILabel" } ] },
	            { "name": "T", "components": [ { "type": "UITexture" } ] },
	            { "name": "S", "components": [ { "type": "UISprite" }, { "type": "UIButton" } ] } ] } ] } ] } ] }
	""";

	UIActivity OpenList()
	{
		// The file name matches the name that Resources.Load asks for on the next line, so the
		// view must be written first.
		File.WriteAllText(Path.Combine(m_Root, "UI_Activity.json"), ActivityView);
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI_Activity"))).GetComponent<UIActivity>();
	}

	// The ids of the activities shown, in the list's order.
	static byte[] Listed(UIActivity iUI)
	{
		// Keeps only the active rows and orders them by m_GetDataIndex, so the result is the
		// list's display order given as activity ids.
		return iUI.m_InstantiateParent.GetComponentsInChildren<MActivityGUI>()
			.Where(row => row.gameObject.activeSelf).OrderBy(row => row.m_GetDataIndex).Select(row => row.m_GetActivityIndex).ToArray();
	}

	/// <summary>
	/// The activity replaces any entry with the same id in m_DactivityData. Its need and its four
	/// reward and parameter slots are left empty.
	/// </summary>
	private static ActivityData Activity(byte iId, EActivityTag iKind, ushort iStartDays = 0, ushort iDurationDays = 0)
	{
		ActivityData data = new ActivityData();
		data.Id = iId;
		data.available = 1;
		data.activityKind = iKind;
		data.startDays = iStartDays;
		data.durationDays = iDurationDays;
		data.weekFlag.flag = 0x7F;
		data.ActivityNeed = new RewardData(EReward.Item, 0, 0);
		data.rewards = new RewardData[4];
		data.parameter = new ushort[4];
		Singleton<Data>.Inst.m_DactivityData[iId] = data;
		return data;
	}

	[Fact]
	public void ActivityList_ShowsTheActivitiesOfItsTabOpenOnTheServersDay()
	{
		UIActivity ui = OpenList();
		// May 6 is the server's day 1, so May 8 is day 3. Activity 2 (days 1 to 7) covers it and
		// activity 3 (from day 10) does not. Activity 4 belongs to the PVP tab, not the Normal
		// one.
		Singleton<Role>.Inst.serverStartTime = new DateTime(2024, 5, 6, 0, 0, 0);
		// serverDateTime, 2024-05-08, is then the server's third day.
		Activity(1, EActivityTag.Normal);
		Activity(2, EActivityTag.Normal, 1, 7);    // the first week of the server
		Activity(3, EActivityTag.Normal, 10, 3);   // not yet
		Activity(4, EActivityTag.PVP);

		ui.LoadDataOpen((byte)EActivityTag.Normal);

		// Sorted by id because this test checks which activities show, not their order.
		Assert.Equal(new byte[] { 1, 2 }, Listed(ui).OrderBy(id => id).ToArray());
	}

	[Fact]
	public void ActivityList_ShowsAnActivityOnlyInsideItsDateWindow()
	{
		UIActivity ui = OpenList();
		// serverDateTime is 2024-05-08; a zero year, month or day is any.
		ActivityData twoMonths = Activity(1, EActivityTag.Normal);  // 2024-05-05 to 2024-06-03
		// The year is given in two digits. May 8 lies inside the window for activities 1 and 2,
		// but before June for activity 3, so activity 3 is left out.
		twoMonths.startYear = 24; twoMonths.startMonth = 5; twoMonths.startDay = 5;
		twoMonths.endYear = 24; twoMonths.endMonth = 6; twoMonths.endDay = 3;
		ActivityData anyYear = Activity(2, EActivityTag.Normal);    // 2024-05-01 to 30 June of any year
		anyYear.startYear = 24; anyYear.startMonth = 5; anyYear.startDay = 1;
		anyYear.endMonth = 6; anyYear.endDay = 30;
		ActivityData summer = Activity(3, EActivityTag.Normal);     // June and July of any year
		summer.startMonth = 6;
		summer.endMonth = 7;

		ui.LoadDataOpen((byte)EActivityTag.Normal);

		Assert.Equal(new byte[] { 1, 2 }, Listed(ui).OrderBy(id => id).ToArray());
	}

	[Fact]
	public void ActivityList_ListsByStartTime_ThenByLevel()
	{
		UIActivity ui = OpenList();
		// At level 50 the role meets every activity's required level, so all five are listed.
		Singleton<Role>.Inst.roleData.level = 50;
		// Four all-day activities from level 40 down to 10, and one from 20:00 at level 5.
		for (byte id = 1; id <= 4; id++)
			Activity(id, EActivityTag.Normal).requireLv = (ushort)(50 - 10 * id);
		ActivityData evening = Activity(5, EActivityTag.Normal);
		evening.requireLv = 5;
		evening.startHour = 20;

		ui.LoadDataOpen((byte)EActivityTag.Normal);

		// The four all-day activities come first, in rising required level (4 at 10, 3 at 20, 2 at
		// 30, 1 at 40). Activity 5, which starts at 20:00, comes last even though its level 5 is
		// the lowest.
		Assert.Equal(new byte[] { 4, 3, 2, 1, 5 }, Listed(ui));
	}
}
