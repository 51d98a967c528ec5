/*
 * Builds an item table and a bag by hand, opens the junk sale screen, and checks both its summary
 * text and the sell request it sends. Only SellMoney items count, so the Fist item at bag 1, index
 * 5 is left out of both the text and the request.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The junk sale (UISellJunk): the totals and the request.
public class UISellJunkTests : MessageFixture
{
	[Fact]
	public void SellJunk_TotalsTheCoinsAndExperience_AndSellsEveryJunkSlot()
	{
		Text(1, "Ore");
		Text(2, "Scroll");
		Text(700055, "Gives ");
		Text(1027, " coins");
		Text(1029, " exp");
		// The item table is replaced, so only the three rows below exist during the test.
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		ItemEffectData[] money = { new ItemEffectData { kind = (ushort)EItemEffect.get_money } };
		ItemEffectData[] exp = { new ItemEffectData { kind = (ushort)EItemEffect.get_exp_to_character, value = 20 } };
		// Worked totals: 31001 at price 5 times 3 gives 15 coins, and 31002's exp effect of 20
		// times 2 gives 40 exp.
		Singleton<Data>.Inst.itemData[31001] = new ItemData { Id = 31001, name = 1, kind = EItem.SellMoney, price = 5, effects = money };
		Singleton<Data>.Inst.itemData[31002] = new ItemData { Id = 31002, name = 2, kind = EItem.SellMoney, effects = exp };
		Singleton<Data>.Inst.itemData[31003] = new ItemData { Id = 31003, name = 3, kind = EItem.Fist, price = 900, effects = money };
		Bag bag = Singleton<Bag>.Inst;
		bag.bags.Add(new MyBagItem { bagIndex = 1, itemIndex = 4, item = new ItemSaveData(31001, 3) });
		bag.bags.Add(new MyBagItem { bagIndex = 1, itemIndex = 5, item = new ItemSaveData(31003, 1) });
		bag.bags.Add(new MyBagItem { bagIndex = 2, itemIndex = 0, item = new ItemSaveData(31002, 2) });
		UISellJunk ui = new GameObject("UISellJunk").AddComponent<UISellJunk>();
		ui.m_ContentLabel = Widget<UILabel>("Content");
		ui.m_ScrollViewScript = Widget<UIScrollView>("Scroll");

		ui.SetVisible(true, false);
		Assert.Equal("Ore x 3、Scroll x 2\nGives [FBEF66]15 coins[-]、[FBEF66]40 exp[-]", ui.m_ContentLabel.text);

		ui.OnConfirmBtnClicked(null);
		Command sent = LastSent();
		Assert.Equal(new byte[] { 5, 60 }, new[] { sent.mainKind, sent.subKind });
		// Payload: a count of 2, then a bag index and item index for each junk slot, here (1,4)
		// and (2,0).
		Assert.Equal(new byte[] { 2, 1, 4, 2, 0 }, new[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>() });
	}
}
