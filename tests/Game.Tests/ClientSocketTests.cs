using System;
using Xunit;

// Reconnecting (ClientSocket, 1/1 with ELogin.Reconnect) against the server's stand-in, stopped
// and started again while the role is in the lobby.
public class ClientSocketTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void ServerStoppedInTheLobby_TheDisconnectDialogShows_RetryLogsBackInToTheSameRole()
	{
		RoleState role;
		lock (m_Game.Server.Sync)
		{
			m_Game.Server.State.Accounts.Add(new AccountState { Account = "abcd", Password = "secret1" });
			role = Login.NewRole("abcd", "Hero_abcd", 1);
		}
		m_Game.ToLogin();
		m_Game.Click("UILogin/Login/Login1/Btn_ChangeAccount");
		m_Game.Type("UILogin/Login/Login2/Inp_Account", "abcd");
		m_Game.Type("UILogin/Login/Login2/Inp_Password", "secret1");
		m_Game.Click("UILogin/Login/Login2/Btn_Login");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UILogin/ServerList/ScrollView_Server/Grid/Item/Label_RoleName") == "Hero_abcd"));
		m_Game.Click("UILogin/ServerList/ScrollView_Server/Grid/Item/Sprite_BG");
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Lobby && Role.Inst.appearanceData.name == "Hero_abcd"));

		m_Game.StopServer();
		m_Game.Run(30);
		// What the player does next in the lobby sends a request: it is kept, and the client connects.
		Role.Inst.SendToEnterCity(0);
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UICheckBox/Btn_Yes")));
		Assert.Equal(Text.Get(2048), m_Game.Label("UICheckBox/Lab_Title"));
		Assert.Equal(Text.Get(2013), m_Game.Label("UICheckBox/Btn_Yes/Label"));

		m_Game.StartServer();
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Server.Online(role.Id) != null));
		Assert.Equal(ELogin.Reconnect, Role.Inst.loginKind);
		Assert.Equal(role.Id, Role.Inst.roleId);
		Assert.Equal(EScene.Lobby, Main.state);
		Assert.Equal("Hero_abcd", Role.Inst.appearanceData.name);
	}
}
