// Stand-in for the game server, area "lobby": the server time (1/2) and the ping (1/9) a role gets
// once it is in the game, the lobby's entry (4/0) and the towns' NPCs, and the answers to what the
// client asks for on entering the game (2/3 sub 0), each on its own pair so the waiting screen
// closes.
using System;
using System.Collections.Generic;
using System.Threading;

public static class Lobby
{
	/// <summary>
	/// How often a role in the game is pinged (1/9) and told the server time (1/2).
	/// </summary>
	public static int PingMilliseconds = 10000;
	/// <summary>
	/// When the last ping came back, and how long it took.
	/// </summary>
	public static DateTime LastEcho;
	public static TimeSpan LastRoundTrip;

	private static readonly Dictionary<Session, Timer> s_Pings = new Dictionary<Session, Timer>();

	/// <summary>
	/// The server time as the role enters the game, then the ping and the time again while its
	/// connection lasts.
	/// </summary>
	[LoginBlocks(90)]
	static void ServerTime(Session s)
	{
		s.Send(1, 2, DateTime.Now.ToOADate());
		lock (s_Pings)
		{
			if (s_Pings.ContainsKey(s))
				return;
			s_Pings[s] = new Timer(state => Ping(s), null, PingMilliseconds, PingMilliseconds);
		}
	}

	static void Ping(Session s)
	{
		if (!s.Connected)
		{
			lock (s_Pings)
			{
				Timer timer;
				if (s_Pings.TryGetValue(s, out timer))
					timer.Dispose();
				s_Pings.Remove(s);
			}
			return;
		}
		s.Send(1, 9, DateTime.Now.ToOADate());
		s.Send(1, 2, DateTime.Now.ToOADate());
	}

	/// <summary>
	/// 1/9: the client sends the ping back as it came.
	/// </summary>
	[Request(1, 9)]
	static void PingEcho(Session s, Packet p)
	{
		LastEcho = DateTime.Now;
		LastRoundTrip = LastEcho - DateTime.FromOADate(p.Get<double>());
		Server.Log(s, "ping " + (int)LastRoundTrip.TotalMilliseconds + " ms");
	}

	/// <summary>
	/// 4/0: u16 0 (enter), u16 zone (none: the city, the server's pick). The lobby enters zone 0 as
	/// it opens, and its NPCs appear; the city's answers are in City.cs.
	/// </summary>
	[Request(4, 0)]
	static void EnterCity(Session s, Packet p)
	{
		p.Get<ushort>();
		ushort zone = p.Get<ushort>(City.AnyZone);
		s.Send(4, 0, (byte)1);
		if (!City.Enter(s, zone))
			SendTownNpcs(s, City.LobbyStage);
	}

	/// <summary>
	/// A town's NPCs (4/0 case 3), the town stage's NpcStageData rows (stage * 100 + 1 and on:
	/// the lobby 1, the city 2), in a row 10 in front of the start, 4 apart: u32 id, u16 NPC stage
	/// row, u32 plant object (none), u32 max hp, u32 hp, u8 no status, the position (HEV).
	/// </summary>
	public static void SendTownNpcs(Session s, ushort stage)
	{
		NpcStageData[] rows = Array.FindAll(Tables.Rows<NpcStageData>("NpcStageData"), r => r.Id / 100 == stage);
		// The drummer stands at the drum: the drum's walk (MTenshaDanData.GoToDrum) ends beside the
		// realm's drum, and the strike starts within 1.7 of the drummer (UIMain.Start).
		int drum = Array.FindIndex(rows, r => Method(r) == EInterFaceKind.UITenshaDan);
		Packet npcs = new Packet();
		npcs.Add((byte)3);
		npcs.Add((ushort)rows.Length);
		for (int i = 0; i < rows.Length; i++)
		{
			npcs.Add(TownNpcBase + rows[i].Id);
			npcs.Add(rows[i].Id);
			npcs.Add(0u);
			npcs.Add(1u);
			npcs.Add(1u);
			npcs.Add((byte)0);
			npcs.Add(((Method(rows[i]) == EInterFaceKind.TenShaDanRoleAtk && drum >= 0 ? drum : i) * 2 - rows.Length + 1) * 200);
			npcs.Add(0);
			npcs.Add(1000);
		}
		s.Send(4, 0, npcs);
	}

	/// <summary>
	/// The screen a town NPC opens: its NpcData row's UINpcData row (AIID).
	/// </summary>
	static EInterFaceKind Method(NpcStageData row)
	{
		NpcData npc = Array.Find(Tables.Read("NpcData", DataReader.ReadNpcDataArray), n => n.Id == row.npcId);
		return npc != null ? Array.Find(Tables.Read("UINpcData", DataReader.ReadUINpcDataArray), u => u.Id == npc.AIID).Method : EInterFaceKind.None;
	}

	/// <summary>
	/// Town NPCs' role ids, clear of the roles' own.
	/// </summary>
	public const uint TownNpcBase = 0x40000000;

	// The entering-the-game answers: what 2/3 sub 0 makes the client ask for, answered with the
	// plainest reply its handler reads for a role that has none of it yet. The area that handles a
	// pair for real takes it into its own file.

	/// <summary>44/2: no new texts (flag 1).</summary>
	[Request(44, 2)]
	static void Texts(Session s, Packet p)
	{
		s.Send(44, 2, (byte)1);
	}

	/// <summary>2/100: the client's platform, taken.</summary>
	[Request(2, 100)]
	static void Platform(Session s, Packet p)
	{
		s.Send(2, 100, (byte)1);
	}

	/// <summary>22/50: the gacha's server-set items, none (0: not valid).</summary>
	[Request(22, 50)]
	static void GashaponItems(Session s, Packet p)
	{
		s.Send(22, 50, (byte)0);
	}
}
