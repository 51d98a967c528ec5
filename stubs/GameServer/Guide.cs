// Stand-in for the game server, area "guide and settings": the settings screen's requests (head
// icon and frame 2/51, password 2/11, notifications 2/99, codes 2/7, logout 1/12).
using System;

public static class Guide
{
	/// <summary>
	/// 2/51: u8 icon, u8 frame. 1, icon, frame when each is 0 (none) or a HeadIconData row of its
	/// kinds that the role has unlocked (Limit 0 or its flag set); else 0.
	/// </summary>
	[Request(2, 51)]
	static void ChangeIcon(Session s, Packet p)
	{
		byte icon = p.Get<byte>();
		byte frame = p.Get<byte>();
		if (!HeadIcon(s.Role, icon, 2, 3) || !HeadIcon(s.Role, frame, 1, 4))
		{
			s.Send(2, 51, (byte)0);
			return;
		}
		s.Role.Data.iconID = icon;
		s.Role.Data.frameID = frame;
		s.Send(2, 51, (byte)1, icon, frame);
	}

	static bool HeadIcon(RoleState role, byte id, byte kind1, byte kind2)
	{
		if (id == 0)
			return true;
		HeadIconDataType row = Array.Find(Tables.Read("HeadIconData", DataReader.ReadHeadIconDataTypeArray), r => r.ID == id);
		return row.ID == id && (row.Type == kind1 || row.Type == kind2)
			&& (row.Limit == 0 || Activities.GetFlag(role, (ushort)row.Limit));
	}

	/// <summary>
	/// 2/11: u8 2, old, new (lower case). 1 with the account and its new password; 2 when the old
	/// one is not the account's.
	/// </summary>
	[Request(2, 11)]
	static void ChangePassword(Session s, Packet p)
	{
		p.Get<byte>();
		string old = p.Get<string>();
		string now = p.Get<string>();
		if (s.Account == null || !string.Equals(old, s.Account.Password, StringComparison.OrdinalIgnoreCase) || now.Length == 0)
		{
			s.Send(2, 11, (byte)2);
			return;
		}
		s.Account.Password = now;
		s.Send(2, 11, (byte)1, s.Account.Account, now);
	}

	/// <summary>
	/// 2/99: u8 shake, u8 arena rank (0 on, 1 off), the notifications the server would send
	/// itself; the client keeps them once the answer is 1.
	/// </summary>
	[Request(2, 99)]
	static void Notifications(Session s, Packet p)
	{
		s.Send(2, 99, (byte)1);
	}

	/// <summary>
	/// 2/7: u8 kind, code. The stand-in issues no codes: 3 (no such code), 0.
	/// </summary>
	[Request(2, 7)]
	static void RedeemCode(Session s, Packet p)
	{
		p.Get<byte>();
		p.Get<string>();
		s.Send(2, 7, (byte)3, (byte)0);
	}

	/// <summary>
	/// 1/12: the role logs out; the reply ends its session's role.
	/// </summary>
	[Request(1, 12)]
	static void Logout(Session s, Packet p)
	{
		s.Send(1, 12);
		s.Role = null;
	}
}
