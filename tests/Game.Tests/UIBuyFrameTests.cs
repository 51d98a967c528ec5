/*
 * Builds a UIBuyFrame by hand, sets its private mall data, price and cap through reflection, then
 * presses its buttons and reads the command left on the client socket.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The mall's buy frame (UIBuyFrame): the count, the total and the request.
public class UIBuyFrameTests : ScreenFixture
{
	private static UIBuyFrame BuyFrame(EMallCostType iCost, EMallLimitType iLimit, uint iPrice, int iMax)
	{
		GameObject go = new GameObject("UI_BuyFrame");
		UIBuyFrame frame = go.AddComponent<UIBuyFrame>();
		frame.m_BuyNumInput = Child<UIInput>(go, "Input");
		frame.m_TotalPrice = Child<UILabel>(go, "Total");
		Set(frame, "m_MallData", new MallData { id = 7, costType = iCost, limitedType = iLimit });
		Set(frame, "m_ItemPrice", iPrice);
		Set(frame, "m_MaxBuyNum", iMax);
		return frame;
	}

	[Fact]
	public void BuyFrame_SendsTheCountItsTotalAndTheItemsPlaceInItsShop_WhenTheMoneyIsThere()
	{
		Singleton<Mall>.Inst.m_PVPItemData = new List<PVPItemData> { new PVPItemData { id = 5 }, new PVPItemData { id = 7 } };
		Singleton<Role>.Inst.roleData.m_Arenacoin = 100;
		UIBuyFrame frame = BuyFrame(EMallCostType.PVPMoney, EMallLimitType.PVP, 30, 3);

		frame.OnAddBtnClicked(null);
		frame.OnAddBtnClicked(null);
		frame.OnAddBtnClicked(null);             // capped at 3
		Assert.Equal("3", frame.m_BuyNumInput.value);
		// Three at 30 each gives 90; StartsWith lets text follow the number.
		Assert.StartsWith("90", frame.m_TotalPrice.text);

		frame.OnConfirmBtnClicked(null);

		Command sent = LastSent();
		Assert.Equal((byte)5, sent.mainKind);
		Assert.Equal((byte)80, sent.subKind);
		Assert.Equal((ushort)7, sent.packet.Get<ushort>());
		Assert.Equal((byte)3, sent.packet.Get<byte>());
		Assert.Equal((byte)EMallCostType.PVPMoney, sent.packet.Get<byte>());
		Assert.Equal(90u, sent.packet.Get<uint>());
		// The last byte is item 7's place in m_PVPItemData counted from 1: it sits at index 1, so
		// 2.
		Assert.Equal((byte)2, sent.packet.Get<byte>());

		// Clearing tmpPacket makes LastSent null until something new is sent.
		Set(MonoSingleton<ClientSocket>.Inst, "tmpPacket", null);
		frame.m_BuyNumInput.value = "4";          // typed past the cap: 3 stays, and 90 is more than the 60 coins left
		frame.OnInputChange();
		// The coins drop after the input change and before the confirm, so the confirm's check
		// sees 60.
		Singleton<Role>.Inst.roleData.m_Arenacoin = 60;
		frame.OnConfirmBtnClicked(null);
		Assert.Equal("3", frame.m_BuyNumInput.value);
		Assert.Null(LastSent());
	}
}
