using System.Collections.Generic;
using Xunit;

// The treasure hunt (UIIndiana): combining shards.
public class UIIndianaTests : ScreenFixture
{
	[Fact]
	public void TreasureHunt_CombineAsksForAsManySetsAsTheShardsAndAttemptsAllow()
	{
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Bag>.Inst.bagLimit = 10;
		// Two shard entries: 501 with 7 and 502 with 3.
		Singleton<Bag>.Inst.Init_IndianaShardData(P((ushort)2, (ushort)501, (ushort)7, (ushort)502, (ushort)3));
		// Six material slots, of which only two are used. The book needs one of each shard.
		IndianaMergeData book = new IndianaMergeData { ID = 77, ItemID = 9001, materialData = new MaterialData[6] };
		book.materialData[0] = new MaterialData { materialID = 501, num = 1 };
		book.materialData[1] = new MaterialData { materialID = 502, num = 1 };
		UIIndiana ui = Make<UIIndiana>("UIIndiana");
		Set(ui, "m_CurrentItemID", (ushort)9001);
		Set(ui, "m_CurrentMergeData", book);
		Set(ui, "m_ShowCompositeData", new List<IndianaMergeData> { book });

		// Sets are the smaller of min(7, 3) = 3 and the 5 attempts left, so 3 are asked for. With
		// 2 attempts left, 2 are asked for.
		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(5);
		ui.OnClick_Combine();
		Command sent = LastSent();
		Assert.Equal(new object[] { (byte)ClientCmd.UInActCmd, (byte)UInActSubCmd.CombineItem, (ushort)77, (byte)3 },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(2);
		ui.OnClick_Combine();
		sent = LastSent();
		Assert.Equal(new object[] { (ushort)77, (byte)2 }, new object[] { sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		// Cleared so that the null check sees only the next click.
		ClearSent();
		// Holding only shard 501, no set can be made and nothing is sent.
		Singleton<Bag>.Inst.Init_IndianaShardData(P((ushort)1, (ushort)501, (ushort)7));
		ui.OnClick_Combine();
		Assert.Null(LastSent());
	}
}
