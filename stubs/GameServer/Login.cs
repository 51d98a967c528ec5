// Stand-in for the game server, area "login and roles": 1/1 (server list, register, log in,
// reconnect), 2/4 and 2/2 (role name and creation), and the role's own 2/3 blocks.
using System;
using System.Collections.Generic;

public static class Login
{
	private const byte ServerList = 0, Register = 1, LogIn = 2, Reconnect = 3;
	private const byte Normal = 0, Facebook = 1, Guest = 2, Weixin = 3;

	[Request(1, 1)]
	static void LoginRequest(Session s, Packet p)
	{
		p.Get<uint>();                  // 10102
		p.Get<byte>();
		uint checkCode = p.Get<uint>();
		byte loginKind = p.Get<byte>();
		byte accountKind = p.Get<byte>();
		string account = string.Empty, password = string.Empty;
		switch (accountKind)
		{
			case Normal:
			case Guest:
				account = p.Get<string>();
				password = p.Get<string>();
				break;
			case Facebook:
			case Weixin:
				account = p.Get<string>();
				p.Get<string>();
				password = p.Get<string>();
				break;
		}

		AccountState found = string.IsNullOrEmpty(account) ? null : Server.Inst.State.FindAccount(account);
		if (found != null && found.Password != password)
		{
			s.Send(1, 1, (byte)0, (byte)1);     // account or password wrong
			return;
		}
		if (loginKind == Register && accountKind == Guest && found == null)
		{
			found = new AccountState();
			found.Guest = true;
			found.Account = "guest" + Server.Inst.State.NextGuestNo++;
			found.Password = Guid.NewGuid().ToString("N").Substring(0, 12);
			Server.Inst.State.Accounts.Add(found);
		}
		else if (found == null && accountKind == Normal && !string.IsNullOrEmpty(account))
		{
			found = new AccountState();
			found.Account = account;
			found.Password = password;
			Server.Inst.State.Accounts.Add(found);
		}
		if (found == null)
		{
			s.Send(1, 1, (byte)0, (byte)1);
			return;
		}

		if (loginKind == ServerList)
		{
			// The account's roles, one a server.
			List<RoleState> roles = Server.Inst.State.Roles.FindAll(r => r.Account == found.Account);
			Packet reply = new Packet();
			reply.Add((byte)2);
			reply.Add((byte)roles.Count);
			foreach (RoleState role in roles)
			{
				reply.Add(role.ServerId);
				reply.Add(role.Data.level);
				reply.Add(role.Name);
			}
			s.Send(1, 1, reply);
			return;
		}

		s.Account = found;
		s.Role = Server.Inst.State.FindRole(found.Account, Server.Inst.ServerId);
		Session other = s.Role != null ? Server.Inst.Online(s.Role.Id) : null;
		if (other != null && other != s)
		{
			other.Role = null;
			other.Close();
		}

		Packet ok = new Packet();
		ok.Add((byte)1);
		ok.Add(s.Role != null ? s.Role.Id : Server.Inst.State.NextRoleId);   // a new account: the id its role will get (the first stage needs one)
		ok.Add((ushort)1);                  // version
		ok.Add((ushort)1);                  // group
		ok.Add(Server.Inst.ServerId);
		ok.Add(checkCode);
		ok.Add(found.Account);
		ok.Add(found.Password);
		ok.Add(new byte[4]);                // appAuthenticateSwitch
		ok.Add(DateTime.Now.ToOADate());
		// The server's start: today's game day, which begins at the daily refresh hour.
		ok.Add(DateTime.Now.AddHours(-Consts.DAILY_REFRESH_HOUR).Date.ToOADate());
		s.Send(1, 1, ok);

		if (loginKind == Reconnect && s.Role != null)
			return;
		if (s.Role == null)
			s.Send(2, 1);
		else
			Server.Inst.SendLoginBlocks(s);
	}

	/// <summary>
	/// 2/4: is the name free? 1 yes, 3 taken (the client checks its form itself).
	/// </summary>
	[Request(2, 4)]
	static void NamePass(Session s, Packet p)
	{
		string name = p.Get<string>();
		s.Send(2, 4, (byte)(Server.Inst.State.FindRoleByName(name) != null ? 3 : 1));
	}

