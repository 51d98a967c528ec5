using System;
using System.Linq;
using Xunit;

// Stages and battle against the server's stand-in, as a player plays them.
public class StageTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// A new account has no novice key: the stand-in's 2/1 sends it into the tutorial stage 102. The
	// loading screen closes on the first lesson; its press starts the fight, the second lesson's
	// press hands the AI back, the team (NPCs 5035-5037) beats the bandits on the frame loop, and
	// the stage ends in role creation.
	[Fact]
	public void ANewAccountPlaysTheFirstStageToItsEnd_ThenCreatesItsRole()
	{
		m_Game.LogIn("abcd", "secret1");

		const string dialog = "UIRookieGuide/LGirlDialog/Content/Label";
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(dialog) && m_Game.Label(dialog) == Text.Get(300201), 20000));
		Assert.False(UIs.Visible<UIWaiting>());
		Assert.Equal(102, Singleton<Stage>.Inst.stageId);
		Assert.Equal(new ushort[] { 5036, 5035, 5037 }, Enumerable.Range(1, 3).Select(id => Singleton<Stage>.Inst.roles[(uint)id].npcId));

		m_Game.Click("UIRookieGuide/Trigger");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(dialog) && m_Game.Label(dialog) == Text.Get(300202)));
		m_Game.Click("UIRookieGuide/Trigger");

		// The stage is won when its last enemy falls (StageLogicData 1021: all enemies dead), the team
		// still standing; two seconds later role creation opens.
		bool won = false;
		Assert.True(m_Game.RunUntil(() =>
		{
			var roles = Singleton<Stage>.Inst.roles.Values;
			won |= roles.Any(r => r.force == (byte)EForce.Enemy) && roles.All(r => r.force != (byte)EForce.Enemy || r.isDead)
				&& roles.Any(r => r.force == (byte)EForce.Self && !r.isDead);
			return UIs.Visible<UICreateRole>();
		}));
		Assert.True(won);
	}
}

