using System;
using System.Collections.Generic;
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
		// ThreeHeroes gives the role heroes 1 to 3, and 15000 silver is the base for every money
		// figure below. For example, one training roll at 300 leaves 14700.
		UITeamTests.ThreeHeroes(role);
		role.Data.money = 15000;
		// Item 42002 is hero 2's tokens and 33073 the universal ones; later tests add 42004 for
		// hero 4 by the same numbering.
		role.Bag.Add(new BagItem { Slot = 1, Item = new ItemSaveData(42002, 70) });
		role.Bag.Add(new BagItem { Slot = 2, Item = new ItemSaveData(33073, 5) });
	}

	/// <summary>
	/// The index is the hero's place in UIMyRoles' DragUI, not its id: index 2 opens hero 2, and
	/// index 1 opens hero 3.
	/// </summary>
	void OpenHero(string account, int index)
	{
		m_Game.EnterLobby(account, "secret1", Tokens);
		// Btn_7/6 is the heroes button. Like every column button, it is named Btn_ plus the slot,
		// then the function.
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
		// The captaincy shows in the deploy data: hero 2 now heads team 0's list.
		Assert.Equal(2u, Warrior.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0]);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_1");
		// The label reads held over needed: 70 of hero 2's tokens held, 60 needed for the next
		// star.
		Assert.Equal("[FCFAD1]70/60", m_Game.Label("UIRoleMoreInfo/UpgradeInfo/EvolutionRequire"));
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/UpgradeInfo/Btn_Evolution");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(hero).star == 3, 300));
		// Star 2 to 3 cost 3000 silver (15000 to 12000) and 60 tokens (70 to 10).
		Assert.Equal(12000u, Role.Inst.roleData.money);
		Assert.Equal(10, Bag.Inst.GetItemCount(42002));
		// The captain's effect at star 3 (HeroData's CaptainEffect[2]): Mei Lan's strength, 3 a star.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIRoleMoreInfo/UpgradeInfo/Stats/Current/Stat/Leader_1") == "[FCFAD2]Strength +[-][FFFFFF]11[-]"));

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/UpgradeInfo/Btn_Universal");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBagMergeInfo>()));
		// Btn_Add raises the merge count before Confirm. The outcome is two universal tokens (5 to
		// 3) turned into two of hero 2's (10 to 12).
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
		// Button2 appears once the silver roll's answer is in; this test takes Keep before
		// trainningTimes reads 1.
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/AlchemyInfo/Button2"), 300));
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/AlchemyInfo/Button2/Btn_Keep");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(hero).trainningTimes == 1, 300));
		// The roll cost the 300 silver shown on Price_1: 15000 - 300 = 14700.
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
		// With no skill chosen, the upgrade raises index 1 from 1 to 2 for 200 silver (15000 to
		// 14800).
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(3).skillLv[1] == 2, 300));
		Assert.Equal(14800u, Role.Inst.roleData.money);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/SkillInfo/Upgrade/Btn_Upgrade");
		// A second rise would pass the hero's level of 2, so text 2195 is shown instead.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(2195), 300));
		lock (m_Game.Server.Sync)
			Assert.Equal(2, m_Game.Server.State.FindRoleByName("skiller").FindHero(3).Data.skillLv[1]);
	}

	[Fact]
	public void TheSkillsPage_ChoosesAnotherSkill_AndRaisesIt()
	{
		m_Game.EnterLobby("chooser", "secret1", role => { Tokens(role); role.Heroes[2].Data.level = 2; });
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/1/Role/Object");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_3");
		// Tapping Skill_2 chooses index 2, so this time index 2 rises while index 1, which the
		// upgrade raised when nothing was chosen, stays at 1.
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/SkillInfo/Skills/Skill_2/Skill/Btn_Skill");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/SkillInfo/Upgrade/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(3).skillLv[2] == 2, 300));
		Assert.Equal(1, Warrior.Inst.GetWarriorByID(3).skillLv[1]);
	}

	[Fact]
	public void AHeroWithEnoughTokens_IsInvitedFromTheOverview()
	{
		// Hero 4 (Hua Ying, the first sect's second hero) isn't the role's; 30 tokens invite it.
		m_Game.EnterLobby("inviter", "secret1", role => { Tokens(role); role.Bag.Add(new BagItem { Slot = 3, Item = new ItemSaveData(42004, 30) }); });
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/Btn_Overview");
		Transform slot = null;
		// The wait also captures slot. It searches the overview's active transforms for one whose
		// name starts with 4_, hero 4's slot, and ends only once that slot exists.
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRoleMoreInfo>() && (slot = Array.Find(m_Game.Find("UIRoleMoreInfo/OverviewInfo/DragUI").GetComponentsInChildren<Transform>(false), t => t.name.StartsWith("4_"))) != null));
		// The slot's parent carries a Label reading held over needed tokens, here 30/30.
		Assert.Equal("30/30", slot.parent.GetComponent<UILabel>("Label").text);

		// UICamera.Notify sends OnClick straight to the slot, as a tap would, and the UICheckBox
		// that follows is confirmed with Yes.
		UICamera.Notify(slot.gameObject, "OnClick", null);
		UITeamTests.Click(m_Game, "UICheckBox/Btn_Yes");

		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIGetHero>(), 300));
		// A newly invited hero starts at level 1.
		Assert.Equal(1, Warrior.Inst.GetWarriorByID(4).level);
		// One row a formed relation: Hua Ying's own with Li Feng, then those of heroes 1-3 that name her.
		Assert.Equal(new uint[] { 419210, 419203, 419205, 419206 }, UIs.GetUI<UIGetHero>().m_IsHeroRelation.ConvertAll(r => r.m_HeroRelation.DescriptionStrIndex));
		// The hero list under the overview shows the fourth hero at once.
		Assert.True(m_Game.Visible("UIMyRoles/DragUI/3/Role/Label_01"));
		Assert.Equal(0, Bag.Inst.GetItemCount(42004));
		// The invitation took all 30 tokens and 1500 silver (15000 to 13500).
		Assert.Equal(13500u, Role.Inst.roleData.money);
	}
	// Hero 2 (star 2), chosen as the overview opens, raised to star 3 by the server (3/0 type 64):
	// a tap on it shows its model at star 3.
	[Fact]
	public void TheOverviewsChosenHeroRisesAStar_ATapOnItShowsItsModelAtTheNewStar()
	{
		RoleState role = m_Game.EnterLobby("restarer", "secret1", Tokens);
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/Btn_Overview");
		Transform slot = null;
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRoleMoreInfo>() && (slot = Array.Find(m_Game.Find("UIRoleMoreInfo/OverviewInfo/DragUI").GetComponentsInChildren<Transform>(false), t => t.name.StartsWith("2_"))) != null));
		// The overview opens with hero 2 chosen, and its model shows star 2.
		Assert.Equal(2, UIs.GetUI<UIRoleMoreInfo>().m_RoleID);
		MNewRoleManager model = UIs.GetUI<UIRoleMoreInfo>().m_RoleTraf.GetComponent<MNewRoleManager>();
		Assert.Equal(2, model.m_RoleStar);

		lock (m_Game.Server.Sync)
		{
			HeroState hero = role.FindHero(2);
			hero.Data.star = 3;
			m_Game.Server.Online(role.Id).Send(3, 0, (ushort)64, hero.Data);
		}
		// Only the star in Warrior is awaited; the model is not expected to change until the tap.
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorByID(2).star == 3, 300));
		UICamera.Notify(slot.gameObject, "OnClick", null);

		// After the tap on the already chosen hero, the model carries star 3.
		Assert.Equal(3, model.m_RoleStar);
	}

	[Fact]
	public void TheRelationsPage_ShowsTheHerosRelations_AndWhatTheFormedOnesAdd()
	{
		OpenHero("relater", 0);
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Btn_Connection");
		const string Page = "UIRoleMoreInfo/ConnectionInfo/";
		// Relation rows follow the hero's relation texts in order: 419201 in row 0 and 419203 in
		// row 2.
		Assert.Equal(Text.Get(419201), m_Game.Label(Page + "Panel/HeroRelation_0/Label"));
		Assert.Equal(Text.Get(419203), m_Game.Label(Page + "Panel/HeroRelation_2/Label"));
		// Li Feng's relations: heroes 2 and 3 are the role's, 4 isn't: two relations of star sum 4 (GreenData 1 and 4).
		Assert.True(m_Game.Visible(Page + "Panel/HeroRelation_1/Active"));
		Assert.False(m_Game.Visible(Page + "Panel/HeroRelation_2/Active"));
		// Label_Value holds text 5008 and then the added 150 in color CC0000.
		Assert.Contains(Text.Get(5008) + "[-][CC0000]150", m_Game.Label(Page + "Label_Value"));
	}

	// The power the stand-in works out from the hero's attributes (its stored 100 set aside): on the
	// details page, then raised by a strengthened piece, the rise shown (3/0 type 64).
	[Fact]
	public void AHerosPower_ShowsOnItsDetails_AndRisesWithAStrengthenedPiece()
	{
		m_Game.EnterLobby("mighty", "secret1", MEquipmentTests.Smith);
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/0/Role/Object");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRoleMoreInfo>()));
		uint power = Warrior.Inst.GetWarriorByID(1).Fighting;
		Assert.True(power > 100);
		Assert.Equal(power.ToString(), m_Game.Label("UIRoleMoreInfo/Fighting/Label_2"));

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_2");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/EquipmentInfo/Btn_Strengthen");
		// The rise shows first as PARTICLE_05143's number in UIMessage. The details label follows
		// later, which is why it is waited for separately.
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIMessage/Effects/PARTICLE_05143/Num_Label"), 300));
		uint risen = Warrior.Inst.GetWarriorByID(1).Fighting;
		Assert.True(risen > power);
		Assert.Equal(risen.ToString(), m_Game.Label("UIMessage/Effects/PARTICLE_05143/Num_Label"));
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIRoleMoreInfo/Fighting/Label_2") == risen.ToString(), 100));
	}

	[Fact]
	public void AllSkillsRiseToTheHerosLevel_AndTheSecretBookSkillIsLearntWithItsBook()
	{
		m_Game.EnterLobby("allskiller", "secret1", role =>
		{
			Tokens(role);
			// Hero 3 at level 3 caps its skills at 3, and one item 33074 is the book.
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
		// Index 3 stays 0, while the book's skill at index 6 reaches 1.
		Assert.Equal(new ushort[] { 3, 3, 3, 0, 3, 3, 1 }, Warrior.Inst.GetWarriorByID(3).skillLv);
		// Five skills each pay 200 and then 300, so 5 × 500 = 2500 is spent: 15000 - 2500 = 12500.
		Assert.Equal(12500u, Role.Inst.roleData.money);
		Assert.Equal(0, Bag.Inst.GetItemCount(33074));
		// Skill_1 is index 1, as Skill_2 was index 2 above, and its label shows level 3.
		Assert.Equal("[fcfad2]Level [fbef66]3", m_Game.Label("UIRoleMoreInfo/SkillInfo/Skills/Skill_1/Label_2"));
	}
}

// A hero's details built in code: refining, skill upgrades, the captain, the token merge
// request and the overview's reused row.
public class UIRoleMoreInfoUnitTests : ScreenFixture
{
	/// <summary>
	/// Creates a UIRoleMoreInfo through the fixture's Add, named UI_RoleMoreInfo, with m_RoleID
	/// set. The page tests hand it to their page, and that id is what they expect in the request.
	/// </summary>
	private static UIRoleMoreInfo RoleMoreInfo(int iRoleId)
	{
		UIRoleMoreInfo info = Add<UIRoleMoreInfo>("UI_RoleMoreInfo");
		info.m_RoleID = iRoleId;
		return info;
	}

	/// <summary>
	/// Hangs a new GameObject carrying T under iParent, so the component sits under the child name
	/// the row code looks for.
	/// </summary>
	private static T Child<T>(Transform iParent, string iName) where T : Component
	{
		GameObject go = new GameObject(iName);
		go.transform.parent = iParent;
		return go.AddComponent<T>();
	}

	[Fact]
	public void Alchemy_RefineSendsTheRequest_ButNotOnceNoRefinementIsLeft()
	{
		// Text 20442 ("Left") marks refinements remaining, and 456 ("Full") marks none left.
		Singleton<Data>.Inst.textDictionary = new Dictionary<uint, string> { { 456, "Full" }, { 20442, "Left" } };
		MAlchemyInfo alchemy = Add<MAlchemyInfo>("Alchemy");
		alchemy.m_UIRoleMoreInfo = RoleMoreInfo(7);
		alchemy.m_AlchemyName = Add<UILabel>("Name");
		alchemy.m_AlchemyNumber = Add<UILabel>("Number");
		Transform price = new GameObject("Price").transform;
		UILabel priceLabel = Add<UILabel>("Label_2");
		priceLabel.transform.parent = price;
		priceLabel.text = "0";
		// All three price rows are the same transform, whose Label_2 reads 0.
		alchemy.m_LabelAy = new Transform[] { price, price, price };

		// The name label is colored fbef66 with the "Left" text and a count of 3, and in that
		// state OnSilver sends.
		alchemy.m_AlchemyName.text = "[fbef66]" + Text.Get(20442);
		alchemy.m_AlchemyNumber.text = "3";
		alchemy.OnSilver();

		Command sent = LastSent();
		Assert.Equal((byte)8, sent.mainKind);
		Assert.Equal((byte)21, sent.subKind);
		// The payload is 1, 1, then hero 7 from RoleMoreInfo(7) as a ushort, then 1.
		Assert.Equal(new object[] { (byte)1, (byte)1, (ushort)7, (byte)1 },
			new object[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		// What UpdateRoleData shows once every refinement is used.
		ClearSent();
		// The name is turned ff5555 "Full" with no count, and then nothing is sent.
		alchemy.m_AlchemyName.text = "[ff5555]" + Text.Get(456);
		alchemy.m_AlchemyNumber.text = string.Empty;
		alchemy.OnSilver();

		Assert.Null(LastSent());
	}

	/// <summary>
	/// Hero 5 owned at level 10 whose seven skills are all skill 1; an upgrade costs 500 money and no item.
	/// </summary>
	private static MSkillInfo SkillScreen(ushort[] iSkillLv, uint iMoney)
	{
		// Hero 5's six SkillIDs and its SpecialSkillID are all skill 1, which makes the seven
		// skills of the summary.
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>
		{
			{ 5, new HeroData { ID = 5, SpecialSkillID = 1, SkillIDs = new ushort[] { 1, 1, 1, 1, 1, 1 } } }
		};
		Singleton<Data>.Inst.m_SkillData = new Dictionary<ushort, SkillData>
		{
			{ 1, new SkillData { Id = 1, UpgradeCond = new SkillUpgradeCondition { CostMoneyFormula = 100 } } }
		};
		// Skill 1's cost formula is 100, of kind 1 with A = 500, which gives the 500 money an
		// upgrade costs.
		Singleton<Data>.Inst.formulaData = new Dictionary<ushort, FormulaData>
		{
			{ 100, new FormulaData { Id = 100, formulaNo = 1, A = 500 } }
		};
		// SetWarriorIndex maps hero 5 to slot 1, and warriors[1] is that slot's save data at level
		// 10.
		Singleton<Warrior>.Inst.SetWarriorIndex(5, 1);
		Singleton<Warrior>.Inst.warriors[1] = new WarriorSaveData { npcId = 5, level = 10, skillLv = iSkillLv };
		Singleton<Role>.Inst.roleData.money = iMoney;

		MSkillInfo skills = Add<MSkillInfo>("Skills");
		skills.m_UIRoleMoreInfo = RoleMoreInfo(5);
		return skills;
	}

	[Fact]
	public void Skill_UpgradeSendsTheServerSkillNumber()
	{
		// 1000 money covers the 500 an upgrade costs. The skill at m_SkillIndex 2 is at level 3.
		MSkillInfo skills = SkillScreen(new ushort[] { 1, 1, 3, 1, 1, 1, 1 }, 1000);
		skills.m_SkillID = 1;
		skills.m_SkillIndex = 2;

		skills.OnClock_SkillLVUP();

		Command sent = LastSent();
		Assert.Equal((byte)5, sent.subKind);
		Assert.Equal((ushort)5, sent.packet.Get<ushort>());
		// The request is 8/5 carrying hero 5 as a ushort and then the byte 3.
		Assert.Equal((byte)3, sent.packet.Get<byte>());
	}

	[Fact]
	public void Skill_UpgradeAll_IsRefusedWhenNoSkillIsOpenAndTheDerivedOneLacksMoney()
	{
		// Skills 0..5 not learned yet; the derived skill (6) is at level 3 but 500 money is missing.
		MSkillInfo skills = SkillScreen(new ushort[] { 0, 0, 0, 0, 0, 0, 3 }, 0);

		skills.OnClock_OnceUpgrade();

		Assert.Null(LastSent());
	}

	[Fact]
	public void MoreInfo_SetCaptainSwapsTheHeroWithTheLeader()
	{
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo = new HeroNormalTeamData[4];
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy = new uint[] { 7, 3, 9 };
		MMoreInfo info = Add<MMoreInfo>("MoreInfo");
		info.m_UIRoleMoreInfo = RoleMoreInfo(7);

		info.SendSetCaptain();
		Assert.Null(LastSent()); // already the leader

		info.m_UIRoleMoreInfo.m_RoleID = 9;
		// Hero 9 stands third in team 0 as {7, 3, 9}. The list sent after a leading 1 is 9, 3, 7:
		// the hero and the leader trade places, and 3 keeps its place between them.
		info.SendSetCaptain();

		Command sent = LastSent();
		Assert.Equal((byte)10, sent.subKind);
		Assert.Equal((byte)1, sent.packet.Get<byte>());
		Assert.Equal(new uint[] { 9, 3, 7 }, new uint[] { sent.packet.Get<uint>(), sent.packet.Get<uint>(), sent.packet.Get<uint>() });
	}

	[Fact]
	public void HeroUpgrade_TheMergeDialogsCountIsSentForTheShownHero_AndNothingForZero()
	{
		MUpgradeInfo upgrade = new GameObject("UpgradeInfo").AddComponent<MUpgradeInfo>();
		upgrade.m_UIRoleMoreInfo = new GameObject("UI_RoleMoreInfo").AddComponent<UIRoleMoreInfo>();
		upgrade.m_UIRoleMoreInfo.m_RoleID = 12;

		// A count of 0 queues no request at all.
		upgrade.SendProtocol_8_24(0);
		Assert.Null(LastSent());

		upgrade.SendProtocol_8_24(3);
		Command sent = LastSent();
		Assert.Equal(new byte[] { 8, 24 }, new[] { sent.mainKind, sent.subKind });
		// Both values are ushorts: hero 12 from m_RoleID, then the count 3.
		Assert.Equal(new ushort[] { 12, 3 }, new[] { sent.packet.Get<ushort>(), sent.packet.Get<ushort>() });
	}

	// The server takes a hero away (8/2): the hero is no longer counted as owned.
	[Fact]
	public void AHeroTakenAwayByTheServer_IsNoLongerOwned()
	{
		// Hero 5 is given a table row and a save entry first, so it counts as owned before 8/2
		// names it in a body holding the ushort 5.
		Singleton<Data>.Inst.m_HeroData[5] = new HeroData { ID = 5 };
		Singleton<Warrior>.Inst.AddWarrior(5, new WarriorSaveData { npcId = 5 });

		new ProtocolController().Protocol_008_002(P((ushort)5));

		Assert.False(Singleton<Warrior>.Inst.HaveWarrior(5));
	}

	// One scroll row of the overview: eight slots, each a hero frame with its name, count and bar
	// beside it.
	private static MOverviewData OverviewRow(UILabel[] iNames)
	{
		MOverviewData row = new GameObject("Row").AddComponent<MOverviewData>();
		Transform slots = new GameObject("Object").transform;
		slots.parent = new GameObject("Animation").transform;
		slots.parent.parent = new GameObject("Btn_TabBak").transform;
		slots.parent.parent.parent = row.transform;
		// A row holds eight slots. Row index 1 covers a sect's first eight heroes, and index 2
		// starts at the ninth.
		for (int i = 0; i < 8; i++)
		{
			Transform btn = new GameObject("Btn" + (i + 1)).transform;
			btn.parent = slots;
			iNames[i] = Child<UILabel>(btn, "Label_Name");
			Child<UILabel>(btn, "Label");
			// Progress_Bar sits under its own ProgressBar object, and that object, not the slider,
			// is put under the button.
			Child<UISlider>(new GameObject("ProgressBar").transform, "Progress_Bar").transform.parent.parent = btn;
			UIHeroFrame frame = Child<UIHeroFrame>(btn, "HeroFrameObj");
			frame.m_Background = Child<UISprite>(frame.transform, "Sprite_BG");
			frame.m_FrameColorSprite = Child<UISprite>(frame.transform, "Color");
			frame.m_IconSprite = Child<UISprite>(frame.transform, "Icon");
			frame.m_SprStickers = Child<UISprite>(frame.transform, "Stickers");
			frame.m_MaskObj = new GameObject("Mask");
			frame.m_LVLabel = Child<UILabel>(frame.transform, "LV");
			frame.m_LVObj = frame.m_LVLabel.gameObject;
		}
		return row;
	}

	[Fact]
	public void OverviewRow_ReusedForAnotherRow_NamesLockedAndEmptySlotsAfterThemselves()
	{
		// Hero 6 is not open, and its name text 906 has no entry.
		Singleton<Data>.Inst.textDictionary = new Dictionary<uint, string> { { 905, "Hero5" }, { 907, "Hero7" } };
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>
		{
			{ 0, new HeroData { ID = 0 } },
			{ 5, new HeroData { ID = 5, IsOpen = true, NameStrIndex = 905, LowestRank = EHeroRank.Normal } },
			{ 6, new HeroData { ID = 6, NameStrIndex = 906, LowestRank = EHeroRank.Normal } },
			{ 7, new HeroData { ID = 7, IsOpen = true, NameStrIndex = 907, LowestRank = EHeroRank.Normal } },
		};
		UIRoleMoreInfo info = new GameObject(typeof(UIRoleMoreInfo).ToString()).AddComponent<UIRoleMoreInfo>();
		info.m_UIOverviewInfo = new GameObject("Overview").AddComponent<MOverviewInfo>();
		Screens()[typeof(UIRoleMoreInfo).ToString()] = info;
		UILabel[] names = new UILabel[8];
		MOverviewData row = OverviewRow(names);
		// The first row of ShingTianMen; Init reads that sect's heroes from m_ShingTianMenRoleID.
		row.m_Sect = ESect.ShingTianMen;
		row.m_SectDataIndex = 1;

		info.m_UIOverviewInfo.m_ShingTianMenRoleID = new List<byte> { 5, 7 };
		row.Init();
		// Shown names close with the color tag's [-].
		Assert.EndsWith("Hero5[-]", names[0].text);
		Assert.EndsWith("Hero7[-]", names[1].text);

		// The row comes back for a sect whose only hero is not open yet: slot 0 holds that hero and
		// slot 1 is empty, so neither may keep the name shown before.
		info.m_UIOverviewInfo.m_ShingTianMenRoleID = new List<byte> { 6 };
		// The same row object is initialized again, this time over a one-hero list.
		row.Init();

		Assert.Equal("???", names[0].text);
		Assert.Equal("???", names[1].text);
	}

	// A sect of nine heroes: the ninth, first on the sect's second row and already chosen (its
	// model shown), has the tokens to be invited, and a tap on it asks whether to invite it.
	[Fact]
	public void OverviewRow_TheFirstHeroOfASectsSecondRow_IsOfferedForInvitation()
	{
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		for (byte id = 1; id <= 9; id++)
			Singleton<Data>.Inst.m_HeroData[id] = new HeroData { ID = id, IsOpen = true, LowestRank = EHeroRank.Normal };
		// Item 42009 is the ninth hero's tokens, by the same numbering as 42002 and 42004.
		Singleton<Bag>.Inst.AddBagItem(0, 0, new ItemSaveData(42009, 10));
		UIRoleMoreInfo info = new GameObject(typeof(UIRoleMoreInfo).ToString()).AddComponent<UIRoleMoreInfo>();
		info.m_UIOverviewInfo = new GameObject("Overview").AddComponent<MOverviewInfo>();
		info.m_UIOverviewInfo.m_ShingTianMenRoleID = new List<byte> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
		info.m_RoleID = 9;
		info.m_RoleStar = 0;
		Screens()[typeof(UIRoleMoreInfo).ToString()] = info;
		MOverviewData row = OverviewRow(new UILabel[8]);
		row.m_Sect = ESect.ShingTianMen;
		// With eight heroes to a row, index 2 starts at list position 8, so slot 0 holds hero 9.
		row.m_SectDataIndex = 2;
		row.Init();

		// Call invokes the row's OnClicRole with slot 0's frame, the one holding hero 9.
		Call(row, "OnClicRole", row.m_HeroFrame[0].gameObject);

		// Loading() lists the screens asked to open, and UICheckBox among them is the invitation
		// question.
		Assert.Contains(typeof(UICheckBox).ToString(), Loading());
	}
}
