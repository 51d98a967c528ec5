using System;
using System.IO;
using Xunit;

// The disconnect record (ClientSocket.SaveReconnectRecord): ReconnectRecord.txt in the data folder
// when the connection is lost, moved under ReconnectRecord/ as the game ends.
public class ReconnectRecordTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void ALostConnection_IsRecorded_AndTheRecordIsKeptByTimeAtTheEnd()
	{
		m_Game.EnterLobby("recorded", "secret1");
		m_Game.StopServer();
		m_Game.Run(30);
		Role.Inst.SendToEnterCity(0);
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UICheckBox/Btn_Yes")));
		string record = Path.Combine(m_Game.ClientData, "ReconnectRecord.txt");
		Assert.Contains("Disconnection", File.ReadAllText(record));

		m_Game.StartServer();
		m_Game.StartClient();
		Assert.False(File.Exists(record));
		string[] kept = Directory.GetFiles(Path.Combine(m_Game.ClientData, "ReconnectRecord"));
		Assert.Contains("Disconnection", File.ReadAllText(Assert.Single(kept)));
	}
}