// The puzzle road from the lobby: chapter 1's stages (StageData 1011, 1021, 1031), a team of three
// heroes.
public class StagePuzzleTests : IDisposable
{
	const string Anchor = "UIPuzzle/Contents/ScrollView/Anchor/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	internal static Action<RoleState> Team(ushort level, params ushort[] flags)
	{
		return role =>
		{
			role.Data.level = level;
			role.Data.physical = 60;
			foreach (ushort flag in flags)
				role.Flags[flag] = 1;
			role.Team = new DeploySaveData { teamInfo = new HeroNormalTeamData[4] };
			for (int i = 0; i < role.Team.teamInfo.Length; i++)
				role.Team.teamInfo[i].HeroIDAy = new uint[3];
			for (ushort id = 1; id <= 3; id++)
			{
				role.Team.teamInfo[0].HeroIDAy[id - 1] = id;
				role.Heroes.Add(new HeroState
				{
					Data = new WarriorSaveData { npcId = id, level = 5, star = 2, trainningValue = new uint[8], skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 }, PillsUsed = new byte[15] },
					Bag = new WarriorSaveBagData { WarriorBagData = new WarriorBagData[6] },
				});
			}
		};
	}

	void OpenPuzzle(RoleState role)
	{
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>()));
	}

	// Stage 1-1 from the map: its info and Challenge, until the fight is on.
	void ChallengeStage1(RoleState role)
	{
		OpenPuzzle(role);
		m_Game.Click(Anchor + "1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIStageInfo>()));
		m_Game.Click("UIStageInfo/Normal/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
	}

	// The award's pop-ups (bonus boxes, level up, items) closed until its OK shows.
	internal static void ToTheAwardsOK(GameHarness game)
	{
		Assert.True(game.RunUntil(() =>
		{
			foreach (string close in new[] { "UIBonusBox/Btn_Close", "UILevelUp/Btn_Close", "UIObtain/Btn_Close" })
				if (game.Visible(close))
					game.Click(close);
			return game.Visible("UIStageAward/Btn_Yes");
		}));
	}

	// The map's Close gives the lobby its function column back (the bag's button).
	void ClosePuzzle()
	{
		m_Game.Click("UIPuzzle/Btn_Close");
		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UIPuzzle>() && m_Game.Visible("UIFunctionColumns/Horizontal/Btn_5/4")));
	}

	// Lobby button 9 opens the map of chapter 1; a stage whose earlier stage isn't passed is
	// refused; a passed one opens its info and is swept once for its energy and a token.
	[Fact]
	public void TheMapRefusesALockedStage_ThePassedStageShowsItsInfo_AndIsSwept()
	{
		RoleState role = m_Game.EnterLobby("sweeper", "secret1", r =>
		{
			Team(9, 1, 2)(r);
			r.Bag.Add(new BagItem { Slot = 0, Item = new ItemSaveData(33002, 3) });
		});
		OpenPuzzle(role);
		ClosePuzzle();
		OpenPuzzle(role);
		Assert.Equal(Text.Get(301000), m_Game.Label("UIPuzzle/BackplaneObject2/Label_Chapters"));
		Assert.Equal(Text.Get(301021), m_Game.Label(Anchor + "2/Label_Name"));
		Assert.False(m_Game.Visible(Anchor + "1/Lock"));
		Assert.True(m_Game.Visible(Anchor + "3/Lock"));
		Assert.False(m_Game.RunUntil(() => m_Game.Shows(Text.Get(700063)), 15));

		m_Game.Click(Anchor + "3");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(700063))));
		Assert.False(UIs.Visible<UIStageInfo>());

		m_Game.Click(Anchor + "1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIStageInfo>()));
		Assert.Equal(Text.Get(301011), m_Game.Label("UIStageInfo/Title/Label_Title"));
		Assert.Equal("-6", m_Game.Label("UIStageInfo/Normal/Cost/Label_Energy"));

		m_Game.Click("UIStageInfo/Normal/Btn_Quick");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIObtain>()));
		Assert.Equal(54, role.Data.physical);
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.money == 300));
	}

	// A new team's first stage: the challenge (8/10, 10/51) loads the battle, auto battle wins it,
	// the result (10/59) gives its exp and money, the level rises, the stage is passed; back in
	// the lobby the same stage enters again.
	[Fact]
	public void AStageIsWonByAutoBattle_ItsAwardsRaiseTheLevel_AndItEntersAgain()
	{
		RoleState role = m_Game.EnterLobby("fighter", "secret1", Team(1, 1));
		ChallengeStage1(role);
		Assert.Equal(3, Singleton<Stage>.Inst.roles.Values.Count(r => r.force == (byte)EForce.Self));
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		Assert.Equal(EBattle_Auto.AtkAndSkill, Setting.Inst.AutoBattle);

		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIStageAward/Success/Normal/Label_Exp") && m_Game.Label("UIStageAward/Success/Normal/Label_Exp") == "+120"));
		// The stage's 300 silver and its first pass's 500; no month card, so no bonus in its row.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIStageAward/Success/Normal/Label_Money") == "+800"));
		Assert.Equal("", m_Game.Label("UIStageAward/Success/Month/Label_Money"));
		Assert.True(role.Flags.ContainsKey(2));
		ToTheAwardsOK(m_Game);
		m_Game.Click("UIStageAward/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>() && UIs.Visible<UIMain>() && !UIs.Visible<UIStageAward>()));
		Assert.Equal(2, Role.Inst.roleData.level);
		Assert.Equal(800u, Role.Inst.roleData.money);
		Assert.Equal(54, role.Data.physical);
		ClosePuzzle();
		ChallengeStage1(role);
	}

	// Back from a won stage the lobby has forgotten the fight's roles (Stage.ChangeToTown): only its
	// twelve NPCs have HUDs, and a tap on the memoir NPC looks at it and opens its screen instead of
	// walking a hero that is gone.
	[Fact]
	public void BackFromAWonStage_OnlyTheLobbysNpcsStand_AndATapOnOneOpensItsScreen()
	{
		RoleState role = m_Game.EnterLobby("returner", "secret1", Team(7, 1, 2));
		ChallengeStage1(role);
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		ToTheAwardsOK(m_Game);
		var listBefore = UIMain.m_SecneNpcList;
		m_Game.Click("UIStageAward/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>() && !UIs.Visible<UIStageAward>()));
		ClosePuzzle();
		Assert.True(m_Game.RunUntil(() => UIMain.m_SecneNpcList != listBefore && UIMain.m_SecneNpcList.ContainsKey(EInterFaceKind.UIRecord)));
		m_Game.Run(10);
		Assert.Equal(12, m_Game.Ui.GetComponentsInChildren<UILabel>(false).Count(l => l.name == "Label_RoleName"));

		m_Game.Click(UIMain.m_SecneNpcList[EInterFaceKind.UIRecord].m_ModelController.transform);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRecord>(), 200));
		Assert.Equal(Text.Get(305202), m_Game.Label("UIMain/Main_NPC/Name"));
	}

	// The win's heroes' exp (1-1's 60, its shared reward) goes to each hero of the team: the award's
	// hero bars take it from level 1 (50 to level 2) into level 2 (10 of 100), as the stand-in raises
	// the heroes (3/0 type 64) once the role has reached level 2.
	[Fact]
	public void AStagesWin_GivesTheTeamsHeroesExp_TheirAwardBarsRiseALevel()
	{
		RoleState role = m_Game.EnterLobby("trainer", "secret1", r =>
		{
			Team(1, 1)(r);
			foreach (HeroState hero in r.Heroes)
				hero.Data.level = 1;
		});
		ChallengeStage1(role);
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");

		const string hero = "UIStageAward/Success/Heroes/Hero_0/";
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(hero + "Label_ExpPercent") && m_Game.Label("UIStageAward/Success/Normal/Label_HeroExp") == "+60"));
		Assert.True(m_Game.RunUntil(() => m_Game.Label(hero + "Label_ExpPercent") == "10.00 %"));
		Assert.Equal(Text.Get(2160) + 2, m_Game.Label(hero + "Label_Lv"));
		Assert.All(role.Heroes, h => Assert.Equal((2, 10u), (h.Data.level, h.Data.exp)));
		Assert.Equal(2, Warrior.Inst.GetWarriorByID(1).level);
	}

	// A trigger of the stage's plant (PLANT_01011, StageTriggerData 10101, on the way from the start
	// point to the bandits): the player's hero walks into it, the engine's trigger step tells its
	// listener, 10/22 goes out; the answer applies the trigger's switches and its center message.
	[Fact]
	public void EnteringAStagesTrigger_ShowsItsMessage()
	{
		RoleState role = m_Game.EnterLobby("walker", "secret1", Team(1, 1));
		ChallengeStage1(role);
		PlantObjectController trigger = Singleton<Stage>.Inst.plantObjects.Values.First(o => o.kind == EPlantObject.Trigger);
		Assert.True(trigger.gameObject.activeSelf);

		Singleton<Stage>.Inst.player.MoveToPosition(trigger.transform.position, true, EMoveSender.Player);
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(301013))));
		Assert.False(trigger.gameObject.activeSelf);
	}
}

