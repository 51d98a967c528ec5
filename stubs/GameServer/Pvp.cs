// Stand-in for the game server, area "PvP": the arena (31/x; its teams 8/31), battle history (31/7,
// 31/8), the PvP record (login block 69), real-time PvP (16/x), the Bloody Octagon (33/x, 41/1; its
// teams 8/32) and the memoir (32/2). Battles are the client's own; the stand-in takes their results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// One arena (1-based index 1-3: three, six and nine heroes a side) as a role stands in it.
/// </summary>
public class ArenaState
{
	public ushort LastRank;
	public ushort NowRank;
	public DateTime LastChallenge;
	public DateTime LastReset;
	public ushort[] Team = new ushort[9];
	/// <summary>The opponents shown now, by slot: a role's id, or 0 and the NPC's rank.</summary>
	public List<ArenaFoe> Foes = new List<ArenaFoe>();
	/// <summary>The slot fought last (31/1), taken by its result (31/2); -1 when none.</summary>
	public int Fighting = -1;
}

public class ArenaFoe
{
	public uint RoleId;
	public ushort Rank;
}

/// <summary>
/// One battle of the arena history, as SArenaFireData and the two sides' heroes.
/// </summary>
public class ArenaFire
{
	public SArenaFireData Data;
	public List<UnitRecord> Mine = new List<UnitRecord>();
	public List<UnitRecord> Theirs = new List<UnitRecord>();
}

/// <summary>
/// A real-time match: its players' sessions, and for each unit (role id Base + 1 to Base + 18, three
/// a team) its warrior, health and what it did. The client takes a unit whose id is its own role's
/// for its lobby self, so Base keeps the units clear of the players' role ids.
/// </summary>
public class PvpMatch
{
	public List<Session> Players = new List<Session>();
	public List<RoleState> Roles = new List<RoleState>();
	public WarriorAttr[][] Teams;
	public uint[] Hp;
	public uint[] MaxHp;
	public uint[] Hurt;
	public uint[] Endure;
	public uint[] Cure;
	public byte[] Kills;

	public uint Base;

	public int Index(uint unit) { return (int)(unit - Base - 1); }
	public int TeamOf(uint unit) { return Index(unit) / 3; }
	public bool TeamDead(int team) { return Enumerable.Range(team * 3, 3).All(i => Hp[i] == 0); }
	public bool Valid(uint unit) { return unit > Base && unit - Base <= Hp.Length; }
}

public partial class RoleState
{
	public List<ArenaState> Arenas = new List<ArenaState>();
	public List<ArenaFire> ArenaHistory = new List<ArenaFire>();
	public bool ArenaHistoryUnread;
	public string ArenaMessage = string.Empty;
	public sPVPRecord PvpRecord;
	/// <summary>The Bloody Octagon: the three world-boss teams (8/32), the score, the next entry.</summary>
	public ushort[][] OctagonTeams = new ushort[3][];
	public uint OctagonScore;
	public DateTime OctagonNextFight;
	public byte OctagonCharges;
	public byte OctagonTroop;

	public ArenaState Arena(int index)
	{
		while (Arenas.Count < 3)
			Arenas.Add(new ArenaState());
		return Arenas[index - 1];
	}
}

public static class Pvp
{
	/// <summary>Ranks 1 to this are held by NPCs until a role takes them.</summary>
	internal const ushort NpcRanks = 10;
	const int HistoryKept = 20;

	static RoleState[] Roles { get { return Server.Inst.State.Roles.ToArray(); } }

	/// <summary>The arena rows of ActivityData, in id order, as CArenaData lists them.</summary>
	static ActivityData ArenaRow(int index)
	{
		ActivityData[] rows = Tables.Rows<ActivityData>("ActivityData").Where(r => r.activityKind == EActivityTag.Arena).OrderBy(r => r.Id).ToArray();
		return index >= 1 && index <= rows.Length ? rows[index - 1] : null;
	}

	static NpcData[] Npcs { get { return Tables.Read("NpcData", DataReader.ReadNpcDataArray); } }

	static byte[] Time6(DateTime t)
	{
		if (t == default(DateTime))
			return new byte[6];
		return new byte[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second };
	}

	/// <summary>
	/// The role's rank in the arena; a role that has none takes the first free one below the others.
	/// </summary>
	static ushort Rank(RoleState role, int index)
	{
		ArenaState arena = role.Arena(index);
		if (arena.NowRank == 0)
		{
			ushort last = NpcRanks;
			foreach (RoleState other in Roles)
				last = Math.Max(last, other.Arena(index).NowRank);
			arena.NowRank = arena.LastRank = (ushort)(last + 1);
		}
		return arena.NowRank;
	}

	internal static RoleState HolderOf(int index, ushort rank)
	{
		return Array.Find(Roles, r => r.Arena(index).NowRank == rank);
	}

	/// <summary>The heroes a role fields in the arena: its arena team, else its first heroes.</summary>
	internal static List<HeroState> ArenaHeroes(RoleState role, int index)
	{
		List<HeroState> heroes = new List<HeroState>();
		foreach (ushort id in role.Arena(index).Team.Take(index * 3))
		{
			HeroState hero = id != 0 ? role.FindHero(id) : null;
			if (hero != null)
				heroes.Add(hero);
		}
		if (heroes.Count == 0)
			heroes.AddRange(role.Heroes.Take(index * 3));
		return heroes;
	}

	/// <summary>The arena's NPCs: the NpcData rows 5401-5499.</summary>
	internal static NpcData[] ArenaNpcs { get { return Array.FindAll(Npcs, n => n.Id >= 5401 && n.Id <= 5499); } }

	internal static ushort[] NpcTeam(int index, ushort rank)
	{
		NpcData[] npcs = ArenaNpcs;
		ushort[] team = new ushort[npcs.Length == 0 ? 0 : index * 3];
		for (int i = 0; i < team.Length; i++)
			team[i] = npcs[(rank + i) % npcs.Length].Id;
		return team;
	}

	/// <summary>
	/// An arena NPC stands at the highest level of its growth rows (NpcGrowData) that the challenger
	/// has reached, else at its lowest.
	/// </summary>
	internal static ushort NpcLevel(RoleState role, ushort npc)
	{
		NpcData row = Array.Find(Npcs, n => n.Id == npc);
		NpcGrowData[] levels = Tables.Read("NpcGrowData", DataReader.ReadNpcGrowDataArray).Where(g => row != null && g.ID == row.grow).ToArray();
		if (levels.Length == 0)
			return 1;
		NpcGrowData[] reached = levels.Where(g => g.Level <= role.Data.level).ToArray();
		return reached.Length > 0 ? reached.Max(g => g.Level) : levels.Min(g => g.Level);
	}

