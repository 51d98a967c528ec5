using System;
using System.IO;
using Xunit;

// Local notifications (Notifications through the EtceteraAndroid stand-in): scheduled as the game
// ends, saved, and cancelled by the next start.
public class NotificationsTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheStaminaReminder_IsSavedAtTheEnd_AndTheNextStartReadsAndCancelsIt()
	{
		m_Game.EnterLobby("notified", "secret1", r => r.Data.physical = 10);
		string file = Path.Combine(m_Game.ClientData, "NotificationsInfo.xml");

		m_Game.StartClient();
		Assert.Contains("\"DelayTime\"", File.ReadAllText(file));

		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Login));
		Assert.True(Notifications.init);
	}

	[Fact]
	public void AnEmptySavedFile_StillLetsTheStartReachLogin()
	{
		Directory.CreateDirectory(m_Game.ClientData);
		File.WriteAllText(Path.Combine(m_Game.ClientData, "NotificationsInfo.xml"), "");

		m_Game.ToLogin();
		Assert.True(Notifications.init);
	}
}
