using System;
using Xunit;

// The red dots (RedDotController and its observer UIFunctionColumns): the mystery scroll's dot
// follows the points left to spend that block 45 brings.
public class RedDotTests : IDisposable
{
	const string Scroll = "UIFunctionColumns/Horizontal/Btn_4/5";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheMysteryScrollsDot_ShowsWhilePointsAreLeft_AndGoesWhenTheyAreSpent()
	{
		m_Game.EnterLobby("dotted", "secret1");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Scroll + "/Animation/Background/Sprite_ChatTip"), 300));

		m_Game.Click(Scroll);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMysteryScroll>(), 300));
		m_Game.Click("UIMysteryScroll/Talent/Choose/Skill1");
		m_Game.Click("UIMysteryScroll/Talent/Info/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => Role.Inst.m_MysteryScrollPoint[1] == 0, 300));
		m_Game.Run(5);
		Assert.False(m_Game.Visible(Scroll + "/Animation/Background/Sprite_ChatTip"));
	}
}
