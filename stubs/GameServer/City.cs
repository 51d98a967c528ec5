// Stand-in for the game server, area "the city": the multiplayer town (StageData row 2) and its
// zones. A 4/0 (Lobby.cs) for the city or for a zone is answered with 4/1 [1, stage 2, zone, 0]; the
// city's load asks for its zone (4/11) and places the role (4/2); the roles of a zone see each other
// appear (4/3), move (4/2, relayed) and go (4/4: a zone change, the way back, a fight's end, a
// lost connection). 4/9 lists the zones. A 4/0 naming no zone from the city sends the role back to
// the lobby (4/1 stage 0).
using System;
using System.Collections.Generic;

public static class City
{
	public const ushort LobbyStage = 1, CityStage = 2;
	/// <summary>
	/// How many zones the city has.
	/// </summary>
	const ushort Zones = 3;

	/// <summary>
	/// Where an online role is: its town (0 none yet, the lobby's or the city's stage), the city's
	/// zone, its last position (HEVector3's x, y, z), whether its city load asked for the zone and
	/// whether the zone's others have seen it appear.
	/// </summary>
	class Place
	{
		public ushort Town;
		public ushort Zone;
		public int[] Position = new int[3];
		public bool Loaded;
		public bool Shown;
	}

	static readonly Dictionary<Session, Place> s_Places = new Dictionary<Session, Place>();

	static Place PlaceOf(Session s)
	{
		Place place;
		if (!s_Places.TryGetValue(s, out place))
			s_Places[s] = place = new Place();
		return place;
	}

	/// <summary>
	/// The zone of a 4/0 [0] that names none (Role.SendToEnterCity()).
	/// </summary>
	public const ushort AnyZone = ushort.MaxValue;

	/// <summary>
	/// 4/0 [0, zone], its 4/0 [1] sent: zone 0 is the lobby's own entry; another zone is that zone
	/// of the city; none (AnyZone) is the city (its first zone) from the lobby and the way back from
	/// the city. False for the lobby's own entry.
	/// </summary>
	public static bool Enter(Session s, ushort zone)
	{
		Place place = PlaceOf(s);
		if (zone == AnyZone)
			zone = place.Town == CityStage ? (ushort)0 : (ushort)1;
		else if (zone == 0)
		{
			place.Town = LobbyStage;
			return false;
		}
		Leave(s);
		if (zone == 0)
		{
			place.Town = LobbyStage;
			s.Send(4, 1, (byte)1, (ushort)0, (ushort)0, (ushort)0);
			return true;
		}
		place.Town = CityStage;
		place.Zone = zone;
		s.Send(4, 1, (byte)1, CityStage, zone, (ushort)0);
		return true;
	}

	static int Count(ushort zone)
	{
		int n = 0;
		foreach (Place place in s_Places.Values)
		{
			if (place.Town == CityStage && place.Zone == zone)
				n++;
		}
		return n;
	}

	/// <summary>
	/// The others of the role's zone that see it and that it sees (their load done).
	/// </summary>
	static List<Session> Others(Session s)
	{
		Place place = PlaceOf(s);
		List<Session> others = new List<Session>();
		foreach (KeyValuePair<Session, Place> other in s_Places)
		{
			if (other.Key != s && other.Value.Town == CityStage && other.Value.Zone == place.Zone && other.Value.Loaded)
				others.Add(other.Key);
		}
		return others;
	}

	/// <summary>
	/// The role goes from its zone: the others see it go (4/4, at once).
	/// </summary>
	static void Leave(Session s)
	{
		Place place = PlaceOf(s);
		if (place.Town == CityStage && place.Shown)
		{
			foreach (Session other in Others(s))
				other.Send(4, 4, s.Role.Id, (byte)EObjectDisappear.EObjectDisappear_DontShowDeadAnimation);
		}
		place.Loaded = place.Shown = false;
	}

	/// <summary>
	/// The requests that end a fight: the leave requests that the client's BattleManager.EnterStage
	/// calls name. The role is then in no town until its next 4/0 (zone 0: the lobby's own entry).
	/// </summary>
	static readonly int[] s_FightEnds = { 6 << 8 | 59, 10 << 8 | 59, 10 << 8 | 62, 10 << 8 | 72, 16 << 8 | 201, 20 << 8 | 62, 20 << 8 | 67, 20 << 8 | 77, 31 << 8 | 2, 34 << 8 | 11 };

