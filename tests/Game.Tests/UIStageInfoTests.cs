/*
 * Exercises UIStageInfo through reflection-set fields and the shared singletons. The first test
 * puts two activity rows in the data table and checks the command sent by the challenge click. The
 * other two build the siege page from its shipped prefab with SiegePage. They then feed it either
 * a sweep info packet or a team callback, and read the page's buttons or the deploy teams
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A stage's info (UIStageInfo): the master challenge; the siege activity's page (the shipped
// view): its quick sweep's end, and a team edited on it.
public class UIStageInfoTests : ScreenFixture
{
	/// <summary>
	/// Registers an available activity under iId and replaces any row already there. The week flag
	/// is the only schedule input, and the four-slot parameter array is left zero-filled.
	/// </summary>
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
		// A fresh table, so only the two rows added below exist when the challenge click looks an
		// activity up.
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		Activity((byte)EActivityType.Master_1, 0xFF);   // open all day, every day
		// This closed row shares its number with the page type. A send that carries Master_1
		// therefore tells the two possible lookup keys apart.
		Activity((byte)EActivityType.Expedition, 0);    // closed: the id that equals EStageInfoType.Activity
		UIStageInfo ui = new GameObject("UIStageInfo").AddComponent<UIStageInfo>();
		Set(ui, "m_Type", EStageInfoType.Activity);
		Set(ui, "m_Activity_Type", EActivityType.Master_1);

		ui.OnClick_AS_Challenge();

		Command sent = LastSent();
		Assert.NotNull(sent);
		// The main and sub kinds are compared as one pair. Then the first byte of the body must
		// read back as the activity id.
		Assert.Equal(new byte[] { 34, 10 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)EActivityType.Master_1, sent.packet.Get<byte>());
	}

	// The siege activity (stages 3001-3010) on the stage info page, from the shipped view.
	private static UIStageInfo SiegePage()
	{
		ActivityData data = new ActivityData();
		data.Id = (byte)EActivityType.AtkCity;
		// The first two parameters match the puzzle start and end ids that are set on the page
		// below.
		data.parameter = new ushort[] { 3001, 3010, 1, 0 };
		Singleton<Data>.Inst.m_DactivityData[data.Id] = data;
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		Singleton<Data>.Inst.vipData = new Dictionary<ushort, VipData>();
		// A single VIP row, with six zeroed extra-count slots.
		Singleton<Data>.Inst.vipData[9] = new VipData { eventExtraCount = new byte[6] };
		Singleton<Mall>.Inst.uiConsumer[EUISell.AC_ResetCount] = new Mall.UIConsumerData();
		// The prefab instance is registered in the screen table under its type name, so lookups of
		// UIStageInfo by name find this copy.
		UIStageInfo ui = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UI/UI_StageInfo"))).GetComponent<UIStageInfo>();
		Screens()[typeof(UIStageInfo).ToString()] = ui;
		Set(ui, "m_Type", EStageInfoType.Activity_AtkCity);
		Set(ui, "m_Activity_Type", EActivityType.AtkCity);
		ui.AS_PUZZLE_STARTID = 3001;
		ui.AS_PUZZLE_ENDID = 3010;
		// One free challenge and one free reset are left on the page.
		Set(ui, "m_FreeChallengeCount", (byte)1);
		Set(ui, "m_FreeResetCount", (byte)1);
		return ui;
	}

	[Fact]
	public void StageInfo_ASweepEndingOnTheLastStage_LeavesItToChallenge()
	{
		UIStageInfo ui = SiegePage();
		// Marks the first activity slot's run as a quick sweep, which is the state in which the
		// packet below arrives.
		Singleton<Role>.Inst.m_ASDataAy[0].m_IsQuick = true;

		// The sweep's last info: current stage 9 of 0-9 (3010, the last, not yet played).
		new ProtocolController().Protocol_020_060(P((byte)1, EActivityType.AtkCity, (byte)0, (byte)0, (byte)9, (byte)9, new byte[6]));
		// 150 steps of a thirtieth of a second give five simulated seconds for the page to react
		// to the packet.
		for (int i = 0; i < 150; i++)
			EngineLoop.Step(1f / 30f);

		// The start id plus the packet's stage index: 3001 + 9 = 3010.
		Assert.Equal(3010, Singleton<Role>.Inst.m_CurPuzzleID);
		Assert.True(ui.transform.Find("AS/Btn_Challenge").GetComponent<UIButton>().isEnabled);
		Assert.False(ui.transform.Find("AS/Label_Finish").gameObject.activeSelf);
	}

	[Fact]
	public void StageInfo_ATeamEditedOnAnActivityPage_IsThatActivitysTeamNotTheStageTeam()
	{
		UIStageInfo ui = SiegePage();
		// The frame screen is registered beside the page, so lookups of UIFrame by type name find
		// an instance.
		Screens()[typeof(UIFrame).ToString()] = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UI/UI_Frame"))).GetComponent<UIFrame>();
		// The elements are used without being constructed, so HeroNormalTeamData is a struct. Each
		// slot's array is assigned through the array element.
		HeroNormalTeamData[] teams = new HeroNormalTeamData[4];
		for (int i = 0; i < teams.Length; i++)
			teams[i].HeroIDAy = new uint[3];
		teams[0].HeroIDAy = new uint[] { 1, 2, 3 };
		teams[1].HeroIDAy = new uint[] { 4, 5, 6 };
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo = teams;
		// m_CurTeamAy is given the very array held by teams[1], so the callback's write can be
		// read back through teams.
		Set(ui, "m_CurTeamAy", teams[1].HeroIDAy);   // the siege's team, as the page opens with it

		ui.TeamHeroCallback(new uint[] { 6, 5, 4 });

		// Team 0, the stage team, must keep its ids, while only the siege team takes the reordered
		// ones.
		Assert.Equal(new uint[] { 1, 2, 3 }, teams[0].HeroIDAy);
		Assert.Equal(new uint[] { 6, 5, 4 }, teams[1].HeroIDAy);
	}
}
