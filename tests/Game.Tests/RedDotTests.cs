using System;
using System.Collections.Generic;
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

// RedDotController's observers and ActivityRedDot's activity counts, without the game.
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
		dots.AddObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.AddObserver(other, ERedDotInfo.Guild);

		dots.SendMessage(ERedDotInfo.MysteryScrollPoint);
		Assert.Equal(new[] { (int)ERedDotInfo.MysteryScrollPoint }, scroll.Kinds);
		Assert.Empty(other.Kinds);

		dots.RemoveObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.SendMessage(ERedDotInfo.MysteryScrollPoint);
		Assert.Single(scroll.Kinds);
	}

	[Fact]
	public void MaterialStageTimes_GoToTheMaterialStagesOfItsPage_NotToOtherActivities()
	{
		// Activities 1 to 20, all closed so that the dot count after the reply skips them; the
		// first two material stages share page 2 with the beer contest (activity 3).
		for (byte id = 1; id <= 20; id++)
		{
			ActivityData data = new ActivityData { Id = id, activityKind = EActivityTag.Normal, parameter = new ushort[4] };
			if (id == (byte)EActivityType.Matreial1 || id == (byte)EActivityType.Matreial2)
				data.activityKind = EActivityTag.MAterial;
			if (id == (byte)EActivityType.PinJiu || id >= (byte)EActivityType.Matreial1)
				data.parameter[0] = 2;
			Singleton<Data>.Inst.m_DactivityData[id] = data;
		}
		Singleton<Role>.Inst.activityTimes[(byte)EActivityType.PinJiu - 1] = 5;

		new ProtocolController().Protocol_020_059(P((byte)EActivityType.Matreial1, (byte)1));

		byte[] times = Singleton<Role>.Inst.activityTimes;
		Assert.Equal(new byte[] { 5, 1, 1 }, new[] { times[(byte)EActivityType.PinJiu - 1], times[(byte)EActivityType.Matreial1 - 1], times[(byte)EActivityType.Matreial2 - 1] });
	}

	[Fact]
	public void ActivityDot_ShowsOnADayInsideItsDateRange_SpanningTwoMonthsOrInAnyYear()
	{
		// serverDateTime is 2024-05-08 11:00. The beer contest runs 2024-05-05 to 2024-06-03, the
		// arena (PVP) from 2024-05-01 to the end of June of any year; both all day, every weekday,
		// with a try left.
		Singleton<Role>.Inst.serverStartTime = new DateTime(2024, 5, 1, 0, 0, 0);
		for (byte id = 1; id <= (byte)EActivityType.PVP; id++)
			Singleton<Data>.Inst.m_DactivityData[id] = new ActivityData { Id = id, activityKind = EActivityTag.Normal, parameter = new ushort[4] };
		ActivityData beer = Singleton<Data>.Inst.m_DactivityData[(byte)EActivityType.PinJiu];
		ActivityData arena = Singleton<Data>.Inst.m_DactivityData[(byte)EActivityType.PVP];
		foreach (ActivityData data in new[] { beer, arena })
		{
			data.available = 1;
			data.timesLimit = 1;
			data.weekFlag.flag = 0x7F;
			data.startYear = 24;
			data.startMonth = 5;
		}
		beer.startDay = 5;
		beer.endYear = 24;
		beer.endMonth = 6;
		beer.endDay = 3;
		arena.startDay = 1;
		arena.endMonth = 6;

		Singleton<ActivityRedDot>.Inst.UpActivityRedDot();

		Assert.True(Singleton<ActivityRedDot>.Inst.m_IsActivity[(byte)EActivityType.PinJiu - 1]);
		Assert.True(Singleton<ActivityRedDot>.Inst.m_IsActivity[(byte)EActivityType.PVP - 1]);
		Assert.Equal(2, Singleton<ActivityRedDot>.Inst.m_RedDot);
	}

	[Fact]
	public void ArenaDot_ShowsNoTriesOnceMoreAreUsedThanTheVipLevelGives()
	{
		// The 3-a-side arena is open all day, every weekday; VIP 0 gives 2 tries and 3 are used.
		for (byte id = 1; id <= (byte)EActivityType.Arena3; id++)
			Singleton<Data>.Inst.m_DactivityData[id] = new ActivityData { Id = id, activityKind = EActivityTag.Arena, parameter = new ushort[4] };
		ActivityData arena = Singleton<Data>.Inst.m_DactivityData[(byte)EActivityType.Arena3];
		arena.available = 1;
		arena.weekFlag.flag = 0x7F;
		Singleton<Data>.Inst.vipData = new Dictionary<ushort, VipData> { { 0, new VipData { PVPExtraCount = 2 } } };
		Singleton<Role>.Inst.activityTimes[(byte)EActivityType.Arena3 - 1] = 3;

		Singleton<ActivityRedDot>.Inst.UpActivityRedDot();

		Assert.Equal(0, Singleton<Role>.Inst.ActivityRedPoint[(byte)EActivityType.Arena3 - 1]);
		Assert.Equal(0, Singleton<ActivityRedDot>.Inst.m_RedDot);
	}
}
