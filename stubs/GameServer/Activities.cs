// Stand-in for the game server, area "activities, welfare, missions and the side games": the daily
// login award (2/31, 2/32), the new server's welfare (9/56, 9/60), the daily missions (2/3 block 4,
// 11/51-53), the feats (17/2-4), the activities' tries and ranking (20/3, 20/59, 19/3, block 68),
// the drinking, click and hamburger games (22/15-19, 22/42-45, 20/71-72), the material trials
// (20/60, 20/76, 20/77), the mystery scroll (block 45, 8/6-8), the expedition and its fights (block
// 67, 10/70-75), the treasure hunt with its snatch (6/50-59), the town boxes (10/56), the drum
// (22/22-26), the promotion (34/1-2), the escort (blocks 63, 65, 66, 18/1-10), the surprise gifts
// (9/50-60, 22/21, 2/46) and the seven days (44/3, 20/80, 20/81).
// Rewards are the client's table rows, given through the items' area; what a role has claimed is
// kept per role below.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What a role keeps of this area.
/// </summary>
public partial class RoleState
{
	/// <summary>
	/// The day (OLE date, whole days) of the last entry into the game: a new day clears the daily
	/// award flags and counts the login days.
	/// </summary>
	public int LastLoginDay;
	public DailyMission[] Missions;
	public SpecialMission SpecialMission;
	public byte MissionRefreshCount;
	public byte MissionCompleteCount;
	public ushort MissionScore;
	/// <summary>
	/// The day's tries of each activity (ActivityData.SaveIndex - 1), as 20/3 sends them.
	/// </summary>
	public byte[] ActivityTimes = new byte[50];
	/// <summary>
	/// Best scores of the score games, by EActivityScore (login block 68).
	/// </summary>
	public uint[] ActivityScores = new uint[8];
	public uint PinJiuBestCombo;
	/// <summary>The treasure hunt's searches, ever (the SnatchTreasure feats).</summary>
	public uint IndianaSearches;
	/// <summary>
	/// The last drinking game counted (22/18) and not yet rewarded (22/19): its best combo + 1.
	/// </summary>
	public uint PinJiuPending;
	/// <summary>
	/// The click game counted (22/42) and its score not yet rewarded (22/44, 22/45).
	/// </summary>
	public bool ClickCounted;
	/// <summary>The hamburger feast counted (20/71) and not ended yet (20/72).</summary>
	public bool HamburgerCounted;
	public uint ClickPending;
	/// <summary>
	/// Steel: a game counted (22/31 kind 5) and its score not yet rewarded (kinds 4, 2); the day's
	/// best score.
	/// </summary>
	public bool SteelCounted;
	public uint SteelPending;
	public uint SteelTodayBest;
	public byte[] ScrollLevels = new byte[6];
	public byte[] ScrollActive = new byte[3];
	/// <summary>
	/// The expedition: the stage reached (from 0), the difficulty (0 = not chosen), resets left.
	/// </summary>
	public byte ExpeditionIndex;
	public byte ExpeditionDifficulty;
	public byte ExpeditionResets = 1;
	/// <summary>
	/// The expedition's hurt heroes (npc id, hp; a hero not listed is whole) and the next stage's
	/// foes' hp left from a lost fight (none: whole).
	/// </summary>
	public Dictionary<ushort, uint> ExpeditionHp = new Dictionary<ushort, uint>();
	public List<uint> ExpeditionFoeHp = new List<uint>();
	/// <summary>
	/// The material trials: the last team sent (20/60 offers it again) and the trial entered.
	/// </summary>
	public uint[] MaterialTeam = new uint[3];
	public byte MaterialEntered;
	/// <summary>
	/// The star boxes taken in each town (bits 1-3), as 10/56 sends them.
	/// </summary>
	public Dictionary<byte, byte> TownBoxes = new Dictionary<byte, byte>();
	/// <summary>
	/// The title worn (an AchievementData2 id, 0 = none).
	/// </summary>
	public ushort Title;
	/// <summary>
	/// The drums beaten (each until its time runs out, OLE dates) and the drums taken today.
	/// </summary>
	public List<double> Drums = new List<double>();
	public ushort DrumsTaken;
	/// <summary>
	/// The treasure hunt: the map shards held (2/3 block 38), the day's combines left and the
	/// hunts and finds the role took part in (6/50).
	/// </summary>
	public SortedDictionary<ushort, ushort> Shards = new SortedDictionary<ushort, ushort>();
	public byte CombinesLeft = 5;
	public ushort IndianaShard;
	/// <summary>The rival of the snatch under way (0: a nameless one) and its stage (0: none).</summary>
	public uint IndianaRival;
	public ushort IndianaSnatchStage;
	public List<IndianaLog> IndianaLogs = new List<IndianaLog>();
	/// <summary>
	/// The surprise gifts: the growth funds' stages taken (2/45's foundation flags), the money
	/// tree's stage and gold leaves, when the role entered the game (the online reward).
	/// </summary>
	public ushort[] FundFlags = new ushort[3];
	public byte MoneyTreeStage;
	public uint MoneyTreeLeaves;
	public DateTime OnlineSince;
	/// <summary>
	/// The escort: the role's convoys and robberies, the escorts and robberies left today (and the
	/// escorts started today, for the mission), the convoys found to rob or take revenge on, who
	/// robbed the role, and when the search may run again.
	/// </summary>
	public List<Escort> Escorts = new List<Escort>();
	public List<Robbery> Robberies = new List<Robbery>();
	public byte EscortsLeft = 3;
	public byte RobberiesLeft = 3;
	public byte EscortsToday;
	public List<RobberyTarget> RobberyTargets = new List<RobberyTarget>();
	public List<RobberyTarget> RevengeTargets = new List<RobberyTarget>();
	public List<EscortRecord> RobbedBy = new List<EscortRecord>();
	public DateTime RobberyRefresh;
}

/// <summary>
/// A convoy on its way (TransportData row), its team of four, when it arrives, its state
/// (ETransportState) and the roles that robbed it.
/// </summary>
public class Escort
{
	public byte Index;
	public ushort Mission;
	public ushort[] Team = new ushort[4];
	public DateTime Finish;
	public byte State;
	public List<uint> RobbedBy = new List<uint>();
}

/// <summary>
/// A robbery of another player's convoy: its team, when it is over, won or lost, whose convoy.
/// </summary>
public class Robbery
{
	public byte Index;
	public ushort Mission;
	public ushort[] Team = new ushort[4];
	public DateTime Finish;
	public byte State;
	public string Owner;
}

/// <summary>A convoy found to rob: its place in the list, its owner and the owner's escort.</summary>
public class RobberyTarget
{
	public byte Index;
	public uint Owner;
	public byte Escort;
}

/// <summary>Who robbed the role's convoy on which mission.</summary>
public class EscortRecord
{
	public uint Robber;
	public ushort Mission;
}

/// <summary>
/// One line of the treasure hunt's history: who, a hunt or a find, won, a shard got.
/// </summary>
public class IndianaLog
{
	public bool Self;
	public EIndianaType Type;
	public bool Success;
	public bool GotShard;
	public string Player;
	public ushort Shard;
}

public static class Activities
{
	/// <summary>
	/// Gives the rewards (Items.Give) when the bag has room for them all; false when it hasn't.
	/// </summary>
	static bool Give(Session s, IEnumerable<RewardData> rewards)
	{
		List<RewardData> given = rewards.Where(r => r.kind != EReward.None).ToList();
		if (!Items.HasRoom(s.Role, given))
			return false;
		foreach (RewardData reward in given)
			Items.Give(s, reward);
		return true;
	}

	/// <summary>
	/// Sets one flag of the role and pushes it (2/3 block 51).
	/// </summary>
	public static void SetFlag(Session s, ushort key, uint value)
	{
		s.Role.Flags[key] = value;
		s.Send(2, 3, (byte)51, key, value);
	}

	public static bool GetFlag(RoleState role, ushort key)
	{
		uint value;
		return role.Flags.TryGetValue(key, out value) && value != 0;
	}

	static void AddRewards(Packet packet, IList<RewardData> rewards)
	{
		packet.Add((byte)rewards.Count);
		foreach (RewardData reward in rewards)
			packet.Add(reward);
	}

	/// <summary>
	/// A new day: the daily award flags are cleared, the login days counted, the daily missions
	/// dealt again. Runs before the role's own blocks so that RoleData goes out with it.
	/// </summary>
	[LoginBlocks(-1)]
	static void NewDay(Session s)
	{
		RoleState role = s.Role;
		int today = (int)DateTime.Now.Date.ToOADate();
		if (role.LastLoginDay == today && role.Missions != null)
			return;
		if (role.LastLoginDay != 0)
		{
			role.Data.dailyLoginDays++;
			role.Data.continueLoginDays = role.LastLoginDay == today - 1 ? (byte)(role.Data.continueLoginDays + 1) : (byte)0;
		}
		role.LastLoginDay = today;
		role.Data.dailyAwardFlag = 0;
		role.ActivityTimes = new byte[50];
		role.DrumsTaken = 0;
		role.CombinesLeft = 5;
		role.SteelTodayBest = 0;
		NewSurpriseDay(role);
		role.EscortsLeft = EscortsADay;
		role.RobberiesLeft = RobberiesADay;
		role.EscortsToday = 0;
		DealMissions(role);
	}

	#region 每日登入 2/31, 2/32

	/// <summary>
	/// The daily rows of the role's 30-day cycle, as LoginAward.CollactionAward picks them.
	/// </summary>
	static List<LoginRewareData> DailyRows(RoleState role)
	{
		int month = 0;
		for (int i = role.Data.dailyLoginDays + 1; i / 31 > 0; i -= 30)
			month++;
		return Tables.Rows<LoginRewareData>("LoginRewareData")
			.Where(r => r.kind == ELoginreward.DailyLogin && r.days > month * 30 && r.days <= month * 30 + 30)
			.OrderBy(r => r.Id).ToList();
	}

	[Request(2, 31)]
	static void DailyLogin(Session s, Packet p)
	{
		RoleData data = s.Role.Data;
		List<LoginRewareData> rows = DailyRows(s.Role);
		int index = data.dailyLoginDays % 30;
		if (index >= rows.Count)
		{
			s.Send(2, 31, (byte)4);
			return;
		}
		LoginRewareData row = rows[index];
		bool daily = !data.dailyAwardFlag.GetFlag(1);
		bool vip = !daily && row.vipLevel != 0 && data.vip >= row.vipLevel && !data.dailyAwardFlag.GetFlag(2);
		if (!daily && !vip)
		{
			s.Send(2, 31, (byte)2);
			return;
		}
		if (!Give(s, new[] { row.rewardData }))
		{
			s.Send(2, 31, (byte)255);
			return;
		}
		data.dailyAwardFlag = data.dailyAwardFlag.SetFlag(daily ? 1 : 2, true);
		s.Send(2, 31, (byte)1, data.dailyAwardFlag, (byte)EAwardType.Optional, (byte)1, row.rewardData);
	}

	[Request(2, 32)]
	static void ContinueLogin(Session s, Packet p)
	{
		ushort id = p.Get<ushort>();
		RoleData data = s.Role.Data;
		LoginRewareData row = Array.Find(Tables.Rows<LoginRewareData>("LoginRewareData"), r => r.Id == id && r.kind == ELoginreward.ContinueLogin);
		if (row == null || row.days != data.continueLoginDays + 1)
		{
			s.Send(2, 32, (byte)2);
			return;
		}
		if (data.dailyAwardFlag.GetFlag(3))
		{
			s.Send(2, 32, (byte)3);
			return;
		}
		if (!Give(s, new[] { row.rewardData }))
		{
			s.Send(2, 32, (byte)255);
			return;
		}
		data.dailyAwardFlag = data.dailyAwardFlag.SetFlag(3, true);
		s.Send(2, 32, (byte)1, data.dailyAwardFlag, (byte)1, row.rewardData);
	}

	#endregion

	#region 每日任務 2/3#4, 11/51-53

	static MissionData[] MissionRows()
	{
		return Tables.Rows<MissionData>("MissionData");
	}

	/// <summary>
	/// The day's missions: the first row of each daily kind (Type2) in its slot, in table order;
	/// the special mission is the first Special row.
	/// </summary>
	static void DealMissions(RoleState role)
	{
		role.Missions = new DailyMission[30];
		role.MissionRefreshCount = 1;
		role.MissionCompleteCount = 0;
		role.MissionScore = 0;
		int slot = 0;
		HashSet<byte> kinds = new HashSet<byte>();
		foreach (MissionData row in MissionRows())
		{
			if (row.Sort == EMissionSort.Mission && row.Type2 != 0 && kinds.Add(row.Type2) && slot < role.Missions.Length)
				role.Missions[slot++].Id = row.Id;
			if (row.Sort != EMissionSort.Special && row.FlagId != 0)
				role.Flags.Remove(row.FlagId);
		}
		role.SpecialMission = new SpecialMission { _Data = new SpecialMission.RSMission[3] };
		foreach (MissionData row in MissionRows())
		{
			if (row.Sort == EMissionSort.Special)
			{
				role.SpecialMission.Id = row.Id;
				break;
			}
		}
	}

	/// <summary>
	/// A mission's count: what the kept state tells (the role's experience; the day's counted
	/// activity tries; the day's escorts); kinds the stand-in doesn't follow stay at 0.
	/// </summary>
	static uint MissionNumber(RoleState role, MissionData row)
	{
		switch (row.Condition)
		{
			case EMissionType.Experience:
				return role.Data.exp;
			case EMissionType.Activity:
				return (uint)role.ActivityTimes.Sum(t => t);
			case EMissionType.UITransport:
				return role.EscortsToday;
			default:
				return 0u;
		}
	}

