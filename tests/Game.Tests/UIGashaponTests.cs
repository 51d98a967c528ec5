using System;
using UnityEngine;
using Xunit;

// Gacha (UIGashapon from the lobby's toolbar): prices from 5/98, the mall's 5/90 handing the draw
// to the heroes' area (5/103), the roulette, the result page and UIGetHero.
public class UIGashaponTests : IDisposable
{
	const string Page1 = "UIGashapon/Mall/Page1/G01/Animation/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	void OpenGashapon(string account, Action<RoleState> setup)
	{
		m_Game.EnterLobby(account, "secret1", setup);
		// The toolbar hands its clicks to the function columns.
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIFunctionColumns/Horizontal/Btn_7/6")));
		UITeamTests.Click(m_Game, "UIMain/UI/Left/15");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIGashapon>()));
	}

	[Fact]
	public void AFreeDrawThenTenPaidOnes_BringHeroesAndTokens()
	{
		OpenGashapon("drawer", role => { role.Data.level = 10; role.Data.DepositCash = 1000; });
		Assert.Equal("900", m_Game.Label(Page1 + "Object_1/button/Tenth/Animation/Label2"));

		// The silver box's daily draw is free: its flag goes, the next one is due in a day.
		UITeamTests.Click(m_Game, Page1 + "Object_2/button/Once");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIGashapon/Mall/Page4/G01/Animation/Btn_1"), 3000));
		// One draw: an item in the bag, or a hero of the box that joined.
		Assert.Equal(1, Bag.Inst.bags.Count + Warrior.Inst.warriors.Count);
		Assert.False(Function.GetFlag(Role.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[2]));
		UITeamTests.Click(m_Game, "UIGashapon/Mall/Page4/G02/Animation/Sprite_2");
		Assert.Equal("10000", m_Game.Label(Page1 + "Object_2/button/Once/Animation/Consumer/Label2"));

		// Ten hero draws for 900 gold: each of the box's heroes joins once, the rest are tokens.
		UITeamTests.Click(m_Game, Page1 + "Object_1/button/Tenth");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIGetHero>(), 3000));
		Assert.Equal(100u, Role.Inst.roleData.cash);
		Assert.InRange(Warrior.Inst.warriors.Count, 1, 3);
		lock (m_Game.Server.Sync)
			Assert.Equal(Warrior.Inst.warriors.Count, m_Game.Server.State.FindRoleByName("drawer").Heroes.Count);
	}

	[Fact]
	public void TooLittleSilver_IsRefusedWithTheGamesMessage_AndNothingIsDrawn()
	{
		// The silver box's free draw was used today.
		OpenGashapon("poorer", role => { role.Data.level = 10; role.Data.money = 500; role.FreeBoxTime[2] = DateTime.Now.AddHours(1).ToOADate(); });

		UITeamTests.Click(m_Game, Page1 + "Object_2/button/Once");

		// A single draw is priced by the mall's 5/98 row; the stand-in refuses it (5/90 result 3).
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(640078), 300));
		Assert.Equal(0, Bag.Inst.bags.Count);
		Assert.Equal(500u, Role.Inst.roleData.money);
	}

	[Fact]
	public void APaidSingleDraw_WithNoBonusOffered_ShowsNoBonusButton()
	{
		// No box's free draw is left today.
		OpenGashapon("singler", role =>
		{
			role.Data.level = 10;
			role.Data.DepositCash = 1000;
			for (int i = 0; i < 3; i++)
				role.FreeBoxTime[i] = DateTime.Now.AddHours(1).ToOADate();
		});
		uint price = uint.Parse(m_Game.Label(Page1 + "Object_1/button/Once/Animation/Consumer/Label2"));

		UITeamTests.Click(m_Game, Page1 + "Object_1/button/Once");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIGashapon/Mall/Page4/G01/Animation/Btn_1"), 3000));
		Assert.Equal(1000u - price, Role.Inst.roleData.cash);
		// The draw's bonus block has price 0: nothing is offered.
		Assert.False(m_Game.Visible("UIGashapon/Mall/Page4/G01/Animation/Btn_2"));
	}
}
