using System;
using UnityEngine;
using Xunit;

// Gems: the feats' equipment tab's Go opens the gem smith's hero list (UIMyRoles), a hero UIEquipGem:
// a gem of the bag in (6/22), then up a grade with two more (6/23), up to grade 8, the top.
public class UIEquipGemTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// The feats' equipment tab's row (Row1 the gems, Row2 refining, Row3 enchanting) and its Go.
	internal static void FeatsGo(GameHarness game, int row)
	{
		UITeamTests.Click(game, "UIFunctionColumns/Horizontal/Btn_3/" + (byte)EFunctionColumns.Achievement);
		Assert.True(game.RunUntil(() => game.Visible("UIFeats/ChildTabs")));
		game.Run(30);
		foreach (Transform tab in game.Find("UIFeats/ChildTabs"))
			if (tab.gameObject.activeSelf && tab.Find("Label").GetComponent<UILabel>().text == "Equipment")
				UITeamTests.Click(game, "UIFeats/ChildTabs/" + tab.name);
		game.Run(30);
		UITeamTests.Click(game, "UIFeats/List/Row" + row + "/Btn");
	}

	// The first hero's gems (its Throwing Darts first) with three of the gem in the bag.
	void OpenGems(ushort gem)
	{
		m_Game.EnterLobby("jeweller", "secret1", role =>
		{
			MEquipmentTests.Smith(role);
			role.Bag.Add(new BagItem { Slot = 5, Item = new ItemSaveData(gem, 3) });
		});
		FeatsGo(m_Game, 1);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMyRoles>()));
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/0/Role/icon3/Btn_1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIEquipGem>()));
	}

	[Fact]
	public void AGemGoesIn_ThenUpALevel()
	{
		OpenGems(52201);
		Assert.Equal(Text.Get(952022), m_Game.Label("UIEquipGem/Top/EquipName"));

		UITeamTests.Click(m_Game, "UIEquipGem/List/0/Btn");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorBag(1, 1).GemID[0] == 52201, 300));
		Assert.Equal(2, Bag.Inst.GetItemCount(52201));

		UITeamTests.Click(m_Game, "UIEquipGem/Gems/GemTmp(Clone)/Btn_Upgrade");
		UITeamTests.Click(m_Game, "UIEquipGem/Upgrade/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorBag(1, 1).GemID[0] == 52202, 300));
		Assert.Equal(0, Bag.Inst.GetItemCount(52201));
		Assert.Equal(19500u, Role.Inst.roleData.money);
	}

	[Fact]
	public void AGemRisesToItsTopGrade_WhoseUpgradeIsRefused()
	{
		OpenGems(52207);
		UITeamTests.Click(m_Game, "UIEquipGem/List/0/Btn");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorBag(1, 1).GemID[0] == 52207, 300));

		UITeamTests.Click(m_Game, "UIEquipGem/Gems/GemTmp(Clone)/Btn_Upgrade");
		Assert.Equal(string.Format(Text.Get(700191), 8.ToChineseNumber()), m_Game.Label("UIEquipGem/Upgrade/NextClass"));
		UITeamTests.Click(m_Game, "UIEquipGem/Upgrade/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorBag(1, 1).GemID[0] == 52208, 300));
		Assert.Equal(16500u, Role.Inst.roleData.money);

		UITeamTests.Click(m_Game, "UIEquipGem/Gems/GemTmp(Clone)/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(700155))));
	}
}

// The gem screen built in code: its requests' slots and an upgrade's money.
public class UIEquipGemUnitTests : ScreenFixture
{
	[Fact]
	public void EquipGem_RequestsCarryOneBasedSlots_AndAnUpgradeNeedsItsMoney()
	{
		UIEquipGem ui = Make<UIEquipGem>("UIEquipGem");
		ui.m_RoleId = 17;
		ui.m_CurEquipIndex = 2;
		ui.m_CurSlotIndex = 0;
		ui.m_CurTargetGemListId = 34001;

		ui.Send_006_022_EquipGem();
		Command sent = LastSent();
		Assert.Equal(new object[] { (byte)6, (byte)22, (ushort)17, (byte)3, (ushort)34001, (byte)1 },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>(), sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		ClearSent();
		Singleton<EquipGem>.Inst.m_CurRoleId = 17;
		Singleton<EquipGem>.Inst.m_CurEquipIndex = 2;
		Singleton<EquipGem>.Inst.m_CurClickSlotIndex = 1;
		ui.m_CurMergeNeedMoney = 1000;
		Singleton<Role>.Inst.roleData.money = 999;
		ui.Send_006_023();
		Assert.Null(LastSent());

		Singleton<Role>.Inst.roleData.money = 1000;
		ui.Send_006_023();
		sent = LastSent();
		Assert.Equal(new object[] { (byte)23, (ushort)17, (byte)3, (byte)2 },
			new object[] { sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>(), sent.packet.Get<byte>() });
	}
}
