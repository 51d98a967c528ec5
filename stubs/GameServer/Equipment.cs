// Stand-in for the game server, area "equipment": the six pieces each hero wears (its HeroEquipData
// row, given when a role enters the game), strengthening (6/62), forging all (6/64), upgrading a
// piece (6/60), gems in and up (6/22, 6/23), enchanting (6/70), refining through the mall's
// consumptions 27 and 43 (answered by 6/63) and dropping a refine (6/65).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class RoleState
{
	/// <summary>The last refine, until another or its drop: its number, hero, slot and the growth before it.</summary>
	public ushort RefineScratch;
	public ushort RefineHero;
	public byte RefineSlot;
	public ushort[] RefineBefore;
}

public static class Equipment
{
	const byte Done = 1;
	const int Slots = 6;
	/// <summary>The strengthening stone and the refining stone.</summary>
	const ushort StrengthenStone = 33016, RefineStone = 33015;
	/// <summary>A slot that 6/62 left alone.</summary>
	const int Untouched = 9999;
	static readonly Random s_Random = new Random();

	static int Formula(ushort id, int param)
	{
		if (Data.Inst.formulaData == null)
			Data.Inst.formulaData = Tables.Rows<FormulaData>("FormulaData").ToDictionary(f => f.Id);
		return Function.GetFormulaResult(id, param);
	}

	static MergeData Merge(ushort id)
	{
		return Tables.Rows<MergeData>("MergeData").FirstOrDefault(r => r.id == id);
	}

	/// <summary>A piece as the client reads it: its arrays at their lengths, the growth at the refine rows' basis.</summary>
	static WarriorBagData Piece(ushort itemId)
	{
		WarriorBagData piece = new WarriorBagData { Id = itemId, EffectIdx = new ushort[5], GemID = new ushort[3], Yubi = new byte[14] };
		ItemData item = Items.Find(itemId);
		for (int i = 0; item.effects != null && i < item.effects.Length && i < piece.EffectIdx.Length; i++)
		{
			PurifyData purify = Tables.Read("PurifyData", DataReader.ReadPurifyDataArray).FirstOrDefault(r => r.Id == item.effects[i].refinedID);
			if (purify.WashPracticeValue != null)
				piece.EffectIdx[i] = purify.BasisValue;
		}
		return piece;
	}

	/// <summary>
	/// Heroes that wear nothing get their pieces before the heroes go out (block 22).
	/// </summary>
	[LoginBlocks(-10)]
	static void OutfitHeroes(Session s)
	{
		foreach (HeroState hero in s.Role.Heroes)
			Outfit(hero);
	}

	/// <summary>A hero that wears nothing gets its HeroEquipData row's first six items.</summary>
	public static void Outfit(HeroState hero)
	{
		if (hero.Bag.WarriorBagData != null && hero.Bag.WarriorBagData.Any(p => p.Id != 0))
			return;
		HeroEquipData row = Tables.Read("HeroEquipData", DataReader.ReadHeroEquipDataArray).FirstOrDefault(r => r.heroID == hero.Data.npcId);
		if (row.useItemID == null)
			return;
		hero.Bag.WarriorBagData = new WarriorBagData[Slots];
		for (int i = 0; i < Slots; i++)
			hero.Bag.WarriorBagData[i] = row.useItemID[i] != 0 ? Piece(row.useItemID[i]) : new WarriorBagData();
	}

	/// <summary>The slot (0-based) of the hero's piece of that item kind, or -1.</summary>
	static int SlotOfKind(HeroState hero, byte kind)
	{
		for (int i = 0; hero != null && i < Slots; i++)
			if (hero.Bag.WarriorBagData[i].Id != 0 && (byte)Items.Find((ushort)hero.Bag.WarriorBagData[i].Id).kind == kind)
				return i;
		return -1;
	}

	/// <summary>Whether the next piece's MergeData materials (past the base) and price are there; takes them when take.</summary>
	static bool PayMerge(Session s, MergeData merge, bool take)
	{
		if (merge == null || s.Role.Data.money < merge.compositeMoney
			|| merge.materialData.Skip(1).Any(m => m.materialID != 0 && Items.Count(s.Role, m.materialID) < m.num))
			return false;
		if (take)
		{
			foreach (MaterialData m in merge.materialData.Skip(1).Where(m => m.materialID != 0))
				Items.RemoveItem(s, m.materialID, m.num);
			Items.PayMoney(s, merge.compositeMoney);
		}
		return true;
	}

	#region strengthen, forge, upgrade

