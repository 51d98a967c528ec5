using System;
using Xunit;

// Enchanting: the feats' equipment tab's Go opens UIEnchanting: a hero, a spare piece of the bag as
// material for silver (6/70 pay 1), then a level for gold (6/70 pay 2) up to the blue piece's top.
public class UIEnchantingTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void APieceEnchantedWithASparePiece_ThenWithGold_UpToItsTop()
	{
		m_Game.EnterLobby("enchanter", "secret1", r =>
		{
			MEquipmentTests.Smith(r);
			r.Data.HandselCash = 100;
			r.Bag.Add(new BagItem { Slot = 5, Item = new ItemSaveData(52001) });
			r.Bag.Add(new BagItem { Slot = 6, Item = new ItemSaveData(52001) });
		});
		UIEquipGemTests.FeatsGo(m_Game, 3);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIEnchanting>()));
		UITeamTests.Click(m_Game, "UIEnchanting/Hero/Btn_+");
		UITeamTests.Click(m_Game, "UIEnchanting/Roles/DragUI/0/HeroFrameObj");
		Assert.Equal(2, UIs.GetUI<UIEnchanting>().m_EquipmentIndex);

		UITeamTests.Click(m_Game, "UIEnchanting/Materials/0/ItemFrameObj");
		Assert.Equal("1000", m_Game.Label("UIEnchanting/Silver"));
		UITeamTests.Click(m_Game, "UIEnchanting/Btn_Enchant");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorBag(1, 1).EnchantLv == 1, 300));
		Assert.Equal(19000u, Role.Inst.roleData.money);
		Assert.Equal(1, Bag.Inst.GetItemCount(52001));

		UITeamTests.Click(m_Game, "UIEnchanting/Btn_GoldEnchant");
		Assert.True(m_Game.RunUntil(() => Warrior.Inst.GetWarriorBag(1, 1).EnchantLv == 2, 300));
		Assert.Equal(94u, Role.Inst.roleData.cash);
	}
}
