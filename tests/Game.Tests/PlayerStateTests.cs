/*
 * Drives the client's state singletons directly, and through the ProtocolController handlers
 * indexed as m_Protocol[main, sub]. Each handler is fed a Packet built by Pkt in the field order
 * it reads. The constructor resets the loop and points persistentDataPath at a new temp folder. It
 * destroys every singleton the tests touch, replaces Data's tables with empty dictionaries and
 * fixes the role's server time. Tests then add only the rows they need through Formula, ItemRow,
 * Goods, EventRow and Hero, and time windows are measured from that fixed time. Dispose destroys
 * the singletons again and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's own state: flags, money checks, bag, mall buys and limits, welfare and seven-day
/// rewards, heroes and their gems, saved settings, and the formula and text helpers under them.
/// Server replies go through ProtocolController as the socket hands them on.
/// </summary>
public class PlayerStateTests : IDisposable
{
	/// <summary>
	/// Created only after the singletons are fresh, so its handlers act on this test's Role, Bag,
	/// Mall and the rest.
	/// </summary>
	readonly ProtocolController m_Protocol;
	/// <summary>
	/// A unique folder per test instance, where Setting writes and reads its saved state.
	/// </summary>
	readonly string m_PrefsDir = Path.Combine(Path.GetTempPath(), "PlayerStateTests-" + Guid.NewGuid().ToString("N"));

	public PlayerStateTests()
	{
		EngineLoop.Reset();
		// Set before any singleton is made, so anything that saves or loads uses this test's
		// folder.
		Application.persistentDataPath = m_PrefsDir;
		DestroyAll();
		Data data = Singleton<Data>.Inst;
		// The empty tables replace whatever Data would load, so a lookup finds only ids a test
		// adds.
		data.itemData = new Dictionary<ushort, ItemData>();
		data.mallData = new Dictionary<ushort, MallData>();
		data.malleventData = new Dictionary<ushort, MallEventData>();
		data.uiSellData = new Dictionary<EUISell, UISellData>();
		data.vipData = new Dictionary<ushort, VipData>();
		data.formulaData = new Dictionary<ushort, FormulaData>();
		data.luckyBagData = new Dictionary<ushort, LuckyBagData>();
		data.loginRewareData = new Dictionary<ushort, LoginRewareData>();
		data.iaGoldData = new Dictionary<byte, IAGoldData>();
		data.m_HeroData = new Dictionary<byte, HeroData>();
		data.npcData = new Dictionary<ushort, NpcData>();
		data.stageData = new Dictionary<ushort, StageData>();
		// The fixed time that the windows are measured from. For example, the sale that ends at
		// 9:30 the next day has 21:30:00 left.
		Singleton<Role>.Inst.serverDateTime = new DateTime(2017, 3, 10, 12, 0, 0);
		m_Protocol = new ProtocolController();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		DestroyAll();
		Application.persistentDataPath = null;
		// Guarded because only tests that save something create the folder.
		if (Directory.Exists(m_PrefsDir))
			Directory.Delete(m_PrefsDir, true);
	}

	static void DestroyAll()
	{
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<Mall>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<Item>.DestroyInst();
		Singleton<Welfare>.DestroyInst();
		Singleton<Welfare_Surprise>.DestroyInst();
		Singleton<SevenDayManager>.DestroyInst();
		Singleton<SaleManager>.DestroyInst();
		Singleton<LoginAward>.DestroyInst();
		Singleton<Setting>.DestroyInst();
		Singleton<EquipGem>.DestroyInst();
	}

	static Packet Pkt(params object[] iValues)
	{
		Packet packet = new Packet();
		// Values go in the order given, and Packet.Add writes each by its type, so the casts
		// ((byte), (ushort), u) decide each field's width.
		foreach (object value in iValues)
			packet.Add(value);
		return packet;
	}

	static void Formula(ushort iId, byte iNo, ushort iA, ushort iB = 0, ushort iC = 0, ushort iD = 0, ushort iE = 0)
	{
		// Writing by id replaces any earlier row with that id.
		Singleton<Data>.Inst.formulaData[iId] = new FormulaData { Id = iId, formulaNo = iNo, A = iA, B = iB, C = iC, D = iD, E = iE };
	}

	static void ItemRow(ushort iId, EItem iKind, EItemColor iColor = EItemColor.White, ushort iEffectKind = 0, ushort iRefined = 0)
	{
		// Only the first of the five effect slots is filled; a gem's type comes from its kind and
		// its level from refinedID.
		ItemEffectData[] effects = new ItemEffectData[5];
		effects[0] = new ItemEffectData { kind = iEffectKind, refinedID = iRefined };
		Singleton<Data>.Inst.itemData[iId] = new ItemData { Id = iId, kind = iKind, color = iColor, stackLimit = 999, effects = effects, tip = new ushort[10] };
	}

	#region Flags

	[Fact]
	public void FlagPush_SetsTheRoleBitOrTheActionCounter()
	{
		Role role = Singleton<Role>.Inst;
		// Kind 51 reads a ushort key and a uint value. Bits count from 1, so key 9 is bit 1 of
		// byte 1 (0x01) and key 16 is bit 8 of byte 1 (0x80), giving 0x81.
		m_Protocol[2, 3](Pkt((byte)51, (ushort)9, 1u));
		m_Protocol[2, 3](Pkt((byte)51, (ushort)16, 1u));
		Assert.True(role.GetRDBFlag(9));
		Assert.Equal(0x81, role.m_RDBFlagS.m_FlagsByteArray[1]);

		// A value of 0 clears the bit and leaves the others set.
		m_Protocol[2, 3](Pkt((byte)51, (ushort)9, 0u));
		Assert.False(role.GetRDBFlag(9));
		Assert.True(role.GetRDBFlag(16));

		// Keys above 3000 are counters, not bits.
		m_Protocol[2, 3](Pkt((byte)51, (ushort)10453, 7u));
		Assert.Equal(7u, role.m_DicActionFlag.GetFlag((ushort)10453));
		// A counter that was never pushed reads 0.
		Assert.Equal(0u, role.m_DicActionFlag.GetFlag((ushort)10454));
	}

	[Fact]
	public void FlagIndexes_AreOneBasedAndOutOfRangeReadsOff()
	{
		// Bits on a byte are numbered 1 to 8, so 8 is 128. Index 0 and index 9 fall outside and
		// read false even on 255.
		Assert.True(((byte)128).GetFlag(8));
		Assert.False(((byte)255).GetFlag(0));
		Assert.False(((byte)255).GetFlag(9));
		// Bit 3 is 1 << 2, so setting it on 0 gives 4.
		Assert.Equal(4, ((byte)0).SetFlag(3, true));
		Assert.True(0x100u.GetFlag(9));

		byte[] flags = new byte[2];
		// SetFlag returns the same array so calls can chain. Bit 17 is past the 16 bits of two
		// bytes and changes nothing.
		Assert.Same(flags, flags.SetFlag(17, true));
		Assert.Equal(new byte[2], flags);
		Assert.False(flags.GetFlag(0));
		// Bit 16 sets 128 in byte 1. Bit 1 is set and then cleared, so byte 0 ends at 0.
		flags.SetFlag(16, true).SetFlag(1, true).SetFlag(1, false);
		Assert.Equal(new byte[] { 0, 128 }, flags);
	}

	#endregion

	#region Money and energy

	[Theory]
	[InlineData(ECurrency.Money, 100u, true)]
	[InlineData(ECurrency.Money, 101u, false)]
	[InlineData(ECurrency.Cash, 50u, true)]
	[InlineData(ECurrency.Cash, 51u, false)]
	[InlineData(ECurrency.VCash, 51u, false)]
	[InlineData(ECurrency.Free, 100000u, true)]
	public void CheckPrice_RefusesWhatTheBalanceCannotCover(ECurrency iCurrency, uint iPrice, bool iEnough)
	{
		RoleData role = Singleton<Role>.Inst.roleData;
		role.money = 100;
		// Cash is covered by both cash fields together: 30 + 20 = 50, so 50 passes and 51 fails.
		// Money checks 100 against its own field, and Free passes at any price.
		role.DepositCash = 30;
		role.HandselCash = 20;

		Assert.Equal(iEnough, Singleton<Role>.Inst.CheckPrice(iCurrency, iPrice, false));
	}

	[Fact]
	public void CheckEnergy_PassesOnlyWithEnoughPhysical()
	{
		RoleData role = Singleton<Role>.Inst.roleData;
		role.physical = 5;
		role.physicalLimit = 10;
		// The check passes when physical is at least the cost: 5 passes 5, and 6 fails.
		Assert.True(Singleton<Role>.Inst.CheckEnergy(5, false));
		Assert.False(Singleton<Role>.Inst.CheckEnergy(6, false));
		role.physical = 10;
		// Even at the limit, 10 physical cannot cover 11.
		Assert.False(Singleton<Role>.Inst.CheckEnergy(11, false));
	}

	#endregion

	#region Bag

	static ItemSaveData Stack(ushort iItemId, ushort iCount)
	{
		return new ItemSaveData(iItemId, iCount);
	}

	[Fact]
	public void BagPackets_LoadAddAndClearSlots()
	{
		ItemRow(33015, EItem.SellMoney);
		ItemRow(33042, EItem.Gem);
		Bag bag = Singleton<Bag>.Inst;

		// 2-3 kind 20: limit, bags each with their slots, then the most the bag can grow to.
		m_Protocol[2, 3](Pkt((byte)20, (ushort)3, (byte)2,
			(byte)1, (byte)4, Stack(33015, 5),
			(byte)1, (byte)2, Stack(33042, 1),
			(ushort)60));
		// The ushort 3 is the number of slots, which is why a third stack below fills the bag.
		Assert.Equal(3, bag.bagLimit);
		Assert.Equal(60, bag.bagLimitMax);
		Assert.Equal(5, bag.GetItemCount(33015));
		Assert.False(bag.IsBagFull());
		// The test expects the SellMoney-kind stack to count as garbage.
		Assert.True(bag.IsBagHasGarbage());

		// 5-50 adds a stack at a new slot 5: 5 + 2 = 7 of item 33015, and three used slots reach
		// the limit of 3.
		m_Protocol[5, 50](Pkt((byte)1, (byte)5, Stack(33015, 2)));
		Assert.Equal(7, bag.GetItemCount(33015));
		Assert.True(bag.IsBagFull());

		// A modified slot with no items left is emptied.
		m_Protocol[5, 51](Pkt((byte)1, (byte)4, Stack(33015, 0)));
		Assert.Equal(2, bag.GetItemCount(33015));
		Assert.Equal(2, bag.bags.Count);
		Assert.Single(bag.GetKindAllItem(EItem.Gem));
	}

	#endregion

	#region Mall

	[Fact]
	public void BuyReply_SetsTheBalanceOfTheCurrencyPaid()
	{
		RoleData role = Singleton<Role>.Inst.roleData;
		role.money = 500;

		// 5-80 reads a result byte, a currency byte, then the new balance. Currency 2 sets money
		// to 320.
		m_Protocol[5, 80](Pkt((byte)1, (byte)2, 320u));
		Assert.Equal(320u, role.money);

		// Currency 1 carries more fields. The test expects cash to be 55, the sum of the first two
		// values, 40 + 15.
		m_Protocol[5, 80](Pkt((byte)1, (byte)1, 40u, 15u, (ushort)7, (ushort)2, 60u));
		Assert.Equal(55u, role.cash);

		// Not enough money: nothing changes.
		m_Protocol[5, 80](Pkt((byte)2, (byte)2, 1u));
		Assert.Equal(320u, role.money);
	}

	static MallData Goods(ushort iId, EMallLimitType iLimit, ushort iFlag, ushort iTimes)
	{
		// open is 1 so the goods are on sale. limitDayBuyFlag picks which buy-record entry counts
		// them.
		MallData mall = new MallData { id = iId, open = 1, limitedType = iLimit, limitDayBuyFlag = iFlag, limitedTimes = iTimes };
		Singleton<Data>.Inst.mallData[iId] = mall;
		return mall;
	}

	[Fact]
	public void BuyRecords_MarkGoodsSoldOutAtTheirLimits()
	{
		Formula(900, 12, 2, 5, 1);   // VIP above 2 may buy 5 a day, else 1
		MallData daily = Goods(1, EMallLimitType.Daily, 3, 2);
		MallData dailyLeft = Goods(2, EMallLimitType.Daily, 4, 2);
		MallData vip = Goods(3, EMallLimitType.VIP, 5, 900);
		MallData life = Goods(4, EMallLimitType.Life, 1500, 1);
		MallData secret = Goods(5, EMallLimitType.Secret, 0, 1);

		BuyRecord records = new BuyRecord();
		// The daily records are read with the goods flag counting from 1. Flag 3 reads items[2] =
		// 2, which meets its limit of 2; flag 4 reads items[3] = 1, which leaves 1.
		records.items[2] = 2;
		records.items[3] = 1;
		VipBuyRecords vipRecords = new VipBuyRecords();
		// VIP goods with flag 5 read vipRecords.items[4] = 4. Formula 900 allows 5 at VIP 3, so it
		// is not sold out, and 1 at VIP 1, so it is.
		vipRecords.items[4] = 4;
		// 2-3 kind 29: secret-shop bits, daily counts, one-off goods, VIP counts, expedition bits.
		m_Protocol[2, 3](Pkt((byte)29, (byte)2, records, (ushort)1, (ushort)88, (byte)1, vipRecords, (byte)0));

		Assert.True(daily.IsGoodsSoldOut());
		Assert.False(dailyLeft.IsGoodsSoldOut());
		Assert.Equal("1", dailyLeft.ItemRemainStr());
		// The (ushort)1 and (ushort)88 in the packet give one-off goods 88 with one bought.
		Assert.Equal(1, Singleton<Mall>.Inst.oneMallItems[88].haved);

		Singleton<Role>.Inst.roleData.vip = 3;
		Assert.False(vip.IsGoodsSoldOut());
		Singleton<Role>.Inst.roleData.vip = 1;
		Assert.True(vip.IsGoodsSoldOut());

		Assert.False(life.IsGoodsSoldOut());
		// Life-limited goods are sold out once the role bit named by their flag (1500) is set.
		Singleton<Role>.Inst.SetRDBFlag(1500, true);
		Assert.True(life.IsGoodsSoldOut());

		// The secret-shop byte is 2, which has bit 2 set by the 1-based numbering, so goods
		// checked at 2 are sold out and at 1 are not.
		Assert.True(secret.IsGoodsSoldOut(2));
		Assert.False(secret.IsGoodsSoldOut(1));
	}

	[Fact]
	public void SellQueryReply_PricesTheNextPurchases()
	{
		Formula(901, 2, 10, 5);   // 10 + 5 x the purchase's number
		Singleton<Data>.Inst.uiSellData[EUISell.BuyPhysical] = new UISellData { Id = (ushort)EUISell.BuyPhysical, currency = ECurrency.Cash };
		Singleton<Data>.Inst.uiSellData[EUISell.BuyEnergy] = new UISellData { Id = (ushort)EUISell.BuyEnergy, currency = ECurrency.Cash, formulaId = 901 };
		Mall mall = Singleton<Mall>.Inst;

		// 5-98: per entry result, id, kind, next price, cool-down seconds, times bought today.
		m_Protocol[5, 98](Pkt((byte)2,
			(byte)1, (ushort)EUISell.BuyPhysical, (byte)1, 20, 0, (byte)1,
			(byte)1, (ushort)EUISell.BuyEnergy, (byte)1, 0, 60, (byte)2));

		// The second argument is the number of purchases to price. BuyPhysical has no formula and
		// keeps its pushed price of 20: 3 × 20 = 60.
		Assert.Equal(60u, mall.GetUISellPrice(EUISell.BuyPhysical, 3));
		// BuyEnergy was bought twice today, so the next two purchases are the 3rd and 4th: (10 + 5
		// × 3) + (10 + 5 × 4) = 55.
		Assert.Equal(55u, mall.GetUISellPrice(EUISell.BuyEnergy, 2));
		Assert.Equal(Singleton<Role>.Inst.serverDateTime.AddSeconds(60), mall.GetUIConsumerTime(EUISell.BuyEnergy));
		// An entry the reply did not include prices at 0.
		Assert.Equal(0u, mall.GetUISellPrice(EUISell.BuySilver, 1));

		// 5-100 moves only the cool-down.
		m_Protocol[5, 100](Pkt((ushort)EUISell.BuyEnergy, 30));
		Assert.Equal(2, mall.GetUIConsumerCount(EUISell.BuyEnergy));
		Assert.Equal(55u, mall.GetUISellPrice(EUISell.BuyEnergy, 2));
		Assert.Equal(Singleton<Role>.Inst.serverDateTime.AddSeconds(30), mall.GetUIConsumerTime(EUISell.BuyEnergy));
	}

	#endregion

	#region Welfare

	static MallEventData EventRow(ushort iId, byte iMainKind, byte iTargetKind, uint iTarget, byte iDays = 0, ushort iTagId = 0, ushort iTagKind = 0)
	{
		// The test events are open. TagID is the role bit that marks the task claimed.
		MallEventData row = new MallEventData { Id = iId, Open = true, MainKind = iMainKind, TargetKind = iTargetKind, TargetNum = iTarget, Days = iDays, TagID = iTagId, TagKind = iTagKind };
		Singleton<Data>.Inst.malleventData[iId] = row;
		return row;
	}

	[Fact]
	public void WelfareRedDot_ShowsForAnyReachedUnclaimedTaskOfADay()
	{
		Role role = Singleton<Role>.Inst;
		// The server started 30 hours before the fixed time, which the test expects to be day 2.
		role.serverStartTime = role.serverDateTime.AddHours(-30);
		role.roleData.level = 25;
		EventRow(1, 6, 2, 10, 1, 100);   // day 1: reach level 10, claimed below
		EventRow(2, 6, 2, 20, 1, 101);   // day 1: reach level 20
		EventRow(3, 6, 2, 10, 3, 102);   // day 3: not reached yet
		role.SetRDBFlag(100, true);
		Welfare welfare = Singleton<Welfare>.Inst;
		// These three calls set the current time, count the days and read the event rows; the
		// red-dot checks below need all three.
		welfare.GetServerTime_ForWelfare();
		welfare.IsHowManyDays();
		welfare.ReadMallEventData();

		Assert.Equal(2, welfare.m_NowDays);
		// Day 1 shows a dot because event 2 is reached (level 25 ≥ 20) and its bit 101 is not set,
		// even though event 1 is claimed. Day 3 is not yet open on day 2.
		Assert.True(welfare.IsSetRedDot(1));
		Assert.False(welfare.IsSetRedDot(3));
		role.SetRDBFlag(101, true);
		Assert.False(welfare.IsSetRedDot(1));
	}

	[Fact]
	public void ServerWelfarePush_KeepsTheCurrentTargetsInOrderAndLightsReachedOnes()
	{
		Role role = Singleton<Role>.Inst;
		Welfare_Surprise surprise = Singleton<Welfare_Surprise>.Inst;
		// A row is an id and the target to reach; the builder adds six rewards of item 33015 ×1 to
		// each.
		Func<ushort, uint, object[]> newRow = (iId, iTarget) => new object[] { iId, iTarget };
		Func<object[][], Packet> push = (iRows) =>
		{
			// 9-60: kind 4 (total pay) open, its window, no closed ids, then the new ids.
			Packet packet = Pkt((byte)4, (byte)1, role.serverDateTime.AddDays(-1).ToOADate(), role.serverDateTime.AddDays(1).ToOADate(), (byte)0, (byte)iRows.Length);
			foreach (object[] row in iRows)
			{
				packet.Add(row[0]);
				packet.Add(row[1]);
				for (int i = 0; i < 6; i++)
				{
					packet.Add((ushort)33015);
					packet.Add((ushort)1);
				}
			}
			return packet;
		};

		m_Protocol[9, 60](push(new object[][] { newRow(111, 500u), newRow(112, 100u) }));
		// Handing the first server entry to OnChange fills m_MallTotalPayList from the push,
		// sorted by target: 112 (100) before 111 (500).
		surprise.WelfareSurpriseID_OnChange(surprise.m_WelfareServerList[0]);
		Assert.Equal(new ushort[] { 112, 111 }, surprise.m_MallTotalPayList.ConvertAll(item => item.Id).ToArray());
		Assert.False(surprise.WelfareS_RedDot());

		role.m_DicActionFlag.SetFlag(surprise.m_TotalPayTag_10603, 150u);
		// A total pay of 150 reaches the target of 100 but not 500, so one target counts.
		Assert.Equal(1, surprise.WelfareS_PayAndSpend(surprise.m_MallTotalPayList));
		Assert.True(surprise.WelfareS_RedDot());
		role.SetRDBFlag(1542, true);   // id 112 claimed
		Assert.False(surprise.WelfareS_RedDot());

		// A later push is the whole current set for its kind.
		m_Protocol[9, 60](push(new object[][] { newRow(111, 500u) }));
		surprise.WelfareSurpriseID_OnChange(surprise.m_WelfareServerList[0]);
		Assert.Single(surprise.m_MallTotalPayList);
		Assert.Equal(111, surprise.m_MallTotalPayList[0].Id);
	}

	[Theory]
	[InlineData(false, 0, 20, false)]
	[InlineData(true, 0, 19, false)]
	[InlineData(true, 0, 20, true)]
	[InlineData(true, 1, 28, false)]
	[InlineData(true, 1, 29, true)]
	[InlineData(true, 3, 38, true)]
	[InlineData(true, 255, 99, false)]
	public void GrowingFundRedDot_FollowsTheNextUnclaimedLevel(bool iBought, ushort iClaimed, ushort iLevel, bool iDot)
	{
		// buyFlag 3 is the bit of m_DepositBuyFlag that marks the fund as bought, so 1u << 3 means
		// bought.
		Singleton<Data>.Inst.iaGoldData[Welfare_Surprise.m_Primary] = new IAGoldData { Id = Welfare_Surprise.m_Primary, buyFlag = 3 };
		Role role = Singleton<Role>.Inst;
		role.m_DepositBuyFlag = iBought ? 1u << 3 : 0u;
		// The first entry counts the levels already claimed. The rows show the first claim needs
		// level 20 and, with one claimed, the next needs 29.
		role.m_FoundationFlag[0] = iClaimed;
		role.roleData.level = iLevel;
		Welfare_Surprise surprise = Singleton<Welfare_Surprise>.Inst;
		// IAGoldGetData reads the fund row into the singleton before the red-dot check.
		surprise.IAGoldGetData();

		// Without the purchase there is no dot even at level 20. With 255 claimed there is none at
		// 99.
		Assert.Equal(iDot, surprise.FundGrowing_RedDot());
	}

	[Fact]
	public void SevenDayPackets_SetTodaysGoalAndTheRedDotFollowsSpending()
	{
		Role role = Singleton<Role>.Inst;
		SevenDayManager sevenDay = Singleton<SevenDayManager>.Inst;
		sevenDay.Reset();
		// 44-3: new data, its version, then per day id, window, goal and four rewards.
		Packet total = Pkt((byte)2, 7, (ushort)2);
		for (byte day = 1; day <= 2; day++)
		{
			total.Add(day);
			total.Add(role.serverDateTime.AddDays(-1).ToOADate());
			total.Add(role.serverDateTime.AddDays(6).ToOADate());
			total.Add((ushort)(100 * day));
			// Reward i has a count of i + 1, so RewardDataArray[2].parameters[1] is 3.
			for (int i = 0; i < 4; i++)
				total.Add(new RewardData(EReward.Item, 33015, (uint)(i + 1)));
		}
		m_Protocol[44, 3](total);
		Assert.Equal(7, Singleton<Setting>.Inst.SevenDayDataVersion);
		Assert.Equal(3u, sevenDay.m_TotalChestData[1].RewardDataArray[2].parameters[1]);
		Assert.True(sevenDay.IsProcessing());

		// 20-80: result, error, today.
		m_Protocol[20, 80](Pkt((byte)1, (ushort)0, (byte)2));
		Assert.Equal(200u, sevenDay.m_TodayPurchaseGoal);

		Welfare_Surprise surprise = Singleton<Welfare_Surprise>.Inst;
		role.m_DicActionFlag.SetFlag((ushort)EActionFlag.DailyLimitSevendayGold, 199u);
		// The dot needs spending to reach the goal: 199 fails and 200 passes. Setting bit 2422
		// clears it again.
		Assert.False(surprise.SevenDay_RedDot());
		role.m_DicActionFlag.SetFlag((ushort)EActionFlag.DailyLimitSevendayGold, 200u);
		Assert.True(surprise.SevenDay_RedDot());
		role.SetRDBFlag(2422, true);
		Assert.False(surprise.SevenDay_RedDot());
	}

	[Fact]
	public void SaleLoginData_OpensTheSaleUntilItIsBoughtOrOver()
	{
		// The sale's lucky-bag row must exist. The test reads the [1] entries of the Consts arrays
		// for this Normal sale.
		Singleton<Data>.Inst.luckyBagData[Consts.Sale_LuckyBagID[1]] = new LuckyBagData { Id = Consts.Sale_LuckyBagID[1], rewards = new RewardData[20] };
		SaleManager sale = Singleton<SaleManager>.Inst;
		sale.Reset();

		// 2-3 kind 64: sale kind, then its end as year-2000, month, day, hour, minute, second.
		m_Protocol[2, 3](Pkt((byte)64, SaleManager.eSale.Normal, (byte)17, (byte)3, (byte)11, (byte)9, (byte)30, (byte)0));
		Assert.Equal(new DateTime(2017, 3, 11, 9, 30, 0), sale.m_SaleOverdueTime);
		Assert.Equal(Consts.Sale_PurchaseGoal[1], sale.m_PurchaseGoal);
		Assert.True(sale.IsAllowEnter());
		// The remaining time is the end minus the server time: 21 h 30 min.
		Assert.Equal("21:30:00", sale.GetRemainTime());

		Singleton<Role>.Inst.SetRDBFlag(Consts.Sale_PurchaseFlag[1], true);
		Assert.False(sale.IsAllowEnter());
		Singleton<Role>.Inst.SetRDBFlag(Consts.Sale_PurchaseFlag[1], false);
		Singleton<Role>.Inst.serverDateTime = sale.m_SaleOverdueTime;
		// Entry closes once the server time reaches the end, as well as once the sale is bought.
		Assert.False(sale.IsAllowEnter());
	}

	[Fact]
	public void LoginAward_CollectsThisMonthsRewardsAndShowsUnclaimedOnes()
	{
		Role role = Singleton<Role>.Inst;
		// Row 32 alone needs VIP 2; the others need none.
		for (ushort id = 1; id <= 60; id++)
			Singleton<Data>.Inst.loginRewareData[id] = new LoginRewareData { Id = id, kind = ELoginreward.DailyLogin, days = id, vipLevel = (byte)(id == 32 ? 2 : 0) };
		role.roleData.dailyLoginDays = 31;
		role.roleData.dailyAwardFlag = 1;   // today's reward taken, its VIP extra not
		LoginAward award = Singleton<LoginAward>.Inst;

		// With 31 login days, the list holds the 30 ids from 31 to 60.
		Assert.Equal(30, award.m_DailyAwardIDList.Count);
		Assert.Equal(31, award.m_DailyAwardIDList[0]);
		Assert.True(award.IsOpenRedDot());
		// Bit 1 is the day's reward and bit 2 its VIP extra. Setting both (3) leaves nothing
		// unclaimed.
		role.roleData.dailyAwardFlag = 3;
		Assert.False(award.IsOpenRedDot());

		Singleton<Data>.Inst.loginRewareData[100] = new LoginRewareData { Id = 100, kind = ELoginreward.ContinueLogin, days = 2, startTime = role.serverDateTime.AddDays(-1).ToOADate(), endTime = role.serverDateTime.AddDays(1).ToOADate() };
		// A continue-login row added after the list was built shows only after CollactionAward
		// gathers it again; its window covers the server time.
		award.CollactionAward();
		Assert.Equal(new ushort[] { 100 }, award.m_ContinueAwardIDList.ToArray());
		Assert.True(award.IsOpenRedDot());
	}

	[Theory]
	[InlineData(11, 29, false)]
	[InlineData(11, 30, true)]
	[InlineData(13, 59, true)]
	[InlineData(14, 0, false)]
	[InlineData(17, 45, true)]
	[InlineData(22, 29, false)]
	[InlineData(22, 30, true)]
	[InlineData(0, 59, true)]
	[InlineData(1, 0, false)]
	public void MealTimeEnergy_ShowsInsideItsWindowsUntilTaken(int iHour, int iMinute, bool iDot)
	{
		Role role = Singleton<Role>.Inst;
		role.serverDateTime = new DateTime(2017, 3, 10, iHour, iMinute, 0);
		Welfare_Surprise surprise = Singleton<Welfare_Surprise>.Inst;
		// GetTime_Physical must run after the server time is set, because the check below uses
		// what it reads.
		surprise.GetTime_Physical();
		// The cases show the windows 11:30–13:59, one that holds 17:45, and 22:30–00:59. At 14:00
		// and 01:00 the time is outside.
		Assert.Equal(iDot, surprise.GetPhysical_RedDot());

		role.SetRDBFlag(2407, true);
		role.SetRDBFlag(2408, true);
		role.SetRDBFlag(2409, true);
		// Setting bits 2407, 2408 and 2409 clears the dot at any time.
		Assert.False(surprise.GetPhysical_RedDot());
	}

	[Fact]
	public void GashaponLists_GroupPrizesPerBoxWithinTheirCaps()
	{
		Dictionary<byte, GashaponItemDataType> prizes = new Dictionary<byte, GashaponItemDataType>();
		for (byte i = 1; i <= 40; i++)
			prizes[i] = new GashaponItemDataType { ID = i, Kind = (byte)EGashaponKind.HeroBox, ItemID = (ushort)(43000 + i), Reveal = (byte)(i % 2 == 0 ? EGashaponReveal.Show : 0) };
		prizes[41] = new GashaponItemDataType { ID = 41, Kind = (byte)EGashaponKind.TaelBox, ItemID = 33015 };
		prizes[42] = new GashaponItemDataType { ID = 42, Kind = 9, ItemID = 33016, Reveal = (byte)EGashaponReveal.Show };
		Singleton<Data>.Inst.m_GashaponItemData = prizes;
		// Destroying first makes Inst below a new manager that sees these prize rows.
		Singleton<GashaponMgr>.DestroyInst();
		GashaponMgr gashapon = Singleton<GashaponMgr>.Inst;

		// Only even ids are revealed, and of the 20 revealed hero-box prizes only the first five
		// are listed.
		Assert.Equal(new ushort[] { 43002, 43004, 43006, 43008, 43010 }, gashapon.GetRevealList(EGashaponKind.HeroBox).ToArray());
		Assert.Equal(GashaponMgr.MARIO_MAX, gashapon.GetMarioList(EGashaponKind.HeroBox).Count);
		Assert.Equal(new ushort[] { 33015 }, gashapon.GetMarioList(EGashaponKind.TaelBox).ToArray());
		Assert.Empty(gashapon.GetRevealList(EGashaponKind.VipBox));
		// Max gets null rather than an empty list.
		Assert.Null(gashapon.GetMarioList(EGashaponKind.Max));
		Singleton<GashaponMgr>.DestroyInst();
	}

	#endregion

	#region Heroes and gems

	static WarriorSaveData Hero(ushort iNpcId, byte iStar, uint iFighting)
	{
		// Each hero also needs HeroData and NpcData rows under its id.
		Singleton<Data>.Inst.m_HeroData[(byte)iNpcId] = new HeroData { ID = (byte)iNpcId };
		Singleton<Data>.Inst.npcData[iNpcId] = new NpcData();
		return new WarriorSaveData { npcId = iNpcId, level = 10, star = iStar, Fighting = iFighting, trainningValue = new uint[8], skillLv = new ushort[7], PillsUsed = new byte[15] };
	}

	static WarriorSaveBagData Equips(params int[] iIdAndGems)
	{
		// Arguments are item id and first gem in pairs, one pair per piece from slot 0. Pieces
		// without a pair keep item id 0.
		WarriorSaveBagData bag = new WarriorSaveBagData { WarriorBagData = new WarriorBagData[6] };
		for (int i = 0; i < 6; i++)
		{
			bag.WarriorBagData[i] = new WarriorBagData { EffectIdx = new ushort[5], GemID = new ushort[3], Yubi = new byte[14] };
			if (i * 2 + 1 < iIdAndGems.Length)
			{
				bag.WarriorBagData[i].Id = iIdAndGems[i * 2];
				bag.WarriorBagData[i].GemID[0] = (ushort)iIdAndGems[i * 2 + 1];
			}
		}
		return bag;
	}

	/// <summary>2-3 kind 22: the roster, each hero with its six equipment pieces.</summary>
	void SendRoster(params object[] iHeroesAndBags)
	{
		// Heroes and bags alternate, so the hero count is half the arguments.
		Packet packet = Pkt((byte)22, (ushort)(iHeroesAndBags.Length / 2));
		foreach (object value in iHeroesAndBags)
			packet.Add(value);
		m_Protocol[2, 3](packet);
	}

	[Fact]
	public void RosterPackets_IndexHeroesAndTheirCoinsDriveTheStarUpDot()
	{
		ItemRow(31042, EItem.SellMoney);
		SendRoster(Hero(5, 1, 300), Equips(), Hero(7, 4, 500), Equips());
		Warrior warrior = Singleton<Warrior>.Inst;
		// A hero's index is its id here, and an absent hero gives 0.
		Assert.Equal(7, warrior.GetWarriorIndex(7));
		Assert.Equal(0, warrior.GetWarriorIndex(9));
		// Power adds each listed hero's Fighting: 300 + 500. The id 0 adds nothing.
		Assert.Equal(800u, warrior.Query_PlayerPowerValue(new ushort[] { 5, 0, 7 }));

		// 2-3 kind 23: hero coins; star 1 needs 20, star 4 needs 150 and five of item 31042.
		m_Protocol[2, 3](Pkt((byte)23, (ushort)2, (ushort)5, (ushort)19, (ushort)7, (ushort)150));
		// Hero 5 has 19 of the 20 coins it needs. Hero 7 has its 150 coins but not yet item 31042
		// ×5, until 5-50 adds them.
		Assert.False(warrior.WarriorHaveRedDot());
		m_Protocol[5, 50](Pkt((byte)1, (byte)1, Stack(31042, 5)));
		Assert.True(warrior.WarriorHaveRedDot());

		warrior.SetWarriorAttribute(Warrior.EWarriorAttribute.Star, 5, (byte)2);
		Assert.Equal(50, warrior.GetWarriorNextCoin(5));
		// After removal, GetWarriorByID gives a record with npcId 0 instead of null.
		warrior.RemoveWarrior(7);
		Assert.Equal(0, warrior.GetWarriorIndex(7));
		Assert.Equal(0, warrior.GetWarriorByID(7).npcId);
	}

	[Fact]
	public void GemRules_LimitKindsPerHeroAndLevelsPerGrade()
	{
		ItemRow(20001, EItem.Sword, EItemColor.Gold);
		ItemRow(20002, EItem.Clothes, EItemColor.Blue);
		ItemRow(20003, EItem.Ring, EItemColor.Purple);
		ItemRow(40001, EItem.Gem, EItemColor.White, (ushort)EGemType.Dex, 2);
		ItemRow(40002, EItem.Gem, EItemColor.White, (ushort)EGemType.Power, 4);
		ItemRow(40003, EItem.Gem, EItemColor.White, (ushort)EGemType.Dex, 8);
		SendRoster(Hero(5, 1, 300), Equips(20001, 40001, 20002, 40002, 20003, 0));
		Warrior warrior = Singleton<Warrior>.Inst;

		// Hit and dodge gems may sit on a hero twice; other kinds once.
		Assert.True(warrior.IsHaveSameGemInOtherEquip(5, 40003, 2, 0));
		Assert.False(warrior.IsHaveSameGemInOtherEquip(5, 40002, 2, 0));
		Assert.True(warrior.IsHaveSameGemInOtherEquip(5, 40002, 1, 0));
		Assert.False(warrior.IsHaveEmptySlot(warrior.GetWarriorBag(5, 1)));
		Assert.True(warrior.IsHaveEmptySlot(warrior.GetWarriorBag(5, 2)));

		EquipGem equipGem = Singleton<EquipGem>.Inst;
		// The cases show refined level 4 is too high for Blue but not Purple, and 8 fits Gold. Gem
		// 49999 has no row and counts as too high.
		Assert.True(equipGem.IsGemOverEquipLevel(EItemColor.Blue, 40002));
		Assert.False(equipGem.IsGemOverEquipLevel(EItemColor.Purple, 40002));
		Assert.False(equipGem.IsGemOverEquipLevel(EItemColor.Gold, 40003));
		Assert.True(equipGem.IsGemOverEquipLevel(EItemColor.Gold, 49999));

		// 5-65: result, hero, piece and slot counted from 1, the gem.
		m_Protocol[5, 65](Pkt((byte)1, (ushort)5, (byte)3, (byte)2, (ushort)40001));
		// Piece 3 and slot 2, counted from 1, are piece index 2 and slot index 1.
		Assert.Equal(40001, warrior.GetWarriorGemID(5, 2, 1));
		Assert.Equal(new List<EGemType> { EGemType.Dex }, warrior.GetGemOnEquip(5, 2));
	}

	[Fact]
	public void HeroList_PutsTheTeamFirstThenLevelTimesStar()
	{
		WarriorSaveData lv30 = Hero(9, 2, 0);
		lv30.level = 30;
		WarriorSaveData lv20 = Hero(15, 3, 0);
		lv20.level = 20;
		SendRoster(Hero(11, 1, 0), Equips(), lv30, Equips(), Hero(7, 4, 0), Equips(), Hero(5, 1, 0), Equips(), lv20, Equips());
		// 2-3 kind 24: leader, then four teams of three; the stage team leads with 7, then 11.
		Packet deploy = Pkt((byte)24, 7u, 7u, 11u, 0u);
		for (int i = 0; i < 9; i++)
			deploy.Add(0u);
		m_Protocol[2, 3](deploy);

		Singleton<Warrior>.Inst.UpdateMyHeroIDAy();
		// 9 and 15 both score 60; the higher star goes first.
		Assert.Equal(new ushort[] { 7, 11, 15, 9, 5 }, Singleton<Warrior>.Inst.m_MyHeroIDAy);
	}

	[Fact]
	public void ANewHerosRelations_AreItsOwnThenTheOtherHeroesThatNameIt_EachOnce()
	{
		SendRoster(Hero(1, 1, 0), Equips(), Hero(2, 1, 0), Equips(), Hero(3, 1, 0), Equips());
		// Each hero holds one relation: 1 with 2, 2 with 3, 3 with 2.
		byte[][] members = { new byte[] { 1, 2, 0 }, new byte[] { 2, 3, 0 }, new byte[] { 3, 2, 0 } };
		for (byte id = 1; id <= 3; id++)
			Singleton<Data>.Inst.m_HeroData[id].Relations = new[] { new HeroRelation { DescriptionStrIndex = id, HeroIDs = members[id - 1] } };

		List<HeroRelationID> formed = Singleton<Warrior>.Inst.GetAddHeroRelation(2, true);
		// Hero 2's own relation comes first, then those of heroes 1 and 3 that include 2. Hero 2
		// appears in two other heroes' relations, yet each is listed once.
		Assert.Equal(new uint[] { 2, 1, 3 }, formed.ConvertAll(r => r.m_HeroRelation.DescriptionStrIndex));
	}

	#endregion

	#region VIP and settings

	[Fact]
	public void VipPackets_TrackClaimedFreeGiftsPerLevel()
	{
		for (byte level = 1; level <= 3; level++)
			Singleton<Data>.Inst.vipData[level] = new VipData { Id = level };
		Singleton<Role>.Inst.roleData.vip = 2;
		Item item = Singleton<Item>.Inst;

		// The third uint is the stored value.
		m_Protocol[2, 40](Pkt(0u, 0u, 500u));
		Assert.Equal(500u, item.vipstoredValue);
		Assert.True(item.CheckVIPFreeBag());

		// 2-41: result, VIP level, 2 for the free gift, 1 for the bought one.
		m_Protocol[2, 41](Pkt((byte)1, (byte)1, (byte)2));
		m_Protocol[2, 41](Pkt((byte)1, (byte)2, (byte)1));
		// At VIP 2, claiming level 1's free gift and level 2's bought one still leaves level 2's
		// free gift, so the check stays true.
		Assert.True(item.CheckVIPFreeBag());
		// The bought gift at level 2 shows as bit 3 of vippointFlag.
		Assert.True(item.vippointFlag.GetFlag(3));
		m_Protocol[2, 41](Pkt((byte)1, (byte)2, (byte)2));
		Assert.False(item.CheckVIPFreeBag());
	}

	[Fact]
	public void Settings_KeepTheLoggedInAccountLastAcrossASave()
	{
		Setting setting = Singleton<Setting>.Inst;
		setting.SaveAccount("a", "1");
		setting.SaveAccount("b", "2");
		// Saving an account that is already listed moves it to the end and replaces its password.
		setting.SaveAccount("a", "3");
		Singleton<Role>.Inst.PosInCity = new Vector3(1f, 2f, 3f);
		setting.SetNotification(ENotifications.Energy, false);

		Singleton<Setting>.DestroyInst();
		// A new Setting starts empty until Load reads what was saved under persistentDataPath.
		Singleton<Setting>.Inst.Load();
		setting = Singleton<Setting>.Inst;
		Assert.Equal(new[] { "b", "a" }, setting.accounts.ConvertAll(account => account.account).ToArray());
		Assert.Equal("3", setting.accounts[1].password);
		Assert.Equal(new Vector3(1f, 2f, 3f), Singleton<Role>.Inst.PosInCity);
		Assert.False(setting.GetNotification(ENotifications.Energy));
		// Notification kinds that were never set read as on.
		Assert.True(setting.GetNotification(ENotifications.Physical));

		setting.RemoveAccount("a");
		// Removing the logged-in account also resets the saved city position.
		Assert.Equal(Vector3.zero, Singleton<Role>.Inst.PosInCity);
	}

	#endregion

	#region Formulas and text

	[Theory]
	[InlineData(1, 40, 0, 0, 0, 0, 7, 40)]
	[InlineData(2, 40, 3, 0, 0, 0, 7, 61)]
	[InlineData(3, 150, 25, 0, 0, 0, 4, 2)]
	[InlineData(5, 10, 5, 200, 0, 0, 4, 55)]
	[InlineData(5, 10, 5, 200, 0, 0, 0, 0)]
	[InlineData(6, 0, 2, 10, 20, 30, 25, 40)]
	[InlineData(7, 200, 50, 0, 0, 0, 3, 50)]
	[InlineData(9, 50, 10, 0, 0, 0, 5, 80)]
	[InlineData(12, 2, 5, 1, 0, 0, 2, 1)]
	[InlineData(12, 2, 5, 1, 0, 0, 3, 5)]
	[InlineData(13, 1, 2, 3, 4, 5, 3, 2)]
	[InlineData(13, 1, 2, 3, 4, 5, 20, 5)]
	[InlineData(15, 1, 2, 3, 4, 5, 2, 20000)]
	[InlineData(17, 100, 3, 0, 0, 0, 10, 70)]
	[InlineData(99, 100, 3, 0, 0, 0, 10, 0)]
	public void FormulaResult_FollowsTheFormulaKind(byte iNo, int iA, int iB, int iC, int iD, int iE, int iParam, int iResult)
	{
		Formula(1, iNo, (ushort)iA, (ushort)iB, (ushort)iC, (ushort)iD, (ushort)iE);
		// For example, formula 1 gives A (40), and formula 2 gives A + B × param = 40 + 3 × 7 =
		// 61. Formula 12 gives C (1) at param 2 and B (5) at param 3 when A is 2. An unknown
		// formula number (99) gives 0.
		Assert.Equal(iResult, Function.GetFormulaResult(1, iParam));
	}

	[Fact]
	public void FormulaResult_PveRewardAndKarmaUseTheSecondParameter()
	{
		Formula(1, 14, 10, 3);
		// With the same first parameter of 7, the result is 0 at 10 and 21 at 11.
		Assert.Equal(0, Function.GetFormulaResult(1, 10, 7));
		Assert.Equal(21, Function.GetFormulaResult(1, 11, 7));
		Formula(2, 18, 100, 50, 40);
		Assert.Equal(30, Function.GetFormulaResult(2, 10, 10));
		// Id 3 has no row, so it gives 0.
		Assert.Equal(0, Function.GetFormulaResult(3, 10, 10));
	}

	[Theory]
	[InlineData(0, "零")]
	[InlineData(10, "十")]
	[InlineData(12, "十二")]
	[InlineData(20, "二十")]
	[InlineData(101, "一百零一")]
	[InlineData(110, "一百一十")]
	[InlineData(1005, "一千零五")]
	public void ChineseNumbers_DropTheLeadingOneOfTeensAndRepeatedZeros(int iNumber, string iText)
	{
		// As the cases show, 10 is written without a leading one, and the two zeros of 1005 are
		// written once.
		Assert.Equal(iText, iNumber.ToChineseNumber());
	}

	[Fact]
	public void NumberAndTimeText_GroupThousandsAndCountHoursPastADay()
	{
		Assert.Equal("1,234,567", Function.NumKComma(1234567));
		Assert.Equal("999", Function.NumKComma(999));
		// Hours carry past a day, so 1 day 1 hour reads 25. The separator is the full-width colon,
		// and negative spans read as zero.
		Assert.Equal("25：03：04", new TimeSpan(1, 1, 3, 4).ToTimeString());
		Assert.Equal("00：00：00", TimeSpan.FromSeconds(-5).ToTimeString());
	}

	#endregion
}
