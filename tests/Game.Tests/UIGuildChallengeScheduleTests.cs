using System;
using System.Linq;
using Xunit;

// The guild challenge's special period from the guild's War tab (UIGuildChallengeMain kind 2) and
// its schedule (UIGuildChallengeSchedule, 200/120): the group's eight places with one's guild, and
// closing the main screen goes back to the guild's War page.
public class UIGuildChallengeScheduleTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheSchedule_ShowsOnesGuildInItsGroup_AndTheMainScreenClosesToTheWarPage()
	{
		m_Game.EnterLobby("planner", "secret1", r =>
		{
			r.Data.level = 25;
			r.Data.m_GuildId = 5;
			GuildState g = new GuildState { Id = 5, Index = 5, Name = "Tigers", Created = DateTime.Now };
			g.Members.Add(new GuildMember { RoleId = r.Id, Post = EGuildCareer.Boss });
			m_Game.Server.State.Guilds.Add(g);
		});
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIFunctionColumns/Horizontal/Btn_1/2")));
		m_Game.Click("UIFunctionColumns/Horizontal/Btn_1/2");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/TabMenu/Btn_War")));
		m_Game.Click("UISociety/TabMenu/Btn_War");
		MActivityGUI row = null;
		Assert.True(m_Game.RunUntil(() => (row = m_Game.Ui.GetComponentsInChildren<MActivityGUI>(false)
			.FirstOrDefault(a => a.m_GetActivityIndex == (byte)EActivityType.GuildChallengePro)) != null));
		m_Game.Click(row.transform.Find("Btn_Start"));
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIGuildChallengeMain/Btn_Schedule")));
		m_Game.Click("UIGuildChallengeMain/Btn_Schedule");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIGuildChallengeSchedule/Frames/Frame(Clone)/Label") == "Tigers"));

		m_Game.Click("UIGuildChallengeSchedule/Btn_Previous");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIGuildChallengeMain/Btn_Close")));
		m_Game.Click("UIGuildChallengeMain/Btn_Close");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UISociety>() && Society.Inst.m_OpenType == EGuildChildUIType.War));
	}
}
