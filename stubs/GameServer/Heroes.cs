// Stand-in for the game server, area "team, heroes and gacha": the team (8/10), hero growth (8/5,
// 8/9, 8/21, 8/22, 8/23, 8/24), items used on a hero and gacha coupons (5/102), and the interface
// sales (UISellData) that the gacha draws go through (5/90, 5/98).
using System;
using System.Collections.Generic;

public partial class RoleState
{
	/// <summary>
	/// Times each interface sale (UISellData id) was bought.
	/// </summary>
	public Dictionary<ushort, byte> SellCounts = new Dictionary<ushort, byte>();
	/// <summary>
	/// When the free draw of each gacha box (VIP, hero, silver) comes back, as an OLE date.
	/// </summary>
	public double[] FreeBoxTime = new double[3];
}

public static class Heroes
{
	const ushort HeroItem = 43000, HeroShard = 42000, UniversalShard = 33073;
	const byte TenDraws = 10;
	static readonly Random s_Random = new Random();

	static RoleState Role(Session s)
	{
		return s.Role;
	}

	#region team

	/// <summary>
	/// 8/10: u8 team (1-based), then a u32 hero id per member. Answered by 8/10 (u8 1) and 8/11
	/// (u8 team, the team's three ids), which both UITeam and the stage info's challenge wait for.
	/// </summary>
	[Request(8, 10)]
	static void SaveTeam(Session s, Packet p)
	{
		byte team = p.Get<byte>();
		uint[] members = new uint[3];
		for (int i = 0; p.Length >= 4; i++)
		{
			uint id = p.Get<uint>();
			if (i < members.Length)
				members[i] = id;
		}
		if (team < 1 || team > 4)
		{
			s.Send(8, 10, (byte)0);
			return;
		}
		DeploySaveData deploy = Role(s).Team;
		if (deploy.teamInfo == null)
			deploy.teamInfo = new HeroNormalTeamData[4];
		deploy.teamInfo[team - 1].HeroIDAy = members;
		Role(s).Team = deploy;
		s.Send(8, 10, (byte)1);
		s.Send(8, 11, team, members);
	}

	#endregion

	#region interface sales and gacha

	/// <summary>
	/// The free draws that are due again are flagged before the role's flags go out.
	/// </summary>
	[LoginBlocks(-1)]
	static void FreeDraws(Session s)
	{
		for (int i = 0; i < Consts.FREEBOX_FLAGS.Length; i++)
		{
			if (DateTime.Now.ToOADate() >= Role(s).FreeBoxTime[i])
				Role(s).Flags[(ushort)Consts.FREEBOX_FLAGS[i]] = 1;
		}
	}

	static UISellData? SellRow(ushort id)
	{
		foreach (UISellData row in Tables.Rows<UISellData>("UISellData"))
		{
			if (row.Id == id && row.available)
				return row;
		}
		return null;
	}

	static byte SellCount(RoleState role, ushort id)
	{
		byte count;
		return role.SellCounts.TryGetValue(id, out count) ? count : (byte)0;
	}

	static uint Formula(ushort id, int param)
	{
		foreach (FormulaData row in Tables.Rows<FormulaData>("FormulaData"))
		{
			if (row.Id != id)
				continue;
			switch (row.formulaNo)
			{
				case 1: return row.A;
				case 2: return (uint)(row.A + row.B * param);
			}
		}
		return 0;
	}

	/// <summary>
	/// The price of the next times purchases: the row's price, or its formula by purchase number.
	/// </summary>
	static uint SellPrice(RoleState role, UISellData row, int times)
	{
		if (row.formulaId == 0)
			return (uint)(row.price * times);
		uint total = 0;
		for (int i = SellCount(role, row.Id) + 1; i <= SellCount(role, row.Id) + times; i++)
			total += Formula(row.formulaId, i);
		return total;
	}