	/// <summary>
	/// 6/62: u8 hero, u8 type (1 one level, 2 the slot up to the hero's level, 3 every slot one
	/// level), u8 slot. Each level costs silver and stones (formulas 235/236, or 283/284 for kinds
	/// from 20). Answer: u8 1, u8 hero, six (i32 level, i32 crits; 9999 untouched); u8 2 at the
	/// hero's level, 3 short of silver, 4 short of stones.
	/// </summary>
	[Request(6, 62)]
	static void Strengthen(Session s, Packet p)
	{
		byte heroId = p.Get<byte>(), type = p.Get<byte>(), slot = p.Get<byte>();
		HeroState hero = s.Role.FindHero(heroId);
		if (hero == null || type < 1 || type > 3 || type != 3 && (slot < 1 || slot > Slots))
		{
			s.Send(6, 62, (byte)0);
			return;
		}
		int[] levels = Enumerable.Repeat(Untouched, Slots).ToArray();
		uint money = s.Role.Data.money;
		int stones = Items.Count(s.Role, StrengthenStone);
		byte refused = 2;
		for (int i = type == 3 ? 0 : slot - 1; i < (type == 3 ? Slots : slot); i++)
		{
			WarriorBagData piece = hero.Bag.WarriorBagData[i];
			if (piece.Id == 0)
				continue;
			bool low = (byte)Items.Find((ushort)piece.Id).kind < 20;
			int level = piece.IntensifyVal1;
			while (level < hero.Data.level && (type == 2 || level == piece.IntensifyVal1))
			{
				int price = Formula((ushort)(low ? 235 : 283), level + 1), need = Formula((ushort)(low ? 236 : 284), level + 1);
				if (money < price || stones < need)
				{
					refused = money < price ? (byte)3 : (byte)4;
					break;
				}
				money -= (uint)price;
				stones -= need;
				level++;
			}
			if (level != piece.IntensifyVal1)
				levels[i] = level;
		}
		if (levels.All(l => l == Untouched))
		{
			s.Send(6, 62, refused);
			return;
		}
		Items.PayMoney(s, s.Role.Data.money - money);
		Items.RemoveItem(s, StrengthenStone, Items.Count(s.Role, StrengthenStone) - stones);
		Packet reply = new Packet();
		reply.Add(Done);
		reply.Add(heroId);
		for (int i = 0; i < Slots; i++)
		{
			if (levels[i] != Untouched)
				hero.Bag.WarriorBagData[i].IntensifyVal1 = (ushort)levels[i];
			reply.Add(levels[i]);
			reply.Add(0);
		}
		Heroes.UpdatePower(s, hero);
		s.Send(6, 62, reply);
	}

	/// <summary>The piece's next level when its materials and price are there (and, from gold, the hero's star), else 0.</summary>
	static ushort NextPiece(Session s, HeroState hero, WarriorBagData piece)
	{
		ItemData item = Items.Find((ushort)piece.Id);
		if (piece.Id == 0 || item.equipNextLevelItem == 0 || (byte)item.color >= 5 && hero.Data.star < (byte)item.color + 1)
			return 0;
		return PayMerge(s, Merge(Items.Find(item.equipNextLevelItem).equipMergeID), false) ? item.equipNextLevelItem : (ushort)0;
	}

	/// <summary>
	/// 6/64: u8 hero: every piece whose next level can be paid for becomes it. Answer: u8 1, u8
	/// hero, u8 n, n x (u8 slot, WarriorBagData); u8 2 when none could.
	/// </summary>
	[Request(6, 64)]
	static void ForgeAll(Session s, Packet p)
	{
		byte heroId = p.Get<byte>();
		HeroState hero = s.Role.FindHero(heroId);
		List<byte> forged = new List<byte>();
		for (int i = 0; hero != null && i < Slots; i++)
		{
			ushort next = NextPiece(s, hero, hero.Bag.WarriorBagData[i]);
			if (next == 0)
				continue;
			PayMerge(s, Merge(Items.Find(next).equipMergeID), true);
			hero.Bag.WarriorBagData[i].Id = next;
			forged.Add((byte)(i + 1));
		}
		if (forged.Count == 0)
		{
			s.Send(6, 64, (byte)2);
			return;
		}
		Heroes.UpdatePower(s, hero);
		Packet reply = new Packet();
		reply.Add(Done);
		reply.Add(heroId);
		reply.Add((byte)forged.Count);
		foreach (byte slot in forged)
		{
			reply.Add(slot);
			reply.Add(hero.Bag.WarriorBagData[slot - 1]);
		}
		s.Send(6, 64, reply);
	}

