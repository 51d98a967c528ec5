// Stand-in for the game server, area "stages and battle": entering a puzzle stage (10/51), its
// result (10/59) and the sweep of a passed stage (10/58). The battle itself is the client's own; the
// stand-in takes its result and gives what the stage's row (StageData) gives.
using System;
using System.Collections.Generic;

public partial class RoleState
{
	/// <summary>
	/// The stage the role entered and has not left yet (0: none).
	/// </summary>
	public ushort StageEntered;
	/// <summary>
	/// The world events (WorldData types 2 to 4) by id: when each ends (OADate); a won or ignored
	/// event ends at once and comes back the next day.
	/// </summary>
	public Dictionary<ushort, double> WorldEvents = new Dictionary<ushort, double>();
	/// <summary>
	/// The day the big stages' plays (their StageSignCount flags) were last counted from.
	/// </summary>
	public DateTime StagePlaysDay;
}

public static class StageArea
{
	/// <summary>
	/// The first stage (102) is played before a role exists, and nothing is sent for it; every role
	/// has passed it, so its sign is set.
	/// </summary>
	[LoginBlocks(-1)]
	static void FirstStagePassed(Session s)
	{
		StageData first = Stage(102);
		if (first != null && first.m_StageSign > 0)
			s.Role.Flags[first.m_StageSign] = 1;
	}

	/// <summary>
	/// A new day gives the big stages their plays again: the flags counting them go.
	/// </summary>
	[LoginBlocks(-1)]
	static void NewPlaysDay(Session s)
	{
		if (s.Role.StagePlaysDay == DateTime.Today)
			return;
		s.Role.StagePlaysDay = DateTime.Today;
		foreach (StageData stage in Tables.Rows<StageData>("StageData"))
			if (stage.m_StageSignCount != 0)
				s.Role.Flags.Remove(stage.m_StageSignCount);
	}

	/// <summary>
	/// 2/3 block 15: for each puzzle chapter (WorldData of type 1, from 1), the chest flags of its
	/// star rewards the role has opened (10/56 keeps them).
	/// </summary>
	[LoginBlocks(1)]
	static void ChapterChests(Session s)
	{
		WorldData[] worlds = Tables.Read("WorldData", DataReader.ReadWorldDataArray);
		byte chapters = (byte)Array.FindAll(worlds, w => w.Type == (byte)EWorldStageType.Stage).Length;
		Packet block = new Packet();
		block.Add((byte)15);
		block.Add(chapters);
		for (byte i = 1; i <= chapters; i++)
		{
			byte taken;
			s.Role.TownBoxes.TryGetValue(i, out taken);
			block.Add(taken);
		}
		s.Send(2, 3, block);
	}

	/// <summary>
	/// 2/3 block 62: the daily, chance and timed world events (ushort id, double end each), an
	/// event opening for two hours when the role has none open today.
	/// </summary>
	[LoginBlocks(1)]
	static void WorldEvents(Session s)
	{
		s.Send(2, 3, WorldEventsBlock(s.Role));
	}

	static Packet WorldEventsBlock(RoleState role)
	{
		WorldData[] worlds = Tables.Read("WorldData", DataReader.ReadWorldDataArray);
		Packet block = new Packet();
		block.Add((byte)62);
		for (byte type = (byte)EWorldStageType.DailyLimited; type <= (byte)EWorldStageType.TimeTrigger; type++)
		{
			WorldData world = Array.Find(worlds, w => w.Type == type);
			double end = 0;
			if (world != null && (!role.WorldEvents.TryGetValue(world.ID, out end) || DateTime.FromOADate(end) < DateTime.Today))
				role.WorldEvents[world.ID] = end = DateTime.Now.AddHours(2).ToOADate();
			block.Add(world != null ? world.ID : (ushort)0);
			block.Add(end);
		}
		return block;
	}

