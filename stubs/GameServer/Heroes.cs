// Stand-in for the game server, area "team, heroes and gacha": the team (8/10), hero growth (8/22,
// 8/23, 8/24), the gacha draws that the mall's interface sales (5/90) and coupons (5/102) make,
// and items used on a hero (5/102).
using System;
using System.Collections.Generic;

public partial class RoleState
{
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
	/// The gacha box of an interface sale (ids 31-39, three a box), or None.
	/// </summary>
	internal static EGashaponKind GashaponKind(EUISell id)
	{
		if (id < EUISell.GashaponVip || id > EUISell.GashaponTaelAdjunct)
			return EGashaponKind.None;
		return (EGashaponKind)((id - EUISell.GashaponVip) / 3 + 1);
	}

	/// <summary>
	/// A single draw of a box whose free flag is set costs nothing.
	/// </summary>
	static bool IsFreeDraw(RoleState role, EUISell id)
	{
		uint flag;
		EGashaponKind box = GashaponKind(id);
		return box != EGashaponKind.None && id == GashaponVip(box) && role.Flags.TryGetValue((ushort)Consts.FREEBOX_FLAGS[(byte)box - 1], out flag) && flag != 0;
	}

	static EUISell GashaponVip(EGashaponKind box)
	{
		return (EUISell)((byte)EUISell.GashaponVip + ((byte)box - 1) * 3);
	}

	/// <summary>
	/// 5/90 of a gacha sale, handed on by the mall: u8 id, u8 currency, u32 price, u8 times. Answer:
	/// u8 result (1, then u16 id, u32 price; 2 cash or 3 silver too low; 4 no such sale; 7 bag
	/// full; 9 another price), then the draws (5/103). A free single draw clears its box's flag
	/// until tomorrow (2/3 sub 51, 3/0 types 76-78).
	/// </summary>
	internal static void UIConsume(Session s, Packet p)
	{
		EUISell id = (EUISell)p.Get<byte>();
		p.Get<byte>();
		uint price = p.Get<uint>();
		p.Get<byte>();
		UISellData? found = Array.Find(Tables.Rows<UISellData>("UISellData"), r => r.Id == (ushort)id && r.available);
		EGashaponKind box = GashaponKind(id);
		bool ten = id == EUISell.GashaponVip10 || id == EUISell.GashaponHero10 || id == EUISell.GashaponTael10;
		if (found == null || found.Value.Id == 0 || (id != GashaponVip(box) && !ten))
		{
			s.Send(5, 90, (byte)4, (ushort)id);
			return;
		}
		UISellData row = found.Value;
		bool free = IsFreeDraw(Role(s), id);
		byte result = price != (free ? 0 : (uint)row.price) ? (byte)9
			: Role(s).Bag.Count + (ten ? TenDraws : 1) > Role(s).BagLimit ? (byte)7
			: free || Items.Pay(s, (byte)row.currency, price) ? (byte)1
			: row.currency == ECurrency.Money ? (byte)3 : (byte)2;
		if (result != 1)
		{
			s.Send(5, 90, result, (ushort)id);
			return;
		}
		if (free)
		{
			ushort flag = (ushort)Consts.FREEBOX_FLAGS[(byte)box - 1];
			Role(s).Flags[flag] = 0;
			Role(s).FreeBoxTime[(byte)box - 1] = DateTime.Now.AddDays(1).ToOADate();
			s.Send(2, 3, (byte)51, flag, 0u);
			s.Send(3, 0, (ushort)(75 + (byte)box), Role(s).FreeBoxTime[(byte)box - 1]);
		}
		s.Send(5, 90, (byte)1, (ushort)id, price);
		Draw(s, id, box, ten ? TenDraws : (byte)1);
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
				Items.AddItem(s, item, n);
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

	/// <summary>
	/// 5/102 of an item other than a lucky bag, handed on by the bag: u16 item, u16 count, u16 hero.
	/// A gacha coupon (33036, 33037) draws once from its box; a hero tonic (WarriorTonic, effect
	/// 1's value in exp) goes to the hero, told by 3/0 type 64. Answer: u8 1, u8 0 rewards; u8 2
	/// when the bag lacks the items or the hero is not the role's; u8 4 for another item.
	/// </summary>
	internal static void UseItem(Session s, Packet p)
	{
		ushort item = p.Get<ushort>();
		ushort count = p.Get<ushort>();
		HeroState hero = Role(s).FindHero(p.Get<ushort>());
		int coupon = Array.IndexOf(UIGashapon.COUPON_ITEM_ID, (uint)item);
		ItemData data = Array.Find(Tables.Rows<ItemData>("ItemData"), r => r.Id == item);
		if ((coupon < 0 || item == 0) && data.kind != EItem.WarriorTonic)
		{
			s.Send(5, 102, (byte)4);
			return;
		}
		if (count == 0 || (coupon < 0 && hero == null) || !Items.RemoveItem(s, item, count))
		{
			s.Send(5, 102, (byte)2);
			return;
		}
		s.Send(5, 102, (byte)1, (byte)0);
		if (coupon >= 0)
		{
			EGashaponKind box = (EGashaponKind)(coupon + 1);
			Draw(s, GashaponVip(box), box, 1);
			return;
		}
		hero.Data.exp += (uint)(data.effects != null ? data.effects[1].value : 0) * count;
		LVData next;
		while ((next = Array.Find(Tables.Rows<LVData>("LVData"), r => r.m_Level == hero.Data.level + 1)) != null
			&& hero.Data.exp >= next.m_KnightExp && hero.Data.level < Role(s).Data.level)
		{
			hero.Data.exp -= next.m_KnightExp;
			hero.Data.level++;
		}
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
		if (Items.Count(Role(s), (ushort)(HeroShard + heroId)) < shards)
		{
			s.Send(8, 22, (byte)3);
			return;
		}
		if (Role(s).Data.money < money)
		{
			s.Send(8, 22, (byte)4);
			return;
		}
		Items.PayMoney(s, money);
		Items.RemoveItem(s, (ushort)(HeroShard + heroId), shards);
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
		if (Items.Count(Role(s), (ushort)(HeroShard + heroId)) < shards)
		{
			s.Send(8, 23, (byte)3);
			return;
		}
		if (!Items.PayMoney(s, money))
		{
			s.Send(8, 23, (byte)4);
			return;
		}
		Items.RemoveItem(s, (ushort)(HeroShard + heroId), shards);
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
		if (!Items.RemoveItem(s, UniversalShard, n))
		{
			s.Send(8, 24, (byte)6);
			return;
		}
		Items.AddItem(s, (ushort)(HeroShard + heroId), n);
		s.Send(8, 24, (byte)1);
	}

	#endregion
}
