/*
 * Checks expedition checkpoints built from bare components. An award flag and the run's schedule
 * index set a checkpoint's status, whether its button's collider is on, and which request a click
 * sends. Picking the easy difficulty sends a reset request that carries it.
 */
using UnityEngine;
using Xunit;

// The expedition (UIExpedition): its checkpoints and the difficulty chosen.
public class UIExpeditionTests : ScreenFixture
{
	/// <summary>
	/// Builds checkpoint iIndex with a clickable button and passes OnLoadComplete three sprite
	/// names and the checkpoint's award flag.
	/// </summary>
	private static MExpedition_Checpoint Checkpoint(byte iIndex, ushort iAwardFlag)
	{
		MExpedition_Checpoint point = Add<MExpedition_Checpoint>("Checkpoint" + iIndex);
		point.BtnObj = new GameObject("Btn");
		point.BtnObj.AddComponent<BoxCollider>();
		point.Treasure = Add<UISprite>("Treasure");
		point.Battlefield = Add<UISprite>("Battlefield");
		point.OnLoadComplete(iIndex, new string[] { "none", "fight", "done" }, iAwardFlag);
		return point;
	}

	[Theory]
	[InlineData(2, false, MExpedition_Checpoint.EStatus.None, 0)]        // the stage before is not rewarded yet
	[InlineData(2, true, MExpedition_Checpoint.EStatus.fight, 73)]
	[InlineData(1, true, MExpedition_Checpoint.EStatus.None, 0)]         // not reached
	[InlineData(3, false, MExpedition_Checpoint.EStatus.Takereward, 74)] // cleared, reward waiting
	public void Expedition_CheckpointStateAndTheRequestItsButtonSends(int iSchedule, bool iPreviousRewarded, MExpedition_Checpoint.EStatus iStatus, int iRequest)
	{
		byte[] flags = Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray;
		// Flag 742, one below this checkpoint's own 743, is the award flag of the stage before it.
		flags.SetFlag(742, iPreviousRewarded);
		Singleton<MExpedition_Manager>.Inst.m_Schedule.Index = (byte)iSchedule;
		// Checkpoint 2 is the current stage when the schedule is 2, ahead of the run when it is 1,
		// and behind it when it is 3.
		MExpedition_Checpoint point = Checkpoint(2, 743);

		point.Updates();
		UIEventListener.Get(point.BtnObj).onClick(point.BtnObj);

		Assert.Equal(iStatus, point.Status);
		// Only the two clickable states leave the collider enabled, so a None checkpoint takes no
		// taps.
		Assert.Equal(iStatus == MExpedition_Checpoint.EStatus.fight || iStatus == MExpedition_Checpoint.EStatus.Takereward, point.BtnObj.GetComponent<BoxCollider>().enabled);
		if (iRequest == 0)
		{
			Assert.Null(LastSent());
			return;
		}
		Assert.Equal((byte)iRequest, LastSent().subKind);
		Assert.Equal(3, LastSent().packet.Get<int>()); // the server counts stages from 1
	}

	[Fact]
	public void Expedition_ChoosingADifficultyAsksTheServerToResetTheRunWithIt()
	{
		UIExpedition ui = Make<UIExpedition>("UIExpedition");
		ui.m_Button_Easy = new GameObject("Easy");

		ui.RookieGuide_ClickEayModd();

		Command sent = LastSent();
		Assert.NotNull(sent);
		Assert.Equal((byte)EProtocol.EactivityRealmPath, sent.mainKind);
		Assert.Equal((byte)EActivityRealmPath.ResetStage, sent.subKind);
		Assert.Equal((int)MExpedition_Manager.EDifficultylndex.Easy, sent.packet.Get<int>());
	}
}
