using System;
using Xunit;

// Refining: the feats' equipment tab's Go opens the smith's hero list (UIMyRoles), a hero
// UISophisticated: a refine for silver and stones (5/90 id 27, told by 6/63), ten at once, and the
// last one dropped (6/65).
public class UISophisticatedTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	RoleState OpenSmith(string account)
	{
		RoleState role = m_Game.EnterLobby(account, "secret1", r =>
		{
			MEquipmentTests.Smith(r);
			r.Data.HandselCash = 200;
			r.Bag.Add(new BagItem { Slot = 5, Item = new ItemSaveData(33015, 12) });
		});
		UIEquipGemTests.FeatsGo(m_Game, 2);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMyRoles>()));
		UITeamTests.Click(m_Game, "UIMyRoles/DragUI/0/Role/icon3/Btn_1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UISophisticated>()));
		return role;
	}

	[Fact]
	public void ARefine_TenRefines_ThenTheLastDropped()
	{
		RoleState role = OpenSmith("refiner");
		Assert.Equal(2, UIs.GetUI<UISophisticated>().m_EquipmentIndex);

		UITeamTests.Click(m_Game, "UISophisticated/Refine/Btn_YES1");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISophisticated/Again"), 300));
		Assert.True(m_Game.RunUntil(() => Bag.Inst.GetItemCount(33015) == 11 && Role.Inst.roleData.money == 19500u, 300));

		UITeamTests.Click(m_Game, "UISophisticated/Again/Btn_YES2");
		Assert.True(m_Game.RunUntil(() => Bag.Inst.GetItemCount(33015) == 1, 300));
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.money == 14500u, 300));
		ushort[] before;
		lock (m_Game.Server.Sync)
			before = role.RefineBefore;

		UITeamTests.Click(m_Game, "UISophisticated/Again/Btn_Discard");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISophisticated/Refine"), 300));
		Assert.Equal(before, Warrior.Inst.GetWarriorBag(1, 1).EffectIdx);

		// One more refine for silver and stones, then back: the again panel's silver row prices
		// one refine and ten.
		UITeamTests.Click(m_Game, "UISophisticated/Refine/Btn_YES1");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UISophisticated/Again"), 300));
		UITeamTests.Click(m_Game, "UISophisticated/Btn_Previous");
		Assert.Equal("500", m_Game.Label("UISophisticated/Again/Spend_Item/Label1_3"));
		Assert.Equal("5000", m_Game.Label("UISophisticated/Again/Spend_Item/Label2_3"));
	}

	// Ten refines for gold cost ten times one, as the mall prices them.
	[Fact]
	public void TenRefinesForGold_CostTenTimesOne()
	{
		OpenSmith("goldrefiner");
		UITeamTests.Click(m_Game, "UISophisticated/Refine/Btn_YES2");
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.cash == 190u, 300));
		UITeamTests.Click(m_Game, "UISophisticated/Again/Btn_YES2");
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.cash == 90u, 300));
	}
}
