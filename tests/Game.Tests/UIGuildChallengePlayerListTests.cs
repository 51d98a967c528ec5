using System;
using System.Linq;
using Xunit;

// The guild challenge's player list (UIGuildChallengePlayerList), from the guild's War tab and the
// challenge's main screen, against the server's stand-in (200/102): the guild's members as fighters
// with their power; a member's frame offers a resurrection, which needs chances.
public class UIGuildChallengePlayerListTests : IDisposable
{
	const string Panel = "UIGuildChallengePlayerList/MainList/Panel/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheList_ShowsTheGuildsFighters_AndAFrameWantsResurrectionChances()
	{
		m_Game.EnterLobby("fighter", "secret1", r =>
		{
			RoleState mate = Login.NewRole("mate", "mate", 1);
			GuildState g = new GuildState { Id = 5, Index = 5, Name = "Tigers", Created = DateTime.Now };
			foreach (RoleState member in new[] { r, mate })
			{
				member.Data.level = 20;
				member.Data.m_GuildId = g.Id;
				member.Heroes.Add(new HeroState { Data = new WarriorSaveData { npcId = 1, level = 20, star = 2, Fighting = 900u } });
				g.Members.Add(new GuildMember { RoleId = member.Id, Index = (byte)g.Members.Count, Post = member == r ? EGuildCareer.Boss : EGuildCareer.Normal });
			}
			m_Game.Server.State.Guilds.Add(g);
		});
		OpenChallenge(m_Game, EActivityType.GuildChallenge, "UIGuildChallengeMain/Btn_PlayerList");

		Assert.True(m_Game.RunUntil(() => m_Game.Label(Panel + "Player(Clone)#2/Lab_Name") == "mate"));
		Assert.Equal("fighter", m_Game.Label(Panel + "Player(Clone)/Lab_Name"));
		// The role's power as the stand-in worked it out on entering (the mate's stays the 900 kept).
		uint power = Warrior.Inst.GetWarriorByID(1).Fighting;
		Assert.Equal(power + "/" + power, m_Game.Label(Panel + "Player(Clone)/Lab_Combat"));
		m_Game.Click(Panel + "Player(Clone)#2");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(518077))));
	}

	// The guild's War tab (function column 2), the challenge's row of that kind, then a button of
	// the challenge's main screen.
	public static void OpenChallenge(GameHarness game, EActivityType kind, string button)
	{
		Assert.True(game.RunUntil(() => game.Visible("UIFunctionColumns/Horizontal/Btn_1/2")));
		game.Click("UIFunctionColumns/Horizontal/Btn_1/2");
		Assert.True(game.RunUntil(() => game.Visible("UISociety/TabMenu/Btn_War")));
		game.Click("UISociety/TabMenu/Btn_War");
		MActivityGUI row = null;
		Assert.True(game.RunUntil(() => (row = game.Ui.GetComponentsInChildren<MActivityGUI>(false)
			.FirstOrDefault(a => a.m_GetActivityIndex == (byte)kind)) != null));
		game.Click(row.transform.Find("Btn_Start"));
		Assert.True(game.RunUntil(() => game.Visible(button)));
		game.Click(button);
	}
}
