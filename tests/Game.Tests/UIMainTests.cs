using System;
using UnityEngine;
using Xunit;

// The lobby (Main.ToLobby: UIMain, UIMain_interface, UIFunctionColumns and the rest) against the
// server's stand-in: what it shows of the role, its buttons, the answers to what entering the game
// asks for, the ping and the server time.
public class UIMainTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	void EnterLobby()
	{
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			role.Data.level = 7;
			role.Data.money = 1234;
			role.Data.DepositCash = 56;
		});
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIFunctionColumns>()));
	}

	[Fact]
	public void TheLobby_ShowsTheRolesLevelAndMoney_ItsColumnsAndToolbar_OnceEveryAnswerIsIn()
	{
		EnterLobby();

		Assert.False(UIs.Visible<UIWaiting>());
		Assert.Equal("7", m_Game.Label("UIMain/UI/Left/HeroFrameObj/HeroFrame(Clone)/LV/Label_LV"));
		Assert.Equal("1,234", m_Game.Label("UIMain_interface/Top/Silver/Label_MeLing"));
		Assert.Equal("56", m_Game.Label("UIMain_interface/Top/Aurea/Label_MeLing"));
		for (int i = 0; i < Consts.Lobby_Horizontal.Length; i++)
			Assert.True(m_Game.Visible("UIFunctionColumns/Horizontal/Btn_" + (i + 1) + "/" + Consts.Lobby_Horizontal[i]));
		for (int i = 0; i < Consts.Lobby_Vertical.Length; i++)
			Assert.True(m_Game.Visible("UIFunctionColumns/Vertical/Btn_" + (i + 8) + "/" + Consts.Lobby_Vertical[i]));
		foreach (byte function in Consts.Lobby_Toolbar)
			Assert.True(function == 0 || m_Game.Find("UIMain/UI/Left/" + function) != null);
		// Chat's recorder waits, hidden, in the first scene.
		Assert.False(MVoiceRecordingMgr.Self.gameObject.activeSelf);
	}

	[Fact]
	public void TheButtons_OpenTheMapAndTheToolbarsScreen_AndMissionsWaitForLevelNine()
	{
		EnterLobby();

		m_Game.Click("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == string.Format(Text.Get(2073), 9), 100));
		Assert.False(UIs.Visible<UIMission>());

		m_Game.Click("UIFunctionColumns/Vertical/Btn_10/" + (byte)EFunctionColumns.MAP);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMAP>(), 100));
		m_Game.Click("UIMAP/UI/Btn_Close");
		Assert.False(UIs.Visible<UIMAP>());

		m_Game.Click("UIMain/UI/Left/" + (byte)EFunctionColumns.DailyLoginAward);
		Assert.True(m_Game.RunUntil(() => UIs.Visible("UILoginAward"), 300));
		// the role's own model (NpcData 60001 for a boy)
		Assert.True(m_Game.RunUntil(() => m_Game.Find("UILoginAward/Model").GetComponent<ModelController>().m_Model != null, 100));
	}

	// A tap on a lobby NPC (the lobby has no role of the player's to walk): UIMain looks at it, its
	// screen opens over the NPC's box, and the box's Close gives the lobby its column back.
	[Fact]
	public void ALobbyNpcTapped_OpensItsScreenOverItsBox_WhoseCloseGivesTheLobbyBack()
	{
		EnterLobby();
		Assert.True(m_Game.RunUntil(() => UIMain.m_SecneNpcList.ContainsKey(EInterFaceKind.UIRecord)));

		m_Game.Click(UIMain.m_SecneNpcList[EInterFaceKind.UIRecord].m_ModelController.transform);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRecord>(), 200));
		Assert.Equal(Text.Get(305202), m_Game.Label("UIMain/Main_NPC/Name"));
		Assert.False(UIs.Visible<UIFunctionColumns>());

		m_Game.Click("UIMain/Main_NPC/Btn_Close");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIFunctionColumns/Horizontal/Btn_5/4"), 100));
		Assert.False(m_Game.Visible("UIMain/Main_NPC"));
		Assert.Equal(ERenderKind.Main, UIMain.m_UIState);
	}

	[Fact]
	public void ThePing_IsSentBackWithoutAWait_AndTheServerTimeIsKept()
	{
		int every = Lobby.PingMilliseconds;
		Lobby.PingMilliseconds = 100;
		try
		{
			EnterLobby();
			// A clock gone wrong is set right by the next server time.
			Role.Inst.serverTimeSpan = TimeSpan.FromHours(5);
			DateTime start = DateTime.Now;
			Assert.True(m_Game.RunUntil(() => Lobby.LastEcho > start));
			Assert.True(m_Game.RunUntil(() => Math.Abs(Role.Inst.serverTimeSpan.TotalSeconds) < 5));
			Assert.False(UIs.Visible<UIWaiting>());
		}
		finally
		{
			Lobby.PingMilliseconds = every;
		}
	}

	// Seen at level 24 and then at 25, the lobby asks once about the growth fund; its OK opens the
	// welfare screen on the fund's tab.
	[Fact]
	public void TheGrowthFundPrompt_ComesOnceAtLevel25_AndItsOkOpensTheFundsTab()
	{
		m_Game.EnterLobby("abcd", "secret1", role => role.Data.level = 24);
		Assert.True(m_Game.RunUntil(() => Welfare_Surprise.Inst.m_Is24Lv));
		Role.Inst.roleData.level = 25;
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UICheckBox>()));
		DateTime opened = UIs.GetUI<UICheckBox>().openTime;
		DateTime later = DateTime.Now.AddSeconds(2.5);
		m_Game.RunUntil(() => DateTime.Now > later);
		Assert.Equal(opened, UIs.GetUI<UICheckBox>().openTime);

		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIWelfare_Surprise>()));
		Assert.True(m_Game.Visible("UIWelfare_Surprise/Pages/Tab5"));
	}
}

// The lobby's zone panel (MBypass) built in code.
public class UIMainUnitTests : ScreenFixture
{
	[Fact]
	public void Bypass_OpensAgainAfterTheCityHidIt_AndStaysUpWhileTheZoneIsChanged()
	{
		UIMain main = new GameObject("UIMain").AddComponent<UIMain>();
		Screens()[typeof(UIMain).ToString()] = main;
		main.m_MBypass = new GameObject("Bypass").AddComponent<MBypass>();
		main.m_MBypass.m_Grid = new GameObject("Grid").AddComponent<UIGrid>();
		main.m_MBypass.m_RowSample = new GameObject("Row");
		main.m_MBypass.m_RowSample.AddComponent<BypassData>().m_UILabel = main.m_MBypass.m_RowSample.AddComponent<UILabel>();
		main.m_MBypass.m_RowSample.GetComponent<BypassData>().m_UISprite = main.m_MBypass.m_RowSample.AddComponent<UISprite>();
		// Entering a city hides the panel (Main.ToMultiplayer).
		main.m_MBypass.SetActive(false);

		main.OnClickBypass();
		Assert.True(main.m_MBypass.gameObject.activeSelf);
		Assert.Equal(new byte[] { 4, 9 }, new[] { LastSent().mainKind, LastSent().subKind });

		new ProtocolController()[4, 9](P((ushort)1, (ushort)2, (byte)1, (byte)1));
		Transform zone2 = main.m_MBypass.m_Grid.transform.Find("2");
		UIEventListener.Get(zone2.gameObject).onClick(zone2.gameObject);
		// Still up when the enter reply comes, so the reply tells the player the zone changed.
		Assert.True(main.m_MBypass.gameObject.activeSelf);
	}
}
