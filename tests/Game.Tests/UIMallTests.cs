using System;
using System.Linq;
using Xunit;

// The mall (UIMall, UIBuyFrame, 5/80) and the stamina, energy and silver purchases
// (UIBuy_interface, 5/90, 5/98, 5/92) against the server's stand-in.
public class UIMallTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	int Count(RoleState role, ushort item)
	{
		lock (m_Game.Server.Sync)
			return role.Bag.Where(b => b.Item.itemId == item).Sum(b => b.Item.stackCount);
	}

	[Fact]
	public void BuyWithGoldLeaf_ADailyGoodSellsOut_TooMuchSilverOpensTheSilverPurchase()
	{
		RoleState role = UIBagTests.InGame(m_Game, r => { r.Data.HandselCash = 100; r.Data.money = 1200; });
		UIs.OpenUI<UIMall>();
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Name") == "Small lucky bag"));
		Assert.Equal("30", m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Price"));

		m_Game.Click("UIMall/ScrollView/ItemBak(Clone)");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBuyFrame>()));
		Assert.Equal("30 gold leaf", m_Game.Label("UIBuyFrame/Lab_Total"));
		m_Game.Click("UIBuyFrame/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == "Bought"));
		Assert.Equal(1, Count(role, 34001));
		Assert.Equal(70u, Role.Inst.roleData.cash);

		// One a day: the second click is refused by the client with the game's message.
		m_Game.Run(60);
		m_Game.Click("UIMall/ScrollView/ItemBak(Clone)");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == "Sold out for today"));
		Assert.False(UIs.Visible<UIBuyFrame>());

		m_Game.Click("UIMall/Tab1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Name") == "Jade shard"));
		m_Game.Click("UIMall/ScrollView/ItemBak(Clone)");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBuyFrame>()));
		m_Game.Click("UIBuyFrame/Btn_Add");
		m_Game.Click("UIBuyFrame/Btn_Add");
		Assert.Equal("1500 silver", m_Game.Label("UIBuyFrame/Lab_Total"));
		m_Game.Click("UIBuyFrame/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBuy_interface>()));
		Assert.False(UIs.Visible<UIBuyFrame>());
		Assert.Equal(0, Count(role, 33001));

		// Silver for gold leaf: the VIP row's base value, its record shown.
		Assert.Equal("3/3", m_Game.Label("UIBuy_interface/Lab_Times"));
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "2/3"));
		Assert.Equal("10  x1  +1000\n", m_Game.Label("UIBuy_interface/Lab_Result"));
		Assert.Equal(2200u, Role.Inst.roleData.money);
		Assert.Equal(60u, Role.Inst.roleData.cash);
	}

	[Fact]
	public void Stamina_IsBoughtAsOftenAsTheVipRowAllows()
	{
		UIBagTests.InGame(m_Game, r => { r.Data.HandselCash = 100; r.Data.physical = 10; });
		UIs.OpenUI<UIBuy_interface>(EUISell.BuyPhysical);
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "2/2"));
		Assert.Equal("20", m_Game.Label("UIBuy_interface/Lab_Price"));
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "1/2"));
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "0/2"));
		Assert.Equal(130, (int)Role.Inst.roleData.physical);

		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(21053)));
		m_Game.Run(30);
		Assert.Equal(60u, Role.Inst.roleData.cash);
	}
}