	public static void Asked(Session s, byte main, byte sub)
	{
		if (Array.IndexOf(s_FightEnds, main << 8 | sub) >= 0 && s_Places.ContainsKey(s))
		{
			Leave(s);
			s_Places[s].Town = 0;
		}
	}

	/// <summary>
	/// A lost connection: the role goes from its zone.
	/// </summary>
	public static void Quit(Session s)
	{
		if (s_Places.ContainsKey(s))
		{
			Leave(s);
			s_Places.Remove(s);
		}
	}

	/// <summary>
	/// 4/11: the city's load asks for its zone: the city's NPCs, the role's own appearance, then the
	/// others'.
	/// </summary>
	[Request(4, 11)]
	static void Load(Session s, Packet p)
	{
		Place place = PlaceOf(s);
		s.Send(4, 11);
		if (place.Town != CityStage)
			return;
		Lobby.SendTownNpcs(s, CityStage);
		s.Send(4, 3, Appearance(s));
		foreach (Session other in Others(s))
		{
			if (PlaceOf(other).Shown)
				s.Send(4, 3, Appearance(other));
		}
		place.Loaded = true;
	}

	/// <summary>
	/// 4/2 [HEVector3]: where the role goes. Its own move comes back to it (the handler leaves its
	/// own role alone, and the reply closes its wait); the zone's others see it appear where it
	/// first stands, then move.
	/// </summary>
	[Request(4, 2)]
	static void Move(Session s, Packet p)
	{
		Place place = PlaceOf(s);
		place.Position = new int[] { p.Get<int>(), p.Get<int>(), p.Get<int>() };
		s.Send(4, 2, s.Role.Id, place.Position);
		if (place.Town != CityStage || !place.Loaded)
			return;
		foreach (Session other in Others(s))
		{
			if (place.Shown)
				other.Send(4, 2, s.Role.Id, place.Position);
			else
				other.Send(4, 3, Appearance(s));
		}
		place.Shown = true;
	}

	/// <summary>
	/// 4/9: the zones: the role's, how many, and each one's state (the roles in it).
	/// </summary>
	[Request(4, 9)]
	static void ZoneList(Session s, Packet p)
	{
		byte[] states = new byte[Zones];
		for (ushort z = 1; z <= Zones; z++)
			states[z - 1] = (byte)Math.Min(Count(z), byte.MaxValue);
		s.Send(4, 9, PlaceOf(s).Zone, Zones, states);
	}

	/// <summary>
	/// A role as 4/3 gives it (DecodeRoleAppear): its id, AppearanceData (name, gender, the hero it
	/// shows: the stage team's first, else its first hero), no status, its position and its owner (itself).
	/// </summary>
	static Packet Appearance(Session s)
	{
		RoleState role = s.Role;
		HeroState hero = role.Team.teamInfo != null && role.Team.teamInfo[0].HeroIDAy != null ? role.FindHero((ushort)role.Team.teamInfo[0].HeroIDAy[0]) : null;
		hero = hero ?? (role.Heroes.Count > 0 ? role.Heroes[0] : null);
		ushort heroId = hero != null ? hero.Data.npcId : (ushort)0;
		HeroData row = Array.Find(Tables.Read("HeroData", DataReader.ReadHeroDataArray), r => r.ID == heroId);
		GuildState guild = SocialArea.Guild(role.Data.m_GuildId);
		AppearanceData look = new AppearanceData();
		look.name = role.Name;
		look.gender = (EGender)role.Gender;
		look.heroID = heroId;
		look.heroRank = hero != null ? hero.Data.star : (byte)0;
		look.achievementId = role.Title;
		look.guildName = guild != null ? guild.Name : string.Empty;
		look.moveSpeed = row != null ? (ushort)row.GetMoveSpeed() : (ushort)0;
		look.simpleAppearance.Vip = role.Data.vip;
		Packet p = new Packet();
		p.Add(role.Id);
		p.Add(look);
		p.Add((byte)0);
		p.Add(PlaceOf(s).Position);
		p.Add(role.Id);
		return p;
	}
}
