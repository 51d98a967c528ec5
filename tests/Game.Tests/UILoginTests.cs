using System;
using Xunit;

// Login (UILogin, 1/1) against the server's stand-in: account login, its server list, guest quick
// start, and the role's blocks of 2/3 on entering the game.
public class UILoginTests : IDisposable
{
	const string Login2 = "UILogin/Login/Login2/";
	const string ServerItem = "UILogin/ServerList/ScrollView_Server/Grid/Item/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	void ToAccountLogin()
	{
		m_Game.ToLogin();
		m_Game.Click("UILogin/Login/Login1/Btn_ChangeAccount");
	}

	void LogIn(string account, string password)
	{
		m_Game.Type(Login2 + "Inp_Account", account);
		m_Game.Type(Login2 + "Inp_Password", password);
		m_Game.Click(Login2 + "Btn_Login");
	}

	[Fact]
	public void KnownAccount_WrongPasswordRefused_ThenTheListShowsItsRole_AndTheRoleEntersTheGame()
	{
		lock (m_Game.Server.Sync)
		{
			m_Game.Server.State.Accounts.Add(new AccountState { Account = "abcd", Password = "secret1" });
			Login.NewRole("abcd", "Hero_abcd", 1).Data.level = 7;
		}
		ToAccountLogin();
		LogIn("abcd", "wrong12");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(2004))));

		LogIn("abcd", "secret1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label(ServerItem + "Label_RoleName") == "Hero_abcd"));
		Assert.Equal("LV.7", m_Game.Label(ServerItem + "Label_Level"));

		m_Game.Click(ServerItem + "Sprite_BG");
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.level == 7));
		Assert.Equal("Hero_abcd", Role.Inst.appearanceData.name);
		Assert.Equal(EGender.Boy, Role.Inst.appearanceData.gender);
	}

	[Fact]
	public void NewAccountAndGuest_AreRegisteredAndSaved_WithNoRoleTheServerAsksForOne()
	{
		ToAccountLogin();
		LogIn("NewOne", "secret2");
		Assert.True(m_Game.RunUntil(() => Setting.Inst.accounts.Count == 1));
		Assert.Equal("newone", Setting.Inst.accounts[0].account);
		Assert.Equal("secret2", m_Game.Server.State.FindAccount("newone").Password);

		// A second start shows the saved account; its guest button registers a guest at once.
		m_Game.StartClient();
		m_Game.ToLogin();
		m_Game.Click(Login2 + "Btn_Quick");
		Assert.True(m_Game.RunUntil(() => Setting.Inst.accounts.Count == 2));
		AccountState guest = m_Game.Server.State.FindAccount(Setting.Inst.accounts[1].account);
		Assert.True(guest.Guest);
		Assert.Equal(guest.Password, Setting.Inst.accounts[1].password);
		Assert.Empty(m_Game.Server.State.Roles);
	}

	// A saved account's "Log in" while the login scene still loads: the role's blocks come in
	// before the scene does, and the lobby opens once it is in.
	[Fact]
	public void LoginWhileTheLoginSceneLoads_EntersTheLobby()
	{
		m_Game.EnterLobby("abcd", "secret1");
		m_Game.StartClient();
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UILogin>()));
		Assert.Equal(EScene.ToLogin, Main.state);
		m_Game.Click(Login2 + "Btn_Login");
		// Frames 30 ms apart: each of the login's replies is in by the next frame.
		for (int i = 0; i < 300 && !UIs.Visible<UIMain>(); i++)
		{
			m_Game.Run(1);
			System.Threading.Thread.Sleep(30);
		}
		Assert.True(UIs.Visible<UIMain>());
	}
}
