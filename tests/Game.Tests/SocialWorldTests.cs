/*
 * Tests for chat, friends, guild, mail, activities, transport, world map, rookie guide, rankings,
 * teams and missions that drive the game's singletons directly, with no server and no screens.
 * Each test fills the data tables it needs, builds a server reply as a Packet whose fields are
 * added in the order the handler reads them, and passes it to the handler that ProtocolController
 * returns for that main and sub kind. It then asserts on singleton state, or on the request
 * ClientSocket kept in its private tmpPacket. The constructor and Dispose both run Reset, so no
 * singleton, saved preference or loading-screen entry carries over from one test to the next. The
 * constructor then installs a fresh activity table and a fixed server time for every test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Social, world and progress systems: chat, friends, guild, mail, activities and their red dots,
/// transport, world map events, the rookie guide, rankings, expedition and notifications.
/// </summary>
public class SocialWorldTests : IDisposable
{
	public SocialWorldTests()
	{
		// Reset runs before anything is set up, so the fresh activity table and server time below
		// go into new singleton instances.
		Reset();
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0); // a Wednesday
		// An empty list is installed for each test.
		Text.dirtyWords = new List<string>();
	}

	public void Dispose()
	{
		Reset();
	}

	private static void Reset()
	{
		// The engine loop is reset first, before the singletons are destroyed, and PlayerPrefs are
		// cleared because best friends and notification settings are stored there.
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Chat>.DestroyInst();
		Singleton<Friends>.DestroyInst();
		Singleton<Society>.DestroyInst();
		Singleton<ActivityRedDot>.DestroyInst();
		Singleton<Transport>.DestroyInst();
		Singleton<WorldMap>.DestroyInst();
		Singleton<RookieGuideMgr>.DestroyInst();
		Singleton<ScoreRank>.DestroyInst();
		Singleton<Letter>.DestroyInst();
		Singleton<Leaderboard>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<Setting>.DestroyInst();
		Singleton<MExpedition_Manager>.DestroyInst();
		Singleton<MRealPVPManage>.DestroyInst();
		Singleton<Team>.DestroyInst();
		Singleton<RedDotMessage>.DestroyInst();
		Singleton<Mission>.DestroyInst();
		// A screen opened whose load has not ended stays listed as loading; later opens of it would be dropped.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	/// <summary>
	/// Values go into the packet in argument order, so the C# type of each literal (byte, ushort,
	/// uint, double or string) must match what the handler reads at that position.
	/// </summary>
	private static Packet P(params object[] iValues)
	{
		Packet packet = new Packet();
		foreach (object value in iValues)
			packet.Add(value);
		return packet;
	}

	private static void Receive(int iMain, int iSub, Packet iPacket)
	{
		// The indexer looks up the handler by main and sub kind, and a new controller is made for
		// each call.
		new ProtocolController()[iMain, iSub](iPacket);
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	private static Command LastSent()
	{
		// tmpPacket stays null until a request is tried, so a null here means nothing was sent
		// since Reset.
		FieldInfo field = typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Command)field.GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	/// <summary>
	/// Registers an available Normal activity under its id with three tries a day and returns it,
	/// so a test can still change it. A weekFlag of 0x7F leaves it open on every weekday, and the
	/// window is from iStartHour to iEndHour.
	/// </summary>
	private static ActivityData Activity(byte iId, byte iStartHour, byte iEndHour, byte iWeekFlag = 0x7F)
	{
		ActivityData data = new ActivityData();
		data.Id = iId;
		data.available = 1;
		data.activityKind = EActivityTag.Normal;
		data.timesLimit = 3;
		data.startHour = iStartHour;
		data.endHour = iEndHour;
		data.weekFlag.flag = iWeekFlag;
		data.parameter = new ushort[4];
		Singleton<Data>.Inst.m_DactivityData[iId] = data;
		return data;
	}

	// ---------------------------------------------------------------- chat

	private static Packet WhisperPacket(uint iFrom, uint iTo, byte iType, object iBody)
	{
		// The sender's block, iFrom through "From", ends with level 40 and the name "From", which
		// Chat_WhisperIsKeptForItsConversation reads back. iType is the message kind, and the body
		// follows it.
		Packet packet = P((byte)EChannel.Whisper, 77u, (byte)24, (byte)5, (byte)8, (byte)11, (byte)0, (byte)0,
			iTo, (byte)0, (byte)2, (ushort)30, (byte)1, "To",
			iFrom, (byte)3, (byte)1, (ushort)40, (byte)2, "From", iType);
		packet.Add(iBody);
		// Only a text message (iType 1) has a trailing bool after its body.
		if (iType == 1)
			packet.Add(false);
		return packet;
	}

	[Fact]
	public void Chat_WhisperIsKeptForItsConversation()
	{
		Singleton<Role>.Inst.roleId = 1;
		// Roles 5 and 6 both whisper to role 1, the player, so two conversations exist.
		Receive(9, 11, WhisperPacket(5, 1, 1, "hello"));
		Receive(9, 11, WhisperPacket(6, 1, 1, "other"));

		// Filling whisperMessage for role 5 keeps only that conversation's single message.
		// whisperMessageCount still counts both received whispers.
		Singleton<Chat>.Inst.WhisperMessage(5);

		ChatData data = Assert.Single(Singleton<Chat>.Inst.whisperMessage);
		Assert.Equal("hello", data.RoleMessage);
		Assert.Equal("From", data.TalkRoleName);
		Assert.Equal((ushort)40, data.TalkRoleLv);
		Assert.Equal(2, Singleton<Chat>.Inst.whisperMessageCount);
	}

	[Fact]
	public void Chat_VoiceMessageKeepsItsVoiceId()
	{
		Receive(9, 11, WhisperPacket(5, 1, 2, (ushort)150));
		// A world-channel reply (sub kind 12) carrying a voice message with id 100. It lands in
		// worldMessage, apart from the live whisper with id 150.
		Receive(9, 12, P((byte)EChannel.World, (byte)1, (byte)1, 78u, (byte)24, (byte)5, (byte)8, (byte)11, (byte)0, (byte)0,
			5u, (byte)3, (byte)1, (ushort)40, (byte)2, "From", (byte)2, (ushort)100));

		Singleton<Chat>.Inst.WhisperMessage(5);
		ChatData live = Assert.Single(Singleton<Chat>.Inst.whisperMessage);
		Assert.Equal("3", live.VoiceSec);
		Assert.Equal((ushort)150, live.RoleChat_VoiceId);
		ChatData history = Assert.Single(Singleton<Chat>.Inst.worldMessage);
		Assert.Equal((ushort)100, history.RoleChat_VoiceId);
	}

	// ---------------------------------------------------------------- activities and red dots

	[Fact]
	public void Activity_WeeklyOpenActivityGetsTheRedDot()
	{
		// Activities 1 and 2 are unavailable and so never count. Activity 3 is open at the fixed
		// time of 11:00.
		Activity(1, 10, 12).available = 0;
		Activity(2, 10, 12).available = 0;
		Activity(3, 10, 12);                                 // open on Wednesdays 10:00-12:00
		Activity(4, 10, 12, 0x77);                           // Wednesday (bit 4) not set
		// activityTimes is indexed by id minus 1. With one of three tries used, activity 3 is
		// expected to show 3 - 1 = 2 tries left in ActivityRedPoint[2].
		Singleton<Role>.Inst.activityTimes[2] = 1;

		Singleton<ActivityRedDot>.Inst.UpActivityRedDot();

		// Only activity 3 counts: one dot in total, and one under the Normal tag, whose slot is
		// its tag value minus 1.
		Assert.Equal(1, Singleton<ActivityRedDot>.Inst.m_RedDot);
		Assert.Equal(1, Singleton<ActivityRedDot>.Inst.m_AllKindDot[(byte)EActivityTag.Normal - 1]);
		Assert.True(Singleton<ActivityRedDot>.Inst.m_IsActivity[2]);
		Assert.False(Singleton<ActivityRedDot>.Inst.m_IsActivity[3]);
		Assert.Equal(2, Singleton<Role>.Inst.ActivityRedPoint[2]);
	}

	[Fact]
	public void Activity_IsOpenReadsItsOwnTimeWindow()
	{
		ActivityData morning = Activity(1, 10, 12);
		ActivityData evening = Activity(2, 20, 22);

		// The server time of 11:00 lies inside 10 to 12 and outside 20 to 22.
		Assert.True(Singleton<ActivityRedDot>.Inst.IsActivityOpen(morning));
		Assert.False(Singleton<ActivityRedDot>.Inst.IsActivityOpen(evening));
	}

	[Fact]
	public void Guild_SupportRequestLightsTheSupportHeroActivity()
	{
		// A zeroed array with one byte for each activity type.
		Singleton<Role>.Inst.SaveActivityRedPoint = new byte[(byte)EActivityType.Max];
		SupHeroData request = new SupHeroData();
		request.m_Index = 2;
		request.m_HeroBrandId = 42005;

		// The request's time is one hour after server time. The test expects the reply to add one
		// support request and to light only the SupHero activity's point, not
		// GatherGroundOfPeople's.
		Receive(21, 71, P((byte)1, Singleton<Role>.Inst.serverDateTime.AddHours(1).ToOADate(), 1u, request));

		Assert.Single(Singleton<Society>.Inst.m_SupHeroDataList);
		Assert.Equal(1, Singleton<Role>.Inst.ActivityRedPoint[(byte)EActivityType.SupHero - 1]);
		Assert.Equal(0, Singleton<Role>.Inst.ActivityRedPoint[(byte)EActivityType.GatherGroundOfPeople - 1]);
	}

	[Fact]
	public void Guild_IconIsLeftAloneAfterTheMasterEventEnded()
	{
		Singleton<Role>.Inst.SaveActivityRedPoint = new byte[(byte)EActivityType.Max];
		// An organize entry under key 0, an empty hero table and a guild name give
		// SetGuildRedPoint the data it reads.
		Singleton<Data>.Inst.organizeData = new Dictionary<ushort, OrganizeData> { { 0, new OrganizeData() } };
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		Singleton<Society>.Inst.m_PlayerGuildData.GuildName = "Guild";
		GameObject dot = new GameObject("Dot");
		dot.SetActive(false);

		// The dot starts inactive, and the test expects it to stay inactive when it is asked to
		// show.
		Singleton<Society>.Inst.SetGuildRedPoint(dot.transform, ERedDotInfo.Guild, true);

		Assert.False(dot.activeSelf);
	}

	// ---------------------------------------------------------------- expedition

	[Fact]
	public void Expedition_FightRequestSendsTheExpeditionTeam()
	{
		// Team i holds the heroes i*10+1, i*10+2 and i*10+3, so each team's ids can be told apart
		// in the request.
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo = new HeroNormalTeamData[4];
		for (int i = 0; i < 4; i++)
			Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[i].HeroIDAy = new uint[] { (uint)(i * 10 + 1), (uint)(i * 10 + 2), (uint)(i * 10 + 3) };
		// With Index 2 the request is expected to carry the byte 2 followed by 31, 32 and 33, the
		// heroes of teamInfo[3].
		Singleton<MExpedition_Manager>.Inst.m_InformationData.Index = 2;

		Singleton<MExpedition_Manager>.Inst.SendClientSocket((byte)EProtocol.EactivityRealmPath, (byte)EActivityRealmPath.FightReady);

		Command sent = LastSent();
		Assert.Equal((byte)71, sent.subKind);
		Assert.Equal((byte)2, sent.packet.Get<byte>());
		Assert.Equal(new uint[] { 31, 32, 33 }, new uint[] { sent.packet.Get<uint>(), sent.packet.Get<uint>(), sent.packet.Get<uint>() });
	}

	// ---------------------------------------------------------------- transport

	private static void AddRobberyTeam(Packet iPacket, byte iIndex, byte iState, DateTime iSortTime)
	{
		// Writes one robbery entry in reply order: index, the ushort 100 + index, four zero
		// ushorts, the finish time, the state, the sort time and a name. Finish and sort time are
		// the same value.
		iPacket.Add(iIndex);
		iPacket.Add((ushort)(100 + iIndex));
		for (int i = 0; i < 4; i++)
			iPacket.Add((ushort)0);
		iPacket.Add(iSortTime.ToOADate());                  // finish time, already passed
		iPacket.Add(iState);
		iPacket.Add(iSortTime.ToOADate());
		iPacket.Add("Name" + iIndex);
	}

	[Fact]
	public void Transport_FinishedRobberiesListUncollectedFirstThenNewestFirst()
	{
		DateTime now = Singleton<Role>.Inst.serverDateTime;
		// The reply header ends with a count of 3 robbery entries.
		Packet packet = P((byte)65, (byte)0, (byte)0, (byte)3);
		// Team 1 is collected and ended 1 hour ago. Teams 2 and 3 are uncollected and ended 3 and
		// 2 hours ago.
		AddRobberyTeam(packet, 1, (byte)ETransportState.GainEnd, now.AddHours(-1));
		AddRobberyTeam(packet, 2, (byte)ETransportState.SuccessNotGain, now.AddHours(-3));
		AddRobberyTeam(packet, 3, (byte)ETransportState.SuccessNotGain, now.AddHours(-2));
		// Trailing fields after the entries, including a time one hour ahead.
		packet.Add((byte)0);
		packet.Add((byte)2);
		packet.Add(now.AddHours(1).ToOADate());
		Receive(2, 3, packet);

		List<RobberyTeamData> list = Singleton<Transport>.Inst.GetRobberyTeamListVer2();

		// The two uncollected teams come first, newest first (3 at -2h before 2 at -3h), and the
		// collected team 1 comes last. The robbery count of 2 is the number of uncollected
		// entries.
		Assert.Equal(new byte[] { 3, 2, 1 }, list.ConvertAll(team => team.Index).ToArray());
		Assert.Equal(2, Singleton<Transport>.Inst.m_RobberyCount);

		// Escorts: finished ones the same way; running ones uncollected first when sorted.
		List<TransportTeamData> teams = Singleton<Transport>.Inst.m_TransportTeamList;
		// Index = hours + 3 gives 0 and 1 for the finished teams (-3h and -2h) and 5 and 6 for the
		// running ones (+2h and +3h). Only team 6 is collected.
		foreach (int hours in new int[] { -3, -2, 2, 3 })
		{
			TransportTeamData team = new TransportTeamData();
			team.Index = (byte)(hours + 3);
			team.StateId = hours == 3 ? (byte)ETransportState.GainEnd : (byte)ETransportState.SuccessNotGain;
			team.FinishTime = now.AddHours(hours);
			team.SortTime = now.AddHours(hours);
			teams.Add(team);
		}
		// Finished teams are expected newest first: team 1 (-2h) before team 0 (-3h).
		Assert.Equal(new byte[] { 1, 0 }, Singleton<Transport>.Inst.GetTransportTeamListVer2().ConvertAll(team => team.Index).ToArray());
		// Reversing the list puts team 6 before team 5, so the expected order 5, 6 can only come
		// from the uncollected-first sort and not from insertion order.
		teams.Reverse();
		Assert.Equal(new byte[] { 5, 6 }, Singleton<Transport>.Inst.GetTransportTeamList(false, true).ConvertAll(team => team.Index).ToArray());
	}

	// ---------------------------------------------------------------- notifications and PVP time

	[Fact]
	public void Notifications_BloodWarIsScheduledWhenItsSettingIsOn()
	{
		// Only the BloodyOctagon notification is switched on, so any schedule counted below comes
		// from the blood war.
		for (ENotifications kind = 0; kind < ENotifications.Max; kind++)
			Singleton<Setting>.Inst.SetNotification(kind, kind == ENotifications.BloodyOctagon);
		// A blood war entry of kind 10, open, starting at 20 and flagged for every day.
		EatCookieData bloodWar = new EatCookieData();
		bloodWar.isOpen = 1;
		bloodWar.kind = 10;
		bloodWar.startTime = 20;
		bloodWar.dayFlag = 0x7F;
		Singleton<Data>.Inst.eatCookieData = new EatCookieData[] { bloodWar };

		// The probe calls bracket SetNotificationsTime. The test counts on the returned value
		// rising by one for each notification scheduled, so after - before - 1, with the after
		// probe itself taken out, is the number SetNotificationsTime scheduled.
		int before = EtceteraAndroid.scheduleNotification(0, "", "", "", "");
		Notifications.SetNotificationsTime();
		int after = EtceteraAndroid.scheduleNotification(0, "", "", "", "");

		Assert.Equal(1, after - before - 1);
		// The saved notification file is removed so the next test starts without it.
		System.IO.File.Delete(RMSGlobal.GetSaveDataPath("NotificationsInfo.xml"));
	}

	[Fact]
	public void RealPVP_IsNotOpenAllTheTimeWhenSaturdayIsClosed()
	{
		// A TimePvP activity whose hours are 0 to 0, with week flag 0x3F. The test expects
		// FreeTime to be false, so a 0-to-0 window with that flag is not read as always open.
		ActivityData pvp = Activity((byte)EActivityType.TimePvP, 0, 0, 0x3F);
		pvp.startHour = 0;

		Singleton<MRealPVPManage>.Inst.DoSetActivityData();

		Assert.False(Singleton<MRealPVPManage>.Inst.FreeTime);
	}

	// ---------------------------------------------------------------- friends

	/// <summary>A friend record as FriendSaveData.AnalysePacket reads it.</summary>
	private static void AddFriend(Packet iPacket, uint iRoleId, string iName, ushort iLevel, byte iOfflineDaysAgo = 0)
	{
		// The offline date is written as year minus 2000, month and day. A friend with 0 days
		// offline gets three zero bytes instead.
		DateTime offline = Singleton<Role>.Inst.serverDateTime.AddDays(-iOfflineDaysAgo);
		iPacket.Add(iRoleId);
		iPacket.Add(iName);
		iPacket.Add((byte)1);
		iPacket.Add((byte)2);
		iPacket.Add(iLevel);
		iPacket.Add((ushort)30);
		iPacket.Add((byte)7);
		iPacket.Add((byte)3);
		iPacket.Add(iOfflineDaysAgo == 0 ? (byte)0 : (byte)(offline.Year - 2000));
		iPacket.Add(iOfflineDaysAgo == 0 ? (byte)0 : (byte)offline.Month);
		iPacket.Add(iOfflineDaysAgo == 0 ? (byte)0 : (byte)offline.Day);
	}

	private static void FriendList(params uint[] iRoleIds)
	{
		Packet packet = P((byte)iRoleIds.Length);
		for (int i = 0; i < iRoleIds.Length; i++)
		{
			packet.Add((byte)(i + 1));
			// The offline days come from the id: id / 100 * 5 - 5, so 100 gives 0 days (online),
			// 200 gives 5 and 300 gives 10. The ids must be at least 100, or the result is
			// negative before the byte cast. Slots are numbered from 1 in list order.
			AddFriend(packet, iRoleIds[i], "F" + iRoleIds[i], 40, (byte)(iRoleIds[i] / 100 * 5 - 5));
			packet.Add((byte)EPowerSendState.NotSend);
			packet.Add((byte)EPowerGetState.NotGet);
			packet.Add((byte)0);
		}
		// A friend list reply: a count, then for each friend its slot, its record, the power send
		// and get states and a trailing zero byte.
		Receive(15, 5, packet);
	}

	[Fact]
	public void Friends_ListAndRequestsFollowTheServer()
	{
		FriendList(100, 200);
		Assert.True(Singleton<Friends>.Inst.IsFriend(200));
		// Friend 200 was written second, so it is in slot 2.
		Assert.Equal(2, Singleton<Friends>.Inst.GetFriendIndex(200));
		Assert.Equal("F100", Singleton<Friends>.Inst.GetFriendData(100u).name);

		// Two requests, each preceded by its own index byte (1 and 2).
		Packet applies = P((byte)2, (byte)1);
		AddFriend(applies, 300, "A", 20);
		applies.Add((byte)2);
		AddFriend(applies, 400, "B", 21);
		Receive(15, 8, applies);
		Receive(15, 22, P((byte)0, (byte)1));                // the first request is withdrawn
		Assert.Equal(400u, Assert.Single(Singleton<Friends>.Inst.m_ApplyList).roleId);

		// Recording 300 as a role the player applied to lets the test check that the add below
		// removes it from that record.
		Singleton<Friends>.Inst.m_RecordApplyRoleID.Add(300);
		// An add (leading 1) that puts friend 300 into slot 3. The next reply, with a leading 0,
		// removes slot 1, which holds friend 100.
		Packet added = P((byte)1, (byte)3);
		AddFriend(added, 300, "A", 20);
		added.Add((byte)EPowerSendState.NotSend);
		added.Add((byte)EPowerGetState.WaitGet);
		Receive(15, 21, added);
		Receive(15, 21, P((byte)0, (byte)1));
		Assert.False(Singleton<Friends>.Inst.IsFriend(100));
		Assert.True(Singleton<Friends>.Inst.IsFriend(300));
		Assert.Empty(Singleton<Friends>.Inst.m_RecordApplyRoleID);
		// Of the three friends 100, 200 and 300, 100 was removed, leaving two.
		Assert.Equal(2, Singleton<Friends>.Inst.GetCurFriendCount());
	}

	[Fact]
	public void Friends_BestFriendsTakeTheLowestFreeSlotAndCannotBeBlacklisted()
	{
		Singleton<Friends>.Inst.AddBestFriend(100);
		Singleton<Friends>.Inst.AddBestFriend(200);
		// Removing 100 frees the first slot, and 300 is expected to take it (LOVE_FRIEND1) and not
		// a higher one.
		Singleton<Friends>.Inst.RemoveBestFriendKey(100);
		Singleton<Friends>.Inst.AddBestFriend(300);

		Assert.Equal(300, PlayerPrefs.GetInt("LOVE_FRIEND1"));
		Assert.True(Singleton<Friends>.Inst.IsBestFriend(200));
		Assert.False(Singleton<Friends>.Inst.IsBestFriend(100));
		Assert.Equal(3, Singleton<Friends>.Inst.GetEmptyNum());

		// 200 is a best friend, so no blacklist request is kept: LastSent stays null. 100 is no
		// longer a best friend and gets the Friend_Blacklist request.
		Singleton<Friends>.Inst.SendAddOrRemoveToBlack(200);
		Assert.Null(LastSent());
		Singleton<Friends>.Inst.SendAddOrRemoveToBlack(100);
		Assert.Equal((byte)EPacketProtocolIndex.Friend_Blacklist, LastSent().subKind);
	}

	[Fact]
	public void FriendInvite_TheDialogInTownSendsTheAnswerBack()
	{
		// A temporary view root holding only the check box view, so UIs.LoadLocalUI can build the
		// dialog. The finally block restores the old root and deletes this folder.
		string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "friend-invite-" + Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "LocalUI"));
		System.IO.File.WriteAllText(System.IO.Path.Combine(root, "LocalUI", "UI_CheckBox.json"), UiFrameworkTests.CheckBoxView);
		string oldRoot = Resources.RootPath;
		Resources.RootPath = root;
		try
		{
			new GameObject("UI Root").AddComponent<UIRoot>();
			new GameObject("UIs").AddComponent<UIs>();
			UIs.LoadLocalUI();
			// The stage kind has no public setter here, so it is set to Town by reflection.
			typeof(Stage).GetProperty("kind").SetValue(Singleton<Stage>.Inst, EStage.Town);
			Singleton<Data>.Inst.textDictionary[111] = "Yes";
			Singleton<Data>.Inst.textDictionary[112] = "No";
			Packet invite = P((byte)1);
			AddFriend(invite, 300, "A", 20);
			// An invite from role 300 arrives. One engine step then lets the dialog open, and the
			// test expects its No button to be shown.
			Receive(10, 20, invite);
			EngineLoop.Step(0.02f);
			UICheckBox box = UIs.GetUI<UICheckBox>();
			Assert.True(UIs.Visible<UICheckBox>());
			Assert.True(box.m_Btn_No.activeSelf);

			// Accepting is expected to send sub kind 20 with the answer byte 1 and the inviter's
			// role id 300.
			box.Yes_OnClick();
			Command sent = LastSent();
			Assert.Equal((byte)20, sent.subKind);
			Assert.Equal((byte)1, sent.packet.Get<byte>());
			Assert.Equal(300u, sent.packet.Get<uint>());
			Assert.False(UIs.Visible<UICheckBox>());
		}
		finally
		{
			// Frees the dialog and the screen stack so later tests don't find them.
			UIs.FreeUI<UICheckBox>();
			UIs.ClearUIStack();
			Singleton<Stage>.DestroyInst();
			Resources.RootPath = oldRoot;
			System.IO.Directory.Delete(root, true);
		}
	}

	// ---------------------------------------------------------------- guild

	private static void AddMember(Packet iPacket, byte iIndex, EGuildCareer iCareer, uint iRoleId, ushort iLevel, byte iOfflineDaysAgo)
	{
		// A guild member is its index and its post, followed by the same record a friend has.
		iPacket.Add(iIndex);
		iPacket.Add((byte)iCareer);
		AddFriend(iPacket, iRoleId, "M" + iRoleId, iLevel, iOfflineDaysAgo);
	}

	[Fact]
	public void Guild_InfoListsMembersByPostThenOnlineThenLevel()
	{
		// The player is role 2, an ordinary member, so IsBossOrSecBoss is expected to be false.
		Singleton<Role>.Inst.roleId = 2;
		// The reply header ends with a member count of 4.
		Packet packet = P((byte)31, 9u, "Guild", (ushort)3, 500u, "Notice", "Info", (ushort)4);
		// Member 1 (level 50, 2 days offline) and member 2 (level 40, online) are both ordinary.
		// Member 3 is second boss and member 4 is boss, both offline.
		AddMember(packet, 1, EGuildCareer.Normal, 1, 50, 2);
		AddMember(packet, 2, EGuildCareer.Normal, 2, 40, 0);
		AddMember(packet, 3, EGuildCareer.SecondBoss, 3, 10, 1);
		AddMember(packet, 4, EGuildCareer.Boss, 4, 20, 3);
		packet.Add((byte)0);

		Receive(2, 3, packet);

		Society society = Singleton<Society>.Inst;
		Assert.True(society.m_IsHaveGuild);
		Assert.Equal("Notice", society.GetGuildAnnce());
		// Post ranks first: boss 4, then second boss 3. Among the ordinary members the online
		// member 2 comes before member 1, whose level is higher.
		Assert.Equal(new uint[] { 4, 3, 2, 1 }, society.m_PlayerGuildData.GuildMemberList.ConvertAll(m => m.FriendData.roleId).ToArray());
		Assert.False(society.IsBossOrSecBoss());
		Assert.Equal("M3", society.GetMemberName(3));
	}

	[Fact]
	public void Guild_BoardKeepsTheNewestTwentyMessages()
	{
		// 21 board messages, Text0 to Text20, each a reply of its own.
		for (int i = 0; i < 21; i++)
			Receive(21, 33, P((byte)1, (uint)i, "Name", "Text" + i, (byte)24, (byte)5, (byte)8, (byte)11, (byte)0, (byte)0));

		// Only 20 are kept: Text20, the newest, at index 0 and Text1 at index 19. Text0, the
		// oldest, is dropped.
		Assert.Equal(20, Singleton<Society>.Inst.m_MessageList.Count);
		Assert.Equal("Text20", Singleton<Society>.Inst.GetMessageData(0).content);
		Assert.Equal("Text1", Singleton<Society>.Inst.GetMessageData(19).content);
	}

	// ---------------------------------------------------------------- mail and rankings

	[Fact]
	public void Mail_ListStateAndDeleteFollowTheServer()
	{
		// Three mails, where mail 3 is already read and collected, so two are unread.
		Packet packet = P((ushort)3);
		for (int i = 1; i <= 3; i++)
		{
			MailData mail = new MailData();
			mail.Id = i;
			mail.State = i == 3 ? EMailState.ReadGain : EMailState.Unread;
			mail.Title = "Mail" + i;
			packet.Add(mail);
		}
		Receive(30, 1, packet);
		Assert.Equal(2, Singleton<Letter>.Inst.GetUnreadLetterCount());

		// Mail 1 becomes read but not collected, so one mail is unread. Mail 3 is deleted, and the
		// failed delete of mail 2 leaves it in the list.
		Receive(30, 2, P((byte)1, 1, (byte)EMailState.ReadNonGain));
		Receive(30, 3, P((byte)1, 3));
		Receive(30, 3, P((byte)0, 2));                       // a failed delete changes nothing

		Assert.Equal(1, Singleton<Letter>.Inst.GetUnreadLetterCount());
		Assert.Equal(new int[] { 1, 2 }, Singleton<Letter>.Inst.m_MailList.ConvertAll(m => m.Id).ToArray());
		Assert.Equal("Mail2", Singleton<Letter>.Inst.m_MailList[1].Title);
	}

	[Fact]
	public void Leaderboard_PlayerAndGuildEntriesGoToTheirLists()
	{
		// A player ranking reply with one entry named Top and rank id 4.
		Packet players = P((byte)1, (ushort)9, (ushort)4, (byte)1, (byte)1, 55u, "Top", 60u, 9u, (ushort)60, (byte)1, (byte)2, (byte)3, (byte)1, (ushort)61, (byte)5, (byte)4);
		Receive(19, 3, players);

		LeaderboardSaveData top = Assert.Single(Singleton<Leaderboard>.Inst.Top50List);
		Assert.Equal("Top", top.PlayerName);
		Assert.Equal(5, top.LeaderHero[0].HeroID);
		Assert.Equal((ushort)4, Singleton<Leaderboard>.Inst.RankID);

		// A guild ranking reply. The test expects it to empty the player list and put its one
		// guild into the Society's guild ranks.
		Packet guilds = P((byte)0, (ushort)0, (ushort)0, (byte)1, (byte)2, "Guild", (ushort)5, "Boss", (ushort)30, "Info");
		Receive(19, 3, guilds);

		Assert.Empty(Singleton<Leaderboard>.Inst.Top50List);
		Assert.Equal("Guild", Assert.Single(Singleton<Society>.Inst.m_GuildRankList).GuildName);
	}

	[Fact]
	public void ScoreRank_RanksFriendsByScoreAndDropsLongOfflineOnes()
	{
		// The player is role 1 with the name Me, and the friends come from the list reply below.
		Singleton<Role>.Inst.roleId = 1;
		Singleton<Role>.Inst.appearanceData.name = "Me";
		FriendList(100, 200, 300);                           // 200 offline 5 days, 300 offline 10 days
		Packet packet = P((byte)68);
		uint[] roles = { 1, 100, 200, 300 };
		uint[] steel = { 50, 80, 50, 90 };
		for (int i = 0; i < roles.Length; i++)
		{
			// A byte 3 goes between the player's own entry and the three friend entries.
			if (i == 1)
				packet.Add((byte)3);
			packet.Add(roles[i]);
			// Eight scores per role, and only the steel score is non-zero.
			for (int j = 0; j < 8; j++)
				packet.Add(j == (int)EActivityScore.ActivitySteelScore ? steel[i] : 0u);
		}
		Receive(2, 3, packet);

		List<CScoreRankData> list = null;
		byte position = Singleton<ScoreRank>.Inst.RankScoreSort(EActivityScore.ActivitySteelScore, ref list);

		// Role 300 scores 90 but is left out (10 days offline). 100 with 80 ranks first, and the
		// player and 200 tie at 50, so both get rank 2. The returned position is the player's
		// rank, 2.
		Assert.Equal(new uint[] { 100, 1, 200 }, list.ConvertAll(d => d.m_RoID).ToArray());
		Assert.Equal(new byte[] { 1, 2, 2 }, list.ConvertAll(d => d.m_PlayerRank[(byte)EActivityScore.ActivitySteelScore]).ToArray());
		Assert.Equal(2, position);
		Assert.Equal("Me", list[1].m_PlayerName);
	}

	// ---------------------------------------------------------------- world map and rookie guide

	private static void World(ushort iId, EWorldStageType iType, ushort iLevelLimit)
	{
		WorldData data = new WorldData();
		data.ID = iId;
		data.Type = (byte)iType;
		data.LevelLimit = iLevelLimit;
		// Adds an entry to the world table, which the test replaces with an empty one first.
		Singleton<Data>.Inst.WorldDataDic[iId] = data;
	}

	[Fact]
	public void WorldMap_StagesAndTodaysBossComeFromTheWorldTable()
	{
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		World(1, EWorldStageType.Stage, 1);
		World(2, EWorldStageType.Stage, 5);
		World(3, EWorldStageType.WorldBossWeekday, 30);
		World(4, EWorldStageType.WorldBossWeekend, 40);
		// Level 35 passes the weekday boss's limit of 30 but not the weekend boss's limit of 40.
		Singleton<Role>.Inst.roleData.level = 35;
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray[4] = 0x80;          // flag 40: the boss is open

		// Two of the four entries are of the Stage type.
		Assert.Equal(2, Singleton<WorldMap>.Inst.StageList.Count);
		Assert.Equal(3, Singleton<WorldMap>.Inst.Query_BossUsedWorldData().ID);
		Assert.True(Singleton<WorldMap>.Inst.Query_CanEnterWorldBossFight());

		// On a Saturday the weekend boss (4) is used, and level 35 is below its limit of 40.
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 11, 11, 0, 0);     // Saturday
		Assert.Equal(4, Singleton<WorldMap>.Inst.Query_BossUsedWorldData().ID);
		Assert.False(Singleton<WorldMap>.Inst.Query_CanEnterWorldBossFight());
	}

	[Fact]
	public void WorldMap_RenewedEventIsReportedOnce()
	{
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		DateTime now = Singleton<Role>.Inst.serverDateTime;
		// An event reply with event 5 ending an hour ahead. The test expects no unshowed event
		// after it.
		Receive(2, 3, P((byte)62, (ushort)5, now.AddHours(1).ToOADate(), (ushort)0, 0d, (ushort)0, 0d));
		ushort eventId;
		Assert.False(Singleton<WorldMap>.Inst.Query_HasUnshowedEvent(out eventId));

		// A second reply brings event 6. It is reported once, and the repeated query returns
		// false.
		Receive(2, 3, P((byte)62, (ushort)6, now.AddHours(2).ToOADate(), (ushort)0, 0d, (ushort)0, 0d));

		Assert.True(Singleton<WorldMap>.Inst.Query_HasUnshowedEvent(out eventId));
		Assert.Equal(6, eventId);
		Assert.False(Singleton<WorldMap>.Inst.Query_HasUnshowedEvent(out eventId));
		WorldRandomEventData open;
		Assert.True(Singleton<WorldMap>.Inst.Query_HasAnyOpenEvent(out open));
		Assert.Equal(6, open.EventID);
	}

	[Fact]
	public void RookieGuide_ScreenTabTriggersItsLessonUntilTheFlagComesBack()
	{
		RookieGuideDataType lesson = new RookieGuideDataType();
		lesson.LessonID = (ushort)RookieGuideMgr.ESpecailLessonID.Transport_03;
		lesson.LessonFlagID = 500;
		// Three condition slots, where only the first is a screen condition: screen 16, value 2.
		lesson.Condition = new RGConditionInfo[3];
		lesson.Condition[0].Kind = ERGCheckKind.RGC_UI;
		lesson.Condition[0].Value_1 = 16;
		lesson.Condition[0].Value_2 = 2;
		Singleton<Data>.Inst.m_RookieGuideData = new Dictionary<ushort, RookieGuideDataType> { { lesson.LessonID, lesson } };
		Singleton<Data>.Inst.m_RookieMissionData = new Dictionary<ushort, RookieMissionDataType>();
		RookieGuideMgr guide = Singleton<RookieGuideMgr>.Inst;
		// Called after both tables are set, so the cached lessons come from this table.
		guide.RefreshLessonCacheArrays();

		// The same screen with value 3 does not match, and value 2 starts the lesson.
		Assert.False(guide.SearchTriggerLesson(ERGCheckKind.RGC_UI, 16, 3));
		Assert.True(guide.SearchTriggerLesson(ERGCheckKind.RGC_UI, 16, 2));
		Assert.Equal(lesson.LessonID, guide.CurrentLessonID);

		// 500 is the lesson's flag id. When it comes back the lesson ends and is not started
		// again.
		guide.RcvFlagChage(500);

		Assert.False(guide.IsInLesson);
		Assert.False(guide.SearchTriggerLesson(ERGCheckKind.RGC_UI, 16, 2));
	}

	[Fact]
	public void RookieGuide_AScreenConditionAfterALevelOneMatchesItsOwnScreen()
	{
		RookieGuideDataType lesson = new RookieGuideDataType();
		lesson.LessonID = 700;
		lesson.Condition = new RGConditionInfo[3];
		// The Level condition comes first and has no values. The test expects the screen condition
		// after it to be checked against screen 16 and value 2.
		lesson.Condition[0].Kind = ERGCheckKind.RGC_Level;
		lesson.Condition[1].Kind = ERGCheckKind.RGC_UI;
		lesson.Condition[1].Value_1 = 16;
		lesson.Condition[1].Value_2 = 2;
		Singleton<Data>.Inst.m_RookieGuideData = new Dictionary<ushort, RookieGuideDataType> { { lesson.LessonID, lesson } };

		Assert.True(Singleton<RookieGuideMgr>.Inst.LessonConditionCheck(lesson.LessonID, 16, 2));
		Assert.False(Singleton<RookieGuideMgr>.Inst.LessonConditionCheck(lesson.LessonID, 16, 3));
	}

	// ---------------------------------------------------------------- teams and missions

	private static void Hero(byte iId, ESect iSect, byte iGender, byte iDamage, EWeapon iWeapon, EFeature iFeature)
	{
		HeroData hero = new HeroData();
		hero.ID = iId;
		hero.Sect = (byte)iSect;
		hero.Gender = iGender;
		hero.DamageType = iDamage;
		hero.Weapon = iWeapon;
		hero.Feature = iFeature;
		Singleton<Data>.Inst.m_HeroData[iId] = hero;
	}

	[Fact]
	public void Team_RecommendationsPickHeroesByKindAndOtherLineupsAreKept()
	{
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		// Heroes 1 and 3 use swords, heroes 2 and 3 have damage type 2, and hero 2 is the only one
		// of ShiuanJianMen.
		Hero(1, ESect.ShingTianMen, 0, 1, EWeapon.Sword, EFeature.Attack);
		Hero(2, ESect.ShiuanJianMen, 1, 2, EWeapon.Fist, EFeature.Defend);
		Hero(3, ESect.FengYunGu, 0, 2, EWeapon.Sword, EFeature.Support);
		Team team = Singleton<Team>.Inst;

		// Each recommendation replaces m_FireAy, and it is expected to hold 1 and 3 for Sword, 2
		// and 3 for Internal, 1 and 3 for StFWD, and only 2 for the converted sect.
		team.RecommendHero(ETeamRecommend.Sword);
		Assert.Equal(new ushort[] { 1, 3 }, team.m_FireAy.ToArray());
		team.RecommendHero(ETeamRecommend.Internal);
		Assert.Equal(new ushort[] { 2, 3 }, team.m_FireAy.ToArray());
		team.RecommendHero(ETeamRecommend.StFWD);
		Assert.Equal(new ushort[] { 1, 3 }, team.m_FireAy.ToArray());
		team.RecommendHero(team.TeamRecommend_Converter(ESect.ShiuanJianMen));
		Assert.Equal(new ushort[] { 2 }, team.m_FireAy.ToArray());

		// The uint ids are saved and read back as ushorts, and a lineup never saved reads as
		// empty.
		team.SaveOtherTeam(EOtherTeamIndex.Arena6, new uint[] { 5, 6, 7 });
		Assert.Equal(new ushort[] { 5, 6, 7 }, team.GetOtherTeam(EOtherTeamIndex.Arena6));
		Assert.Empty(team.GetOtherTeam(EOtherTeamIndex.Arena3));
	}

	[Fact]
	public void Mission_DailyMissionShowsItsMessageOnlyWhenItReachesTheGoal()
	{
		Singleton<Role>.Inst.roleData.level = 10;
		MissionData stage = new MissionData();
		stage.Id = 7;
		stage.Condition = EMissionType.Stage;
		// The stage mission's second parameter is 5.
		stage.Parametric = new uint[] { 0, 5, 0 };
		Singleton<Data>.Inst.missionData = new Dictionary<ushort, MissionData> { { 7, stage } };
		// Thirty daily slots, each for mission 7 with number 5. The update below targets slot
		// index 1.
		Mission.DailyMissionData[] daily = new Mission.DailyMissionData[30];
		for (int i = 0; i < daily.Length; i++)
		{
			daily[i] = new Mission.DailyMissionData();
			daily[i].index = (ushort)(i + 1);
			daily[i].DailyMission.Id = 7;
			daily[i].DailyMission.Number = 5;
		}
		Singleton<Mission>.Inst.SetDailyMissionData = daily;
		Mission.DailyMissionData update = new Mission.DailyMissionData();
		update.index = 1;
		update.DailyMission.Id = 7;
		update.DailyMission.Number = 6;

		// Stored number 5 with update number 6 is expected to set m_TF.
		Singleton<Mission>.Inst.CheckMunberDoShowMessage(update);
		Assert.True(Singleton<Mission>.Inst.m_TF);

		// Stored number 4 with update number 5 is expected to leave m_TF false.
		daily[0].DailyMission.Number = 4;
		update.DailyMission.Number = 5;
		Singleton<Mission>.Inst.CheckMunberDoShowMessage(update);
		Assert.False(Singleton<Mission>.Inst.m_TF);
	}
}
