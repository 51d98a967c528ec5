/*
 * Builds UIMission with two rows, gives the Mission singleton two daily entries and clicks the
 * second row's button. It checks that the last command sent carries that entry's server index, not
 * the row's position.
 */
using UnityEngine;
using Xunit;

// Daily missions (UIMission): a done task's claim.
public class UIMissionTests : ScreenFixture
{
	[Fact]
	public void Mission_ClaimingADoneTask_SendsItsServerIndex()
	{
		UIMission ui = new GameObject("UIMission").AddComponent<UIMission>();
		MMissionElement[] rows = new MMissionElement[2];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new GameObject("Row" + i).AddComponent<MMissionElement>();
			rows[i].Butto_LinkOrReward = new GameObject("Go");
		}
		Set(ui, "m_MissionObj", rows);
		Singleton<Mission>.Inst.SetDailyMissionData = new[]
		{
			new Mission.DailyMissionData { index = 3, Reward = Mission.EMissionResult.Undone },
			new Mission.DailyMissionData { index = 9, Reward = Mission.EMissionResult.Conform },
		};

		// Row 1 maps to the entry with index 9, marked Conform, so the claim sends 9.
		ui.OnClickLinkOrReward(rows[1].Butto_LinkOrReward);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 11, 51 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)9, sent.packet.Get<byte>());
	}
}
