using System;
using UnityEngine;
using Xunit;

// Equipment: a hero's equipment page (MEquipment) from the heroes' column: strengthen all (6/62),
// a piece's upgrade through its merge info (6/60), forge all (6/64).
public class MEquipmentTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// Three heroes at level 5 (they get their HeroEquipData pieces when the role enters), silver,
	// strengthening stones and iron ore.
	internal static void Smith(RoleState role)
	{
		UITeamTests.ThreeHeroes(role);
		role.Data.level = 30;
		role.Data.money = 20000;
		foreach (HeroState hero in role.Heroes)
			hero.Data.level = 5;
		role.Bag.Add(new BagItem { Slot = 3, Item = new ItemSaveData(33016, 20) });
		role.Bag.Add(new BagItem { Slot = 4, Item = new ItemSaveData(52101, 6) });
	}

	void OpenEquipment(string account, Action<RoleState> setup)
	{
		m_Game.EnterLobby(account, "secret1", setup);
		UITeamTests.Click(m_Game, "UIFunctionColumns/Horizontal/Btn_7/6");
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/0/Role/Object");
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/MoreInfo/Button/Btn_2");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/EquipmentInfo/Equip_1/ItemFrameObj")));
	}

	static WarriorBagData Piece(int slot)
	{
		return Warrior.Inst.GetWarriorBag((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID, slot - 1);
	}

	[Fact]
	public void StrengthenAll_ThenAPieceUpgrades_ThenForgeAllTakesTheRest()
	{
		OpenEquipment("smith", Smith);
		Assert.Equal(52001, Piece(1).Id);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/EquipmentInfo/Btn_Strengthen");
		Assert.True(m_Game.RunUntil(() => Piece(6).IntensifyVal1 == 1, 300));
		Assert.Equal(1, Piece(1).IntensifyVal1);
		Assert.Equal(14, Bag.Inst.GetItemCount(33016));
		Assert.Equal(20000u - 2 * 150 - 4 * 120, Role.Inst.roleData.money);

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/EquipmentInfo/Equip_1/ItemFrameObj");
		Assert.Equal(Text.Get(952004), m_Game.Label("UIRoleMoreInfo/EquipmentInfo/WarriorHint/MergeInfo/Info/ItemName"));
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/EquipmentInfo/WarriorHint/MergeInfo/Info/Merge/Btn_Merge");
		Assert.True(m_Game.RunUntil(() => Piece(1).Id == 52002, 300));
		Assert.Equal(4, Bag.Inst.GetItemCount(52101));

		UITeamTests.Click(m_Game, "UIRoleMoreInfo/EquipmentInfo/Btn_Foundry");
		Assert.True(m_Game.RunUntil(() => Piece(5).Id == 52042, 300));
		Assert.Equal(52002, Piece(1).Id);
		Assert.Equal(2, Bag.Inst.GetItemCount(52101));
		lock (m_Game.Server.Sync)
			Assert.Equal(52042, m_Game.Server.State.FindRoleByName("smith").FindHero(1).Bag.WarriorBagData[4].Id);
	}

	// A new role's own heroes (35 and 42, as 2/2 gives them) wear their HeroEquipData rows' pieces, which strengthen.
	[Fact]
	public void ANewRolesHeroWearsItsPieces_StrengthenAllRaisesThem()
	{
		OpenEquipment("newsmith", r =>
		{
			r.Data.level = 30;
			r.Data.money = 20000;
			foreach (ushort id in new ushort[] { 35, 42 })
				r.Heroes.Add(new HeroState { Data = new WarriorSaveData { npcId = id, level = 5, star = 2, trainningValue = new uint[8], skillLv = new ushort[7], PillsUsed = new byte[15] } });
			r.Bag.Add(new BagItem { Slot = 0, Item = new ItemSaveData(33016, 20) });
		});
		Assert.Contains(UIs.GetUI<UIRoleMoreInfo>().m_RoleID, new[] { 35, 42 });
		Assert.Equal(52001, Piece(1).Id);
		UITeamTests.Click(m_Game, "UIRoleMoreInfo/EquipmentInfo/Btn_Strengthen");
		Assert.True(m_Game.RunUntil(() => Piece(6).IntensifyVal1 == 1, 300));
	}

	// The heroes wear their pieces, but the first slot is empty.
	[Fact]
	public void AHeroWithAnEmptySlot_ShowsItsStats()
	{
		OpenEquipment("barehand", r =>
		{
			Smith(r);
			foreach (HeroState hero in r.Heroes)
			{
				Equipment.Outfit(hero);
				hero.Bag.WarriorBagData[0] = new WarriorBagData();
			}
		});
		Assert.Equal(0, Piece(1).Id);
		// The attack row shows the hero's attack.
		Assert.Matches(@"^\[fbef66\][1-9][0-9]*$", m_Game.Label("UIRoleMoreInfo/EquipmentInfo/Contents/Label_1"));
	}
}
