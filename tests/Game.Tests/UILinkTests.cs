using System;
using Xunit;

// The links (UILink.OpenUI) that missions and feats go through: a mission's "Go" opens the screen
// its MissionData row names; a row that names none opens nothing.
public class UILinkTests : IDisposable
{
	const string Missions = "UIMission/Missions/Grid/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void AMissionsGo_OpensItsScreen_AndOneWithoutALinkStays()
	{
		m_Game.EnterLobby("linked", "secret1", r => r.Data.level = 9);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIFunctionColumns>()));
		m_Game.Click("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Missions + "Bin_3/Btn_LinkOrReward"), 300));

		m_Game.Click(Missions + "Bin_0/Btn_LinkOrReward");
		m_Game.Run(30);
		Assert.True(UIs.Visible<UIMission>());
		Assert.False(UIs.Visible<UIActivity>());

		m_Game.Click(Missions + "Bin_3/Btn_LinkOrReward");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIActivity>() && m_Game.Shows("Drinking contest"), 300));
	}
}