	static bool EventOpen(RoleState role, ushort eventId)
	{
		double end;
		return role.WorldEvents.TryGetValue(eventId, out end) && DateTime.FromOADate(end) > DateTime.Now;
	}

	static void EndEvent(Session s, ushort eventId)
	{
		s.Role.WorldEvents[eventId] = DateTime.Now.ToOADate();
		s.Send(2, 3, WorldEventsBlock(s.Role));
	}

	/// <summary>
	/// 10/61: ushort event, byte helper index, uint helper role, byte helper hero. An open event's
	/// stage (WorldData.StartStage) is entered for its energy: byte 1, byte treasures, ushort
	/// random indexes, then the helper's hero (empty without one); byte 0 otherwise.
	/// </summary>
	[Request(10, 61)]
	static void EnterEvent(Session s, Packet p)
	{
		ushort eventId = p.Get<ushort>();
		WorldData world = Array.Find(Tables.Read("WorldData", DataReader.ReadWorldDataArray), w => w.ID == eventId);
		StageData stage = world != null ? Stage(world.StartStage) : null;
		if (stage == null || !EventOpen(s.Role, eventId) || !CanEnter(s.Role, stage))
		{
			s.Send(10, 61, (byte)0);
			return;
		}
		TakeEnergy(s, stage, 1);
		s.Role.StageEntered = stage.m_ID;
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)Math.Min(TreasureKinds(stage), 2));
		reply.Add((ushort)s_Random.Next(1, 65536));
		reply.Add((ushort)s_Random.Next(1, 65536));
		reply.Add(default(WarriorSaveData));
		reply.Add(default(WarriorSaveBagData));
		reply.Add((byte)0);
		s.Send(10, 61, reply);
	}

	/// <summary>
	/// 10/62: ushort event, byte 1 won / 2 lost. Answers byte 1, byte won, and for a win the
	/// stage's rewards, an empty group and the drops; a won event ends.
	/// </summary>
	[Request(10, 62)]
	static void LeaveEvent(Session s, Packet p)
	{
		ushort eventId = p.Get<ushort>();
		byte result = p.Get<byte>();
		WorldData world = Array.Find(Tables.Read("WorldData", DataReader.ReadWorldDataArray), w => w.ID == eventId);
		StageData stage = world != null ? Stage(world.StartStage) : null;
		if (stage == null || s.Role.StageEntered != stage.m_ID)
		{
			s.Send(10, 62, (byte)0, (byte)0);
			return;
		}
		s.Role.StageEntered = 0;
		if (result != 1)
		{
			s.Send(10, 62, (byte)1, (byte)2);
			return;
		}
		List<RewardData> coin = CoinRewards(stage);
		List<RewardData> box = BoxRewards(stage, Math.Min(TreasureKinds(stage), 2));
		Give(s, coin);
		Give(s, box);
		EndEvent(s, eventId);
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)1);
		AddRewards(reply, coin);
		AddRewards(reply, new List<RewardData>());
		AddRewards(reply, box);
		s.Send(10, 62, reply);
	}

	/// <summary>
	/// 10/63: ushort event: the role lets an open event go; byte 1.
	/// </summary>
	[Request(10, 63)]
	static void IgnoreEvent(Session s, Packet p)
	{
		ushort eventId = p.Get<ushort>();
		if (!EventOpen(s.Role, eventId))
		{
			s.Send(10, 63, (byte)0);
			return;
		}
		EndEvent(s, eventId);
		s.Send(10, 63, (byte)1);
	}

	public static StageData Stage(ushort id)
	{
		return Array.Find(Tables.Rows<StageData>("StageData"), r => r.m_ID == id);
	}

	/// <summary>
	/// What the client checks before it asks (UIStageInfo.SendChallenge, CheckPhysical), checked
	/// again: the stage's entry level, its earlier stages and the energy it costs.
	/// </summary>
	static bool CanEnter(RoleState role, StageData stage)
	{
		return stage != null && role.Data.level >= stage.m_LevelOfEnter
			&& (stage.m_PreposStageSignOne == 0 || Activities.GetFlag(role, stage.m_PreposStageSignOne))
			&& (stage.m_PreposStageSignTwo == 0 || Activities.GetFlag(role, stage.m_PreposStageSignTwo))
			&& role.Data.physical >= stage.m_Energy && PlaysLeft(role, stage) > 0;
	}

	/// <summary>
	/// The plays of the day left on a big stage (UIStageInfo.SetNormalBtn): its ChallengCount less
	/// the wins counted in its StageSignCount flag (2/3 block 51); a small stage has no limit.
	/// </summary>
	static int PlaysLeft(RoleState role, StageData stage)
	{
		uint used;
		role.Flags.TryGetValue(stage.m_StageSignCount, out used);
		return stage.m_StageTypeToBigorSmall == 2 ? stage.m_ChallengCount - (int)used : int.MaxValue;
	}

	static void CountPlays(Session s, StageData stage, int times)
	{
		uint used;
		s.Role.Flags.TryGetValue(stage.m_StageSignCount, out used);
		if (stage.m_StageTypeToBigorSmall == 2)
			Activities.SetFlag(s, stage.m_StageSignCount, used + (uint)times);
	}

	static void TakeEnergy(Session s, StageData stage, int times)
	{
		s.Role.Data.physical -= (ushort)(stage.m_Energy * times);
		s.Send(3, 0, (ushort)12, s.Role.Data.physical);
	}

	/// <summary>
	/// 10/51: ushort stage, byte helper index, uint helper role, byte helper hero. Answers byte 1,
	/// byte treasures, ushort battle and damage random indexes (the client rolls from RandomData
	/// there), then the helper's hero when one was chosen; byte 0 when the stage can't be entered.
	/// </summary>
	[Request(10, 51)]
	static void EnterPuzzle(Session s, Packet p)
	{
		ushort stageId = p.Get<ushort>();
		p.Get<byte>();
		uint helperId = p.Get<uint>();
		byte helperHero = p.Get<byte>();
		StageData stage = Stage(stageId);
		if (!CanEnter(s.Role, stage))
		{
			s.Send(10, 51, (byte)0);
			return;
		}
		TakeEnergy(s, stage, 1);
		s.Role.StageEntered = stageId;

		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)Math.Min(TreasureKinds(stage), 2));
		reply.Add((ushort)s_Random.Next(1, 65536));
		reply.Add((ushort)s_Random.Next(1, 65536));
		RoleState helper = helperId != 0 ? Server.Inst.State.FindRole(helperId) : null;
		HeroState hero = helper != null ? helper.FindHero(helperHero) : null;
		if (helperId != 0)
		{
			reply.Add(hero != null ? hero.Data : default(WarriorSaveData));
			reply.Add(hero != null ? hero.Bag : default(WarriorSaveBagData));
			reply.Add((byte)0);             // the helper's guild buildings
		}
		s.Send(10, 51, reply);
	}

	static readonly Random s_Random = new Random();

	static int TreasureKinds(StageData stage)
	{
		int n = 0;
		foreach (StageTresure treasure in stage.m_ArrayTresureInfo ?? new StageTresure[0])
			if (treasure.m_ID != 0)
				n++;
		return n;
	}

	/// <summary>
	/// The stage's own rewards, each time it is won: its bonus rows (money, exp) and its shared
	/// rows (the team's heroes' exp).
	/// </summary>
	static List<RewardData> CoinRewards(StageData stage)
	{
		List<RewardData> rewards = new List<RewardData>();
		foreach (RewardData[] rows in new[] { stage.m_BonusRewardData, stage.m_ArrayShareTresure })
			foreach (RewardData reward in rows ?? new RewardData[0])
				if (reward.kind != EReward.None)
					rewards.Add(reward);
		return rewards;
	}

	/// <summary>
	/// One of the stage's treasures for each box the client was told of.
	/// </summary>
	static List<RewardData> BoxRewards(StageData stage, int boxes)
	{
		List<StageTresure> treasures = new List<StageTresure>();
		foreach (StageTresure treasure in stage.m_ArrayTresureInfo ?? new StageTresure[0])
			if (treasure.m_ID != 0)
				treasures.Add(treasure);
		List<RewardData> rewards = new List<RewardData>();
		for (int i = 0; i < boxes && treasures.Count > 0; i++)
		{
			StageTresure treasure = treasures[s_Random.Next(treasures.Count)];
			rewards.Add(new RewardData(EReward.Item, treasure.m_ID, Math.Max(treasure.m_Count, 1u)));
		}
		return rewards;
	}

	/// <summary>
	/// Gives the rewards; exp past the next level's LVData row raises the level (3/0 type 4). The
	/// heroes' exp goes to each hero of the team the stages are fought with (8/10 team 1) once the
	/// role's level is known, as a hero rises no higher than the role.
	/// </summary>
	static void Give(Session s, List<RewardData> rewards)
	{
		uint heroExp = 0;
		foreach (RewardData reward in rewards)
		{
			Items.Give(s, reward);
			if (reward.kind == EReward.WarriorExp)
				heroExp += reward.parameters[1];
		}
		RoleData data = s.Role.Data;
		ushort level = data.level;
		LVData[] levels = Tables.Rows<LVData>("LVData");
		LVData next;
		while ((next = Array.Find(levels, r => r.m_Level == level + 1)) != null && data.exp >= next.m_RequireExp)
		{
			data.exp -= next.m_RequireExp;
			level++;
		}
		if (level != data.level)
		{
			data.level = level;
			s.Send(3, 0, (ushort)3, data.exp);
			s.Send(3, 0, (ushort)4, level);
		}
		if (heroExp == 0 || s.Role.Team.teamInfo == null)
			return;
		foreach (uint id in s.Role.Team.teamInfo[0].HeroIDAy ?? new uint[0])
		{
			HeroState hero = s.Role.FindHero((ushort)id);
			if (hero != null)
				GiveHeroExp(s, hero, heroExp);
		}
	}

	/// <summary>
	/// A hero's exp: past the next level's LVData m_KnightExp it raises the level, up to the role's
	/// level, where the bar stays full (MStageAwardData.Update); told by 3/0 type 64 with its power
	/// (Heroes.UpdatePower).
	/// </summary>
	static void GiveHeroExp(Session s, HeroState hero, uint exp)
	{
		LVData[] levels = Tables.Rows<LVData>("LVData");
		hero.Data.exp += exp;
		LVData next;
		while ((next = Array.Find(levels, r => r.m_Level == hero.Data.level + 1)) != null && hero.Data.exp >= next.m_KnightExp)
		{
			if (hero.Data.level >= s.Role.Data.level)
			{
				hero.Data.exp = next.m_KnightExp;
				break;
			}
			hero.Data.exp -= next.m_KnightExp;
			hero.Data.level++;
		}
		Heroes.UpdatePower(s, hero);
	}

	static void AddRewards(Packet packet, List<RewardData> rewards)
	{
		packet.Add((byte)rewards.Count);
		foreach (RewardData reward in rewards)
		{
			packet.Add((byte)reward.kind);
			packet.Add(reward.parameters[0]);
			packet.Add(reward.parameters[1]);
		}
	}

	/// <summary>
	/// 10/59: ushort stage, byte 1 won / 2 lost. A win sets the stage's sign (2/3 block 51), counts
	/// a big stage's play and gives its rewards, the first-pass reward the first time. Answers byte
	/// 1, byte result (1 won), and for a win the groups in the order UIStageAward takes them from
	/// the handler: the stage's own rewards with the first-pass reward, the month card's and the guild's bonuses (none here, as
	/// in 10/58), the box rewards, and the turn count.
	/// </summary>
	[Request(10, 59)]
	static void LeavePuzzle(Session s, Packet p)
	{
		ushort stageId = p.Get<ushort>();
		byte result = p.Get<byte>();
		StageData stage = Stage(stageId);
		if (stage == null || s.Role.StageEntered != stageId)
		{
			s.Send(10, 59, (byte)0);
			return;
		}
		s.Role.StageEntered = 0;
		if (result != 1)
		{
			s.Send(10, 59, (byte)1, (byte)2);
			return;
		}

		List<RewardData> coin = CoinRewards(stage);
		if (!Activities.GetFlag(s.Role, stage.m_StageSign) && stage.m_FirstPresentType != 0)
		{
			// A group's row shows one amount a kind (Function.SiftRewardData), so the first-pass
			// reward joins the stage's own of its kind.
			RewardData first = new RewardData((EReward)stage.m_FirstPresentType, stage.m_FirstPresentId, stage.m_FirstPresentValue);
			int same = coin.FindIndex(r => r.kind == first.kind && r.kind != EReward.Item);
			if (same >= 0)
				coin[same] = new RewardData(first.kind, 0, coin[same].parameters[1] + first.parameters[1]);
			else
				coin.Add(first);
		}
		List<RewardData> box = BoxRewards(stage, Math.Min(TreasureKinds(stage), 2));
		if (stage.m_StageSign > 0)
			Activities.SetFlag(s, stage.m_StageSign, 1);
		CountPlays(s, stage, 1);
		Give(s, coin);
		Give(s, box);

		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add((byte)1);
		AddRewards(reply, coin);
		AddRewards(reply, new List<RewardData>());
		AddRewards(reply, new List<RewardData>());
		AddRewards(reply, box);
		reply.Add((byte)box.Count);
		s.Send(10, 59, reply);
	}

	/// <summary>
	/// 10/58: byte times, ushort stage. A passed stage is won again that many times without a
	/// fight, each time for its energy and a sweep token (UIStageInfo.QuickItemID): byte 1, byte
	/// times, and per time its rewards and the two (empty) bonus groups. Byte 0 when the stage isn't
	/// passed or the energy, the tokens or a big stage's plays run short.
	/// </summary>
	/// <summary>
	/// 10/22 (a plant's trigger or NPC lock entered) and 10/24 (a trigger left): ushort plant.
	/// Answered with byte 1 and the plant; the client then applies the trigger's switches and
	/// event (StageTriggerData).
	/// </summary>
	[Request(10, 22)]
	static void TriggerEntered(Session s, Packet p)
	{
		s.Send(10, 22, (byte)1, p.Get<ushort>());
	}

	[Request(10, 24)]
	static void TriggerLeft(Session s, Packet p)
	{
		s.Send(10, 24, (byte)1, p.Get<ushort>());
	}

	const ushort SweepToken = 33002;

	[Request(10, 58)]
	static void Sweep(Session s, Packet p)
	{
		byte times = p.Get<byte>();
		ushort stageId = p.Get<ushort>();
		StageData stage = Stage(stageId);
		if (stage == null || times == 0 || !Activities.GetFlag(s.Role, stage.m_StageSign) || s.Role.Data.physical < stage.m_Energy * times
			|| PlaysLeft(s.Role, stage) < times || !Items.RemoveItem(s, SweepToken, times))
		{
			s.Send(10, 58, (byte)0);
			return;
		}
		TakeEnergy(s, stage, times);
		CountPlays(s, stage, times);
		Packet reply = new Packet();
		reply.Add((byte)1);
		reply.Add(times);
		for (int i = 0; i < times; i++)
		{
			List<RewardData> rewards = CoinRewards(stage);
			rewards.AddRange(BoxRewards(stage, 1));
			Give(s, rewards);
			AddRewards(reply, rewards);
			reply.Add((byte)0);
			reply.Add((byte)0);
		}
		s.Send(10, 58, reply);
	}
}