	/// <summary>The pool's tab of real-time PvP (its fourth, after the three arenas).</summary>
	const byte RealTimePool = 4;

	[Request(31, 6)]
	static void ArenaInfo(Session s, Packet p)
	{
		byte index = p.Get<byte>();
		byte kind = p.Get<byte>();
		if (ArenaRow(index) == null && (kind != 1 || index != RealTimePool))
			return;
		Packet reply = new Packet();
		reply.Add(index);
		reply.Add(kind);
		if (index == RealTimePool)
		{
			// The pool of real-time PvP: the first three by score of the roles that fought, each
			// with its team's leading hero.
			List<RoleState> top = Roles.Where(r => r.PvpRecord.RecordData != null && r.PvpRecord.RecordData[0].TotalFightTime > 0).OrderByDescending(r => r.PvpRecord.Score).Take(3).ToList();
			reply.Add((byte)top.Count);
			foreach (RoleState role in top)
			{
				WarriorSaveData lead = RealTimeTeam(role)[0].Self;
				reply.Add((byte)1);
				reply.Add(lead.npcId);
				reply.Add(lead.star);
				reply.Add(role.Name);
				reply.Add(role.Data.level);
			}
		}
		else if (kind == 2)
		{
			ArenaState arena = s.Role.Arena(index);
			Rank(s.Role, index);
			reply.Add(arena.LastRank);
			reply.Add(arena.NowRank);
			reply.Add(Time6(arena.LastChallenge));
			reply.Add(Time6(arena.LastReset));
			foreach (ushort id in arena.Team)
				reply.Add(id);
		}
		else
		{
			// The pool: the first three of the arena.
			List<Packet> top = new List<Packet>();
			for (ushort rank = 1; top.Count < 3 && rank <= NpcRanks + Roles.Length; rank++)
			{
				Packet entry = new Packet();
				RoleState holder = HolderOf(index, rank);
				if (holder != null)
				{
					List<HeroState> heroes = ArenaHeroes(holder, index);
					entry.Add((byte)1);
					entry.Add(heroes.Count > 0 ? heroes[0].Data.npcId : (ushort)0);
					entry.Add(heroes.Count > 0 ? heroes[0].Data.star : (byte)0);
					entry.Add(holder.Name);
					entry.Add(holder.Data.level);
				}
				else if (rank <= NpcRanks && ArenaNpcs.Length > 0)
				{
					entry.Add((byte)0);
					entry.Add((ushort)0);
					entry.Add((byte)0);
					entry.Add(NpcTeam(index, rank)[0]);
					entry.Add(NpcLevel(s.Role, NpcTeam(index, rank)[0]));
				}
				else
					continue;
				top.Add(entry);
			}
			reply.Add((byte)top.Count);
			foreach (Packet entry in top)
				reply.Add(entry, entry.Length);
		}
		s.Send(31, 6, reply);
	}

	/// <summary>
	/// The opponents: the three holders of the ranks just above the role's (below it for the first).
	/// </summary>
	[Request(31, 4)]
	static void ArenaFoes(Session s, Packet p)
	{
		byte index = p.Get<byte>();
		if (ArenaRow(index) == null)
		{
			s.Send(31, 4, (byte)2, index);
			return;
		}
		ArenaState arena = s.Role.Arena(index);
		ushort mine = Rank(s.Role, index);
		arena.Foes.Clear();
		int last = NpcRanks + Roles.Length;
		List<int> ranks = Enumerable.Range(1, mine - 1).Reverse().Concat(Enumerable.Range(mine + 1, Math.Max(0, last - mine))).ToList();
		foreach (int rank in ranks)
		{
			if (arena.Foes.Count == 3)
				break;
			RoleState holder = HolderOf(index, (ushort)rank);
			if (holder != null || (rank <= NpcRanks && ArenaNpcs.Length > 0))
				arena.Foes.Add(new ArenaFoe { RoleId = holder != null ? holder.Id : 0, Rank = (ushort)rank });
		}
		arena.Foes.Sort((a, b) => a.Rank.CompareTo(b.Rank));

		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(index);
		reply.Add((byte)arena.Foes.Count);
		foreach (ArenaFoe foe in arena.Foes)
		{
			RoleState holder = Server.Inst.State.FindRole(foe.RoleId);
			reply.Add((byte)(holder != null ? EArenaRivalType.Player : EArenaRivalType.Npc));
			reply.Add(foe.Rank);
			if (holder != null)
			{
				reply.Add((uint)ArenaHeroes(holder, index).Sum(h => h.Data.Fighting));
				reply.Add(holder.Name);
				reply.Add(holder.Data.iconID);
				reply.Add(holder.Data.level);
				reply.Add(holder.Id);
			}
			else
			{
				reply.Add(0u);
				ushort[] team = NpcTeam(index, foe.Rank);
				reply.Add(team[0]);
				reply.Add(team[0]);
				reply.Add(NpcLevel(s.Role, team[0]));
			}
		}
		s.Send(31, 4, reply);
	}

