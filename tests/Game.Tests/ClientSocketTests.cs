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
		RoleState role = m_Game.EnterLobby("abcd", "secret1");

		m_Game.StopServer();
		m_Game.Run(30);
		// The next request from the lobby (its friends button) is kept, and the client connects.
		m_Game.Click("UIMain/UI/Btn_Friend");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UICheckBox/Btn_Yes")));
		Assert.Equal(Text.Get(2048), m_Game.Label("UICheckBox/Lab_Title"));
		Assert.Equal(Text.Get(2013), m_Game.Label("UICheckBox/Btn_Yes/Label"));

		m_Game.StartServer();
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Server.Online(role.Id) != null));
		Assert.Equal(ELogin.Reconnect, Role.Inst.loginKind);
		Assert.Equal(role.Id, Role.Inst.roleId);
		Assert.Equal(EScene.Lobby, Main.state);
		Assert.Equal("abcd", Role.Inst.appearanceData.name);
	}
}
