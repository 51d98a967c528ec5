using System;
using System.Linq;
using Xunit;

// The sale (UISale, 2/3 block 64, 35/1) against the server's stand-in: its pack is claimed only
// once the deposit goal is met (flag 739), which no deposit here reaches.
public class UISaleTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void ASaleOpensAtItsLevel_WithoutTheDepositGoalBuyAsksToDeposit()
	{
		UIBagTests.InGame(m_Game, null);
		Assert.Equal(SaleManager.eSale.Normal, SaleManager.Inst.m_SaleState);
		UIs.OpenUI<UISale>();
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UISale/Lab_Price") == "Deposit 350 gold leaf to claim"));
		Assert.Equal("Worth 6000 gold leaf", m_Game.Label("UISale/Lab_Worth"));

		m_Game.Click("UISale/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UICheckBox>()));
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIDeposit>()));
		Assert.False(UIs.Visible<UISale>());
	}

	[Fact]
	public void WithTheGoalMet_BuyGivesThePack_AFullBagIsRefused()
	{
		RoleState role = UIBagTests.InGame(m_Game, r => { r.Flags[739] = 1; r.BagLimit = 2; }, 31001, 1, 31002, 1);
		UIs.OpenUI<UISale>();
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISale/Btn_Buy/RedSpot")));
		m_Game.Click("UISale/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UICheckBox/Lab_Title") == Text.Get(586)));
		m_Game.Click("UICheckBox/Btn_No");

		lock (m_Game.Server.Sync)
			role.BagLimit = 20;
		m_Game.Click("UISale/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIObtain>()));
		Assert.False(UIs.Visible<UISale>());
		lock (m_Game.Server.Sync)
		{
			Assert.Equal(10, role.Bag.Where(b => b.Item.itemId == 33001).Sum(b => b.Item.stackCount));
			Assert.Equal(5000u, role.Data.money);
			Assert.Equal(1u, role.Flags[Consts.Sale_PurchaseFlag[SaleManager.eSale.Normal - 1]]);
		}
	}
}
