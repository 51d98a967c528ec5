/*
 * Checks that clicking Go on a finished rookie mission sends the RookieMission GetReward command
 * with the mission's lesson id as its only payload.
 */
using UnityEngine;
using Xunit;

// The rookie mission screen (UIRookieMission): a done mission's reward.
public class UIRookieMissionTests : ScreenFixture
{
	[Fact]
	public void RookieMission_ADoneMission_AsksForItsRewardByLesson()
	{
		UIRookieMission ui = new GameObject("UIRookieMission").AddComponent<UIRookieMission>();
		// The lesson id 17 and the flag 900 differ, so the ushort read back shows which of the two
		// is sent.
		Set(ui, "m_Data", new RookieMissionDataType { LessonID = 17, MissionFlag = 900 });
		Set(ui, "m_IsMissionComplete", true);

		ui.OnClick_GO(null);

		Command sent = LastSent();
		Assert.Equal(new byte[] { (byte)ERGameSystem.RookieMission, (byte)ERGRookieMission.GetReward }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((ushort)17, sent.packet.Get<ushort>());
	}
}