	/// <summary>
	/// 5/98: u8 n, n x (u8 id, u32 param). Answer: u8 n, n x (u8 1, u16 id, u8 currency, i32 next
	/// price, i32 cool-down seconds, u8 bought), or u8 0 for an id the table doesn't sell.
	/// </summary>
	static void SellQuery(Session s, Packet p)
	{
		byte n = p.Get<byte>();
		Packet reply = new Packet();
		reply.Add(n);
		for (int i = 0; i < n; i++)
		{
			byte id = p.Get<byte>();
			p.Get<uint>();
			UISellData? row = SellRow(id);
			if (row == null)
			{
				reply.Add((byte)0);
				continue;
			}
			reply.Add((byte)1);
			reply.Add((ushort)id);
			reply.Add((byte)row.Value.currency);
			reply.Add((int)SellPrice(Role(s), row.Value, 1));
			reply.Add(0);
			reply.Add(SellCount(Role(s), id));
		}
		s.Send(5, 98, reply);
	}

	static bool IsCash(ECurrency currency)
	{
		return currency == ECurrency.Cash || currency == ECurrency.VCash || (byte)currency == (byte)EMoneyType.AllCash;
	}

	/// <summary>
	/// Takes the price from the role's silver or cash (gift cash first) and tells the client.
	/// </summary>
	public static bool Pay(Session s, ECurrency currency, uint price)
	{
		RoleData data = Role(s).Data;
		if (IsCash(currency))
		{
			if (data.DepositCash + data.HandselCash < price)
				return false;
			uint gift = Math.Min(price, data.HandselCash);
			data.HandselCash -= gift;
			data.DepositCash -= price - gift;
			Role(s).Data = data;
			s.Send(3, 0, (ushort)7, data.DepositCash, data.HandselCash);
			return true;
		}
		if (data.money < price)
			return false;
		data.money -= price;
		Role(s).Data = data;
		s.Send(3, 0, (ushort)5, data.money);
		return true;
	}

	/// <summary>
	/// The gacha box of an interface sale (ids 31-39, three a box), or None.
	/// </summary>
	internal static EGashaponKind GashaponKind(EUISell id)
	{
		if (id < EUISell.GashaponVip || id > EUISell.GashaponTaelAdjunct)
			return EGashaponKind.None;
		return (EGashaponKind)((id - EUISell.GashaponVip) / 3 + 1);
	}

	/// <summary>
	/// 5/90: u8 id, u8 currency, u32 price, u8 times, then two u32 parameters a time. Answer: u8
	/// result (1, then u16 id, u32 price; 2 cash or 3 silver too low; 7 bag full; 9 another price).
	/// A gacha sale then draws (5/103).
	/// </summary>
	internal static void UIConsume(Session s, Packet p)
	{
		byte id = p.Get<byte>();
		p.Get<byte>();
		uint price = p.Get<uint>();
		byte times = p.Get<byte>();
		UISellData? found = SellRow(id);
		if (found == null || times == 0)
		{
			s.Send(5, 90, (byte)4);
			return;
		}
		UISellData row = found.Value;
		EGashaponKind box = GashaponKind((EUISell)id);
		bool ten = (EUISell)id == EUISell.GashaponVip10 || (EUISell)id == EUISell.GashaponHero10 || (EUISell)id == EUISell.GashaponTael10;
		ushort freeFlag = box != EGashaponKind.None && !ten ? (ushort)Consts.FREEBOX_FLAGS[(byte)box - 1] : (ushort)0;
		uint flag;
		bool free = freeFlag != 0 && Role(s).Flags.TryGetValue(freeFlag, out flag) && flag != 0;
		uint cost = free ? 0 : SellPrice(Role(s), row, times);
		if (price != cost)
		{
			s.Send(5, 90, (byte)9);
			return;
		}
		if (box != EGashaponKind.None && Role(s).Bag.Count + (ten ? TenDraws : 1) > Role(s).BagLimit)
		{
			s.Send(5, 90, (byte)7);
			return;
		}
		if (!free && !Pay(s, row.currency, cost))
		{
			s.Send(5, 90, IsCash(row.currency) ? (byte)2 : (byte)3);
			return;
		}
		if (free)
		{
			Role(s).Flags[freeFlag] = 0;
			Role(s).FreeBoxTime[(byte)box - 1] = DateTime.Now.AddDays(1).ToOADate();
			s.Send(2, 3, (byte)51, freeFlag, 0u);
			s.Send(3, 0, (ushort)(75 + (byte)box), Role(s).FreeBoxTime[(byte)box - 1]);
		}
		else
		{
			Role(s).SellCounts[id] = (byte)Math.Min(255, SellCount(Role(s), id) + times);
		}
		s.Send(5, 90, (byte)1, (ushort)id, cost);
		if (box != EGashaponKind.None)
			Draw(s, (EUISell)id, box, ten ? TenDraws : (byte)1);
	}

