/*
 * Opens the memoir two ways. The first runs the full game: it enters the lobby with a level-7 role
 * and one flag set, opens UIRecord as the lobby would, then clicks chapter scrolls. The second
 * builds UIRecord in code with a chapter list and checks the refusal message and the command sent.
 * A locked chapter shows text 2322 and sends nothing; an unlocked one sends its chapter id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The memoir (UIRecord), opened the way the lobby scene's NPC opens it (UIMain.OnClickOpenUI), the
// scene having none here: RecallData's chapters, the RecordEditorData file's text, 32/2.
public class UIRecordTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheChapters_ALockedOneRefused_AnUnlockedOneOpensWithItsText()
	{
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			role.Data.level = 7;
			role.Flags[1] = 1;
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIRecord);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRecord>(), 100));
		Assert.Equal("The Young Swordsman", m_Game.Label("UIRecord/Outside/Scrolls/0/Name"));
		Assert.Equal("The Long Road", m_Game.Label("UIRecord/Outside/Scrolls/1/Name"));

		// Scroll 1 is locked for this role, so clicking it shows the text 2322 message.
		m_Game.Click("UIRecord/Outside/Scrolls/1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(2322), 60));

		m_Game.Click("UIRecord/Outside/Scrolls/0");
		// Scroll 0 opens the inside view with the chapter's title, dialogs and background text.
		Assert.True(m_Game.RunUntil(() => UIs.GetUI<UIRecord>().m_NowState == UIRecord.RecordState.InsideUI, 150));
		Assert.Equal("The Young Swordsman", m_Game.Label("UIRecord/ChapterTitle"));
		Assert.Equal("The village", m_Game.Label("UIRecord/Inside/Dialogs/0/Name"));
		Assert.Equal("A", m_Game.Label("UIRecord/Inside/Background/Texture/0"));
		Assert.Equal("b", m_Game.Label("UIRecord/Inside/Background/Texture/2"));
	}
}

// The memoir built in code: locked and unlocked chapters.
public class UIRecordUnitTests : MessageFixture
{
	[Fact]
	public void Record_OpensAnUnlockedChapter_AndRefusesALockedOne()
	{
		Queue<string> messages = CenterMessages();
		Text(2322, "locked");
		// Only flag 40 is set, so the second chapter (flag 40) is open and the first (flag 39) is
		// locked.
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray.SetFlag(40, true);
		UIRecord ui = new GameObject("UIRecord").AddComponent<UIRecord>();
		Set(ui, "m_RecordData_List", new List<RecallData>
		{
			new RecallData { ChapterID = 101, ChapterUnlockFlag = 39 },
			new RecallData { ChapterID = 102, ChapterUnlockFlag = 40 },
		});

		// The clicked object's name, 0 or 1, picks the chapter from the list.
		ui.OnClick_Scroll(new GameObject("0"));
		Assert.Equal(new[] { "locked" }, messages.ToArray());
		// Nothing was sent: either no socket exists yet or no command was recorded.
		Assert.False(MonoSingleton<ClientSocket>.IsExist && LastSent() != null);

		ui.OnClick_Scroll(new GameObject("1"));
		Command sent = LastSent();
		Assert.Equal(new byte[] { 32, 2 }, new[] { sent.mainKind, sent.subKind });
		// The packet carries the chapter id, 102, not the list position.
		Assert.Equal((ushort)102, sent.packet.Get<ushort>());
	}
}
