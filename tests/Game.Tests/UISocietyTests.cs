using System;
using Xunit;

// The guild (UISociety) against the server's stand-in: the list (21/21) and creating a guild
// (21/1, paid in cash), a boss's work (applicants 21/22, agree 21/3, the notice 21/6 with its push
// 21/32, the board 21/33, expelling through a member's card 21/8), one-key apply (21/100), the
// search (21/10) and the Build tab's donations (5/90, 21/35).
public class UISocietyTests : IDisposable
{
	/// <summary>
	/// Path prefix of the guild info page; every Info + ... path below sits under it.
	/// </summary>
	const string Info = "UISociety/GuildInfo/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	/// <summary>
	/// RunUntil returns false if the button never shows, which fails the assertion here rather than
	/// at a later, less clear step.
	/// </summary>
	void OpenGuild()
	{
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIFunctionColumns/Horizontal/Btn_1/2")));
		m_Game.Click("UIFunctionColumns/Horizontal/Btn_1/2");
	}

	/// <summary>
	/// The boss gets the Boss post and the default member index, and members get indexes 1, 2, ...
	/// in argument order. Both sides of the link are set: the member list and each role's
	/// m_GuildId. Index is the id narrowed to ushort.
	/// </summary>
	GuildState Guild(uint id, string name, RoleState boss, params RoleState[] members)
	{
		GuildState g = new GuildState { Id = id, Index = (ushort)id, Name = name, Created = DateTime.Now };
		g.Members.Add(new GuildMember { RoleId = boss.Id, Post = EGuildCareer.Boss });
		boss.Data.m_GuildId = g.Id;
		for (int i = 0; i < members.Length; i++)
		{
			g.Members.Add(new GuildMember { RoleId = members[i].Id, Index = (byte)(i + 1) });
			members[i].Data.m_GuildId = g.Id;
		}
		// Every test calls this from EnterLobby's setup callback, so the guild is in server state
		// before the client first reads the list.
		m_Game.Server.State.Guilds.Add(g);
		return g;
	}

