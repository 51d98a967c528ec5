/*
 * Each test gets a fresh harness and enters the lobby through Enter, with a role at level 12, 50
 * exp and 1000 money plus its own setup. It then drives the screens by clicking paths, by sending
 * OnClick to rows found at run time, or by calling the lobby's open calls. After each action it
 * runs engine frames until the answer shows. The assertions read both the screen (labels, center
 * messages, visible screens) and m_Role, the role that EnterLobby returns. All helpers share
 * m_Game, and only Enter sets m_Role, so every test calls Enter first; Dispose tears the harness
 * down afterwards.
 */
using System;
using UnityEngine;
using Xunit;

// Activities, welfare, missions and the side games against the server's stand-in: each opened
// from the lobby by its button (the function column's, the toolbar's), the activity screens by a
// mission's or a feat's Go or the way the lobby scene's activity NPCs open them
// (UIMain.OnClickOpenUI; the scene has none here).
public class ActivitiesTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance of this class for each test, so each test has its own harness,
	/// disposed in Dispose.
	/// </summary>
	readonly GameHarness m_Game = new GameHarness();
	/// <summary>
	/// Null until Enter runs. Tests compare its Data with the client's view (Role.Inst) to check
	/// that a claim was kept, not just shown.
	/// </summary>
	RoleState m_Role;

	public void Dispose()
	{
		m_Game.Dispose();
	}

	/// <summary>
	/// The setup runs after the base values, so it can override them; one test raises the level to
	/// 30 this way. The money sums in the tests start from the 1000 set here, so a reward of 500
	/// shows as 1500. Waiting for UIFunctionColumns makes sure the lobby answers clicks before the
	/// test starts.
	/// </summary>
	void Enter(Action<RoleState> setup = null)
	{
		m_Role = m_Game.EnterLobby("tester", "secret1", role =>
		{
			role.Data.level = 12;
			role.Data.exp = 50;
			role.Data.money = 1000;
			if (setup != null)
				setup(role);
		});
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIFunctionColumns>()));
	}

	/// <summary>
	/// Opens a screen the way the lobby's activity NPCs do; the default 60 frames give the screen
	/// time to load and get its server answer.
	/// </summary>
	void Open(EInterFaceKind kind, int frames = 60)
	{
		UIs.GetUI<UIMain>().OnClickOpenUI(kind);
		m_Game.Run(frames);
	}

	// A lobby button (a column's path, or the toolbar's function number), then the screen's answer.
	void Press(string path, int frames = 60)
	{
		m_Game.Click(path);
		m_Game.Run(frames);
	}

	/// <summary>
	/// Toolbar buttons are named by the function's byte value, so the path holds the enum's number,
	/// not its name.
	/// </summary>
	static string Toolbar(EFunctionColumns function)
	{
		return "UIMain/UI/Left/" + (byte)function;
	}

	/// <summary>
	/// Returns false when the frames run out, which is why each call is wrapped in Assert.True; the
	/// default is 600 frames.
	/// </summary>
	bool Wait(Func<bool> done, int frames = 600)
	{
		return m_Game.RunUntil(done, frames);
	}

	// The n-th copy (from 1) of a list's row that the screen shows.
	Transform Row(string list, int n)
	{
		// Only active rows are counted, because a list keeps hidden copies. With n = 2 and rows
		// active, hidden, active, the third child is returned; with too few active rows the result
		// is null.
		Transform parent = m_Game.Find(list);
		foreach (Transform row in parent)
			if (row.gameObject.activeSelf && --n == 0)
				return row;
		return null;
	}

	// A center message with that text among those the screen shows.
	bool Message(string text)
	{
		Transform messages = m_Game.Find("UIMessage");
		// False while no message root exists yet, so a Wait simply keeps polling.
		if (messages == null)
			return false;
		// Only labels active in the hierarchy count, so messages that were shown earlier and then
		// hidden do not match.
		foreach (UILabel label in messages.GetComponentsInChildren<UILabel>())
			if (label.gameObject.activeInHierarchy && label.text == text)
				return true;
		return false;
	}

	/// <summary>
	/// Sends OnClick straight to a transform found at run time (a row or tab) instead of going by a
	/// fixed path.
	/// </summary>
	void Click(Transform button)
	{
		UICamera.Notify(button.gameObject, "OnClick", null);
	}

	[Fact]
	public void LoginAward_TakesTheDaysAndTheStreaksRewardsOnce()
	{
		Enter();
		Press(Toolbar(EFunctionColumns.DailyLoginAward));
		// Opening the screen claims on its own; the wait ends when the bag holds 3 of item 33057.
		Assert.True(Wait(() => Singleton<Bag>.Inst.GetItemCount(33057) == 3));
		// The claims' pushes can come before their replies: a click while a claim waits is swallowed.
		System.Type screen = typeof(Main).Assembly.GetType("UILoginAward");
		// The screen type is looked up by name in Main's assembly and its auto-receive flags are
		// read by reflection. The wait lasts until both claims have finished, so the later click
		// is not swallowed.
		Component award = m_Game.Find("UILoginAward").gameObject.GetComponent(screen);
		Assert.True(Wait(() => !(bool)screen.GetField("m_IsAutoReceiveDaily").GetValue(award) && !(bool)screen.GetField("m_IsAutoReceiveContinue").GetValue(award)));
		// Both bits 1 and 4 must be set in the flag, whatever the other bits hold; the money went
		// from 1000 to 2000.
		Assert.Equal(5, m_Role.Data.dailyAwardFlag & 5);
		Assert.Equal(2000u, m_Role.Data.money);
		Assert.Equal("Day 1 reward", m_Game.Label("UILoginAward/Lab_DailyLogin"));

		// A second Receive brings only message 550036, and the money stays at 2000.
		m_Game.Click("UILoginAward/Btn_Receive");
		Assert.True(Wait(() => Message(Text.Get(550036u))));
		Assert.Equal(2000u, m_Role.Data.money);
	}

	[Fact]
	public void Missions_ADoneMissionAndTheScoreRewardAreTakenOnce()
	{
		Enter();
		Press("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		Assert.Equal("50/10", m_Game.Label("UIMission/Missions/Grid/Bin_0/Lab_Count"));
		Assert.Equal("[ffb996]Lv 30[-]", m_Game.Label("UIMission/Missions/Grid/Bin_2/Lab_Level"));

		// Claiming the done row adds 20 to the total score and takes the money from 1000 to 1500.
		m_Game.Click("UIMission/Missions/Grid/Bin_0/Btn_LinkOrReward");
		Assert.True(Wait(() => m_Game.Label("UIMission/Lab_TotalFraction") == "20"));
		Assert.Equal(1500u, m_Role.Data.money);
		// The same row clicked again and then the score reward take the money to 2500. The 60
		// extra frames show that no further grant follows.
		m_Game.Click("UIMission/Missions/Grid/Bin_0/Btn_LinkOrReward");
		m_Game.Click("UIMission/Btn_Receive");
		Assert.True(Wait(() => m_Role.Data.money == 2500u));
		m_Game.Run(60);
		Assert.Equal(2500u, m_Role.Data.money);
	}

	// The feats' child tab with that label (other areas add tabs of their own).
	void FeatsTab(string label)
	{
		// Tabs are matched by their label text among the active ones. If none matches, the method
		// throws, so a missing tab fails the test at once.
		foreach (Transform tab in m_Game.Find("UIFeats/ChildTabs"))
			if (tab.gameObject.activeSelf && tab.Find("Label").GetComponent<UILabel>().text == label)
			{
				Click(tab);
				m_Game.Run(30);
				return;
			}
		throw new InvalidOperationException("no feats tab " + label);
	}

	[Fact]
	public void Feats_AFeatsRewardAndATitleWorn()
	{
		Enter();
		Press("UIFunctionColumns/Horizontal/Btn_3/" + (byte)EFunctionColumns.Achievement, 120);
		FeatsTab("Growth");
		Assert.Equal("First steps", m_Game.Label("UIFeats/List/Row1/Lab_Name"));
		Assert.Equal("12/30", m_Game.Label("UIFeats/List/Row3/Lab_Progress"));
		// The growth row's reward takes the money from 1000 to 1500.
		m_Game.Click("UIFeats/List/Row1/Btn");
		Assert.True(Wait(() => m_Role.Data.money == 1500u));

		FeatsTab("Titles");
		Assert.Equal("Newcomer", m_Game.Label("UIFeats/List/Row1/Lab_Name"));
		// The first click on the title makes the button show text 550064; the second click wears
		// the title. After that, both the client appearance and the server role hold title 4.
		m_Game.Click("UIFeats/List/Row1/Btn");
		Assert.True(Wait(() => m_Game.Label("UIFeats/List/Row1/Btn/Label").Contains(Text.Get(550064))));
		m_Game.Click("UIFeats/List/Row1/Btn");
		Assert.True(Wait(() => Role.Inst.appearanceData.achievementId == 4));
		Assert.Equal(4, m_Role.Title);
		Assert.Equal("Newcomer", m_Game.Label("UIFeats/Using/Label"));
	}

	[Fact]
	public void Feats_TheTreasureHuntersGoOpensTheTreasureHunt()
	{
		Enter();
		Press("UIFunctionColumns/Horizontal/Btn_3/" + (byte)EFunctionColumns.Achievement, 120);
		FeatsTab("Growth");
		Assert.Equal("Treasure hunter", m_Game.Label("UIFeats/List/Row5/Lab_Name"));
		Assert.Equal("0/5", m_Game.Label("UIFeats/List/Row5/Lab_Progress"));
		// The row's Go opens the treasure hunt. Combining with no shards only shows the message.
		m_Game.Click("UIFeats/List/Row5/Btn");
		Assert.True(Wait(() => UIs.Visible<UIIndiana>()));
		m_Game.Click("UIIndiana/Main/Btn_Combine");
		Assert.True(Wait(() => Message("Gather all the shards first")));
	}

	[Fact]
	public void Missions_AnActivityMissionsGoOpensTheActivities_ACountedTryDoesIt()
	{
		Enter();
		Press("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		// Row 4 shows none of its three tries yet; row 3's Go is used to reach the activities.
		Assert.Equal("0/3", m_Game.Label("UIMission/Missions/Grid/Bin_4/Lab_Count"));
		m_Game.Click("UIMission/Missions/Grid/Bin_3/Btn_LinkOrReward");
		Assert.True(Wait(() => UIs.Visible<UIActivity>()));
		m_Game.Run(120);
		Assert.Equal("Drinking contest", Row("UIActivity/Contents/Slide/Grid", 1).Find("Lab_Name").GetComponent<UILabel>().text);
		Click(Row("UIActivity/Contents/Slide/Grid", 1).Find("Btn_Start"));
		Assert.True(Wait(() => UIs.Visible<UIActivity_Pinjiu>()));
		// The game counts as it ends (22/18).
		Assert.True(Wait(() => UIs.Visible<UIScores_Activities>(), 900));
		// After the game, the mission row reads 1/1 and message 550059 is up.
		Assert.True(Wait(() => m_Game.Label("UIMission/Missions/Grid/Bin_3/Lab_Count") == "1/1"));
		Assert.True(Message(Text.Get(550059u)));
		m_Game.Click("UIScores_Activities/ScorePage/Btn_GetReward");
		// The score reward takes the money from 1000 to 3000, and the mission's own reward then
		// adds 600 (3600).
		Assert.True(Wait(() => m_Role.Data.money == 3000u));
		m_Game.Click("UIMission/Missions/Grid/Bin_3/Btn_LinkOrReward");
		Assert.True(Wait(() => m_Role.Data.money == 3600u));
	}

	[Fact]
	public void Activities_TheHamburgerFeastWaitsForLevelThirty()
	{
		Enter();
		Press("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		m_Game.Click("UIMission/Missions/Grid/Bin_4/Btn_LinkOrReward");
		Assert.True(Wait(() => UIs.Visible<UIActivity>()));
		m_Game.Run(120);
		// At level 12 the third row refuses with text 2073 formatted with 30.
		Click(Row("UIActivity/Contents/Slide/Grid", 3).Find("Btn_Start"));
		Assert.True(Wait(() => Message(string.Format(Text.Get(2073), 30))));
	}

	// At level 30 the feast opens (20/71): the first time its dialog, then the tip starts the
	// matching game; when the time is up its score (20/72) gives the row's reward.
	[Fact]
	public void Activities_AHamburgerFeastsScoreGivesTheRowsReward()
	{
		// The setup lifts the role to level 30, which the feast needs.
		Enter(role => role.Data.level = 30);
		Press("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		m_Game.Click("UIMission/Missions/Grid/Bin_4/Btn_LinkOrReward");
		Assert.True(Wait(() => UIs.Visible<UIActivity>()));
		m_Game.Run(120);
		Click(Row("UIActivity/Contents/Slide/Grid", 3).Find("Btn_Start"));
		Assert.True(Wait(() => m_Game.Visible("UIDialog/Btn_Skip")));
		m_Game.Click("UIDialog/Btn_Skip");
		Assert.True(Wait(() => m_Game.Visible("UIEyeSight/Tip/BG")));
		m_Game.Click("UIEyeSight/Tip/BG");
		// Up to 4000 frames, so the game's timer can run out.
		Assert.True(Wait(() => UIs.Visible<UIScores_Activities>(), 4000));
		m_Game.Click("UIScores_Activities/ScorePage/Btn_GetReward");
		// Waits on the client's money first, then checks that the server role agrees and counted
		// one feast.
		Assert.True(Wait(() => Role.Inst.roleData.money == 2500u));
		Assert.Equal(2500u, m_Role.Data.money);
		Assert.Equal(1, m_Role.ActivityTimes[16]);
	}

	[Fact]
	public void DrinkingGame_ACountedGameGivesTheRowsRewardsAndTheComboTitle()
	{
		Enter();
		Open(EInterFaceKind.UIActivity_Limit, 120);
		Transform row = Row("UIActivity/Contents/Slide/Grid", 1);
		Assert.Equal("Drinking contest", row.Find("Lab_Name").GetComponent<UILabel>().text);
		Click(row.Find("Btn_Start"));
		Assert.True(Wait(() => UIs.Visible<UIActivity_Pinjiu>()));
		m_Game.Run(120);
		// Four drinks with 3 frames between them make a combo of 4.
		for (int i = 0; i < 4; i++)
		{
			m_Game.Click("UIActivity_Pinjiu/Btn_Drink");
			m_Game.Run(3);
		}
		Assert.Equal("4", m_Game.Label("UIActivity_Pinjiu/Lab_Combo"));
		Assert.True(Wait(() => UIs.Visible<UIScores_Activities>(), 900));
		// The score of 100 earns 2000 money (to 3000), 5 HandselCash, the title "Tipsy" and one
		// counted try.
		Assert.Equal("100", m_Game.Label("UIScores_Activities/ScorePage/Lab_Score"));

		m_Game.Click("UIScores_Activities/ScorePage/Btn_GetReward");
		Assert.True(Wait(() => m_Game.Label("UIScores_Activities/RewardPage/Object/GetTitle/Label") == "Tipsy"));
		Assert.Equal(3000u, m_Role.Data.money);
		Assert.Equal(5u, m_Role.Data.HandselCash);
		Assert.Equal(1, m_Role.ActivityTimes[2]);
	}

	[Fact]
	public void MysteryScroll_APointLearnsASkillsFirstLevel()
	{
		Enter();
		Press("UIFunctionColumns/Horizontal/Btn_4/" + (byte)EFunctionColumns.MysteryScroll);
		// A level-12 role has 12 talent points. Upgrading Skill2 leaves 11 and sets
		// ScrollLevels[1] to 1, so the index is zero-based.
		Assert.Equal("Talent points left: 12", m_Game.Label("UIMysteryScroll/Talent/Lab_Points"));
		m_Game.Click("UIMysteryScroll/Talent/Choose/Skill2");
		m_Game.Click("UIMysteryScroll/Talent/Info/Btn_Upgrade");
		Assert.True(Wait(() => m_Game.Label("UIMysteryScroll/Talent/Lab_Points") == "Talent points left: 11"));
		Assert.Equal(1, m_Role.ScrollLevels[1]);
		Assert.Equal("Swift wind I", m_Game.Label("UIMysteryScroll/Talent/Info/Lab_Name"));
	}

	// The expedition's progress (login block 67) skips the picker; its first stage is fought with
	// the team chosen (10/71), auto battle wins it (10/72) and the next stage opens.
	[Fact]
	public void Expedition_ItsProgressSkipsThePicker_AFightWonPassesTheStage()
	{
		Enter(role =>
		{
			// Difficulty 1 loads as the Easy schedule, checked below. The one hero at level 30 is
			// the team chosen later.
			role.ExpeditionDifficulty = 1;
			role.Heroes.Add(new HeroState
			{
				Data = new WarriorSaveData { npcId = 1, level = 30, star = 2, trainningValue = new uint[8], skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 }, PillsUsed = new byte[15] },
				Bag = new WarriorSaveBagData { WarriorBagData = new WarriorBagData[6] },
			});
		});
		Assert.Equal(MExpedition_Manager.EDifficultylndex.Easy, Singleton<MExpedition_Manager>.Inst.m_Schedule.Difficultylndex);
		Open(EInterFaceKind.UIActivity_Limit, 120);
		Click(Row("UIActivity/Contents/Slide/Grid", 3).Find("Btn_Start"));
		Assert.True(Wait(() => UIs.Visible<UIExpedition>()));
		// The difficulty picker stays hidden because progress already exists.
		Assert.False(m_Game.Visible("UIExpedition/Select"));
		m_Game.Click("UIExpedition/Checkpoints/Point1/Btn");
		Assert.True(Wait(() => m_Game.Visible("UIExpedition/Information/Panel")));
		Assert.Equal("1/8", m_Game.Label("UIExpedition/Information/Panel/Lab_Location"));
		m_Game.Click("UIExpedition/Information/Panel/Btn_Go");
		Assert.True(Wait(() => UIs.Visible<UITeam>()));
		m_Game.Click("UITeam/Right/Panel/Grid/Row/1");
		m_Game.Click("UITeam/Left/Btn_OK");
		// Up to 20000 frames for the stage to load and reach Normal before auto battle is pressed.
		Assert.True(Wait(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		Assert.True(Wait(() => m_Game.Visible("UIStageAward/Btn_Yes"), 20000));
		// The won stage moves the index to 1 and keeps some hp for it.
		Assert.Equal(1, m_Role.ExpeditionIndex);
		Assert.True(m_Role.ExpeditionHp[1] > 0);
	}

	// The material trial (UIActivity_Matreial beside UIActivity's material page, opened by a
	// mission's Go): a page's row asks its state (20/60), UITeam's team enters its stage (20/76),
	// auto battle wins it and the row's reward comes (20/77).
	[Fact]
	public void MaterialTrial_APagesStageIsFoughtWithTheTeamForTheRowsReward()
	{
		// ThreeHeroes gives UITeam heroes to choose from.
		Enter(role => UITeamTests.ThreeHeroes(role));
		Singleton<UILink>.Inst.OpenUI((byte)EUILink.Trial);
		Assert.True(Wait(() => UIs.Visible<UIActivity_Matreial>()));
		m_Game.Run(60);
		Assert.Equal("Rare materials", m_Game.Label("UIActivity_Matreial/Pages/Page#2/Label"));
		Click(Row("UIActivity/Contents/Slide/Grid", 1).Find("Btn_Start"));
		Assert.True(Wait(() => UIs.Visible<UITeam>()));
		// Pressing OK before a leader is chosen only shows the message; choosing row 1 then lets
		// the team enter.
		m_Game.Click("UITeam/Left/Btn_OK");
		Assert.True(Wait(() => Message("Choose a leader first")));
		m_Game.Click("UITeam/Right/Panel/Grid/Row/1");
		m_Game.Click("UITeam/Left/Btn_OK");
		Assert.True(Wait(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		// The win's reward takes the money from 1000 to 3500 and counts one try of activity 18.
		Assert.True(Wait(() => m_Role.Data.money == 3500u, 20000));
		Assert.Equal(1, m_Role.ActivityTimes[18]);
	}

	// The treasure hunt's snatch: a shard's "Snatch it" lists the rivals (6/53), a rival's snatch
	// is fought on the snatch's stage (6/51, 6/58), auto battle wins it and the hunt row's reward
	// comes (6/59).
	[Fact]
	public void TreasureHunt_ASnatchIsFoughtAndItsWinRewarded()
	{
		Enter(role => UITeamTests.ThreeHeroes(role));
		Singleton<UILink>.Inst.OpenUI((byte)EUILink.UIIndiana);
		Assert.True(Wait(() => UIs.Visible<UIIndiana>()));
		m_Game.Run(60);
		m_Game.Click("UIIndiana/Main/Shards/Shard_0");
		// The shard asks in a UICheckBox; its No leads on to the rival list.
		Assert.True(Wait(() => m_Game.Visible("UICheckBox/Btn_No")));
		m_Game.Click("UICheckBox/Btn_No");
		// The wait lasts until the first rival's name is filled in, not just until its button
		// shows.
		Assert.True(Wait(() => m_Game.Visible("UIIndiana/Sub/Select/Bars/Player_0/Animation/PlayOnce") && m_Game.Label("UIIndiana/Sub/Select/Bars/Player_0/Lab_Name") != ""));
		m_Game.Click("UIIndiana/Sub/Select/Bars/Player_0/Animation/PlayOnce");
		Assert.True(Wait(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		Assert.True(Wait(() => UIs.Visible<UIIndianaSingleRunReward>(), 20000));
		Assert.Equal(2000u, m_Role.Data.money);
		// The win adds 1000 money and logs a Hunt.
		Assert.Equal(EIndianaType.Hunt, m_Role.IndianaLogs[0].Type);
	}

	[Fact]
	public void Drum_BeatsTheDrumsTheRoleHasAndListsThem()
	{
		Enter(role => role.Bag.Add(new BagItem { Slot = 0, Item = new ItemSaveData(33057, 2) }));
		// The toolbar's drum asks (UICheckBox) to walk to the city's drum, whose strike opens
		// UITenshaDan; there is no drum in the scene here, so the screen opens as the strike ends.
		UIs.OpenUI<UITenshaDan>();
		m_Game.Run(60);
		// A third Add still shows 2, since the count cannot pass the drums held.
		m_Game.Click("UITenshaDan/Pages/Tensha/Btn_Add");
		m_Game.Click("UITenshaDan/Pages/Tensha/Btn_Add");
		m_Game.Click("UITenshaDan/Pages/Tensha/Btn_Add");
		Assert.Equal("2", m_Game.Label("UITenshaDan/Pages/Tensha/Lab_UseCount"));
		m_Game.Click("UITenshaDan/Pages/Tensha/Btn_Use");
		Assert.True(Wait(() => Message("tester beat the drum 2 times!")));
		// Using both drums empties the bag; the help tab then lists 2, and another Use finds no
		// drums.
		Assert.Empty(m_Role.Bag);
		m_Game.Click("UITenshaDan/Tabs/1");
		Assert.True(Wait(() => m_Game.Label("UITenshaDan/Pages/HelpPower/List/0/Label_Count") == "2"));
		m_Game.Click("UITenshaDan/Tabs/0");
		m_Game.Click("UITenshaDan/Pages/Tensha/Btn_Use");
		Assert.True(Wait(() => Message("Not enough drums")));
	}

	[Fact]
	public void ClickGame_ACountedGameKeepsItsBestScoreAndGivesTheRowsReward()
	{
		Enter();
		Open(EInterFaceKind.UIActivity_Game, 120);
		Click(Row("UIActivity/Contents/Slide/Grid", 2).Find("Btn_Start"));
		Assert.True(Wait(() => UIs.Visible<UIClickAddOne>()));
		m_Game.Click("UIClickAddOne/Btn_Start");
		// The timer label reading 10 marks the game as running, so the clicks count.
		Assert.True(Wait(() => m_Game.Label("UIClickAddOne/Lab_Time") == "10"));
		for (int i = 0; i < 7; i++)
			m_Game.Click("UIClickAddOne/Btn_Target");
		Assert.True(Wait(() => UIs.Visible<UIScores_Activities>(), 900));
		m_Game.Click("UIScores_Activities/ScorePage/Btn_GetReward");
		Assert.True(Wait(() => m_Role.Data.money == 2500u));
		// Seven hits are kept as the best score, and the row's reward brings the money to 2500.
		Assert.Equal(7u, m_Role.ActivityScores[(int)EActivityScore.ActivityClickAddOneScore]);
	}

	[Fact]
	public void Welfare_TheFirstDaysRowIsTakenOnce()
	{
		Enter();
		// The welfare button shows only after the lobby has settled, so the test waits for it
		// before pressing.
		Assert.True(Wait(() => m_Game.Visible(Toolbar(EFunctionColumns.Welfare))));
		Press(Toolbar(EFunctionColumns.Welfare));
		Assert.True(Wait(() => UIs.Visible<UIWelfare>()));
		m_Game.Click("UIWelfare/ScrollView/Btn_1/Animation/Btn");
		Assert.True(Wait(() => Role.Inst.roleData.money == 3000u));
		Assert.Equal(3000u, m_Role.Data.money);
		// A second click on the taken row leaves the money at 3000.
		m_Game.Click("UIWelfare/ScrollView/Btn_1/Animation/Btn");
		m_Game.Run(60);
		Assert.Equal(3000u, m_Role.Data.money);
	}

	// The surprise gifts from the toolbar: the growth fund bought for gold (5/90) gives the gold of
	// the levels reached (2/46), the spending counts for the seven days' chest (44/3, 20/80, 20/81),
	// the money tree's second shake asks for deposited gold (22/21).
	[Fact]
	public void SurpriseGifts_TheFundsLevelsTheSevenDaysChestAndTheMoneyTree()
	{
		const string page = "UIWelfare_Surprise/Pages/";
		// A VIP 1 role at level 25 with 2000 HandselCash can buy the fund.
		Enter(role => { role.Data.level = 25; role.Data.vip = 1; role.Data.HandselCash = 2000; });
		Press(Toolbar(EFunctionColumns.UIWelfare_Surprise));
		Assert.True(Wait(() => UIs.Visible<UIWelfare_Surprise>()));
		m_Game.Click("UIWelfare_Surprise/Main/Drag/Btn_7");
		m_Game.Click(page + "Tab5/Btn_FundBuy");
		Assert.True(Wait(() => m_Game.Visible("UICheckBox/Btn_Yes")));
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(Wait(() => m_Game.Label(page + "Tab5/Btn_FundBuy/Animation/Label") == "Receive"));
		// Buying leaves 850. The next click receives 100 (950), and a third gets message 611014.
		Assert.Equal(850u, m_Role.Data.HandselCash);
		m_Game.Click(page + "Tab5/Btn_FundBuy");
		Assert.True(Wait(() => m_Role.Data.HandselCash == 950u));
		m_Game.Click(page + "Tab5/Btn_FundBuy");
		Assert.True(Wait(() => Message(Text.Get(611014u))));

		m_Game.Click("UIWelfare_Surprise/Main/Drag/Btn_12");
		Assert.True(Wait(() => m_Game.Label(page + "Tab9/Btn_GetReward/Label") == "Receive"));
		m_Game.Click(page + "Tab9/Btn_GetReward");
		// The chest's reward takes the money from 1000 to 2000, and the button then reads
		// Received.
		Assert.True(Wait(() => m_Role.Data.money == 2000u));
		Assert.True(Wait(() => m_Game.Label(page + "Tab9/Btn_GetReward/Label") == "Received"));

		m_Game.Click("UIWelfare_Surprise/Main/Drag/Btn_6");
		m_Game.Click(page + "Tab4/GUI/Btn_Shake");
		// The first shake gives 10; the second asks for deposited gold and leaves the tree at
		// stage 1.
		Assert.True(Wait(() => m_Game.Label(page + "Tab4/GUI/Lab_TotalMoney") == "10"));
		m_Game.Click(page + "Tab4/GUI/Btn_Shake");
		Assert.True(Wait(() => Message(Text.Get(622457u))));
		Assert.Equal(1u, m_Role.MoneyTreeStage);
	}
}
