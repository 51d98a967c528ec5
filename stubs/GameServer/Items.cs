// Stand-in for the game server, area "items and equipment": the bag (selling junk 5/60, using an
// item or a lucky bag 5/102, merging 6/61), the equipment of the heroes (6/22, 6/23, 6/60, 6/62,
// 6/64, 6/65, 6/70) and the click-add-one and steel side screens (22/42-45, 22/31). The helpers
// that put items and money into a role (and tell its client) are public for the other areas.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class RoleState
{
	/// <summary>The click-add-one round: when it started and the best score.</summary>
	public DateTime ClickAddOneStart;
	public uint ClickAddOneBest;
	public bool SteelOpen;
}

public static class Items
{
	public const byte Done = 1;
	static readonly Random s_Random = new Random();

	public static Dictionary<ushort, ItemData> Table
	{
		get { return Tables.Read("ItemData.map", b => Tables.Rows<ItemData>("ItemData").ToDictionary(r => r.Id)); }
	}

	public static ItemData Find(ushort id)
	{
		ItemData data;
		Table.TryGetValue(id, out data);
		return data;
	}

	public static int Count(RoleState role, ushort id)
	{
		return role.Bag.Where(b => b.Item.itemId == id).Sum(b => (int)b.Item.stackCount);
	}

	static int StackLimit(ushort id)
	{
		return Math.Max(1, (int)Find(id).stackLimit);
	}

	/// <summary>The new slots that n more of the item would take.</summary>
	public static int SlotsNeeded(RoleState role, ushort id, int n)
	{
		int room = role.Bag.Where(b => b.Item.itemId == id).Sum(b => Math.Max(0, StackLimit(id) - b.Item.stackCount));
		return n <= room ? 0 : (n - room + StackLimit(id) - 1) / StackLimit(id);
	}

	/// <summary>Whether the bag has room for every item among the rewards.</summary>
	public static bool HasRoom(RoleState role, IEnumerable<RewardData> rewards)
	{
		int slots = 0;
		foreach (IGrouping<ushort, RewardData> item in rewards.Where(r => r.kind == EReward.Item).GroupBy(r => r.itemId))
			slots += SlotsNeeded(role, item.Key, item.Sum(r => (int)r.parameters[1]));
		return role.Bag.Count + slots <= role.BagLimit;
	}

	static void SendSlot(Session s, byte sub, BagItem slot)
	{
		s.Send(5, sub, slot.BagNo, slot.Slot, slot.Item);
	}

	/// <summary>Adds n of the item, filling its stacks first (5/51), then new slots (5/50).</summary>
	public static void AddItem(Session s, ushort id, int n)
	{
		RoleState role = s.Role;
		foreach (BagItem slot in role.Bag.Where(b => b.Item.itemId == id).ToList())
		{
			int add = Math.Min(n, StackLimit(id) - slot.Item.stackCount);
			if (add <= 0)
				continue;
			slot.Item.stackCount += (ushort)add;
			n -= add;
			SendSlot(s, 51, slot);
		}
		while (n > 0)
		{
			BagItem slot = new BagItem();
			while (role.Bag.Exists(b => b.BagNo == slot.BagNo && b.Slot == slot.Slot))
				slot.Slot++;
			slot.Item.itemId = id;
			slot.Item.stackCount = (ushort)Math.Min(n, StackLimit(id));
			n -= slot.Item.stackCount;
			role.Bag.Add(slot);
			SendSlot(s, 50, slot);
		}
	}

	/// <summary>Takes n of the item from its stacks (5/51; an emptied slot goes). False when short.</summary>
	public static bool RemoveItem(Session s, ushort id, int n)
	{
		if (Count(s.Role, id) < n)
			return false;
		foreach (BagItem slot in s.Role.Bag.Where(b => b.Item.itemId == id).ToList())
		{
			if (n == 0)
				break;
			int take = Math.Min(n, (int)slot.Item.stackCount);
			slot.Item.stackCount -= (ushort)take;
			n -= take;
			if (slot.Item.stackCount == 0)
				s.Role.Bag.Remove(slot);
			SendSlot(s, 51, slot);
		}
		return true;
	}

	public static void SendMoney(Session s)
	{
		s.Send(3, 0, (ushort)5, s.Role.Data.money);
	}

	public static void SendCash(Session s)
	{
		s.Send(3, 0, (ushort)7, s.Role.Data.DepositCash, s.Role.Data.HandselCash);
	}

	/// <summary>Takes cash, handsel first. False when short.</summary>
	public static bool PayCash(Session s, uint price)
	{
		RoleData data = s.Role.Data;
		if (data.DepositCash + data.HandselCash < price)
			return false;
		uint handsel = Math.Min(price, data.HandselCash);
		data.HandselCash -= handsel;
		data.DepositCash -= price - handsel;
		SendCash(s);
		Activities.CashSpent(s, price);
		return true;
	}

	public static bool PayMoney(Session s, uint price)
	{
		if (s.Role.Data.money < price)
			return false;
		s.Role.Data.money -= price;
		SendMoney(s);
		return true;
	}

	/// <summary>Pays in a row's ECurrency: money, nothing (Free) or cash (Cash, VCash).</summary>
	public static bool Pay(Session s, byte currency, uint price)
	{
		return currency == (byte)ECurrency.Free || (currency == (byte)ECurrency.Money ? PayMoney(s, price) : PayCash(s, price));
	}

