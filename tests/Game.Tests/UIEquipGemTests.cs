using System;
using UnityEngine;
using Xunit;

// Gems: the feats' equipment tab's Go opens the gem smith's hero list (UIMyRoles), a hero UIEquipGem:
// a gem of the bag in (6/22), then up a level with two more (6/23).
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

	[Fact]
	public void AGemGoesIn_ThenUpALevel()
	{
		m_Game.EnterLobby("jeweller", "secret1", role =>
		{
			MEquipmentTests.Smith(role);
			role.Bag.Add(new BagItem { Slot = 5, Item = new ItemSaveData(52201, 3) });
		});
		FeatsGo(m_Game, 1);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMyRoles>()));
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/0/Role/icon3/Btn_1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIEquipGem>()));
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
}
