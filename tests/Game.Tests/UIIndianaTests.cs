/*
 * Builds UIIndiana in code through ScreenFixture's Make, Set and Child and checks the requests it
 * sends. A combine asks for as many sets as both the bag's shards and the day's attempts allow,
 * and a refresh refused with 255 still lets a listed rival be snatched. Each test reads its
 * request from LastSent, and ClearSent empties it so that a request that never went out shows as
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The treasure hunt (UIIndiana): combining shards.
public class UIIndianaTests : ScreenFixture
{
	[Fact]
	public void TreasureHunt_CombineAsksForAsManySetsAsTheShardsAndAttemptsAllow()
	{
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Bag>.Inst.bagLimit = 10;
		// The shard packet is read as a count, then id and amount pairs: 7 of shard 501 and 3 of
		// shard 502.
		Singleton<Bag>.Inst.Init_IndianaShardData(P((ushort)2, (ushort)501, (ushort)7, (ushort)502, (ushort)3));
		// The book needs one of each shard; the other four of its six material slots stay null.
		IndianaMergeData book = new IndianaMergeData { ID = 77, ItemID = 9001, materialData = new MaterialData[6] };
		book.materialData[0] = new MaterialData { materialID = 501, num = 1 };
		book.materialData[1] = new MaterialData { materialID = 502, num = 1 };
		UIIndiana ui = Make<UIIndiana>("UIIndiana");
		Set(ui, "m_CurrentItemID", (ushort)9001);
		Set(ui, "m_CurrentMergeData", book);
		Set(ui, "m_ShowCompositeData", new List<IndianaMergeData> { book });

		// With 5 attempts left the shards set the cap: each set takes one of each shard and only 3
		// of 502 are held, so min(7, 3, 5) gives 3.
		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(5);
		ui.OnClick_Combine();
		Command sent = LastSent();
		Assert.Equal(new object[] { (byte)ClientCmd.UInActCmd, (byte)UInActSubCmd.CombineItem, (ushort)77, (byte)3 },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		// Now the attempts set the cap: min(7, 3, 2) gives 2.
		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(2);
		ui.OnClick_Combine();
		sent = LastSent();
		Assert.Equal(new object[] { (ushort)77, (byte)2 }, new object[] { sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		ClearSent();
		// Reloading the shards without 502 leaves the book impossible to make, so no request is
		// sent.
		Singleton<Bag>.Inst.Init_IndianaShardData(P((ushort)1, (ushort)501, (ushort)7));
		ui.OnClick_Combine();
		Assert.Null(LastSent());
	}

	[Fact]
	public void TreasureHunt_ARefreshRefusedWith255KeepsTheListedRivalsToSnatch()
	{
		ActivityData hunt = new ActivityData { Id = 4, ActivityNeed = new RewardData { parameters = new uint[] { 0, 2 } } };
		Singleton<Data>.Inst.m_DactivityData[4] = hunt;
		Singleton<Role>.Inst.roleData.energy = 10;
		UIIndiana ui = Make<UIIndiana>("UIIndiana");
		ui.m_MainEntrance = Child(ui.gameObject, "Main");
		ui.m_SubEntrance = Child(ui.gameObject, "Sub");
		ui.m_SubBackgroundObj = Child(ui.gameObject, "SubBackground");
		ui.m_SelectFriendOrFoeUI = Child<MSelectFriendOrFoe>(ui.m_SubEntrance, "Select");
		ui.m_IndianaFindTreasureUI = Child<MIndianaFindTreasure>(ui.m_SubEntrance, "Find");
		ui.m_IndianaHistoryUI = Child<MIndianaHistory>(ui.m_SubEntrance, "History");
		ui.m_IndianaRewardUI = Child<MIndianaReward>(ui.m_SubEntrance, "Reward");
		MSelectFriendOrFoe select = ui.m_SelectFriendOrFoeUI;
		select.m_UIIndiana = ui;
		Set(select, "m_CurrentSelectType", EIndianaType.Hunt);
		Set(select, "m_PlayerDataList", new List<IndianaPlayerBarData> { new IndianaPlayerBarData { PlayerIndex = 1, PlayerID = 42 } });

		// The refresh's refusal that keeps the list open, then the snatch on its first bar.
		select.ReceiveProtocol_PlayerDataPacket(255, P());
		// The bar named Player_0 stands for the list's first entry, and the request carries that
		// entry's index 1 and id 42.
		select.OnClick_PlayOnce(Child(Child(new GameObject("Player_0"), "Animation"), "PlayOnce"));

		Command sent = LastSent();
		Assert.Equal(new object[] { (byte)Protocol.Type.Main, (byte)Protocol.ToMain.IndianaHuntStart, (byte)1, 42u },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<byte>(), sent.packet.Get<uint>() });
	}
}
