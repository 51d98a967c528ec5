// Stand-in for the game server, area "social": chat and voice (9/10-9/14), friends and players'
// cards (15/x), mail (30/x) and the guild (21/x, its activity and challenge). What one player sends
// to another is passed on to the other's session (Server.Inst.Online) as the client's pushes.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public partial class RoleState
{
	/// <summary>Friends by the client's slot index (the list index); 0 = an empty slot.</summary>
	public List<uint> FriendSlots = new List<uint>();
	/// <summary>Who asked to be this role's friend, in the client's order (pushes use position + 1).</summary>
	public List<uint> FriendApplies = new List<uint>();
	public List<uint> BlackList = new List<uint>();
	public List<MailData> Mails = new List<MailData>();
	public int NextMailId = 1;
	/// <summary>When the role last entered the game: its offline date for others.</summary>
	public DateTime LastOnline;
	/// <summary>The day of the guild activities' daily counts below (and of their flags).</summary>
	public DateTime GuildDay;
	/// <summary>The heroes offered for donations (GuildActivityRewardData ids), which of them got one, until when.</summary>
	public List<byte> DonateIds = new List<byte>();
	public List<byte> Donated = new List<byte>();
	public DateTime DonateEnd;
	public byte Donations;
	/// <summary>Today: became the guild's master (1), worshipped the master (1).</summary>
	public byte MasterBought, Worshipped;
	/// <summary>When the role may ask the guild for a hero token again.</summary>
	public DateTime NextSupport;
}

public partial class ServerState
{
	public uint NextGuildId = 1;
	public List<GuildState> Guilds = new List<GuildState>();
	/// <summary>Chat lives as long as the server runs.</summary>
	[JsonIgnore]
	public List<ChatEntry> Chat = new List<ChatEntry>();
	[JsonIgnore]
	public uint NextChatId = 1;
}

public class GuildState
{
	public uint Id;
	/// <summary>The guild's index in the guild list (21/21, 21/2).</summary>
	public ushort Index;
	public string Name;
	public string Intro = string.Empty;
	public string Notice = string.Empty;
	public ushort Level = 1;
	public uint Reputation;
	public DateTime Created;
	/// <summary>Members with their post (EGuildCareer) and their index in the member list.</summary>
	public List<GuildMember> Members = new List<GuildMember>();
	public List<uint> Applies = new List<uint>();
	public List<GuildMessageBoardData> Board = new List<GuildMessageBoardData>();
	/// <summary>The master (guild activity): who, until when.</summary>
	public uint MasterId;
	public DateTime MasterEnd;
	/// <summary>The gathering: who signed in on SignDay.</summary>
	public DateTime SignDay;
	public List<uint> Signed = new List<uint>();
	public List<SupportRequest> Supports = new List<SupportRequest>();
	public List<GuildBuild> Builds = new List<GuildBuild>();

	public GuildMember Find(uint roleId)
	{
		return Members.Find(m => m.RoleId == roleId);
	}
}

public class GuildMember
{
	public uint RoleId;
	public byte Index;
	public EGuildCareer Post = EGuildCareer.Normal;
}

/// <summary>A guild building (BuildData's kind), its level and the experience gathered towards the next.</summary>
public class GuildBuild
{
	public byte Kind;
	public byte Level;
	public uint Exp;
}

/// <summary>A member's request for a hero token (support), and how many were given.</summary>
public class SupportRequest
{
	public uint RoleId;
	public ushort Brand;
	public DateTime End;
	public byte Count;
}

public class ChatEntry
{
	public uint Id;
	public EChannel Channel;
	public DateTime Time;
	public uint From;
	public uint To;
	public uint GuildId;
	public byte Type;
	public string Text = string.Empty;
	public ItemSaveData Item;
	/// <summary>A voice message: its packets as they came (u64 index, i32 frequency, u16 length, bytes).</summary>
	public byte[] Voice;
	public ushort VoicePackets;
}

public static class SocialArea
{
	const int ChatKept = Consts.Role_ChatMessage_Max;
	public const ushort ChatHorn = 33001;

	static RoleState Role(uint roleId)
	{
		return Server.Inst.State.FindRole(roleId);
	}

	static Session Online(uint roleId)
	{
		return Server.Inst.Online(roleId);
	}

	static void Push(uint roleId, byte main, byte sub, Packet p)
	{
		Session s = Online(roleId);
		if (s != null)
			s.Send(main, sub, p);
	}

	static Packet P(params object[] values)
	{
		Packet p = new Packet();
		Put(p, values);
		return p;
	}

	static void Put(Packet p, params object[] values)
	{
		foreach (object v in values)
			p.Add(v);
	}

	/// <summary>A time as 6 bytes: year - 2000, month, day, hour, minute, second.</summary>
	static void AddTime(Packet p, DateTime t)
	{
		p.Add(new byte[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second });
	}

	static HeroState Leader(RoleState r)
	{
		HeroState leader = r.Team.teamInfo != null ? r.FindHero((ushort)r.Team.leaderID) : null;
		return leader ?? (r.Heroes.Count > 0 ? r.Heroes[0] : null);
	}

	/// <summary>FriendSaveData as AnalysePacket reads it.</summary>
	static void AddPlayer(Packet p, RoleState r)
	{
		p.Add(r.Id);
		p.Add(r.Name ?? string.Empty);
		p.Add(r.Data.iconID);
		p.Add(r.Data.frameID);
		p.Add(r.Data.level);
		HeroState leader = Leader(r);
		p.Add(leader != null ? leader.Data.level : (ushort)0);
		p.Add(leader != null ? (byte)leader.Data.npcId : (byte)0);
		p.Add(leader != null ? leader.Data.star : (byte)0);
		DateTime off = Online(r.Id) != null || r.LastOnline == default(DateTime) ? default(DateTime) : r.LastOnline;
		p.Add(off == default(DateTime) ? new byte[3] : new byte[] { (byte)(off.Year - 2000), (byte)off.Month, (byte)off.Day });
	}

	#region Chat and voice

	[Request(9, 10)]
	static void SendChat(Session s, Packet p)
	{
		ChatEntry c = new ChatEntry();
		c.Channel = p.Get<EChannel>();
		if (c.Channel == EChannel.Whisper)
			c.To = p.Get<uint>();
		c.Type = p.Get<byte>();
		if (c.Type == (byte)EChatTypr.MsgType)
		{
			c.Text = p.Get<string>();
			if (p.Get<bool>())
				c.Item = p.Get(new ItemSaveData());
		}
		else
		{
			c.VoicePackets = p.Get<ushort>();
			Packet voice = new Packet();
			for (int i = 0; i < c.VoicePackets; i++)
			{
				voice.Add(p.Get<ulong>());
				voice.Add(p.Get<int>());
				ushort length = p.Get<ushort>();
				voice.Add(length);
				voice.Add(p.GetBytes(length), 0, length);
			}
			c.Voice = new byte[voice.Length];
			Buffer.BlockCopy(voice.GetData(), voice.ReadIndex, c.Voice, 0, c.Voice.Length);
		}

		// 2: no guild on the guild channel, or no horn for a world voice message.
		RoleState from = s.Role;
		RoleState to = c.Channel == EChannel.Whisper ? Role(c.To) : null;
		if (c.Channel == EChannel.Guild && from.Data.m_GuildId == 0
			|| c.Channel == EChannel.World && c.Type == (byte)EChatTypr.VoiceType && !Items.RemoveItem(s, ChatHorn, 1)
			|| c.Channel == EChannel.Whisper && to == null
			|| c.Channel != EChannel.World && c.Channel != EChannel.Whisper && c.Channel != EChannel.Guild)
		{
			s.Send(9, 10, (byte)c.Channel, (byte)2);
			return;
		}
		c.Id = Server.Inst.State.NextChatId++;
		c.Time = DateTime.Now;
		c.From = from.Id;
		c.GuildId = from.Data.m_GuildId;
		List<ChatEntry> chat = Server.Inst.State.Chat;
		chat.Add(c);
		if (chat.FindAll(e => e.Channel == c.Channel).Count > ChatKept * 4)
			chat.Remove(chat.Find(e => e.Channel == c.Channel));
		s.Send(9, 10, (byte)c.Channel, (byte)1);

		Packet message = new Packet();
		message.Add((byte)c.Channel);
		AddChat(message, c);
		foreach (Session other in Server.Inst.Sessions.ToArray())
		{
			if (other.Role != null && Hears(other.Role, c))
				other.Send(9, 11, message);
		}
	}

	/// <summary>Whether a role is on the message's channel (whispers: its two ends; a role that black-lists the sender hears nothing).</summary>
	static bool Hears(RoleState r, ChatEntry c)
	{
		if (r.Id != c.From && r.BlackList.Contains(c.From))
			return false;
		switch (c.Channel)
		{
			case EChannel.World: return true;
			case EChannel.Guild: return r.Data.m_GuildId == c.GuildId;
			case EChannel.Whisper: return r.Id == c.From || r.Id == c.To;
		}
		return false;
	}

