using System;
using Xunit;

// The rookie guide (RookieGuideMgr, UIRookieGuide) and the rookie missions (RookieMissionMgr,
// UIRookieMission) against the server's stand-in: a lesson's pointer and text, its flag (3/10, back
// on block 51), the missions it opens and their rewards (12/3).
public class RookieGuideTests : IDisposable
{
	const string Guide = "UIRookieGuide/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	void LevelUp(RoleState role, ushort level)
	{
		lock (m_Game.Server.Sync)
		{
			role.Data.level = level;
			m_Game.Server.Online(role.Id).Send(3, 0, (ushort)4, level);
		}
	}

	bool Says(string path, uint text)
	{
		return m_Game.RunUntil(() => m_Game.Visible(Guide + path) && m_Game.Label(Guide + path) == Text.Get(text), 300);
	}

	[Fact]
	public void Level11_OpensTheMissions_TheScrollsLessonsEndOnTheirFlag_AndTheRewardIsClaimed()
	{
		RoleState role = m_Game.EnterLobby("rookie", "secret1", r => r.Data.level = 10);
		LevelUp(role, 11);
		Assert.True(Says("LGirlDialog/Content/Label", 2400101));
		m_Game.Click(Guide + "Trigger");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIRookieMission/Mission/Lab_Title") == Text.Get(2400111), 300));
		Assert.Equal(Text.Get(9333), m_Game.Label("UIRookieMission/Mission/Btn_GO/Label"));

		m_Game.Click("UIRookieMission/Mission/Btn_GO");
		Assert.True(Says("MGirlDialog/Content/Label", 2400103));
		m_Game.Click(Guide + "Trigger");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMysteryScroll>(), 300));
		Assert.True(Says("ArrowDialogs/Dialog_1/Content/Label", 2400104));
		m_Game.Click(Guide + "Trigger");
		Assert.True(Says("ArrowDialogs/Dialog_1/Content/Label", 2400105));
		m_Game.Click(Guide + "Trigger");
		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UIRookieGuide>() && Role.Inst.GetRDBFlag(1301), 300));
		lock (m_Game.Server.Sync)
			Assert.Equal(1u, role.Flags[1301]);

		// The next rise asks again: the scroll's mission waits for its reward.
		m_Game.Click("UIMysteryScroll/Btn_Back");
		LevelUp(role, 12);
		Assert.True(Says("LGirlDialog/Content/Label", 2400101));
		m_Game.Click(Guide + "Trigger");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIRookieMission/Mission/Btn_GO/Label") == Text.Get(9334), 300));
		m_Game.Click("UIRookieMission/Mission/Btn_GO");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIObtain>(), 300));
		lock (m_Game.Server.Sync)
			Assert.Equal(2, role.Bag.Find(b => b.Item.itemId == 31001).Item.stackCount);
	}

	[Fact]
	public void AMissionEndedWithoutItsReward_IsAnsweredOn12_2_InTheFormItsHandlerReads()
	{
		RoleState role = m_Game.EnterLobby("skipper", "secret1");
		Singleton<RookieMissionMgr>.Inst.SendMissionFlagToServer(61);
		Assert.True(m_Game.RunUntil(() => Role.Inst.GetRDBFlag(1302) && !UIs.Visible<UIWaiting>(), 300));
		Assert.Equal(EScene.Lobby, Main.state);
		lock (m_Game.Server.Sync)
			Assert.Equal(1u, role.Flags[1302]);
	}

	// The first stage leaves the guide in its last lesson; the role's flags as it enters the game end
	// it, so the lobby's first lesson can start.
	[Fact]
	public void AfterTheFirstStage_TheMysteryScrollsLessonStarts()
	{
		m_Game.LogIn("newcomer", "secret1");
		Assert.True(Says("LGirlDialog/Content/Label", 300201));
		m_Game.Click(Guide + "Trigger");
		Assert.True(Says("LGirlDialog/Content/Label", 300202));
		m_Game.Click(Guide + "Trigger");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UICreateRole/Bottom/Basic/Btn_Create"), 20000));
		m_Game.Run(30);
		m_Game.Type("UICreateRole/Bottom/Basic/Inp_Name", "Newcomer");
		m_Game.Click("UICreateRole/Bottom/Basic/Btn_Create");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIFunctionColumns>() && !Singleton<RookieGuideMgr>.Inst.IsInLesson));

		m_Game.Click("UIFunctionColumns/Horizontal/Btn_4/5");
		Assert.True(Says("ArrowDialogs/Dialog_1/Content/Label", 2400104));
	}

	// The first lesson waits its delay once the guide's models are made; a tap in that wait doesn't
	// answer the lesson before it shows.
	[Fact]
	public void ATapBeforeTheFirstLessonShows_LeavesItToBeRead()
	{
		m_Game.LogIn("hasty", "secret1");
		Assert.True(m_Game.RunUntil(() => m_Game.Find(Guide + "LGirlDialog/Model") != null
			&& m_Game.Find(Guide + "LGirlDialog/Model").GetComponent<ModelController>().Animator != null
			&& m_Game.Find(Guide + "MGirlDialog/Model").GetComponent<ModelController>().Animator != null));
		m_Game.Run(3);
		Assert.False(m_Game.Visible(Guide + "LGirlDialog/Content/Label"));
		m_Game.Click(Guide + "Trigger");
		Assert.True(Says("LGirlDialog/Content/Label", 300201));
		m_Game.Run(60);
		Assert.Equal(Text.Get(300201), m_Game.Label(Guide + "LGirlDialog/Content/Label"));
	}
}
