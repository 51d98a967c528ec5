using System.Collections.Generic;
using Xunit;

// Achievements (UIFeats): the red dot's count.
public class UIFeatsTests : ScreenFixture
{
	[Fact]
	public void Achievements_RedDotCountsTheCompletedOnesNotYetClaimed()
	{
		Singleton<Data>.Inst.achievementData2 = new Dictionary<ushort, AchievementData2>
		{
			{ 1, new AchievementData2 { Id = 1, CompleteMark = 101, AwardMark = 201 } },
			{ 2, new AchievementData2 { Id = 2, CompleteMark = 102, AwardMark = 202 } },
			{ 3, new AchievementData2 { Id = 3, CompleteMark = 103, AwardMark = 203 } },
		};
		Role role = Singleton<Role>.Inst;
		role.SetRDBFlag(101, true);
		role.SetRDBFlag(102, true);
		role.SetRDBFlag(202, true);

		Assert.Equal((ushort)1, UIFeats.m_RedPoint);
		role.SetRDBFlag(103, true);
		Assert.Equal((ushort)2, UIFeats.m_RedPoint);
	}

	// The server sends the achievement data once the login is checked, before the screen is loaded.
	[Fact]
	public void AchievementData_BeforeTheScreenIsLoaded_IsLeftForItsOwnRequest()
	{
		new ProtocolController().Protocol_017_004(P((byte)1));

		Assert.Null(UIs.GetUI<UIFeats>());
	}
}