	/// <summary>
	/// 6/60: u16 hero, u8 kind of the next piece: the hero's piece of that kind becomes its next
	/// level for the next level's MergeData. The piece goes out first (5/67: u8 1, u16 hero, u8
	/// slot, WarriorBagData), then u8 1; u8 2 for no such piece, 3 when the materials or silver
	/// are short.
	/// </summary>
	[Request(6, 60)]
	static void Upgrade(Session s, Packet p)
	{
		ushort heroId = p.Get<ushort>();
		HeroState hero = s.Role.FindHero(heroId);
		int slot = SlotOfKind(hero, p.Get<byte>());
		if (slot < 0 || Items.Find((ushort)hero.Bag.WarriorBagData[slot].Id).equipNextLevelItem == 0)
		{
			s.Send(6, 60, (byte)2);
			return;
		}
		ushort next = NextPiece(s, hero, hero.Bag.WarriorBagData[slot]);
		if (next == 0)
		{
			s.Send(6, 60, (byte)3);
			return;
		}
		PayMerge(s, Merge(Items.Find(next).equipMergeID), true);
		hero.Bag.WarriorBagData[slot].Id = next;
		Heroes.UpdatePower(s, hero);
		s.Send(5, 67, Done, heroId, (byte)(slot + 1), hero.Bag.WarriorBagData[slot]);
		s.Send(6, 60, Done);
	}

	#endregion

	#region gems

	/// <summary>Gem holes by the piece's colour: none below blue, one at blue, two from purple.</summary>
	static int Holes(WarriorBagData piece)
	{
		byte color = (byte)Items.Find((ushort)piece.Id).color;
		return color < (byte)EItemColor.Blue ? 0 : color == (byte)EItemColor.Blue ? 1 : 2;
	}

	/// <summary>
	/// 6/22: u16 hero, u8 slot, u16 gem, u8 hole (1-based): the gem leaves the bag for the hole; a
	/// gem already there goes back to the bag. Answer: u8 1, u16 hero, u8 slot, WarriorBagData;
	/// 2 no such hero, 4 no such slot, 5 no such gem in the bag, 6 not a gem, 8 no such hole.
	/// </summary>
	[Request(6, 22)]
	static void GemIn(Session s, Packet p)
	{
		ushort heroId = p.Get<ushort>();
		byte slot = p.Get<byte>();
		ushort gem = p.Get<ushort>();
		byte hole = p.Get<byte>();
		HeroState hero = s.Role.FindHero(heroId);
		byte result = hero == null ? (byte)2
			: slot < 1 || slot > Slots || hero.Bag.WarriorBagData[slot - 1].Id == 0 ? (byte)4
			: Items.Count(s.Role, gem) == 0 ? (byte)5
			: Items.Find(gem).kind != EItem.Gem ? (byte)6
			: hole < 1 || hole > Holes(hero.Bag.WarriorBagData[slot - 1]) ? (byte)8 : Done;
		if (result != Done)
		{
			s.Send(6, 22, result);
			return;
		}
		WarriorBagData piece = hero.Bag.WarriorBagData[slot - 1];
		Items.RemoveItem(s, gem, 1);
		if (piece.GemID[hole - 1] != 0)
			Items.AddItem(s, piece.GemID[hole - 1], 1);
		piece.GemID[hole - 1] = gem;
		Heroes.UpdatePower(s, hero);
		s.Send(5, 52);
		s.Send(6, 22, Done, heroId, slot, piece);
	}

	/// <summary>
	/// 6/23: u16 hero, u8 slot, u8 hole: the gem in the hole becomes its next level for the next
	/// level's MergeData (the gem in the hole counts as one of its gems, the others come from the
	/// bag) and price. Answer: u8 1, u16 hero, u8 slot, u8 hole, u16 gem; 5 an empty hole, 7 the
	/// top level, 8 short of silver, 9 short of gems.
	/// </summary>
	[Request(6, 23)]
	static void GemUp(Session s, Packet p)
	{
		ushort heroId = p.Get<ushort>();
		byte slot = p.Get<byte>(), hole = p.Get<byte>();
		HeroState hero = s.Role.FindHero(heroId);
		if (hero == null || slot < 1 || slot > Slots || hole < 1 || hole > 3)
		{
			s.Send(6, 23, (byte)2);
			return;
		}
		WarriorBagData piece = hero.Bag.WarriorBagData[slot - 1];
		ushort gem = piece.GemID[hole - 1];
		ushort next = gem == 0 ? (ushort)0 : Items.Find(gem).equipNextLevelItem;
		MergeData merge = next == 0 ? null : Merge(Items.Find(next).equipMergeID);
		int need = merge == null ? 0 : merge.materialData[1].num - 1;
		byte result = gem == 0 ? (byte)5 : merge == null ? (byte)7
			: s.Role.Data.money < merge.compositeMoney ? (byte)8
			: Items.Count(s.Role, gem) < need ? (byte)9 : Done;
		if (result != Done)
		{
			s.Send(6, 23, result);
			return;
		}
		Items.RemoveItem(s, gem, need);
		Items.PayMoney(s, merge.compositeMoney);
		piece.GemID[hole - 1] = next;
		Heroes.UpdatePower(s, hero);
		s.Send(5, 52);
		s.Send(6, 23, Done, heroId, slot, hole, next);
	}