	/// <summary>Puts one reward into the role and tells the client.</summary>
	public static void Give(Session s, RewardData reward)
	{
		RoleData data = s.Role.Data;
		uint n = reward.parameters[1];
		switch (reward.kind)
		{
			case EReward.Item:
				AddItem(s, reward.itemId, (int)n);
				break;
			case EReward.Money:
				data.money += n;
				SendMoney(s);
				break;
			case EReward.Cash:
				data.HandselCash += n;
				SendCash(s);
				break;
			case EReward.Exp:
				data.exp += n;
				s.Send(3, 0, (ushort)3, data.exp);
				break;
			case EReward.Physical:
				data.physical += (ushort)n;
				s.Send(3, 0, (ushort)12, data.physical);
				break;
		}
	}

	/// <summary>Gives the rewards and answers main/sub with u8 1, u8 n, RewardData x n; then 5/52 redraws.</summary>
	public static void Reward(Session s, byte main, byte sub, List<RewardData> rewards)
	{
		Packet reply = new Packet();
		reply.Add(Done);
		reply.Add((byte)rewards.Count);
		foreach (RewardData reward in rewards)
		{
			Give(s, reward);
			reply.Add((byte)reward.kind);
			reply.Add(reward.parameters[0]);
			reply.Add(reward.parameters[1]);
		}
		s.Send(5, 52);
		s.Send(main, sub, reply);
	}

	/// <summary>What a lucky bag gives when opened: all of it, or one row drawn.</summary>
	public static List<RewardData> Open(ushort bagId)
	{
		LuckyBagData bag = Tables.Rows<LuckyBagData>("LuckyBagData").FirstOrDefault(r => r.Id == bagId);
		List<RewardData> rewards = (bag.rewards ?? new RewardData[0]).Where(r => r.kind != EReward.None).ToList();
		if (bag.kind == ELuckyBag.DrawOne && rewards.Count > 0)
			rewards = new List<RewardData> { rewards[s_Random.Next(rewards.Count)] };
		return rewards;
	}

	/// <summary>5/60: sells the listed junk for its price (or experience).</summary>
	[Request(5, 60)]
	static void SellJunk(Session s, Packet p)
	{
		byte n = p.Get<byte>();
		for (int i = 0; i < n; i++)
		{
			byte bag = p.Get<byte>(), index = p.Get<byte>();
			BagItem slot = s.Role.Bag.Find(b => b.BagNo == bag && b.Slot == index);
			if (slot == null || Find(slot.Item.itemId).kind != EItem.SellMoney)
				continue;
			ItemEffectData effect = Find(slot.Item.itemId).effects[0];
			if (effect.kind == (ushort)EItemEffect.get_exp_to_character)
				s.Role.Data.exp += (uint)effect.value * slot.Item.stackCount;
			else
				s.Role.Data.money += Find(slot.Item.itemId).price * slot.Item.stackCount;
			s.Role.Bag.Remove(slot);
			slot.Item.stackCount = 0;
			SendSlot(s, 51, slot);
		}
		SendMoney(s);
		s.Send(3, 0, (ushort)3, s.Role.Data.exp);
		s.Send(5, 52);
		s.Send(5, 60, Done);
	}

	/// <summary>
	/// 5/102: uses n of an item; a lucky bag gives its rewards. Bag.SendUseBagItem sends u16 item,
	/// u16 n, u16 hero; the team's pill screen sends them as u32, i32, u32.
	/// </summary>
	[Request(5, 102)]
	static void Use(Session s, Packet p)
	{
		// A pill for a hero or a gacha coupon: the heroes' area.
		Packet copy = new Packet();
		copy.Add(p.GetData(), p.ReadIndex, p.Length);
		if (Find(copy.Get<ushort>()).kind != EItem.LuckyBag)
		{
			Heroes.UseItem(s, p);
			return;
		}
		bool wide = p.Length >= 12;
		ushort id = wide ? (ushort)p.Get<uint>() : p.Get<ushort>();
		int n = wide ? p.Get<int>() : p.Get<ushort>();
		ItemData data = Find(id);
		List<RewardData> rewards = new List<RewardData>();
		if (data.kind == EItem.LuckyBag)
		{
			for (int i = 0; i < n; i++)
				rewards.AddRange(Open(id));
		}
		if (n <= 0 || Count(s.Role, id) < n || data.kind != EItem.LuckyBag)
		{
			s.Send(5, 102, (byte)4);
			return;
		}
		if (!HasRoom(s.Role, rewards))
		{
			s.Send(5, 102, (byte)7);
			return;
		}
		RemoveItem(s, id, n);
		Reward(s, 5, 102, rewards);
	}

	/// <summary>6/61: merges n of the target from its materials (MergeData of the target's equipMergeID).</summary>
	[Request(6, 61)]
	static void Merge(Session s, Packet p)
	{
		ushort target = p.Get<ushort>();
		int n = p.Get<ushort>();
		MergeData merge = Tables.Rows<MergeData>("MergeData").FirstOrDefault(r => r.id == Find(target).equipMergeID);
		if (merge == null || n == 0 || merge.materialData.Any(m => m.materialID != 0 && Count(s.Role, m.materialID) < m.num * n)
			|| s.Role.Data.money < merge.compositeMoney * n)
		{
			s.Send(6, 61, (byte)3);
			return;
		}
		foreach (MaterialData material in merge.materialData.Where(m => m.materialID != 0))
			RemoveItem(s, material.materialID, material.num * n);
		PayMoney(s, merge.compositeMoney * (uint)n);
		Reward(s, 6, 61, new List<RewardData> { new RewardData(EReward.Item, target, (uint)n) });
	}
}