	/// <summary>
	/// 2/2: creates the account's role on this server (gender, tutorial flag, weapon, name), then it
	/// enters the game: 1 and the 2/3 blocks; 3 if the name is taken.
	/// </summary>
	[Request(2, 2)]
	static void AddRole(Session s, Packet p)
	{
		byte gender = p.Get<byte>();
		p.Get<byte>();                  // isTeach
		p.Get<byte>();                  // weapon
		string name = p.Get<string>();
		if (s.Account == null || s.Role != null)
			return;
		if (Server.Inst.State.FindRoleByName(name) != null)
		{
			s.Send(2, 2, (byte)3);
			return;
		}
		s.Role = NewRole(s.Account.Account, name, gender);
		// The first scene's base team (UITeam.BaseTeamGuide): heroes 35 and 42 lead the stage team.
		Heroes.AddHero(s, 35);
		Heroes.AddHero(s, 42);
		s.Role.Team.teamInfo = new HeroNormalTeamData[4];
		s.Role.Team.teamInfo[0].HeroIDAy = new uint[] { 35, 42, 0 };
		s.Send(2, 2, (byte)1);
		Server.Inst.SendLoginBlocks(s);
	}

	/// <summary>
	/// A new role of the account on this server: level 1, its physical strength and energy at the
	/// limits of LVData's level 1 row, created now.
	/// </summary>
	public static RoleState NewRole(string account, string name, byte gender)
	{
		RoleState role = new RoleState();
		role.Id = Server.Inst.State.NextRoleId++;
		role.Account = account;
		role.ServerId = Server.Inst.ServerId;
		role.Name = name;
		role.Gender = gender;
		role.Data.level = 1;
		role.Data.createOADate = DateTime.Now.ToOADate();
		// The gender's default head icon, as the settings screen picks it (MIconComponent.CheckGenderiCON).
		byte iconType = gender == (byte)EGender.Boy ? (byte)2 : (byte)3;
		role.Data.iconID = Array.Find(Tables.Read("HeadIconData", DataReader.ReadHeadIconDataTypeArray), r => r.Type == iconType).ID;
		LVData first = Array.Find(Tables.Rows<LVData>("LVData"), r => r.m_Level == 1);
		if (first != null)
		{
			role.Data.physical = role.Data.physicalLimit = first.m_PhysicalMAX;
			role.Data.energy = role.Data.energyLimit = first.m_EnergyMAX;
		}
		Server.Inst.State.Roles.Add(role);
		return role;
	}

	/// <summary>
	/// The role's own blocks: name and gender (1), RoleData (2), the bag (20), heroes (22), the
	/// team (24) and the flags (50).
	/// </summary>
	[LoginBlocks(0)]
	static void RoleBlocks(Session s)
	{
		RoleState role = s.Role;
		s.Send(2, 3, (byte)1, role.Name, role.Gender);
		s.Send(2, 3, (byte)2, role.Data);

		Packet bag = new Packet();
		bag.Add((byte)20);
		bag.Add(role.BagLimit);
		byte bags = 1;
		foreach (BagItem item in role.Bag)
			bags = Math.Max(bags, item.BagNo);
		bag.Add(bags);
		for (byte b = 1; b <= bags; b++)
		{
			List<BagItem> items = role.Bag.FindAll(i => i.BagNo == b);
			bag.Add((byte)items.Count);
			foreach (BagItem item in items)
			{
				bag.Add(item.Slot);
				bag.Add(item.Item);
			}
		}
		bag.Add(role.BagLimit);
		s.Send(2, 3, bag);

		Packet heroes = new Packet();
		heroes.Add((byte)22);
		heroes.Add((ushort)role.Heroes.Count);
		foreach (HeroState hero in role.Heroes)
		{
			heroes.Add(hero.Data);
			heroes.Add(hero.Bag);
		}
		s.Send(2, 3, heroes);
		s.Send(2, 3, (byte)24, role.Team);
		s.Send(2, 3, (byte)50, BuildFlags(role));
	}

	public static RDBFlagS BuildFlags(RoleState role)
	{
		RDBFlagS flags = new RDBFlagS();
		int events = 0;
		foreach (KeyValuePair<ushort, uint> flag in role.Flags)
		{
			if (flag.Key <= 3000)
			{
				Function.SetFlag(flags.m_FlagsByteArray, flag.Key, flag.Value != 0);
			}
			else if (events < flags.m_FlagRDBFlagTmpTypeArray.Length)
			{
				flags.m_FlagRDBFlagTmpTypeArray[events].m_EventID = flag.Key;
				flags.m_FlagRDBFlagTmpTypeArray[events++].m_EventStatus = flag.Value;
			}
		}
		return flags;
	}
}
