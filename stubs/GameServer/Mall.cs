// Stand-in for the game server, area "mall, sale and deposit": the stores (5/82, 31/5, 33/6, 5/85),
// buying (5/80, 5/81), the screens' consumptions (5/90, 5/98, 5/92), the sale (2/3 block 64, 35/1)
// and deposit (2/40, 2/45, the prepaid card 2/102). Deposit itself is the billing stand-in's: it
// never pays, so nothing here credits a deposit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Marks a static byte X(Session s, byte times, List&lt;UIConsumerParams&gt; parameters) that does what
/// the consumption id buys once 5/90 has taken the price; it answers 1, or a failure code of 5/90
/// (then nothing is taken). Any area may add one for its own ids.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class UIConsumeAttribute : Attribute
{
	public readonly EUISell Id;

	public UIConsumeAttribute(EUISell id)
	{
		Id = id;
	}
}

public partial class RoleState
{
	/// <summary>5/90 consumptions made today, by id.</summary>
	public Dictionary<byte, byte> UISellCounts = new Dictionary<byte, byte>();
	public byte[] DailyBuys = new byte[BuyRecord.COUNT];
	public byte SaleState;
	public DateTime SaleEnd;
	public uint DepositFlag;
	public DateTime MonthDue;
}

public static class Shop
{
	const int RefreshSeconds = 3600;
	/// <summary>What one 5/90 buy of stamina or energy gives.</summary>
	const ushort StaminaBought = 60, EnergyBought = 60;
	static readonly Dictionary<EUISell, MethodInfo> s_Consumers = new Dictionary<EUISell, MethodInfo>();

	static Shop()
	{
		foreach (Type type in typeof(Shop).Assembly.GetTypes())
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (method.GetCustomAttribute<UIConsumeAttribute>() != null)
					s_Consumers[method.GetCustomAttribute<UIConsumeAttribute>().Id] = method;
	}

	static MallData[] Rows
	{
		get { return Tables.Read("MallData", DataReader.ReadMallDataArray); }
	}

	static UISellData? Sell(byte id)
	{
		foreach (UISellData row in Tables.Rows<UISellData>("UISellData"))
			if (row.Id == id)
				return row;
		return null;
	}

	static VipData Vip(RoleState role)
	{
		return Tables.Rows<VipData>("VipData").FirstOrDefault(v => v.Id == role.Data.vip);
	}

	/// <summary>Buy records (29) and the sale (64) when a role enters the game.</summary>
	[LoginBlocks(20)]
	static void MallBlocks(Session s)
	{
		RoleState role = s.Role;
		Packet records = new Packet();
		records.Add((byte)29);
		records.Add((byte)0);
		records.Add(new BuyRecord { items = role.DailyBuys });
		records.Add((ushort)0);
		records.Add(new VipBuyRecords());
		records.Add((byte)0);
		s.Send(2, 3, records);

		// A sale opens for a day when the role reaches the level of the next kind not yet bought.
		for (byte kind = 4; kind >= 1; kind--)
		{
			uint bought;
			if (role.Data.level < Consts.Sale_TriggerLv[kind - 1] || role.Flags.TryGetValue(Consts.Sale_PurchaseFlag[kind - 1], out bought) && bought != 0)
				continue;
			if (role.SaleState != kind)
			{
				role.SaleState = kind;
				role.SaleEnd = DateTime.Now.AddDays(1);
			}
			break;
		}
		DateTime end = role.SaleEnd;
		if (role.SaleState != 0)
			s.Send(2, 3, (byte)64, role.SaleState, (byte)(end.Year - 2000), (byte)end.Month, (byte)end.Day, (byte)end.Hour, (byte)end.Minute, (byte)end.Second);
	}

	/// <summary>44/1: the mall rows newer than the client's table: none (flag 1), the table is the mall.</summary>
	[Request(44, 1)]
	static void MallUpdate(Session s, Packet p)
	{
		s.Send(44, 1, (byte)1);
	}

	/// <summary>5/82: the secret store's goods (MallData rows of store 3), 12 ids.</summary>
	[Request(5, 82)]
	static void SecretGoods(Session s, Packet p)
	{
		BlackGoods goods = new BlackGoods();
		MallData[] secret = Rows.Where(r => r.storeTypeStr == (byte)EMallType.Secret && r.open == 1).OrderBy(r => r.sortOrder).ToArray();
		for (int i = 0; i < secret.Length && i < BlackGoods.COUNT; i++)
			goods.items[i] = secret[i].id;
		s.Send(5, 82, goods, RefreshSeconds);
	}