	/// <summary>One message after its channel byte, as 9/11 and 9/12 read it.</summary>
	static void AddChat(Packet p, ChatEntry c)
	{
		p.Add(c.Id);
		AddTime(p, c.Time);
		if (c.Channel == EChannel.Whisper)
		{
			RoleState to = Role(c.To);
			p.Add(c.To);
			p.Add(to.Data.iconID);
			p.Add(to.Data.frameID);
			p.Add(to.Data.level);
			p.Add(to.Data.vip);
			p.Add(to.Name);
		}
		RoleState from = Role(c.From);
		p.Add(c.From);
		p.Add(from.Data.iconID);
		p.Add(from.Data.frameID);
		p.Add(from.Data.level);
		p.Add(from.Data.vip);
		p.Add(from.Name);
		p.Add(c.Type);
		if (c.Type == (byte)EChatTypr.MsgType)
		{
			p.Add(c.Text);
			p.Add(c.Item != null);
			if (c.Item != null)
				p.Add(c.Item);
		}
		else
			p.Add(c.VoicePackets);
	}

	[Request(9, 12)]
	static void ChatHistory(Session s, Packet p)
	{
		EChannel channel = p.Get<EChannel>();
		p.Get<uint>();
		uint peer = channel == EChannel.Whisper ? p.Get<uint>() : 0;
		List<ChatEntry> found = Server.Inst.State.Chat.FindAll(c => c.Channel == channel && Hears(s.Role, c)
			&& (channel != EChannel.Whisper || c.From == peer || c.To == peer));
		if (found.Count > ChatKept)
			found.RemoveRange(0, found.Count - ChatKept);
		Packet reply = P((byte)channel, (byte)1, (byte)found.Count);
		foreach (ChatEntry c in found)
			AddChat(reply, c);
		s.Send(9, 12, reply);
	}

	/// <summary>The whisper list: everyone this role whispered with, newest first.</summary>
	[Request(9, 13)]
	static void WhisperList(Session s, Packet p)
	{
		List<uint> peers = new List<uint>();
		List<ChatEntry> chat = Server.Inst.State.Chat;
		for (int i = chat.Count - 1; i >= 0; i--)
		{
			ChatEntry c = chat[i];
			if (c.Channel != EChannel.Whisper || !Hears(s.Role, c))
				continue;
			uint peer = c.From == s.Role.Id ? c.To : c.From;
			if (!peers.Contains(peer) && peers.Count < byte.MaxValue)
				peers.Add(peer);
		}
		Packet reply = P((byte)1, (byte)peers.Count);
		foreach (uint peer in peers)
		{
			reply.Add(peer);
			reply.Add(Role(peer).Name);
			reply.Add(Online(peer) != null ? (byte)1 : (byte)2);
			reply.Add((byte)0);
			reply.Add(Role(peer).Data.iconID);
			reply.Add(Role(peer).Data.level);
		}
		s.Send(9, 13, reply);
	}

	[Request(9, 14)]
	static void PlayVoice(Session s, Packet p)
	{
		EChannel channel = p.Get<EChannel>();
		uint chatId = p.Get<uint>();
		ChatEntry c = Server.Inst.State.Chat.Find(e => e.Id == chatId && e.Voice != null && Hears(s.Role, e));
		if (c == null)
		{
			s.Send(9, 14, (byte)channel, (byte)0);
			return;
		}
		Packet reply = P((byte)channel, (byte)1, c.Id, c.VoicePackets);
		reply.Add(c.Voice, 0, c.Voice.Length);
		s.Send(9, 14, reply);
	}

	#endregion

	#region Friends

	/// <summary>The friend cap of a role's level (LVData.m_FriendsMAX; levels past the table use its last row).</summary>
	static int MaxFriends(RoleState r)
	{
		LVData[] rows = Tables.Rows<LVData>("LVData");
		LVData found = null;
		foreach (LVData row in rows)
		{
			if (row.m_Level <= r.Data.level && (found == null || row.m_Level > found.m_Level))
				found = row;
		}
		return found != null ? found.m_FriendsMAX : 0;
	}

	static int FriendCount(RoleState r)
	{
		return r.FriendSlots.FindAll(id => id != 0).Count;
	}

	/// <summary>Puts a friend in the first empty slot and pushes 15/21 (1, slot, player, 0, 0).</summary>
	static void AddFriend(RoleState r, RoleState friend)
	{
		int slot = r.FriendSlots.IndexOf(0);
		if (slot < 0)
		{
			slot = r.FriendSlots.Count;
			r.FriendSlots.Add(0);
		}
		r.FriendSlots[slot] = friend.Id;
		Packet push = P((byte)1, (byte)slot);
		AddPlayer(push, friend);
		push.Add((byte)0);
		push.Add((byte)0);
		Push(r.Id, 15, 21, push);
	}

	static bool RemoveFriend(RoleState r, uint friendId)
	{
		int slot = r.FriendSlots.IndexOf(friendId);
		if (slot < 0)
			return false;
		r.FriendSlots[slot] = 0;
		Push(r.Id, 15, 21, P((byte)0, (byte)slot));
		return true;
	}

	/// <summary>Removes an id from an apply or black list and pushes (0, position + 1) on that list's sub.</summary>
	static bool RemoveListed(RoleState r, List<uint> list, uint roleId, byte sub)
	{
		int i = list.IndexOf(roleId);
		if (i < 0)
			return false;
		list.RemoveAt(i);
		Push(r.Id, 15, sub, P((byte)0, (byte)(i + 1)));
		return true;
	}

	static void AddListed(RoleState r, List<uint> list, RoleState other, byte sub)
	{
		list.Add(other.Id);
		Packet push = P((byte)1, (byte)list.Count);
		AddPlayer(push, other);
		Push(r.Id, 15, sub, push);
	}

	static Packet PlayerList(List<uint> ids)
	{
		Packet p = P((byte)ids.Count);
		for (int i = 0; i < ids.Count; i++)
		{
			p.Add((byte)(i + 1));
			AddPlayer(p, Role(ids[i]));
		}
		return p;
	}

