using System;
using Xunit;

// The story dialog (UIDialog with DialogData), opened the way UIPuzzle.CheckDialog opens a stage's
// dialogue: each line's speaker and text, a click finishing the typing and then going on, the
// callback at the end.
public class UIDialogTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void AStagesDialogue_ShowsEachSpeakerAndLine_AndEndsInItsCallback()
	{
		m_Game.EnterLobby("listener", "secret1");
		bool ended = false;
		UIs.OpenUI<UIDialog>((ushort)101, 0u, new UIDialog.UIDialogCallback(() => ended = true), false);
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIDialog/Title/Label") == Text.Get(2400001), 300));
		// The first click shows the whole line, the second goes on.
		m_Game.Click("UIDialog/Mask");
		Assert.Equal(Text.Get(2400011), m_Game.Label("UIDialog/Content"));
		m_Game.Click("UIDialog/Mask");
		Assert.Equal("listener", m_Game.Label("UIDialog/Title/Label"));
		m_Game.Run(90);
		Assert.Equal(Text.Get(2400012), m_Game.Label("UIDialog/Content"));
		m_Game.Click("UIDialog/Mask");
		m_Game.Click("UIDialog/Btn_Skip");
		Assert.True(ended);
		Assert.False(UIs.Visible<UIDialog>());
	}
}