	static Packet StoreGoods(EMallType store)
	{
		Packet reply = new Packet();
		MallData[] rows = Rows.Where(r => r.storeTypeStr == (byte)store && r.open == 1).ToArray();
		reply.Add((byte)rows.Length);
		foreach (MallData row in rows)
		{
			reply.Add(row.id);
			reply.Add((byte)0);
		}
		return reply;
	}

	/// <summary>31/5: the arena store's goods and buys.</summary>
	[Request(31, 5)]
	static void PvpGoods(Session s, Packet p)
	{
		Packet reply = StoreGoods(EMallType.PVP);
		reply.Add(RefreshSeconds);
		s.Send(31, 5, reply);
	}

	/// <summary>33/6: the world boss store's goods and buys.</summary>
	[Request(33, 6)]
	static void BossGoods(Session s, Packet p)
	{
		Packet reply = StoreGoods(EMallType.BattleAchievement);
		reply.Add((uint)RefreshSeconds);
		s.Send(33, 6, reply);
	}

	/// <summary>5/85: the expedition store's 8 goods.</summary>
	[Request(5, 85)]
	static void ExpeditionGoods(Session s, Packet p)
	{
		ExpeditionRecords goods = new ExpeditionRecords();
		MallData[] rows = Rows.Where(r => r.storeTypeStr == (byte)EMallType.Expedition && r.open == 1).ToArray();
		for (int i = 0; i < rows.Length && i < ExpeditionRecords.COUNT; i++)
			goods.items[i] = rows[i].id;
		s.Send(5, 85, goods, RefreshSeconds);
	}

	/// <summary>
	/// 5/80: buys n of a mall row: u16 row, u8 n, u8 cost type, u32 total, u8 index. Answers 1, 2
	/// (short of money), 3 (sold out or no room), 4 (price differs).
	/// </summary>
	[Request(5, 80)]
	static void Buy(Session s, Packet p)
	{
		ushort id = p.Get<ushort>();
		byte n = p.Get<byte>();
		p.Get<byte>();
		uint total = p.Get<uint>();
		MallData row = Rows.FirstOrDefault(r => r.id == id);
		RoleState role = s.Role;
		uint price = row == null ? 0 : row.discountPrice != 0 ? row.discountPrice : row.originPrice;
		if (row == null || n == 0 || price * n != total)
		{
			s.Send(5, 80, (byte)4);
			return;
		}
		uint lifeFlag;
		bool soldOut = row.limitedType == EMallLimitType.Daily && role.DailyBuys[row.limitDayBuyFlag - 1] + n > row.limitedTimes
			|| row.limitedType == EMallLimitType.Life && (n > 1 || role.Flags.TryGetValue(row.limitDayBuyFlag, out lifeFlag) && lifeFlag != 0);
		if (soldOut || Items.SlotsNeeded(role, (ushort)row.itemId, (int)row.itemNum * n) + role.Bag.Count > role.BagLimit)
		{
			s.Send(5, 80, (byte)3);
			return;
		}
		bool cash = row.costType == EMallCostType.GoldLeaf;
		if (cash ? !Items.PayCash(s, total) : row.costType == EMallCostType.GameCoin ? !Items.PayMoney(s, total) : true)
		{
			s.Send(5, 80, (byte)2);
			return;
		}
		Items.AddItem(s, (ushort)row.itemId, (int)row.itemNum * n);
		if (row.limitedType == EMallLimitType.Daily)
		{
			role.DailyBuys[row.limitDayBuyFlag - 1] += n;
			s.Send(5, 81, (byte)2, new BuyRecord { items = role.DailyBuys });
		}
		if (row.limitedType == EMallLimitType.Life)
		{
			role.Flags[row.limitDayBuyFlag] = 1;
			s.Send(2, 3, (byte)50, Login.BuildFlags(role));
		}
		s.Send(5, 52);
		if (cash)
			s.Send(5, 80, (byte)1, (byte)EMallCostType.GoldLeaf, role.Data.DepositCash, role.Data.HandselCash, id, (ushort)n, total);
		else
			s.Send(5, 80, (byte)1, (byte)EMallCostType.GameCoin, role.Data.money);
	}