	/// <summary>
	/// A challenge: 2 while the arena's cooldown (its row's parameter 0, in seconds, from the last
	/// challenge's result, as UIArena times it) runs, 3 when the day's challenges (the VIP row's
	/// PVPExtraCount) are used, 4 for a wrong arena or slot; else the try is counted (20/59) and the
	/// seeds, the arena and the opponent's team go to the client's battle.
	/// </summary>
	[Request(31, 1)]
	static void ArenaChallenge(Session s, Packet p)
	{
		byte index = p.Get<byte>();
		int slot = p.Get<byte>() - 1;
		ActivityData row = ArenaRow(index);
		ArenaState arena = row != null ? s.Role.Arena(index) : null;
		if (arena == null || slot < 0 || slot >= arena.Foes.Count)
		{
			s.Send(31, 1, (byte)4);
			return;
		}
		if ((DateTime.Now - arena.LastChallenge).TotalSeconds < row.parameter[0])
		{
			s.Send(31, 1, (byte)2);
			return;
		}
		VipData vip = Tables.Rows<VipData>("VipData").FirstOrDefault(v => v.Id == s.Role.Data.vip);
		byte[] tries = s.Role.ActivityTimes;
		if (row.SaveIndex == 0 || tries[row.SaveIndex - 1] >= vip.PVPExtraCount)
		{
			s.Send(31, 1, (byte)3);
			return;
		}
		tries[row.SaveIndex - 1]++;
		s.Send(20, 59, row.Id, tries[row.SaveIndex - 1]);
		arena.Fighting = slot;
		ArenaFoe foe = arena.Foes[slot];
		RoleState holder = Server.Inst.State.FindRole(foe.RoleId);
		Random random = new Random();

		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((ushort)random.Next(1000));
		reply.Add((ushort)random.Next(1000));
		reply.Add(index);
		reply.Add((byte)ArenaHeroes(s.Role, index).Count);
		if (holder != null)
		{
			List<HeroState> heroes = ArenaHeroes(holder, index);
			reply.Add((byte)EArenaRivalType.Player);
			reply.Add((byte)heroes.Count);
			foreach (HeroState hero in heroes)
			{
				reply.Add(hero.Data);
				reply.Add(hero.Bag);
				reply.Add(new byte[3]);
			}
			reply.Add((byte)0);             // guild buildings
		}
		else
		{
			ushort[] team = NpcTeam(index, foe.Rank);
			reply.Add((byte)EArenaRivalType.Npc);
			reply.Add((byte)team.Length);
			foreach (ushort npc in team)
			{
				reply.Add(npc);
				reply.Add(NpcLevel(s.Role, npc));
			}
		}
		s.Send(31, 1, reply);
	}

	/// <summary>
	/// The client's result: the cooldown starts, a win over a better rank takes that rank (the loser
	/// takes the old one), both sides' histories get the battle, and a win pays the reward of the new
	/// rank's ArenaRewardData row and shows the arena row's item rewards in the boxes, giving the first.
	/// The client sends the two sides' units only against a role; against NPCs the history lists the
	/// role's heroes as fielded, as the client fills a unit it has no record of (no damage, health 1
	/// of 1; an NPC it leaves without an id, which the statistics screen hides).
	/// </summary>
	[Request(31, 2)]
	static void ArenaResult(Session s, Packet p)
	{
		byte index = p.Get<byte>();
		bool win = p.Get<byte>() == 1;
		ActivityData row = ArenaRow(index);
		ArenaState arena = row != null ? s.Role.Arena(index) : null;
		if (arena == null || arena.Fighting < 0 || arena.Fighting >= arena.Foes.Count)
			return;
		ArenaFoe foe = arena.Foes[arena.Fighting];
		arena.Fighting = -1;
		arena.LastChallenge = DateTime.Now;
		RoleState holder = Server.Inst.State.FindRole(foe.RoleId);
		ArenaFire fire = new ArenaFire();
		if (holder != null)
		{
			for (int n = p.Get<byte>(), i = 0; i < n; i++)
				fire.Mine.Add(p.Get<UnitRecord>());
			for (int n = p.Get<byte>(), i = 0; i < n; i++)
				fire.Theirs.Add(p.Get<UnitRecord>());
			string message = p.Get<string>();
			if (!string.IsNullOrEmpty(message))
				s.Role.ArenaMessage = message;
		}
		else
		{
			foreach (HeroState hero in ArenaHeroes(s.Role, index))
				fire.Mine.Add(new UnitRecord { DataID = hero.Data.npcId, Rank = hero.Data.star, Level = (byte)hero.Data.level, NowHP = 1, MaxHP = 1 });
		}

		ushort old = Rank(s.Role, index);
		arena.LastRank = old;
		ushort change = 0;
		if (win && foe.Rank < old)
		{
			change = (ushort)(old - foe.Rank);
			arena.NowRank = foe.Rank;
			if (holder != null)
			{
				holder.Arena(index).LastRank = foe.Rank;
				holder.Arena(index).NowRank = old;
			}
		}

		fire.Data = FireData(index, holder, foe.Rank, (byte)(win ? 1 : 0), change, holder != null ? holder.ArenaMessage : string.Empty);
		AddHistory(s.Role, fire);
		if (holder != null)
		{
			ArenaFire theirs = new ArenaFire { Mine = fire.Theirs, Theirs = fire.Mine };
			theirs.Data = FireData(index, s.Role, old, (byte)(win ? 2 : 3), change, s.Role.ArenaMessage);
			AddHistory(holder, theirs);
			Session online = Server.Inst.Online(holder.Id);
			if (online != null)
				online.Send(31, 8);
		}

		Packet reply = new Packet();
		reply.Add(index);
		reply.Add(arena.NowRank);
		List<RewardData> items = win ? row.rewards.Where(r => r.kind == EReward.Item && r.parameters != null && r.parameters[0] != 0).ToList() : new List<RewardData>();
		reply.Add((byte)items.Count);
		foreach (RewardData item in items)
		{
			reply.Add((ushort)item.parameters[0]);
			reply.Add((byte)Math.Max(1u, item.parameters[1]));
		}
		reply.Add(holder != null ? holder.Id : 0u);
		if (win)
		{
			PayRankReward(s, index, arena.NowRank);
			if (items.Count > 0)
				Items.Give(s, items[0]);
		}
		s.Send(31, 2, reply);
	}

	static void PayRankReward(Session s, int index, ushort rank)
	{
		foreach (ArenaRewardData reward in Tables.Rows<ArenaRewardData>("ArenaRewardData"))
		{
			if (reward.ArenaMode != index || rank < reward.RankOn || rank > reward.RankDown)
				continue;
			Pay(s, reward);
			return;
		}
	}

	/// <summary>An ArenaRewardData row's silver, gold (given) and, with coins, its arena coins.</summary>
	static void Pay(Session s, ArenaRewardData reward, bool coins = true)
	{
		s.Role.Data.money += reward.SilverCount;
		s.Role.Data.HandselCash += reward.CashCount;
		if (coins)
			s.Role.Data.m_Arenacoin += reward.ArenaCoinCount;
		s.Send(3, 0, (ushort)5, s.Role.Data.money);
		s.Send(3, 0, (ushort)7, s.Role.Data.DepositCash, s.Role.Data.HandselCash);
		s.Send(3, 0, (ushort)69, s.Role.Data.m_Arenacoin);
	}