	/// <summary>
	/// Draws count items among the box's GashaponItemData rows and sends 5/103: u8 sale id, u8 n,
	/// n x (u16 item, u16 count, u16 item before conversion, u16 its count); for one draw the bonus
	/// block (u8 2, the box's first two items as u16 item and u16 count, u32 price 0: no offer, u8
	/// discount); u8 box. A hero the role lacks joins it (8/1); one it has becomes shards.
	/// </summary>
	static void Draw(Session s, EUISell id, EGashaponKind box, byte count)
	{
		List<GashaponItemDataType> rows = new List<GashaponItemDataType>();
		foreach (GashaponItemDataType row in Tables.Read("GashaponItemData", DataReader.ReadGashaponItemDataTypeArray))
		{
			if (row.Kind == (byte)box)
				rows.Add(row);
		}
		Packet reply = new Packet();
		reply.Add((byte)id);
		reply.Add(rows.Count > 0 ? count : (byte)0);
		for (int i = 0; i < count && rows.Count > 0; i++)
		{
			ushort item = rows[s_Random.Next(rows.Count)].ItemID;
			ushort n = 1, before = 0, beforeCount = 0;
			ushort heroId = (ushort)(item - HeroItem);
			if (item > HeroItem && heroId <= 48 && Role(s).FindHero(heroId) == null)
			{
				AddHero(s, heroId);
			}
			else
			{
				if (item > HeroItem && heroId <= 48)
				{
					before = item;
					beforeCount = 1;
					item = (ushort)(HeroShard + heroId);
					n = (ushort)Consts.Hero_Upgrade_Require_Shards[Math.Max(0, (int)LowestRank(heroId) - 1)];
				}
				AddItem(s, item, n);
			}
			reply.Add(item);
			reply.Add(n);
			reply.Add(before);
			reply.Add(beforeCount);
		}
		if (count == 1)
		{
			reply.Add((byte)2);
			for (int i = 0; i < 2; i++)
			{
				reply.Add(rows.Count > i ? rows[i].ItemID : (ushort)0);
				reply.Add((ushort)1);
			}
			reply.Add(0u);
			reply.Add((byte)0);
		}
		reply.Add((byte)box);
		s.Send(5, 52);
		s.Send(5, 103, reply);
	}

	#endregion

	#region heroes and items

	static HeroData HeroRow(ushort heroId)
	{
		foreach (HeroData row in Tables.Read("HeroData", DataReader.ReadHeroDataArray))
		{
			if (row.ID == heroId)
				return row;
		}
		return null;
	}

	static EHeroRank LowestRank(ushort heroId)
	{
		HeroData row = HeroRow(heroId);
		return row != null ? row.LowestRank : EHeroRank.Normal;
	}

