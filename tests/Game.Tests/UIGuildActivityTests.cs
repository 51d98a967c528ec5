using System;
using System.Linq;
using Xunit;

// Guild activity (UIGuildActivity, from the guild's Party tab) against the server's stand-in: a
// donation (5/90, 21/57) raises the guild's reputation so that its boss upgrades it (21/13); a
// member's support (21/72) mails the asked token to the asker (21/70) and pays the giver.
public class UIGuildActivityTests : IDisposable
{
	const string Activity = "UIGuildActivity/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	GuildState Guild(RoleState boss, params RoleState[] members)
	{
		GuildState g = new GuildState { Id = 5, Index = 5, Name = "Tigers", Created = DateTime.Now };
		g.Members.Add(new GuildMember { RoleId = boss.Id, Post = EGuildCareer.Boss });
		boss.Data.m_GuildId = g.Id;
		for (int i = 0; i < members.Length; i++)
		{
			g.Members.Add(new GuildMember { RoleId = members[i].Id, Index = (byte)(i + 1) });
			members[i].Data.m_GuildId = g.Id;
		}
		m_Game.Server.State.Guilds.Add(g);
		return g;
	}

	// The guild's Party tab lists the guild activities (UIActivity); a row's Start opens one.
	void Open(EActivityType kind)
	{
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIFunctionColumns/Horizontal/Btn_1/2")));
		m_Game.Click("UIFunctionColumns/Horizontal/Btn_1/2");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/TabMenu/Btn_Party")));
		m_Game.Click("UISociety/TabMenu/Btn_Party");
		MActivityGUI row = null;
		Assert.True(m_Game.RunUntil(() => (row = m_Game.Ui.GetComponentsInChildren<MActivityGUI>(false).FirstOrDefault(r => r.m_GetActivityIndex == (byte)kind)) != null));
		m_Game.Click(row.transform.Find("Btn_Start"));
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIGuildActivity>()));
	}

	[Fact]
	public void ADonation_RaisesTheGuildsReputation_SoItsBossUpgradesIt()
	{
		GuildState g = null;
		RoleState me = m_Game.EnterLobby("donor", "secret1", r =>
		{
			r.Data.level = 20;
			r.Data.money = 5000;
			g = Guild(r);
			g.Reputation = 50;
		});
		Open(EActivityType.GiveOtherMoney);
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Activity + "GiveOtherMoney/HeroParent/2")));
		m_Game.Click(Activity + "GiveOtherMoney/HeroParent/2");
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Activity + "GiveOtherMoney/Label_DonateCount") == "Donations today: 1/1"));
		Assert.Equal(2000u, me.Data.money);
		Assert.Equal(120u, me.Data.m_GuildReputation);
		Assert.Equal(170u, g.Reputation);
		m_Game.Click(Activity + "GiveOtherMoney/HeroParent/3");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(512028))));

		m_Game.Click(Activity + "Btn_Close");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/TabMenu/Btn_Info")));
		m_Game.Click("UISociety/TabMenu/Btn_Info");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UISociety/GuildInfo/Info/Lab_Rep") == "170"));
		m_Game.Click("UISociety/GuildInfo/Info/Btn_Plus");
		m_Game.Click("UISociety/GuildInfo/Frame/Upgrade/Btn_OK");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UISociety/GuildInfo/Info/Lab_Lv") == "2"));
		Assert.Equal(2, g.Level);
	}

	[Fact]
	public void ASupport_MailsTheAskedTokenToItsAsker_AndPaysTheGiver()
	{
		const ushort Token = 42002;
		RoleState asker = null;
		GuildState g = null;
		RoleState me = m_Game.EnterLobby("giver", "secret1", r =>
		{
			r.Data.level = 20;
			r.Bag.Add(new BagItem { Item = new ItemSaveData(Token, 1) });
			asker = Login.NewRole("asker", "asker", 1);
			g = Guild(asker, r);
			g.Supports.Add(new SupportRequest { RoleId = asker.Id, Brand = Token, End = DateTime.Now.AddHours(1) });
		});
		Open(EActivityType.SupHero);
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Activity + "SupHero/List/0/Lab_Name") == "asker"));
		m_Game.Click(Activity + "SupHero/List/0/Btn_Give");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Activity + "SupHero/List/0/Lab_Sup") == "Given 1/2"));
		Assert.Empty(me.Bag);
		Assert.Equal(Token, asker.Mails.Single().RewardDataAry[0].itemId);
		Assert.Equal(20u, me.Data.m_GuildMoney);
		Assert.Equal("Supports today: 1/24", m_Game.Label(Activity + "SupHero/Lab_SupCount"));

		m_Game.Click(Activity + "SupHero/List/0/Btn_Give");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(515021))));
	}
}