	/// <summary>What the id costs for its count-th buy: the row's price, or the game's formula at the count.</summary>
	static int NextPrice(RoleState role, UISellData row, int count)
	{
		if (row.formulaId == 0)
			return row.price;
		if (Data.Inst.formulaData == null)
			Data.Inst.formulaData = Tables.Rows<FormulaData>("FormulaData").ToDictionary(f => f.Id);
		return Function.GetFormulaResult(row.formulaId, count);
	}

	static byte Count(RoleState role, byte id)
	{
		byte count;
		role.UISellCounts.TryGetValue(id, out count);
		return count;
	}

	/// <summary>5/98: the count, next price and cooldown of each asked id.</summary>
	[Request(5, 98)]
	static void Query(Session s, Packet p)
	{
		byte n = p.Get<byte>();
		Packet reply = new Packet();
		List<UISellData> rows = new List<UISellData>();
		for (int i = 0; i < n; i++)
		{
			UISellData? row = Sell(p.Get<byte>());
			p.Get<uint>();
			if (row != null)
				rows.Add(row.Value);
		}
		reply.Add((byte)rows.Count);
		foreach (UISellData row in rows)
		{
			byte count = Count(s.Role, (byte)row.Id);
			reply.Add((byte)1);
			reply.Add(row.Id);
			reply.Add((byte)row.currency);
			reply.Add(NextPrice(s.Role, row, count + 1));
			reply.Add(0);
			reply.Add(count);
		}
		s.Send(5, 98, reply);
	}

	/// <summary>
	/// 5/90: a consumption: u8 id, u8 currency, u32 price, u8 times, then (u32, u32) per time. The
	/// price is checked and taken, then the id's [UIConsume] method does what it buys.
	/// </summary>
	[Request(5, 90)]
	static void Consume(Session s, Packet p)
	{
		// A gacha draw: the heroes' area.
		if (Heroes.GashaponKind((EUISell)p.GetData()[p.ReadIndex]) != EGashaponKind.None)
		{
			Heroes.UIConsume(s, p);
			return;
		}
		byte id = p.Get<byte>();
		p.Get<byte>();
		uint price = p.Get<uint>();
		byte times = p.Get<byte>();
		List<UIConsumerParams> parameters = new List<UIConsumerParams>();
		while (p.Length >= 8)
			parameters.Add(new UIConsumerParams(p.Get<uint>(), p.Get<uint>()));
		UISellData? found = Sell(id);
		MethodInfo consumer;
		if (found == null || times == 0 || !s_Consumers.TryGetValue((EUISell)id, out consumer))
		{
			s.Send(5, 90, (byte)4, (ushort)id);
			return;
		}
		UISellData row = found.Value;
		byte count = Count(s.Role, id);
		int limit = Limit(s.Role, (EUISell)id, row);
		uint expected = 0;
		for (int i = 1; i <= times; i++)
			expected += (uint)NextPrice(s.Role, row, count + i);
		byte result = expected != price ? (byte)9
			: limit > 0 && count + times > limit ? (byte)10
			: row.currency == ECurrency.Money ? (s.Role.Data.money < price ? (byte)3 : (byte)1)
			: row.currency != ECurrency.Free && s.Role.Data.DepositCash + s.Role.Data.HandselCash < price ? (byte)2 : (byte)1;
		if (result == 1)
			result = (byte)consumer.Invoke(null, new object[] { s, times, parameters });
		if (result != 1)
		{
			s.Send(5, 90, result, (ushort)id);
			return;
		}
		Items.Pay(s, (byte)row.currency, price);
		s.Role.UISellCounts[id] = (byte)(count + times);
		s.Send(5, 90, (byte)1, (ushort)id, price);
	}

	/// <summary>How many times a day the id may be bought (0: no limit): VIP counts for stamina, energy, silver.</summary>
	static int Limit(RoleState role, EUISell id, UISellData row)
	{
		VipData vip = Vip(role);
		switch (id)
		{
			case EUISell.BuyPhysical: return vip.buyWLFlagCount;
			case EUISell.BuyEnergy: return vip.buyEnergyCount;
			case EUISell.BuySilver: return vip.buyCoinCount;
		}
		return row.buyLimit;
	}

	[UIConsume(EUISell.BuyPhysical)]
	static byte BuyStamina(Session s, byte times, List<UIConsumerParams> parameters)
	{
		s.Role.Data.physical += (ushort)(StaminaBought * times);
		s.Send(3, 0, (ushort)12, s.Role.Data.physical);
		return 1;
	}

