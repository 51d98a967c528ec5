using System;
using System.Collections.Generic;
using Xunit;

// Role creation (UICreateRole, 2/4 then 2/2) against the server's stand-in, reached as a player
// who has played the first stage: the account's novice key is in the saved settings.
public class UICreateRoleTests : IDisposable
{
	const string Basic = "UICreateRole/Bottom/Basic/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void EmptyAndTakenNamesRefused_ARandomNameCreatesTheRole_AndTheModelsClipLeadsIntoTheLobby_WithItsFirstTeam()
	{
		lock (m_Game.Server.Sync)
		{
			m_Game.Server.State.Accounts.Add(new AccountState { Account = "abcd", Password = "secret1" });
			m_Game.Server.State.Accounts.Add(new AccountState { Account = "other", Password = "secret1" });
			Login.NewRole("other", "Taken_1", 0);
		}
		Setting.Inst.accounts.Add(new AccountData { account = "abcd", password = "secret1", m_IsNoviceLevel = new Dictionary<ushort, bool> { { 1000, true } } });
		m_Game.ToLogin();
		m_Game.Click("UILogin/Login/Login2/Btn_Login");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UICreateRole>() && UIs.GetUI<UICreateRole>().m_GenderStatus != EGender.Max));

		m_Game.Click(Basic + "Btn_Create");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(2022))));
		m_Game.Type(Basic + "Inp_Name", "Taken_1");
		m_Game.Click(Basic + "Btn_Create");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(2019))));

		m_Game.Click("UICreateRole/Bottom/Collider/Women");
		Assert.True(m_Game.RunUntil(() => UIs.GetUI<UICreateRole>().m_GenderStatus == EGender.Girl));
		m_Game.Click(Basic + "Btn_RandomName");
		string name = UIs.GetUI<UICreateRole>().input_Name.value;
		Assert.NotEmpty(name);
		m_Game.Click(Basic + "Btn_Create");
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Lobby));
		RoleState role = m_Game.Server.State.FindRole("abcd", m_Game.Server.ServerId);
		Assert.Equal(name, role.Name);
		Assert.Equal((byte)EGender.Girl, role.Gender);
		Assert.Equal(name, Role.Inst.appearanceData.name);
		Assert.Equal(1, Role.Inst.roleData.level);
		Assert.Equal(Data.Inst.lvData[1].m_PhysicalMAX, Role.Inst.roleData.physicalLimit);

		// The new role's own heroes (UITeam.BaseTeamGuide's 35 and 42) are its stage team, so the
		// first stage's info opens with them.
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>()));
		m_Game.Click("UIPuzzle/Contents/ScrollView/Anchor/1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIStageInfo>()));
		Assert.EndsWith(string.Format(Text.Get(2274), 1), m_Game.Label("UIStageInfo/Title/Label_TitleInfo"));
		Assert.True(m_Game.Visible("UIStageInfo/Normal/Team/Hero_1"));
	}
}

// Role creation built in code: the name's checks and the requests.
public class UICreateRoleUnitTests : ScreenFixture
{
	[Theory]
	[InlineData("", false)]
	[InlineData("Bad1", false)]			// banned
	[InlineData("ab c", false)]			// space
	[InlineData("abc", false)]			// under 4
	[InlineData("一二三四五六七", false)]	// 14 half-width units
	[InlineData("Hero_1", true)]
	public void CreateRole_ChecksTheNameBeforeAskingTheServer(string iName, bool iSent)
	{
		Text.illegalNames = new List<string> { "Bad" };
		UICreateRole ui = Make<UICreateRole>("UICreateRole");
		ui.input_Name = Make<UIInput>("Name");
		ui.input_Name.value = iName;
		ui.m_GenderStatus = EGender.Girl;

		ui.Create_OnClick();

		Command sent = LastSent();
		Assert.Equal(iSent, sent != null);
		if (!iSent)
			return;
		Assert.Equal((byte)EReq.Login_NamePass, sent.subKind);
		Assert.Equal(iName, sent.packet.Get<string>());

		// Once the server passes the name, the role goes out as gender, tutorial, weapon, name.
		ui.SendCreatRole();
		sent = LastSent();
		Assert.Equal((byte)EReq.Login_AddRole, sent.subKind);
		Assert.Equal(new object[] { (byte)EGender.Girl, (byte)0, (byte)EWeapon.Sword, iName },
			new object[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<string>() });
	}
}
