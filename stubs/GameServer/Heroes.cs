// Stand-in for the game server, area "team, heroes and gacha": the team (8/10), hero growth (8/5,
// 8/21, 8/22, 8/23, 8/24), the gacha draws that the mall's interface sales (5/90) and coupons
// (5/102) make, items used on a hero (5/102), and each hero's power (3/0 type 64).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class RoleState
{
	/// <summary>
	/// When the free draw of each gacha box (VIP, hero, silver) comes back, as an OLE date.
	/// </summary>
	public double[] FreeBoxTime = new double[3];
	/// <summary>
	/// A training not yet kept or dropped: its hero, times and the eight values it would add.
	/// </summary>
	public ushort TrainingHero;
	public byte TrainingTimes;
	public uint[] Training;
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

	/// <summary>
	/// 15/50, the helpers a stage's UIF_TEAM offers, sent as the role enters the game: u8 n friends,
	/// each as FriendSaveData.AnalysePacket reads it and u8 the calls it gives in a battle
	/// (BattleManager.GetFriendHelpMaxTimes: 2, 3 from VIP 3); u8 m others, the guild's members.
	/// Only roles with a hero to lead (the screen shows its sect), 20 in all (F_TEAMData's rows).
	/// </summary>
	[LoginBlocks(-1)]
	static void Helpers(Session s)
	{
		List<RoleState> friends = new List<RoleState>(), others = new List<RoleState>();
		foreach (uint id in Role(s).FriendSlots)
		{
			RoleState friend = Server.Inst.State.FindRole(id);
			if (friend != null && TeamLeader(friend) != null && friends.Count < 20)
				friends.Add(friend);
		}
		GuildState guild = Server.Inst.State.Guilds.Find(g => g.Id != 0 && g.Id == Role(s).Data.m_GuildId);
		foreach (GuildMember member in guild != null ? guild.Members : new List<GuildMember>())
		{
			RoleState other = Server.Inst.State.FindRole(member.RoleId);
			if (other != null && other != Role(s) && !friends.Contains(other) && TeamLeader(other) != null && friends.Count + others.Count < 20)
				others.Add(other);
		}
		Packet list = new Packet();
		list.Add((byte)friends.Count);
		foreach (RoleState friend in friends)
		{
			AddHelper(list, friend);
			list.Add((byte)(Role(s).Data.vip >= 3 ? 3 : 2));
		}
		list.Add((byte)others.Count);
		foreach (RoleState other in others)
			AddHelper(list, other);
		s.Send(15, 50, list);
	}

	/// <summary>
	/// The captain (the stage team's first hero), else the first hero.
	/// </summary>
	static HeroState TeamLeader(RoleState role)
	{
		HeroState captain = role.Team.teamInfo != null && role.Team.teamInfo[0].HeroIDAy != null ? role.FindHero((ushort)role.Team.teamInfo[0].HeroIDAy[0]) : null;
		return captain ?? (role.Heroes.Count > 0 ? role.Heroes[0] : null);
	}

	static void AddHelper(Packet p, RoleState role)
	{
		HeroState leader = TeamLeader(role);
		DateTime off = Server.Inst.Online(role.Id) != null ? default(DateTime) : role.LastOnline;
		p.Add(role.Id);
		p.Add(role.Name ?? string.Empty);
		p.Add(role.Data.iconID);
		p.Add(role.Data.frameID);
		p.Add(role.Data.level);
		p.Add(leader.Data.level);
		p.Add((byte)leader.Data.npcId);
		p.Add(leader.Data.star);
		p.Add(off == default(DateTime) ? new byte[3] : new byte[] { (byte)(off.Year - 2000), (byte)off.Month, (byte)off.Day });
	}

	#endregion

	#region interface sales and gacha

	/// <summary>
	/// The free draws that are due again are flagged before the role's flags go out; the others'
	/// times go out as 3/0 types 76-78 for the boxes' countdowns.
	/// </summary>
	[LoginBlocks(-1)]
	static void FreeDraws(Session s)
	{
		for (int i = 0; i < Consts.FREEBOX_FLAGS.Length; i++)
		{
			if (DateTime.Now.ToOADate() >= Role(s).FreeBoxTime[i])
				Role(s).Flags[(ushort)Consts.FREEBOX_FLAGS[i]] = 1;
			else
				s.Send(3, 0, (ushort)(76 + i), Role(s).FreeBoxTime[i]);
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
		Equipment.Outfit(hero);
		hero.Data.Fighting = Power(Role(s), hero);
		s.Send(8, 1, (byte)1, heroId, hero.Bag, hero.Data.Fighting);
		// The heroes whose relations name it.
		UpdatePower(s, null);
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
		UpdatePower(s, hero);
	}

	/// <summary>
	/// Raises skill index (0 the special skill, 1-6 SkillIDs) of the hero a level for what the
	/// client asks: its formula's silver (none to learn a skill at level 0) and its CostItemID, the
	/// secret book's formula 285 to learn skill 6. 0 done; 1 too little silver; 2 too few items.
	/// </summary>
	static byte RaiseSkill(Session s, HeroState hero, HeroData row, int index)
	{
		ushort skillId = index == 0 ? row.SpecialSkillID : row.SkillIDs[index - 1];
		SkillData skill = Array.Find(Tables.Read("SkillData", DataReader.ReadSkillDataArray), r => r.Id == skillId);
		SkillUpgradeCondition cond = skill != null ? skill.UpgradeCond : null;
		ushort level = hero.Data.skillLv[index];
		uint money = cond != null && level != 0 ? Formula(cond.CostMoneyFormula, level) : 0;
		int items = cond == null || cond.CostItemID == 0 ? 0 : (int)Formula(index == 6 && level == 0 ? (ushort)285 : cond.CostItemNumFormula, index == 6 && level == 0 ? 1 : level);
		if (Role(s).Data.money < money)
			return 1;
		if (Items.Count(Role(s), cond != null ? cond.CostItemID : (ushort)0) < items)
			return 2;
		Items.PayMoney(s, money);
		if (items > 0)
			Items.RemoveItem(s, cond.CostItemID, items);
		hero.Data.skillLv[index]++;
		return 0;
	}

	/// <summary>
	/// 8/5: u16 hero, u8 skill (1-7: the special skill, then SkillIDs). Raises it a level (3/0 type
	/// 64 first, the screen reads the hero): u8 1; 250 when it would pass the hero's level, 243 when
	/// the silver is short, 246 the books, 254 for another hero or skill.
	/// </summary>
	[Request(8, 5)]
	static void SkillUp(Session s, Packet p)
	{
		HeroState hero = Role(s).FindHero(p.Get<ushort>());
		byte index = p.Get<byte>();
		HeroData row = hero != null ? HeroRow(hero.Data.npcId) : null;
		if (row == null || index < 1 || index > 7 || hero.Data.skillLv == null)
		{
			s.Send(8, 5, (byte)254);
			return;
		}
		if (hero.Data.skillLv[index - 1] >= hero.Data.level)
		{
			s.Send(8, 5, (byte)250);
			return;
		}
		byte result = RaiseSkill(s, hero, row, index - 1);
		if (result == 0)
			UpdatePower(s, hero);
		s.Send(8, 5, result == 0 ? (byte)1 : result == 1 ? (byte)243 : (byte)246);
	}

	/// <summary>
	/// 8/9: u16 hero. Raises every learnt skill, a level a round, up to the hero's level while the
	/// silver and books last; skills 0-5 and the secret-book skill 6 (learnt here too) apart: u8
	/// result of 0-5, u8 of 6, each 1 all at the hero's level (the client says so, text 2195), 2
	/// some raised before the silver or books ran out, 248 none for the silver, 249 none for the
	/// books, 250 none to raise; 253 for another hero.
	/// </summary>
	[Request(8, 9)]
	static void SkillsUp(Session s, Packet p)
	{
		HeroState hero = Role(s).FindHero(p.Get<ushort>());
		HeroData row = hero != null ? HeroRow(hero.Data.npcId) : null;
		if (row == null || hero.Data.skillLv == null)
		{
			s.Send(8, 9, (byte)253, (byte)253);
			return;
		}
		byte skills = RaiseSkills(s, hero, row, 0, 6), book = RaiseSkills(s, hero, row, 6, 7);
		UpdatePower(s, hero);
		s.Send(8, 9, skills, book);
	}

	static byte RaiseSkills(Session s, HeroState hero, HeroData row, int from, int to)
	{
		int raised = 0;
		byte failed = 0;
		for (int before = -1; before != raised; )
		{
			before = raised;
			for (int i = from; i < to; i++)
			{
				if ((hero.Data.skillLv[i] == 0 && i != 6) || hero.Data.skillLv[i] >= hero.Data.level)
					continue;
				byte result = RaiseSkill(s, hero, row, i);
				if (result == 0)
					raised++;
				else
					failed = result == 1 ? (byte)248 : (byte)249;
			}
		}
		return failed == 0 ? (raised > 0 ? (byte)1 : (byte)250) : raised > 0 ? (byte)2 : failed;
	}

	/// <summary>
	/// 8/21, training. u8 1, u8 pay (1 silver, 2 gold), u16 hero, u8 times: pays formula 237 or 238
	/// a time and rolls eight values (0 to 3 a time) kept aside: u8 1, u8 1, u32 x8, u8 8, u8 x8
	/// (1 where a value rose); u8 1, then 2 or 3 when the silver or gold is short, 5 for another
	/// hero. u8 2, u8 1 keeps them (the hero's values and times grow), u8 2, u8 2 drops them: u8 2,
	/// u8 1, u16 hero, its WarriorSaveData.
	/// </summary>
	[Request(8, 21)]
	static void Train(Session s, Packet p)
	{
		byte function = p.Get<byte>();
		if (function == 1)
		{
			byte pay = p.Get<byte>();
			HeroState hero = Role(s).FindHero(p.Get<ushort>());
			byte times = p.Get<byte>();
			if (hero == null || times == 0)
			{
				s.Send(8, 21, (byte)1, (byte)5);
				return;
			}
			uint cost = 0;
			for (int i = 1; i <= times; i++)
				cost += Formula((ushort)(pay == 1 ? 237 : 238), hero.Data.trainningTimes + i);
			if (!Items.Pay(s, (byte)(pay == 1 ? ECurrency.Money : ECurrency.Cash), cost))
			{
				s.Send(8, 21, (byte)1, pay == 1 ? (byte)2 : (byte)3);
				return;
			}
			Packet reply = new Packet();
			reply.Add((byte)1);
			reply.Add((byte)1);
			Role(s).Training = new uint[8];
			Role(s).TrainingHero = hero.Data.npcId;
			Role(s).TrainingTimes = times;
			byte[] rose = new byte[8];
			for (int i = 0; i < 8; i++)
			{
				Role(s).Training[i] = (uint)s_Random.Next(times * 3 + 1);
				rose[i] = Role(s).Training[i] > 0 ? (byte)1 : (byte)0;
				reply.Add(Role(s).Training[i]);
			}
			reply.Add((byte)8);
			reply.Add(rose);
			s.Send(8, 21, reply);
			return;
		}
		byte keep = p.Get<byte>();
		HeroState trained = Role(s).FindHero(Role(s).TrainingHero);
		if (trained == null)
		{
			s.Send(8, 21, function, (byte)0);
			return;
		}
		if (keep == 1 && Role(s).Training != null)
		{
			if (trained.Data.trainningValue == null)
				trained.Data.trainningValue = new uint[8];
			for (int i = 0; i < 8; i++)
				trained.Data.trainningValue[i] += Role(s).Training[i];
			trained.Data.trainningTimes += Role(s).TrainingTimes;
		}
		Role(s).Training = null;
		trained.Data.Fighting = Power(Role(s), trained);
		s.Send(8, 21, (byte)2, (byte)1, trained.Data.npcId, trained.Data);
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
		UpdatePower(s, hero);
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

	#region power

	/// <summary>
	/// Every hero's power is worked out before the heroes go out (block 22).
	/// </summary>
	[LoginBlocks(-5)]
	static void Powers(Session s)
	{
		foreach (HeroState hero in Role(s).Heroes)
			hero.Data.Fighting = Power(Role(s), hero);
	}

	/// <summary>
	/// Works out the power of every hero of the role (a relation counts its heroes' stars) and sends
	/// the hero, and each other hero whose power changed, as 3/0 type 64 (its WarriorSaveData; the
	/// client shows a rise in the lobby). hero null: only the heroes whose power changed.
	/// </summary>
	public static void UpdatePower(Session s, HeroState hero)
	{
		foreach (HeroState other in Role(s).Heroes)
		{
			uint before = other.Data.Fighting;
			other.Data.Fighting = Power(Role(s), other);
			if (other == hero || other.Data.Fighting != before)
				s.Send(3, 0, (ushort)64, other.Data);
		}
	}

	/// <summary>
	/// A hero's power, from its attributes as the client's battle works them out (BattleAttribute:
	/// level, star, training, skills, pills, equipment, relations, the guild's buildings; no
	/// captain, no stage).
	/// </summary>
	static uint Power(RoleState role, HeroState hero)
	{
		Pvp.LoadGameTables();
		HeroData row;
		if (!Data.Inst.m_HeroData.TryGetValue((byte)hero.Data.npcId, out row))
			return 0;
		// The hero's relations as FightFormula.GetRelationEffective takes them from the client's
		// heroes: each whose heroes the role all has, their stars summed.
		byte[] relations = new byte[3];
		for (int i = 0; i < row.Relations.Length && i < relations.Length; i++)
		{
			HeroState[] heroes = row.Relations[i].HeroIDs.Where(id => id != 0).Select(id => role.FindHero(id)).ToArray();
			if (heroes.All(h => h != null))
				relations[i] = (byte)heroes.Sum(h => h.Data.star);
		}
		GuildState guild = SocialArea.Guild(role.Data.m_GuildId);
		// The game's Society, which reads the buildings' rows, starts from the server's time (the
		// client's from 1/1).
		if (guild != null && Singleton<Role>.Inst.serverDateTime == DateTime.MinValue)
			Singleton<Role>.Inst.serverDateTime = DateTime.Now;
		List<ServerBuildData> builds = guild == null ? new List<ServerBuildData>()
			: guild.Builds.Select(b => new ServerBuildData { m_KindNum = b.Kind, m_Level = b.Level }).ToList();
		// The hero as the client reads it (an array not kept goes out as zeros).
		Packet wire = new Packet();
		wire.Add(hero.Data);
		wire.Add(hero.Bag);
		WarriorSaveData data = wire.Get<WarriorSaveData>();
		WarriorSaveBagData bag = wire.Get<WarriorSaveBagData>();
		BattleAttribute attr = new BattleAttribute();
		attr.CalcBattleAttribute(ref data, ref bag, relations, null, new StageData(), builds);
		// The attributes as the details page shows them (FightFormula.GetAdvAttribute: without the
		// starting hit rate, 90%, and critical multiple, 100%) summed, the health a tenth.
		long power = attr.AdvAttrs[(int)EAdvAttribute.Health] / 10 - 9000 - 10000;
		for (int i = (int)EAdvAttribute.Health + 1; i < attr.AdvAttrs.Length; i++)
			power += attr.AdvAttrs[i];
		return (uint)Math.Max(0, power);
	}

	#endregion
}
