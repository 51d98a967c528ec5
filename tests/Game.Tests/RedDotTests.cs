using System;
using System.Collections.Generic;
using Xunit;

// The red dots (RedDotController and its observer UIFunctionColumns): the mystery scroll's dot
// follows the points left to spend that block 45 brings.
public class RedDotTests : IDisposable
{
	/// <summary>
	/// The mystery scroll's button in the function column; its dot is the Sprite_ChatTip under this
	/// path.
	/// </summary>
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
		// The dot has to be seen first. Otherwise the check at the end would pass even if the dot
		// never appeared.
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(Scroll + "/Animation/Background/Sprite_ChatTip"), 300));

		m_Game.Click(Scroll);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMysteryScroll>(), 300));
		m_Game.Click("UIMysteryScroll/Talent/Choose/Skill1");
		m_Game.Click("UIMysteryScroll/Talent/Info/Btn_Upgrade");
		Assert.True(m_Game.RunUntil(() => Role.Inst.m_MysteryScrollPoint[1] == 0, 300));
		// A few more steps give the observer time to hide the dot before it is checked.
		m_Game.Run(5);
		Assert.False(m_Game.Visible(Scroll + "/Animation/Background/Sprite_ChatTip"));
	}
}

// RedDotController's observers, without the game.
public class RedDotUnitTests : ScreenFixture
{
	private class Observer : IRedDotObserver
	{
		public List<int> Kinds = new List<int>();

		public void UpdateData(int iObserveKind)
		{
			Kinds.Add(iObserveKind);
		}
	}

	[Fact]
	public void RedDotController_TellsEachObserverOfItsKindOnce_UntilItIsRemoved()
	{
		Observer scroll = new Observer();
		Observer other = new Observer();
		RedDotController dots = Singleton<RedDotController>.Inst;
		dots.AddObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		// The same observer and kind are added twice, yet the asserts below expect a single
		// notification.
		dots.AddObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.AddObserver(other, ERedDotInfo.Guild);

		dots.SendMessage(ERedDotInfo.MysteryScrollPoint);
		Assert.Equal(new[] { (int)ERedDotInfo.MysteryScrollPoint }, scroll.Kinds);
		// An observer registered for another kind hears nothing.
		Assert.Empty(other.Kinds);

		dots.RemoveObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.SendMessage(ERedDotInfo.MysteryScrollPoint);
		// Still one entry: after removal the observer gets no more messages.
		Assert.Single(scroll.Kinds);
	}
}
