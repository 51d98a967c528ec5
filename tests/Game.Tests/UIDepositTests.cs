using System;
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
		RoleState role = UIBagTests.InGame(m_Game, null);
		UIs.OpenUI<UIDeposit>();
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIDeposit/ScrollView/2/Lab_Title") == "320 gold leaf"));
		Assert.Equal("Month card", m_Game.Label("UIDeposit/ScrollView/0/Lab_Title"));
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIDeposit/Bar/Lab_Exp") == "0 / 60"));

		m_Game.Click("UIDeposit/ScrollView/1");
		m_Game.Run(60);
		Assert.False(m_Game.Visible("UIDeposit/HKDepositType"));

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