	#endregion

	#region enchanting

	/// <summary>
	/// 6/70: u8 pay (1 silver and the listed pieces, 2 gold), u8 hero, u8 slot, u16 n, n x (u16
	/// item, u16 n). The pieces give formula 300's exp by colour, paid with formula 298 of it; gold
	/// buys the next level (formula 299 of its exp / 180). Levels follow EnchantingData up to the
	/// colour's top. Answer: u8 1, u8 hero, u8 slot, WarriorBagData; 5 at the top, 6 below blue,
	/// 10 short of pieces, 11 short of silver, 16 short of gold.
	/// </summary>
	[Request(6, 70)]
	static void Enchant(Session s, Packet p)
	{
		byte pay = p.Get<byte>(), heroId = p.Get<byte>(), slot = p.Get<byte>();
		Dictionary<ushort, int> pieces = new Dictionary<ushort, int>();
		for (int i = p.Get<ushort>(); i > 0; i--)
		{
			ushort id = p.Get<ushort>();
			pieces[id] = (pieces.ContainsKey(id) ? pieces[id] : 0) + p.Get<ushort>();
		}
		HeroState hero = s.Role.FindHero(heroId);
		if (hero == null || slot < 1 || slot > Slots || hero.Bag.WarriorBagData[slot - 1].Id == 0)
		{
			s.Send(6, 70, (byte)2);
			return;
		}
		WarriorBagData piece = hero.Bag.WarriorBagData[slot - 1];
		ItemData item = Items.Find((ushort)piece.Id);
		EnchantingData table = Tables.Rows<EnchantingData>("EnchantingData").FirstOrDefault(r => r.Id == item.enchantValueID);
		int top = item.color < EItemColor.Blue ? 0 : Consts.ITENCOLOR_MAX_LV[Math.Min((byte)item.color - (byte)EItemColor.Blue, Consts.ITENCOLOR_MAX_LV.Length - 1)];
		int exp = pieces.Sum(e => e.Value * Formula(300, (byte)Items.Find(e.Key).color - 1));
		byte result = item.color < EItemColor.Blue || table.Groups == null ? (byte)6
			: piece.EnchantLv >= top ? (byte)5
			: pay == 1 && (pieces.Count == 0 || pieces.Any(e => e.Value <= 0 || Items.Count(s.Role, e.Key) < e.Value)) ? (byte)10
			: pay == 1 && s.Role.Data.money < Formula(298, exp) ? (byte)11
			: pay == 2 && s.Role.Data.DepositCash + s.Role.Data.HandselCash < Formula(299, table.Groups[piece.EnchantLv].Exp / 180) ? (byte)16
			: pay == 1 || pay == 2 ? Done : (byte)2;
		if (result != Done)
		{
			s.Send(6, 70, result);
			return;
		}
		if (pay == 2)
		{
			Items.PayCash(s, (uint)Formula(299, table.Groups[piece.EnchantLv].Exp / 180));
			piece.EnchantLv++;
			piece.EnchantExp = 0;
		}
		else
		{
			foreach (KeyValuePair<ushort, int> e in pieces)
				Items.RemoveItem(s, e.Key, e.Value);
			Items.PayMoney(s, (uint)Formula(298, exp));
			exp += piece.EnchantExp;
			while (piece.EnchantLv < top && exp >= table.Groups[piece.EnchantLv].Exp)
				exp -= table.Groups[piece.EnchantLv++].Exp;
			piece.EnchantExp = (ushort)(piece.EnchantLv < top ? exp : 0);
			s.Send(5, 52);
		}
		hero.Bag.WarriorBagData[slot - 1] = piece;
		Heroes.UpdatePower(s, hero);
		s.Send(6, 70, Done, heroId, slot, piece);
	}

