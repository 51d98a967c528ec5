// Stand-in for the game server, area "guide and settings": the rookie guide's lesson flags (3/10),
// the rookie missions (12/2, 12/3) and the settings screen's requests (head icon and frame 2/51,
// password 2/11, notifications 2/99, codes 2/7, logout 1/12).
using System;

public static class Guide
{
	/// <summary>
	/// 3/10: u16 a RookieGuideData lesson's flag. The flag is set (2/3 block 51), then the answer.
	/// Before the role is made (the first stage) the flag is only pushed.
	/// </summary>
	[Request(3, 10)]
	static void LessonDone(Session s, Packet p)
	{
		ushort flag = p.Get<ushort>();
		if (Array.Exists(Tables.Read("RookieGuideData", DataReader.ReadRookieGuideDataTypeArray), r => r.LessonFlagID == flag))
			SetFlag(s, flag);
		s.Send(3, 10);
	}

	/// <summary>
	/// The first stage (102) runs lessons 1 to 3 before the role exists, and none of them sends its
	/// flag (the press hands the fight back), so the guide is still in the last one as the role
	/// enters the game: the role gets their flags now (block 51), which ends it.
	/// </summary>
	[LoginBlocks(50)]
	static void FirstStageLessons(Session s)
	{
		foreach (RookieGuideDataType row in Tables.Read("RookieGuideData", DataReader.ReadRookieGuideDataTypeArray))
			if (row.LessonID <= 3 && !Activities.GetFlag(s.Role, row.LessonFlagID))
				SetFlag(s, row.LessonFlagID);
	}

	/// <summary>
	/// 12/2: u16 a rookie mission's flag, the mission ended without its reward. 1 and no jump
	/// (the answer's target: 1 the lobby, 2 the first stage); 0 for a flag no mission has.
	/// </summary>
	[Request(12, 2)]
	static void MissionDone(Session s, Packet p)
	{
		ushort flag = p.Get<ushort>();
		if (!Array.Exists(RookieMissions(), r => r.MissionFlag == flag))
		{
			s.Send(12, 2, (byte)0);
			return;
		}
		SetFlag(s, flag);
		s.Send(12, 2, (byte)1, (byte)0);
	}

	/// <summary>
	/// 12/3: u16 lesson. A mission whose lesson is done and whose reward is not taken gives its
	/// prize: its flag first (2/3 block 51), then 1, the flag, 1, the prize; else 0.
	/// </summary>
	[Request(12, 3)]
	static void MissionReward(Session s, Packet p)
	{
		ushort lesson = p.Get<ushort>();
		RookieMissionDataType row = Array.Find(RookieMissions(), r => r.LessonID == lesson);
		if (row.LessonID != lesson || lesson == 0 || !Activities.GetFlag(s.Role, row.LessonFlag) || Activities.GetFlag(s.Role, row.MissionFlag))
		{
			s.Send(12, 3, (byte)0);
			return;
		}
		SetFlag(s, row.MissionFlag);
		RewardData prize = new RewardData((EReward)row.Prize.Kind, row.Prize.ID, row.Prize.Value);
		Items.Give(s, prize);
		s.Send(12, 3, (byte)1, row.MissionFlag, (byte)1, (byte)prize.kind, row.Prize.ID, row.Prize.Value);
	}

	static RookieMissionDataType[] RookieMissions()
	{
		return Tables.Read("RookieMissionData", DataReader.ReadRookieMissionDataTypeArray);
	}

	static void SetFlag(Session s, ushort flag)
	{
		if (s.Role != null)
			s.Role.Flags[flag] = 1;
		s.Send(2, 3, (byte)51, flag, 1u);
	}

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