// The world map from the puzzle road: the chapters' models and HUD, the world events (2/3 block 62)
// and the boss HUD.
public class StageWorldTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// The map opens over the lobby; a chapter not reached yet is refused; the daily event's info
	// challenges its stage (10/61), the win (10/62) ends the event and gives its rewards; back in
	// the lobby the map's chapter 1 leads to the puzzle road.
	[Fact]
	public void TheWorldMap_RefusesALockedChapter_FightsAnEvent_AndGoesBackToTheLobby()
	{
		RoleState role = m_Game.EnterLobby("traveller", "secret1", StagePuzzleTests.Team(1, 1));
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>()));
		m_Game.Click("UIPuzzle/Btn_WorldMap");
		Assert.True(m_Game.RunUntil(() => WorldMapMgr.Inst.m_CurrStatus == EWorldMapMgrStatusType.Idle && UIs.Visible<UIWorldRandomEventHUD>()));
		Assert.Equal(EStaticScene.Lobby, WorldMap.Inst.m_EnterFromScene);
		Assert.Equal(Text.Get(301000), m_Game.Label("UIWorldStageHUD/HUDRoot/Store/1/Chapters/Label"));
		Assert.True(m_Game.Visible("UIWorldRandomEventHUD/Events/Event_2/Label_Time"));

		m_Game.Click("UIWorldMap/MapRoot/Obj_World02");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(string.Format(Text.Get(2123), 10))));

		m_Game.Click("UIWorldRandomEventHUD/Events/Event_1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIWorldRandomEventInfo/Label_Title") == Text.Get(309102)));
		m_Game.Click("UIWorldRandomEventInfo/Btn_Ignore");
		Assert.True(m_Game.RunUntil(() => !m_Game.Visible("UIWorldRandomEventHUD/Events/Event_1")));
		Assert.False(UIs.Visible<UIWorldRandomEventInfo>());

		m_Game.Click("UIWorldRandomEventHUD/Events/Event_0");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIWorldRandomEventInfo/Label_Title") == Text.Get(309101)));
		m_Game.Click("UIWorldRandomEventInfo/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
		Assert.Equal(9101, Singleton<Stage>.Inst.stageId);
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIStageAward>()));
		Assert.True(DateTime.FromOADate(role.WorldEvents[101]) <= DateTime.Now);
		Assert.True(m_Game.RunUntil(() => !WorldMap.Inst.Query_IsRandomEventOpen(ERandomEventType.DailyLimited)));
		StagePuzzleTests.ToTheAwardsOK(m_Game);
		m_Game.Click("UIStageAward/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Lobby && !UIs.Visible<UIStageAward>() && !UIs.Visible<UIWaiting>(), 6000));
		m_Game.Run(60);
		Assert.True(UIs.Visible<UIMain>());
		Assert.Equal(400u, Role.Inst.roleData.money);

		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>()));
		m_Game.Click("UIPuzzle/Btn_WorldMap");
		Assert.True(m_Game.RunUntil(() => WorldMapMgr.Inst.m_CurrStatus == EWorldMapMgrStatusType.Idle && UIs.Visible<UIWorldStageHUD>()));
		m_Game.Click("UIWorldMap/MapRoot/Obj_World01");
		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UIWorldMap>() && !UIs.Visible<UIWorldStageHUD>() && UIs.Visible<UIPuzzle>() && !UIs.Visible<UIWaiting>(), 6000));
		Assert.Equal(EStaticScene.Lobby, Singleton<Stage>.Inst.m_IsTownSize);
	}
}