	/// <summary>
	/// A new hero at level 1 and its lowest rank, told with 8/1 (u8 1, u16 id, its equipment,
	/// u32 power).
	/// </summary>
	public static HeroState AddHero(Session s, ushort heroId)
	{
		HeroState hero = new HeroState();
		hero.Data.npcId = heroId;
		hero.Data.level = 1;
		hero.Data.star = (byte)LowestRank(heroId);
		hero.Data.trainningValue = new uint[8];
		hero.Data.skillLv = new ushort[] { 1, 1, 1, (ushort)(hero.Data.star < 3 ? 0 : 1), 1, 1, 0 };
		hero.Data.PillsUsed = new byte[15];
		hero.Bag.WarriorBagData = new WarriorBagData[6];
		Role(s).Heroes.Add(hero);
		s.Send(8, 1, (byte)1, heroId, hero.Bag, hero.Data.Fighting);
		return hero;
	}

	static int ItemCount(RoleState role, ushort item)
	{
		int n = 0;
		foreach (BagItem bagItem in role.Bag)
		{
			if (bagItem.Item.itemId == item)
				n += bagItem.Item.stackCount;
		}
		return n;
	}

	static void SendSlot(Session s, BagItem bagItem)
	{
		s.Send(5, 51, bagItem.BagNo, bagItem.Slot, bagItem.Item);
	}

	/// <summary>
	/// Adds n of an item to the first stack of it, else to the first free slot of bag 1 (5/50).
	/// </summary>
	public static void AddItem(Session s, ushort item, int n)
	{
		BagItem stack = Role(s).Bag.Find(b => b.Item.itemId == item);
		if (stack != null)
		{
			stack.Item.stackCount = (ushort)Math.Min(ushort.MaxValue, stack.Item.stackCount + n);
			SendSlot(s, stack);
			return;
		}
		byte slot = 0;
		while (Role(s).Bag.Exists(b => b.BagNo == 1 && b.Slot == slot))
			slot++;
		BagItem added = new BagItem();
		added.Slot = slot;
		added.Item = new ItemSaveData(item, (ushort)n);
		Role(s).Bag.Add(added);
		s.Send(5, 50, added.BagNo, added.Slot, added.Item);
	}

	/// <summary>
	/// Takes n of an item from the bag (5/51 for each stack it changes); false when there are fewer.
	/// </summary>
	public static bool TakeItem(Session s, ushort item, int n)
	{
		if (ItemCount(Role(s), item) < n)
			return false;
		foreach (BagItem bagItem in Role(s).Bag.FindAll(b => b.Item.itemId == item))
		{
			int taken = Math.Min(n, bagItem.Item.stackCount);
			bagItem.Item.stackCount -= (ushort)taken;
			n -= taken;
			if (bagItem.Item.stackCount == 0)
			{
				Role(s).Bag.Remove(bagItem);
				s.Send(5, 51, bagItem.BagNo, bagItem.Slot, new ItemSaveData());
			}
			else
			{
				SendSlot(s, bagItem);
			}
			if (n == 0)
				break;
		}
		return true;
	}

	/// <summary>
	/// 5/102: u16 item, u16 count, u16 hero. A gacha coupon (33036, 33037) draws once from its box;
	/// another item is used on the hero. Answer: u8 1, u8 0 rewards; u8 2 when the bag lacks it.
	/// </summary>
	internal static void UseItem(Session s, Packet p)
	{
		ushort item = p.Get<ushort>();
		ushort count = p.Get<ushort>();
		ushort heroId = p.Get<ushort>();
		int coupon = Array.IndexOf(UIGashapon.COUPON_ITEM_ID, (uint)item);
		HeroState hero = Role(s).FindHero(heroId);
		if (count == 0 || (coupon < 0 && hero == null) || !TakeItem(s, item, count))
		{
			s.Send(5, 102, (byte)2);
			return;
		}
		s.Send(5, 102, (byte)1, (byte)0);
		if (coupon >= 0)
		{
			EGashaponKind box = (EGashaponKind)(coupon + 1);
			Draw(s, box == EGashaponKind.VipBox ? EUISell.GashaponVip : EUISell.GashaponHero, box, 1);
			return;
		}
		if (hero.Data.PillsUsed == null)
			hero.Data.PillsUsed = new byte[15];
		int pill = item % hero.Data.PillsUsed.Length;
		hero.Data.PillsUsed[pill] = (byte)Math.Min(255, hero.Data.PillsUsed[pill] + count);
		s.Send(3, 0, (ushort)64, hero.Data);
	}

