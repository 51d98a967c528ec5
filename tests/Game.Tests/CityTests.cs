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

	// A logout from the city (UISystem, "Log out", Yes) and a login: the lobby's twelve NPCs are its
	// scene NPCs (the map's rows), the drum of a role with 16 drums stays, and the world map's way
	// back gives the lobby with its NPCs again.
	[Fact]
	public void ALoginAfterALogoutFromTheCity_GivesTheLobbyItsNpcs_TheDrum_AndTheWorldMapsWayBack()
	{
		m_Game.EnterLobby("citizen", "secret1", r =>
		{
			StagePuzzleTests.Team(14)(r);
			r.Bag.Add(new BagItem { Slot = 0, Item = new ItemSaveData(33057, 16) });
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.City);
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Multiplayer && UIMain.m_SecneNpcList.Count == 16));
		m_Game.Click("UIMain/UI/Left/HeroFrameObj/HeroFrame(Clone)");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UISystem>(), 300));
		m_Game.Click("UISystem/Main/Buttons/Btn_6");
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Login && m_Game.Visible("UILogin/Login/Login2/Btn_Login")));

		m_Game.Click("UILogin/Login/Login2/Btn_Login");
		Assert.True(m_Game.RunUntil(() => UIMain.m_SecneNpcList.Count == 12 && !UIs.Visible<UIWaiting>()));
		m_Game.Run(100);
		Assert.True(m_Game.Visible("UIMain/UI/Left/" + (byte)EFunctionColumns.TenShaDan));

		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		UITeamTests.Click(m_Game, "UIPuzzle/Btn_WorldMap");
		Assert.True(m_Game.RunUntil(() => WorldMapMgr.Inst.m_CurrStatus == EWorldMapMgrStatusType.Idle && UIs.Visible<UIWorldStageHUD>()));
		m_Game.Click("UIWorldMap/MapRoot/Obj_World01");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>() && !UIs.Visible<UIWorldMap>() && UIMain.m_SecneNpcList.Count == 12, 6000));
		Assert.Equal(EStaticScene.Lobby, Stage.Inst.m_IsTownSize);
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
