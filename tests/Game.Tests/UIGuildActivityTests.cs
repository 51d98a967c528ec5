/*
 * Tests guild activities two ways. End-to-end tests put a guild into the harness's server state,
 * log a role into the lobby and click through the guild's Party tab. Unit tests fill the Data
 * singleton's reward rows and call the salary, gathering and help models directly. Each end-to-end
 * test gets its own GameHarness, and Guild runs inside EnterLobby's setup callback, so the guild
 * and the members' guild ids are in the server state before the client enters. The unit tests call
 * RewardRows first, then overwrite the rows at the fixed indices the models read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Guild activity (UIGuildActivity, from the guild's Party tab) against the server's stand-in: a
// donation (5/90, 21/57) raises the guild's reputation so that its boss upgrades it (21/13); a
// member's support (21/72) mails the asked token to the asker (21/70) and pays the giver.
public class UIGuildActivityTests : IDisposable
{
	const string Activity = "UIGuildActivity/";
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh harness, which Dispose
	/// releases afterwards.
	/// </summary>
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	/// <summary>
	/// The boss keeps the default Index and the members get 1, 2, …; for example, Guild(asker, r)
	/// gives asker the Boss post at index 0 and r index 1. Setting each role's m_GuildId ties the
	/// role to guild 5 on the server's side.
	/// </summary>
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
		// Each click waits first, because a button exists only after frames have run; RunUntil
		// failing turns a missing screen into an assertion failure instead of a null click.
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIFunctionColumns/Horizontal/Btn_1/2")));
		m_Game.Click("UIFunctionColumns/Horizontal/Btn_1/2");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/TabMenu/Btn_Party")));
		m_Game.Click("UISociety/TabMenu/Btn_Party");
		MActivityGUI row = null;
		// The lambda assigns row as a side effect, so the matching component is usable after the
		// wait; GetComponentsInChildren(false) skips inactive rows.
		Assert.True(m_Game.RunUntil(() => (row = m_Game.Ui.GetComponentsInChildren<MActivityGUI>(false).FirstOrDefault(r => r.m_GetActivityIndex == (byte)kind)) != null));
		m_Game.Click(row.transform.Find("Btn_Start"));
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIGuildActivity>()));
	}

	[Fact]
	public void ADonation_RaisesTheGuildsReputation_SoItsBossUpgradesIt()
	{
		GuildState g = null;
		// Level 20, 5000 money and a guild reputation of 50 are the starting numbers the later
		// assertions are traced from.
		RoleState me = m_Game.EnterLobby("donor", "secret1", r =>
		{
			r.Data.level = 20;
			r.Data.money = 5000;
			g = Guild(r);
			g.Reputation = 50;
		});
		Open(EActivityType.GiveOtherMoney);
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Activity + "GiveOtherMoney/HeroParent/2")));
		// Donation option 2 asks for a confirmation, which the check box's Yes gives.
		m_Game.Click(Activity + "GiveOtherMoney/HeroParent/2");
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Activity + "GiveOtherMoney/Label_DonateCount") == "Donations today: 1/1"));
		// Traced: money drops from 5000 to 2000, so option 2 cost 3000. The role gains 120
		// reputation and the guild rises from 50 to 170, the same 120.
		Assert.Equal(2000u, me.Data.money);
		Assert.Equal(120u, me.Data.m_GuildReputation);
		Assert.Equal(170u, g.Reputation);
		// With the day's count at 1/1, clicking option 3 must bring up text 512028.
		m_Game.Click(Activity + "GiveOtherMoney/HeroParent/3");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(512028))));

		m_Game.Click(Activity + "Btn_Close");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/TabMenu/Btn_Info")));
		m_Game.Click("UISociety/TabMenu/Btn_Info");
		// The info tab must show the server's 170 before the boss's upgrade is tried; the level is
		// then checked both on the label and in the server state.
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
			// The giver holds exactly one token, so one give empties the bag; the asker, made with
			// Login.NewRole, becomes the guild's boss.
			r.Bag.Add(new BagItem { Item = new ItemSaveData(Token, 1) });
			asker = Login.NewRole("asker", "asker", 1);
			g = Guild(asker, r);
			// End lies an hour ahead, so the request is still open while the test runs.
			g.Supports.Add(new SupportRequest { RoleId = asker.Id, Brand = Token, End = DateTime.Now.AddHours(1) });
		});
		Open(EActivityType.SupHero);
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Activity + "SupHero/List/0/Lab_Name") == "asker"));
		m_Game.Click(Activity + "SupHero/List/0/Btn_Give");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Activity + "SupHero/List/0/Lab_Sup") == "Given 1/2"));
		Assert.Empty(me.Bag);
		// The asker gets one mail whose first reward is the token, and the giver is paid 20 guild
		// money.
		Assert.Equal(Token, asker.Mails.Single().RewardDataAry[0].itemId);
		Assert.Equal(20u, me.Data.m_GuildMoney);
		Assert.Equal("Supports today: 1/24", m_Game.Label(Activity + "SupHero/Lab_SupCount"));

		// A second give, with the bag now empty and the request at 1/2, must show text 515021.
		m_Game.Click(Activity + "SupHero/List/0/Btn_Give");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(515021))));
	}
}

// The guild activities' data without the game: the salary's and the gathering's red dots, the
// lucky bags and the help.
public class UIGuildActivityUnitTests : ScreenFixture
{
	/// <summary>
	/// Every row gets a two-element zero condition and a single zero reward, so a model reading any
	/// of the 41 rows finds no null arrays. The array is installed in the Data singleton and
	/// returned so the test can overwrite the rows it cares about.
	/// </summary>
	private static GuildActivityRewardData[] RewardRows()
	{
		GuildActivityRewardData[] rows = new GuildActivityRewardData[41];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i].condition = new uint[2];
			rows[i].rewardData = new RewardData[] { new RewardData(default(EReward), 0, 0) };
		}
		Singleton<Data>.Inst.guildActivityRewardData = rows;
		return rows;
	}

	[Fact]
	public void GuildSalary_RedDot_NeedsTheFirstSalaryBracket_AndGoesOffOnceClaimed()
	{
		GuildActivityRewardData[] rows = RewardRows();
		rows[0].condition = new uint[] { 1, 99 };		// the mentor activity's row
		rows[21].condition = new uint[] { 30, 39 };		// the lowest salary bracket
		Role role = Singleton<Role>.Inst;
		// Traced: level 20 gives no dot and level 30 gives one, matching row 21's 30–39 condition.
		// Dropping reputation to 199 at level 30 clears it again, so 199 is too little and 300
		// enough.
		role.roleData.m_GuildReputation = 300;
		role.roleData.level = 20;
		Salary salary = Singleton<Society>.Inst.m_Salary;

		Assert.Equal(0, salary.RedPointTip());
		role.roleData.level = 30;
		Assert.Equal(1, salary.RedPointTip());
		role.roleData.m_GuildReputation = 199;
		Assert.Equal(0, salary.RedPointTip());

		// GetSalary marks the claim with the flag that the salary button also reads.
		role.roleData.m_GuildReputation = 300;
		// Level 30 and reputation 300, which gave a dot above, now give 0, so only the flag
		// changed the result.
		role.SetRDBFlag(2403, true);
		Assert.Equal(0, salary.RedPointTip());
	}

	[Fact]
	public void GuildGathering_RedDot_GoesOffOnceTheSignInIsConfirmed()
	{
		GuildActivityRewardData[] rows = RewardRows();
		rows[38].open = 1;
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		// Sized byte.MaxValue, the array covers indices 0–254.
		Singleton<Role>.Inst.ActivityRedPoint = new byte[byte.MaxValue];
		GuildActivityGatherGroundOfPeopleData gathering = Singleton<Society>.Inst.m_GatherGroundOfPeople;
		Assert.Equal(1, gathering.RedPointTip());

		// A 21/52 reply with the two bytes 1, 1 goes through the protocol table, as it would
		// arrive from the server.
		new ProtocolController()[21, 52](P((byte)1, (byte)1));

		Assert.Equal(0, gathering.RedPointTip());
	}

	[Theory]
	[InlineData(4, 0)]
	[InlineData(5, 10)]
	[InlineData(12, 20)]
	[InlineData(39, 40)]
	[InlineData(45, 40)]
	public void GuildGathering_LuckyBagsFollowTheHeadcountBand(byte iHeadcount, int iBags)
	{
		GuildActivityRewardData[] rows = RewardRows();
		// Rows 30–33 get the headcount bands 5–9, 10–19, 20–29 and 30–39, paying 10, 20, 30 and 40
		// bags. Traced: 4 is below every band and gives 0, 12 falls in 10–19 and gives 20, and 45
		// is above the top band yet still gives 40.
		uint[][] bands = { new uint[] { 5, 9 }, new uint[] { 10, 19 }, new uint[] { 20, 29 }, new uint[] { 30, 39 } };
		for (int i = 0; i < 4; i++)
		{
			rows[30 + i].condition = bands[i];
			rows[30 + i].rewardData = new RewardData[] { new RewardData(default(EReward), 0, (uint)(10 * (i + 1))) };
		}
		Singleton<Society>.Inst.m_PlayerGuildData.GuildName = "Guild";
		Singleton<Society>.Inst.m_GatherGroundOfPeople.Init(iHeadcount);

		Assert.Equal(iBags, Singleton<Society>.Inst.m_GatherGroundOfPeople.GetLuckyBagCount());
	}

	[Fact]
	public void GuildHelp_CountsTheHeroesStillOpen_AndShowsTheDotWhileDonationsAreLeft()
	{
		// Guild level 2's row sets buschMaxNum to 3, and the player's guild is put at that level
		// so the help model finds it.
		Singleton<Data>.Inst.organizeData = new Dictionary<ushort, OrganizeData> { { 2, new OrganizeData { GuildLv = 2, buschMaxNum = 3 } } };
		Singleton<Society>.Inst.m_PlayerGuildData.GuildLv = 2;
		GiveOtherMoneyData help = new GiveOtherMoneyData();
		GiveOtherMoneyData.GiveOtherMonetyMen[] men =
		{
			new GiveOtherMoneyData.GiveOtherMonetyMen(1, 0), new GiveOtherMoneyData.GiveOtherMonetyMen(2, 0),
			new GiveOtherMoneyData.GiveOtherMonetyMen(3, 1), new GiveOtherMoneyData.GiveOtherMonetyMen(4, 0),
		};

		// Men 1, 2 and 4 have donation 0, yet with 1 as Init's second argument the count is 2 and
		// the dot shows. With 3 as the argument, the dot is off.
		help.Init(men, 1, new DateTime(2024, 5, 8, 12, 0, 0));
		Assert.Equal(2, help.m_MenCount);
		Assert.Equal(1, help.RedPiointTip());

		help.Init(men, 3, new DateTime(2024, 5, 8, 12, 0, 0));
		Assert.Equal(0, help.RedPiointTip());

		// Indices 1 and 3 are the men with ids 2 and 4.
		men[1].m_donation = 1;
		men[3].m_donation = 1;
		help.Refresh(men, new DateTime(2024, 5, 8, 12, 0, 0));
		help.m_DoanteCount = 1;
		Assert.Equal(0, help.RedPiointTip());
		// Refreshing at 09:00 on the same day brings the dot back, even though m_DoanteCount is
		// still 1.
		help.Refresh(men, new DateTime(2024, 5, 8, 9, 0, 0));
		Assert.Equal(1, help.RedPiointTip());
	}
}