	#endregion

	#region refining

	[UIConsume(EUISell.SophisticatedItem)]
	static byte RefineForStones(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Refine(s, times, parameters, true);
	}

	[UIConsume(EUISell.SophisticatedCash)]
	static byte RefineForGold(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Refine(s, times, parameters, false);
	}

	/// <summary>A growth index among the refine row's values, drawn by their weights.</summary>
	static ushort Roll(PurifyData row)
	{
		int total = 0;
		for (int i = 0; i < row.MaxValue; i++)
			total += row.WashPracticeValue[i].Weights;
		int pick = s_Random.Next(Math.Max(1, total));
		for (ushort i = 0; i < row.MaxValue; i++)
		{
			pick -= row.WashPracticeValue[i].Weights;
			if (pick < 0)
				return i;
		}
		return row.BasisValue;
	}

	/// <summary>
	/// The mall's consumptions 27 (silver and stones, formula 271 by colour a time) and 43 (gold),
	/// one (hero, item kind) a time: each time draws the piece's growth anew, the best draw stands.
	/// Told by 6/63: u8 1, u8 hero, u8 slot, u16 scratch, u8 times, WarriorBagData; the growth
	/// before is kept under the scratch number for 6/65. Failure codes are 5/90's.
	/// </summary>
	static byte Refine(Session s, byte times, List<UIConsumerParams> parameters, bool stones)
	{
		UIConsumerParams first = parameters.Count > 0 ? parameters[0] : new UIConsumerParams(0, 0);
		HeroState hero = s.Role.FindHero((ushort)first.params1);
		int slot = SlotOfKind(hero, (byte)first.params2);
		if (slot < 0 || Items.Find((ushort)hero.Bag.WarriorBagData[slot].Id).color < EItemColor.Blue)
			return 4;
		WarriorBagData piece = hero.Bag.WarriorBagData[slot];
		ItemData item = Items.Find((ushort)piece.Id);
		int need = stones ? Formula((ushort)FormulaSet.ItemID_Item, (byte)item.color) * times : 0;
		if (Items.Count(s.Role, RefineStone) < need)
			return 10;
		Items.RemoveItem(s, RefineStone, need);
		PurifyData[] rows = Tables.Read("PurifyData", DataReader.ReadPurifyDataArray);
		s.Role.RefineBefore = (ushort[])piece.EffectIdx.Clone();
		int best = -1;
		for (int t = 0; t < times; t++)
		{
			ushort[] draw = (ushort[])s.Role.RefineBefore.Clone();
			int sum = 0;
			for (int i = 0; i < draw.Length && i < item.effects.Length; i++)
			{
				PurifyData row = rows.FirstOrDefault(r => r.Id == item.effects[i].refinedID);
				if (row.WashPracticeValue == null)
					continue;
				draw[i] = Roll(row);
				sum += draw[i];
			}
			if (sum > best)
			{
				best = sum;
				piece.EffectIdx = draw;
			}
		}
		hero.Bag.WarriorBagData[slot] = piece;
		s.Role.RefineScratch++;
		s.Role.RefineHero = hero.Data.npcId;
		s.Role.RefineSlot = (byte)(slot + 1);
		Heroes.UpdatePower(s, hero);
		s.Send(6, 63, Done, (byte)hero.Data.npcId, s.Role.RefineSlot, s.Role.RefineScratch, times, piece);
		return Done;
	}

	/// <summary>
	/// 6/65: u8 hero, u8 item kind, u16 scratch: the refine of that number is dropped, the growth
	/// before it comes back. Answer: u8 1, u8 hero, u8 slot, WarriorBagData; u8 2 for another
	/// number or piece.
	/// </summary>
	[Request(6, 65)]
	static void DropRefine(Session s, Packet p)
	{
		byte heroId = p.Get<byte>(), kind = p.Get<byte>();
		ushort scratch = p.Get<ushort>();
		RoleState role = s.Role;
		HeroState hero = role.FindHero(heroId);
		int slot = SlotOfKind(hero, kind);
		if (slot < 0 || role.RefineBefore == null || scratch != role.RefineScratch || role.RefineHero != heroId || role.RefineSlot != slot + 1)
		{
			s.Send(6, 65, (byte)2);
			return;
		}
		hero.Bag.WarriorBagData[slot].EffectIdx = role.RefineBefore;
		role.RefineBefore = null;
		Heroes.UpdatePower(s, hero);
		s.Send(6, 65, Done, heroId, (byte)(slot + 1), hero.Bag.WarriorBagData[slot]);
	}

	#endregion
}