	/// <summary>
	/// Reached: the count against its goal where Mission.GetConditionNumber reads it (Parametric[0]
	/// for experience, [1] for activities and escorts).
	/// </summary>
	static bool MissionDone(RoleState role, MissionData row)
	{
		uint goal = row.Condition == EMissionType.Experience ? row.Parametric[0]
			: row.Condition == EMissionType.Activity || row.Condition == EMissionType.UITransport ? row.Parametric[1] : 0u;
		return goal != 0 && MissionNumber(role, row) >= goal;
	}

	static void SendMissions(Session s)
	{
		RoleState role = s.Role;
		Packet packet = new Packet();
		packet.Add((byte)4);
		packet.Add(role.SpecialMission);
		MissionData[] rows = MissionRows();
		for (int i = 0; i < role.Missions.Length; i++)
		{
			MissionData row = Array.Find(rows, r => r.Id == role.Missions[i].Id);
			if (role.Missions[i].Id != 0)
				role.Missions[i].Number = MissionNumber(role, row);
			packet.Add(role.Missions[i]);
		}
		packet.Add(role.MissionRefreshCount);
		packet.Add(role.MissionCompleteCount);
		packet.Add(role.MissionScore);
		s.Send(2, 3, packet);
	}

	[LoginBlocks(10)]
	static void MissionBlock(Session s)
	{
		if (s.Role.Missions == null)
			DealMissions(s.Role);
		SendMissions(s);
	}

	/// <summary>
	/// 11/51 u8 slot (from 1): the mission's reward, once its count is reached.
	/// </summary>
	[Request(11, 51)]
	static void MissionReward(Session s, Packet p)
	{
		int index = p.Get<byte>() - 1;
		RoleState role = s.Role;
		MissionData row = index >= 0 && index < role.Missions.Length ? Array.Find(MissionRows(), r => r.Id == role.Missions[index].Id) : default(MissionData);
		if (row.Id == 0 || GetFlag(role, row.FlagId) || role.Data.level < row.Level || !MissionDone(role, row))
		{
			s.Send(11, 51, (byte)0);
			return;
		}
		if (!Give(s, new[] { row.Reward }))
		{
			s.Send(11, 51, (byte)0);
			return;
		}
		SetFlag(s, row.FlagId, 1);
		role.MissionScore += row.Fraction;
		role.MissionCompleteCount++;
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddRewards(reply, row.Reward.kind != EReward.None ? new[] { row.Reward } : new RewardData[0]);
		s.Send(11, 51, reply);
		SendMissions(s);
	}

	/// <summary>
	/// 11/52 u8 slot: the slot's mission goes to the next row of its kind (Id + 1), using the day's
	/// free refresh (after it, the client pays through the mall).
	/// </summary>
	[Request(11, 52)]
	static void MissionRefresh(Session s, Packet p)
	{
		int index = p.Get<byte>() - 1;
		RoleState role = s.Role;
		MissionData[] rows = MissionRows();
		MissionData row = index >= 0 && index < role.Missions.Length ? Array.Find(rows, r => r.Id == role.Missions[index].Id) : default(MissionData);
		MissionData next = Array.Find(rows, r => r.Id == row.Id + 1);
		if (row.Id == 0 || next.Id == 0 || next.Type2 != row.Type2 || role.MissionRefreshCount == 0 || role.Data.level < next.Level)
		{
			s.Send(11, 52, (byte)0);
			return;
		}
		role.MissionRefreshCount--;
		role.Missions[index].Id = next.Id;
		s.Send(11, 52, (byte)1);
		SendMissions(s);
	}

	/// <summary>
	/// 11/53: every score reward that the day's score reaches and that isn't taken yet.
	/// </summary>
	[Request(11, 53)]
	static void MissionScoreReward(Session s, Packet p)
	{
		RoleState role = s.Role;
		List<RewardData> given = new List<RewardData>();
		foreach (MissionData row in MissionRows())
		{
			if (row.Sort != EMissionSort.Reward || row.Fraction > role.MissionScore || GetFlag(role, row.FlagId))
				continue;
			if (!Give(s, new[] { row.Reward }))
				break;
			SetFlag(s, row.FlagId, 1);
			given.Add(row.Reward);
		}
		Packet reply = new Packet();
		reply.Add(given.Count > 0 ? (byte)1 : (byte)0);
		AddRewards(reply, given);
		s.Send(11, 53, reply);
	}

	#endregion

	#region 名人榜 19/3

	/// <summary>
	/// 19/3 u8 kind: an arena's ranking, the kind being the arena's index as UIArena and UILeaderboard's
	/// tabs send it (1-3: three, six and nine a side). The arena's first 50 ranks as the roles hold
	/// them (type 1: id, name, level, no feat points, level, gender, head icon, frame, the arena team's
	/// heroes), or for the first ten the arena NPC that Pvp puts there (type 0: NpcData 5401-5499 by
	/// the rank, at its growth level for the asker, no heroes or points); a rank with no holder up to
	/// the last one held (one that a role left for a higher one) has a role's row with no role, as the
	/// client numbers its rows from 1. Before them the asker's last and present rank there (0 before
	/// it enters that arena).
	/// </summary>
	[Request(19, 3)]
	static void Ranking(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		Packet reply = new Packet();
		reply.Add(kind);
		if (kind < 1 || kind > 3)
		{
			reply.Add((ushort)0);
			reply.Add((ushort)0);
			reply.Add((byte)0);
			s.Send(19, 3, reply);
			return;
		}
		reply.Add(s.Role.Arena(kind).LastRank);
		reply.Add(s.Role.Arena(kind).NowRank);
		List<Packet> entries = new List<Packet>();
		int last = 0;
		for (ushort rank = 1; rank <= 50; rank++)
		{
			RoleState holder = Pvp.HolderOf(kind, rank);
			Packet entry = new Packet();
			if (holder != null)
			{
				List<HeroState> heroes = Pvp.ArenaHeroes(holder, kind);
				entry.Add((byte)1);
				entry.Add(holder.Id);
				entry.Add(holder.Name);
				entry.Add((uint)holder.Data.level);
				entry.Add(0u);
				entry.Add(holder.Data.level);
				entry.Add(holder.Gender);
				entry.Add(holder.Data.iconID);
				entry.Add(holder.Data.frameID);
				entry.Add((byte)heroes.Count);
				foreach (HeroState hero in heroes)
				{
					entry.Add(hero.Data.level);
					entry.Add((byte)hero.Data.npcId);
					entry.Add(hero.Data.star);
				}
			}
			else if (rank <= Pvp.NpcRanks && Pvp.ArenaNpcs.Length > 0)
			{
				ushort npc = Pvp.NpcTeam(kind, rank)[0];
				entry.Add((byte)0);
				entry.Add(npc);
				entry.Add(Pvp.NpcLevel(s.Role, npc));
				entry.Add((byte)0);
				entry.Add(Array.Find(Pvp.ArenaNpcs, n => n.Id == npc).icon);
				entry.Add((byte)0);
				entry.Add((ushort)0);
			}
			else
			{
				entry.Add((byte)1);
				entry.Add(0u);
				entry.Add(string.Empty);
				entry.Add(new uint[2]);
				entry.Add((ushort)0);
				entry.Add(new byte[4]);
				entries.Add(entry);
				continue;
			}
			entries.Add(entry);
			last = entries.Count;
		}
		entries.RemoveRange(last, entries.Count - last);
		reply.Add((byte)entries.Count);
		foreach (Packet entry in entries)
			reply.Add(entry, entry.Length);
		s.Send(19, 3, reply);
	}

	#endregion

	#region 活動次數 20/3, 20/59; 活動排行 2/3#68

	static ActivityData ActivityRow(EActivityType kind)
	{
		return Array.Find(Tables.Rows<ActivityData>("ActivityData"), r => r.Id == (byte)kind);
	}

	/// <summary>
	/// Counts one try of the activity and tells the client (20/59 kind, tries). False when the day's
	/// tries are used up.
	/// </summary>
	internal static bool CountTry(Session s, EActivityType kind)
	{
		ActivityData row = ActivityRow(kind);
		if (row == null || row.SaveIndex == 0)
			return false;
		byte[] times = s.Role.ActivityTimes;
		if (row.timesLimit != 0 && times[row.SaveIndex - 1] >= row.timesLimit)
			return false;
		times[row.SaveIndex - 1]++;
		s.Send(20, 59, (byte)kind, times[row.SaveIndex - 1]);
		// The activity missions' counts follow.
		SendMissions(s);
		return true;
	}

	internal static bool TriesLeft(RoleState role, EActivityType kind)
	{
		ActivityData row = ActivityRow(kind);
		return row != null && row.SaveIndex != 0 && (row.timesLimit == 0 || role.ActivityTimes[row.SaveIndex - 1] < row.timesLimit);
	}

	/// <summary>
	/// The day's tries (20/3), the title worn (3/0 kind 9) and the score games' ranking (2/3 block
	/// 68: the role's own scores; the stand-in keeps no friends' scores of its own).
	/// </summary>
	[LoginBlocks(11)]
	static void ActivityBlocks(Session s)
	{
		s.Send(20, 3, s.Role.ActivityTimes);
		if (s.Role.Title != 0)
			s.Send(3, 0, (ushort)9, s.Role.Title);
		Packet ranking = new Packet();
		ranking.Add((byte)68);
		ranking.Add(s.Role.Id);
		foreach (uint score in s.Role.ActivityScores)
			ranking.Add(score);
		ranking.Add((byte)0);
		s.Send(2, 3, ranking);
	}

	#endregion

	#region 拼酒 22/15-19

	/// <summary>
	/// 22/17: may the drinking game open; 250 when the day's tries are used (it opens to practise).
	/// </summary>
	[Request(22, 17)]
	static void PinJiuOpen(Session s, Packet p)
	{
		s.Send(22, 17, TriesLeft(s.Role, EActivityType.PinJiu) ? (byte)1 : (byte)250);
	}

	[Request(22, 15)]
	static void PinJiuStart(Session s, Packet p)
	{
		s.Send(22, 15, (byte)1);
	}

	/// <summary>
	/// 22/18 u32 score, u32 best combo: the client's result; a counted try keeps the best score.
	/// </summary>
	[Request(22, 18)]
	static void PinJiuEnd(Session s, Packet p)
	{
		uint score = p.Get<uint>();
		uint combo = p.Get<uint>();
		RoleState role = s.Role;
		role.PinJiuPending = 0;
		if (CountTry(s, EActivityType.PinJiu))
		{
			role.PinJiuPending = combo + 1;
			role.ActivityScores[(int)EActivityScore.ActivityPinJiuScore] = Math.Max(role.ActivityScores[(int)EActivityScore.ActivityPinJiuScore], score);
			role.PinJiuBestCombo = Math.Max(role.PinJiuBestCombo, combo);
		}
		s.Send(22, 18, (byte)1, 0u);
	}

	/// <summary>
	/// 22/19: the counted game's rewards (the activity row's), and the titles its combo reached
	/// (AchievementData2 WineFraction rows: their complete flags); 248 for a game not counted.
	/// </summary>
	[Request(22, 19)]
	static void PinJiuReward(Session s, Packet p)
	{
		RoleState role = s.Role;
		if (role.PinJiuPending == 0)
		{
			s.Send(22, 19, (byte)248);
			return;
		}
		uint combo = role.PinJiuPending - 1;
		role.PinJiuPending = 0;
		foreach (AchievementData2 title in Tables.Rows<AchievementData2>("AchievementData2"))
		{
			if (title.Condition == EAchievementkind.WineFraction && combo >= title.ConditionParamete[0] && !GetFlag(role, title.CompleteMark))
				SetFlag(s, title.CompleteMark, 1);
		}
		List<RewardData> given = new List<RewardData>();
		if (Give(s, ActivityRow(EActivityType.PinJiu).rewards))
			given.AddRange(ActivityRow(EActivityType.PinJiu).rewards.Where(r => r.kind != EReward.None));
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddRewards(reply, given);
		s.Send(22, 19, reply);
	}

	/// <summary>
	/// 22/16 u16 activity: the best score and combo of the drinking game.
	/// </summary>
	[Request(22, 16)]
	static void PinJiuRecord(Session s, Packet p)
	{
		s.Send(22, 16, (byte)1, s.Role.ActivityScores[(int)EActivityScore.ActivityPinJiuScore], s.Role.PinJiuBestCombo);
	}

	#endregion

	#region 玄天秘卷 2/3#45, 8/6-8/8

	/// <summary>
	/// The mystery scroll (2/3 block 45): six skill levels, the points spent and left (a role has
	/// one point a level), the three skills set.
	/// </summary>
	static void SendScroll(Session s)
	{
		RoleState role = s.Role;
		int spent = role.ScrollLevels.Sum(l => l);
		Packet packet = new Packet();
		packet.Add((byte)45);
		packet.Add(role.ScrollLevels);
		packet.Add((byte)spent);
		packet.Add((byte)Math.Max(0, role.Data.level - spent));
		packet.Add(role.ScrollActive);
		s.Send(2, 3, packet);
	}

	[LoginBlocks(12)]
	static void ScrollBlock(Session s)
	{
		SendScroll(s);
	}

