/*
 * Checks the deposit screen two ways. Through the game harness, it opens the screen from the
 * lobby's top bar, clicks packs and checks that neither the client nor the server-side role gains
 * cash. Built from components, it checks that the VIP gift buttons send a request only once the
 * role has reached the shown tier.
 */
using System;
using System.Collections.Generic;
using Xunit;

// Deposit (UIDeposit, 2/40, 2/45) against the server's stand-in: packs go to the billing
// stand-ins, which never pay, so nothing is credited.
public class UIDepositTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void PacksAreListed_TheStorePackIsNotPaid_AChannelPackShowsItsChannels()
	{
		// The returned server-side role is checked at the end, read under Server.Sync like the
		// other server state here.
		RoleState role = UIBagTests.InGame(m_Game, null);
		m_Game.Click("UIMain_interface/Top/Aurea");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIDeposit/ScrollView/2/Lab_Title") == "320 gold leaf"));
		Assert.Equal("Month card", m_Game.Label("UIDeposit/ScrollView/0/Lab_Title"));
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIDeposit/Bar/Lab_Exp") == "0 / 60"));

		// Row 1 goes out with no channel choice, so after 60 ticks the channel panel is still
		// hidden.
		m_Game.Click("UIDeposit/ScrollView/1");
		m_Game.Run(60);
		Assert.False(m_Game.Visible("UIDeposit/HKDepositType"));

		// Row 2 opens the channel panel, which has a price per channel, instead of buying at once.
		m_Game.Click("UIDeposit/ScrollView/2");
		Assert.True(m_Game.Visible("UIDeposit/HKDepositType/Select/AliPay"));
		Assert.Equal("30", m_Game.Label("UIDeposit/HKDepositType/Select/AliPay/Lab_Price"));
		Assert.Equal("150", m_Game.Label("UIDeposit/HKDepositType/Select/MyCard/Lab_Price"));
		m_Game.Click("UIDeposit/HKDepositType/Select/AliPay/Btn_Buy");
		m_Game.Run(60);

		Assert.Equal(0u, Role.Inst.roleData.cash);
		lock (m_Game.Server.Sync)
			Assert.Equal(0u, role.Data.DepositCash + role.Data.totalDepositCash);
	}
}

// Deposit's VIP gifts built in code.
public class UIDepositUnitTests : ScreenFixture
{
	[Fact]
	public void Deposit_VipGiftsAreClaimedFreeOrBoughtAtTheTablePrice_OnlyForReachedTiers()
	{
		UIDeposit ui = Make<UIDeposit>("UIDeposit");
		Singleton<Data>.Inst.vipData = new Dictionary<ushort, VipData> { { 3, new VipData { buyGiftPrice = 120 } } };
		Singleton<Bag>.Inst.bagLimit = 10;
		Singleton<Role>.Inst.roleData.vip = 2;
		Singleton<Role>.Inst.roleData.DepositCash = 500;
		// The buttons act on the shown tier, 3, which is one above the role's VIP 2, so neither
		// click below sends anything.
		Set(ui, "m_NowShowVIPLevel", (byte)3);

		ui.OnVIPAcceptBtnClicked(null);
		ui.OnVIPBuyBtnClicked(null);
		Assert.Null(LastSent());

		Singleton<Role>.Inst.roleData.vip = 3;
		ui.OnVIPAcceptBtnClicked(null);
		Command sent = LastSent();
		// A claim carries the tier, a 2 that marks it as a claim, and a price of 0.
		Assert.Equal(new object[] { CmdID.Gift, SubCmdIDC.CsBuyVipGift, (byte)3, (byte)2, 0u },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<uint>() });

		// The buy click is followed by a True result handed to BuyVIPBag. The request then carries
		// a 1 in place of the claim's 2, and vipData's price of 120.
		ui.OnVIPBuyBtnClicked(null);
		ui.BuyVIPBag(UICheckBox.ECheckResult.True, null, false);
		sent = LastSent();
		Assert.Equal(new object[] { (byte)3, (byte)1, 120u }, new object[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<uint>() });
	}
}
