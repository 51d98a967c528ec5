using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Screen parts: the stage award exp bar, refinement, skill upgrades, the top-bar recovery hint,
/// expedition checkpoints, promotion rewards, the captain swap, guild notices, the bloody octagon
/// timers, hidden renderers and the path curve.
/// </summary>
public class Screens1Tests : IDisposable
{
	public Screens1Tests()
	{
		Reset();
	}

	public void Dispose()
	{
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<Mall>.DestroyInst();
		Singleton<MExpedition_Manager>.DestroyInst();
		Singleton<MSpreadData>.DestroyInst();
		Singleton<RecoverHintTime>.DestroyInst();
		Singleton<BloodyOctagonSetting>.DestroyInst();
		// A screen opened with nothing loaded stays listed as loading; later opens of it would be dropped.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	private static T Add<T>(string iName = "Obj") where T : Component
	{
		return new GameObject(iName).AddComponent<T>();
	}

	private static void Set(object iTarget, string iField, object iValue)
	{
		iTarget.GetType().GetField(iField, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(iTarget, iValue);
	}

	private static FieldInfo TmpPacket
	{
		get { return typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance); }
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	private static Command LastSent()
	{
		return (Command)TmpPacket.GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	private static void ClearSent()
	{
		TmpPacket.SetValue(MonoSingleton<ClientSocket>.Inst, null);
	}

	private static UIRoleMoreInfo RoleMoreInfo(int iRoleId)
	{
		UIRoleMoreInfo info = Add<UIRoleMoreInfo>("UI_RoleMoreInfo");
		info.m_RoleID = iRoleId;
		return info;
	}

	// ---------------------------------------------------------------- stage award

	[Fact]
	public void StageAward_ExpBar_TakesEachNewLevelsRequirement()
	{
		// Exp needed to reach each level: 2 at 100, 3 at 200 more, 4 at 1000 more.
		Singleton<Data>.Inst.lvData = new Dictionary<ushort, LVData>();
		uint[] need = { 0, 100, 200, 1000, 2000 };
		for (ushort lv = 1; lv <= need.Length; lv++)
			Singleton<Data>.Inst.lvData[lv] = new LVData { m_Level = lv, m_RequireExp = need[lv - 1] };
		Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();
		Singleton<Role>.Inst.m_PlayerInfo.SetData(0, 1, 0, 0);

		MStageAwardData award = Add<MStageAwardData>("Award");
		UILabel level = Add<UILabel>("Lv");
		UISlider slider = Add<UISlider>("Slider");
		Set(award, "m_Label_Lv", level);
		Set(award, "m_Label_ExpPercent", Add<UILabel>("Percent"));
		Set(award, "m_Slider", slider);

		award.InitData(0, 350);
		award.Show(true);
		EngineLoop.Run(40, 0.1f);

		// 350 = 100 (to 2) + 200 (to 3) + 50 of the 1000 towards 4.
		Assert.Equal("3", level.text);
		Assert.Equal(0.05f, slider.value, 3);
	}

	// ---------------------------------------------------------------- refinement

	[Fact]
	public void Alchemy_RefineSendsTheRequest_ButNotOnceNoRefinementIsLeft()
	{
		Singleton<Data>.Inst.textDictionary = new Dictionary<uint, string> { { 456, "Full" }, { 20442, "Left" } };
		MAlchemyInfo alchemy = Add<MAlchemyInfo>("Alchemy");
		alchemy.m_UIRoleMoreInfo = RoleMoreInfo(7);
		alchemy.m_AlchemyName = Add<UILabel>("Name");
		alchemy.m_AlchemyNumber = Add<UILabel>("Number");
		Transform price = new GameObject("Price").transform;
		UILabel priceLabel = Add<UILabel>("Label_2");
		priceLabel.transform.parent = price;
		priceLabel.text = "0";
		alchemy.m_LabelAy = new Transform[] { price, price, price };

		alchemy.m_AlchemyName.text = "[fbef66]" + Text.Get(20442);
		alchemy.m_AlchemyNumber.text = "3";
		alchemy.OnSilver();

		Command sent = LastSent();
		Assert.Equal((byte)8, sent.mainKind);
		Assert.Equal((byte)21, sent.subKind);
		Assert.Equal(new object[] { (byte)1, (byte)1, (ushort)7, (byte)1 },
			new object[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		// What UpdateRoleData shows once every refinement is used.
		ClearSent();
		alchemy.m_AlchemyName.text = "[ff5555]" + Text.Get(456);
		alchemy.m_AlchemyNumber.text = string.Empty;
		alchemy.OnSilver();

		Assert.Null(LastSent());
	}

	// ---------------------------------------------------------------- skills

	/// <summary>
	/// Hero 5 owned at level 10 whose seven skills are all skill 1; an upgrade costs 500 money and no item.
	/// </summary>
	private static MSkillInfo SkillScreen(ushort[] iSkillLv, uint iMoney)
	{
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>
		{
			{ 5, new HeroData { ID = 5, SpecialSkillID = 1, SkillIDs = new ushort[] { 1, 1, 1, 1, 1, 1 } } }
		};
		Singleton<Data>.Inst.m_SkillData = new Dictionary<ushort, SkillData>
		{
			{ 1, new SkillData { Id = 1, UpgradeCond = new SkillUpgradeCondition { CostMoneyFormula = 100 } } }
		};
		Singleton<Data>.Inst.formulaData = new Dictionary<ushort, FormulaData>
		{
			{ 100, new FormulaData { Id = 100, formulaNo = 1, A = 500 } }
		};
		Singleton<Warrior>.Inst.SetWarriorIndex(5, 1);
		Singleton<Warrior>.Inst.warriors[1] = new WarriorSaveData { npcId = 5, level = 10, skillLv = iSkillLv };
		Singleton<Role>.Inst.roleData.money = iMoney;

		MSkillInfo skills = Add<MSkillInfo>("Skills");
		skills.m_UIRoleMoreInfo = RoleMoreInfo(5);
		return skills;
	}

	[Fact]
	public void Skill_UpgradeSendsTheServerSkillNumber()
	{
		MSkillInfo skills = SkillScreen(new ushort[] { 1, 1, 3, 1, 1, 1, 1 }, 1000);
		skills.m_SkillID = 1;
		skills.m_SkillIndex = 2;

		skills.OnClock_SkillLVUP();

		Command sent = LastSent();
		Assert.Equal((byte)5, sent.subKind);
		Assert.Equal((ushort)5, sent.packet.Get<ushort>());
		Assert.Equal((byte)3, sent.packet.Get<byte>());
	}

	[Fact]
	public void Skill_UpgradeAll_IsRefusedWhenNoSkillIsOpenAndTheDerivedOneLacksMoney()
	{
		// Skills 0..5 not learned yet; the derived skill (6) is at level 3 but 500 money is missing.
		MSkillInfo skills = SkillScreen(new ushort[] { 0, 0, 0, 0, 0, 0, 3 }, 0);

		skills.OnClock_OnceUpgrade();

		Assert.Null(LastSent());
	}

	// ---------------------------------------------------------------- top bar hint

	[Fact]
	public void RecoverHint_TotalTimesCountTheRunningPointAndTheMissingOnes()
	{
		Role role = Singleton<Role>.Inst;
		role.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0);
		role.roleData.physicalLimit = 100;
		role.roleData.physical = 95;
		role.physicalRestoreTime = role.serverDateTime.AddSeconds(120);
		role.roleData.energyLimit = 50;
		role.roleData.energy = 48;
		role.energyRestoreTime = role.serverDateTime.AddSeconds(30);

		Assert.Equal(4 * 300 + 120, Singleton<RecoverHintTime>.Inst.PhysicalAllTime);
		Assert.Equal(1 * 600 + 30, Singleton<RecoverHintTime>.Inst.EnergyAllTime);
	}

	[Fact]
	public void InterfaceHint_FullEnergyShowsTheEnergyBuyCount()
	{
		Singleton<Data>.Inst.textDictionary = new Dictionary<uint, string> { { 2182, "Stamina buys " }, { 2187, "Energy buys " } };
		Singleton<Data>.Inst.vipData = new Dictionary<ushort, VipData>();
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0);
		Singleton<Mall>.Inst.uiConsumer[EUISell.BuyEnergy] = new Mall.UIConsumerData();
		Singleton<Role>.Inst.roleData.energyLimit = 50;
		Singleton<Role>.Inst.roleData.energy = 50;
		MInterfaceHint hint = Add<MInterfaceHint>("Hint");
		hint.m_TimeHintObj = new GameObject("TimeHint");
		hint.m_HintBox = new GameObject("Box");
		hint.m_TypeEx = Add<UILabel>("Type");
		hint.m_RecoverTime = Add<UILabel>("Recover");
		hint.m_AllRecoverTime = Add<UILabel>("All");
		hint.m_BuyTime = Add<UILabel>("Buy");

		hint.ShowTimeHint(EUISell.BuyEnergy);

		Assert.Equal("Energy buys 0/0", hint.m_AllRecoverTime.text);
	}

	// ---------------------------------------------------------------- expedition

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
		flags.SetFlag(742, iPreviousRewarded);
		Singleton<MExpedition_Manager>.Inst.m_Schedule.Index = (byte)iSchedule;
		MExpedition_Checpoint point = Checkpoint(2, 743);

		point.Updates();
		UIEventListener.Get(point.BtnObj).onClick(point.BtnObj);

		Assert.Equal(iStatus, point.Status);
		Assert.Equal(iStatus == MExpedition_Checpoint.EStatus.fight || iStatus == MExpedition_Checpoint.EStatus.Takereward, point.BtnObj.GetComponent<BoxCollider>().enabled);
		if (iRequest == 0)
		{
			Assert.Null(LastSent());
			return;
		}
		Assert.Equal((byte)iRequest, LastSent().subKind);
		Assert.Equal(3, LastSent().packet.Get<int>()); // the server counts stages from 1
	}

	// ---------------------------------------------------------------- promotion

	private static Spread Promotion(byte iKind, params ushort[] iFlags)
	{
		return new Spread { Kind = iKind, Str = "Go".ToCharArray(), parameter = iFlags, Reward = new RewardData[6], Ubi = new byte[35] };
	}

	[Fact]
	public void Spread_RewardOnceItsFlagsAreSet_AndNotAfterItIsClaimed()
	{
		byte[] flags = Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray;
		Singleton<Role>.Inst.SpreadData[1] = Promotion((byte)MSpreadData.Kind.Flags, 100, 0);
		Singleton<Role>.Inst.SpreadData[2] = Promotion((byte)MSpreadData.Kind.Flags, 0, 0); // no condition: never claimable
		MSpreadData spread = Singleton<MSpreadData>.Inst;

		spread.SetData();
		Assert.False(spread.Getred);

		flags.SetFlag(100, true);
		spread.UpInfoData();
		Assert.True(spread.Getred);
		Assert.True(spread.RewardGet);

		flags.SetFlag(2417, true); // claim flag of entry 1
		spread.UpInfoData();
		Assert.False(spread.Getred);
		Assert.False(spread.RewardGet);
	}

	// ---------------------------------------------------------------- role info

	[Fact]
	public void MoreInfo_SetCaptainSwapsTheHeroWithTheLeader()
	{
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo = new HeroNormalTeamData[4];
		Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy = new uint[] { 7, 3, 9 };
		MMoreInfo info = Add<MMoreInfo>("MoreInfo");
		info.m_UIRoleMoreInfo = RoleMoreInfo(7);

		info.SendSetCaptain();
		Assert.Null(LastSent()); // already the leader

		info.m_UIRoleMoreInfo.m_RoleID = 9;
		info.SendSetCaptain();

		Command sent = LastSent();
		Assert.Equal((byte)10, sent.subKind);
		Assert.Equal((byte)1, sent.packet.Get<byte>());
		Assert.Equal(new uint[] { 9, 3, 7 }, new uint[] { sent.packet.Get<uint>(), sent.packet.Get<uint>(), sent.packet.Get<uint>() });
	}

	// ---------------------------------------------------------------- guild

	[Fact]
	public void GuildInfo_NoticeOverTheLimitIsRefused_BoardMessageIsSentAndCleared()
	{
		MGuildInfoUI guild = Add<MGuildInfoUI>("GuildInfo");
		guild.m_InputAnnce = Add<UIInput>("Annce");
		guild.m_InputContent = Add<UIInput>("Content");

		guild.m_InputAnnce.value = new string('a', 41);
		guild.OnClick_GoEditAnnc();
		Assert.Null(LastSent());

		guild.m_InputContent.value = "hello";
		guild.OnClick_SendMessage();

		Command sent = LastSent();
		Assert.Equal((byte)Command.Guild, sent.mainKind);
		Assert.Equal((byte)Guild.SendMessageBoard, sent.subKind);
		Assert.Equal("hello", sent.packet.Get<string>());
		Assert.Equal(string.Empty, guild.m_InputContent.value);
	}

	// ---------------------------------------------------------------- bloody octagon

	[Fact]
	public void BloodyOctagon_FightCooldownAndBossHealth()
	{
		BloodyOctagonSetting setting = Singleton<BloodyOctagonSetting>.Inst;
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 21, 0, 0);
		setting.m_NextFightTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(90.6);
		setting.m_BossLeftHealth = new uint[] { 0, 250, 1000 };

		Assert.Equal(91, setting.Query_NextFightCDSec());
		Assert.Equal(1250u, setting.Query_BossTotalLeftHealth());

		Singleton<Role>.Inst.serverDateTime = setting.m_NextFightTime;
		Assert.Equal(0, setting.Query_NextFightCDSec());
	}

	// ---------------------------------------------------------------- scene helpers

	[Fact]
	public void AutoClose_HidesTheRenderersForASecond_ThenShowsThemAndGoes()
	{
		GameObject wall = new GameObject("Wall");
		Renderer renderer = wall.AddComponent<MeshRenderer>();
		AutoCloseGameObject close = wall.AddComponent<AutoCloseGameObject>();
		close.Init(new Renderer[] { renderer });

		close.BeTrigger();
		EngineLoop.Run(9, 0.1f);
		Assert.False(renderer.enabled);

		EngineLoop.Run(3, 0.1f);
		Assert.True(renderer.enabled);
		Assert.Null(wall.GetComponent<AutoCloseGameObject>());
	}

	[Fact]
	public void Bezier_PointMixesTheThreeNodes_AndClampsTheWeight()
	{
		Bezier curve = new Bezier { startNode = new Vector3(0, 0, 0), middleNode = new Vector3(4, 8, 0), endNode = new Vector3(8, 0, 4) };

		Assert.Equal(new Vector3(4, 4, 1), curve.PointOnBezier(0.5f));
		Assert.Equal(curve.endNode, curve.PointOnBezier(2f));
	}
}
