using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens (third list): character creation, the function bar, deposit and VIP gifts, gems, the
/// expedition, guild activities, the guild challenge bracket, achievements and the small dialogs.
/// </summary>
public class Screens3Tests : IDisposable
{
	public Screens3Tests()
	{
		Reset();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 10, 0, 0); // a Wednesday
	}

	public void Dispose()
	{
		UIs.FreeUI<UIMain>();
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Society>.DestroyInst();
		Singleton<Setting>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<Item>.DestroyInst();
		Singleton<EquipGem>.DestroyInst();
		Singleton<MExpedition_Manager>.DestroyInst();
		Singleton<GuildChallengeSingleton>.DestroyInst();
		Singleton<Chat>.DestroyInst();
		Singleton<RedDotMessage>.DestroyInst();
		Singleton<ActivityRedDot>.DestroyInst();
		Singleton<UILink>.DestroyInst();
		Text.illegalNames = null;
		typeof(UIFeats).GetField("AchievDataAyinfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// A screen opened with nothing loaded stays listed as loading; later opens of it would be dropped.
		Loading().Clear();
	}

	private static List<string> Loading()
	{
		return (List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	private static void Register(UIController iUI)
	{
		Dictionary<string, UIController> screens = (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		screens[iUI.GetType().ToString()] = iUI;
	}

	private static void Set(object iObj, string iField, object iValue)
	{
		iObj.GetType().GetField(iField, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(iObj, iValue);
	}

	private static T Make<T>(string iName, Transform iParent = null) where T : Component
	{
		GameObject obj = new GameObject(iName);
		if (iParent != null)
			obj.transform.parent = iParent;
		return obj.AddComponent<T>();
	}

	private static Packet P(params object[] iValues)
	{
		Packet packet = new Packet();
		foreach (object value in iValues)
			packet.Add(value);
		return packet;
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	private static Command LastSent()
	{
		FieldInfo field = typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Command)field.GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	private static void ClearSent()
	{
		typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MonoSingleton<ClientSocket>.Inst, null);
	}

	// ---------------------------------------------------------------- character creation

	[Theory]
	[InlineData("", false)]
	[InlineData("Bad1", false)]			// banned
	[InlineData("ab c", false)]			// space
	[InlineData("abc", false)]			// under 4
	[InlineData("一二三四五六七", false)]	// 14 half-width units
	[InlineData("Hero_1", true)]
	public void CreateRole_ChecksTheNameBeforeAskingTheServer(string iName, bool iSent)
	{
		Text.illegalNames = new List<string> { "Bad" };
		UICreateRole ui = Make<UICreateRole>("UICreateRole");
		ui.input_Name = Make<UIInput>("Name");
		ui.input_Name.value = iName;
		ui.m_GenderStatus = EGender.Girl;

		ui.Create_OnClick();

		Command sent = LastSent();
		Assert.Equal(iSent, sent != null);
		if (!iSent)
			return;
		Assert.Equal((byte)EReq.Login_NamePass, sent.subKind);
		Assert.Equal(iName, sent.packet.Get<string>());

		// Once the server passes the name, the role goes out as gender, tutorial, weapon, name.
		ui.SendCreatRole();
		sent = LastSent();
		Assert.Equal((byte)EReq.Login_AddRole, sent.subKind);
		Assert.Equal(new object[] { (byte)EGender.Girl, (byte)0, (byte)EWeapon.Sword, iName },
			new object[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<string>() });
	}

	// ---------------------------------------------------------------- download choice

	[Fact]
	public void DownloadBox_ConfirmsTheChosenSizeByItselfAfterItsCountdown()
	{
		UIDLBox box = Make<UIDLBox>("UIDLBox");
		Set(box, "m_Label_Time", Make<UILabel>("Time"));
		UILabel[] labels = new UILabel[3];
		UISprite[] checks = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			labels[i] = Make<UILabel>("Label" + i);
			checks[i] = Make<UISprite>("Check" + i);
		}
		Set(box, "m_LabelCheckAy", labels);
		Set(box, "m_SpriteCheckAy", checks);
		Setting.Inst.SelectDLType = EBundleDLType.Sample;

		box.SetVisible(true, false);
		box.OnClickToggle(new GameObject("Toggle_DL_2"));
		Assert.True(checks[2].gameObject.activeSelf);
		Assert.False(checks[0].gameObject.activeSelf);

		EngineLoop.Run(290, 0.1f);
		Assert.Equal(EBundleDLType.Sample, Setting.Inst.SelectDLType);
		EngineLoop.Run(30, 0.1f);
		Assert.Equal(EBundleDLType.Full, Setting.Inst.SelectDLType);
		Assert.Equal(ELanguage.Minnan, Setting.Inst.SoundLanguage);
	}

	// ---------------------------------------------------------------- the function bar

	[Theory]
	[InlineData("4", "UIBag")]
	[InlineData("5", "UIMysteryScroll")]
	[InlineData("7", "UILeaderboard")]
	[InlineData("12", "UIDeposit")]
	[InlineData("24", "UILoginAward")]
	public void FunctionBar_EachButtonOpensItsScreen(string iButton, string iScreen)
	{
		Register(Make<UIMain>("UIMain"));
		UIFunctionColumns bar = Make<UIFunctionColumns>("UIFunctionColumns");
		UIButton button = Make<UIButton>(iButton);

		bar.OnClickBtn(button.gameObject);

		Assert.Contains(iScreen, Loading());
	}

	[Fact]
	public void FunctionBar_LeavesOutFunctionsAboveThePlayersLevel_AndClosesTheGap()
	{
		UIFunctionColumns bar = Make<UIFunctionColumns>("UIFunctionColumns");
		byte[] lobby = { 1, 4, 7 };

		Singleton<Role>.Inst.roleData.level = 5;
		Assert.Equal(new byte[] { 4, 0, 0 }, bar.BtnLV(lobby));
		Singleton<Role>.Inst.roleData.level = 9;
		Assert.Equal(new byte[] { 1, 4, 0 }, bar.BtnLV(lobby));
		Singleton<Role>.Inst.roleData.level = 13;
		Assert.Equal(new byte[] { 1, 4, 7 }, bar.BtnLV(lobby));
	}

	// ---------------------------------------------------------------- deposit and VIP gifts

	[Fact]
	public void Deposit_VipGiftsAreClaimedFreeOrBoughtAtTheTablePrice_OnlyForReachedTiers()
	{
		UIDeposit ui = Make<UIDeposit>("UIDeposit");
		Singleton<Data>.Inst.vipData = new Dictionary<ushort, VipData> { { 3, new VipData { buyGiftPrice = 120 } } };
		Singleton<Bag>.Inst.bagLimit = 10;
		Singleton<Role>.Inst.roleData.vip = 2;
		Singleton<Role>.Inst.roleData.DepositCash = 500;
		Set(ui, "m_NowShowVIPLevel", (byte)3);

		ui.OnVIPAcceptBtnClicked(null);
		ui.OnVIPBuyBtnClicked(null);
		Assert.Null(LastSent());

		Singleton<Role>.Inst.roleData.vip = 3;
		ui.OnVIPAcceptBtnClicked(null);
		Command sent = LastSent();
		Assert.Equal(new object[] { CmdID.Gift, SubCmdIDC.CsBuyVipGift, (byte)3, (byte)2, 0u },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<uint>() });

		ui.OnVIPBuyBtnClicked(null);
		ui.BuyVIPBag(UICheckBox.ECheckResult.True, null, false);
		sent = LastSent();
		Assert.Equal(new object[] { (byte)3, (byte)1, 120u }, new object[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<uint>() });
	}

	// ---------------------------------------------------------------- gems

	[Fact]
	public void EquipGem_RequestsCarryOneBasedSlots_AndAnUpgradeNeedsItsMoney()
	{
		UIEquipGem ui = Make<UIEquipGem>("UIEquipGem");
		ui.m_RoleId = 17;
		ui.m_CurEquipIndex = 2;
		ui.m_CurSlotIndex = 0;
		ui.m_CurTargetGemListId = 34001;

		ui.Send_006_022_EquipGem();
		Command sent = LastSent();
		Assert.Equal(new object[] { (byte)6, (byte)22, (ushort)17, (byte)3, (ushort)34001, (byte)1 },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>(), sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		ClearSent();
		Singleton<EquipGem>.Inst.m_CurRoleId = 17;
		Singleton<EquipGem>.Inst.m_CurEquipIndex = 2;
		Singleton<EquipGem>.Inst.m_CurClickSlotIndex = 1;
		ui.m_CurMergeNeedMoney = 1000;
		Singleton<Role>.Inst.roleData.money = 999;
		ui.Send_006_023();
		Assert.Null(LastSent());

		Singleton<Role>.Inst.roleData.money = 1000;
		ui.Send_006_023();
		sent = LastSent();
		Assert.Equal(new object[] { (byte)23, (ushort)17, (byte)3, (byte)2 },
			new object[] { sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>(), sent.packet.Get<byte>() });
	}

	// ---------------------------------------------------------------- expedition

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

	// ---------------------------------------------------------------- guild activities

	private static GuildActivityRewardData[] RewardRows()
	{
		GuildActivityRewardData[] rows = new GuildActivityRewardData[41];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i].condition = new uint[2];
			rows[i].rewardData = new RewardData[] { new RewardData(default(EReward), 0, 0) };
		}
		Singleton<Data>.Inst.guildActivityRewardData = rows;
		return rows;
	}

	[Fact]
	public void GuildSalary_RedDot_NeedsTheFirstSalaryBracket_AndGoesOffOnceClaimed()
	{
		GuildActivityRewardData[] rows = RewardRows();
		rows[0].condition = new uint[] { 1, 99 };		// the mentor activity's row
		rows[21].condition = new uint[] { 30, 39 };		// the lowest salary bracket
		Role role = Singleton<Role>.Inst;
		role.roleData.m_GuildReputation = 300;
		role.roleData.level = 20;
		Salary salary = Singleton<Society>.Inst.m_Salary;

		Assert.Equal(0, salary.RedPointTip());
		role.roleData.level = 30;
		Assert.Equal(1, salary.RedPointTip());
		role.roleData.m_GuildReputation = 199;
		Assert.Equal(0, salary.RedPointTip());

		// GetSalary marks the claim with the flag that the salary button also reads.
		role.roleData.m_GuildReputation = 300;
		role.SetRDBFlag(2403, true);
		Assert.Equal(0, salary.RedPointTip());
	}

	[Fact]
	public void GuildGathering_RedDot_GoesOffOnceTheSignInIsConfirmed()
	{
		GuildActivityRewardData[] rows = RewardRows();
		rows[38].open = 1;
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		Singleton<Role>.Inst.ActivityRedPoint = new byte[byte.MaxValue];
		GuildActivityGatherGroundOfPeopleData gathering = Singleton<Society>.Inst.m_GatherGroundOfPeople;
		Assert.Equal(1, gathering.RedPointTip());

		new ProtocolController()[21, 52](P((byte)1, (byte)1));

		Assert.Equal(0, gathering.RedPointTip());
	}

	[Theory]
	[InlineData(4, 0)]
	[InlineData(5, 10)]
	[InlineData(12, 20)]
	[InlineData(39, 40)]
	[InlineData(45, 40)]
	public void GuildGathering_LuckyBagsFollowTheHeadcountBand(byte iHeadcount, int iBags)
	{
		GuildActivityRewardData[] rows = RewardRows();
		uint[][] bands = { new uint[] { 5, 9 }, new uint[] { 10, 19 }, new uint[] { 20, 29 }, new uint[] { 30, 39 } };
		for (int i = 0; i < 4; i++)
		{
			rows[30 + i].condition = bands[i];
			rows[30 + i].rewardData = new RewardData[] { new RewardData(default(EReward), 0, (uint)(10 * (i + 1))) };
		}
		Singleton<Society>.Inst.m_PlayerGuildData.GuildName = "Guild";
		Singleton<Society>.Inst.m_GatherGroundOfPeople.Init(iHeadcount);

		Assert.Equal(iBags, Singleton<Society>.Inst.m_GatherGroundOfPeople.GetLuckyBagCount());
	}

	[Fact]
	public void GuildHelp_CountsTheHeroesStillOpen_AndShowsTheDotWhileDonationsAreLeft()
	{
		Singleton<Data>.Inst.organizeData = new Dictionary<ushort, OrganizeData> { { 2, new OrganizeData { GuildLv = 2, buschMaxNum = 3 } } };
		Singleton<Society>.Inst.m_PlayerGuildData.GuildLv = 2;
		GiveOtherMoneyData help = new GiveOtherMoneyData();
		GiveOtherMoneyData.GiveOtherMonetyMen[] men =
		{
			new GiveOtherMoneyData.GiveOtherMonetyMen(1, 0), new GiveOtherMoneyData.GiveOtherMonetyMen(2, 0),
			new GiveOtherMoneyData.GiveOtherMonetyMen(3, 1), new GiveOtherMoneyData.GiveOtherMonetyMen(4, 0),
		};

		help.Init(men, 1, new DateTime(2024, 5, 8, 12, 0, 0));
		Assert.Equal(2, help.m_MenCount);
		Assert.Equal(1, help.RedPiointTip());

		help.Init(men, 3, new DateTime(2024, 5, 8, 12, 0, 0));
		Assert.Equal(0, help.RedPiointTip());

		men[1].m_donation = 1;
		men[3].m_donation = 1;
		help.Refresh(men, new DateTime(2024, 5, 8, 12, 0, 0));
		help.m_DoanteCount = 1;
		Assert.Equal(0, help.RedPiointTip());
		help.Refresh(men, new DateTime(2024, 5, 8, 9, 0, 0));
		Assert.Equal(1, help.RedPiointTip());
	}

	// ---------------------------------------------------------------- guild challenge bracket

	private static MGuildChallengeScheduleFrame FrameTemplate(Transform iParent)
	{
		MGuildChallengeScheduleFrame frame = Make<MGuildChallengeScheduleFrame>("Frame", iParent);
		frame.m_Label_GuildName = Make<UILabel>("Name", frame.transform);
		frame.m_Sprite_Frame = Make<UISprite>("Sprite", frame.transform);
		return frame;
	}

	[Fact]
	public void GuildChallengeBracket_AdvancesTheWinnersOfTheOwnGroup()
	{
		GuildChallengeSingleton challenge = Singleton<GuildChallengeSingleton>.Inst;
		challenge.m_IsActivityActive_GCPro = true;
		challenge.m_Top64Data = new GuildChallengeScheduleData[64];
		for (int i = 0; i < 64; i++)
			challenge.m_Top64Data[i] = new GuildChallengeScheduleData { GuildName = "G" + i, GS_ID = 9, IsAlreadyLose = true };
		// The own guild is third in group 2; it won twice, its first opponent once.
		Singleton<Role>.Inst.loginServerId = 1;
		Singleton<Society>.Inst.m_PlayerGuildData.GuildName = "Mine";
		challenge.m_Top64Data[10] = new GuildChallengeScheduleData { GuildName = "Mine", GS_ID = 1, Wins = 2 };
		challenge.m_Top64Data[8] = new GuildChallengeScheduleData { GuildName = "A", Wins = 1 };

		UIGuildChallengeSchedule ui = Make<UIGuildChallengeSchedule>("UIGuildChallengeSchedule");
		Transform board = new GameObject("Board").transform;
		ui.m_ScheduleFrameBase = FrameTemplate(board).gameObject;
		ui.m_Label_Title = Make<UILabel>("Title");
		for (int i = 0; i < 2; i++)
		{
			ui.m_PageButton[i] = Make<UIButton>("Page" + i);
			ui.m_Label_PageButton[i] = Make<UILabel>("PageLabel" + i);
			ui.m_Sprite_IconObj[i] = Make<UISprite>("Icon" + i);
		}
		for (int i = 0; i < 12; i++)
			ui.m_Transform_LineObj[i] = new GameObject("Line" + i).transform;

		Assert.True(ui.CanOpenUI());
		Assert.Equal(1, ui.m_ScheduleState);
		Assert.Equal(2, ui.m_MyGroupIndex);
		ui.SetVisible(true, false);

		List<MGuildChallengeScheduleFrame> frames = ui.m_ScheduleFrameList;
		Assert.Equal("A", frames[0].m_Label_GuildName.text);
		Assert.Equal("A", frames[8].m_Label_GuildName.text);
		Assert.Equal("Mine", frames[9].m_Label_GuildName.text);
		Assert.Equal("Mine", frames[12].m_Label_GuildName.text);
		Assert.Equal(string.Empty, frames[10].m_Label_GuildName.text);
		Assert.Equal(string.Empty, frames[14].m_Label_GuildName.text);
		Assert.True(ui.m_Transform_LineObj[0].gameObject.activeSelf);
		Assert.True(ui.m_Transform_LineObj[2].gameObject.activeSelf);
		Assert.True(ui.m_Transform_LineObj[9].gameObject.activeSelf);
		Assert.False(ui.m_Transform_LineObj[1].gameObject.activeSelf);
		Assert.False(ui.m_Sprite_IconObj[0].gameObject.activeSelf);
	}

	// ---------------------------------------------------------------- battle result

	[Fact]
	public void FightResult_ShowsTheOutcome_AndItsButtonsRunTheCallersActions()
	{
		UIFightResult ui = Make<UIFightResult>("UIFightResult");
		ui.m_LabelMessage = Make<UILabel>("Message");
		ui.m_BtnClose = Make<UIButton>("Close");
		ui.m_LabelClose = Make<UILabel>("CloseLabel");
		ui.m_BtnRedo = Make<UIButton>("Redo");
		ui.m_LabelRedo = Make<UILabel>("RedoLabel");
		ui.m_SuccessEffectObj = new GameObject("Success");
		ui.m_FailEffectObj = new GameObject("Fail");
		ui.CompleteLoad(false);
		List<string> done = new List<string>();

		ui.SetVisible(true, false, EFightResult.Fail, "Lost", (Action)(() => done.Add("close")), (Action)(() => done.Add("redo")), string.Empty, "Again");

		Assert.Equal("Lost", ui.m_LabelMessage.text);
		Assert.True(ui.m_FailEffectObj.activeSelf);
		Assert.False(ui.m_SuccessEffectObj.activeSelf);
		Assert.False(ui.m_BtnClose.gameObject.activeSelf);
		Assert.True(ui.m_BtnRedo.gameObject.activeSelf);

		UIEventListener.Get(ui.m_BtnRedo.gameObject).onClick(ui.m_BtnRedo.gameObject);
		Assert.Equal(new[] { "redo" }, done);
		Assert.Contains("UIMain_interface", Loading());
	}

	// ---------------------------------------------------------------- treasure hunt

	[Fact]
	public void TreasureHunt_CombineAsksForAsManySetsAsTheShardsAndAttemptsAllow()
	{
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Bag>.Inst.bagLimit = 10;
		Singleton<Bag>.Inst.Init_IndianaShardData(P((ushort)2, (ushort)501, (ushort)7, (ushort)502, (ushort)3));
		IndianaMergeData book = new IndianaMergeData { ID = 77, ItemID = 9001, materialData = new MaterialData[6] };
		book.materialData[0] = new MaterialData { materialID = 501, num = 1 };
		book.materialData[1] = new MaterialData { materialID = 502, num = 1 };
		UIIndiana ui = Make<UIIndiana>("UIIndiana");
		Set(ui, "m_CurrentItemID", (ushort)9001);
		Set(ui, "m_CurrentMergeData", book);
		Set(ui, "m_ShowCompositeData", new List<IndianaMergeData> { book });

		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(5);
		ui.OnClick_Combine();
		Command sent = LastSent();
		Assert.Equal(new object[] { (byte)ClientCmd.UInActCmd, (byte)UInActSubCmd.CombineItem, (ushort)77, (byte)3 },
			new object[] { sent.mainKind, sent.subKind, sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		UIIndiana.Static_ReceiveProtocol_SetCombineLeftTimes(2);
		ui.OnClick_Combine();
		sent = LastSent();
		Assert.Equal(new object[] { (ushort)77, (byte)2 }, new object[] { sent.packet.Get<ushort>(), sent.packet.Get<byte>() });

		ClearSent();
		Singleton<Bag>.Inst.Init_IndianaShardData(P((ushort)1, (ushort)501, (ushort)7));
		ui.OnClick_Combine();
		Assert.Null(LastSent());
	}

	// ---------------------------------------------------------------- achievements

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
}