	[Fact]
	public void CreatingAGuild_WantsAName_ThenPaysAndShowsItsBoss()
	{
		RoleState me = m_Game.EnterLobby("founder", "secret1", r =>
		{
			r.Data.level = 15;
			r.Data.HandselCash = 150;
		});
		OpenGuild();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/GuildList/Btn_Create")));
		m_Game.Click("UISociety/GuildList/Btn_Create");
		// OK is clicked first with the name still empty; the message checked next is the one that
		// click produces.
		m_Game.Click("UISociety/GuildList/Frame/Btn_OK");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(510015))));

		m_Game.Type("UISociety/GuildList/Frame/Inp_Name", "Tigers");
		m_Game.Type("UISociety/GuildList/Frame/Inp_Info", "We hunt");
		m_Game.Click("UISociety/GuildList/Frame/Btn_OK");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Info/Lab_Name") == "Tigers"));
		Assert.Equal(Text.Get(510108), m_Game.Label(Info + "Info/Btn_Leave/Label"));
		Assert.Equal("founder", m_Game.Label(Info + "Info/Loop/0/Label_Name"));
		Assert.Equal(EGuildCareer.Boss.ToString(), m_Game.Label(Info + "Info/Loop/0/Label_Info"));
		Assert.Equal(me.Data.m_GuildId, m_Game.Server.State.Guilds[0].Id);
		// HandselCash falls from 150 to 50, so creating the guild costs 100, and the client's cash
		// matches the server's.
		Assert.Equal(50u, me.Data.HandselCash);
		Assert.Equal(50u, Role.Inst.roleData.cash);
	}

	[Fact]
	public void ANewGuild_ComesWithItsLevel()
	{
		m_Game.EnterLobby("founder", "secret1", r =>
		{
			r.Data.level = 15;
			r.Data.HandselCash = 150;
		});
		OpenGuild();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/GuildList/Btn_Create")));
		m_Game.Click("UISociety/GuildList/Btn_Create");
		m_Game.Type("UISociety/GuildList/Frame/Inp_Name", "Tigers");
		m_Game.Click("UISociety/GuildList/Frame/Btn_OK");
		// Before its 21/0 the lobby reads the guild's level row (UIMain.Update, the donations' count).
		Assert.True(m_Game.RunUntil(() => Society.Inst.m_IsHaveGuild));
		Assert.Equal(1, Society.Inst.m_PlayerGuildData.GuildLv);
	}

	[Fact]
	public void DonationsToABuilding_RaiseItsLevel_AndItsBonusReachesItsHeroes()
	{
		const string Build = "UISociety/Build/";
		GuildState g = null;
		m_Game.EnterLobby("builder", "secret1", r =>
		{
			r.Data.level = 20;
			r.Data.money = 20000;
			r.Heroes.Add(new HeroState { Data = new WarriorSaveData { npcId = 42, level = 1, star = 1 } });
			// Called inside the setup, so the builder is the boss of guild 5 from the first screen
			// on.
			g = Guild(5, "Tigers", r);
		});
		OpenGuild();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/TabMenu/Btn_Build")));
		m_Game.Click("UISociety/TabMenu/Btn_Build");
		// The level is zero-padded; Lv.00 is the first building before any donation.
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Build + "Loop/0/Lab_Level") == "Lv.00"));
		WarriorSaveData defender = Warrior.Inst.GetWarrior(Warrior.Inst.GetWarriorIndex(42));
		BattleAttribute before = new BattleAttribute(), after = new BattleAttribute();
		// Attributes are computed before donating so that the building's bonus can be measured as
		// a difference afterwards.
		before.CalcBattleAttribute(ref defender, null, new StageData());

		m_Game.Click(Build + "Loop/0");
		m_Game.Click(Build + "Consume/Btn_Money");
		// One money donation brings the building to 10 of 20 exp. Waiting for UIWaiting to close
		// keeps the second click from landing while the first reply is still pending.
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Build + "Info/Lab_NeedExp") == "Experience: 10/20" && !UIs.Visible<UIWaiting>()));
		m_Game.Click(Build + "Consume/Btn_Money");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Build + "Loop/0/Lab_Level") == "Lv.01"));
		Assert.Equal(1, g.Builds.Find(b => b.Kind == (byte)EBuildKind.Power_Def).Level);
		// Money falls from 20000 to 0 over two donations, so each donation costs 10000.
		Assert.Equal(0u, m_Game.Server.State.FindRoleByName("builder").Data.money);
		after.CalcBattleAttribute(ref defender, null, new StageData());
		// Level 1 of this building adds exactly 5 to the hero's StrAdd effect.
		Assert.Equal(before.FixedAttrEffects[(int)EAttributeEffect.StrAdd] + 5, after.FixedAttrEffects[(int)EAttributeEffect.StrAdd]);
	}

	[Fact]
	public void TheBoss_LetsAnApplicantIn_PostsTheNotice_AndExpelsAMember()
	{
		RoleState ann = null, bob = null;
		GuildState g = null;
		RoleState me = m_Game.EnterLobby("bossy", "secret1", r =>
		{
			r.Data.level = 15;
			// NewRole creates server roles. Bob joins as a member and ann only applies, so the
			// applicant list has one row.
			ann = Login.NewRole("annie", "annie", 2);
			bob = Login.NewRole("bobby", "bobby", 1);
			g = Guild(5, "Tigers", r, bob);
			g.Applies.Add(ann.Id);
		});
		OpenGuild();
		// 2/20 counts the boss and bob against a limit of 20.
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Info/Lab_Members") == "2/20"));
		m_Game.Click(Info + "Tabs/Btn_Apply");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Apply/Loop/0/Label_Name") == "annie"));
		m_Game.Click(Info + "Apply/Loop/0/Btn_Agree");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Info/Lab_Members") == "3/20"));
		Assert.Equal(g.Id, ann.Data.m_GuildId);

		m_Game.Click(Info + "Tabs/Btn_Info");
		m_Game.Click(Info + "Info/Btn_Read");
		m_Game.Click(Info + "Frame/ReadAnnc/Btn_EditAnnc");
		m_Game.Type(Info + "Frame/EditAnnc/Inp_Annce", "Hunt at eight");
		m_Game.Click(Info + "Frame/EditAnnc/Btn_OK");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Info/Lab_Annce") == "Hunt at eight"));
		Assert.Equal("Hunt at eight", g.Notice);

		m_Game.Click(Info + "Tabs/Btn_Board");
		m_Game.Type(Info + "Board/Inp_Content", "First post");
		m_Game.Click(Info + "Board/Btn_Send");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Board/Loop/0/Label_Info") == "First post"));

		m_Game.Click(Info + "Tabs/Btn_Info");
		// Row 2 is the third member after ann was admitted; the test reads the name from the card
		// instead of assuming which role is there.
		m_Game.Click(Info + "Info/Loop/2");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIPaging/Main/Buttons/Btn_KickOut")));
		string kicked = m_Game.Label("UIPaging/Main/Content/Lab_Name");
		m_Game.Click("UIPaging/Main/Buttons/Btn_KickOut");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Info/Lab_Members") == "2/20"));
		// Expelling clears both sides of the link that Guild set up: the member entry and the
		// role's m_GuildId.
		Assert.Null(g.Members.Find(m => m.RoleId == m_Game.Server.State.FindRoleByName(kicked).Id));
		Assert.Equal(0u, m_Game.Server.State.FindRoleByName(kicked).Data.m_GuildId);
	}

	[Fact]
	public void OneKeyApply_AppliesToEveryGuild()
	{
		RoleState me = m_Game.EnterLobby("seeker", "secret1", r =>
		{
			r.Data.level = 12;
			// The two guilds' bosses are new roles; the seeker belongs to neither guild, so the
			// screen opens on the list.
			Guild(5, "Tigers", Login.NewRole("annie", "annie", 2));
			Guild(6, "Wolves", Login.NewRole("bobby", "bobby", 1));
		});
		OpenGuild();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISociety/GuildList/Loop/1/Label_Name")));
		m_Game.Click("UISociety/GuildList/Btn_OneKey");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(510003))));
		// Every guild's applicant list holds the seeker's id after a single click.
		Assert.All(m_Game.Server.State.Guilds, g => Assert.Contains(me.Id, g.Applies));
	}

	[Fact]
	public void AMembersSearch_ShowsTheGuildFoundByName()
	{
		m_Game.EnterLobby("finder", "secret1", r =>
		{
			r.Data.level = 12;
			// Here the finder is a member of Tigers, so the screen opens on the guild's info page,
			// which has the Rank tab.
			Guild(5, "Tigers", Login.NewRole("annie", "annie", 2), r);
			Guild(6, "Wolves", Login.NewRole("bobby", "bobby", 1));
		});
		OpenGuild();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Info + "Tabs/Btn_Rank")));
		m_Game.Click(Info + "Tabs/Btn_Rank");
		m_Game.Type(Info + "Rank/Inp_Search", "Wolves");
		m_Game.Click(Info + "Rank/Btn_Search");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(Info + "Rank/Loop/0/Label_Name") == "Wolves"));
		// The search result row shows the found guild's boss in its info label.
		Assert.Equal("bobby", m_Game.Label(Info + "Rank/Loop/0/Label_Info"));
	}
}

