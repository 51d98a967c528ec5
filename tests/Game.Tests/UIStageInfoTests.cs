using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A stage's info (UIStageInfo): the master challenge.
public class UIStageInfoTests : ScreenFixture
{
	private static void Activity(byte iId, byte iWeekFlag)
	{
		ActivityData data = new ActivityData();
		data.Id = iId;
		data.available = 1;
		data.weekFlag.flag = iWeekFlag;
		data.parameter = new ushort[4];
		Singleton<Data>.Inst.m_DactivityData[iId] = data;
	}

	[Fact]
	public void StageInfo_MasterChallenge_ChecksTheMasterActivityAndSendsIt()
	{
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		Activity((byte)EActivityType.Master_1, 0xFF);   // open all day, every day
		// The closed Expedition row shares its id with EStageInfoType.Activity. A send therefore
		// shows that the open Master_1 row was the one checked.
		Activity((byte)EActivityType.Expedition, 0);    // closed: the id that equals EStageInfoType.Activity
		UIStageInfo ui = new GameObject("UIStageInfo").AddComponent<UIStageInfo>();
		Set(ui, "m_Type", EStageInfoType.Activity);
		Set(ui, "m_Activity_Type", EActivityType.Master_1);

		ui.OnClick_AS_Challenge();

		Command sent = LastSent();
		Assert.NotNull(sent);
		Assert.Equal(new byte[] { 34, 10 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)EActivityType.Master_1, sent.packet.Get<byte>());
	}
}