	/// <summary>
	/// Result: 1 won or 0 lost a challenge, 2 lost or 3 held a defence. An NPC is named by its rank,
	/// as the client names it (31/4).
	/// </summary>
	static SArenaFireData FireData(int index, RoleState other, ushort rank, byte result, ushort change, string message)
	{
		SArenaFireData data = new SArenaFireData();
		data.m_ArenaKind = (byte)index;
		if (other == null)
			LoadGameTables();
		data.m_CompetitorName = other != null ? other.Name : Function.GetArenaName(rank);
		if (other != null)
		{
			data.m_CompetitorID = other.Id;
			data.m_CompetitorLv = other.Data.level;
			data.m_CompetitorHeadNum = other.Data.iconID;
			data.m_CompetitorHeadBoxNum = other.Data.frameID;
		}
		data.m_FireResult = result;
		data.m_VaryRank = change;
		data.m_LeaveMsg = message ?? string.Empty;
		byte[] t = Time6(DateTime.Now);
		data.m_FireChallengeYear = t[0];
		data.m_FireChallengeMonth = t[1];
		data.m_FireChallengeDay = t[2];
		data.m_FireChallengeHour = t[3];
		data.m_FireChallengeMin = t[4];
		data.m_FireChallengeSec = t[5];
		return data;
	}

	static void AddHistory(RoleState role, ArenaFire fire)
	{
		role.ArenaHistory.Add(fire);
		if (role.ArenaHistory.Count > HistoryKept)
			role.ArenaHistory.RemoveAt(0);
		role.ArenaHistoryUnread = true;
	}

	/// <summary>The history, oldest first (the screen shows the last first), with each side's heroes.</summary>
	[Request(31, 7)]
	static void ArenaHistory(Session s, Packet p)
	{
		Packet reply = new Packet();
		reply.Add((byte)s.Role.ArenaHistory.Count);
		foreach (ArenaFire fire in s.Role.ArenaHistory)
		{
			reply.Add(fire.Data);
			foreach (List<UnitRecord> side in new[] { fire.Mine, fire.Theirs })
			{
				reply.Add((byte)side.Count);
				foreach (UnitRecord unit in side)
				{
					SArenaFireHeroInfo hero = new SArenaFireHeroInfo();
					hero.m_HeroID = unit.DataID;
					hero.m_HeorStar = unit.Rank;
					hero.m_HeroLv = unit.Level;
					hero.m_HeroGetHurt = unit.Damage;
					hero.m_HeroHP = unit.NowHP;
					hero.m_HeroMaxHP = unit.MaxHP;
					reply.Add(hero);
				}
			}
		}
		s.Send(31, 7, reply);
	}

	/// <summary>A PvP fight's kills (NumericalVerify), sent with its result: nothing reads a reply.</summary>
	[Request(16, 109)]
	static void FightVerify(Session s, Packet p)
	{
	}

	/// <summary>The history is read: no reply.</summary>
	[Request(31, 8)]
	static void ArenaHistoryRead(Session s, Packet p)
	{
		s.Role.ArenaHistoryUnread = false;
	}

	/// <summary>The message the role leaves with those it beats.</summary>
	[Request(31, 9)]
	static void ArenaMessage(Session s, Packet p)
	{
		s.Role.ArenaMessage = p.Get<string>();
		s.Send(31, 9, (byte)1);
	}

	/// <summary>
	/// An arena team (kind = EOtherTeamIndex Arena3-Arena9): a count and the heroes' ids, each one the
	/// role owns.
	/// </summary>
	[Request(8, 31)]
	static void ArenaTeam(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		byte count = p.Get<byte>();
		ushort[] ids = new ushort[count];
		for (int i = 0; i < count; i++)
			ids[i] = p.Get<ushort>();
		if (kind < (byte)EOtherTeamIndex.Arena3 || kind > (byte)EOtherTeamIndex.Arena9)
		{
			s.Send(8, 31, (byte)2);
			return;
		}
		if (Array.Exists(ids, id => id != 0 && s.Role.FindHero(id) == null))
		{
			s.Send(8, 31, (byte)3);
			return;
		}
		ushort[] team = s.Role.Arena(kind).Team;
		Array.Clear(team, 0, team.Length);
		Array.Copy(ids, team, Math.Min(ids.Length, team.Length));
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(kind);
		reply.Add(count);
		foreach (ushort id in ids)
			reply.Add(id);
		s.Send(8, 31, reply);
	}

	/// <summary>
	/// A memoir chapter opens (1 and its id) once the role has its RecallData row's unlock flag, else 2.
	/// </summary>
	[Request(32, 2)]
	static void OpenChapter(Session s, Packet p)
	{
		ushort chapter = p.Get<ushort>();
		RecallData[] rows = Tables.Read("RecallData", DataReader.ReadRecallDataArray);
		int row = Array.FindIndex(rows, r => r.ChapterID == chapter);
		uint flag;
		if (row >= 0 && s.Role.Flags.TryGetValue(rows[row].ChapterUnlockFlag, out flag) && flag != 0)
			s.Send(32, 2, (byte)1, chapter);
		else
			s.Send(32, 2, (byte)2);
	}

	#region Real-time PvP
	/// <summary>The stage of the mixed-verification battle (UIRealTimePVP_TeamInfo enters it).</summary>
	const ushort RealTimeStage = 0xD323;
	static readonly List<Session> s_Queue = new List<Session>();
	static readonly Dictionary<Session, PvpMatch> s_Matches = new Dictionary<Session, PvpMatch>();

	/// <summary>The rank of the real-time record: the role's place by score among all roles.</summary>
	[Request(16, 3)]
	static void RealTimeRank(Session s, Packet p)
	{
		s.Send(16, 3, (ushort)(1 + Roles.Count(r => r.PvpRecord.Score > s.Role.PvpRecord.Score)));
	}

	/// <summary>
	/// The solo queue: 7 below the real-time row's level, 6 when the day's plays (its timesLimit) are
	/// used, else 1 and the wait; two roles waiting are matched at once.
	/// </summary>
	[Request(16, 1)]
	static void RealTimeQueue(Session s, Packet p)
	{
		ActivityData row = Tables.Rows<ActivityData>("ActivityData").FirstOrDefault(r => r.Id == (byte)EActivityType.TimePvP);
		if (row == null || row.available == 0)
		{
			s.Send(16, 1, (byte)4);
			return;
		}
		if (s.Role.Data.level < row.requireLv)
		{
			s.Send(16, 1, (byte)7);
			return;
		}
		if (!Activities.TriesLeft(s.Role, EActivityType.TimePvP))
		{
			s.Send(16, 1, (byte)6);
			return;
		}
		s.Send(16, 1, (byte)1);
		s_Queue.RemoveAll(q => q == s || !q.Connected || q.Role == null);
		s_Queue.Add(s);
		if (s_Queue.Count >= 2)
		{
			StartMatch(s_Queue.Take(2).ToList());
			s_Queue.RemoveRange(0, 2);
		}
	}

