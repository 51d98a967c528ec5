/*
 * Drives the whole game through GameHarness and its in-process server. Each test clicks UI paths
 * by name and waits with RunUntil for a label or screen. It then checks the client's Role values
 * or the server's RoleState bag, read under the server's Sync lock. A second class builds UIMall
 * in code with item and mall tables and a bag. It checks whether clicking a good opens UIBuyFrame
 * or shows the stack-full message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The mall (UIMall, UIBuyFrame, 5/80) and the stamina, energy and silver purchases
// (UIBuy_interface, 5/90, 5/98, 5/92) against the server's stand-in.
public class UIMallTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test, so each test gets a fresh harness that Dispose
	/// tears down.
	/// </summary>
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// The next centre message shows once the one before it has gone.
	void AfterMessages()
	{
		// Waiting until the current centre message is gone keeps the next label check from
		// matching an older message.
		Assert.True(m_Game.RunUntil(() => !m_Game.Visible("UIMessage/CenterMsg")));
	}

	/// <summary>
	/// Sums stack counts over every bag entry with that item id, so an item split over several
	/// stacks counts in full; 0 when none is held.
	/// </summary>
	int Count(RoleState role, ushort item)
	{
		lock (m_Game.Server.Sync)
			return role.Bag.Where(b => b.Item.itemId == item).Sum(b => b.Item.stackCount);
	}

	[Fact]
	public void BuyWithGoldLeaf_ADailyGoodSellsOut_TooMuchSilverOpensTheSilverPurchase()
	{
		// 100 gold leaf, 1200 silver and one hero, so the hero's upgrade tab can be reached.
		RoleState role = UIBagTests.InGame(m_Game, r =>
		{
			r.Data.HandselCash = 100;
			r.Data.money = 1200;
			r.Heroes.Add(new HeroState { Data = new WarriorSaveData { npcId = 1, level = 1, star = 2, trainningValue = new uint[8], skillLv = new ushort[7], PillsUsed = new byte[15] },
				Bag = new WarriorSaveBagData { WarriorBagData = new WarriorBagData[6] } });
		});
		// A hero's upgrade tab: the universal-token button without tokens opens the mall.
		m_Game.Click("UIFunctionColumns/Horizontal/Btn_7/6");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIMyRoles/DragUI/0/Role/Object")));
		m_Game.Click("UIMyRoles/DragUI/0/Role/Object");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/MoreInfo/Button/Btn_1")));
		m_Game.Click("UIRoleMoreInfo/MoreInfo/Button/Btn_1");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRoleMoreInfo/UpgradeInfo/Btn_Universal")));
		m_Game.Click("UIRoleMoreInfo/UpgradeInfo/Btn_Universal");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Name") == "Small lucky bag"));
		Assert.Equal("Not enough universal tokens", m_Game.Label("UIMessage/CenterMsg/Label"));
		AfterMessages();
		Assert.Equal("30", m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Price"));

		m_Game.Click("UIMall/ScrollView/ItemBak(Clone)");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBuyFrame>()));
		Assert.Equal("30 gold leaf", m_Game.Label("UIBuyFrame/Lab_Total"));
		m_Game.Click("UIBuyFrame/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == "Bought"));
		// 30 gold leaf taken from 100 leaves 70 cash on the client.
		Assert.Equal(1, Count(role, 34001));
		Assert.Equal(70u, Role.Inst.roleData.cash);

		// One a day: the second click is refused by the client with the game's message.
		AfterMessages();
		m_Game.Click("UIMall/ScrollView/ItemBak(Clone)");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == "Sold out for today"));
		// The refusal comes before the buy frame opens.
		Assert.False(UIs.Visible<UIBuyFrame>());

		m_Game.Click("UIMall/Tab1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Name") == "Jade shard"));
		m_Game.Click("UIMall/ScrollView/ItemBak(Clone)");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBuyFrame>()));
		// Two Add clicks bring the total to 1500 silver, more than the 1200 held, so confirming
		// opens the silver purchase instead of buying.
		m_Game.Click("UIBuyFrame/Btn_Add");
		m_Game.Click("UIBuyFrame/Btn_Add");
		Assert.Equal("1500 silver", m_Game.Label("UIBuyFrame/Lab_Total"));
		m_Game.Click("UIBuyFrame/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBuy_interface>()));
		Assert.False(UIs.Visible<UIBuyFrame>());
		// The jade shard was not bought.
		Assert.Equal(0, Count(role, 33001));

		// Silver for gold leaf: the VIP row's base value, its record shown.
		Assert.Equal("3/3", m_Game.Label("UIBuy_interface/Lab_Times"));
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "2/3"));
		// One purchase at 10 gold leaf gives 1000 silver: money goes from 1200 to 2200 and cash
		// from 70 to 60.
		Assert.Equal("10  x1  +1000\n", m_Game.Label("UIBuy_interface/Lab_Result"));
		Assert.Equal(2200u, Role.Inst.roleData.money);
		Assert.Equal(60u, Role.Inst.roleData.cash);
	}

	[Fact]
	public void Stamina_IsBoughtAsOftenAsTheVipRowAllows()
	{
		// 100 gold leaf and 10 stamina; the screen offers two purchases at 20 each.
		UIBagTests.InGame(m_Game, r => { r.Data.HandselCash = 100; r.Data.physical = 10; });
		m_Game.Click("UIMain_interface/Top/Physical");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "2/2"));
		Assert.Equal("20", m_Game.Label("UIBuy_interface/Lab_Price"));
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "1/2"));
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBuy_interface/Lab_Times") == "0/2"));
		// Two purchases raise stamina from 10 to 130, 60 each.
		Assert.Equal(130, (int)Role.Inst.roleData.physical);

		// A third purchase past the count is refused with text 21053. After Run(30), cash is still
		// 100 - 2 × 20 = 60, so nothing was charged.
		m_Game.Click("UIBuy_interface/Btn_Buy");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(21053)));
		m_Game.Run(30);
		Assert.Equal(60u, Role.Inst.roleData.cash);
	}

	[Fact]
	public void AnItemsDetails_NameTheStoreThatSellsIt_WhichOpensOnThatStore()
	{
		UIBagTests.InGame(m_Game, null);
		UIs.OpenUI<UIItemDetail>((ushort)33001);
		Transform shop = null;
		Assert.True(m_Game.RunUntil(() =>
		{
			// The source rows are searched on every step until one's Label reads Silver shop. The
			// empty fallback transform keeps the loop running before the list exists.
			foreach (Transform source in m_Game.Find("UIItemDetail/ScrollView/Source") ?? new GameObject().transform)
				if (source.Find("Label") != null && source.Find("Label").GetComponent<UILabel>().text == "Silver shop")
					shop = source;
			return shop != null;
		}));
		m_Game.Click(shop);
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMall/ScrollView/ItemBak(Clone)/Lab_Name") == "Jade shard"));
		// Following the source closes the detail screen.
		Assert.False(UIs.Visible<UIItemDetail>());
	}
}

// The mall built in code: a good that would overfill its stack.
public class UIMallUnitTests : MessageFixture
{
	/// <summary>
	/// Each row gives the count held, the goods per purchase, the stack limit and whether the frame
	/// opens. 990 + 10 reaches 1000 exactly and opens; 995 + 10 = 1005 passes the limit and is
	/// refused.
	/// </summary>
	[Theory]
	[InlineData(0, 1, 1, true)]     // a one-of-a-kind item not yet held
	[InlineData(990, 10, 1000, true)]
	[InlineData(995, 10, 1000, false)]
	public void Mall_BuyingAGoodOpensTheBuyFrame_UnlessItWouldOverfillTheStack(int iHeld, int iNum, int iStackLimit, bool iOpens)
	{
		Queue<string> messages = CenterMessages();
		Text(612007, "stack full");
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.itemData[31001] = new ItemData { Id = 31001, stackLimit = (ushort)iStackLimit };
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		Singleton<Data>.Inst.mallData[7] = new MallData { id = 7, itemId = 31001, itemNum = (uint)iNum, limitedType = EMallLimitType.NoUse };
		// The bag limit is well above the single entry added, so bag room does not decide these
		// cases.
		Singleton<Bag>.Inst.bagLimit = 50;
		if (iHeld > 0)
			Singleton<Bag>.Inst.bags.Add(new MyBagItem { item = new ItemSaveData(31001, (ushort)iHeld) });
		UIMall ui = new GameObject("UIMall").AddComponent<UIMall>();
		UIMallItem good = new GameObject("Good").AddComponent<UIMallItem>();
		good.m_ShopItemID = 7;

		ui.OnItemClicked(good.gameObject);

		Assert.Equal(iOpens, Loading().Contains(typeof(UIBuyFrame).ToString()));
		Assert.Equal(iOpens ? new string[0] : new[] { "stack full" }, messages.ToArray());
	}
}
