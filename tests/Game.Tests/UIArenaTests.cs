using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The arena, opened as the lobby scene's NPC opens it (UIMain.OnClickOpenUI): the hall's ranks
// (31/6), an arena's opponents, the other roles and the NPCs (31/4), the arena team (UITeam, 8/31)
// and a challenge: the client's battle, both sides run by their AI (in PvP the AI is the NPC's
// AIID + 1000), its result (31/2), the award and the new rank.
public class UIArenaTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	static void Heroes(RoleState role, int count)
	{
		for (ushort id = 1; id <= count; id++)
		{
			HeroState hero = new HeroState();
			hero.Data.npcId = id;
			hero.Data.level = 5;
			hero.Data.star = 1;
			hero.Data.Fighting = 100u * id;
			hero.Data.trainningValue = new uint[8];
			hero.Data.skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 };
			hero.Data.PillsUsed = new byte[15];
			hero.Bag.WarriorBagData = new WarriorBagData[6];
			role.Heroes.Add(hero);
		}
	}

	void Click(string path)
	{
		UITeamTests.Click(m_Game, path);
	}

	[Fact]
	public void TheOpponentsAreRolesAndNpcsAboveTheRolesRank_AChallengeAsksForTheTeamFirst_AWonFightTakesTheRank()
	{
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			role.Data.level = 10;
			Heroes(role, 4);
			RoleState rival = Login.NewRole("efgh", "Efgh", 0);
			rival.Data.level = 12;
			Heroes(rival, 3);
			rival.Arena(1).NowRank = rival.Arena(1).LastRank = 9;
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIArena_Hall);
		Assert.True(m_Game.RunUntil(() => m_Game.Shows("6 vs 6"), 200));
		// Four heroes: the three-hero arena is open, the six-hero one locked.
		Assert.True(m_Game.Shows(Text.Get(80052)));
		Click("UIArena_Hall/Entries/Entry");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena>() && m_Game.Shows("Efgh"), 200));
		Assert.Equal("11", m_Game.Label("UIArena/PlayerRank"));
		Transform enemies = m_Game.Find("UIArena/Enemies");
		Assert.Equal("8", enemies.GetChild(1).Find("Rank").GetComponent<UILabel>().text);
		Assert.Equal("Efgh", enemies.GetChild(2).Find("Name").GetComponent<UILabel>().text);
		Assert.Equal("600", enemies.GetChild(2).Find("Fire").GetComponent<UILabel>().text);

		// No arena team yet: the challenge asks for one, and the team goes to the stand-in.
		Click("UIArena/Enemies/Enemy/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(80004)), 100));
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UITeam>(), 100));
		Click("UITeam/Right/Panel/Grid/Row/1");
		Click("UITeam/Right/Panel/Grid/Row/2");
		Click("UITeam/Right/Panel/Grid/Row/3");
		m_Game.Click("UITeam/Left/Btn_OK");
		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UITeam>(), 300));
		lock (m_Game.Server.Sync)
			Assert.Equal(new ushort[] { 1, 2, 3 }, m_Game.Server.State.FindRoleByName("abcd").Arena(1).Team[..3]);

		// The fight against the NPC of rank 8: won, it takes that rank; the award's box, then OK
		// goes back to the arena, asked again.
		m_Game.Run(60);
		Click("UIArena/Enemies/Enemy/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle_PVP>() && !UIs.Visible<UIArena>(), 600));
		// The NPCs fight back: a hero of the team is hurt.
		Assert.True(m_Game.RunUntil(() => Singleton<Stage>.Inst.roles.Values.Any(r => r.force == 1 && r.hpRate < 1), 3000));
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena_Award>(), 6000));
		Assert.Equal(string.Format(Text.Get(80027), 8), m_Game.Label("UIArena_Award/Rank"));
		lock (m_Game.Server.Sync)
			Assert.Equal(8, m_Game.Server.State.FindRoleByName("abcd").Arena(1).NowRank);
		m_Game.Run(200);
		Click("UIArena_Award/Boxes/Box/Btn_Box");
		m_Game.Run(90);
		Click("UIArena_Award/Btn_OK");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena>() && m_Game.Label("UIArena/PlayerRank") == "8", 600));
	}

	// A role at level 10 with its arena team, in the three-hero arena (UIArena).
	void EnterArena(Action<RoleState> setup)
	{
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			role.Data.level = 10;
			Heroes(role, 3);
			new ushort[] { 1, 2, 3 }.CopyTo(role.Arena(1).Team, 0);
			setup(role);
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIArena_Hall);
		Click("UIArena_Hall/Entries/Entry");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena>() && m_Game.Shows(Function.GetArenaName(10)), 300));
	}

	[Fact]
	public void TheRolesPortraitIsItsArenaTeamsLeader()
	{
		EnterArena(role => new ushort[] { 2, 1, 3 }.CopyTo(role.Arena(1).Team, 0));
		// The frame takes the place of the view's PlayerIcon, beside it.
		UIHeroFrame leader = m_Game.Find("UIArena/PlayerIcon").parent.Cast<Transform>().Select(t => t.GetComponent<UIHeroFrame>()).Single(f => f != null);
		Assert.Equal(Singleton<Data>.Inst.m_HeroData[2].IconIndex.ToString(), leader.m_IconSprite.spriteName);
	}

	[Fact]
	public void MoreTriesUsedThanTheVipLevelGives_LeavesNoneToChallenge()
	{
		RoleState role = null;
		EnterArena(r => role = r);
		// The day's tries (20/3): more of the arena's used than VIP 0 gives.
		lock (m_Game.Server.Sync)
		{
			role.ActivityTimes[Tables.Rows<ActivityData>("ActivityData").Where(a => a.activityKind == EActivityTag.Arena).OrderBy(a => a.Id).First().SaveIndex - 1] = 9;
			m_Game.Server.Online(role.Id).Send(20, 3, role.ActivityTimes);
		}
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIArena_Hall);
		Click("UIArena_Hall/Entries/Entry");
		byte vip = Singleton<Data>.Inst.vipData[0].PVPExtraCount;
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIArena/LastTimes") == Text.Get(80029) + " [D6CB59]0/" + vip + "[-]", 300));
	}

	[Fact]
	public void BackFromAFightTheTownIsTheStageAgain_SoTheNextChallengeLoadsItsStage()
	{
		EnterArena(role => { });
		Click("UIArena/Enemies/Enemy/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena_Award>(), 6000));
		m_Game.Run(200);
		Click("UIArena_Award/Boxes/Box/Btn_Box");
		m_Game.Run(90);
		Click("UIArena_Award/Btn_OK");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena>() && UIs.GetUI<UIArena>().IsCheckChallengeCD(), 600));
		Assert.Equal(0, Singleton<Stage>.Inst.stageId);

		// The cooldown let pass on the stand-in, the arena asked again: the next fight runs.
		lock (m_Game.Server.Sync)
			m_Game.Server.State.FindRoleByName("abcd").Arena(1).LastChallenge = default(DateTime);
		UIs.GetUI<UIArena>().NewInfoData();
		Assert.True(m_Game.RunUntil(() => !UIs.GetUI<UIArena>().IsCheckChallengeCD(), 300));
		Click("UIArena/Enemies/Enemy/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle_PVP>() && Singleton<Stage>.Inst.roles.Values.Any(r => r.force == 1 && r.hpRate < 1), 3000));
	}

	[Fact]
	public void AChallengeInTheCooldownOffersToClearIt_PaidTheNextOneFights()
	{
		EnterArena(role =>
		{
			role.Arena(1).LastChallenge = DateTime.Now;
			role.Data.HandselCash = 25;
		});
		Assert.True(m_Game.RunUntil(() => UIs.GetUI<UIArena>().IsCheckChallengeCD(), 100));
		Click("UIArena/Enemies/Enemy/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(80001)), 100));
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => !UIs.GetUI<UIArena>().IsCheckChallengeCD(), 300));
		Assert.Equal(5u, Role.Inst.roleData.HandselCash);
		Click("UIArena/Enemies/Enemy/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle_PVP>(), 600));
	}
}