	[Request(15, 5)]
	static void FriendList(Session s, Packet p)
	{
		s.Role.LastOnline = DateTime.Now;
		List<uint> slots = s.Role.FriendSlots;
		Packet reply = P((byte)FriendCount(s.Role));
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i] == 0)
				continue;
			reply.Add((byte)i);
			AddPlayer(reply, Role(slots[i]));
			reply.Add((byte)0);
			reply.Add((byte)0);
			reply.Add((byte)0);
		}
		s.Send(15, 5, reply);
	}

	[Request(15, 6)]
	static void BlackListRequest(Session s, Packet p)
	{
		s.Send(15, 6, PlayerList(s.Role.BlackList));
	}

	[Request(15, 8)]
	static void ApplyList(Session s, Packet p)
	{
		s.Send(15, 8, PlayerList(s.Role.FriendApplies));
	}

	/// <summary>Search by name: 1 and the player, else 0.</summary>
	[Request(15, 7)]
	static void FindPlayer(Session s, Packet p)
	{
		RoleState found = Server.Inst.State.FindRoleByName(p.Get<string>());
		if (found == null || found == s.Role)
		{
			s.Send(15, 7, (byte)0);
			return;
		}
		Packet reply = P((byte)1);
		AddPlayer(reply, found);
		s.Send(15, 7, reply);
	}

	/// <summary>Recommended players (up to 10, online first): others not yet friends, applying, applied to or black-listed; 2 when none is left.</summary>
	[Request(15, 9)]
	static void Recommend(Session s, Packet p)
	{
		RoleState me = s.Role;
		List<RoleState> found = Server.Inst.State.Roles.FindAll(r => r != me && !me.FriendSlots.Contains(r.Id)
			&& !me.BlackList.Contains(r.Id) && !me.FriendApplies.Contains(r.Id) && !r.FriendApplies.Contains(me.Id) && !r.BlackList.Contains(me.Id));
		found.Sort((a, b) => (Online(b.Id) != null).CompareTo(Online(a.Id) != null));
		if (found.Count == 0)
		{
			s.Send(15, 9, (byte)2);
			return;
		}
		Packet reply = P((byte)1, (byte)Math.Min(found.Count, 10));
		for (int i = 0; i < found.Count && i < 10; i++)
			AddPlayer(reply, found[i]);
		s.Send(15, 9, reply);
	}

	/// <summary>Asks to be friends: 0 already friends, else 1 and the other gets the apply (15/22).</summary>
	[Request(15, 2)]
	static void ApplyFriend(Session s, Packet p)
	{
		RoleState other = Role(p.Get<uint>());
		if (other == null || other == s.Role || s.Role.FriendSlots.Contains(other.Id))
		{
			s.Send(15, 2, (byte)0);
			return;
		}
		if (!other.FriendApplies.Contains(s.Role.Id) && !other.BlackList.Contains(s.Role.Id))
			AddListed(other, other.FriendApplies, s.Role, 22);
		s.Send(15, 2, (byte)1);
	}

	/// <summary>Accepts an apply: 0 done, 1 no such apply, 2 the other's list is full, 3 one's own is.</summary>
	[Request(15, 3)]
	static void AcceptFriend(Session s, Packet p)
	{
		p.Get<byte>();
		RoleState other = Role(p.Get<uint>());
		byte result = other == null || !s.Role.FriendApplies.Contains(other.Id) ? (byte)1
			: FriendCount(s.Role) >= MaxFriends(s.Role) ? (byte)3
			: FriendCount(other) >= MaxFriends(other) ? (byte)2 : (byte)0;
		if (result == 0)
		{
			RemoveListed(s.Role, s.Role.FriendApplies, other.Id, 22);
			RemoveListed(other, other.FriendApplies, s.Role.Id, 22);
			AddFriend(s.Role, other);
			AddFriend(other, s.Role);
		}
		s.Send(15, 3, result);
	}

	[Request(15, 11)]
	static void DenyFriend(Session s, Packet p)
	{
		p.Get<byte>();
		s.Send(15, 11, RemoveListed(s.Role, s.Role.FriendApplies, p.Get<uint>(), 22) ? (byte)1 : (byte)0);
	}

	/// <summary>Ends a friendship on both sides: 15/4 0 to the one who asked, 1 to the other.</summary>
	[Request(15, 4)]
	static void DeleteFriend(Session s, Packet p)
	{
		p.Get<byte>();
		uint otherId = p.Get<uint>();
		if (!RemoveFriend(s.Role, otherId))
		{
			s.Send(15, 4, (byte)3);
			return;
		}
		RoleState other = Role(otherId);
		if (other != null && RemoveFriend(other, s.Role.Id))
			Push(otherId, 15, 4, P((byte)1));
		s.Send(15, 4, (byte)0);
	}

	/// <summary>Black-lists a player: no longer a friend nor an applicant.</summary>
	[Request(15, 16)]
	static void AddBlack(Session s, Packet p)
	{
		RoleState other = Role(p.Get<uint>());
		if (other == null || other == s.Role || s.Role.BlackList.Contains(other.Id))
		{
			s.Send(15, 16, (byte)0);
			return;
		}
		if (RemoveFriend(s.Role, other.Id) && RemoveFriend(other, s.Role.Id))
			Push(other.Id, 15, 4, P((byte)1));
		RemoveListed(s.Role, s.Role.FriendApplies, other.Id, 22);
		AddListed(s.Role, s.Role.BlackList, other, 23);
		s.Send(15, 16, (byte)1);
	}

	[Request(15, 17)]
	static void RemoveBlack(Session s, Packet p)
	{
		p.Get<byte>();
		s.Send(15, 17, RemoveListed(s.Role, s.Role.BlackList, p.Get<uint>(), 23) ? (byte)1 : (byte)0);
	}

	/// <summary>A player's card: name, guild, power and the heroes of the asked team (three for a stage team).</summary>
	[Request(15, 33)]
	static void PlayerCard(Session s, Packet p)
	{
		RoleState r = Role(p.Get<uint>());
		ETeamKind kind = p.Get<ETeamKind>();
		if (r == null)
		{
			s.Send(15, 33, (byte)2);
			return;
		}
		int shown = kind == ETeamKind.PVPNine ? 9 : kind == ETeamKind.PVPSix ? 6 : 3;
		List<HeroState> heroes = new List<HeroState>();
		HeroState leader = Leader(r);
		if (leader != null)
			heroes.Add(leader);
		foreach (HeroState h in r.Heroes)
		{
			if (heroes.Count < shown && !heroes.Contains(h))
				heroes.Add(h);
		}
		uint power = 0;
		foreach (HeroState h in heroes)
			power += h.Data.Fighting;
		GuildState guild = Guild(r.Data.m_GuildId);
		Packet reply = P((byte)1, r.Id, r.Name, r.Gender, r.Data.iconID, r.Data.frameID, r.Data.level,
			guild != null ? guild.Name : string.Empty, r.Data.vip, power, (byte)heroes.Count);
		foreach (HeroState h in heroes)
		{
			reply.Add(h.Data.level);
			reply.Add((byte)h.Data.npcId);
			reply.Add(h.Data.star);
		}
		bool online = Online(r.Id) != null || r.LastOnline == default(DateTime);
		reply.Add(online ? (byte)0 : (byte)r.LastOnline.Month);
		reply.Add(online ? (byte)0 : (byte)r.LastOnline.Day);
		s.Send(15, 33, reply);
	}

	#endregion

	#region Mail

	/// <summary>
	/// Sends a mail to a role (rewards that a reply could not give, e.g. to a full bag, or any
	/// message): it is kept with the role and the new-mail dot (30/4) goes to it if it is online.
	/// </summary>
	public static MailData SendMail(RoleState r, string sender, string title, string text, params RewardData[] rewards)
	{
		MailData mail = new MailData();
		mail.Id = r.NextMailId++;
		mail.RoleID = (int)r.Id;
		mail.AttachKind = (byte)(rewards.Length > 0 ? 1 : 0);
		DateTime now = DateTime.Now, end = now.AddDays(30);
		mail.ActiveYear = (byte)(now.Year - 2000); mail.ActiveMon = (byte)now.Month; mail.ActiveDay = (byte)now.Day;
		mail.ActiveHour = (byte)now.Hour; mail.ActiveMin = (byte)now.Minute; mail.ActiveSec = (byte)now.Second;
		mail.DisableYear = (byte)(end.Year - 2000); mail.DisableMon = (byte)end.Month; mail.DisableDay = (byte)end.Day;
		mail.DisableHour = (byte)end.Hour; mail.DisableMin = (byte)end.Minute; mail.DisableSec = (byte)end.Second;
		mail.SenderName = sender;
		mail.Title = title;
		mail.Content = text;
		for (int i = 0; i < rewards.Length && i < mail.RewardDataAry.Length; i++)
			mail.RewardDataAry[i] = rewards[i];
		r.Mails.Add(mail);
		Push(r.Id, 30, 4, new Packet());
		return mail;
	}

	[Request(30, 1)]
	static void MailList(Session s, Packet p)
	{
		Packet reply = P((ushort)s.Role.Mails.Count);
		foreach (MailData mail in s.Role.Mails)
			reply.Add(mail);
		s.Send(30, 1, reply);
	}

	/// <summary>Marks a mail read, or takes its attachments (state 2) into the bag; 0 if the bag has no room.</summary>
	[Request(30, 2)]
	static void MailState(Session s, Packet p)
	{
		int id = p.Get<int>();
		EMailState state = p.Get<EMailState>();
		MailData mail = s.Role.Mails.Find(m => m.Id == id);
		if (mail == null || state == EMailState.ReadGain && (mail.State == EMailState.ReadGain || !Items.HasRoom(s.Role, mail.RewardDataAry)))
		{
			s.Send(30, 2, (byte)0, id);
			return;
		}
		if (state == EMailState.ReadGain)
		{
			foreach (RewardData reward in mail.RewardDataAry)
			{
				if (reward.kind != EReward.None)
					Items.Give(s, reward);
			}
		}
		mail.State = state;
		s.Send(30, 2, (byte)1, id, (byte)state);
	}

	[Request(30, 3)]
	static void DeleteMail(Session s, Packet p)
	{
		int id = p.Get<int>();
		int removed = s.Role.Mails.RemoveAll(m => m.Id == id);
		s.Send(30, 3, (byte)(removed > 0 ? 1 : 0), id);
	}

	#endregion

	#region Guild

	internal static GuildState Guild(uint guildId)
	{
		return guildId == 0 ? null : Server.Inst.State.Guilds.Find(g => g.Id == guildId);
	}

	static OrganizeData Organize(ushort level)
	{
		foreach (OrganizeData row in Tables.Rows<OrganizeData>("OrganizeData"))
		{
			if (row.GuildLv == level)
				return row;
		}
		return new OrganizeData();
	}

	static void ToMembers(GuildState g, byte main, byte sub, Packet p)
	{
		foreach (GuildMember m in g.Members)
			Push(m.RoleId, main, sub, p);
	}

	static void ToManagers(GuildState g, byte main, byte sub, Packet p)
	{
		foreach (GuildMember m in g.Members)
		{
			if (m.Post != EGuildCareer.Normal)
				Push(m.RoleId, main, sub, p);
		}
	}

	/// <summary>A guild as the list (21/21, 21/31) and the search (21/10) write it, after its index.</summary>
	static void AddGuildEntry(Packet p, GuildState g)
	{
		GuildMember boss = g.Members.Find(m => m.Post == EGuildCareer.Boss);
		p.Add(g.Id);
		p.Add(g.Name);
		p.Add(g.Level);
		p.Add(boss != null ? Role(boss.RoleId).Name : string.Empty);
		p.Add((byte)g.Members.Count);
		p.Add(g.Reputation);
		AddTime(p, g.Created);
		p.Add(g.Intro);
	}

	static void AddMembers(Packet p, GuildState g)
	{
		p.Add((ushort)g.Members.Count);
		foreach (GuildMember m in g.Members)
		{
			p.Add(m.Index);
			p.Add((byte)m.Post);
			AddPlayer(p, Role(m.RoleId));
		}
	}

	/// <summary>The member list changed: 21/32 type 8 to every member.</summary>
	static void MembersChanged(GuildState g)
	{
		Packet p = P((byte)8);
		AddMembers(p, g);
		ToMembers(g, 21, 32, p);
	}

	static void Join(GuildState g, RoleState r, EGuildCareer post)
	{
		byte index = 0;
		while (g.Members.Exists(m => m.Index == index))
			index++;
		GuildMember member = new GuildMember();
		member.RoleId = r.Id;
		member.Index = index;
		member.Post = post;
		g.Members.Add(member);
		r.Data.m_GuildId = g.Id;
		foreach (GuildState other in Server.Inst.State.Guilds)
			WithdrawApply(other, r.Id);
		// Its level first: the client takes a named guild for its own and reads the level's OrganizeData row.
		Push(r.Id, 21, 32, P((byte)2, g.Level));
		Push(r.Id, 21, 32, P((byte)1, g.Id, g.Name));
		PowerChanged(r.Id);
	}

	/// <summary>The guild's buildings count in the heroes' power: an online role's heroes whose power changed go out.</summary>
	static void PowerChanged(uint roleId)
	{
		Session online = Server.Inst.Online(roleId);
		if (online != null)
			Heroes.UpdatePower(online, null);
	}

	static void Leave(GuildState g, RoleState r)
	{
		g.Members.RemoveAll(m => m.RoleId == r.Id);
		r.Data.m_GuildId = 0;
		PowerChanged(r.Id);
		if (g.Members.Count == 0)
		{
			Server.Inst.State.Guilds.Remove(g);
			foreach (Session other in Server.Inst.Sessions.ToArray())
				other.Send(21, 31, (byte)0, g.Index);
		}
		else
			MembersChanged(g);
	}

	/// <summary>Takes an apply off the guild's list: 21/30 (0, index) to its boss and vices.</summary>
	static bool WithdrawApply(GuildState g, uint roleId)
	{
		int slot = g.Applies.IndexOf(roleId);
		if (slot < 0)
			return false;
		g.Applies[slot] = 0;
		ToManagers(g, 21, 30, P((byte)0, (byte)(slot + 1)));
		return true;
	}

	/// <summary>The role's guild, when it is the boss or a vice boss.</summary>
	static GuildState Managed(Session s)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		GuildMember me = g != null ? g.Find(s.Role.Id) : null;
		return me != null && me.Post != EGuildCareer.Normal ? g : null;
	}

	/// <summary>One's own guild: 1 and its data (members, builds), else 2.</summary>
	[Request(21, 0)]
	static void GuildInfo(Session s, Packet p)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		if (g == null)
		{
			s.Send(21, 0, (byte)2);
			return;
		}
		s.Send(21, 0, GuildData((byte)1, g));
	}

	/// <summary>A guild's data as 21/0 and the 2/3 block 31 give it, after their first byte: members and buildings.</summary>
	static Packet GuildData(byte first, GuildState g)
	{
		Packet p = P(first, g.Id, g.Name, g.Level, g.Reputation, g.Notice, g.Intro);
		AddMembers(p, g);
		p.Add((byte)Builds(g).Count);
		foreach (GuildBuild b in g.Builds)
			Put(p, b.Kind, b.Level, b.Exp);
		return p;
	}

	static BuildData[] BuildRows
	{
		get { return Tables.Read("BuildData", DataReader.ReadBuildDataArray); }
	}

	/// <summary>The guild's buildings: one of each kind of BuildData, from level 0.</summary>
	static List<GuildBuild> Builds(GuildState g)
	{
		foreach (BuildData row in BuildRows)
		{
			if (!g.Builds.Exists(b => b.Kind == row.Kind))
				g.Builds.Add(new GuildBuild { Kind = row.Kind });
		}
		return g.Builds;
	}

	[UIConsume(EUISell.BuildByMoney)]
	static byte BuildByMoney(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Build(s, parameters, BuildMoneyRow);
	}

	[UIConsume(EUISell.BuildByCash)]
	static byte BuildByCash(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Build(s, parameters, BuildCashRow);
	}

	/// <summary>
	/// A donation to a building (its kind the first parameter): the activity row's condition[1] is
	/// the building's experience and its rewards the donor's; the next level's BuildData row takes
	/// its NeedExp while the guild's level reaches its LimitLv. 21/35 (1, kind, level, exp) to every
	/// member; else 21/35 to the donor: 2 no guild, 3 no such building, 4 top level, 5 the guild's
	/// level too low, 6 the day's donations done.
	/// </summary>
	static byte Build(Session s, List<UIConsumerParams> parameters, int row)
	{
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		GuildBuild b = g != null && parameters.Count > 0 ? Builds(g).Find(x => x.Kind == parameters[0].params1) : null;
		BuildData next = b != null ? Array.Find(BuildRows, x => x.Kind == b.Kind && x.BuildLv == b.Level + 1) : new BuildData();
		uint today;
		r.Flags.TryGetValue((ushort)EActionFlag.DailyLimitGuildBuildAccumulate, out today);
		byte result = g == null ? (byte)2 : b == null ? (byte)3 : next.Kind == 0 ? (byte)4
			: next.LimitLv > g.Level ? (byte)5 : today >= BuildsADay ? (byte)6 : (byte)1;
		if (result != 1)
		{
			s.Send(21, 35, result);
			return 4;
		}
		b.Exp += ActivityRows[row].condition[1];
		while (next.Kind != 0 && next.LimitLv <= g.Level && b.Exp >= next.NeedExp)
		{
			b.Exp -= next.NeedExp;
			b.Level = next.BuildLv;
			next = Array.Find(BuildRows, x => x.Kind == b.Kind && x.BuildLv == b.Level + 1);
		}
		GiveActivityRewards(s, ActivityRows[row].rewardData);
		Activities.SetFlag(s, (ushort)EActionFlag.DailyLimitGuildBuildAccumulate, today + 1);
		Activities.SetFlag(s, (ushort)EActionFlag.guild_up_times, today + 1);
		ToMembers(g, 21, 35, P((byte)1, b.Kind, b.Level, b.Exp));
		foreach (GuildMember m in g.Members)
			PowerChanged(m.RoleId);
		return 1;
	}

	[Request(21, 21)]
	static void GuildList(Session s, Packet p)
	{
		List<GuildState> guilds = Server.Inst.State.Guilds;
		Packet reply = P((ushort)guilds.Count);
		foreach (GuildState g in guilds)
		{
			reply.Add(g.Index);
			AddGuildEntry(reply, g);
		}
		s.Send(21, 21, reply);
	}

	/// <summary>
	/// Creates a guild (name, introduction): 1 done, 2 already in a guild, 3 below the level,
	/// 4 not enough of the UISellData row's currency, 5 the name is taken.
	/// </summary>
	[Request(21, 1)]
	static void CreateGuild(Session s, Packet p)
	{
		string name = p.Get<string>();
		string intro = p.Get<string>();
		RoleData d = s.Role.Data;
		UISellData price = Array.Find(Tables.Rows<UISellData>("UISellData"), r => r.Id == (ushort)EUISell.CreatGuild);
		byte result = d.m_GuildId != 0 ? (byte)2
			: d.level < 15 ? (byte)3
			: Server.Inst.State.Guilds.Exists(g => g.Name == name) ? (byte)5
			: !Items.Pay(s, (byte)price.currency, (uint)price.price) ? (byte)4 : (byte)1;
		if (result == 1)
		{
			GuildState g = new GuildState();
			g.Id = Server.Inst.State.NextGuildId++;
			while (Server.Inst.State.Guilds.Exists(other => other.Index == g.Index))
				g.Index++;
			g.Name = name;
			g.Intro = intro;
			g.Created = DateTime.Now;
			Server.Inst.State.Guilds.Add(g);
			Join(g, s.Role, EGuildCareer.Boss);
			Packet entry = P((byte)1, g.Index);
			AddGuildEntry(entry, g);
			foreach (Session other in Server.Inst.Sessions.ToArray())
				other.Send(21, 31, entry);
		}
		s.Send(21, 1, result);
	}

	/// <summary>Applies to a guild: 1 sent (its boss and vices get 21/30), 2 already in a guild, 3 already applied.</summary>
	[Request(21, 2)]
	static void ApplyGuild(Session s, Packet p)
	{
		p.Get<ushort>();
		GuildState g = Guild(p.Get<uint>());
		if (s.Role.Data.m_GuildId != 0)
		{
			s.Send(21, 2, (byte)2);
			return;
		}
		if (g == null || g.Applies.Contains(s.Role.Id))
		{
			s.Send(21, 2, g == null ? (byte)0 : (byte)3);
			return;
		}
		int slot = g.Applies.IndexOf(0);
		if (slot < 0)
		{
			slot = g.Applies.Count;
			g.Applies.Add(0);
		}
		g.Applies[slot] = s.Role.Id;
		Packet push = P((byte)1, (byte)(slot + 1));
		AddPlayer(push, s.Role);
		ToManagers(g, 21, 30, push);
		s.Send(21, 2, (byte)1);
	}

	/// <summary>One-key apply: applies to every guild with room; 1 done, 2 already in a guild, 5 no guild to apply to.</summary>
	[Request(21, 100)]
	static void ApplyAllGuilds(Session s, Packet p)
	{
		if (s.Role.Data.m_GuildId != 0)
		{
			s.Send(21, 100, (byte)2);
			return;
		}
		int applied = 0;
		foreach (GuildState g in Server.Inst.State.Guilds)
		{
			if (g.Applies.Contains(s.Role.Id) || g.Members.Count >= Organize(g.Level).GuildMemberNum)
				continue;
			ApplyGuild(s, P((ushort)g.Index, g.Id));
			applied++;
		}
		s.Send(21, 100, applied > 0 ? (byte)1 : (byte)5);
	}

	[Request(21, 22)]
	static void GuildApplies(Session s, Packet p)
	{
		GuildState g = Managed(s);
		List<uint> applies = g != null ? g.Applies : new List<uint>();
		Packet reply = P((byte)applies.FindAll(id => id != 0).Count);
		for (int i = 0; i < applies.Count; i++)
		{
			if (applies[i] == 0)
				continue;
			reply.Add((byte)(i + 1));
			AddPlayer(reply, Role(applies[i]));
		}
		s.Send(21, 22, reply);
	}

	/// <summary>Lets an applicant in: 1 done, 2 the guild is full, 4 no such apply (or it joined another guild).</summary>
	[Request(21, 3)]
	static void AgreeApply(Session s, Packet p)
	{
		p.Get<byte>();
		RoleState r = Role(p.Get<uint>());
		GuildState g = Managed(s);
		if (g == null || r == null || !g.Applies.Contains(r.Id) || r.Data.m_GuildId != 0)
		{
			if (g != null && r != null)
				WithdrawApply(g, r.Id);
			s.Send(21, 3, (byte)4);
			return;
		}
		if (g.Members.Count >= Organize(g.Level).GuildMemberNum)
		{
			s.Send(21, 3, (byte)2);
			return;
		}
		Join(g, r, EGuildCareer.Normal);
		MembersChanged(g);
		s.Send(21, 3, (byte)1);
	}

	[Request(21, 4)]
	static void DenyApply(Session s, Packet p)
	{
		p.Get<byte>();
		GuildState g = Managed(s);
		s.Send(21, 4, g != null && WithdrawApply(g, p.Get<uint>()) ? (byte)1 : (byte)0);
	}

	/// <summary>The notice (21/6) and the introduction (21/7): 1, and 21/32 type 6 or 7 to every member.</summary>
	[Request(21, 6)]
	static void EditNotice(Session s, Packet p)
	{
		EditText(s, p.Get<string>(), 6);
	}

	[Request(21, 7)]
	static void EditIntro(Session s, Packet p)
	{
		EditText(s, p.Get<string>(), 7);
	}

	static void EditText(Session s, string text, byte sub)
	{
		GuildState g = Managed(s);
		if (g == null)
		{
			s.Send(21, sub, (byte)0);
			return;
		}
		if (sub == 6)
			g.Notice = text;
		else
			g.Intro = text;
		s.Send(21, sub, (byte)1);
		ToMembers(g, 21, 32, P(sub, text));
	}

	/// <summary>Expels a member (not a boss; a vice only expels plain members): 1, and 21/14 to the one expelled.</summary>
	[Request(21, 8)]
	static void Kick(Session s, Packet p)
	{
		p.Get<byte>();
		RoleState r = Role(p.Get<uint>());
		GuildState g = Managed(s);
		GuildMember target = g != null && r != null ? g.Find(r.Id) : null;
		if (target == null || target.Post == EGuildCareer.Boss || target.Post == EGuildCareer.SecondBoss && g.Find(s.Role.Id).Post != EGuildCareer.Boss)
		{
			s.Send(21, 8, (byte)0);
			return;
		}
		Leave(g, r);
		Push(r.Id, 21, 14, new Packet());
		s.Send(21, 8, (byte)1);
	}

	/// <summary>Leaves the guild: 1, or 2 for a boss who still has members; the last one out closes it.</summary>
	[Request(21, 9)]
	static void LeaveGuild(Session s, Packet p)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		if (g == null)
		{
			s.Send(21, 9, (byte)0);
			return;
		}
		if (g.Find(s.Role.Id).Post == EGuildCareer.Boss && g.Members.Count > 1)
		{
			s.Send(21, 9, (byte)2);
			return;
		}
		Leave(g, s.Role);
		s.Send(21, 9, (byte)1);
	}

	/// <summary>
	/// The boss changes a member's post: 1 gives way (the member becomes boss), 2 appoints a vice,
	/// 3 demotes; 1 done, 2 the vices are at the guild level's limit.
	/// </summary>
	[Request(21, 11)]
	static void ChangePost(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		p.Get<byte>();
		uint roleId = p.Get<uint>();
		GuildState g = Guild(s.Role.Data.m_GuildId);
		GuildMember me = g != null ? g.Find(s.Role.Id) : null;
		GuildMember target = g != null ? g.Find(roleId) : null;
		if (me == null || target == null || me == target || me.Post != EGuildCareer.Boss || kind < 1 || kind > 3)
		{
			s.Send(21, 11, (byte)0);
			return;
		}
		if (kind == 2 && g.Members.FindAll(m => m.Post == EGuildCareer.SecondBoss).Count >= Organize(g.Level).GuildSecBossNum)
		{
			s.Send(21, 11, (byte)2);
			return;
		}
		if (kind == 1)
			me.Post = EGuildCareer.Normal;
		target.Post = kind == 1 ? EGuildCareer.Boss : kind == 2 ? EGuildCareer.SecondBoss : EGuildCareer.Normal;
		MembersChanged(g);
		s.Send(21, 11, (byte)1);
	}

	/// <summary>Raises the guild a level for the next level's reputation (OrganizeData.GuildDevelope).</summary>
	[Request(21, 13)]
	static void UpgradeGuild(Session s, Packet p)
	{
		GuildState g = Managed(s);
		OrganizeData next = g != null ? Organize((ushort)(g.Level + 1)) : new OrganizeData();
		if (g == null || next.GuildLv == 0 || g.Reputation <= next.GuildDevelope)
		{
			s.Send(21, 13, (byte)0);
			return;
		}
		g.Reputation -= next.GuildDevelope;
		g.Level = next.GuildLv;
		s.Send(21, 13, (byte)1, (byte)g.Id);
		ToMembers(g, 21, 32, P((byte)2, g.Level));
		ToMembers(g, 21, 32, P((byte)3, g.Reputation));
	}

	/// <summary>The message board, oldest first (the client shows it newest first).</summary>
	[Request(21, 34)]
	static void Board(Session s, Packet p)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		List<GuildMessageBoardData> board = g != null ? g.Board : new List<GuildMessageBoardData>();
		Packet reply = P((byte)board.Count);
		foreach (GuildMessageBoardData m in board)
			reply.Add(m);
		s.Send(21, 34, reply);
	}

	/// <summary>Posts on the board (the last 20 are kept): 1 and the post, to every member.</summary>
	[Request(21, 33)]
	static void Post(Session s, Packet p)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		string text = p.Get<string>();
		if (g == null || string.IsNullOrEmpty(text))
		{
			s.Send(21, 33, (byte)0);
			return;
		}
		DateTime now = DateTime.Now;
		GuildMessageBoardData m = new GuildMessageBoardData();
		m.roleId = s.Role.Id;
		m.name = s.Role.Name;
		m.content = text;
		m.Year = (byte)(now.Year - 2000); m.Mon = (byte)now.Month; m.Day = (byte)now.Day;
		m.Hour = (byte)now.Hour; m.Min = (byte)now.Minute; m.Sec = (byte)now.Second;
		g.Board.Add(m);
		if (g.Board.Count > 20)
			g.Board.RemoveAt(0);
		ToMembers(g, 21, 33, P((byte)1, m));
	}

	/// <summary>Finds a guild by name: 1 and its entry, else 0.</summary>
	[Request(21, 10)]
	static void SearchGuild(Session s, Packet p)
	{
		string name = p.Get<string>();
		GuildState g = Server.Inst.State.Guilds.Find(x => x.Name == name);
		if (g == null)
		{
			s.Send(21, 10, (byte)0);
			return;
		}
		Packet reply = P((byte)1);
		AddGuildEntry(reply, g);
		s.Send(21, 10, reply);
	}

	#endregion

	#region Guild activity

	const int DonateHours = 2, MasterHours = 1, SupportHours = 8;
	/// <summary>Tokens one request takes (the client shows "given / 2").</summary>
	const byte TokensPerRequest = 2;
	/// <summary>GuildActivityRewardData rows: the master, the salary's first level bracket, the gathering's lucky bags, a building's donation (silver, gold leaf), a support given.</summary>
	const int MasterRow = 0, SalaryRow = 21, LuckyBagRow = 30, BuildMoneyRow = 39, BuildCashRow = 40, SupportRow = 43;
	/// <summary>Donations to the buildings a day (the Build tab's limit).</summary>
	const uint BuildsADay = 5;
	const ushort SalaryFlag = 2403, SignFlag = (ushort)RDBFlagsLD.ResetDaily_GetGuildGatherGroundOfPeopleSignCount, BagFlag = (ushort)RDBStringFlagsS.GetGuildGatherGroundOfPeopleSignCount;

	static GuildActivityRewardData[] ActivityRows
	{
		get { return Tables.Rows<GuildActivityRewardData>("GuildActivityRewardData"); }
	}

	/// <summary>
	/// A reward of the guild activities: guild coins (3/0 65), reputation for the role (3/0 66) and
	/// its guild (21/32 type 3 to the members), else what Items.Give gives.
	/// </summary>
	static void GiveActivityReward(Session s, RewardData reward)
	{
		RoleData d = s.Role.Data;
		uint n = reward.parameters[1];
		switch (reward.kind)
		{
			case EReward.None:
				break;
			case EReward.GuildMoney:
				d.m_GuildMoney += n;
				s.Send(3, 0, (ushort)65, d.m_GuildMoney);
				break;
			case EReward.GuildDevelop:
				d.m_GuildReputation += n;
				s.Send(3, 0, (ushort)66, d.m_GuildReputation);
				GuildState g = Guild(d.m_GuildId);
				if (g != null)
				{
					g.Reputation += n;
					ToMembers(g, 21, 32, P((byte)3, g.Reputation));
				}
				break;
			default:
				Items.Give(s, reward);
				break;
		}
	}

	static void GiveActivityRewards(Session s, IEnumerable<RewardData> rewards)
	{
		foreach (RewardData reward in rewards)
			GiveActivityReward(s, reward);
	}

	/// <summary>A new day: the day's donations (to heroes and buildings), master, worship, salary, sign-in, lucky bag and supports start again.</summary>
	[LoginBlocks(-1)]
	static void GuildActivityDay(Session s)
	{
		RoleState r = s.Role;
		if (r.GuildDay == DateTime.Today)
			return;
		r.GuildDay = DateTime.Today;
		r.Donations = r.MasterBought = r.Worshipped = 0;
		foreach (ushort flag in new[] { SalaryFlag, SignFlag, BagFlag, (ushort)EActionFlag.GuildPraiseCource, (ushort)EActionFlag.hp,
			(ushort)EActionFlag.DailyLimitGuildBuildAccumulate, (ushort)EActionFlag.guild_up_times })
			r.Flags.Remove(flag);
		r.UISellCounts.Remove((byte)EUISell.BuildByMoney);
		r.UISellCounts.Remove((byte)EUISell.BuildByCash);
	}

	/// <summary>Entering the game in a guild: its data (31), the donations (43) and the master (44).</summary>
	[LoginBlocks(61)]
	static void GuildBlocks(Session s)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		if (g == null)
			return;
		s.Send(2, 3, GuildData((byte)31, g));
		RoleState r = s.Role;
		Packet donations = P((byte)43, (byte)r.DonateIds.Count);
		for (int i = 0; i < r.DonateIds.Count; i++)
			Put(donations, r.DonateIds[i], r.Donated[i]);
		donations.Add(r.Donations);
		AddDate(donations, r.DonateEnd);
		s.Send(2, 3, donations);
		s.Send(2, 3, MasterData((byte)44, s.Role, g));
	}

	/// <summary>A time as 6 bytes, or zeros for none (the client then takes a past time).</summary>
	static void AddDate(Packet p, DateTime t)
	{
		if (t == default(DateTime))
			p.Add(new byte[6]);
		else
			AddTime(p, t);
	}

	/// <summary>The gathering (21/52): 1 signs in (the other members get the count, 3), 2 claims the lucky bags of the members signed today, 0 and 3 ask how many signed.</summary>
	[Request(21, 52)]
	static void Gathering(Session s, Packet p)
	{
		byte kind = p.Get<byte>();
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		if (g == null)
			return;
		if (g.SignDay != DateTime.Today)
		{
			g.SignDay = DateTime.Today;
			g.Signed.Clear();
		}
		bool done = false;
		switch (kind)
		{
			case 1:
				if (done = !g.Signed.Contains(r.Id))
				{
					g.Signed.Add(r.Id);
					Activities.SetFlag(s, SignFlag, 1);
					foreach (GuildMember m in g.Members)
					{
						if (m.RoleId != r.Id)
							Push(m.RoleId, 21, 52, P((byte)3, (byte)g.Signed.Count));
					}
				}
				s.Send(21, 52, kind, (byte)(done ? 1 : 0));
				return;
			case 2:
				// The last band of rows 30-33 that holds the count, as the client finds it.
				GuildActivityRewardData[] rows = ActivityRows;
				int band = -1;
				for (int i = LuckyBagRow; i < LuckyBagRow + 4; i++)
				{
					if (rows[i].condition[0] <= g.Signed.Count && g.Signed.Count <= rows[i].condition[1])
						band = i;
				}
				List<RewardData> rewards = band < 0 ? null : new List<RewardData>(Array.FindAll(rows[band].rewardData, x => x.kind != EReward.None));
				if (done = rewards != null && !Activities.GetFlag(r, BagFlag) && Items.HasRoom(r, rewards))
				{
					GiveActivityRewards(s, rewards);
					Activities.SetFlag(s, BagFlag, 1);
				}
				s.Send(21, 52, kind, (byte)(done ? 1 : 0));
				return;
		}
		s.Send(21, 52, (byte)3, (byte)g.Signed.Count);
	}

	/// <summary>A new list of heroes to donate to: up to five of the rows whose condition is a donation's price.</summary>
	static void NewDonations(RoleState r)
	{
		List<byte> ids = new List<byte>();
		foreach (GuildActivityRewardData row in ActivityRows)
		{
			if (row.conditionKind == EGuildRewardConditionKind.UiSell)
				ids.Add((byte)row.Id);
		}
		Random random = new Random();
		r.DonateIds.Clear();
		while (ids.Count > 0 && r.DonateIds.Count < 5)
		{
			int i = random.Next(ids.Count);
			r.DonateIds.Add(ids[i]);
			ids.RemoveAt(i);
		}
		r.Donated = new List<byte>(new byte[r.DonateIds.Count]);
		r.DonateEnd = DateTime.Now.AddHours(DonateHours);
	}

	/// <summary>21/57 type 2: the heroes still waiting for a donation, and when the list ends.</summary>
	static void SendDonations(Session s)
	{
		RoleState r = s.Role;
		List<byte> open = r.DonateIds.FindAll(id => r.Donated[r.DonateIds.IndexOf(id)] == 0);
		Packet reply = P((byte)2, (byte)1, (byte)open.Count);
		foreach (byte id in open)
			reply.Add(id);
		AddDate(reply, r.DonateEnd);
		s.Send(21, 57, reply);
	}

	/// <summary>The donations' list (21/57: 1 when its time is up, 2 on a new day): a new one once it has ended.</summary>
	[Request(21, 57)]
	static void Donations(Session s, Packet p)
	{
		if (Guild(s.Role.Data.m_GuildId) == null)
			return;
		if (s.Role.DonateEnd <= DateTime.Now)
			NewDonations(s.Role);
		SendDonations(s);
	}

	[UIConsume(EUISell.GiveOtherMoneyHeroFresh)]
	static byte RefreshDonations(Session s, byte times, List<UIConsumerParams> parameters)
	{
		if (Guild(s.Role.Data.m_GuildId) == null)
			return 4;
		NewDonations(s.Role);
		SendDonations(s);
		return 1;
	}

	[UIConsume(EUISell.GiveOtherMoneyMartialMaster)]
	static byte DonateToMaster(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Donate(s, parameters);
	}

	[UIConsume(EUISell.GiveOtherMoneyMartialTeacher)]
	static byte DonateToTeacher(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Donate(s, parameters);
	}

	[UIConsume(EUISell.GiveOtherMoneyMartialOldBrother)]
	static byte DonateToOldBrother(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Donate(s, parameters);
	}

	[UIConsume(EUISell.GiveOtherMoneyMartialYoungBrother)]
	static byte DonateToYoungBrother(Session s, byte times, List<UIConsumerParams> parameters)
	{
		return Donate(s, parameters);
	}

	/// <summary>
	/// A donation to a hero of the list (its id the first parameter): the row's rewards, 21/57
	/// (1, 1, id, donations today); (1, 4) when it got one already or the day's donations are done.
	/// </summary>
	static byte Donate(Session s, List<UIConsumerParams> parameters)
	{
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		int i = parameters.Count > 0 ? r.DonateIds.IndexOf((byte)parameters[0].params1) : -1;
		if (g == null || i < 0 || r.Donated[i] != 0 || r.Donations >= Organize(g.Level).buschMaxNum)
		{
			s.Send(21, 57, (byte)1, (byte)4);
			return 4;
		}
		r.Donated[i] = 1;
		r.Donations++;
		GiveActivityRewards(s, ActivityRows[r.DonateIds[i] - 1].rewardData);
		s.Send(21, 57, (byte)1, (byte)1, r.DonateIds[i], r.Donations);
		return 1;
	}

	/// <summary>The master as 21/62 and the 2/3 block 44 give it: id, name, head icon, frame, until when, and whether the role became or worshipped it today.</summary>
	static Packet MasterData(byte first, RoleState r, GuildState g)
	{
		RoleState master = g.MasterEnd > DateTime.Now ? Role(g.MasterId) : null;
		Packet p = new Packet();
		if (first != 0)
			p.Add(first);
		Put(p, master != null ? master.Id : 0u, master != null ? master.Name : string.Empty,
			master != null ? master.Data.iconID : (byte)0, master != null ? master.Data.frameID : (byte)0);
		AddDate(p, master != null ? g.MasterEnd : default(DateTime));
		Put(p, r.MasterBought, r.Worshipped);
		return p;
	}

	[Request(21, 62)]
	static void Master(Session s, Packet p)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		if (g != null)
			s.Send(21, 62, MasterData(0, s.Role, g));
	}

	/// <summary>The master's row's rewards from..from+1 and a lucky bag's.</summary>
	static List<RewardData> MasterRewards(int from, ushort bag)
	{
		List<RewardData> rewards = new List<RewardData>();
		for (int i = from; i < from + 2; i++)
		{
			if (ActivityRows[MasterRow].rewardData[i].kind != EReward.None)
				rewards.Add(ActivityRows[MasterRow].rewardData[i]);
		}
		rewards.AddRange(Items.Open(bag));
		return rewards;
	}

	/// <summary>Becomes the guild's master for an hour: 21/58 (1, 1) and the master to every member (21/62); (1, 7) when the guild has one.</summary>
	[UIConsume(EUISell.BuyMasterTeachMe)]
	static byte BecomeMaster(Session s, byte times, List<UIConsumerParams> parameters)
	{
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		List<RewardData> rewards = MasterRewards(0, 639);
		if (g == null || r.MasterBought != 0)
			return 4;
		if (g.MasterEnd > DateTime.Now)
		{
			s.Send(21, 58, (byte)1, (byte)7);
			return 4;
		}
		if (!Items.HasRoom(r, rewards))
			return 7;
		GiveActivityRewards(s, rewards);
		r.MasterBought = 1;
		g.MasterId = r.Id;
		g.MasterEnd = DateTime.Now.AddHours(MasterHours);
		s.Send(21, 58, (byte)1, (byte)1);
		foreach (GuildMember m in g.Members)
		{
			Session other = Online(m.RoleId);
			if (other != null)
				other.Send(21, 62, MasterData(0, other.Role, g));
		}
		return 1;
	}

	/// <summary>Worships the master (21/61): its rewards and 21/58 (2, 1); (2, 0) without a master, for the master itself, a second time or a full bag.</summary>
	[Request(21, 61)]
	static void Worship(Session s, Packet p)
	{
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		List<RewardData> rewards = MasterRewards(2, 640);
		bool done = g != null && g.MasterEnd > DateTime.Now && g.MasterId != r.Id && r.Worshipped == 0 && Items.HasRoom(r, rewards);
		if (done)
		{
			GiveActivityRewards(s, rewards);
			r.Worshipped = 1;
		}
		s.Send(21, 58, (byte)2, (byte)(done ? 1 : 0));
	}

	/// <summary>
	/// The day's salary (21/63): the guild coins of the role's level bracket (rows 21-29) and the
	/// VIP's addition, as the client counts them; 2 taken today, 3 under 200 reputation, 4 under
	/// the first bracket's level, 5 no guild.
	/// </summary>
	[Request(21, 63)]
	static void Salary(Session s, Packet p)
	{
		RoleData d = s.Role.Data;
		GuildActivityRewardData[] rows = ActivityRows;
		int bracket = Array.FindIndex(rows, SalaryRow, 9, row => row.conditionKind == EGuildRewardConditionKind.Level
			&& row.condition[0] <= d.level && d.level <= row.condition[1]);
		byte result = Guild(d.m_GuildId) == null ? (byte)5
			: d.level < rows[SalaryRow].condition[0] || bracket < 0 ? (byte)4
			: d.m_GuildReputation < 200 ? (byte)3
			: Activities.GetFlag(s.Role, SalaryFlag) ? (byte)2 : (byte)1;
		if (result == 1)
		{
			RewardData pay = rows[bracket].rewardData[0];
			VipData vip = Array.Find(Tables.Rows<VipData>("VipData"), v => v.Id == d.vip);
			float addition = pay.parameters[1] * (vip.GuildActivitySalaryAddtion / 100f);
			GiveActivityReward(s, new RewardData(pay.kind, pay.parameters[0], (uint)addition + pay.parameters[1]));
			Activities.SetFlag(s, SalaryFlag, 1);
		}
		s.Send(21, 63, result);
	}

	/// <summary>21/71: 1, when the role may ask again, and the guild's open requests (the asker's member index, end, token, tokens given).</summary>
	static void SendSupports(Session s)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		List<SupportRequest> open = g != null ? g.Supports.FindAll(x => x.End > DateTime.Now) : new List<SupportRequest>();
		Packet reply = P((byte)1, s.Role.NextSupport.ToOADate(), (uint)open.Count);
		foreach (SupportRequest x in open)
		{
			SupHeroData data = new SupHeroData();
			data.m_Index = g.Find(x.RoleId) != null ? g.Find(x.RoleId).Index : (byte)0;
			data.m_EndTime = x.End;
			data.m_HeroBrandId = x.Brand;
			data.m_SupCount = x.Count;
			reply.Add(data);
		}
		s.Send(21, 71, reply);
	}

	[Request(21, 71)]
	static void SupportRequests(Session s, Packet p)
	{
		SendSupports(s);
	}

	/// <summary>Asks the guild for a hero token (21/70): 1, and the other members' lists (21/71); 0 before the role may ask again.</summary>
	[Request(21, 70)]
	static void AskSupport(Session s, Packet p)
	{
		ushort brand = (ushort)p.Get<uint>();
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		if (g == null || r.NextSupport > DateTime.Now || Items.Find(brand).Id != brand)
		{
			s.Send(21, 70, (byte)0);
			return;
		}
		g.Supports.RemoveAll(x => x.RoleId == r.Id || x.End <= DateTime.Now);
		g.Supports.Add(new SupportRequest { RoleId = r.Id, Brand = brand, End = DateTime.Now.AddHours(SupportHours) });
		r.NextSupport = DateTime.Now.AddHours(SupportHours);
		s.Send(21, 70, (byte)1);
		foreach (GuildMember m in g.Members)
		{
			Session other = Online(m.RoleId);
			if (other != null && other != s)
				SendSupports(other);
		}
	}

	/// <summary>
	/// Gives a member the asked token (21/72: role, token): one from the bag goes to the asker by
	/// mail, the giver gets row 43's (a white token) or 44's rewards and its day's counts rise
	/// (the supports, and the token hero's points: 1 a normal, 2 a good one); 1, else 4 no such
	/// request or token, 6 the request is full, 10 the day's supports or points are used up.
	/// </summary>
	[Request(21, 72)]
	static void GiveSupport(Session s, Packet p)
	{
		uint to = p.Get<uint>();
		ushort brand = p.Get<ushort>();
		RoleState r = s.Role;
		GuildState g = Guild(r.Data.m_GuildId);
		SupportRequest x = g != null ? g.Supports.Find(q => q.RoleId == to && q.Brand == brand && q.End > DateTime.Now) : null;
		HeroData hero = Array.Find(Tables.Read("HeroData", DataReader.ReadHeroDataArray), h => h.ID == brand - 42000);
		uint points = hero == null ? 0u : hero.LowestRank == EHeroRank.Normal ? 1u : hero.LowestRank == EHeroRank.Good ? 2u : 0u;
		uint given, used;
		r.Flags.TryGetValue((ushort)EActionFlag.GuildPraiseCource, out given);
		r.Flags.TryGetValue((ushort)EActionFlag.hp, out used);
		byte result = x == null || to == r.Id || Items.Count(r, brand) == 0 ? (byte)4
			: x.Count >= TokensPerRequest ? (byte)6
			: given >= UIGuildActivity.MAX_SUP_COUNT || used + points > (uint)MaxRankCount.hp ? (byte)10 : (byte)1;
		if (result == 1)
		{
			Items.RemoveItem(s, brand, 1);
			x.Count++;
			Activities.SetFlag(s, (ushort)EActionFlag.GuildPraiseCource, given + 1);
			Activities.SetFlag(s, (ushort)EActionFlag.hp, used + points);
			SendMail(Role(to), r.Name, string.Empty, string.Empty, new RewardData(EReward.Item, brand, 1)).TitleID = Items.Find(brand).name;
			GiveActivityRewards(s, ActivityRows[Items.Find(brand).color == EItemColor.White ? SupportRow : SupportRow + 1].rewardData);
			Session asker = Online(to);
			if (asker != null)
				SendSupports(asker);
		}
		s.Send(21, 72, result);
	}

	#endregion

	#region Guild challenge

	/// <summary>Whether the guild challenge (GuildChallenge) or its special period (GuildChallengePro) is on: its ActivityData row's day of the week and hours.</summary>
	static bool ChallengeOn(EActivityType kind)
	{
		DateTime now = DateTime.Now;
		ActivityData row = Array.Find(Tables.Rows<ActivityData>("ActivityData"), r => r.Id == (byte)kind);
		return row != null && row.available != 0 && row.weekFlag.flag.GetFlag((int)now.DayOfWeek + 1)
			&& now.Hour >= row.startHour && now.Hour < Math.Max(row.endHour, (byte)(row.startHour + 1));
	}

	/// <summary>
	/// On entering the game, 41/1 says whether the guild challenge (2) and its special period (3)
	/// are on; 200/101 then gives each one's state for its main screen (kind 1, 2): 0 while it is
	/// on in its usual rotation, 1 while it is off (diff type; state type 0, the rotation's).
	/// </summary>
	[LoginBlocks(60)]
	static void ChallengeSwitches(Session s)
	{
		bool on = ChallengeOn(EActivityType.GuildChallenge), pro = ChallengeOn(EActivityType.GuildChallengePro);
		s.Send(41, 1, (byte)2, (byte)2, (byte)(on ? 1 : 0), (byte)3, (byte)(pro ? 1 : 0));
		s.Send(200, 101, (byte)(on ? 0 : 1), (byte)0, (byte)1);
		s.Send(200, 101, (byte)(pro ? 0 : 1), (byte)0, (byte)2);
	}

	/// <summary>The guilds by level, then reputation, then age, as the guild list ranks them.</summary>
	static List<GuildState> Ranked()
	{
		List<GuildState> guilds = new List<GuildState>(Server.Inst.State.Guilds);
		guilds.Sort((a, b) => a.Level != b.Level ? b.Level.CompareTo(a.Level)
			: a.Reputation != b.Reputation ? b.Reputation.CompareTo(a.Reputation) : a.Created.CompareTo(b.Created));
		return guilds;
	}

	/// <summary>A role's power as the arena gives it (31/4): its first arena's heroes'.</summary>
	static uint Power(RoleState r)
	{
		uint power = 0;
		foreach (HeroState h in Pvp.ArenaHeroes(r, 1))
			power += h.Data.Fighting;
		return power;
	}

	static string BossName(GuildState g)
	{
		GuildMember boss = g.Members.Find(m => m.Post == EGuildCareer.Boss);
		return boss != null ? Role(boss.RoleId).Name : string.Empty;
	}

	/// <summary>
	/// The challenge's state: 1, one's guild as side 1 with its members as fighters (their power;
	/// the first six engaged, the others ready, by their 1-based place), whether the challenge is
	/// on, no fight going on and no other side yet; 0 without a guild.
	/// </summary>
	[Request(200, 102)]
	static void ChallengeState(Session s, Packet p)
	{
		GuildState g = Guild(s.Role.Data.m_GuildId);
		if (g == null)
		{
			s.Send(200, 102, (byte)0);
			return;
		}
		GuildChallengeTotalData total = new GuildChallengeTotalData();
		total.Init();
		GuildChallengeGuildData mine = total.TeamArray[0];
		mine.GS_ID = Server.Inst.ServerId;
		mine.GuildID = g.Id;
		mine.GuildLevel = g.Level;
		mine.GuildName = g.Name;
		mine.EngageGroup = new byte[6];
		mine.ReadyGroup = new byte[mine.PlayerData.Length];
		for (int i = 0; i < g.Members.Count && i < mine.PlayerData.Length; i++)
		{
			RoleState r = Role(g.Members[i].RoleId);
			HeroState leader = Leader(r);
			mine.PlayerData[i].PlayerID = r.Id;
			mine.PlayerData[i].PlayerName = r.Name;
			mine.PlayerData[i].LeaderID = leader != null ? leader.Data.npcId : (ushort)0;
			mine.PlayerData[i].LeaderRank = leader != null ? leader.Data.star : (byte)0;
			mine.PlayerData[i].OriginCombat = mine.PlayerData[i].CurrentCombat = Power(r);
			mine.PlayerData[i].PlayerVIP = r.Data.vip;
			if (i < mine.EngageGroup.Length)
				mine.EngageGroup[i] = (byte)(i + 1);
			else
				mine.ReadyGroup[i - mine.EngageGroup.Length] = (byte)(i + 1);
		}
		total.TeamArray[0] = mine;
		bool on = ChallengeOn(EActivityType.GuildChallenge) || ChallengeOn(EActivityType.GuildChallengePro);
		Packet reply = P((byte)1, (byte)1, on, false, false, (ushort)0, 0u, 0u);
		reply.Add(total);
		s.Send(200, 102, reply);
	}

	/// <summary>When the challenge's special period starts: the start of its ActivityData row (zeros when it has none), and its session.</summary>
	[Request(200, 108)]
	static void ChallengeStart(Session s, Packet p)
	{
		ActivityData row = Array.Find(Tables.Rows<ActivityData>("ActivityData"), r => r.Id == (byte)EActivityType.GuildChallengePro);
		Packet reply = row != null && row.startYear > 0
			? P(new byte[] { (byte)(row.startYear % 100), row.startMonth, row.startDay, row.startHour, row.startMinute, 0 }, (ushort)1)
			: P(new byte[6], (ushort)0);
		s.Send(200, 108, reply);
	}

	/// <summary>The schedule's 64 places (eight groups of eight, as the screen reads them): the guilds in rank order, none of them beaten yet, then empty places.</summary>
	[Request(200, 120)]
	static void ChallengeSchedule(Session s, Packet p)
	{
		List<GuildState> guilds = Ranked();
		Packet reply = P((byte)64);
		for (int i = 0; i < 64; i++)
		{
			if (i < guilds.Count)
				Put(reply, guilds[i].Name, (byte)guilds[i].Level, BossName(guilds[i]), Server.Inst.ServerId, (byte)0, false);
			else
				Put(reply, string.Empty, (byte)0, string.Empty, (ushort)0, (byte)0, false);
		}
		s.Send(200, 120, reply);
	}

	/// <summary>The challenge's ranking: one's own guild's place (0 without one) and every guild with its members' power.</summary>
	[Request(19, 4)]
	static void ChallengeRank(Session s, Packet p)
	{
		List<GuildState> guilds = Ranked();
		int mine = guilds.FindIndex(g => g.Id == s.Role.Data.m_GuildId) + 1;
		Packet reply = P((ushort)mine, (byte)Math.Min(guilds.Count, byte.MaxValue));
		for (int i = 0; i < guilds.Count && i < byte.MaxValue; i++)
		{
			uint power = 0;
			foreach (GuildMember m in guilds[i].Members)
				power += Power(Role(m.RoleId));
			Put(reply, (ushort)(i + 1), guilds[i].Name, Server.Inst.ServerId, BossName(guilds[i]), (byte)guilds[i].Level, guilds[i].Reputation, power);
		}
		s.Send(19, 4, reply);
	}

	#endregion
}
