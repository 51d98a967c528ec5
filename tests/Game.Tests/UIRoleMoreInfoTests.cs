using System;
using UnityEngine;
using Xunit;

// Heroes: UIMyRoles from the lobby's heroes button, a hero's details (UIRoleMoreInfo): captain
// (8/10), star up (8/22), universal tokens (8/24 through UIBagMergeInfo), training (8/21), skills
// (8/5, and all at once 8/9), relations (HeroData, GreenData), and inviting a hero from the overview (8/23 with 8/1, UIGetHero).
public class UIRoleMoreInfoTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// Hero 2 (Mei Lan, star 2) with 70 of its tokens, and 5 universal tokens.
	static void Tokens(RoleState role)
	{
		UITeamTests.ThreeHeroes(role);
		role.Data.money = 15000;
		role.Bag.Add(new BagItem { Slot = 1, Item = new ItemSaveData(42002, 70) });
		role.Bag.Add(new BagItem { Slot = 2, Item = new ItemSaveData(33073, 5) });
	}

	void OpenHero(string account, int index)
	{
		m_Game.EnterLobby(account, "secret1", Tokens);
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMyRoles>()));
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/" + index + "/Role/Object");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRoleMoreInfo>()));
	}

	[Fact]
	public void AHeroBecomesCaptain_ThenRisesAStarForTokensAndSilver_ThenTakesUniversalTokens()
	{
		OpenHero("starer", 2);
		ushort hero = (ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID;
		Assert.Equal(2, hero);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Additional/Btn_Captain");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIRoleMoreInfo/MoreInfo/Additional/Btn_Captain/Label") == Text.Get(380), 300));
		Assert.Equal(2u, Warrior.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0]);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_1");
		Assert.Equal("[FCFAD1]70/60", m_Game.Label("UIRoleMoreInfo/UpgradeInfo/EvolutionRequire"));
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/UpgradeInfo/Btn_Evolution");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(hero).star == 3, 300));
		Assert.Equal(12000u, Role.Inst.roleData.money);
		Assert.Equal(10, Bag.Inst.GetItemCount(42002));

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/UpgradeInfo/Btn_Universal");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBagMergeInfo>()));
		UITeamTests.Click(m_Game, "UIBagMergeInfo/TypeNum/Btn_Add");
		UITeamTests.Click(m_Game, "UIBagMergeInfo/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => Bag.Inst.GetItemCount(42002) == 12, 300));
		Assert.Equal(3, Bag.Inst.GetItemCount(33073));
	}

	[Fact]
	public void ATrainingRollIsKept_AndPaidInSilver()
	{
		OpenHero("trainer", 0);
		ushort hero = (ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID;
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_4");
		Assert.Equal("300", m_Game.Label("UIRoleMoreInfo/AlchemyInfo/Prices/Price_1/Label_2"));

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/AlchemyInfo/Button1/Btn_Silver");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/AlchemyInfo/Button2"), 300));
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/AlchemyInfo/Button2/Btn_Keep");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(hero).trainningTimes == 1, 300));
		Assert.Equal(14700u, Role.Inst.roleData.money);
	}

	[Fact]
	public void ASkillRisesForSilver_ButNotPastItsHerosLevel()
	{
		// The list's second hero is hero 3, at level 2 here.
		m_Game.EnterLobby("skiller", "secret1", role => { Tokens(role); role.Heroes[2].Data.level = 2; });
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/1/Role/Object");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_3");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/SkillInfo/Upgrade/Btn_Upgrade")));

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/SkillInfo/Upgrade/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(3).skillLv[1] == 2, 300));
		Assert.Equal(14800u, Role.Inst.roleData.money);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/SkillInfo/Upgrade/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(2195), 300));
		lock (m_Game.Server.Sync)
			Assert.Equal(2, m_Game.Server.State.FindRoleByName("skiller").FindHero(3).Data.skillLv[1]);
	}

	[Fact]
	public void AHeroWithEnoughTokens_IsInvitedFromTheOverview()
	{
		// Hero 4 (Hua Ying, the first sect's second hero) isn't the role's; 30 tokens invite it.
		m_Game.EnterLobby("inviter", "secret1", role => { Tokens(role); role.Bag.Add(new BagItem { Slot = 3, Item = new ItemSaveData(42004, 30) }); });
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/Btn_Overview");
		Transform slot = null;
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRoleMoreInfo>() && (slot = Array.Find(m_Game.Find("UIRoleMoreInfo/OverviewInfo/DragUI").GetComponentsInChildren<Transform>(false), t => t.name.StartsWith("4_"))) != null));
		Assert.Equal("30/30", slot.parent.GetComponent<UILabel>("Label").text);

		UICamera.Notify(slot.gameObject, "OnClick", null);
		UITeamTests.Click(m_Game, "UICheckBox/Btn_Yes");

		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIGetHero>(), 300));
		Assert.Equal(1, Warrior.Inst.GetWarriorByID(4).level);
		Assert.Equal(0, Bag.Inst.GetItemCount(42004));
		Assert.Equal(13500u, Role.Inst.roleData.money);
	}
	[Fact]
	public void TheRelationsPage_ShowsTheHerosRelations_AndWhatTheFormedOnesAdd()
	{
		OpenHero("relater", 2);
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Btn_Connection");
		const string Page = "UIRoleMoreInfo/ConnectionInfo/";
		Assert.Equal(Text.Get(419201), m_Game.Label(Page + "Panel/HeroRelation_0/Label"));
		Assert.Equal(Text.Get(419205), m_Game.Label(Page + "Panel/HeroRelation_2/Label"));
		// Heroes 1 and 3 are the role's, 4 isn't: two relations of star sum 4 (GreenData 1 and 4).
		Assert.True(m_Game.Visible(Page + "Panel/HeroRelation_1/Active"));
		Assert.False(m_Game.Visible(Page + "Panel/HeroRelation_2/Active"));
		Assert.Contains(Text.Get(5008) + "[-][CC0000]150", m_Game.Label(Page + "Label_Value"));
	}

	[Fact]
	public void AllSkillsRiseToTheHerosLevel_AndTheSecretBookSkillIsLearntWithItsBook()
	{
		m_Game.EnterLobby("allskiller", "secret1", role =>
		{
			Tokens(role);
			role.Heroes[2].Data.level = 3;
			role.Bag.Add(new BagItem { Slot = 3, Item = new ItemSaveData(33074, 1) });
		});
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/1/Role/Object");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_3");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/SkillInfo/Btn_OnceUpgrade");

		// Five learnt skills from 1 to 3 for 200 and 300 silver each; the book teaches skill 7, and
		// the next level would want another book (8/9: 1, 2).
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(3).skillLv[6] == 1, 300));
		Assert.Equal(new ushort[] { 3, 3, 3, 0, 3, 3, 1 }, Warrior.Inst.GetWarriorByID(3).skillLv);
		Assert.Equal(12500u, Role.Inst.roleData.money);
		Assert.Equal(0, Bag.Inst.GetItemCount(33074));
		Assert.Equal("[fcfad2]Level [fbef66]3", m_Game.Label("UIRoleMoreInfo/SkillInfo/Skills/Skill_1/Label_2"));
	}
}