	/// <summary>
	/// 8/6: every point back (free under level 45; from 45 the client pays through the mall).
	/// </summary>
	[Request(8, 6)]
	static void ScrollReset(Session s, Packet p)
	{
		RoleState role = s.Role;
		if (role.ScrollLevels.All(l => l == 0) || role.Data.level >= Consts.MysteryScroll_FreeForResetLv)
		{
			s.Send(8, 6, (byte)0);
			return;
		}
		role.ScrollLevels = new byte[6];
		role.ScrollActive = new byte[3];
		SendScroll(s);
		s.Send(8, 6, (byte)1);
	}

	/// <summary>
	/// 8/7 u8 series (1-6): one level more for a point, up to 4, when the role's level reaches the
	/// next level's SkillData row.
	/// </summary>
	[Request(8, 7)]
	static void ScrollUpgrade(Session s, Packet p)
	{
		int series = p.Get<byte>() - 1;
		RoleState role = s.Role;
		if (series < 0 || series >= 6 || role.ScrollLevels[series] >= 4 || role.ScrollLevels.Sum(l => l) >= role.Data.level)
		{
			s.Send(8, 7, (byte)0);
			return;
		}
		Dictionary<ushort, SkillData> skills = Tables.Read("SkillData", DataReader.ReadSkillDataArray).ToDictionary(r => r.Id);
		ushort id = Consts.MysteryScroll_Series_Final[series];
		for (int level = 4; level > role.ScrollLevels[series] + 1 && skills.ContainsKey(id); level--)
			id = skills[id].UpgradeCond.PreSkillID;
		SkillData next;
		if (!skills.TryGetValue(id, out next) || role.Data.level < next.learnLv)
		{
			s.Send(8, 7, (byte)0);
			return;
		}
		role.ScrollLevels[series]++;
		SendScroll(s);
		s.Send(8, 7, (byte)1);
	}

	/// <summary>
	/// 8/8 3×u8: the skills set in the three slots (a series learnt, or 0).
	/// </summary>
	[Request(8, 8)]
	static void ScrollActive(Session s, Packet p)
	{
		RoleState role = s.Role;
		byte[] active = new byte[3];
		for (int i = 0; i < 3; i++)
		{
			active[i] = p.Get<byte>();
			if (active[i] > 6 || (active[i] != 0 && role.ScrollLevels[active[i] - 1] == 0))
			{
				s.Send(8, 8, (byte)0);
				return;
			}
		}
		role.ScrollActive = active;
		SendScroll(s);
		s.Send(8, 8, (byte)1);
	}

	#endregion

	#region 武林長征 2/3#67, 10/70-75

	static void SendExpedition(Session s)
	{
		RoleState role = s.Role;
		s.Send(2, 3, (byte)67, role.ExpeditionIndex, role.ExpeditionDifficulty, role.ExpeditionResets);
	}

	[LoginBlocks(13)]
	static void ExpeditionBlock(Session s)
	{
		SendExpedition(s);
	}

	/// <summary>
	/// 10/70 i32 difficulty: a new expedition at its first stage (a reset once one is under way),
	/// every hero whole; the stages' award flags are cleared.
	/// </summary>
	[Request(10, 70)]
	static void ExpeditionReset(Session s, Packet p)
	{
		int difficulty = p.Get<int>();
		RoleState role = s.Role;
		if (difficulty < 1 || difficulty > 2 || (role.ExpeditionDifficulty != 0 && role.ExpeditionResets == 0))
		{
			s.Send(10, 70, (byte)7);
			return;
		}
		if (role.ExpeditionDifficulty != 0)
			role.ExpeditionResets--;
		role.ExpeditionIndex = 0;
		role.ExpeditionDifficulty = (byte)difficulty;
		role.ExpeditionHp.Clear();
		role.ExpeditionFoeHp.Clear();
		foreach (ushort flag in Consts.Expedition_AwardFlagsAy)
		{
			if (GetFlag(role, flag))
				SetFlag(s, flag, 0);
		}
		SendExpedition(s);
		s.Send(10, 70, (byte)1, (byte)0);
	}

	/// <summary>
	/// The role's heroes' health in the expedition (u8 n, n×(u16 id, u32 hp)); a whole hero's hp
	/// is the most (the client caps it).
	/// </summary>
	static void AddHeroHp(Packet packet, RoleState role)
	{
		packet.Add((byte)role.Heroes.Count);
		foreach (HeroState hero in role.Heroes)
		{
			uint hp;
			packet.Add(hero.Data.npcId);
			packet.Add(role.ExpeditionHp.TryGetValue(hero.Data.npcId, out hp) ? hp : uint.MaxValue);
		}
	}

	/// <summary>
	/// The stage's three foes: HeroData rows by the stage, at the role's level, their hp the most
	/// for the stage (both as 10/73 shows them).
	/// </summary>
	static List<HeroData> ExpeditionFoes(int stage)
	{
		HeroData[] heroes = Tables.Read("HeroData", DataReader.ReadHeroDataArray);
		List<HeroData> foes = new List<HeroData>();
		for (int i = 0; i < Math.Min(3, heroes.Length); i++)
			foes.Add(heroes[(stage + i) % heroes.Length]);
		return foes;
	}

	static uint ExpeditionFoeMaxHp(RoleState role, int stage)
	{
		return (uint)(role.Data.level * 100 * stage * role.ExpeditionDifficulty);
	}

	static uint ExpeditionFoeHp(RoleState role, int stage, int foe)
	{
		return foe < role.ExpeditionFoeHp.Count ? role.ExpeditionFoeHp[foe] : ExpeditionFoeMaxHp(role, stage);
	}

	[Request(10, 75)]
	static void ExpeditionHeroHp(Session s, Packet p)
	{
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddHeroHp(reply, s.Role);
		s.Send(10, 75, reply);
	}

	/// <summary>
	/// The stage's rewards: the expedition activity row's, more for the later stages and the hard
	/// difficulty.
	/// </summary>
	static List<RewardData> ExpeditionRewards(RoleState role, int stage)
	{
		List<RewardData> rewards = new List<RewardData>();
		foreach (RewardData reward in ActivityRow(EActivityType.Expedition).rewards)
		{
			if (reward.kind != EReward.None)
				rewards.Add(new RewardData(reward.kind, reward.parameters[0], reward.parameters[1] * (uint)stage * role.ExpeditionDifficulty));
		}
		return rewards;
	}

	/// <summary>
	/// 10/73 i32 stage (from 1): the stage's foe (another role of this server, else a name of the
	/// the bandit chief) with heroes of the HeroData table at the role's level, and its rewards.
	/// </summary>
	[Request(10, 73)]
	static void ExpeditionStage(Session s, Packet p)
	{
		int stage = p.Get<int>();
		RoleState role = s.Role;
		if (role.ExpeditionDifficulty == 0 || stage < 1 || stage > 8 || stage > role.ExpeditionIndex + 1)
		{
			s.Send(10, 73, (byte)0);
			return;
		}
		List<HeroData> foes = ExpeditionFoes(stage);
		RoleState foe = Server.Inst.State.Roles.Find(r => r != role && r.ServerId == role.ServerId);
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddHeroHp(reply, role);
		reply.Add((byte)stage);
		reply.Add(foe != null ? foe.Name : "Bandit chief");
		reply.Add((byte)foes.Count);
		for (int i = 0; i < foes.Count; i++)
		{
			reply.Add((ushort)foes[i].ID);
			reply.Add(role.Data.level);
			reply.Add((byte)1);
			reply.Add(Math.Min(ExpeditionFoeHp(role, stage, i), ExpeditionFoeMaxHp(role, stage)));
			reply.Add(ExpeditionFoeMaxHp(role, stage));
		}
		List<RewardData> rewards = ExpeditionRewards(role, stage);
		for (int i = 0; i < 6; i++)
			reply.Add(i < rewards.Count ? rewards[i] : new RewardData(EReward.None, 0, 0));
		s.Send(10, 73, reply);
	}

