/*
 * Each test fills only the data tables a handler reads, calls that ProtocolController handler
 * directly with a Packet whose values are added in the order the handler reads them, and then
 * checks the singletons it wrote. Where a handler updates an open screen, the test puts a screen
 * component into UIs' private screen dictionary by reflection; private queues and fields are read
 * back the same way. The constructor resets the engine loop and sets the server clock. Dispose
 * removes the hand-registered screens, destroys every singleton the handlers touch, stops the
 * battle, resets the random index and clears the loading list, so the next test starts empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The server's replies fed to ProtocolController's handlers, each Packet laid out in the order
/// the handler reads it, and the player state they set.
/// </summary>
public class ProtocolHandlerTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so each test gets its own controller.
	/// </summary>
	readonly ProtocolController m_Controller = new ProtocolController();

	public ProtocolHandlerTests()
	{
		EngineLoop.Reset();
		// logged in: the server's clock is known
		Singleton<Role>.Inst.serverDateTime = new DateTime(2015, 6, 1, 12, 0, 0);
	}

	public void Dispose()
	{
		// Screens a test registered by hand are removed so a later handler does not find them
		// open.
		OpenScreens().Remove(typeof(UIMessage).ToString());
		OpenScreens().Remove(typeof(UIStageInfo).ToString());
		// the mall asks for its server-side shops when it starts; with no server list nothing goes out
		if (MonoSingleton<ClientSocket>.IsExist)
		{
			MonoSingleton<ClientSocket>.Inst.Reset();
			MonoSingleton<ClientSocket>.DestroyInst();
		}
		Singleton<Role>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<Mall>.DestroyInst();
		Singleton<Chat>.DestroyInst();
		Singleton<Letter>.DestroyInst();
		Singleton<Friends>.DestroyInst();
		Singleton<Society>.DestroyInst();
		Singleton<Stage>.DestroyInst();
		Singleton<CArenaData>.DestroyInst();
		Singleton<Leaderboard>.DestroyInst();
		Singleton<ActivityRedDot>.DestroyInst();
		Singleton<RookieGuideMgr>.DestroyInst();
		Singleton<Data>.DestroyInst();
		// Stage entry tests start a battle and set BattleManager.InArena; stopping it keeps that
		// out of later tests.
		BattleManager.Inst.Stop();
		// Put back to 0 after stage entries that carried roll seeds 11 and 22.
		DamageCalculate.SetRandomIndex(0, 0);
		EngineLoop.Reset();
		// screens asked for whose load has not ended stay listed as loading
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	static Dictionary<string, UIController> OpenScreens()
	{
		// Private static dictionary of screens keyed by type name; writing into it makes UIs see a
		// screen as open.
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>An open message screen, so the top banner lines can be read back</summary>
	static List<UIMessage.TopMsgData> TopMessages()
	{
		// A bare component registered under its type name, so banner lines from handlers land in
		// it; the returned list is the live private field, so later additions show in it.
		UIMessage ui = new GameObject("UIMessage").AddComponent<UIMessage>();
		OpenScreens()[typeof(UIMessage).ToString()] = ui;
		return (List<UIMessage.TopMsgData>)typeof(UIMessage).GetField("m_TopMsgList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
	}

	static Packet P(params object[] values)
	{
		// Values are written in argument order as their boxed types, so the casts pick each
		// field's width.
		Packet packet = new Packet();
		foreach (object value in values)
			packet.Add(value);
		return packet;
	}

	[Fact]
	public void StatUpdate_StoresEachStatByItsType()
	{
		// The first ushort is the stat type; the value follows.
		m_Controller.Protocol_003_000(P((ushort)3, 1234u));
		m_Controller.Protocol_003_000(P((ushort)5, 5000u));
		// Type 7 carries two amounts, deposit 30 and handsel 12, and cash is their sum, 42.
		m_Controller.Protocol_003_000(P((ushort)7, 30u, 12u));
		// Level changes read the activity table, so it must exist before type 4 arrives.
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		m_Controller.Protocol_003_000(P((ushort)4, (ushort)10));
		m_Controller.Protocol_003_000(P((ushort)20, (ushort)120));

		RoleData role = Singleton<Role>.Inst.roleData;
		Assert.Equal(1234u, role.exp);
		Assert.Equal(5000u, role.money);
		Assert.Equal(30u, role.DepositCash);
		Assert.Equal(12u, role.HandselCash);
		Assert.Equal(42u, role.cash);
		Assert.Equal(10, role.level);
		Assert.Equal(120, Singleton<Bag>.Inst.bagLimit);
	}

	[Fact]
	public void BagItem_IsAddedToItsSlotAndClearedByAZeroCount()
	{
		// Bag index 1 and item index 4 come before the item, and those are the slot numbers
		// stored.
		m_Controller.Protocol_005_050(P((byte)1, (byte)4, new ItemSaveData(31001, 7)));

		MyBagItem item = Assert.Single(Singleton<Bag>.Inst.bags);
		Assert.Equal(1, item.bagIndex);
		Assert.Equal(4, item.itemIndex);
		Assert.Equal(7, Singleton<Bag>.Inst.GetItemCount(31001));

		// A count of 0 in 5-51 removes the item rather than leaving an empty entry.
		m_Controller.Protocol_005_051(P((byte)1, (byte)4, new ItemSaveData(31001, 0)));
		Assert.Empty(Singleton<Bag>.Inst.bags);
	}

	[Fact]
	public void MallPurchase_StoresTheRemainingMoneyOfTheCurrencyPaid()
	{
		// The purchase handler reads the mall table, so an empty one is supplied.
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		// Result 1 with currency 2 stores 800 as money; result 2 leaves money unchanged.
		m_Controller.Protocol_005_080(P((byte)1, (byte)2, 800u));
		Assert.Equal(800u, Singleton<Role>.Inst.roleData.money);
		m_Controller.Protocol_005_080(P((byte)2, (byte)2, 1u));
		Assert.Equal(800u, Singleton<Role>.Inst.roleData.money);

		// Currency 1 carries two amounts, and cash becomes their sum, 50 + 9 = 59.
		m_Controller.Protocol_005_080(P((byte)1, (byte)1, 50u, 9u, (ushort)12, (ushort)0, 0u));
		Assert.Equal(59u, Singleton<Role>.Inst.roleData.cash);
	}

	static WarriorBagData Equip(int iId)
	{
		// The arrays are sized to the lengths the bag record is read and written with; Id 0 marks
		// an empty slot.
		WarriorBagData data = new WarriorBagData();
		data.Id = iId;
		data.EffectIdx = new ushort[5];
		data.GemID = new ushort[3];
		data.Yubi = new byte[14];
		return data;
	}

	static WarriorSaveBagData EmptyBag()
	{
		WarriorSaveBagData bag = new WarriorSaveBagData();
		bag.WarriorBagData = new WarriorBagData[6];
		for (int i = 0; i < 6; i++)
			bag.WarriorBagData[i] = Equip(0);
		return bag;
	}

	[Fact]
	public void NewHero_JoinsTheRosterWithItsBagAndFightingPower()
	{
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		// Nothing in the reply carries a star, so the expected star 3 comes from this hero row.
		Singleton<Data>.Inst.m_HeroData[12] = new HeroData { ID = 12, LowestRank = EHeroRank.Nonpareil };
		WarriorSaveBagData bag = EmptyBag();
		bag.WarriorBagData[2] = Equip(21005);

		// Result, hero id, the six-slot bag, then fighting power.
		m_Controller.Protocol_008_001(P((byte)1, (ushort)12, bag, 4321u));

		WarriorSaveData hero = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(12));
		Assert.Equal(12, hero.npcId);
		Assert.Equal(1, hero.level);
		Assert.Equal(3, hero.star);
		Assert.Equal(4321u, hero.Fighting);
		Assert.Equal(1, hero.skillLv[3]);
		Assert.Equal(21005, Singleton<Warrior>.Inst.GetWarriorBag(12, 2).Id);
		Assert.Equal(new ushort[] { 12 }, Singleton<Warrior>.Inst.m_MyHeroIDAy);
	}

	[Fact]
	public void EquipReplies_WriteTheOneBasedSlotOfTheHerosBag()
	{
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		Singleton<Data>.Inst.m_HeroData[7] = new HeroData { ID = 7 };
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Warrior>.Inst.AddWarrior(7, new WarriorSaveData { npcId = 7 });
		Singleton<Warrior>.Inst.AddWarriorBag(7, EmptyBag());

		// 6-22 gem inlay: hero id, slot 1..6, the slot's new data
		m_Controller.Protocol_006_022(P((byte)1, (ushort)7, (byte)6, Equip(22001)));
		// Slot byte 6 is stored at index 5.
		Assert.Equal(22001, Singleton<Warrior>.Inst.GetWarriorBag(7, 5).Id);

		// 6-23 gem upgrade: hero id, slot, gem slot 1..3, new gem id
		m_Controller.Protocol_006_023(P((byte)1, (ushort)7, (byte)6, (byte)3, (ushort)34005));
		// Gem slot 3 is stored at index 2 of slot index 5.
		Assert.Equal(34005, Singleton<Warrior>.Inst.GetWarriorGemID(7, 5, 2));

		// 6-64 equipment upgrade: hero, count, then (slot, data) pairs
		m_Controller.Protocol_006_064(P((byte)1, (byte)7, (byte)2, (byte)1, Equip(21001), (byte)3, Equip(21003)));
		// Slots 1 and 3 land at indexes 0 and 2; slot 6 keeps its earlier data, so only the listed
		// slots are replaced.
		Assert.Equal(21001, Singleton<Warrior>.Inst.GetWarriorBag(7, 0).Id);
		Assert.Equal(21003, Singleton<Warrior>.Inst.GetWarriorBag(7, 2).Id);
		Assert.Equal(22001, Singleton<Warrior>.Inst.GetWarriorBag(7, 5).Id);
	}

	[Fact]
	public void TeamReply_SetsTheThreeHeroesOfTheOneBasedTeam()
	{
		// Four teams; team byte 2 writes index 1.
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo = new HeroNormalTeamData[4];

		m_Controller.Protocol_008_011(P((byte)2, 5u, 9u, 0u));

		Assert.Equal(new uint[] { 5, 9, 0 }, Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[1].HeroIDAy);
	}

	/// <summary>FriendSaveData.AnalysePacket's layout</summary>
	static object[] Player(uint iRoleId, string iName, ushort iLevel)
	{
		// Field order for one player record; the byte 12 is read as the first leader hero's id.
		return new object[] { iRoleId, iName, (byte)2, (byte)1, iLevel, (ushort)30, (byte)12, (byte)4, (byte)0, (byte)0, (byte)0 };
	}

	static Packet P(object[] iHead, params object[][] iParts)
	{
		// Head values first, then each part's values flattened in order, so records from Player
		// can be put between fixed fields.
		Packet packet = P(iHead);
		foreach (object[] part in iParts)
			foreach (object value in part)
				packet.Add(value);
		return packet;
	}

	[Fact]
	public void Whisper_ReadsPastTheRecipientToTheSpeakerAndMessage()
	{
		// Role 500 is the player, and 77 is the whisper partner set before the reply.
		Singleton<Role>.Inst.roleId = 500;
		Singleton<Chat>.Inst.WhisperMessage(77);

		// After the channel header come two role records, the recipient (500, "Me") and then the
		// speaker (77, "Lin"), followed by the message fields.
		m_Controller.Protocol_009_011(P(
			EChannel.Whisper, 9001u, (byte)15, (byte)6, (byte)1, (byte)20, (byte)30, (byte)40,
			500u, (byte)3, (byte)2, (ushort)40, (byte)1, "Me",
			77u, (byte)5, (byte)1, (ushort)33, (byte)4, "Lin",
			(byte)1, "hello", false));

		ChatData chat = Assert.Single(Singleton<Chat>.Inst.whisperMessage);
		Assert.Equal(500u, chat.RecRoleId);
		// The recipient's VIP frame is the second byte of its record.
		Assert.Equal(2, chat.RecRoleVIPFrame);
		Assert.Equal(77u, chat.TalkRoleId);
		Assert.Equal(5, chat.TalkRoleIcon);
		Assert.Equal(33, chat.TalkRoleLv);
		Assert.Equal(4, chat.TalkRoleVIP);
		Assert.Equal("Lin", chat.TalkRoleName);
		Assert.Equal("hello", chat.RoleMessage);
		Assert.Equal(40, chat.RoleChat_Sec);
	}

	static MailData Mail(int iId, uint iTitle)
	{
		// Every reward slot is filled, since each one is written into the packet; slot 0 holds
		// three of item 31001.
		MailData mail = new MailData();
		mail.Id = iId;
		mail.TitleID = iTitle;
		mail.SenderName = "GM";
		for (int i = 0; i < mail.RewardDataAry.Length; i++)
			mail.RewardDataAry[i] = new RewardData(EReward.Money, 0, 0);
		mail.RewardDataAry[0] = new RewardData(EReward.Item, 31001, 3);
		return mail;
	}

	[Fact]
	public void Mail_ListIsStoredThenOneChangesStateAndAnotherIsDeleted()
	{
		// A ushort count, then that many mails.
		m_Controller.Protocol_030_001(P((ushort)2, Mail(11, 700), Mail(12, 701)));
		Assert.Equal(new[] { 11, 12 }, Singleton<Letter>.Inst.m_MailList.ConvertAll(mail => mail.Id));
		Assert.Equal(3u, Singleton<Letter>.Inst.m_MailList[0].RewardDataAry[0].stackCount);
		Assert.Equal("GM", Singleton<Letter>.Inst.m_MailList[1].SenderName);

		// 30-2 carries result, mail id and new state; 30-3 carries result and the id to delete;
		// the ids go in as int.
		m_Controller.Protocol_030_002(P((byte)1, 12, EMailState.ReadGain));
		m_Controller.Protocol_030_003(P((byte)1, 11));

		MailData left = Assert.Single(Singleton<Letter>.Inst.m_MailList);
		Assert.Equal(12, left.Id);
		Assert.True(left.IsRead);
	}

	[Fact]
	public void FriendList_IsKeyedByIndexAndUpdatedByIndex()
	{
		// A count, then for each friend its index byte, a player record and three bytes: send
		// state, get state and help punch count.
		m_Controller.Protocol_015_005(P(new object[] { (byte)2 },
			new object[] { (byte)1 }, Player(21, "Ann", 40), new object[] { (byte)1, (byte)0, (byte)3 },
			new object[] { (byte)2 }, Player(22, "Bo", 41), new object[] { (byte)0, (byte)1, (byte)0 }));

		Dictionary<byte, RoleFriendData> friends = Singleton<Friends>.Inst.m_FriendList;
		Assert.Equal("Bo", friends[2].FriendData.name);
		Assert.Equal(1, friends[2].GetPowerState);
		Assert.Equal(3, friends[1].HelpPunchCount);
		Assert.Equal(12, friends[1].FriendData.LeaderHero[0].HeroID);

		// 15-21: 0 removes the index, 1 adds the record with its send and get states
		m_Controller.Protocol_015_021(P((byte)0, (byte)1));
		// Adding carries only send and get states after the record.
		m_Controller.Protocol_015_021(P(new object[] { (byte)1, (byte)5 }, Player(25, "Cy", 9), new object[] { (byte)1, (byte)2 }));

		// Index 1 is gone and index 5 added, leaving keys 2 and 5.
		Assert.Equal(new byte[] { 2, 5 }, new SortedSet<byte>(friends.Keys));
		Assert.Equal("Cy", friends[5].FriendData.name);
		Assert.Equal(1, friends[5].SendPowerState);
		Assert.Equal(2, friends[5].GetPowerState);
	}

	[Fact]
	public void GuildInfo_StoresTheGuildAndABuildingReplyRaisesItsLevel()
	{
		Singleton<Role>.Inst.roleId = 21;
		Singleton<Data>.Inst.m_BuildData = new Dictionary<ushort, BuildData>();
		// Header: result, guild id, name, a ushort, reputation 1500, notice, intro, member count;
		// each member has an index, a career and a player record; then the buildings follow.
		m_Controller.Protocol_021_000(P(new object[] { (byte)1, 808u, "Wolves", (ushort)3, 1500u, "notice", "intro", (ushort)2 },
			new object[] { (byte)1, EGuildCareer.Normal }, Player(22, "Bo", 41),
			new object[] { (byte)2, EGuildCareer.Boss }, Player(21, "Ann", 40),
			new object[] { (byte)1, (byte)2, (byte)4, 90u }));

		PlayerGuildInfo guild = Singleton<Society>.Inst.m_PlayerGuildData;
		Assert.Equal(808u, guild.GuildId);
		Assert.Equal("Wolves", guild.GuildName);
		Assert.Equal(1500u, guild.GuildReputation);
		Assert.Equal("intro", guild.GuildShortInfo);
		// Ann comes first in the list although Bo was sent first.
		Assert.Equal(new[] { "Ann", "Bo" }, guild.GuildMemberList.ConvertAll(member => member.FriendData.name));
		// True because roleId 21 matches Ann, who is sent with the Boss career.
		Assert.True(Singleton<Society>.Inst.IsBossOrSecBoss());

		m_Controller.Protocol_021_035(P((byte)1, (byte)2, (byte)5, 10u));

		ServerBuildData build = Assert.Single(guild.BuildDataList);
		Assert.Equal(5, build.m_Level);
		Assert.Equal(10u, build.m_Exp);
	}

	static StageShow[] QueuedShows()
	{
		// Reads the private showQueue; ToArray copies it without taking any show out.
		FieldInfo queue = typeof(Stage).GetField("showQueue", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((Queue<StageShow>)queue.GetValue(Singleton<Stage>.Inst)).ToArray();
	}

	[Fact]
	public void StageWin_QueuesTheEndShowWithEachRewardGroupInItsSlot()
	{
		Singleton<Role>.Inst.m_CurPuzzleID = 1005;

		// Four reward groups, each with a count and then per reward its kind, uint id and uint
		// count, followed by one last byte.
		m_Controller.Protocol_010_059(P((byte)1, (byte)1,
			(byte)1, (byte)EReward.Money, 0u, 300u,
			(byte)1, (byte)EReward.Item, 31001u, 1u,
			(byte)2, (byte)EReward.Exp, 0u, 50u, (byte)EReward.Item, 31002u, 2u,
			(byte)0,
			(byte)3));

		StageShow show = Assert.Single(QueuedShows());
		Assert.Equal(EStageShow.StageEnd, show.kind);
		Assert.Equal(EStageInfoType.Puzzle, (EStageInfoType)show.parameters[0]);
		// The groups are not stored in arrival order: the first group goes to slot 1, the third
		// (two rewards) to slot 2, the second to slot 3 and the empty one to slot 4.
		Assert.Equal(300u, ((RewardData[])show.parameters[1])[0].stackCount);
		Assert.Equal(2, ((RewardData[])show.parameters[2]).Length);
		Assert.Equal(31001, ((RewardData[])show.parameters[3])[0].itemId);
		Assert.Empty((RewardData[])show.parameters[4]);
		Assert.Equal((byte)3, show.parameters[5]);
	}

	[Fact]
	public void ArenaRivals_PlayerAndNpcEntriesAreReadByTheirOwnLayouts()
	{
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		// The rivals are kept at index 0 of m_EnemyData.
		Singleton<Data>.Inst.m_DactivityData[1] = new ActivityData { Id = 1, activityKind = EActivityTag.Arena };
		// An NPC rival's name is built from this row, lastName then firstNameBoyDouble, giving
		// "LiBai".
		Singleton<Data>.Inst.randomNameData = new[] { new RandomNameData { lastName = "Li", firstNameBoyDouble = "Bai", firstNameGirlDouble = "Mei" } };

		// After result and count, each rival begins with its kind byte: a player entry holds a
		// name, a ushort level and a role id; an NPC entry holds an NPC id, a head id and a level.
		m_Controller.Protocol_031_004(P((byte)1, (byte)1, (byte)2,
			(byte)EArenaRivalType.Player, (ushort)8, 9000u, "Kai", (byte)3, (ushort)45, 7001u,
			(byte)EArenaRivalType.Npc, (ushort)9, 8000u, (ushort)120, (ushort)6, (ushort)44));

		SArenaEnemyData rivals = Singleton<CArenaData>.Inst.m_EnemyData[0];
		Assert.Equal(2, rivals.m_EnemyCount);
		Assert.Equal("Kai", rivals.m_EnemyInfo[0].m_PlayerName);
		Assert.Equal(45, rivals.m_EnemyInfo[0].m_RoleLv);
		Assert.Equal(7001u, rivals.m_EnemyInfo[0].m_RoleID);
		Assert.Equal(120, rivals.m_EnemyInfo[1].m_NpcId);
		Assert.Equal("LiBai", rivals.m_EnemyInfo[1].m_PlayerName);
		Assert.Equal(6, rivals.m_EnemyInfo[1].m_NPCRoleHeadId);
		Assert.Equal(44, rivals.m_EnemyInfo[1].m_RoleLv);
	}

	static void Activities(params ActivityData[] iRows)
	{
		// Replaces the whole table with the rows given.
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		foreach (ActivityData row in iRows)
			Singleton<Data>.Inst.m_DactivityData[row.Id] = row;
	}

	[Fact]
	public void ActivityCounts_AreTakenFromEachActivitysServerSlotAndEntryRepliesUpdateThem()
	{
		// An activity's count comes from slots[SaveIndex - 1] and is stored at activityTimes[Id -
		// 1]: activity 1 reads slots[2] = 1 and activity 2 reads slots[0] = 4.
		Activities(new ActivityData { Id = 1, SaveIndex = 3, timesLimit = 5 },
			new ActivityData { Id = 2, SaveIndex = 1, timesLimit = 5 });
		byte[] slots = new byte[50];
		slots[0] = 4;
		slots[2] = 1;

		m_Controller.Protocol_020_003(P(slots));
		Assert.Equal(1, Singleton<Role>.Inst.activityTimes[0]);
		Assert.Equal(4, Singleton<Role>.Inst.activityTimes[1]);

		// 20-59: kind, count, and for the two stage activities their reset count
		m_Controller.Protocol_020_059(P(EActivityType.BattleWL, (byte)2, (byte)1));
		// The count sent for BattleWL goes to index 1.
		Assert.Equal(2, Singleton<Role>.Inst.activityTimes[1]);
		Assert.Equal(2, Singleton<Role>.Inst.m_ASDataAy[1].m_AlreadyCount);
		Assert.Equal(1, Singleton<Role>.Inst.m_ASDataAy[1].m_ResetCount);
		// The red point shows what is left, timesLimit 5 minus 2 used, which is 3.
		Assert.Equal(3, Singleton<Role>.Inst.ActivityRedPoint[1]);
	}

	[Fact]
	public void StageActivityInfo_StoresProgressAndTheSweepEndTime()
	{
		Activities(new ActivityData { Id = 1, activityKind = EActivityTag.Normal });

		// Result, type, used count, reset count, best level, current level, then six bytes for the
		// end time from year to second.
		m_Controller.Protocol_020_060(P((byte)1, EActivityType.AtkCity, (byte)2, (byte)1, (byte)9, (byte)7,
			(byte)15, (byte)6, (byte)2, (byte)21, (byte)5, (byte)30));

		ActivityStageData atkCity = Singleton<Role>.Inst.m_ASDataAy[0];
		Assert.Equal(EStageInfoType.Activity_AtkCity, atkCity.m_Type);
		Assert.Equal(2, atkCity.m_AlreadyCount);
		Assert.Equal(1, atkCity.m_ResetCount);
		Assert.Equal(9, atkCity.m_Level_History);
		Assert.Equal(7, atkCity.m_Level_Cur);
		Assert.Equal(new DateTime(2015, 6, 2, 21, 5, 30), atkCity.m_EndTime);

		// a sweep reply (20-63) marks it sweeping; an info reply with no end time clears the time
		m_Controller.Protocol_020_063(P((byte)1, (byte)15, (byte)6, (byte)3, (byte)1, (byte)0, (byte)0));
		// The sweep reply sets m_IsQuick on the stored entry.
		Assert.True(Singleton<Role>.Inst.m_ASDataAy[0].m_IsQuick);
		// With all six time bytes zero, the end time becomes the default DateTime.
		m_Controller.Protocol_020_060(P((byte)1, EActivityType.AtkCity, (byte)2, (byte)1, (byte)9, (byte)9,
			(byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0));
		Assert.Equal(default(DateTime), Singleton<Role>.Inst.m_ASDataAy[0].m_EndTime);
	}

	[Fact]
	public void Leaderboard_ReadsNpcAndPlayerEntriesByTheirOwnLayouts()
	{
		// Result, then the old rank 12 before the new rank 8, then a count of 2; each entry starts
		// with a kind byte, 0 for an NPC and 1 for a player, and is read by that kind's layout.
		m_Controller.Protocol_019_003(P((byte)1, (ushort)12, (ushort)8, (byte)2,
			(byte)0, (ushort)300, (ushort)50, (byte)1, (ushort)6, (byte)1, (ushort)48, (byte)10, (ushort)77,
			(byte)1, 41u, "Ann", 52u, 1200u, (ushort)52, (byte)0, (byte)3, (byte)2, (byte)2,
				(ushort)50, (byte)11, (byte)5, (ushort)49, (byte)12, (byte)4));

		Leaderboard board = Singleton<Leaderboard>.Inst;
		Assert.Equal(8, board.RankID);
		Assert.Equal(12, board.OldRankID);
		Assert.Equal(2, board.Top50List.Count);
		Assert.Equal(300, board.Top50List[0].NPCID);
		Assert.Equal(10, board.Top50List[0].LeaderHero[0].HeroID);
		Assert.Equal(77u, board.Top50List[0].parameter);
		Assert.Equal("Ann", board.Top50List[1].PlayerName);
		Assert.Equal(1200u, board.Top50List[1].parameter2);
		Assert.Equal(2, board.Top50List[1].CaptainBoxIcon);
		// The player's heroes follow a count of 2 in groups of three values, and the last byte of
		// each group is its grade.
		Assert.Equal(4, board.Top50List[1].LeaderHero[1].HeroGrade);
	}

	[Fact]
	public void DailySignIn_StoresTheAwardFlagAndAnnouncesBothHalvesOfASplitReward()
	{
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.textDictionary[550025] = "A x{1}";
		Singleton<Data>.Inst.textDictionary[550026] = "B x{1}";

		// The item count 8 is announced as two halves, 4 in each text's {1}.
		m_Controller.Protocol_002_031(P((byte)1, (byte)6, EAwardType.Random, (byte)1, (byte)EReward.Item, 31001u, 8u));

		Assert.Equal(6, Singleton<Role>.Inst.roleData.dailyAwardFlag);
		Assert.Equal(new[] { "A x4", "B x4" }, Singleton<Chat>.Inst.systemMessage.ConvertAll(chat => chat.RoleMessage));
	}

	[Fact]
	public void RewardBroadcast_NamesTheStageTheRewardCameFrom()
	{
		List<UIMessage.TopMsgData> banner = TopMessages();
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		Singleton<Data>.Inst.stageData[1005] = new StageData { m_ID = 1005, m_Name = 9001 };
		Singleton<Data>.Inst.textDictionary[9001] = "Red Cliff";
		// Four placeholders; article id 0 fills the third with nothing, so the line reads "Kai|Red
		// Cliff||3".
		Singleton<Data>.Inst.textDictionary[2241] = "{0}|{1}|{2}|{3}";

		// 40-1 kind 2: who, source kind (2 = a stage), article id, source id, the reward
		m_Controller.Protocol_040_001(P((byte)2, "Kai", (byte)2, (ushort)0, (ushort)1005, new RewardData(EReward.Money, 0, 3)));

		Assert.Equal("Kai|Red Cliff||3", Assert.Single(banner).m_Str);
	}

	[Fact]
	public void ArenaChallenge_EntersOneOfTheOpponentKindsStagesAgainstTheSentTeam()
	{
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		Singleton<Data>.Inst.m_DicStageLogicData = new Dictionary<ushort, StageLogicData>();
		Singleton<Data>.Inst.m_DicStageLogicData[1] = new StageLogicData { Id = 1 };
		// Fifteen stage ids share branch 1, so whichever stage is picked finds its logic row.
		for (ushort stage = 54101; stage <= 54115; stage++)
			Singleton<Data>.Inst.stageData[stage] = new StageData { m_ID = stage, m_StageBranchId = 1 };
		Singleton<CArenaData>.Inst.m_RankData = new SArenaRankData[3];
		// Team of nine positions at rank index 1.
		Singleton<CArenaData>.Inst.m_RankData[1].m_ArenaTeam = new ushort[] { 5, 0, 7, 0, 0, 9, 0, 0, 0 };

		// 31-1: result, the two roll seeds, opponent kind (2 = six a side), team count, then
		// the rivals: kind (0 = NPCs), count, each NPC id and level
		m_Controller.Protocol_031_001(P((byte)1, (ushort)11, (ushort)22, (byte)2, (byte)1,
			(byte)0, (byte)2, (ushort)120, (ushort)30, (ushort)121, (ushort)31));

		// Any of the five ids 54106 to 54110 is accepted, so the pick inside that group is not
		// fixed.
		Assert.InRange(Singleton<Stage>.Inst.stageId, 54106, 54110);
		Assert.Equal(EStageState.Loading, Singleton<Stage>.Inst.state);
		Assert.True(BattleManager.InArena);
	}

	[Fact]
	public void IndianaHunt_EntersTheStageAndIsLeftThroughTheHuntResult()
	{
		StageOfType(2001, EStage.ChipPlunder);

		// 6-58: stage, the two roll seeds, the rivals: kind (2 = NPCs), three NPC ids and levels
		m_Controller.Protocol_006_058(P((ushort)2001, (ushort)11, (ushort)22,
			(byte)2, (ushort)120, (ushort)30, (ushort)121, (ushort)31, (ushort)122, (ushort)32));

		Assert.Equal(2001, Singleton<Stage>.Inst.stageId);
		// the hunt's leave packet (stage type 8: the result byte) goes to 6-59, whose reply shows the hunt's result
		Assert.Equal("6-59", LeaveProtocol());
	}

	static string LeaveProtocol()
	{
		// Private static field holding the protocol the battle sends when leaving the stage.
		FieldInfo leave = typeof(BattleManager).GetField("m_LeaveProtocol", BindingFlags.NonPublic | BindingFlags.Static);
		ProtocolIndex index = (ProtocolIndex)leave.GetValue(null);
		return index.Main + "-" + index.Sub;
	}

	static void StageOfType(ushort iStageId, EStage iType)
	{
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		// A single stage row of the given type in branch 1, matched by the logic row below.
		Singleton<Data>.Inst.stageData[iStageId] = new StageData { m_ID = iStageId, m_StageType = (byte)iType, m_StageBranchId = 1 };
		Singleton<Data>.Inst.m_DicStageLogicData = new Dictionary<ushort, StageLogicData>();
		Singleton<Data>.Inst.m_DicStageLogicData[1] = new StageLogicData { Id = 1 };
		// Stage entry is given an empty m_PreviousScene list.
		Singleton<Stage>.Inst.m_PreviousScene = new List<GameObject>();
	}

	/// <summary>The stage screen's activity stages: each entry reply starts the stage, whose end is sent as the request its settlement reply answers</summary>
	[Theory]
	[InlineData(EStage.Activity_AtkCity, "20-61", "20-62")]
	[InlineData(EStage.Activity_BattleWL, "20-66", "20-67")]
	[InlineData(EStage.Activity_Master, "34-10", "34-11")]
	public void ActivityStageEntry_IsLeftThroughItsSettlement(EStage iType, string iEntry, string iSettlement)
	{
		StageOfType(3001, iType);
		Singleton<Role>.Inst.m_CurPuzzleID = 3001;
		// A registered stage info screen with a 3D root, so the entry handlers find it open.
		UIStageInfo ui = new GameObject("UIStageInfo").AddComponent<UIStageInfo>();
		ui.m_3DRoot = new GameObject("3DRoot");
		OpenScreens()[typeof(UIStageInfo).ToString()] = ui;

		// Each entry handler has its own layout; 20-66 carries only the result.
		if (iEntry == "20-61")
			m_Controller.Protocol_020_061(P((byte)1, (ushort)11, (ushort)22));
		else if (iEntry == "20-66")
			m_Controller.Protocol_020_066(P((byte)1));
		else
			m_Controller.Protocol_034_010(P((byte)1, (byte)EActivityType.None, (ushort)11, (ushort)22));

		Assert.Equal(3001, Singleton<Stage>.Inst.stageId);
		Assert.Equal(iSettlement, LeaveProtocol());
	}

	[Fact]
	public void ScrapMerge_RefreshesTheOpenMergeScreen()
	{
		// Two of scrap 300 merge into item 301; five are left in the bag after the merge.
		Data data = Singleton<Data>.Inst;
		// Item 300 upgrades to 301, whose merge 7 needs one 301, two 300 and 10 money; the bag
		// holds five of 300.
		data.itemData = new Dictionary<ushort, ItemData> { { 300, new ItemData { Id = 300, equipNextLevelItem = 301 } }, { 301, new ItemData { Id = 301, equipMergeID = 7 } } };
		data.mergeData = new Dictionary<ushort, MergeData> { { 7, new MergeData { id = 7, compositeMoney = 10, materialData = new MaterialData[] { new MaterialData { materialID = 301, num = 1 }, new MaterialData { materialID = 300, num = 2 } } } } };
		Singleton<Bag>.Inst.AddBagItem(1, 0, new ItemSaveData(300, 5));
		UIBagMergeInfo merge = new GameObject("UIBagMergeInfo").AddComponent<UIBagMergeInfo>();
		merge.m_MergeDetailLabel = new GameObject("Detail").AddComponent<UILabel>();
		merge.m_TotalMoneyLabel = new GameObject("Money").AddComponent<UILabel>();
		merge.m_NotEnoughLabelObj = new GameObject("NotEnough").AddComponent<UILabel>().gameObject;
		merge.m_TypeNumObj = new GameObject("TypeNum");
		merge.m_ProductParentObj = new GameObject("Product");
		merge.MergeNumInput = new GameObject("Num").AddComponent<UIInput>();
		typeof(UIBagMergeInfo).GetField("m_ItemData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(merge, data.itemData[300]);
		// A merge count of 2 is set before the reply so the refresh can be seen to lower it.
		typeof(UIBagMergeInfo).GetField("m_MergeNum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(merge, 2);
		OpenScreens()[typeof(UIBagMergeInfo).ToString()] = merge;
		try
		{
			m_Controller.Protocol_006_061(P((byte)1, (byte)0));

			// The refresh resets the count to 1, so the need reads 5 owned of 2 and the money 1 ×
			// 10.
			Assert.Equal("1", merge.MergeNumInput.value);
			Assert.Equal("5/2", merge.m_MergeDetailLabel.text);
			Assert.Equal("10", merge.m_TotalMoneyLabel.text);
		}
		finally
		{
			// Removed even when an assertion fails.
			OpenScreens().Remove(typeof(UIBagMergeInfo).ToString());
		}
	}
}