// The guild's info page (MGuildInfoUI) built in code: the notice and the board.
public class UISocietyUnitTests : ScreenFixture
{
	/// <summary>
	/// Builds the info page by hand and checks two things: a 41-character notice sends nothing, and
	/// a board message is sent as a string and its input cleared.
	/// </summary>
	[Fact]
	public void GuildInfo_NoticeOverTheLimitIsRefused_BoardMessageIsSentAndCleared()
	{
		MGuildInfoUI guild = Add<MGuildInfoUI>("GuildInfo");
		guild.m_InputAnnce = Add<UIInput>("Annce");
		guild.m_InputContent = Add<UIInput>("Content");

		guild.m_InputAnnce.value = new string('a', 41);
		guild.OnClick_GoEditAnnc();
		Assert.Null(LastSent());

		guild.m_InputContent.value = "hello";
		// The board message goes out as Guild SendMessageBoard with the text as its only string.
		guild.OnClick_SendMessage();

		Command sent = LastSent();
		Assert.Equal((byte)Command.Guild, sent.mainKind);
		Assert.Equal((byte)Guild.SendMessageBoard, sent.subKind);
		Assert.Equal("hello", sent.packet.Get<string>());
		Assert.Equal(string.Empty, guild.m_InputContent.value);
	}
}