	/// <summary>Leaves the queue: no reply.</summary>
	[Request(16, 2)]
	static void RealTimeCancel(Session s, Packet p)
	{
		s_Queue.Remove(s);
	}

	/// <summary>A team: the role's first team, else its first three heroes.</summary>
	static WarriorAttr[] RealTimeTeam(RoleState role)
	{
		List<HeroState> heroes = new List<HeroState>();
		if (role.Team.teamInfo != null && role.Team.teamInfo.Length > 0 && role.Team.teamInfo[0].HeroIDAy != null)
			heroes.AddRange(role.Team.teamInfo[0].HeroIDAy.Where(id => id != 0).Select(id => role.FindHero((ushort)id)).Where(h => h != null));
		if (heroes.Count == 0)
			heroes.AddRange(role.Heroes);
		WarriorAttr[] team = new WarriorAttr[3];
		for (int i = 0; i < 3 && i < heroes.Count; i++)
		{
			team[i].Self = heroes[i].Data;
			team[i].Equips = heroes[i].Bag;
			team[i].Relation = new byte[3];
		}
		return team;
	}

	static void StartMatch(List<Session> players)
	{
		LoadGameTables();
		PvpMatch match = new PvpMatch();
		match.Players = players;
		match.Roles = players.Select(x => x.Role).ToList();
		match.Teams = match.Roles.Select(RealTimeTeam).ToArray();
		int units = players.Count * 3;
		// Base: the first multiple of the unit count that keeps every player's role id off the units.
		while (match.Roles.Any(r => r.Id > match.Base && r.Id <= match.Base + units))
			match.Base += (uint)units;
		match.Hp = new uint[units];
		match.MaxHp = new uint[units];
		match.Hurt = new uint[units];
		match.Endure = new uint[units];
		match.Cure = new uint[units];
		match.Kills = new byte[units];
		StageData stage;
		Singleton<Data>.Inst.stageData.TryGetValue(RealTimeStage, out stage);
		Random random = new Random();
		Packet start = new Packet();
		start.Add((byte)players.Count);
		for (int t = 0; t < players.Count; t++)
		{
			RoleState role = match.Roles[t];
			start.Add(role.Id);
			start.Add(role.Data.level);
			start.Add((byte)0);                 // camp: every team against every other
			start.Add(role.Name);
			for (int j = 0; j < 3; j++)
			{
				WarriorAttr warrior = match.Teams[t][j];
				uint hp = warrior.Self.npcId != 0 ? MaxHp(warrior, match.Teams[t][0], stage) : 0;
				match.Hp[t * 3 + j] = match.MaxHp[t * 3 + j] = hp;
				start.Add((byte)(match.Base + t * 3 + j + 1));
				start.Add(warrior);
			}
			start.Add((byte)0);                 // guild buildings
		}
		start.Add((ushort)random.Next(1000));
		start.Add((ushort)random.Next(1000));
		start.Add(DateTime.Now.ToOADate());
		start.Add(DateTime.Now.AddMinutes(3).ToOADate());
		foreach (Session player in players)
		{
			s_Matches[player] = match;
			Activities.CountTry(player, EActivityType.TimePvP);
			Packet copy = new Packet();
			copy.Add(start.GetData(), start.ReadIndex, start.Length);
			player.Send(16, 100, copy);
		}
	}

	static bool s_GameTables;

	/// <summary>
	/// The game's own tables in Data, read by its own table list, for the battle attributes the
	/// health is kept by (in-process, as in the tests, they are the client's already).
	/// </summary>
	internal static void LoadGameTables()
	{
		if (s_GameTables || Singleton<Data>.Inst.m_HeroData != null)
			return;
		s_GameTables = true;
		KeyValuePair<string, Action<byte[]>>[] tables = (KeyValuePair<string, Action<byte[]>>[])typeof(Data)
			.GetMethod("GetTables", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Singleton<Data>.Inst, null);
		foreach (KeyValuePair<string, Action<byte[]>> table in tables)
			table.Value(Tables.Bytes(table.Key));
	}

