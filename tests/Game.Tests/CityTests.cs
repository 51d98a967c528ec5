using System;
using Xunit;

// The city (stage 2: Main.ToMultiplayer, UIMain in the Multiplayer state) against the server's
// stand-in.
public class CityTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// A role of level 14 in the lobby asks for the city as the city's NPC does.
	void EnterCity()
	{
		m_Game.EnterLobby("citizen", "secret1", StagePuzzleTests.Team(14));
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.City);
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Multiplayer && !UIs.Visible<UIWaiting>()));
	}

	[Fact]
	public void TheCitysNpc_RefusesARoleBelowLevel14()
	{
		m_Game.EnterLobby("citizen", "secret1", StagePuzzleTests.Team(13));
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.City);
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(string.Format(Text.Get(2073), 14)), 100));
		m_Game.Run(30);
		Assert.Equal(EScene.Lobby, Main.state);
	}

	[Fact]
	public void TheCitysNpc_TakesARoleOfLevel14IntoAZone_WhereItStandsAmongTheCitysNpcs_AndTheGateBackToTheLobbysNpcs()
	{
		EnterCity();
		// the load's own move closed its wait, with no disconnect box
		Assert.False(UIs.Visible<UICheckBox>());
		Assert.Equal(2, Stage.Inst.stageId);
		Assert.Equal(1, Stage.Inst.zoneId);
		Assert.NotNull(Stage.Inst.player);
		Assert.True(m_Game.RunUntil(() => UIMain.m_SecneNpcList.ContainsKey(EInterFaceKind.TenShaDanRoleAtk), 100));

		// the city's gate (a city NPC in the city) asks for the city: back to the lobby, town stage 1,
		// whose own entry (zone 0) brings the lobby's twelve NPCs, and they are the scene NPCs
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.City);
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Lobby && Stage.Inst.stageId == 1 && !UIs.Visible<UIWaiting>()));
		Assert.True(m_Game.RunUntil(() => UIMain.m_SecneNpcList.Count == 12 && UIMain.m_SecneNpcList.ContainsKey(EInterFaceKind.City)
			&& System.Linq.Enumerable.All(UIMain.m_SecneNpcList.Values, n => Stage.Inst.roles.ContainsValue(n.m_ModelController.m_RoleController))));
	}

	[Fact]
	public void TheOctagonClosedInTheCity_GivesTheCityItsColumnBack()
	{
		EnterCity();
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.BloodyOctagon);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBloody_Octagon>() && !UIs.Visible<UIFunctionColumns>(), 200));

		UIs.GetUI<UIBloody_Octagon>().OnClick_CloseUI();
		m_Game.Run(10);
		Assert.True(m_Game.Visible("UIFunctionColumns/Horizontal/Btn_5/4"));
	}
}