	[UIConsume(EUISell.BuyEnergy)]
	static byte BuyEnergy(Session s, byte times, List<UIConsumerParams> parameters)
	{
		s.Role.Data.energy += (ushort)(EnergyBought * times);
		s.Send(3, 0, (ushort)60, s.Role.Data.energy);
		return 1;
	}

	/// <summary>Silver: the VIP row's base value a time, sent as 5/92 records (cost, crit 1, got).</summary>
	[UIConsume(EUISell.BuySilver)]
	static byte BuySilver(Session s, byte times, List<UIConsumerParams> parameters)
	{
		VipData vip = Vip(s.Role);
		UISellData row = Sell((byte)EUISell.BuySilver).Value;
		Packet records = new Packet();
		for (int i = 1; i <= times; i++)
		{
			records.Add((ushort)NextPrice(s.Role, row, Count(s.Role, (byte)EUISell.BuySilver) + i));
			records.Add((byte)1);
			records.Add((uint)vip.buyCoinBaseValue);
			s.Role.Data.money += vip.buyCoinBaseValue;
		}
		Items.SendMoney(s);
		s.Send(5, 92, records);
		return 1;
	}

	/// <summary>More bag room: five slots a time.</summary>
	[UIConsume(EUISell.BuyBagSpace)]
	static byte BuyBagSpace(Session s, byte times, List<UIConsumerParams> parameters)
	{
		s.Role.BagLimit += (ushort)(5 * times);
		s.Send(3, 0, (ushort)20, s.Role.BagLimit);
		return 1;
	}

	/// <summary>The world channel's horns (item 33001, which a world voice message takes): one a time; 7 when the bag has no room.</summary>
	[UIConsume(EUISell.WolrdChat)]
	static byte BuyHorns(Session s, byte times, List<UIConsumerParams> parameters)
	{
		if (Items.SlotsNeeded(s.Role, SocialArea.ChatHorn, times) + s.Role.Bag.Count > s.Role.BagLimit)
			return 7;
		Items.AddItem(s, SocialArea.ChatHorn, times);
		return 1;
	}

	/// <summary>35/1: the sale's lucky bag, once the deposit goal (flag 739) is met.</summary>
	[Request(35, 1)]
	static void SaleReward(Session s, Packet p)
	{
		RoleState role = s.Role;
		uint claimable;
		if (role.SaleState == 0 || role.SaleEnd < DateTime.Now)
		{
			s.Send(35, 1, (byte)ESaleResult.Outdate);
			return;
		}
		if (!role.Flags.TryGetValue(Consts.Sale_YouAreAllowedToTakeThisShit, out claimable) || claimable == 0)
		{
			s.Send(35, 1, (byte)ESaleResult.Disable);
			return;
		}
		List<RewardData> rewards = Items.Open(Consts.Sale_LuckyBagID[role.SaleState - 1]);
		if (!Items.HasRoom(role, rewards))
		{
			s.Send(35, 1, (byte)ESaleResult.BagFull);
			return;
		}
		foreach (RewardData reward in rewards)
			Items.Give(s, reward);
		role.Flags[Consts.Sale_PurchaseFlag[role.SaleState - 1]] = 1;
		s.Send(2, 3, (byte)50, Login.BuildFlags(role));
		s.Send(5, 52);
		s.Send(35, 1, (byte)ESaleResult.Success);
	}

	/// <summary>2/40: the VIP gift flags and the stored value.</summary>
	[Request(2, 40)]
	static void VipInfo(Session s, Packet p)
	{
		s.Send(2, 40, 0u, 0u, s.Role.Data.totalDepositCash);
	}

	/// <summary>2/45: the deposit flags (cards bought), the funds' flags and the month card's end.</summary>
	[Request(2, 45)]
	public static void PrePaidInfo(Session s, Packet p)
	{
		s.Send(2, 45, s.Role.DepositFlag, s.Role.FundFlags[0], s.Role.FundFlags[1], s.Role.FundFlags[2], s.Role.MonthDue.ToOADate());
	}

	/// <summary>2/102: a prepaid card. The card's billing stand-in refuses every card: nothing is credited.</summary>
	[Request(2, 102)]
	static void PrepaidCard(Session s, Packet p)
	{
		s.Send(2, 102, (byte)0);
	}
}