	/// <summary>
	/// 10/71 u8 stage (from 1), u32 per team slot (hero ids): the next stage's fight, with a living
	/// hero of the role's. Answers u8 1, the foes (u8 n, n×(hero, u32 hp, equipment, 3×u8
	/// relations), u8 0 guild buildings) and the battle's two random indexes; u8 0 otherwise.
	/// </summary>
	[Request(10, 71)]
	static void ExpeditionFight(Session s, Packet p)
	{
		byte stage = p.Get<byte>();
		RoleState role = s.Role;
		List<uint> team = new List<uint>();
		while (p.Length >= 4)
			team.Add(p.Get<uint>());
		uint hp;
		bool alive = team.Any(id => role.FindHero((ushort)id) != null && (!role.ExpeditionHp.TryGetValue((ushort)id, out hp) || hp > 0));
		if (role.ExpeditionDifficulty == 0 || stage != role.ExpeditionIndex + 1 || stage > 8 || !alive)
		{
			s.Send(10, 71, (byte)0);
			return;
		}
		List<HeroData> foes = ExpeditionFoes(stage);
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)foes.Count);
		for (int i = 0; i < foes.Count; i++)
		{
			WarriorSaveData hero = new WarriorSaveData();
			hero.npcId = foes[i].ID;
			hero.level = role.Data.level;
			hero.star = (byte)foes[i].LowestRank;
			hero.trainningValue = new uint[8];
			hero.skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 };
			hero.PillsUsed = new byte[15];
			reply.Add(hero);
			reply.Add(ExpeditionFoeHp(role, stage, i));
			reply.Add(default(WarriorSaveBagData));
			reply.Add(new byte[3]);
		}
		reply.Add((byte)0);
		reply.Add((ushort)s_Random.Next(1, 65536));
		reply.Add((ushort)s_Random.Next(1, 65536));
		s.Send(10, 71, reply);
	}

	/// <summary>
	/// 10/72 u8 stage, u8 1 won / 2 lost, the team's hp left (u8 n, n×(u16 hero, u32 hp)), the
	/// foes' (the same). Kept: a win passes the stage (its chest is 10/74's), a loss leaves the
	/// team dead (as the client marks it) and the foes hurt. Answers u8 1, u8 won, u8 0 rewards;
	/// the stage reached goes out again (block 67), on which the client asks the hp (10/75).
	/// </summary>
	[Request(10, 72)]
	static void ExpeditionFightEnd(Session s, Packet p)
	{
		byte stage = p.Get<byte>();
		byte result = p.Get<byte>();
		RoleState role = s.Role;
		if (role.ExpeditionDifficulty == 0 || stage != role.ExpeditionIndex + 1)
		{
			s.Send(10, 72, (byte)0);
			return;
		}
		byte count = p.Get<byte>();
		for (int i = 0; i < count; i++)
		{
			ushort hero = p.Get<ushort>();
			uint hp = p.Get<uint>();
			role.ExpeditionHp[hero] = result == 1 ? hp : 0;
		}
		count = p.Get<byte>();
		role.ExpeditionFoeHp.Clear();
		for (int i = 0; i < count; i++)
		{
			p.Get<ushort>();
			role.ExpeditionFoeHp.Add(p.Get<uint>());
		}
		if (result == 1)
		{
			role.ExpeditionIndex = stage;
			role.ExpeditionFoeHp.Clear();
		}
		s.Send(10, 72, (byte)1, result, (byte)0);
		SendExpedition(s);
	}

	/// <summary>
	/// 10/74 i32 stage (from 1): the rewards of a stage won and not yet taken (its award flag).
	/// </summary>
	[Request(10, 74)]
	static void ExpeditionReward(Session s, Packet p)
	{
		int stage = p.Get<int>();
		RoleState role = s.Role;
		if (stage < 1 || stage > role.ExpeditionIndex || GetFlag(role, Consts.Expedition_AwardFlagsAy[stage - 1]))
		{
			s.Send(10, 74, (byte)0);
			return;
		}
		List<RewardData> rewards = ExpeditionRewards(role, stage);
		if (!Give(s, rewards))
		{
			s.Send(10, 74, (byte)0);
			return;
		}
		SetFlag(s, Consts.Expedition_AwardFlagsAy[stage - 1], 1);
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddRewards(reply, rewards);
		s.Send(10, 74, reply);
	}

	#endregion

	#region 江湖路星數寶箱 10/56

	/// <summary>
	/// 10/56 u8 town, u8 box (1-3): the box's lucky bag (TownPuzzleRewardData), once; the client
	/// counts the stars that open it.
	/// </summary>
	[Request(10, 56)]
	static void TownBox(Session s, Packet p)
	{
		byte town = p.Get<byte>();
		byte box = p.Get<byte>();
		RoleState role = s.Role;
		TownPuzzleRewardData row = Array.Find(Tables.Rows<TownPuzzleRewardData>("TownPuzzleRewardData"), r => r.Id == town);
		byte taken;
		role.TownBoxes.TryGetValue(town, out taken);
		if (row.Id == 0 || box < 1 || box > row.reward.Length || taken.GetFlag(box))
		{
			s.Send(10, 56, (byte)0);
			return;
		}
		List<RewardData> rewards = Items.Open(row.reward[box - 1].reward);
		if (!Give(s, rewards))
		{
			s.Send(10, 56, (byte)0);
			return;
		}
		role.TownBoxes[town] = taken.SetFlag(box, true);
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(town);
		reply.Add(role.TownBoxes[town]);
		AddRewards(reply, rewards);
		s.Send(10, 56, reply);
	}

	#endregion

	#region 成就 17/2-4

	/// <summary>
	/// What the kept state counts for a feat's condition; kinds the stand-in doesn't follow count 0.
	/// </summary>
	static uint FeatCount(RoleState role, EAchievementkind kind)
	{
		switch (kind)
		{
			case EAchievementkind.Leve: return role.Data.level;
			case EAchievementkind.SignIN_AllDay: return role.Data.dailyLoginDays + 1u;
			case EAchievementkind.SignIN: return role.Data.continueLoginDays + 1u;
			case EAchievementkind.Heronumber: return (uint)role.Heroes.Count;
			case EAchievementkind.WineFraction: return role.PinJiuBestCombo;
			case EAchievementkind.SnatchTreasure: return role.IndianaSearches;
			case EAchievementkind.PVP_WinCount_Mix: return role.PvpRecord.RecordData[0].TotalWinTime;
		}
		return 0;
	}

	/// <summary>
	/// 17/4: the feats whose counts are reached get their complete flags, then the counts
	/// (AchievementCondition, in its order).
	/// </summary>
	[Request(17, 4)]
	static void Feats(Session s, Packet p)
	{
		RoleState role = s.Role;
		foreach (AchievementData2 feat in Tables.Rows<AchievementData2>("AchievementData2"))
		{
			if (feat.Seitch != 0 && !GetFlag(role, feat.CompleteMark) && FeatCount(role, feat.Condition) >= feat.ConditionParamete[0] && FeatCount(role, feat.Condition) > 0)
				SetFlag(s, feat.CompleteMark, 1);
		}
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(new uint[4]);                 // silver and gold spent, battles lost, team power
		reply.Add((ushort)role.Heroes.Count);
		reply.Add(new uint[2]);                 // martial arts, treasure helped
		reply.Add(role.IndianaSearches);        // treasure searched
		reply.Add(role.PinJiuBestCombo);
		reply.Add(new uint[7]);                 // steel, guild, friends
		reply.Add((ushort)0);                   // ranks
		reply.Add((byte)0);
		reply.Add((ushort)(role.Data.continueLoginDays + 1));
		reply.Add(new uint[2]);
		reply.Add((byte)0);
		reply.Add(new uint[6]);
		reply.Add(role.PvpRecord.RecordData[0].TotalWinTime);   // real-time solo wins
		reply.Add(new ushort[2]);               // team wins, week's score
		s.Send(17, 4, reply);
	}

	/// <summary>
	/// 17/2 u16 feat: its rewards, once it is complete.
	/// </summary>
	[Request(17, 2)]
	static void FeatReward(Session s, Packet p)
	{
		ushort id = p.Get<ushort>();
		RoleState role = s.Role;
		AchievementData2 feat = Array.Find(Tables.Rows<AchievementData2>("AchievementData2"), r => r.Id == id);
		if (feat.Id == 0 || !GetFlag(role, feat.CompleteMark) || GetFlag(role, feat.AwardMark))
		{
			s.Send(17, 2, (byte)0);
			return;
		}
		List<RewardData> rewards = feat.Reward.Where(r => r.kind != EReward.None).ToList();
		if (!Give(s, rewards))
		{
			s.Send(17, 2, (byte)0);
			return;
		}
		SetFlag(s, feat.AwardMark, 1);
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddRewards(reply, rewards);
		s.Send(17, 2, reply);
	}

	/// <summary>
	/// 17/3 u16 title (0 takes it off): a title taken (its award flag) is worn; 3/0 kind 9 tells the
	/// client.
	/// </summary>
	[Request(17, 3)]
	static void WearTitle(Session s, Packet p)
	{
		ushort id = p.Get<ushort>();
		RoleState role = s.Role;
		AchievementData2 feat = Array.Find(Tables.Rows<AchievementData2>("AchievementData2"), r => r.Id == id);
		if (id != 0 && feat.Id == 0)
		{
			s.Send(17, 3, (byte)249);
			return;
		}
		if (id != 0 && !GetFlag(role, feat.CompleteMark))
		{
			s.Send(17, 3, (byte)254);
			return;
		}
		if (id != 0 && !GetFlag(role, feat.AwardMark))
		{
			s.Send(17, 3, (byte)253);
			return;
		}
		role.Title = id;
		s.Send(3, 0, (ushort)9, id);
		s.Send(17, 3, (byte)1);
	}

	#endregion

	#region 天下丹(太鼓) 22/22-26

	const ushort DrumItem = 33057;
	const byte DrumsATime = 99;
	const int DrumMinutes = 60;

	/// <summary>
	/// 22/22 asks how the drums stand; the client has no reply of that number, so the answer comes
	/// as 3/0 kinds 71 (drums that may be beaten at once), 72 (seconds left of the last drum beaten
	/// on this server) and 73 (drums taken today).
	/// </summary>
	[Request(22, 22)]
	static void DrumState(Session s, Packet p)
	{
		double now = DateTime.Now.ToOADate();
		double last = Server.Inst.State.Roles.SelectMany(r => r.Drums).DefaultIfEmpty(now).Max();
		s.Send(3, 0, (ushort)71, DrumsATime);
		s.Send(3, 0, (ushort)72, (ushort)Math.Max(0, (last - now) * 86400));
		s.Send(3, 0, (ushort)73, s.Role.DrumsTaken);
	}

	/// <summary>
	/// 22/24: the drums beaten on this server whose time is still running: u16 n, n×(u32 role,
	/// str name, u16 minutes left, u16 level, u8 icon).
	/// </summary>
	[Request(22, 24)]
	static void DrumList(Session s, Packet p)
	{
		double now = DateTime.Now.ToOADate();
		Packet reply = new Packet();
		List<KeyValuePair<RoleState, double>> drums = new List<KeyValuePair<RoleState, double>>();
		foreach (RoleState role in Server.Inst.State.Roles.Where(r => r.ServerId == s.Role.ServerId))
		{
			role.Drums.RemoveAll(d => d <= now);
			drums.AddRange(role.Drums.Select(d => new KeyValuePair<RoleState, double>(role, d)));
		}
		reply.Add((ushort)drums.Count);
		foreach (KeyValuePair<RoleState, double> drum in drums)
		{
			reply.Add(drum.Key.Id);
			reply.Add(drum.Key.Name);
			reply.Add((ushort)Math.Ceiling((drum.Value - now) * 1440));
			reply.Add(drum.Key.Data.level);
			reply.Add(drum.Key.Data.iconID);
		}
		s.Send(22, 24, reply);
	}

	/// <summary>
	/// 22/23 u8 count: beats that many drums (items 33057); every player online hears it (40/1
	/// kind 7).
	/// </summary>
	[Request(22, 23)]
	static void DrumBeat(Session s, Packet p)
	{
		byte count = p.Get<byte>();
		if (count == 0 || count > DrumsATime || !Items.RemoveItem(s, DrumItem, count))
		{
			s.Send(22, 23, (byte)2);
			return;
		}
		double until = DateTime.Now.AddMinutes(DrumMinutes).ToOADate();
		for (int i = 0; i < count; i++)
			s.Role.Drums.Add(until);
		s.Send(22, 23, (byte)1);
		foreach (Session other in Server.Inst.Sessions.ToArray())
		{
			if (other.Role != null)
				other.Send(40, 1, (byte)7, s.Role.Name, count);
		}
	}

	/// <summary>
	/// 22/25 u32 role, str thanks: takes one of that role's drums (up to 100 a day); the thanks go
	/// to every player online (22/26).
	/// </summary>
	[Request(22, 25)]
	static void DrumTake(Session s, Packet p)
	{
		uint roleId = p.Get<uint>();
		string thanks = p.Get<string>();
		RoleState giver = Server.Inst.State.FindRole(roleId);
		double now = DateTime.Now.ToOADate();
		if (giver == null || !giver.Drums.Any(d => d > now))
		{
			s.Send(22, 25, (byte)3);
			return;
		}
		if (s.Role.DrumsTaken >= 100)
		{
			s.Send(22, 25, (byte)2);
			return;
		}
		s.Role.DrumsTaken++;
		s.Send(3, 0, (ushort)73, s.Role.DrumsTaken);
		s.Send(22, 25, (byte)1);
		foreach (Session other in Server.Inst.Sessions.ToArray())
		{
			if (other.Role != null && !string.IsNullOrEmpty(thanks))
				other.Send(22, 26, s.Role.Name, thanks);
		}
	}

	#endregion

	#region 推廣活動 34/1, 34/2

	/// <summary>
	/// The promotion this server runs (no client table holds it): open for the week around today,
	/// done once the first feat's reward is taken (flag 2631); its reward flags are 2417 on.
	/// </summary>
	static Spread Promotion()
	{
		Spread spread = new Spread();
		spread.BeginTime = DateTime.Now.Date.AddDays(-1);
		spread.EndTime = DateTime.Now.Date.AddDays(7);
		spread.Str = "Win your first feat!".ToCharArray();
		spread.Kind = 1;
		spread.parameter = new ushort[] { 2631, 0 };
		spread.Reward = new[] { new RewardData(EReward.Money, 0, 3000), new RewardData(EReward.Cash, 0, 20) };
		return spread;
	}

	const ushort PromotionRewardFlag = 2417;

	/// <summary>
	/// 34/1: the promotions (u8 open, u8 n, n×(u8 index, Spread)).
	/// </summary>
	[Request(34, 1)]
	static void Promotions(Session s, Packet p)
	{
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)1);
		reply.Add((byte)1);
		reply.Add(Promotion());
		s.Send(34, 1, reply);
	}

	/// <summary>
	/// 34/2 u8 index: the promotion's reward, once its flags are set.
	/// </summary>
	[Request(34, 2)]
	static void PromotionReward(Session s, Packet p)
	{
		byte index = p.Get<byte>();
		Spread spread = Promotion();
		RoleState role = s.Role;
		if (index != 1 || GetFlag(role, PromotionRewardFlag) || spread.parameter.Any(f => f != 0 && !GetFlag(role, f)))
		{
			s.Send(34, 2, (byte)0);
			return;
		}
		if (!Give(s, spread.Reward))
		{
			s.Send(34, 2, (byte)0);
			return;
		}
		SetFlag(s, PromotionRewardFlag, 1);
		s.Send(34, 2, (byte)1);
	}

	#endregion

	#region 點擊加一 22/42-45

	const uint ClickSeconds = 10;

	[Request(22, 43)]
	static void ClickOpen(Session s, Packet p)
	{
		s.Send(22, 43, TriesLeft(s.Role, EActivityType.ClickAddOne) ? (byte)1 : (byte)250);
	}

	/// <summary>
	/// 22/42 u8 1: a game starts (a try counted while the day's tries last): u8 1, u32 seconds,
	/// u32 best score.
	/// </summary>
	[Request(22, 42)]
	static void ClickStart(Session s, Packet p)
	{
		s.Role.ClickCounted = CountTry(s, EActivityType.ClickAddOne);
		s.Send(22, 42, (byte)1, ClickSeconds, s.Role.ActivityScores[(int)EActivityScore.ActivityClickAddOneScore]);
	}

	/// <summary>
	/// 22/44 u32 score: the client's result; a counted game keeps its best score and has the
	/// activity row's rewards waiting (u8 1, u32 0, u32 rewards, str challenger).
	/// </summary>
	[Request(22, 44)]
	static void ClickEnd(Session s, Packet p)
	{
		uint score = p.Get<uint>();
		RoleState role = s.Role;
		int rewards = 0;
		if (role.ClickCounted)
		{
			role.ClickPending = score + 1;
			role.ActivityScores[(int)EActivityScore.ActivityClickAddOneScore] = Math.Max(role.ActivityScores[(int)EActivityScore.ActivityClickAddOneScore], score);
			rewards = ActivityRow(EActivityType.ClickAddOne).rewards.Count(r => r.kind != EReward.None);
		}
		role.ClickCounted = false;
		s.Send(22, 44, (byte)1, 0u, (uint)rewards, string.Empty);
	}

	[Request(22, 45)]
	static void ClickReward(Session s, Packet p)
	{
		RoleState role = s.Role;
		if (role.ClickPending == 0)
		{
			s.Send(22, 45, (byte)248);
			return;
		}
		role.ClickPending = 0;
		List<RewardData> given = ActivityRow(EActivityType.ClickAddOne).rewards.Where(r => r.kind != EReward.None).ToList();
		if (!Give(s, given))
			given.Clear();
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddRewards(reply, given);
		s.Send(22, 45, reply);
	}

	#endregion

	#region 開服福利 9/56, 9/60

	/// <summary>
	/// The new server's welfare (9/60 kind 6) is on while its 22 days from the server's start
	/// (the start day the login reply gives) last.
	/// </summary>
	[LoginBlocks(14)]
	static void WelfareBlock(Session s)
	{
		s.Send(9, 60, (byte)6, (byte)1);
		SurpriseBlock(s);
	}

	/// <summary>
	/// Whether a welfare row's goal is reached, as far as the kept state tells: the day, the level,
	/// the best hero's power, a stage's flag, the top-ups or spending kept under its event flag.
	/// </summary>
	static bool WelfareReached(RoleState role, MallEventData row)
	{
		switch (row.TargetKind)
		{
			case 0: return true;
			case 2: return role.Data.level >= row.TargetNum;
			case 3: return role.Heroes.Any(h => h.Data.Fighting >= row.TargetNum);
			case 4:
				StageData stage;
				stage = Array.Find(Tables.Rows<StageData>("StageData"), r => r.m_ID == row.TargetNum);
				return stage != null && stage.m_StageSign != 0 && GetFlag(role, stage.m_StageSign);
			case 6:
			case 7:
				uint done;
				return role.Flags.TryGetValue(row.TagKind, out done) && done >= row.TargetNum;
		}
		return false;
	}

	/// <summary>
	/// 9/56 u16 welfare row: its items, once its goal is reached and its day has come (5 before).
	/// </summary>
	[Request(9, 56)]
	static void WelfareReward(Session s, Packet p)
	{
		ushort id = p.Get<ushort>();
		RoleState role = s.Role;
		MallEventData row = Array.Find(Tables.Rows<MallEventData>("MallEventData"), r => r.Id == id && r.MainKind == 6);
		if (row == null || GetFlag(role, row.TagID) || !WelfareReached(role, row))
		{
			s.Send(9, 56, (byte)0);
			return;
		}
		// The login reply gives today as the server's start: a later day's row is not yet.
		if (row.Days > 1)
		{
			s.Send(9, 56, (byte)5);
			return;
		}
		if (!Give(s, row.welfaredata.Select(w => WelfareItem(w.Item_ID, w.Item_Count))))
		{
			s.Send(9, 56, (byte)0);
			return;
		}
		SetFlag(s, row.TagID, 1);
		s.Send(9, 56, (byte)1);
	}

	#endregion

	#region 押鏢 2/3#63, #65, #66, 18/1, 18/2, 18/6, 18/7, 18/10

	const byte EscortsADay = 3, RobberiesADay = 3;
	const int RobberyTargets = 5, RobberyRefreshMinutes = 5;

	static TransportData EscortRow(ushort id)
	{
		return Array.Find(Tables.Read("TransportData", DataReader.ReadTransportDataArray), r => r.Id == id && r.available);
	}

	/// <summary>
	/// The missions the role may start: the table's rows open at its level that none of its
	/// escorts is on (until their reward is taken).
	/// </summary>
	static List<ushort> EscortMissions(RoleState role)
	{
		return Tables.Read("TransportData", DataReader.ReadTransportDataArray)
			.Where(r => r.available && r.OpenLevel <= role.Data.level && !role.Escorts.Any(e => e.Mission == r.Id && e.State != (byte)ETransportState.GainEnd))
			.Select(r => r.Id).ToList();
	}

	static uint TeamPower(RoleState role, ushort[] team)
	{
		return (uint)team.Where(id => id != 0).Sum(id => { HeroState hero = role.Heroes.Find(h => h.Data.npcId == id); return hero != null ? (long)hero.Data.Fighting : 0; });
	}

	/// <summary>
	/// A team the role may send: a leader, heroes of its own, none twice and none out on another
	/// escort or robbery that isn't over.
	/// </summary>
	static bool TeamFree(RoleState role, ushort[] team)
	{
		List<ushort> heroes = team.Where(id => id != 0).ToList();
		IEnumerable<ushort> busy = role.Escorts.Where(e => e.Finish > DateTime.Now || e.State == (byte)ETransportState.SuccessNotGain).SelectMany(e => e.Team)
			.Concat(role.Robberies.Where(r => r.Finish > DateTime.Now || r.State == (byte)ETransportState.SuccessNotGain).SelectMany(r => r.Team));
		return team[0] != 0 && heroes.Distinct().Count() == heroes.Count && heroes.All(id => role.Heroes.Any(h => h.Data.npcId == id)) && !heroes.Intersect(busy).Any();
	}

	/// <summary>
	/// The rewards of a finished escort or robbery: the row's rewards, those the robbers may take
	/// (RobberyStateAry 1) cut by the times robbed, or, for the robber, his share of them.
	/// </summary>
	static List<RewardData> EscortRewards(TransportData row, int robbed, bool robber)
	{
		List<RewardData> rewards = new List<RewardData>();
		for (int i = 0; i < row.RewardDataAry.Length; i++)
		{
			RewardData reward = row.RewardDataAry[i];
			bool cut = row.RobberyStateAry[i] == (byte)ERobberyMissionState.CanRewarding;
			if (reward.kind == EReward.None || (robber && !cut))
				continue;
			uint n = reward.parameters[1];
			int[] kept = { 100, 84, 68, 50 };
			if (robber)
				n = reward.kind == EReward.Money ? n * 17 / 100 : (uint)Math.Ceiling(n / 6.0);
			else if (cut && robbed > 0)
				n = reward.kind == EReward.Money ? n * (uint)kept[Math.Min(robbed, 3)] / 100 : (uint)Math.Ceiling(n * (6 - Math.Min(robbed, 3)) / 6.0);
			rewards.Add(new RewardData(reward.kind, reward.parameters[0], n));
		}
		return rewards;
	}

	static void AddRecordPlayer(Packet packet, RoleState robber, ushort mission)
	{
		packet.Add(robber.Name);
		packet.Add(robber.Data.level);
		packet.Add(robber.Data.vip);
		packet.Add(robber.Data.iconID);
		packet.Add(robber.Data.frameID);
		packet.Add(mission);
	}

	/// <summary>
	/// 2/3 block 63: the missions to start, the role's escorts, the escorts left today.
	/// </summary>
	static void SendEscorts(Session s)
	{
		RoleState role = s.Role;
		Packet packet = new Packet();
		packet.Add((byte)63);
		List<ushort> missions = EscortMissions(role);
		packet.Add((byte)missions.Count);
		foreach (ushort id in missions)
			packet.Add(id);
		packet.Add((byte)role.Escorts.Count);
		foreach (Escort escort in role.Escorts)
		{
			packet.Add(new TransportTeamData { Index = escort.Index, TransportId = escort.Mission, TeamAry = escort.Team, FinishTime = escort.Finish,
				StateId = escort.State, IsRobberyCount = (byte)escort.RobbedBy.Count, SortTime = escort.Finish });
		}
		packet.Add(role.EscortsLeft);
		s.Send(2, 3, packet);
	}

	static void AddTargets(Packet packet, List<RobberyTarget> targets)
	{
		packet.Add((byte)targets.Count);
		foreach (RobberyTarget target in targets)
		{
			RoleState owner = Server.Inst.State.FindRole(target.Owner);
			Escort escort = owner != null ? owner.Escorts.Find(e => e.Index == target.Escort) : null;
			packet.Add(target.Index);
			packet.Add(escort != null ? escort.Mission : (ushort)0);
			packet.Add(owner != null ? owner.Name : string.Empty);
			packet.Add(escort != null ? escort.Team : new ushort[4]);
			packet.Add(escort != null ? TeamPower(owner, escort.Team) : 0u);
		}
	}

	/// <summary>
	/// 2/3 block 65: the convoys found to rob and to take revenge on, the role's robberies, who
	/// robbed it, the robberies left today and when the search may run again.
	/// </summary>
	static void SendRobberies(Session s)
	{
		RoleState role = s.Role;
		Packet packet = new Packet();
		packet.Add((byte)65);
		AddTargets(packet, role.RobberyTargets);
		AddTargets(packet, role.RevengeTargets);
		packet.Add((byte)role.Robberies.Count);
		foreach (Robbery robbery in role.Robberies)
		{
			packet.Add(robbery.Index);
			packet.Add(robbery.Mission);
			packet.Add(robbery.Team);
			packet.Add(robbery.Finish);
			packet.Add(robbery.State);
			packet.Add(robbery.Finish);
			packet.Add(robbery.Owner);
		}
		List<EscortRecord> records = role.RobbedBy.Where(r => Server.Inst.State.FindRole(r.Robber) != null).ToList();
		packet.Add((byte)records.Count);
		foreach (EscortRecord record in records)
			AddRecordPlayer(packet, Server.Inst.State.FindRole(record.Robber), record.Mission);
		packet.Add(role.RobberiesLeft);
		packet.Add(role.RobberyRefresh);
		s.Send(2, 3, packet);
	}

	[LoginBlocks(16)]
	static void EscortBlocks(Session s)
	{
		SendEscorts(s);
		SendRobberies(s);
	}

	/// <summary>
	/// 18/1 u16 mission, 4×u16 team: the team sets out; the escort ends after the row's time and
	/// waits for its reward. 2 no escorts left, 3 a mission not open, 4 a team not free.
	/// </summary>
	[Request(18, 1)]
	static void StartEscort(Session s, Packet p)
	{
		ushort mission = p.Get<ushort>();
		ushort[] team = new ushort[4];
		for (int i = 0; i < team.Length; i++)
			team[i] = p.Get<ushort>();
		RoleState role = s.Role;
		TransportData row = EscortRow(mission);
		byte result = role.EscortsLeft == 0 ? (byte)2 : !EscortMissions(role).Contains(mission) ? (byte)3 : !TeamFree(role, team) ? (byte)4 : (byte)1;
		if (result == 1)
		{
			role.Escorts.Add(new Escort { Index = (byte)(role.Escorts.Select(e => (int)e.Index).DefaultIfEmpty(0).Max() + 1), Mission = mission, Team = team,
				Finish = DateTime.Now.AddHours(row.TansportHour).AddMinutes(row.TansportMin), State = (byte)ETransportState.SuccessNotGain });
			role.EscortsLeft--;
			role.EscortsToday++;
			SendEscorts(s);
			SendMissions(s);
		}
		s.Send(18, 1, result);
	}

	/// <summary>
	/// 18/2 u16 escort: a finished escort's rewards, less what its robbers took.
	/// </summary>
	[Request(18, 2)]
	static void EscortReward(Session s, Packet p)
	{
		ushort index = p.Get<ushort>();
		RoleState role = s.Role;
		Escort escort = role.Escorts.Find(e => e.Index == index);
		if (escort == null || escort.Finish > DateTime.Now || escort.State != (byte)ETransportState.SuccessNotGain
			|| !Give(s, EscortRewards(EscortRow(escort.Mission), escort.RobbedBy.Count, false)))
		{
			s.Send(18, 2, (byte)0);
			return;
		}
		escort.State = (byte)ETransportState.GainEnd;
		SendEscorts(s);
		s.Send(18, 2, (byte)1);
	}

	/// <summary>
	/// 18/10: the search for convoys to rob, once its time has come: the other players' escorts on
	/// the road that the role hasn't robbed, and those of the players who robbed it (revenge).
	/// </summary>
	[Request(18, 10)]
	static void SearchConvoys(Session s, Packet p)
	{
		RoleState role = s.Role;
		if (role.RobberyRefresh > DateTime.Now)
		{
			s.Send(18, 10, (byte)2);
			return;
		}
		List<uint> revenge = role.RobbedBy.Select(r => r.Robber).Distinct().ToList();
		Func<bool, List<RobberyTarget>> find = hate => Server.Inst.State.Roles
			.Where(r => r != role && r.ServerId == role.ServerId && revenge.Contains(r.Id) == hate)
			.SelectMany(r => r.Escorts.Where(e => e.Finish > DateTime.Now && !e.RobbedBy.Contains(role.Id)).Select(e => new RobberyTarget { Owner = r.Id, Escort = e.Index }))
			.Take(RobberyTargets).ToList();
		role.RobberyTargets = find(false);
		role.RevengeTargets = find(true);
		for (int i = 0; i < role.RobberyTargets.Count; i++)
			role.RobberyTargets[i].Index = (byte)(i + 1);
		for (int i = 0; i < role.RevengeTargets.Count; i++)
			role.RevengeTargets[i].Index = (byte)(i + 1);
		role.RobberyRefresh = DateTime.Now.AddMinutes(RobberyRefreshMinutes);
		SendRobberies(s);
		s.Send(18, 10, (byte)1);
	}

	/// <summary>
	/// 18/6 u8 kind (1 found, 2 revenge), u8 target, 4×u16 team: the robbery. A team at least as
	/// strong as the convoy's guards wins its share when the robbery's time is over, and the convoy's
	/// owner hears of it (block 66); a weaker one fails. 2 no robberies left, 3 no such target,
	/// 4 a team not free, 18 robbed already, 20 the convoy has arrived.
	/// </summary>
	[Request(18, 6)]
	static void RobConvoy(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		byte index = p.Get<byte>();
		ushort[] team = new ushort[4];
		for (int i = 0; i < team.Length; i++)
			team[i] = p.Get<ushort>();
		RoleState role = s.Role;
		List<RobberyTarget> targets = kind == 2 ? role.RevengeTargets : role.RobberyTargets;
		RobberyTarget target = targets.Find(t => t.Index == index);
		RoleState owner = target != null ? Server.Inst.State.FindRole(target.Owner) : null;
		Escort escort = owner != null ? owner.Escorts.Find(e => e.Index == target.Escort) : null;
		byte result = role.RobberiesLeft == 0 ? (byte)2 : escort == null ? (byte)3 : escort.RobbedBy.Contains(role.Id) ? (byte)18
			: escort.Finish <= DateTime.Now ? (byte)20 : !TeamFree(role, team) ? (byte)4 : (byte)1;
		if (result != 1)
		{
			s.Send(18, 6, result);
			return;
		}
		TransportData row = EscortRow(escort.Mission);
		bool won = TeamPower(role, team) >= TeamPower(owner, escort.Team);
		role.Robberies.Add(new Robbery { Index = (byte)(role.Robberies.Select(r => (int)r.Index).DefaultIfEmpty(0).Max() + 1), Mission = escort.Mission, Team = team,
			Finish = DateTime.Now.AddHours(row.RobberyHour).AddMinutes(row.RobberyMin), State = won ? (byte)ETransportState.SuccessNotGain : (byte)ETransportState.Fail, Owner = owner.Name });
		role.RobberiesLeft--;
		targets.Remove(target);
		if (won)
		{
			escort.RobbedBy.Add(role.Id);
			owner.RobbedBy.Add(new EscortRecord { Robber = role.Id, Mission = escort.Mission });
			Session other = Server.Inst.Online(owner.Id);
			if (other != null)
			{
				Packet news = new Packet();
				news.Add((byte)66);
				news.Add(escort.Index);
				news.Add((byte)escort.RobbedBy.Count);
				AddRecordPlayer(news, role, escort.Mission);
				other.Send(2, 3, news);
			}
		}
		SendRobberies(s);
		s.Send(18, 6, (byte)1);
	}

	/// <summary>
	/// 18/7 u8 robbery: a won robbery's share, once its time is over.
	/// </summary>
	[Request(18, 7)]
	static void RobberyReward(Session s, Packet p)
	{
		byte index = p.Get<byte>();
		RoleState role = s.Role;
		Robbery robbery = role.Robberies.Find(r => r.Index == index);
		if (robbery == null || robbery.Finish > DateTime.Now || robbery.State != (byte)ETransportState.SuccessNotGain
			|| !Give(s, EscortRewards(EscortRow(robbery.Mission), 0, true)))
		{
			s.Send(18, 7, (byte)0);
			return;
		}
		robbery.State = (byte)ETransportState.GainEnd;
		SendRobberies(s);
		s.Send(18, 7, (byte)1);
	}

	#endregion

	#region 驚喜好禮 9/50-55, 9/57-60, 22/21, 2/46; 七日 44/3, 20/80, 20/81

	// The counters the welfare rows count (action flags, kept as role flags above 3000).
	const ushort DailyPayFlag = 10453, DailySpendFlag = 10454, TotalPayFlag = 10603, TotalSpendFlag = 10604;
	const ushort FirstDepositFlag = (ushort)RoleDatabaseFlagS.FirstDeposit, FirstPayTakenFlag = 1205, SevenDayTakenFlag = 2422;
	static readonly ushort[] StaminaFlags = { 2407, 2408, 2409 };
	static readonly ushort[] StaminaGrants = { 130, 70, 70 };

	static MallEventData EventRow(ushort id, byte mainKind)
	{
		return Array.Find(Tables.Rows<MallEventData>("MallEventData"), r => r.Id == id && r.MainKind == mainKind);
	}

	/// <summary>
	/// A welfare row's item as a reward: 65401 is silver, 65402 gold, the rest items.
	/// </summary>
	static RewardData WelfareItem(ushort id, uint count)
	{
		return id == 65401 ? new RewardData(EReward.Money, 0, count)
			: id == 65402 ? new RewardData(EReward.Cash, 0, count)
			: id != 0 ? new RewardData(EReward.Item, id, count) : new RewardData(EReward.None, 0, 0);
	}

	static uint Counter(RoleState role, ushort key)
	{
		uint value;
		role.Flags.TryGetValue(key, out value);
		return value;
	}

	/// <summary>
	/// Gold spent (Items.PayCash): the day's and the total spending and the seven days' count.
	/// </summary>
	public static void CashSpent(Session s, uint price)
	{
		foreach (ushort key in new[] { DailySpendFlag, TotalSpendFlag, (ushort)EActionFlag.DailyLimitSevendayGold })
			SetFlag(s, key, Counter(s.Role, key) + price);
	}

	/// <summary>
	/// A new day clears the daily counters and what is taken once a day: stamina at meals, the
	/// daily top-up and spending rows, the online rewards, the seven days' chest.
	/// </summary>
	static void NewSurpriseDay(RoleState role)
	{
		foreach (ushort key in new[] { DailyPayFlag, DailySpendFlag, (ushort)EActionFlag.DailyLimitSevendayGold, SevenDayTakenFlag }.Concat(StaminaFlags))
			role.Flags.Remove(key);
		foreach (MallEventData row in Tables.Rows<MallEventData>("MallEventData").Where(r => r.MainKind == 2 || r.MainKind == 3 || r.MainKind == 8))
			role.Flags.Remove(row.TagID);
	}

	/// <summary>
	/// The growth funds (IAGoldData 10, 11) bought by the roles of this server: the people's
	/// welfare counts them (9/58).
	/// </summary>
	static uint FundBuyers(RoleState role)
	{
		IAGoldData[] funds = Tables.Rows<IAGoldData>("IAGoldData").Where(r => r.Id == 10 || r.Id == 11).ToArray();
		return (uint)Server.Inst.State.Roles.Count(r => r.ServerId == role.ServerId && funds.Any(f => r.DepositFlag.GetFlag(f.buyFlag + 1)));
	}

	/// <summary>
	/// On entering the game the surprise gifts' events (9/60): top-up and spending (kinds 2-5, the
	/// daily ones until the next day's refresh), the money tree (7), the online reward counted from
	/// now (8) and the people's welfare (9), each open for the week around today; then the funds
	/// bought (9/58).
	/// </summary>
	static void SurpriseBlock(Session s)
	{
		DateTime today = DateTime.Now.Date;
		double from = today.AddDays(-1).ToOADate(), to = today.AddDays(8).ToOADate();
		double refresh = today.AddDays(1).AddHours(Consts.DAILY_REFRESH_HOUR).ToOADate();
		for (byte kind = 2; kind <= 5; kind++)
			s.Send(9, 60, kind, (byte)1, from, kind <= 3 ? refresh : to, (byte)0, (byte)0);
		s.Send(9, 60, (byte)7, (byte)1, from, to);
		s.Role.OnlineSince = DateTime.Now;
		s.Send(9, 60, (byte)8, (byte)1, from, to, s.Role.OnlineSince.ToOADate());
		s.Send(9, 60, (byte)9, (byte)1, from, to, (byte)0);
		s.Send(9, 58, FundBuyers(s.Role));
	}

	/// <summary>
	/// 9/50 u8 meal (1 lunch 11:30-14:00, 2 dinner 17:30-20:00, 3 supper 22:30-01:00): the meal's
	/// stamina, once a day, up to 999.
	/// </summary>
	[Request(9, 50)]
	static void MealStamina(Session s, Packet p)
	{
		int meal = p.Get<byte>() - 1;
		RoleState role = s.Role;
		int minute = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
		bool open = meal == 0 ? minute >= 690 && minute < 840 : meal == 1 ? minute >= 1050 && minute < 1200 : meal == 2 && (minute >= 1350 || minute < 60);
		if (!open || GetFlag(role, StaminaFlags[meal]) || role.Data.physical + StaminaGrants[meal] > 999)
		{
			s.Send(9, 50, (byte)0);
			return;
		}
		role.Data.physical += StaminaGrants[meal];
		s.Send(3, 0, (ushort)12, role.Data.physical);
		SetFlag(s, StaminaFlags[meal], 1);
		s.Send(9, 50, (byte)1);
	}

	/// <summary>
	/// 9/51 u16 row: the first top-up's gift (its row's lucky bag), once the first deposit is made.
	/// </summary>
	[Request(9, 51)]
	static void FirstPayGift(Session s, Packet p)
	{
		MallEventData row = EventRow(p.Get<ushort>(), 1);
		if (row == null || !GetFlag(s.Role, FirstDepositFlag) || GetFlag(s.Role, FirstPayTakenFlag) || !Give(s, Items.Open(row.welfaredata[0].Item_ID)))
		{
			s.Send(9, 51, (byte)0);
			return;
		}
		SetFlag(s, FirstPayTakenFlag, 1);
		s.Send(9, 51, (byte)1);
	}

	/// <summary>
	/// 9/(50 + kind) u16 row: a top-up or spending row's items (kinds 2 daily top-up, 3 daily
	/// spending, 4 total top-up, 5 total spending), once its counter reaches the row's target.
	/// </summary>
	static void CountedReward(Session s, Packet p, byte kind)
	{
		MallEventData row = EventRow(p.Get<ushort>(), kind);
		if (row == null || GetFlag(s.Role, row.TagID) || Counter(s.Role, row.TagKind) < row.TargetNum
			|| !Give(s, row.welfaredata.Select(w => WelfareItem(w.Item_ID, w.Item_Count))))
		{
			s.Send(9, (byte)(50 + kind), (byte)0);
			return;
		}
		SetFlag(s, row.TagID, 1);
		s.Send(9, (byte)(50 + kind), (byte)1);
	}

	[Request(9, 52)]
	static void DailyPayReward(Session s, Packet p) { CountedReward(s, p, 2); }

	[Request(9, 53)]
	static void DailySpendReward(Session s, Packet p) { CountedReward(s, p, 3); }

	[Request(9, 54)]
	static void TotalPayReward(Session s, Packet p) { CountedReward(s, p, 4); }

	[Request(9, 55)]
	static void TotalSpendReward(Session s, Packet p) { CountedReward(s, p, 5); }

	/// <summary>
	/// 9/58 u16 row (the client's WelfareTag + 8): an online reward, once the role has been online
	/// its minutes since entering the game and has taken the row before it (TagKind); the
	/// answer is 9/59.
	/// </summary>
	[Request(9, 58)]
	static void OnlineReward(Session s, Packet p)
	{
		MallEventData row = EventRow(p.Get<ushort>(), 8);
		RoleState role = s.Role;
		if (row == null || GetFlag(role, row.TagID) || (row.TagKind != 0 && !GetFlag(role, row.TagKind))
			|| (DateTime.Now - role.OnlineSince).TotalMinutes < row.TargetNum
			|| !Give(s, row.welfaredata.Select(w => WelfareItem(w.Item_ID, w.Item_Count))))
		{
			s.Send(9, 59, (byte)0);
			return;
		}
		SetFlag(s, row.TagID, 1);
		s.Send(9, 59, (byte)1);
	}

	/// <summary>
	/// 9/59 u16 row (WelfareTag + 9): a people's welfare row, once more growth funds than its
	/// target are bought on this server; the answer is 9/57.
	/// </summary>
	[Request(9, 59)]
	static void PeopleWelfare(Session s, Packet p)
	{
		MallEventData row = EventRow(p.Get<ushort>(), 9);
		if (row == null || GetFlag(s.Role, row.TagID) || FundBuyers(s.Role) <= row.TargetNum
			|| !Give(s, row.welfaredata.Select(w => WelfareItem(w.Item_ID, w.Item_Count))))
		{
			s.Send(9, 57, (byte)0);
			return;
		}
		SetFlag(s, row.TagID, 1);
		s.Send(9, 57, (byte)1);
	}

	/// <summary>
	/// 22/21 u8 stage: the money tree's shake. Its row (MallEventData 2) gives each stage's gold
	/// leaves; a stage from the second on needs the row's target in deposited gold a stage. The
	/// wrong stage gets 2 and the stage; no stage left 3; too little deposited 5.
	/// </summary>
	[Request(22, 21)]
	static void MoneyTree(Session s, Packet p)
	{
		byte stage = p.Get<byte>();
		RoleState role = s.Role;
		MallEventData tree = EventRow(2, 7);
		if (tree == null)
			s.Send(22, 21, (byte)0);
		else if (stage != role.MoneyTreeStage)
			s.Send(22, 21, (byte)2, role.MoneyTreeStage);
		else if (stage >= tree.welfaredata.Length || tree.welfaredata[stage].Item_ID == 0)
			s.Send(22, 21, (byte)3);
		else if (role.Data.DepositCash < tree.TargetNum * stage)
			s.Send(22, 21, (byte)5);
		else
		{
			ushort leaves = tree.welfaredata[stage].Item_Count;
			Items.Give(s, new RewardData(EReward.Cash, 0, leaves));
			role.MoneyTreeStage++;
			role.MoneyTreeLeaves += leaves;
			s.Send(22, 21, (byte)1, leaves, role.MoneyTreeStage, role.MoneyTreeLeaves);
		}
	}

	static IAGoldData Fund(byte id)
	{
		return Array.Find(Tables.Rows<IAGoldData>("IAGoldData"), r => r.Id == id && (id == 10 || id == 11));
	}

	[UIConsume(EUISell.GrowingFund)]
	static byte BuyFund(Session s, byte times, List<UIConsumerParams> parameters) { return BuyFund(s, 10); }

	[UIConsume(EUISell.GrowingFundEX)]
	static byte BuyFundEX(Session s, byte times, List<UIConsumerParams> parameters) { return BuyFund(s, 11); }

	/// <summary>
	/// A growth fund bought (the mall's 5/90): its deposit flag (the client asks 2/45 next); every
	/// player of the server hears the count (9/58).
	/// </summary>
	static byte BuyFund(Session s, byte id)
	{
		IAGoldData fund = Fund(id);
		if (fund.Id == 0 || s.Role.DepositFlag.GetFlag(fund.buyFlag + 1))
			return 4;
		s.Role.DepositFlag |= 1u << fund.buyFlag;
		foreach (Session other in Server.Inst.Sessions.ToArray())
		{
			if (other.Role != null && other.Role.ServerId == s.Role.ServerId)
				other.Send(9, 58, FundBuyers(s.Role));
		}
		return 1;
	}

	/// <summary>
	/// 2/46 u8 fund (10, 11): the fund's next stage (a bit more in its flag, 1, 3, 7 ...), its
	/// IAGoldData row's gold, once the role reaches the stage's level (5 before).
	/// </summary>
	[Request(2, 46)]
	static void FundReward(Session s, Packet p)
	{
		byte id = p.Get<byte>();
		RoleState role = s.Role;
		IAGoldData fund = Fund(id);
		int stage = fund.Id == 0 ? 0 : Convert.ToString(role.FundFlags[id - 10], 2).Count(c => c == '1');
		if (fund.Id == 0 || !role.DepositFlag.GetFlag(fund.buyFlag + 1) || stage >= fund.growingData.Length)
		{
			s.Send(2, 46, (byte)0);
			return;
		}
		Welfare_Surprise levels = new Welfare_Surprise();
		if (role.Data.level < (id == 10 ? levels.m_LevelLimit : levels.m_LevelLimitEX)[stage])
		{
			s.Send(2, 46, (byte)5);
			return;
		}
		if (!Give(s, new[] { WelfareItem(fund.growingData[stage].LuckybagID, fund.growingData[stage].Num) }))
		{
			s.Send(2, 46, (byte)0);
			return;
		}
		role.FundFlags[id - 10] = (ushort)(role.FundFlags[id - 10] * 2 + 1);
		Shop.PrePaidInfo(s, p);
		s.Send(2, 46, (byte)1);
	}

	/// <summary>
	/// The seven days run from the day the role was made: day d asks for 10×d gold spent that day
	/// and gives silver, gold and horns.
	/// </summary>
	static int SevenDay(RoleState role)
	{
		return (DateTime.Now.Date - DateTime.FromOADate(role.Data.createOADate).Date).Days + 1;
	}

	static RewardData[] SevenDayRewards(int day)
	{
		return new[] { new RewardData(EReward.Money, 0, (uint)(1000 * day)), new RewardData(EReward.Cash, 0, (uint)(5 * day)),
			new RewardData(EReward.Item, 33001, (uint)day), day == 7 ? new RewardData(EReward.Item, 33002, 1) : new RewardData(EReward.None, 0, 0) };
	}

	/// <summary>
	/// 44/3: the seven days (u8 0 new data, i32 version, u16 7, 7×(u8 day, OA start, OA end, u16
	/// gold to spend, 4×reward)).
	/// </summary>
	[Request(44, 3)]
	static void SevenDays(Session s, Packet p)
	{
		DateTime start = DateTime.FromOADate(s.Role.Data.createOADate).Date;
		Packet reply = new Packet();
		reply.Add((byte)0);
		reply.Add(1);
		reply.Add((ushort)7);
		for (byte day = 1; day <= 7; day++)
		{
			reply.Add(day);
			reply.Add(start.ToOADate());
			reply.Add(start.AddDays(7).ToOADate());
			reply.Add((ushort)(10 * day));
			foreach (RewardData reward in SevenDayRewards(day))
				reply.Add(reward);
		}
		s.Send(44, 3, reply);
	}

	/// <summary>
	/// 20/80: the day whose chest comes next (u8 1, u16 0, u8 day; 4 once the seven are over):
	/// today's, or tomorrow's once today's is taken (the page then shows the day before it).
	/// </summary>
	[Request(20, 80)]
	static void SevenDayToday(Session s, Packet p)
	{
		int day = SevenDay(s.Role) + (GetFlag(s.Role, SevenDayTakenFlag) ? 1 : 0);
		s.Send(20, 80, day <= 7 ? (byte)1 : (byte)4, (ushort)0, (byte)Math.Min(day, 8));
	}

	/// <summary>
	/// 20/81: today's chest, once a day, when the day's gold spent reaches its goal (u8 1, u16 0,
	/// u8 the next chest's day, u8 n, n×reward; u8 0 and no rewards else).
	/// </summary>
	[Request(20, 81)]
	static void SevenDayReward(Session s, Packet p)
	{
		RoleState role = s.Role;
		int day = SevenDay(role);
		List<RewardData> rewards = day >= 1 && day <= 7 ? SevenDayRewards(day).Where(r => r.kind != EReward.None).ToList() : new List<RewardData>();
		if (rewards.Count == 0 || GetFlag(role, SevenDayTakenFlag) || Counter(role, (ushort)EActionFlag.DailyLimitSevendayGold) < 10 * day || !Give(s, rewards))
		{
			s.Send(20, 81, (byte)0, (ushort)0, (byte)Math.Min(day + (GetFlag(role, SevenDayTakenFlag) ? 1 : 0), 8), (byte)0);
			return;
		}
		SetFlag(s, SevenDayTakenFlag, 1);
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((ushort)0);
		reply.Add((byte)(day + 1));
		AddRewards(reply, rewards);
		s.Send(20, 81, reply);
	}

	#endregion

	#region 奪寶 2/3#38, 6/50, 6/52, 6/55-57

	static void SendShard(Session s, ushort shard)
	{
		ushort count;
		s.Role.Shards.TryGetValue(shard, out count);
		s.Send(5, 72, shard, count);
	}

	/// <summary>
	/// The shards held (2/3 block 38: u16 n, n×(u16 shard, u16 count)).
	/// </summary>
	[LoginBlocks(15)]
	static void ShardBlock(Session s)
	{
		Packet packet = new Packet();
		packet.Add((byte)38);
		packet.Add((ushort)s.Role.Shards.Count);
		foreach (KeyValuePair<ushort, ushort> shard in s.Role.Shards)
		{
			packet.Add(shard.Key);
			packet.Add(shard.Value);
		}
		s.Send(2, 3, packet);
	}

	/// <summary>
	/// 6/52: u8 1, u32 seconds protected (none), u8 combines left, u8 history, u8 unread.
	/// </summary>
	[Request(6, 52)]
	static void IndianaPage(Session s, Packet p)
	{
		RoleState role = s.Role;
		s.Send(6, 52, (byte)1, 0u, role.CombinesLeft, (byte)(role.IndianaLogs.Count > 0 ? 1 : 0), (byte)0);
	}

	/// <summary>
	/// 6/50: the history lines (u8 n, n×(u8 self, i32 type, u8 won, u8 shard got, str player,
	/// u16 shard)), the last first.
	/// </summary>
	[Request(6, 50)]
	static void IndianaHistory(Session s, Packet p)
	{
		List<IndianaLog> logs = s.Role.IndianaLogs;
		Packet reply = new Packet();
		reply.Add((byte)logs.Count);
		for (int i = logs.Count - 1; i >= 0; i--)
		{
			reply.Add((byte)(logs[i].Self ? 1 : 0));
			reply.Add((int)logs[i].Type);
			reply.Add((byte)(logs[i].Success ? 1 : 0));
			reply.Add((byte)(logs[i].GotShard ? 1 : 0));
			reply.Add(logs[i].Player);
			reply.Add(logs[i].Shard);
		}
		s.Send(6, 50, reply);
	}

	/// <summary>
	/// 6/55 u16 merge row, u8 times: the row's shards (IndianaMergeData) become its item, while the
	/// day's combines last (6/49 tells how many are left): u8 1, u8 quality, u16 item, u8 times.
	/// </summary>
	[Request(6, 55)]
	static void IndianaCombine(Session s, Packet p)
	{
		ushort id = p.Get<ushort>();
		byte times = p.Get<byte>();
		RoleState role = s.Role;
		IndianaMergeData row = Array.Find(Tables.Rows<IndianaMergeData>("IndianaMergeData"), r => r.ID == id);
		ushort held;
		if (row.ID == 0 || times == 0 || times > role.CombinesLeft
			|| row.materialData.Any(m => m.materialID != 0 && (!role.Shards.TryGetValue(m.materialID, out held) || held < m.num * times))
			|| !Items.HasRoom(role, new[] { new RewardData(EReward.Item, row.ItemID, times) }))
		{
			s.Send(6, 55, (byte)0);
			return;
		}
		foreach (MaterialData material in row.materialData.Where(m => m.materialID != 0))
		{
			role.Shards[material.materialID] -= (ushort)(material.num * times);
			SendShard(s, material.materialID);
		}
		role.CombinesLeft -= times;
		s.Send(6, 49, role.CombinesLeft);
		Items.AddItem(s, row.ItemID, times);
		s.Send(6, 55, (byte)1, (byte)Items.Find(row.ItemID).color, row.ItemID, times);
	}

	/// <summary>
	/// 6/56 u16 shard: who may help to find it (the shard is kept for 6/57): the server's other
	/// roles, then nameless helpers (u8 1, u8 n, n×(u8 kind, u32 role, str name, u32 power,
	/// u8 gender, 3×(u16 hero, u16 level, u8 rank))).
	/// </summary>
	[Request(6, 56)]
	static void IndianaHelpers(Session s, Packet p)
	{
		IndianaPlayers(s, p, 56, r => true);
	}

	/// <summary>
	/// 6/53 u16 shard: whom to snatch it from: the roles holding it, then nameless rivals (as 6/56).
	/// </summary>
	[Request(6, 53)]
	static void IndianaRivals(Session s, Packet p)
	{
		IndianaPlayers(s, p, 53, r => r.Shards.ContainsKey(s.Role.IndianaShard) && r.Shards[s.Role.IndianaShard] > 0);
	}

	/// <summary>
	/// 6/51 u8 rival index, u32 rival, u8 mode (1 once, 2 up to ten times), u8 team: a snatch of
	/// the shard asked for in 6/53 from a role holding it (else a nameless rival). Once: u8 1, u8
	/// 1, then the fight on the snatch's stage (6/58: u16 stage, two random indexes, the rival's
	/// heroes), ended by 6/59. Ten times: each win by the shard's chance (its ItemData effects'
	/// hunt entry, as in 6/57) gives the treasure hunt row's rewards until the shard comes: u8 1,
	/// u8 2, u8 n, n×the run's rewards. u8 0 otherwise.
	/// </summary>
	[Request(6, 51)]
	static void IndianaSnatch(Session s, Packet p)
	{
		p.Get<byte>();
		uint rivalId = p.Get<uint>();
		byte mode = p.Get<byte>();
		RoleState role = s.Role;
		ushort shard = role.IndianaShard, held;
		RoleState rival = Server.Inst.State.Roles.Find(r => r != role && r.Id == rivalId && r.Shards.TryGetValue(shard, out held) && held > 0);
		StageData stage = Array.Find(Tables.Rows<StageData>("StageData"), r => r.m_StageType == (byte)EStage.ChipPlunder);
		if (Items.Find(shard).Id == 0 || stage == null || (mode != 1 && mode != 2))
		{
			s.Send(6, 51, (byte)0);
			return;
		}
		role.IndianaRival = rival != null ? rival.Id : 0;
		if (mode == 2)
		{
			List<List<RewardData>> runs = new List<List<RewardData>>();
			bool got = false;
			while (runs.Count < 10 && !got)
				runs.Add(SnatchEnd(s, true, out got));
			Packet ten = new Packet();
			ten.Add((byte)1);
			ten.Add(mode);
			ten.Add((byte)runs.Count);
			foreach (List<RewardData> run in runs)
				AddRewards(ten, run);
			s.Send(6, 51, ten);
			return;
		}
		role.IndianaSnatchStage = stage.m_ID;
		s.Send(6, 51, (byte)1, mode);
		List<HeroState> heroes = rival != null ? rival.Heroes : role.Heroes;
		Packet fight = new Packet();
		fight.Add(stage.m_ID);
		fight.Add((ushort)s_Random.Next(1, 65536));
		fight.Add((ushort)s_Random.Next(1, 65536));
		fight.Add((byte)1);             // BattleManager.EEnemyKind.OtherPlayer
		for (int i = 0; i < 3; i++)
		{
			fight.Add(i < heroes.Count ? heroes[i].Data : default(WarriorSaveData));
			fight.Add(i < heroes.Count ? heroes[i].Bag : default(WarriorSaveBagData));
		}
		fight.Add(new byte[9]);
		fight.Add((byte)0);
		s.Send(6, 58, fight);
	}

	/// <summary>
	/// 6/59 u8 1 won / 2 lost: the snatch's fight ends. Answers u8 1, u8 won, u8 shard got, u16
	/// shard, u8 1, the rewards (a win's), u8 1 (may snatch again).
	/// </summary>
	[Request(6, 59)]
	static void IndianaSnatchEnd(Session s, Packet p)
	{
		bool won = p.Get<byte>() == 1;
		if (s.Role.IndianaSnatchStage == 0)
		{
			s.Send(6, 59, (byte)0);
			return;
		}
		s.Role.IndianaSnatchStage = 0;
		SendSnatchResult(s, won);
	}

	/// <summary>
	/// 6/54: the last snatch's rival snatched again without a fight (the client shows the two
	/// teams' power): won when the stage team's power is at least the rival's. u8 1, then the
	/// result as 6/59; u8 0 without a snatch before.
	/// </summary>
	[Request(6, 54)]
	static void IndianaSnatchAgain(Session s, Packet p)
	{
		RoleState role = s.Role;
		RoleState rival = Server.Inst.State.FindRole(role.IndianaRival);
		if (role.IndianaShard == 0 || role.IndianaSnatchStage != 0 || (role.IndianaRival != 0 && rival == null))
		{
			s.Send(6, 54, (byte)0);
			return;
		}
		uint[] team = role.Team.teamInfo != null ? role.Team.teamInfo[0].HeroIDAy : new uint[0];
		long power = team.Select(id => role.FindHero((ushort)id)).Where(h => h != null).Sum(h => (long)h.Data.Fighting);
		long rivalPower = (rival ?? role).Heroes.Sum(h => (long)h.Data.Fighting);
		s.Send(6, 54, (byte)1);
		SendSnatchResult(s, power >= rivalPower);
	}

	static void SendSnatchResult(Session s, bool won)
	{
		bool got;
		List<RewardData> rewards = SnatchEnd(s, won, out got);
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)(won ? 1 : 0));
		reply.Add((byte)(got ? 1 : 0));
		reply.Add(s.Role.IndianaShard);
		reply.Add((byte)1);
		AddRewards(reply, rewards);
		reply.Add((byte)1);
		s.Send(6, 59, reply);
	}

	/// <summary>
	/// A snatch's end: a win gives the treasure hunt row's rewards and, by the shard's chance, the
	/// shard, taken from the rival role that holds it; the hunt is logged for both.
	/// </summary>
	static List<RewardData> SnatchEnd(Session s, bool won, out bool got)
	{
		RoleState role = s.Role;
		ushort shard = role.IndianaShard, held;
		RoleState rival = Server.Inst.State.FindRole(role.IndianaRival);
		List<RewardData> rewards = won ? ActivityRow(EActivityType.Indiana).rewards.Where(r => r.kind != EReward.None).ToList() : new List<RewardData>();
		ItemData shardRow = Items.Find(shard);
		ItemEffectData chance = shardRow.effects != null && shardRow.effects.Length > 2 ? shardRow.effects[2] : new ItemEffectData();
		if (!won || !Give(s, rewards))
			rewards.Clear();
		got = rewards.Count > 0 && s_Random.Next(20) < (rival != null ? chance.value : chance.kind);
		if (got)
		{
			role.Shards.TryGetValue(shard, out held);
			role.Shards[shard] = (ushort)(held + 1);
			SendShard(s, shard);
			rewards.Add(new RewardData(EReward.Item, shard, 1));
			if (rival != null && rival.Shards.TryGetValue(shard, out held) && held > 0)
				rival.Shards[shard] = (ushort)(held - 1);
		}
		role.IndianaLogs.Add(new IndianaLog { Self = true, Type = EIndianaType.Hunt, Success = won, GotShard = got, Player = rival != null ? rival.Name : string.Empty, Shard = shard });
		if (rival != null)
			rival.IndianaLogs.Add(new IndianaLog { Self = false, Type = EIndianaType.Hunt, Success = won, GotShard = got, Player = role.Name, Shard = shard });
		return rewards;
	}

	static void IndianaPlayers(Session s, Packet p, byte sub, Func<RoleState, bool> which)
	{
		s.Role.IndianaShard = p.Get<ushort>();
		List<RoleState> others = Server.Inst.State.Roles.FindAll(r => r != s.Role && r.ServerId == s.Role.ServerId && which(r)).Take(3).ToList();
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)(others.Count + 2));
		foreach (RoleState other in others)
			AddHelper(reply, EFriendOrFoePlayerType.RealPlayer, other.Id, other.Name, other.Gender, other.Heroes, other.Data.level);
		for (uint i = 1; i <= 2; i++)
			AddHelper(reply, EFriendOrFoePlayerType.NPC, i, string.Empty, 0, s.Role.Heroes, s.Role.Data.level);
		s.Send(6, sub, reply);
	}

	static void AddHelper(Packet packet, EFriendOrFoePlayerType kind, uint id, string name, byte gender, List<HeroState> heroes, ushort level)
	{
		packet.Add((byte)kind);
		packet.Add(id);
		packet.Add(name);
		packet.Add((uint)heroes.Sum(h => h.Data.Fighting));
		packet.Add(gender);
		for (int i = 0; i < 3; i++)
		{
			packet.Add(i < heroes.Count ? heroes[i].Data.npcId : (ushort)0);
			packet.Add(i < heroes.Count ? heroes[i].Data.level : (ushort)0);
			packet.Add((byte)1);
		}
	}

	/// <summary>
	/// 6/57 u8 helper, u32 role, u8 mode (1 once, 2 up to ten times): each find gives the treasure
	/// hunt row's rewards and, by the shard's chance with that helper (its ItemData effects' find
	/// entry: kind for a nameless helper, value for a player, out of 20), the shard asked for in
	/// 6/56. Once: u8 1, u8 1, u8 1, u8 shard got, u16 shard, u8 1, the rewards; ten times (until
	/// the shard comes): u8 1, u8 2, u8 n, n×the run's rewards.
	/// </summary>
	[Request(6, 57)]
	static void IndianaFind(Session s, Packet p)
	{
		p.Get<byte>();
		RoleState helper = Server.Inst.State.FindRole(p.Get<uint>());
		byte mode = p.Get<byte>();
		RoleState role = s.Role;
		ushort shard = role.IndianaShard;
		ItemData shardRow = Items.Find(shard);
		List<RewardData> rewards = ActivityRow(EActivityType.Indiana).rewards.Where(r => r.kind != EReward.None).ToList();
		if (shardRow.Id == 0 || (mode != 1 && mode != 2) || !Items.HasRoom(role, rewards))
		{
			s.Send(6, 57, (byte)0);
			return;
		}
		ItemEffectData chance = shardRow.effects != null && shardRow.effects.Length > 3 ? shardRow.effects[3] : new ItemEffectData();
		int odds = helper != null && helper != role ? chance.value : chance.kind;
		List<List<RewardData>> runs = new List<List<RewardData>>();
		bool got = false;
		while (runs.Count < (mode == 1 ? 1 : 10) && !got && Give(s, rewards))
		{
			got = s_Random.Next(20) < odds;
			List<RewardData> run = new List<RewardData>(rewards);
			if (got)
			{
				ushort held;
				role.Shards.TryGetValue(shard, out held);
				role.Shards[shard] = (ushort)(held + 1);
				SendShard(s, shard);
				run.Add(new RewardData(EReward.Item, shard, 1));
			}
			runs.Add(run);
			role.IndianaSearches++;
			role.IndianaLogs.Add(new IndianaLog { Self = true, Type = EIndianaType.Find, Success = true, GotShard = got, Player = helper != null ? helper.Name : string.Empty, Shard = shard });
		}
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(mode);
		if (mode == 1)
		{
			reply.Add((byte)1);
			reply.Add((byte)(got ? 1 : 0));
			reply.Add(shard);
			reply.Add((byte)1);
			AddRewards(reply, rewards);
		}
		else
		{
			reply.Add((byte)runs.Count);
			foreach (List<RewardData> run in runs)
				AddRewards(reply, run);
		}
		s.Send(6, 57, reply);
	}

	static readonly Random s_Random = new Random();

	#endregion

	#region 大俠好眼力 20/71-72

	/// <summary>
	/// 20/71: the hamburger feast opens, counting a try (u8 1), or as practice once the day's
	/// tries are used (u8 5).
	/// </summary>
	[Request(20, 71)]
	static void Hamburger(Session s, Packet p)
	{
		s.Role.HamburgerCounted = CountTry(s, EActivityType.HeroEatHamburger);
		s.Send(20, 71, s.Role.HamburgerCounted ? (byte)1 : (byte)5);
	}

	/// <summary>
	/// 20/72 u32 score: a counted game's end gives the row's rewards and keeps the best score (u8
	/// 1, u8 n, n×reward, u8 0 no top player); a practice game's is only shown (u8 4).
	/// </summary>
	[Request(20, 72)]
	static void HamburgerEnd(Session s, Packet p)
	{
		uint score = p.Get<uint>();
		RoleState role = s.Role;
		List<RewardData> rewards = ActivityRow(EActivityType.HeroEatHamburger).rewards.Where(r => r.kind != EReward.None).ToList();
		if (!role.HamburgerCounted || !Give(s, rewards))
		{
			role.HamburgerCounted = false;
			s.Send(20, 72, (byte)4);
			return;
		}
		role.HamburgerCounted = false;
		int best = (int)EActivityScore.ActivityHeroEatHamburgerScore;
		role.ActivityScores[best] = Math.Max(role.ActivityScores[best], score);
		Packet reply = new Packet();
		reply.Add((byte)1);
		AddRewards(reply, rewards);
		reply.Add((byte)0);
		s.Send(20, 72, reply);
	}

	#endregion

	#region 百戰(合煉) 22/31, 活動資訊 20/60, 素材活動 20/76-77

	/// <summary>
	/// 22/31 u8 kind: 5 (u8, u8 first opens) counts a try (u8 5, u8 1; 2 when the tries are used:
	/// practice); 1 opens the game (u8 1, u8 1); 4 (u32 score, u32 largest cube) ends it (u8 4,
	/// u32 0, u32 rewards, str challenger); 2 gives a counted game's rewards, the activity row's
	/// (u8 2, u8 1, u8 n, n×reward; u8 2, u8 2 for none).
	/// </summary>
	[Request(22, 31)]
	static void Steel(Session s, Packet p)
	{
		RoleState role = s.Role;
		byte kind = p.Get<byte>();
		switch (kind)
		{
			case 5:
				role.SteelCounted = CountTry(s, EActivityType.Steel);
				s.Send(22, 31, kind, role.SteelCounted ? (byte)1 : (byte)2);
				break;
			case 1:
				s.Send(22, 31, kind, (byte)1);
				break;
			case 4:
				uint score = p.Get<uint>();
				int rewards = 0;
				if (role.SteelCounted)
				{
					role.SteelPending = score + 1;
					role.SteelTodayBest = Math.Max(role.SteelTodayBest, score);
					role.ActivityScores[(int)EActivityScore.ActivitySteelScore] = Math.Max(role.ActivityScores[(int)EActivityScore.ActivitySteelScore], score);
					rewards = ActivityRow(EActivityType.Steel).rewards.Count(r => r.kind != EReward.None);
				}
				role.SteelCounted = false;
				s.Send(22, 31, kind, 0u, (uint)rewards, string.Empty);
				break;
			case 2:
				List<RewardData> given = ActivityRow(EActivityType.Steel).rewards.Where(r => r.kind != EReward.None).ToList();
				if (role.SteelPending == 0 || !Give(s, given))
				{
					s.Send(22, 31, kind, (byte)2);
					break;
				}
				role.SteelPending = 0;
				Packet reply = new Packet();
				reply.Add(kind);
				reply.Add((byte)1);
				AddRewards(reply, given);
				s.Send(22, 31, reply);
				break;
		}
	}

	/// <summary>
	/// 20/60 u8 activity: its state. Steel (11): u8 1, u8 11, u8 tries, u32 the day's best, u8
	/// resets; the city and battle activities (1, 2): u8 1, u8 kind, u8 tries, u8 resets, u8 stage
	/// reached, u8 stage now, 6×u8 sweep end (none); a material trial: u8 1, u8 kind, u8 tries,
	/// 3×u32 the last team; others: u8 0.
	/// </summary>
	[Request(20, 60)]
	static void ActivityState(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		RoleState role = s.Role;
		ActivityData row = ActivityRow((EActivityType)kind);
		byte tries = row != null && row.SaveIndex != 0 ? role.ActivityTimes[row.SaveIndex - 1] : (byte)0;
		switch ((EActivityType)kind)
		{
			case EActivityType.Steel:
				s.Send(20, 60, (byte)1, kind, tries, role.SteelTodayBest, (byte)0);
				break;
			case EActivityType.AtkCity:
			case EActivityType.BattleWL:
				s.Send(20, 60, (byte)1, kind, tries, (byte)0, (byte)0, (byte)0, new byte[6]);
				break;
			default:
				if (row != null && row.activityKind == EActivityTag.MAterial)
					s.Send(20, 60, (byte)1, kind, tries, role.MaterialTeam);
				else
					s.Send(20, 60, (byte)0);
				break;
		}
	}

	/// <summary>
	/// 20/76 u8 activity, u32 per team slot (hero ids): a material trial's stage (the row's
	/// parameter[2]) entered with a hero of the role's, for one of the day's tries. Answers u8 1
	/// and the battle's two random indexes; u8 0 when the tries are used or the team is empty.
	/// </summary>
	[Request(20, 76)]
	static void EnterMaterial(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		RoleState role = s.Role;
		ActivityData row = ActivityRow((EActivityType)kind);
		uint[] team = new uint[3];
		for (int i = 0; i < team.Length && p.Length >= 4; i++)
			team[i] = p.Get<uint>();
		if (row == null || row.activityKind != EActivityTag.MAterial || role.FindHero((ushort)team[0]) == null
			|| StageArea.Stage(row.parameter[2]) == null || !CountTry(s, (EActivityType)kind))
		{
			s.Send(20, 76, (byte)0);
			return;
		}
		role.MaterialTeam = team;
		role.MaterialEntered = kind;
		s.Send(20, 76, (byte)1, (ushort)s_Random.Next(1, 65536), (ushort)s_Random.Next(1, 65536));
	}

	/// <summary>
	/// 20/77 u16 activity, u8 1 won / 2 lost: the trial entered ends; a win gives the row's
	/// rewards (u8 1, u8 1, u8 n, n×reward), a loss none (u8 2).
	/// </summary>
	[Request(20, 77)]
	static void LeaveMaterial(Session s, Packet p)
	{
		ushort kind = p.Get<ushort>();
		byte result = p.Get<byte>();
		RoleState role = s.Role;
		if (kind == 0 || kind != role.MaterialEntered)
		{
			s.Send(20, 77, (byte)0);
			return;
		}
		role.MaterialEntered = 0;
		List<RewardData> rewards = ActivityRow((EActivityType)kind).rewards.Where(r => r.kind != EReward.None).ToList();
		if (result != 1 || !Give(s, rewards))
		{
			s.Send(20, 77, (byte)2);
			return;
		}
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)1);
		AddRewards(reply, rewards);
		s.Send(20, 77, reply);
	}

	#endregion
}
