/*
 * Runs a stage's helper choice through the game harness. The role enters the lobby with a friend
 * and a guild member set up as helpers and opens stage 1's info. It then picks the guild member in
 * UIF_TEAM and checks the info's label and the selected helper's name.
 */
using System;
using Xunit;

// A stage's helper: the stage info's helper frame opens UIF_TEAM on the list the stand-in sends as
// the role enters the game (15/50: its friends, then its guild's members); the chosen one helps.
public class UIF_TEAMTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// Another role leading with one hero.
	static RoleState Helper(string name, ushort heroId)
	{
		// The new role is set to level 12 and gets one hero, copied from a throwaway RoleState
		// that ThreeHeroes fills; heroId picks that hero by its 1-based position.
		RoleState role = Login.NewRole(name, name, 1);
		role.Data.level = 12;
		RoleState heroes = new RoleState();
		UITeamTests.ThreeHeroes(heroes);
		role.Heroes.Add(heroes.Heroes[heroId - 1]);
		return role;
	}

	[Fact]
	public void AFriendAndAGuildMemberAreOffered_AndTheChosenOneHelpsInTheStage()
	{
		m_Game.EnterLobby("helped", "secret1", role =>
		{
			UITeamTests.ThreeHeroes(role);
			role.FriendSlots.Add(Helper("Buddy", 2).Id);
			GuildState guild = new GuildState { Id = 7, Name = "Hall" };
			// The helped role is a member too, so the guild is its own; the list still shows
			// Sister, not the role itself, in the second row.
			guild.Members.Add(new GuildMember { RoleId = role.Id });
			guild.Members.Add(new GuildMember { RoleId = Helper("Sister", 3).Id });
			m_Game.Server.State.Guilds.Add(guild);
			role.Data.m_GuildId = 7;
		});
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		UITeamTests.Click(m_Game, "UIPuzzle/Contents/ScrollView/Anchor/1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIStageInfo>()));
		Assert.Equal(Text.Get(419042), m_Game.Label("UIStageInfo/Normal/Team/Label_HelpName"));

		UITeamTests.Click(m_Game, "UIStageInfo/Normal/Team/Friend/Friend");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIF_TEAM>()));
		Assert.Equal("Buddy", m_Game.Label("UIF_TEAM/Panel/Row/Label_Name"));
		Assert.Equal(string.Format(Text.Get(2118), 2), m_Game.Label("UIF_TEAM/Panel/Row/Label_HelpTimes"));
		Assert.Equal("Sister", m_Game.Label("UIF_TEAM/Panel/Row#2/Label_Name"));
		// Unlike the friend's row, the guild member's row hides its help-times label.
		Assert.False(m_Game.Visible("UIF_TEAM/Panel/Row#2/Label_HelpTimes"));

		m_Game.Click("UIF_TEAM/Panel/Row#2");
		m_Game.Click("UIF_TEAM/Btn_OK");
		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UIF_TEAM>()));
		Assert.Equal(Text.Get(419043), m_Game.Label("UIStageInfo/Normal/Team/Label_HelpName"));
		Assert.Equal("Sister", Singleton<F_TEAMData>.Inst.m_SelectPlayerName);
	}
}