// The arena's reward list (UIArena_Reward) built in code, opened for the arena's team size.
public class UIArenaUnitTests : ScreenFixture
{
	public UIArenaUnitTests() : base(true)
	{
	}

	private static Dictionary<string, UIController> OpenScreens()
	{
		return Screens();
	}

	const string ArenaRewardView = """
	{ "name": "UI_Arena_Reward",
	  "components": [ { "type": "UIArena_Reward", "fields": { "m_InstObj": { "ref": "Panel/Row" }, "m_Panel": { "ref": "Panel" } } } ],
	  "children": [
	    { "name": "Panel", "components": [ { "type": "UIPanel" }, { "type": "UIScrollView" },
	        { "type": "UIGrid", "fields": { "arrangement": "Vertical", "cellHeight": 100 } } ],
	      "children": [ { "name": "Row",
	        "components": [ { "type": "MArena_RewardObj", "fields": { "m_RankPic": { "ref": "Panel/Row/Rank" },
	          "m_RewardNumList": [ { "ref": "Panel/Row/Silver" }, { "ref": "Panel/Row/Cash" }, { "ref": "Panel/Row/Coin" }, { "ref": "Panel/Row/Ranks" } ] } } ],
	        "children": [
	          { "name": "Rank", "components": [ { "type": "UISprite" } ] },
	          { "name": "Silver", "components": [ { "type": "UILabel" } ] },
	          { "name": "Cash", "components": [ { "type": "UILabel" } ] },
	          { "name": "Coin", "components": [ { "type": "UILabel" } ] },
	          { "name": "Ranks", "components": [ { "type": "UILabel" } ] } ] } ] } ] }
	""";