	/// <summary>A warrior's health as the client's battle computes it, the team's captain leading.</summary>
	static uint MaxHp(WarriorAttr warrior, WarriorAttr captain, StageData stage)
	{
		AttributeEffect[] effects = new AttributeEffect[2];
		HeroData hero;
		if (Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)captain.Self.npcId, out hero))
			hero.GetCaptainEffect(ref effects, captain.Self.star);
		BattleAttribute attr = new BattleAttribute();
		attr.CalcBattleAttribute(ref warrior.Self, ref warrior.Equips, warrior.Relation, effects, stage, new List<ServerBuildData>());
		return attr.AdvAttrs[(byte)EAdvAttribute.MaxHp];
	}

	/// <summary>Sends to every player of the match: 1, the time, then the rest.</summary>
	static void Relay(PvpMatch match, byte sub, Packet rest)
	{
		foreach (Session player in match.Players)
		{
			Packet packet = new Packet();
			packet.Add((byte)1);
			packet.Add(DateTime.Now.ToOADate());
			packet.Add(rest.GetData(), rest.ReadIndex, rest.Length);
			player.Send(16, sub, packet);
		}
	}

	/// <summary>
	/// An act of one of the sender's own units (else 3: not its unit, 4: the unit is dead), checked
	/// and relayed to both; health changes are kept and a unit at 0 dies.
	/// </summary>
	static void Act(Session s, Packet p, byte sub)
	{
		PvpMatch match;
		if (!s_Matches.TryGetValue(s, out match))
		{
			s.Send(16, sub, (byte)2);
			return;
		}
		uint unit = p.Get<uint>();
		int team = match.Roles.IndexOf(s.Role);
		if (!match.Valid(unit) || (sub != 103 && sub != 104 && sub != 106 && match.TeamOf(unit) != team))
		{
			s.Send(16, sub, (byte)3);
			return;
		}
		if (match.Hp[match.Index(unit)] == 0)
		{
			s.Send(16, sub, (byte)4);
			return;
		}
		Packet rest = new Packet();
		rest.Add(unit);
		uint killer = 0;
		switch (sub)
		{
			case 102:
				AttackParas attack = p.GetAttack();
				int cost = p.Get<int>();
				rest.Add(attack.TargetRoleID);
				Packet attackParas = new Packet();
				attackParas.Add(unit, attack);
				attackParas.Get<uint>();
				rest.Add(attackParas, attackParas.Length);
				match.Hp[match.Index(unit)] = (uint)Math.Max(1, (long)match.Hp[match.Index(unit)] - cost);
				break;
			case 103:
			case 104:
				BeAttackParas hit = p.GetBeAttack(sub == 104);
				killer = hit.AttackerRoleID;
				rest.Add(Hit(match, unit, hit.HitValue, hit.AttackerRoleID));
				Packet paras = new Packet();
				paras.Add(unit, hit);
				paras.Get<uint>();
				rest.Add(paras, paras.Length);
				break;
			case 105:
				int value = p.Get<int>();
				rest.Add(value);
				rest.Add(Hit(match, unit, value, 0));
				break;
			case 106:
				int damage = p.Get<int>();
				killer = p.Get<uint>();
				rest.Add(Hit(match, unit, damage, killer));
				rest.Add(damage);
				rest.Add(killer);
				break;
			default:
				rest.Add(p, p.Length);
				break;
		}
		Relay(match, sub, rest);
		if (match.Hp[match.Index(unit)] == 0)
			Dead(match, unit, killer);
	}

	static uint Hit(PvpMatch match, uint unit, int value, uint attacker)
	{
		int i = match.Index(unit);
		long hp = Math.Min(match.MaxHp[i], Math.Max(0, match.Hp[i] + (long)value));
		if (value < 0)
		{
			match.Endure[i] += (uint)-value;
			if (match.Valid(attacker))
				match.Hurt[match.Index(attacker)] += (uint)-value;
		}
		else
			match.Cure[i] += (uint)value;
		match.Hp[i] = (uint)hp;
		return match.Hp[i];
	}

	/// <summary>A death (16/202); the last team standing ends the match (16/201).</summary>
	static void Dead(PvpMatch match, uint unit, uint killer)
	{
		if (match.Valid(killer))
			match.Kills[match.Index(killer)]++;
		Packet dead = new Packet();
		dead.Add(unit);
		dead.Add(killer);
		Relay(match, 202, dead);
		int[] alive = Enumerable.Range(0, match.Roles.Count).Where(t => !match.TeamDead(t)).ToArray();
		if (alive.Length <= 1)
			End(match, alive.Length == 1 ? alive[0] : -1);
	}

	/// <summary>
	/// The end: each team's rank (the winner 1), heroes' statistics and the updated record; the
	/// winner's streak grows and both records count the fight.
	/// </summary>
	static void End(PvpMatch match, int winner)
	{
		for (int t = 0; t < match.Roles.Count; t++)
		{
			RoleState role = match.Roles[t];
			if (role.PvpRecord.RecordData == null)
			{
				role.PvpRecord.RecordData = new sPVPRecordData[2];
				role.PvpRecord.Ranking = new uint[3];
			}
			sPVPRecordData record = role.PvpRecord.RecordData[0];
			record.WeekFightTime++;
			record.TotalFightTime++;
			record.TotalKillNum += (uint)Enumerable.Range(t * 3, 3).Sum(i => match.Kills[i]);
			if (t == winner)
			{
				record.WeekWinTime++;
				record.TotalWinTime++;
				record.ContinueWinTime++;
				role.PvpRecord.Score += 10;
			}
			else
				record.ContinueWinTime = 0;
			record.BestWinRate = (ushort)Math.Max(record.BestWinRate, record.TotalWinTime * 100 / record.TotalFightTime);
			role.PvpRecord.RecordData[0] = record;
		}
		foreach (RoleState role in match.Roles)
			role.PvpRecord.Ranking[0] = (uint)(1 + Roles.Count(r => r.PvpRecord.Score > role.PvpRecord.Score));

		for (int n = 0; n < match.Players.Count; n++)
		{
			Session player = match.Players[n];
			Packet end = new Packet();
			end.Add((byte)0);
			end.Add((byte)match.Roles.Count);
			for (int t = 0; t < match.Roles.Count; t++)
			{
				RoleState role = match.Roles[t];
				end.Add(role.Id);
				end.Add(role.Data.level);
				end.Add(role.Name);
				end.Add((uint)match.Teams[t].Sum(w => w.Self.Fighting));
				end.Add((byte)t);
				end.Add((byte)(t == winner ? 1 : winner < 0 ? t + 1 : 2));
				// The heroes the battle had (a team of fewer than three leaves places empty).
				int[] fielded = Enumerable.Range(0, 3).Where(j => match.Teams[t][j].Self.npcId != 0).ToArray();
				end.Add((byte)fielded.Length);
				foreach (int j in fielded)
				{
					int i = t * 3 + j;
					sHeroInjuryData hero = new sHeroInjuryData();
					hero.heroID = match.Teams[t][j].Self.npcId;
					hero.Level = match.Teams[t][j].Self.level;
					hero.Class = match.Teams[t][j].Self.star;
					hero.HP_Left = match.Hp[i];
					hero.HP_Max = match.MaxHp[i];
					hero.hurt = match.Hurt[i];
					hero.cure = match.Cure[i];
					hero.endure = match.Endure[i];
					hero.killnumber = match.Kills[i];
					end.Add(hero);
				}
			}
			end.Add(match.Roles[n].PvpRecord);
			PayRealTimeReward(player, n == winner ? 1 : 2);
			player.Send(16, 201, end);
			s_Matches.Remove(player);
		}
	}

	static void PayRealTimeReward(Session s, int rank)
	{
		foreach (ArenaRewardData reward in Tables.Rows<ArenaRewardData>("ArenaRewardData"))
		{
			if (reward.ArenaMode != 5 || rank < reward.RankOn || rank > reward.RankDown)
				continue;
			// Arena coins come with a streak of two or more wins, as the client shows them.
			Pay(s, reward, s.Role.PvpRecord.RecordData[0].ContinueWinTime > 1);
			return;
		}
	}

	[Request(16, 101)] static void Move(Session s, Packet p) { Act(s, p, 101); }
	[Request(16, 102)] static void Attack(Session s, Packet p) { Act(s, p, 102); }
	[Request(16, 103)] static void BeAttack(Session s, Packet p) { Act(s, p, 103); }
	[Request(16, 104)] static void BeAttackOfStatus(Session s, Packet p) { Act(s, p, 104); }
	[Request(16, 105)] static void Vampire(Session s, Packet p) { Act(s, p, 105); }
	[Request(16, 106)] static void CounterDamage(Session s, Packet p) { Act(s, p, 106); }
	[Request(16, 107)] static void AddStatus(Session s, Packet p) { Act(s, p, 107); }
	[Request(16, 108)] static void DeleteStatus(Session s, Packet p) { Act(s, p, 108); }
	#endregion

	#region Bloody Octagon
	const byte OctagonChargesPerFight = 3;
	const int OctagonCooldownSeconds = 60;
	static uint[] s_BossLeft;
	static uint[] s_BossOrigin;
	static ushort s_Morale;
	static readonly HashSet<Session> s_OctagonLive = new HashSet<Session>();

	/// <summary>
	/// The event is on (41/1 type 1), broadcast once the role has entered the game: the entry (2/3
	/// sub 0) goes out under the server's lock, which the broadcast waits for.
	/// </summary>
	[LoginBlocks(71)]
	static void OctagonOn(Session s)
	{
		System.Threading.ThreadPool.QueueUserWorkItem(delegate
		{
			lock (Server.Inst.Sync)
				s.Send(41, 1, (byte)1, (byte)1, (byte)1);
		});
	}

	/// <summary>The day's boss (WorldData) troops' health, from their stages' StageData rows.</summary>
	static void Bosses()
	{
		if (s_BossLeft != null)
			return;
		WorldData[] world = Tables.Read("WorldData", DataReader.ReadWorldDataArray);
		WorldData boss = Array.Find(world, w => w.Type == (byte)BossType());
		StageData[] stages = Tables.Rows<StageData>("StageData");
		s_BossOrigin = new uint[3];
		for (int i = 0; i < 3 && boss != null; i++)
		{
			StageData stage = Array.Find(stages, st => st.m_ID == boss.StartStage + i);
			s_BossOrigin[i] = stage != null ? stage.m_TroopHealthPoints : 0;
		}
		s_BossLeft = (uint[])s_BossOrigin.Clone();
	}

	static EWorldStageType BossType()
	{
		return DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? EWorldStageType.WorldBossWeekend : EWorldStageType.WorldBossWeekday;
	}

	static void BossHealth(Packet packet)
	{
		Bosses();
		for (int i = 0; i < 3; i++)
		{
			packet.Add(s_BossLeft[i]);
			packet.Add(s_BossOrigin[i]);
		}
		packet.Add(s_Morale);
	}

	/// <summary>33/3: 1 the live feed on or off, 2 the next entry time, 3 the bosses' health.</summary>
	[Request(33, 3)]
	static void OctagonSetting(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		Packet reply = new Packet();
		reply.Add(kind);
		switch (kind)
		{
			case 1:
				byte on = p.Get<byte>();
				if (on == 1)
					s_OctagonLive.Add(s);
				else
					s_OctagonLive.Remove(s);
				reply.Add(on);
				break;
			case 2:
				reply.Add(Time6(s.Role.OctagonNextFight == default(DateTime) ? DateTime.Now : s.Role.OctagonNextFight));
				break;
			case 3:
				BossHealth(reply);
				break;
		}
		s.Send(33, 3, reply);
	}

	/// <summary>
	/// The world-boss teams: the knock-out skill (none), then each team's places (three, as a
	/// real-time team) with their heroes, 0 for an empty place.
	/// </summary>
	[Request(33, 9)]
	static void OctagonTeamInfo(Session s, Packet p)
	{
		Packet reply = new Packet();
		reply.Add(ushort.MaxValue);
		foreach (ushort[] team in s.Role.OctagonTeams)
		{
			reply.Add((byte)3);
			for (int i = 0; i < 3; i++)
				reply.Add((uint)(team != null && i < team.Length ? team[i] : 0));
		}
		s.Send(33, 9, reply);
	}

	/// <summary>A world-boss team (kind = EOtherTeamIndex less 4: 1-3), as 8/31 takes an arena one.</summary>
	[Request(8, 32)]
	static void OctagonTeam(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		byte count = p.Get<byte>();
		ushort[] ids = new ushort[count];
		for (int i = 0; i < count; i++)
			ids[i] = p.Get<ushort>();
		if (kind < 1 || kind > 3)
		{
			s.Send(8, 32, (byte)2);
			return;
		}
		if (Array.Exists(ids, id => id != 0 && s.Role.FindHero(id) == null))
		{
			s.Send(8, 32, (byte)3);
			return;
		}
		s.Role.OctagonTeams[kind - 1] = ids;
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(kind);
		reply.Add(count);
		foreach (ushort id in ids)
			reply.Add(id);
		s.Send(8, 32, reply);
	}

	/// <summary>
	/// Entering a fight with a troop (1-3): 2 while the cooldown runs, 3 for a beaten troop; else
	/// the troop's health and the charges of this fight.
	/// </summary>
	[Request(33, 1)]
	static void OctagonEnter(Session s, Packet p)
	{
		byte troop = p.Get<byte>();
		Bosses();
		byte result = 1;
		if (troop < 1 || troop > 3 || s_BossLeft[troop - 1] == 0)
			result = 3;
		else if (DateTime.Now < s.Role.OctagonNextFight)
			result = 2;
		if (result == 1)
		{
			s.Role.OctagonTroop = troop;
			s.Role.OctagonCharges = OctagonChargesPerFight;
			s.Role.OctagonNextFight = DateTime.Now.AddSeconds(OctagonCooldownSeconds);
		}
		s.Send(33, 1, result, troop, troop >= 1 && troop <= 3 ? s_BossLeft[troop - 1] : 0u, troop >= 1 && troop <= 3 ? s_BossOrigin[troop - 1] : 0u, s.Role.OctagonCharges);
	}

	/// <summary>
	/// An attack (0 free, 1 silver, 2 gold: the last two paid by 5/90 first): the damage is the
	/// power of the role's team for the troop; the troop's health falls by it, the score rises, and
	/// the live feed shows it to everyone watching.
	/// </summary>
	[Request(33, 2)]
	static void OctagonAttack(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		Bosses();
		int troop = s.Role.OctagonTroop - 1;
		if (troop < 0 || troop > 2 || (kind == 0 && s.Role.OctagonCharges == 0))
		{
			s.Send(33, 2, (byte)2);
			return;
		}
		if (kind == 0)
			s.Role.OctagonCharges--;
		ushort[] team = s.Role.OctagonTeams[troop] ?? new ushort[0];
		List<HeroState> heroes = team.Select(id => s.Role.FindHero(id)).Where(h => h != null).ToList();
		if (heroes.Count == 0)
			heroes = s.Role.Heroes.Take(3).ToList();
		uint damage = (uint)Math.Min(s_BossLeft[troop], heroes.Sum(h => (long)h.Data.Fighting));
		s_BossLeft[troop] -= damage;
		s.Role.OctagonScore += damage;
		s_Morale = (ushort)Math.Min(100, s_Morale + 1);
		s.Send(33, 2, (byte)1, damage, s_BossLeft[troop], s_Morale, s.Role.OctagonCharges);

		Packet message = new Packet();
		message.Add((byte)1);
		message.Add((byte)1);
		message.Add((byte)(troop + 1));
		message.Add((byte)1);
		message.Add(s.Role.Name);
		message.Add(damage);
		Packet boss = new Packet();
		boss.Add((byte)2);
		boss.Add((byte)1);
		foreach (uint left in s_BossLeft)
			boss.Add(left);
		boss.Add(s_Morale);
		foreach (Session watcher in s_OctagonLive.Where(w => w.Connected).ToList())
		{
			watcher.Send(33, 4, new Packet().Also(message));
			watcher.Send(33, 4, new Packet().Also(boss));
		}
	}

	/// <summary>The ranking by score: the role's place and score, then the first ten.</summary>
	[Request(33, 5)]
	static void OctagonRanking(Session s, Packet p)
	{
		List<RoleState> ranked = Roles.Where(r => r.OctagonScore > 0).OrderByDescending(r => r.OctagonScore).ToList();
		Packet reply = new Packet();
		reply.Add((ushort)(ranked.IndexOf(s.Role) + 1));
		reply.Add(s.Role.OctagonScore);
		List<RoleState> top = ranked.Take(10).ToList();
		reply.Add((byte)top.Count);
		foreach (RoleState role in top)
		{
			reply.Add(role.Name);
			reply.Add(role.OctagonScore);
			reply.Add((byte)Math.Min(3, ranked.IndexOf(role) + 1));
		}
		s.Send(33, 5, reply);
	}

	/// <summary>A copy of the packet's unread bytes.</summary>
	static Packet Also(this Packet copy, Packet from)
	{
		copy.Add(from.GetData(), from.ReadIndex, from.Length);
		return copy;
	}
	#endregion

	/// <summary>
	/// What the arena's and the Octagon's paid consumptions (the mall's 5/90, once it has taken the
	/// price) do: new opponents (31/3 kind 3) and the challenge cooldown cleared (kind 2) for the
	/// arena the screen passes (its first parameter), the challenges refilled (kind 1), the Octagon's
	/// entry cooldown cleared (33/7).
	/// </summary>
	[UIConsume(EUISell.ArenaSilverReset)]
	static byte NewArenaFoes(Session s, byte times, List<UIConsumerParams> parameters)
	{
		ArenaState arena = ArenaOf(s, parameters);
		if (arena == null)
			return 4;
		arena.LastReset = DateTime.Now;
		arena.Foes.Clear();
		s.Send(31, 3, (byte)3, (byte)1);
		return 1;
	}

	[UIConsume(EUISell.ArenaResetCDTime)]
	static byte ClearArenaCooldown(Session s, byte times, List<UIConsumerParams> parameters)
	{
		ArenaState arena = ArenaOf(s, parameters);
		if (arena == null)
			return 4;
		arena.LastChallenge = default(DateTime);
		s.Send(31, 3, (byte)2, (byte)1);
		return 1;
	}

	[UIConsume(EUISell.ArenaKind3ResetTimes)]
	static byte RefillArena3(Session s, byte times, List<UIConsumerParams> parameters) { return RefillArena(s, EActivityType.Arena3); }
	[UIConsume(EUISell.ArenaKind6ResetTimes)]
	static byte RefillArena6(Session s, byte times, List<UIConsumerParams> parameters) { return RefillArena(s, EActivityType.Arena6); }
	[UIConsume(EUISell.ArenaKind9ResetTimes)]
	static byte RefillArena9(Session s, byte times, List<UIConsumerParams> parameters) { return RefillArena(s, EActivityType.Arena9); }

	static byte RefillArena(Session s, EActivityType kind)
	{
		ActivityData row = Tables.Rows<ActivityData>("ActivityData").FirstOrDefault(r => r.Id == (byte)kind);
		if (row == null || row.SaveIndex == 0)
			return 4;
		s.Role.ActivityTimes[row.SaveIndex - 1] = 0;
		s.Send(31, 3, (byte)1, (byte)0, (byte)1);
		return 1;
	}

	[UIConsume(EUISell.BloodyOctagon_ClearFightCD)]
	static byte ClearOctagonCooldown(Session s, byte times, List<UIConsumerParams> parameters)
	{
		s.Role.OctagonNextFight = DateTime.Now;
		s.Send(33, 7, (byte)1);
		return 1;
	}

	/// <summary>A paid Octagon attack: the client sends its 33/2 once this is paid.</summary>
	[UIConsume(EUISell.BloodyOctagon_SilverAttack)]
	static byte SilverOctagonAttack(Session s, byte times, List<UIConsumerParams> parameters) { return 1; }
	[UIConsume(EUISell.BloodyOctagon_GoldenAttack)]
	static byte GoldenOctagonAttack(Session s, byte times, List<UIConsumerParams> parameters) { return 1; }

	static ArenaState ArenaOf(Session s, List<UIConsumerParams> parameters)
	{
		uint index = parameters.Count > 0 ? parameters[0].params1 : 0;
		return index >= 1 && index <= 3 ? s.Role.Arena((int)index) : null;
	}

	/// <summary>The world boss is open (flag 40) for the roles that reach the day's boss level.</summary>
	[LoginBlocks(-1)]
	static void OctagonOpen(Session s)
	{
		WorldData boss = Array.Find(Tables.Read("WorldData", DataReader.ReadWorldDataArray), w => w.Type == (byte)BossType());
		if (boss != null && s.Role.Data.level >= boss.LevelLimit)
			s.Role.Flags[40] = 1;
	}

	/// <summary>
	/// The PvP record (block 69): the score, the solo and team records and the ranks.
	/// </summary>
	[LoginBlocks(70)]
	static void PvpBlocks(Session s)
	{
		if (s.Role.PvpRecord.RecordData == null)
		{
			s.Role.PvpRecord.RecordData = new sPVPRecordData[2];
			s.Role.PvpRecord.Ranking = new uint[3];
		}
		s.Send(2, 3, (byte)69, s.Role.PvpRecord);
	}
}
