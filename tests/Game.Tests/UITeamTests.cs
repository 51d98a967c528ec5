/*
 * Drives the team screen and hero pill feeding through the game harness. ThreeHeroes seeds a role
 * with three heroes, with hero 1 alone in the first team, and three exp pills. Click waits for an
 * object to be active, climbs to the nearest collider, and sends it the press, release and click
 * events. The tests check the saved team on client and server, the refusal of a team without its
 * leader, and a pill fed to hero 1.
 */
using System;
using UnityEngine;
using Xunit;

// The team (UITeam from the lobby's team button, 8/10 with 8/10 and 8/11) and the hero pills
// (UITeamHero from hero details, 5/102 with 3/0 type 64).
public class UITeamTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// Three heroes (1 to 3), hero 1 alone in the stage team, and exp pills in the bag.
	internal static void ThreeHeroes(RoleState role)
	{
		role.Data.level = 10;
		// Four team entries each get a three-place hero list; only the first entry's first place
		// is filled.
		role.Team = new DeploySaveData { teamInfo = new HeroNormalTeamData[4] };
		for (int i = 0; i < role.Team.teamInfo.Length; i++)
			role.Team.teamInfo[i].HeroIDAy = new uint[3];
		role.Team.teamInfo[0].HeroIDAy[0] = 1;
		for (ushort id = 1; id <= 3; id++)
		{
			HeroState hero = new HeroState();
			hero.Data = new WarriorSaveData { npcId = id, level = 1, star = 2, trainningValue = new uint[8], skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 }, PillsUsed = new byte[15], Fighting = 100u * id };
			hero.Bag = new WarriorSaveBagData { WarriorBagData = new WarriorBagData[6] };
			role.Heroes.Add(hero);
		}
		role.Bag.Add(new BagItem { Slot = 0, Item = new ItemSaveData(33003, 3) });
	}

	// A click on that object (or its first parent with a collider) once it shows.
	internal static void Click(GameHarness game, string path)
	{
		Transform t = null;
		// t is assigned inside the lambda, so once RunUntil succeeds it holds the found transform.
		if (!game.RunUntil(() => (t = game.Find(path)) != null && t.gameObject.activeInHierarchy, 300))
			throw new ArgumentException("no object at " + path);
		// Climbs from the object itself to the first ancestor with a collider, which is what
		// receives the events.
		while (t.GetComponent<Collider>() == null)
			t = t.parent;
		// Press, release, then click: the order a real tap sends them in.
		UICamera.Notify(t.gameObject, "OnPress", true);
		UICamera.Notify(t.gameObject, "OnPress", false);
		UICamera.Notify(t.gameObject, "OnClick", null);
	}

	[Fact]
	public void TwoHeroesJoinTheTeam_AndTheSavedTeamIsTheNextStagesTeam()
	{
		m_Game.EnterLobby("teamer", "secret1", ThreeHeroes);
		Click(m_Game, "UIFunctionColumns/Horizontal/Btn_6/18");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UITeam>()));
		// The count is three owned heroes out of every hero row in the data table.
		Assert.Equal("3/" + Data.Inst.m_HeroData.Count, m_Game.Label("UITeam/Right/Label_Count"));

		Click(m_Game, "UITeam/Right/Panel/Grid/Row/2");
		Click(m_Game, "UITeam/Right/Panel/Grid/Row/3");
		Click(m_Game, "UITeam/Left/Btn_OK");

		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UITeam>(), 300));
		// Hero 1 stays in the first place, and rows 2 and 3 fill the next two places.
		Assert.Equal(new uint[] { 1, 2, 3 }, Warrior.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy);
		lock (m_Game.Server.Sync)
			Assert.Equal(new uint[] { 1, 2, 3 }, m_Game.Server.State.FindRoleByName("teamer").Team.teamInfo[0].HeroIDAy);
	}

	[Fact]
	public void ATeamWithoutItsLeader_IsNotSaved()
	{
		m_Game.EnterLobby("leaderless", "secret1", ThreeHeroes);
		Click(m_Game, "UIFunctionColumns/Horizontal/Btn_6/18");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UITeam>()));

		// The leader's place chosen, then chosen again: it empties.
		Click(m_Game, "UITeam/Left/Models/Btn_1");
		Click(m_Game, "UITeam/Left/Models/Btn_1");
		Click(m_Game, "UITeam/Left/Btn_OK");

		// Text 2237 is shown and the team screen stays open.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(2237), 300));
		Assert.True(UIs.Visible<UITeam>());
		// The server's team is still the seeded one, with hero 1 alone.
		lock (m_Game.Server.Sync)
			Assert.Equal(new uint[] { 1, 0, 0 }, m_Game.Server.State.FindRoleByName("leaderless").Team.teamInfo[0].HeroIDAy);
	}

	[Fact]
	public void APillFedToAHero_IsSentOnClose_AndTheHeroGetsItsExp()
	{
		m_Game.EnterLobby("piller", "secret1", ThreeHeroes);
		Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMyRoles>()));
		Click(m_Game, "UIMyRoles/DragUI/0/Role/Object");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/MoreInfo/Additional/Btn_Exp")));
		Click(m_Game, "UIRoleMoreInfo/MoreInfo/Additional/Btn_Exp");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UITeamHero>()));

		// The team's heroes come first: the first place is hero 1.
		Click(m_Game, "UITeamHero/Right/Panel/Grid/Row/1");
		Click(m_Game, "UITeamHero/Btn_Close");

		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UITeamHero>(), 300));
		// One pill 33003 gives hero 1 20 exp and leaves 2 of the 3 in the bag.
		Assert.Equal(20u, Warrior.Inst.GetWarriorByID(1).exp);
		Assert.Equal(2, Bag.Inst.GetItemCount(33003));
	}
}