	/// <summary>
	/// 8/22: u16 hero. Star up for the shards and silver of the next star: u8 1, u16 hero, u8 star;
	/// else 2 (no such hero or the top star), 3 (too few shards), 4 (too little silver).
	/// </summary>
	[Request(8, 22)]
	static void StarUp(Session s, Packet p)
	{
		ushort heroId = p.Get<ushort>();
		HeroState hero = Role(s).FindHero(heroId);
		if (hero == null || hero.Data.star >= 6)
		{
			s.Send(8, 22, (byte)2);
			return;
		}
		int shards = Consts.Hero_Upgrade_Require_Shards[hero.Data.star];
		uint money = Formula((ushort)EHeroUpgradeType.Upgrade, hero.Data.star);
		if (ItemCount(Role(s), (ushort)(HeroShard + heroId)) < shards)
		{
			s.Send(8, 22, (byte)3);
			return;
		}
		if (Role(s).Data.money < money)
		{
			s.Send(8, 22, (byte)4);
			return;
		}
		Pay(s, ECurrency.Money, money);
		TakeItem(s, (ushort)(HeroShard + heroId), shards);
		hero.Data.star++;
		s.Send(3, 0, (ushort)64, hero.Data);
		s.Send(8, 22, (byte)1, heroId, hero.Data.star);
	}

	/// <summary>
	/// 8/23: u16 hero. Invites a hero for the shards of its lowest rank and its invite silver:
	/// 8/1, then u8 1, u16 hero; else 2 (no such hero or owned), 3 (too few shards), 4 (silver).
	/// </summary>
	[Request(8, 23)]
	static void Invite(Session s, Packet p)
	{
		ushort heroId = p.Get<ushort>();
		HeroData row = HeroRow(heroId);
		if (row == null || Role(s).FindHero(heroId) != null)
		{
			s.Send(8, 23, (byte)2);
			return;
		}
		int shards = Consts.Hero_Upgrade_Require_Shards[(byte)row.LowestRank - 1];
		uint money = Formula((ushort)EHeroUpgradeType.Invite, (byte)row.LowestRank);
		if (ItemCount(Role(s), (ushort)(HeroShard + heroId)) < shards)
		{
			s.Send(8, 23, (byte)3);
			return;
		}
		if (!Pay(s, ECurrency.Money, money))
		{
			s.Send(8, 23, (byte)4);
			return;
		}
		TakeItem(s, (ushort)(HeroShard + heroId), shards);
		AddHero(s, heroId);
		s.Send(8, 23, (byte)1, heroId);
	}

	/// <summary>
	/// 8/24: u16 hero, u16 n. Turns n universal tokens (33073) into the hero's shards: u8 1; 6 when
	/// there are too few tokens (the client opens the mall); 4 for none.
	/// </summary>
	[Request(8, 24)]
	static void UniversalToken(Session s, Packet p)
	{
		ushort heroId = p.Get<ushort>();
		ushort n = p.Get<ushort>();
		if (n == 0)
		{
			s.Send(8, 24, (byte)4);
			return;
		}
		if (HeroRow(heroId) == null)
		{
			s.Send(8, 24, (byte)3);
			return;
		}
		if (!TakeItem(s, UniversalShard, n))
		{
			s.Send(8, 24, (byte)6);
			return;
		}
		AddItem(s, (ushort)(HeroShard + heroId), n);
		s.Send(8, 24, (byte)1);
	}

	#endregion
}