	[Fact]
	public void ArenaRewards_TheArenaOpensTheRewardListOfItsOwnTeamSize()
	{
		Singleton<Data>.Inst.m_DPVPReward = new Dictionary<ushort, ArenaRewardData>();
		for (byte mode = 1; mode <= 6; mode++)   // 3, 6 and 9 heroes, then the other PVP modes
			Singleton<Data>.Inst.m_DPVPReward[mode] = new ArenaRewardData { ID = mode, ArenaMode = mode, RankOn = 1, RankDown = 1, SilverCount = mode * 100u };
		UIMain_interface top = new GameObject("UI_Main_interface").AddComponent<UIMain_interface>();
		top.m_ObjArenaCoin = new GameObject("Coin").transform;
		Child<UISprite>(top.m_ObjArenaCoin.gameObject, "ArenaCoin");
		top.m_ObjEnergy = new GameObject("Energy").transform;
		Child<UISprite>(top.m_ObjEnergy.gameObject, "Energy");
		top.m_ObjPhysical = new GameObject("Physical").transform;
		OpenScreens()[typeof(UIMain_interface).ToString()] = top;
		File.WriteAllText(Path.Combine(m_Root, "UI_Arena_Reward.json"), ArenaRewardView);
		UIArena_Reward rewards = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI_Arena_Reward"))).GetComponent<UIArena_Reward>();
		rewards.CompleteLoad(false);
		OpenScreens()[typeof(UIArena_Reward).ToString()] = rewards;
		UIArena arena = new GameObject("UI_Arena").AddComponent<UIArena>();
		Set(arena, "m_ArenaMode", 6);

		arena.Click_Reward();

		MArena_RewardObj row = rewards.m_Panel.GetComponentsInChildren<MArena_RewardObj>().Single(r => r.gameObject.activeSelf);
		Assert.Equal("200", row.m_RewardNumList[0].text);
	}
}
