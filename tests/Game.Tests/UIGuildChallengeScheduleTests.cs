/*
 * Tests the guild challenge's schedule two ways. An end-to-end test opens the special period from
 * the War tab through the player-list tests' OpenChallenge, reads the bracket that names one's
 * guild, then goes Previous and closes the main screen back to UISociety on its War page. Unit
 * tests fill GuildChallengeSingleton directly and build UIGuildChallengeSchedule with hand-made
 * widgets. CanOpenUI reads the start time and top-64 data held in that singleton, so each unit
 * test sets it up before the screen is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The guild challenge's special period from the guild's War tab (UIGuildChallengeMain kind 2) and
// its schedule (UIGuildChallengeSchedule, 200/120): the group's eight places with one's guild, and
// closing the main screen goes back to the guild's War page.
public class UIGuildChallengeScheduleTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheSchedule_ShowsOnesGuildInItsGroup_AndTheMainScreenClosesToTheWarPage()
	{
		m_Game.EnterLobby("planner", "secret1", r =>
		{
			r.Data.level = 25;
			r.Data.m_GuildId = 5;
			GuildState g = new GuildState { Id = 5, Index = 5, Name = "Tigers", Created = DateTime.Now };
			g.Members.Add(new GuildMember { RoleId = r.Id, Post = EGuildCareer.Boss });
			m_Game.Server.State.Guilds.Add(g);
		});
		UIGuildChallengePlayerListTests.OpenChallenge(m_Game, EActivityType.GuildChallengePro, "UIGuildChallengeMain/Btn_Schedule");
		// The first cloned frame's label must show the guild's own name, Tigers.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIGuildChallengeSchedule/Frames/Frame(Clone)/Label") == "Tigers"));

		m_Game.Click("UIGuildChallengeSchedule/Btn_Previous");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIGuildChallengeMain/Btn_Close")));
		m_Game.Click("UIGuildChallengeMain/Btn_Close");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UISociety>() && Society.Inst.m_OpenType == EGuildChildUIType.War));
	}
}

// The guild challenge's bracket (UIGuildChallengeSchedule): the start time and the own group.
public class UIGuildChallengeScheduleUnitTests : ScreenFixture
{
	[Fact]
	public void GuildChallengeSchedule_WithNoStartTimeSet_SaysSo()
	{
		// Registering the UIMessage under its type name routes the screen's messages to this
		// component; the private queue is read by reflection to see what was queued.
		UIMessage message = new GameObject("UIMessage").AddComponent<UIMessage>();
		Screens()[typeof(UIMessage).ToString()] = message;
		Queue<string> messages = (Queue<string>)typeof(UIMessage).GetField("m_CenterMsgQueue_Other", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(message);
		Singleton<Data>.Inst.textDictionary[518169] = "not scheduled";
		Singleton<Data>.Inst.textDictionary[518157] = "no bracket yet";
		Singleton<GuildChallengeSingleton>.Inst.m_IsActivityActive_GCPro = true;

		// The server has no special period yet: every date byte is 0.
		new ProtocolController()[200, 108](P((byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (ushort)3));

		UIGuildChallengeSchedule ui = new GameObject("UIGuildChallengeSchedule").AddComponent<UIGuildChallengeSchedule>();
		// Only text 518169 is queued, not 518157, and an all-zero date leaves GetStartTime empty.
		Assert.False(ui.CanOpenUI());
		Assert.Equal(new[] { "not scheduled" }, messages.ToArray());
		Assert.Equal(string.Empty, Singleton<GuildChallengeSingleton>.Inst.GetStartTime());
	}

	/// <summary>
	/// Builds the frame template the screen clones, with its name label and sprite as children.
	/// </summary>
	private static MGuildChallengeScheduleFrame FrameTemplate(Transform iParent)
	{
		MGuildChallengeScheduleFrame frame = Make<MGuildChallengeScheduleFrame>("Frame", iParent);
		frame.m_Label_GuildName = Make<UILabel>("Name", frame.transform);
		frame.m_Sprite_Frame = Make<UISprite>("Sprite", frame.transform);
		return frame;
	}

	[Fact]
	public void GuildChallengeBracket_AdvancesTheWinnersOfTheOwnGroup()
	{
		GuildChallengeSingleton challenge = Singleton<GuildChallengeSingleton>.Inst;
		challenge.m_IsActivityActive_GCPro = true;
		// Every filler guild has lost and carries GS_ID 9, so only the entries the test overwrites
		// can advance.
		challenge.m_Top64Data = new GuildChallengeScheduleData[64];
		for (int i = 0; i < 64; i++)
			challenge.m_Top64Data[i] = new GuildChallengeScheduleData { GuildName = "G" + i, GS_ID = 9, IsAlreadyLose = true };
		// The own guild is third in group 2; it won twice, its first opponent once.
		Singleton<Role>.Inst.loginServerId = 1;
		Singleton<Society>.Inst.m_PlayerGuildData.GuildName = "Mine";
		// Mine's GS_ID 1 matches loginServerId 1. Index 10 is the third place of the second block
		// of eight (8–15), which the screen reports as group index 2.
		challenge.m_Top64Data[10] = new GuildChallengeScheduleData { GuildName = "Mine", GS_ID = 1, Wins = 2 };
		challenge.m_Top64Data[8] = new GuildChallengeScheduleData { GuildName = "A", Wins = 1 };

		UIGuildChallengeSchedule ui = Make<UIGuildChallengeSchedule>("UIGuildChallengeSchedule");
		Transform board = new GameObject("Board").transform;
		// The template sits under Board, the parent its clones share.
		ui.m_ScheduleFrameBase = FrameTemplate(board).gameObject;
		ui.m_Label_Title = Make<UILabel>("Title");
		for (int i = 0; i < 2; i++)
		{
			ui.m_PageButton[i] = Make<UIButton>("Page" + i);
			ui.m_Label_PageButton[i] = Make<UILabel>("PageLabel" + i);
			ui.m_Sprite_IconObj[i] = Make<UISprite>("Icon" + i);
		}
		// The screen toggles twelve bracket lines, so each slot needs a transform.
		for (int i = 0; i < 12; i++)
			ui.m_Transform_LineObj[i] = new GameObject("Line" + i).transform;

		Assert.True(ui.CanOpenUI());
		Assert.Equal(1, ui.m_ScheduleState);
		Assert.Equal(2, ui.m_MyGroupIndex);
		ui.SetVisible(true, false);

		List<MGuildChallengeScheduleFrame> frames = ui.m_ScheduleFrameList;
		// As the assertions trace it, frames 0–7 hold the group's places (entries 8–15), 8–11 the
		// first-round winners, 12–13 the next round and 14 the last. A's single win puts it in 8,
		// Mine's two wins put it in 9 and 12, and 10 and 14 stay empty.
		Assert.Equal("A", frames[0].m_Label_GuildName.text);
		Assert.Equal("A", frames[8].m_Label_GuildName.text);
		Assert.Equal("Mine", frames[9].m_Label_GuildName.text);
		Assert.Equal("Mine", frames[12].m_Label_GuildName.text);
		Assert.Equal(string.Empty, frames[10].m_Label_GuildName.text);
		Assert.Equal(string.Empty, frames[14].m_Label_GuildName.text);
		Assert.True(ui.m_Transform_LineObj[0].gameObject.activeSelf);
		Assert.True(ui.m_Transform_LineObj[2].gameObject.activeSelf);
		Assert.True(ui.m_Transform_LineObj[9].gameObject.activeSelf);
		Assert.False(ui.m_Transform_LineObj[1].gameObject.activeSelf);
		Assert.False(ui.m_Sprite_IconObj[0].gameObject.activeSelf);
	}
}
