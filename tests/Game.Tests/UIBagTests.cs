using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The bag (UIBag) against the server's stand-in: selling junk (5/60), using a lucky bag from its
// hint (5/102, UIObtain) and merging shards (UIBagMergeInfo, 6/61).
public class UIBagTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// A role in the game with these bag slots (item, count), as the login screen takes a player
	// there; the screens of these tests open the way the lobby's buttons open them.
	public static RoleState InGame(GameHarness game, Action<RoleState> setup, params ushort[] bag)
	{
		RoleState role;
		lock (game.Server.Sync)
		{
			game.Server.State.Accounts.Add(new AccountState { Account = "tester", Password = "secret1" });
			role = Login.NewRole("tester", "Tester", 1);
			role.Data.level = 30;
			for (int i = 0; i < bag.Length; i += 2)
				role.Bag.Add(new BagItem { Slot = (byte)(i / 2), Item = new ItemSaveData { itemId = bag[i], stackCount = bag[i + 1] } });
			if (setup != null)
				setup(role);
		}
		Assert.True(game.RunUntil(() => game.Visible("UIContract/Btn_Yes")));
		game.Click("UIContract/Btn_Check");
		game.Click("UIContract/Btn_Yes");
		Assert.True(game.RunUntil(() => game.Visible("UILogin/Login/Login1")));
		game.Click("UILogin/Login/Login1/Btn_ChangeAccount");
		game.Type("UILogin/Login/Login2/Inp_Account", "tester");
		game.Type("UILogin/Login/Login2/Inp_Password", "secret1");
		game.Click("UILogin/Login/Login2/Btn_Login");
		Assert.True(game.RunUntil(() => game.Visible("UILogin/ServerList/ScrollView_Server/Grid/Item/Label_RoleName"), 300));
		// The list's connection closes before the chosen server is entered.
		game.RunUntil(() => MonoSingleton<ClientSocket>.Inst.asyncState == ENetStatus.Disconnected && MonoSingleton<ClientSocket>.Inst.status == ENetStatus.Disconnected, 300);
		game.Click("UILogin/ServerList/ScrollView_Server/Grid/Item/Sprite_BG");
		Func<bool> entered = () => Role.Inst.roleData.level == 30 && Bag.Inst.bags.Count == bag.Length / 2 && Mall.Inst.buyRecords != null;
		game.RunUntil(entered, 600);
		Assert.True(entered());
		game.Run(30);
		return role;
	}

	// The path of the bag's frame that shows the item.
	string Frame(ushort item)
	{
		return "UIBag/ScrollView/Grid/" + m_Game.Find("UIBag/ScrollView/Grid").GetComponentsInChildren<UIItemFrame>(false).First(f => f.ItemID == item).name;
	}

	int Count(RoleState role, ushort item)
	{
		lock (m_Game.Server.Sync)
			return role.Bag.Where(b => b.Item.itemId == item).Sum(b => b.Item.stackCount);
	}

	[Fact]
	public void SellJunk_UseALuckyBagFromItsHint_MergeShards()
	{
		RoleState role = InGame(m_Game, r => r.Data.money = 1000, 31001, 3, 31002, 5, 34001, 2, 33001, 7);
		UIs.OpenUI<UIBag>();
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBag/Lab_Count") == "4/100"));

		m_Game.Click("UIBag/Btn_SellJunk");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UISellJunk>()));
		Assert.Contains("250", m_Game.Label("UISellJunk/ScrollView/Lab_Content"));
		m_Game.Click("UISellJunk/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBag/Lab_Count") == "2/100"));
		Assert.Equal(1250u, Role.Inst.roleData.money);

		m_Game.Click(Frame(34001));
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIPropsFudai/HintRoot/Btn_Use")));
		Assert.Equal("Small lucky bag", m_Game.Label("UIPropsFudai/HintRoot/Lab_Name"));
		m_Game.Click("UIPropsFudai/HintRoot/Btn_Use");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIObtain>()));
		Assert.Equal("You obtained", m_Game.Label("UIObtain/Lab_Title1"));
		Assert.Equal(1, Count(role, 34001));
		Assert.Equal(9, Count(role, 33001));
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.money == 2250));
		m_Game.Run(60);
		m_Game.Click("UIObtain/AnyPlace");

		m_Game.Click(Frame(33001));
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBagMergeInfo>()));
		Assert.Equal("9/3", m_Game.Label("UIBagMergeInfo/Lab_MergeDetail"));
		m_Game.Click("UIBagMergeInfo/TypeNum/Btn_Add");
		m_Game.Click("UIBagMergeInfo/Btn_Confirm");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIBagMergeInfo/Lab_MergeDetail") == "3/3"));
		Assert.Equal(2, Count(role, 33002));
		Assert.Equal(2050u, Role.Inst.roleData.money);
	}

	[Fact]
	public void ALuckyBagShownOutsideTheBag_CannotBeUsed_ABagItemWithoutAMergeOpensItsHint()
	{
		InGame(m_Game, null, 34001, 1, 31002, 2);
		UIs.OpenUI<UIPropsFudai>(false, m_Game.Ui.gameObject, 34001);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPropsFudai>()));
		Assert.False(m_Game.Visible("UIPropsFudai/HintRoot/Btn_Use"));
		m_Game.Click("UIPropsFudai/Btn_Close");

		UIs.OpenUI<UIBag>();
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBag>()));
		m_Game.Click(Frame(31002));
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPropsItem>()));
		Assert.Equal("Old coin", m_Game.Label("UIPropsItem/HintRoot/Lab_Name"));
		Assert.Equal("2", m_Game.Label("UIPropsItem/HintRoot/Lab_Count"));
		Assert.False(UIs.Visible<UIBagMergeInfo>());
	}
}
