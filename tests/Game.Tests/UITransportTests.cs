using System;
using UnityEngine;
using Xunit;

// The escort (UITransport), opened by the escort mission's Go (UILink): a convoy sent on the
// first mission and its reward taken (18/1, 18/2), then another player's convoy found (18/10),
// robbed (18/6) and the robber's share taken (18/7).
public class UITransportTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	static void Heroes(RoleState role, uint power)
	{
		for (ushort id = 1; id <= 2; id++)
		{
			HeroState hero = new HeroState();
			hero.Data.npcId = id;
			hero.Data.level = 30;
			hero.Data.star = 1;
			hero.Data.Fighting = power;
			hero.Data.trainningValue = new uint[8];
			hero.Data.skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 };
			hero.Data.PillsUsed = new byte[15];
			hero.Bag.WarriorBagData = new WarriorBagData[6];
			role.Heroes.Add(hero);
		}
	}

	void Click(string path)
	{
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(path)), path);
		m_Game.Click(path);
	}

	// The info page's team: the first hero of UITeam's list as the leader, then set out.
	void SendTeam()
	{
		Click("UITransport/Info/Btn_Team");
		Click("UITeam/Right/Panel/Grid/Row/1");
		Click("UITeam/Left/Btn_OK");
		Click("UITransport/Info/Btn_Go");
	}

	[Fact]
	public void Escort_AConvoysRewardThenARobbersShareOfAnotherPlayersConvoy()
	{
		RoleState other = null;
		RoleState role = m_Game.EnterLobby("tester", "secret1", r =>
		{
			r.Data.level = 44;
			Heroes(r, 500);
			other = Login.NewRole("other", "Other", 1);
			Heroes(other, 100);
			other.Escorts.Add(new Escort { Index = 1, Mission = 2, Team = new ushort[] { 1, 2, 0, 0 }, Finish = DateTime.Now.AddMinutes(30), State = 1 });
		});
		Click("UIFunctionColumns/Horizontal/Btn_2/" + (byte)EFunctionColumns.Mission);
		Click("UIMission/Missions/Grid/Bin_5/Btn_LinkOrReward");
		Click("UITransport/TransportLoop/0");
		Click("UITransport/Info/Btn_Go");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == "Choose a leader first"));
		SendTeam();
		Assert.True(m_Game.RunUntil(() => role.Escorts.Count == 1 && m_Game.Label("UITransport/Lab_Count") == "Escorts left today: 2"));
		// The first mission's convoy arrives at once: the finished tab lists it once the clock passes.
		Assert.True(m_Game.RunUntil(() => DateTime.Now > role.Escorts[0].Finish.AddSeconds(1)));
		Click("UITransport/TopTransport/Tab_Complete");
		Click("UITransport/TeamLoop/0/Result/Btn_Receive");
		Assert.True(m_Game.RunUntil(() => role.Data.money == 5000u && m_Game.Label("UIMessage/CenterMsg/Label") == "Reward received"));

		Click("UITransport/LeftMenu/Btn_Robbery");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UITransport/RobberyLoop/0/Lab_Name") == "Other"));
		Click("UITransport/RobberyLoop/0");
		SendTeam();
		Assert.True(m_Game.RunUntil(() => other.Escorts[0].RobbedBy.Contains(role.Id)));
		Assert.True(m_Game.RunUntil(() => DateTime.Now > role.Robberies[0].Finish.AddSeconds(1)));
		Click("UITransport/TopRobbery/Tab_RobberyFinish");
		Click("UITransport/RobberyTeamLoop/0/Result/Btn_Receive");
		Assert.True(m_Game.RunUntil(() => role.Data.money == 8400u));
		Assert.Equal(1, other.RobbedBy.Count);
	}
}

// The escort's convoy row (MTransportData) built in code: the rewards left after robberies.
public class UITransportUnitTests : ScreenFixture
{
	/// <summary>An item frame with the parts that SetEmpty and SetCommonInfoItem touch.</summary>
	private static UIItemFrame ItemFrame()
	{
		GameObject go = new GameObject("ItemFrame");
		UIItemFrame frame = go.AddComponent<UIItemFrame>();
		Child<UISprite>(go, "Sprite_BG");
		frame.m_FrameColorSprite = Child<UISprite>(go, "Color");
		frame.m_ItemIconSprite = Child<UISprite>(go, "Icon");
		frame.m_HeroIconSprite = Child<UISprite>(go, "HeroIcon");
		frame.m_BrokenSprite = Child<UISprite>(go, "Broken");
		frame.m_IndianaMask = Child<UISprite>(go, "Mask");
		frame.m_BluePrintObj = new GameObject("BluePrint");
		frame.m_ItemNumLabel = Child<UILabel>(go, "Num");
		return frame;
	}

	[Fact]
	public void Transport_RewardsShowTheShareLeftAfterRobberies_RoundedUp()
	{
		MTransportData row = new GameObject("Row").AddComponent<MTransportData>();
		row.m_ItemFrames = new UIItemFrame[] { ItemFrame(), ItemFrame(), ItemFrame(), ItemFrame(), ItemFrame() };
		RewardData[] rewards = new RewardData[5];
		rewards[0] = new RewardData(EReward.Money, 0, 250);
		rewards[1] = new RewardData(EReward.Item, 33016, 13);
		for (int i = 2; i < 5; i++)
			rewards[i] = new RewardData(EReward.Item, 33017, 7);
		byte[] states = { 1, 1, 1, 0, 0 };   // the last two can't be robbed

		row.SetTransportReward(rewards, states, 1);

		Assert.Equal("210", row.m_ItemFrames[0].m_ItemNumLabel.text);   // money: 84% of 250
		Assert.Equal("11", row.m_ItemFrames[1].m_ItemNumLabel.text);    // items: 13 * 5/6 = 10.8
		Assert.Equal("6", row.m_ItemFrames[2].m_ItemNumLabel.text);
		Assert.Equal("7", row.m_ItemFrames[3].m_ItemNumLabel.text);

		row.SetRobberyReward(rewards, states);

		Assert.Equal("42", row.m_ItemFrames[0].m_ItemNumLabel.text);    // the robber: 17% of the money, 42.5
		Assert.Equal("3", row.m_ItemFrames[1].m_ItemNumLabel.text);     // and a sixth of each robbable item, 2.2
		Assert.False(row.m_ItemFrames[3].m_ItemNumLabel.gameObject.activeSelf);
	}

	// The mission's own hero leads alone with twice its maximum power: no chance of an attack left.
	[Fact]
	public void Transport_APointedCaptainFarAboveTheMaximum_LeavesNoAttackChance()
	{
		Singleton<Data>.Inst.m_HeroData[3] = new HeroData { ID = 3 };
		Singleton<Warrior>.Inst.AddWarrior(3, new WarriorSaveData { npcId = 3, Fighting = 4000 });
		TransportData mission = new TransportData { PointHeroId = 3, PointSuggestFP = 1000, PointMaxFP = 2000 };

		Assert.Equal(0, Singleton<Transport>.Inst.CalculateEnemyRate(new ushort[] { 3, 0, 0, 0 }, mission));
	}
}
