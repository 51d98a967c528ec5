using System;
using Xunit;

// The story dialog (UIDialog with DialogData) as UIPuzzle.CheckDialog opens it on the return from a
// stage's first win: each line's speaker and text, a click finishing the typing and then going on,
// Skip ending it.
public class UIDialogTests : IDisposable
{
	const string Anchor = "UIPuzzle/Contents/ScrollView/Anchor/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void AStagesDialogue_OpensBackInTheLobby_ShowsEachSpeakerAndLine_AndIsSkipped()
	{
		m_Game.EnterLobby("listener", "secret1", StagePuzzleTests.Team(1, 1));
		// The stage area's rows name no dialogue: stage 1-1 gets the one of rows 101-103.
		Data.Inst.stageData[1011].m_DialogueID = 101;
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		UITeamTests.Click(m_Game, Anchor + "1");
		UITeamTests.Click(m_Game, "UIStageInfo/Normal/Btn_Challenge");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		m_Game.Click("UIBattle/AutoBattle/Btn_Auto");
		Assert.True(m_Game.RunUntil(() =>
		{
			foreach (string close in new[] { "UIBonusBox/Btn_Close", "UILevelUp/Btn_Close", "UIObtain/Btn_Close", "UIStageAward/Btn_Yes" })
				if (m_Game.Visible(close))
					m_Game.Click(close);
			return UIs.Visible<UIDialog>();
		}, 20000));

		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIDialog/Title/Label") == Text.Get(2400001), 300));
		// The first click shows the whole line, the second goes on.
		m_Game.Click("UIDialog/Mask");
		Assert.Equal(Text.Get(2400011), m_Game.Label("UIDialog/Content"));
		m_Game.Click("UIDialog/Mask");
		Assert.Equal("listener", m_Game.Label("UIDialog/Title/Label"));
		m_Game.Click("UIDialog/Btn_Skip");
		Assert.True(m_Game.RunUntil(() => !UIs.Visible<UIDialog>(), 60));
	}
}
