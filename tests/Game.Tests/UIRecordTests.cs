using System;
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

		m_Game.Click("UIRecord/Outside/Scrolls/1");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(2322), 60));

		m_Game.Click("UIRecord/Outside/Scrolls/0");
		Assert.True(m_Game.RunUntil(() => UIs.GetUI<UIRecord>().m_NowState == UIRecord.RecordState.InsideUI, 150));
		Assert.Equal("The Young Swordsman", m_Game.Label("UIRecord/ChapterTitle"));
		Assert.Equal("The village", m_Game.Label("UIRecord/Inside/Dialogs/0/Name"));
		Assert.Equal("A", m_Game.Label("UIRecord/Inside/Background/Texture/0"));
		Assert.Equal("b", m_Game.Label("UIRecord/Inside/Background/Texture/2"));
	}
}
